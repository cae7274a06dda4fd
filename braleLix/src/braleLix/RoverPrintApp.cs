/*
 * Connects a print app to the Rover web service. It downloads the catalog, and skips the full
 * download when the server's catalog timestamp matches the caller's. For each print it creates a
 * Rover job, polls for the PDF, prints the local file through the base class and posts the outcome
 * back. Print-now and scheduled prints share downloadRover_PublicationContent, which calls
 * RoverPost_JobCreate and then RoverPost_GetJobStream, and the Rover_Build_* methods concatenate
 * each XML request body. Every HTTP call overwrites the shared RoverResult, so finally blocks
 * report the last call made. Retry waits block the thread with Thread.Sleep, and LogApiCall writes
 * every API call to an XML log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.IO;
using Microsoft.Http;

namespace braleLix
{
    /// <summary>
    /// The XmlRoot attribute makes XmlSerializer read and write instances under a "publication"
    /// element with no namespace.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("publication", Namespace = "")]
    public class RoverPrintApp : PrintApp
    {
        /// <summary>
        /// Cache for GetAssociatedSubscription. It stays null until GetSubscription returns a
        /// subscription, so a null result is looked up again on the next call.
        /// </summary>
        Subscription _sub=null;
        /// <summary>
        /// Base unit for retry waits. RoverPost_JobCreate waits this many minutes times (attempt +
        /// 1), and RoverPost_GetJobStream waits this times its attempt counter.
        /// </summary>
        int _RetryTimeout_minutes = 1;
        /// <summary>
        /// Passed as maxretrys to RoverPost_JobCreate only on the subscription path. Print-now
        /// passes 0, which RoverPost_JobCreate raises to a single attempt.
        /// </summary>
        int _Max_Retrys = 2;  //Test plan says 2 retrys; 

        /// <summary>
        /// Sets printAppType to ROVER; no other state is set up here.
        /// </summary>
        public RoverPrintApp()
        {
            this.printAppType = ePrintAppType.ROVER;
        }
        #region Get Catalog
        /// <summary>
        /// Returns the catalog, downloading it only when needed. It asks Rover for the catalog's
        /// last-updated timestamp and compares it with Date_lastupdated. On a match it returns the
        /// local catalog ordered by date ascending; otherwise it downloads the full catalog.
        /// networkStatus receives the RoverResult of the last HTTP call made, and a non-OK value is
        /// also pushed to the UI. It returns null when there is no connection or when the full
        /// download gets a non-OK reply. Other exceptions are wrapped as ERR_DownloadCatalogFailed.
        /// </summary>
        public braleLix.PrintApps RoverGet_Catalog(string group,
                                                       ref  braleLix.ROVER_RESULT networkStatus,
                                                        DateTime Date_lastupdated,                                                         
                                                        UpdateUI_Delegate UI_dlg = null)
        {
            braleLix.PrintApps output = null;            
            // The callback is stored on the instance so that every UpdateUI call below, including
            // the one in the finally block, reaches this caller's delegate.
            this.UpdateUI_Callback = UI_dlg;
            try
            {

                // Reset first, so that a failure left by an earlier call is not reported through
                // networkStatus if nothing below overwrites it.
                this.RoverResult = braleLix.ROVER_RESULT.OK;
                // With no connection the method returns null, and the finally block still copies
                // whatever RoverResult holds into networkStatus.
                if (false == checkConnection())
                {                     
                    return null;
                }

                //get timestep from catalog parameter section
                CRMItem crmItem = new CRMItem();
                // Language and country come from a newly created CRMItem. A failed, empty or
                // unparsable timestamp reply yields DateTime.MinValue, which forces the full
                // download below.
                DateTime TheirDate_lastupdated = RoverGet_Catalog_timestamp(group, crmItem.language, crmItem.country);

                // Both conditions are needed, so that MinValue never counts as a match even if the
                // caller also passed MinValue. For example, if both sides report the same real
                // time, the cached catalog is used; if the server reports MinValue, the catalog is
                // downloaded.
                if ((TheirDate_lastupdated != DateTime.MinValue) && (Date_lastupdated == TheirDate_lastupdated))
                {
                    //Date they are reporting is same as we already have -> No new catalog
                    output = (catalog != null ? catalog : new Catalog()).getAllApps(eOrderBy.eOrderBy_Date_Asc); //OK NO NEW CONTENT 

                    //Sometimes, they tell us there is no update
                    //Even though there has been nothing downloaded so far
                    if (output.printApps.Count == 0)
                    {
                        //Update still required, 
                        //even though thier GMT timestamp did not report an update !!
                        //if its the 1st download we've done since reGistering
                        output = RoverGet_Catalog(group, crmItem.language, crmItem.country);
                    }

                }
                else
                {
                    // A call with three strings binds to the private overload, which performs the
                    // GET and overwrites RoverResult with the result of the full download.
                    output = RoverGet_Catalog(group, crmItem.language, crmItem.country);
                }

                // A null result is returned as is, without a log entry.
                if (output != null)
                    output.Log_AppsInfo("Downloaded Catalog Info =>");
            }
            catch (AppTrac_Exception a)
            {
                // AppTrac_Exception is rethrown without wrapping so that its message key is kept;
                // only other exceptions are wrapped below.
                throw a;
            }
            catch (System.Exception e)
            {
                throw new AppTrac_Exception("ERR_DownloadCatalogFailed", e, "RoverPrintApp:RoverGet_Catalog", "");
            }   
            finally
            {                     
                // Runs on every exit, including the early null return and thrown exceptions, so
                // the ref parameter always carries the final RoverResult.
                networkStatus = this.RoverResult;
                if (networkStatus != braleLix.ROVER_RESULT.OK)
                {
                    UpdateUI("", ' ', 0, networkStatus);
                }

            }

            return output;
        }

        #endregion //Get Catalog
        #region Print Now
        /// <summary>
        /// Print-now path. If the print-folder option is set, it hands off to printfolder and
        /// returns the status as constructed. Otherwise it checks the connection, creates a Rover
        /// job and downloads its PDF, and replaces contents with that single local PDF. It then
        /// prints the PDF through the base printNow, posts the outcome with RoverPost_JobStatus and
        /// optionally deletes the file. Exceptions are turned into an ERROR status with a message
        /// and are not rethrown.
        /// </summary>
        public override PrintJob_Status printNow(UpdateUI_Delegate UI_dlg = null)
        {
            // Starts in the PRINTAPP category with the PRINT event; a successful print replaces
            // this object with the one the base returns.
            PrintJob_Status PrintJobStatus = new PrintJob_Status(PrintCategory.PRINTAPP);
            PrintJobStatus.printEvent = PrintAppEvent.PRINT;
            this.RoverResult = ROVER_RESULT.OK;
            this.UpdateUI_Callback = UI_dlg;
            string JobID = "";
            string downloadedfile = "";

            // The folder branch returns before SolteLor.start, so neither timing records nor
            // UpdatePrintEvents run for it.
            if (PrintfolderOptionSet())
            {
                printfolder(UI_dlg);
                return PrintJobStatus;
            }


            SolteLor.start("Call downloadRover_PublicationContent");
            try
            {
                // The return inside try still runs the finally block, but it skips
                // UpdatePrintEvents and SolteLor.Finish, which come after it.
                if (false == checkConnection())
                {
                    PrintJobStatus.setConnectionStatus(RoverResult);
                    return PrintJobStatus;
                }

                UpdateUI(title + ": " + Utilities.GetResourceString("status_CreatingContent"), ' ', 0, this.RoverResult);

                // false selects immediate delivery, maxretrys 0 becomes one job-create attempt,
                // and 0 is sent as seconds until print. Failures throw AppTrac_Exception, caught
                // below. A false return means the downloaded path does not exist on disk; printing
                // is then skipped and the status stays as constructed.
                bool b = downloadRover_PublicationContent(false, out JobID, out downloadedfile,0,0);
                if (b == true)
                {
                    UpdateUI(Utilities.GetResourceString("status_RetrievedContent"), ' ', 0, this.RoverResult);

                    SolteLor.record("Finished downloadRover_PublicationContent", false, "");

                    // Clearing first means the base printNow prints only the PDF just downloaded
                    // and not content left from an earlier run.
                    this.contents.Clear();
                    this.contents.Add(new braleLix.Content(braleLix.eContentType.PDF,
                                                            title,
                                                            downloadedfile,
                                                            braleLix.eContentLocationType.LOCAL,
                                                            printApp_ID));

                    UpdateUI(Utilities.GetResourceString("status_PrintingContent"), ' ', 0, this.RoverResult);

                    SolteLor.record("Start Print functionality", false);
                    // The status returned by the base replaces the one created above, and its
                    // PrinterName feeds the printer refresh below.
                    PrintJobStatus = base.printNow(UI_dlg); //print the content
                    SolteLor.record("End Print functionality", false);

                    // Printer details are refreshed from the printer actually used before they go
                    // into the job-status post.
                    this.InitPrinterDetails(PrintJobStatus.PrinterName);
                    SolteLor.record("Rover : Start Send print status and info to rover", false);

                    // Reports pages or the failure reason for JobID. This overwrites RoverResult,
                    // so the finally block reflects this post rather than the download.
                    RoverPost_JobStatus(JobID, PrintJobStatus);

                    SolteLor.record("Rover : END Send print status and info to rover", false);

                    // A new Settings object is read here, whereas printScheduled uses _settings.
                    // The PDF is deleted only after printing and the status post.
                    Settings st = new Settings("");
                    if (st.DeleteDownloadedPDF)
                        Utilities.DeleteFile(downloadedfile);
                }


            }

            catch (AppTrac_Exception apte)
            {
                // An AppTrac_Exception message is shown and stored as is; the generic branch below
                // uses the ERR_PrintNow resource text instead.
                UpdateUI(title + ": " + apte.Message, ' ', 0, this.RoverResult);
                PrintJobStatus.status = Status.ERROR;
                PrintJobStatus.serrmsg = apte.Message;
            }
            catch (System.Exception e)
            {
                UpdateUI(title + ": " + Utilities.GetResourceString("ERR_PrintNow"), ' ', 0, this.RoverResult);
                // The exception object is created but not thrown, so execution continues and sets
                // the ERROR status.
                new braleLix.AppTrac_Exception("ERR_PrintNow", e, "RoverPrintApp:printNow", "");
                PrintJobStatus.status = Status.ERROR;
                PrintJobStatus.serrmsg = Utilities.GetResourceString("ERR_PrintNow");
            }
            finally
            {
                // Copies the last RoverResult onto the status. OK and NO_CONTENT are not shown to
                // the user; any other value is shown through its resource string.
                PrintJobStatus.setConnectionStatus(RoverResult);
                if (this.RoverResult != ROVER_RESULT.OK && this.RoverResult != ROVER_RESULT.NO_CONTENT)
                {
                    UpdateUI(title + ": " + Utilities.GetResourceString(this.RoverResult), ' ', 0, this.RoverResult);
                }
            }

            // Runs after a completed try or a caught exception; both early returns above bypass
            // it.
            this.UpdatePrintEvents(PrintJobStatus, PrintCategory.PRINTAPP);
            SolteLor.Finish();

            return PrintJobStatus;
        }
        #endregion //Print Now
        #region Scheduled Print
        /// <summary>
        /// Scheduled path for one subscription. It refreshes printer details and stamps the
        /// subscription's last run as now, then obtains the PDF, reusing one recorded as fetched
        /// today. It prints the PDF through the base printScheduled, clears the download record,
        /// posts the outcome to Rover and records print events. If no content is obtained, the
        /// returned status is the one constructed here and no print event is recorded. Exceptions
        /// become an ERROR status and do not propagate.
        /// </summary>
        public override braleLix.PrintJob_Status printScheduled(Subscription sub,
                                                                string sPrinterName,
                                                                braleLix.UpdateUI_Delegate UI_dlg = null)
        {
            // Starts in the SUBSCRIPTION category; after a successful fetch it is replaced by the
            // base print result.
            braleLix.PrintJob_Status PrintJobStatus = new PrintJob_Status(PrintCategory.SUBSCRIPTION);
            this.UpdateUI_Callback = UI_dlg;
            bool fetchcontentOK = false;
            this.RoverResult = ROVER_RESULT.OK;
            string localFilepath = "";
            string JobID = "";
            try
            {
                //Printers may be deleted or changed since registration -> requery them now                
                this.InitPrinterDetails(sPrinterName);

                //Update the lastRun date to NOW.  This will ensure this subscription will not repeat until tomorrow, even with a prefetch.
                sub.Update_LastRunDate(true);

                // FetchSubscriptionContent passes bOverDue as true, so there is no time-window
                // check and no random back-off. If a PDF was recorded today, JobID and
                // localFilepath come from that record and no network call is made.
                fetchcontentOK = FetchSubscriptionContent(sub, ref JobID, ref localFilepath, UI_dlg);
                if (fetchcontentOK)
                {
                    UpdateUI(Utilities.GetResourceString("status_RetrievedContent"), ' ', 0);
                    this.contents.Clear();
                    this.contents.Add(new braleLix.Content(braleLix.eContentType.PDF,
                                                            title,
                                                            localFilepath,
                                                            braleLix.eContentLocationType.LOCAL,
                                                            printApp_ID));

                    // The UI callback was stored on the instance above, so these progress messages
                    // reach UI_dlg.
                    UpdateUI(Utilities.GetResourceString("status_PrintingContent"), ' ', 0);


                    // Printing is delegated with the same printer name, and the status the base
                    // returns replaces the local one.
                    PrintJobStatus = base.printScheduled(sub, sPrinterName, UI_dlg);

                    //Log Printed record for report
                    Utilities.UnRecordPDFWasDownloaded(sub.printApp_ID);

                    // When no printer name was supplied, details are re-read from the printer
                    // named in the print result before the status post uses them.
                    if (sPrinterName.Length <= 0)
                        this.InitPrinterDetails(PrintJobStatus.PrinterName);

                    // As in printNow, this overwrites RoverResult, so the finally block reports
                    // the outcome of the status post.
                    RoverPost_JobStatus(JobID, PrintJobStatus);

                    if (this._settings.DeleteDownloadedPDF)
                        Utilities.DeleteFile(localFilepath);

                    // This sits inside the success branch, so a fetch that returns false records
                    // no print event.
                    this.UpdatePrintEvents(PrintJobStatus, PrintCategory.SUBSCRIPTION);
                }
            }
            catch (AppTrac_Exception apte)
            {

                // Same error handling as printNow, but with the ERR_PrintScheduled resource for
                // generic exceptions.
                UpdateUI(title + ": " + apte.Message, ' ', 0);
                PrintJobStatus.status = Status.ERROR;
                PrintJobStatus.serrmsg = apte.Message;
            }
            catch (System.Exception e)
            {
                UpdateUI(title + ": " + Utilities.GetResourceString("ERR_PrintScheduled"), ' ', 0);
                // Created but not thrown, so execution continues and sets the ERROR status.
                new braleLix.AppTrac_Exception("ERR_PrintScheduled", e, "", "");
                PrintJobStatus.status = Status.ERROR;
                PrintJobStatus.serrmsg = Utilities.GetResourceString("ERR_PrintScheduled");

            }
            finally
            {                 
                PrintJobStatus.setConnectionStatus(this.RoverResult);
                if (this.RoverResult != ROVER_RESULT.OK && this.RoverResult != ROVER_RESULT.NO_CONTENT)
                {
                    UpdateUI(title + ": " + Utilities.GetResourceString(this.RoverResult), ' ', 0, this.RoverResult);
                }
            }

            return PrintJobStatus;
        }
        #endregion
        #region  Subscriptions
        /// <summary>
        /// Due-now fetch: passing true skips the print-time window and the random back-off.
        /// </summary>
        public override bool FetchSubscriptionContent(Subscription sub, ref string JobID, ref string tempfileLocation, UpdateUI_Delegate UI_dlg = null)
        {

            return RoverGetSubscriptionContent(true, sub, ref JobID, ref tempfileLocation, UI_dlg);
        }

        /// <summary>
        /// Prefetch: passing false can return false, without any error, when print time is further
        /// away than the prefetch window.
        /// </summary>
        public override bool PreFetchSubscriptionContent(Subscription sub, ref string JobID, ref string tempfileLocation, UpdateUI_Delegate UI_dlg = null)
        {

            return RoverGetSubscriptionContent(false, sub, ref JobID, ref tempfileLocation, UI_dlg);
        }
        
        /// <summary>
        /// Fetches the subscription's PDF into tempfileLocation and its job id into JobID. It first
        /// reuses a PDF recorded as downloaded today. For a prefetch it stops when print time is
        /// beyond the prefetch window; otherwise it works out the minutes and seconds left. It then
        /// checks the connection, may sleep a random back-off, and sends subscription/put so the
        /// server has current sections and schedule. Finally it creates the job and downloads. It
        /// returns true only when a PDF is available; exceptions are shown on the UI and produce
        /// false.
        /// </summary>
        private bool RoverGetSubscriptionContent(bool bOverDue, Subscription sub, ref string JobID, ref string tempfileLocation, UpdateUI_Delegate UI_dlg = null)
        {
            this.UpdateUI_Callback = UI_dlg;
            bool bPDFOK = false;
            try
            {
                // Reset so that the connection check and the calls below start from OK.
                this.RoverResult = ROVER_RESULT.OK;

                //Did we already download the pdf for this job 
                //& is it ok to use it ?                
                if (Utilities.WasPdfAlreadyDownloaded_Today(sub.printApp_ID, ref JobID, ref tempfileLocation) == true)
                {
                    // Early success: WasPdfAlreadyDownloaded_Today has already filled JobID and
                    // tempfileLocation through their ref parameters.
                    Utilities.LogMessage("FetchSubscriptionContent: PDF already Fetched", "", true);
                    return true;
                }
                else
                {
                    Utilities.LogMessage("FetchSubscriptionContent: PDF Not Previously Fetched-> Get it", "", true);
                }


                //Pass in the amount of time window we have available to print to 
                //Calling functions need to ensure that there is enough time to print before calling this function
                int iMinutesToPrint = 0;
                int iSecondsToPrint = 0;
                if (false == bOverDue)
                {
                    // Time remaining until the subscription's print time, compared below with the
                    // prefetch window.
                    TimeSpan tsPrintNow = sub.HowLongTillPrintTime();
                    //If print time is more than the prefetchtime away -> 
                    //This may happen if sub was delayed in getting fetched
                    //We are not overdue but we are not due for another hour
                    //May also happen with app startup out of PM/AM timeZone
                    if (tsPrintNow > Utilities.GetSubscription_PrefetchTime())
                    {
                        return false; //false but not an error condition as not yet ready to fetch
                    }

                   
                    // Convert.ToInt32 rounds to the nearest integer, with ties to even, rather
                    // than truncating; for example, 29.6 minutes becomes 30, which reaches the
                    // back-off threshold. Minutes drive the back-off, and seconds are sent to
                    // Rover as seconds until print.
                    iMinutesToPrint = Convert.ToInt32(tsPrintNow.TotalMinutes);
                    iSecondsToPrint = Convert.ToInt32(tsPrintNow.TotalSeconds);
                }


                //Are we connected  
                if (false == checkConnection())
                {
                    // A failed connection check returns false without an exception; RoverResult
                    // keeps whatever checkConnection left.
                    bPDFOK = false;
                    return false;
                }
               
                //Pass app Started Event to Rover
                //But try r a set time before SKIPPING
                //As we don't want to miss one each night !
                TimeSpan tsWaitRandBackoff;
                // Only a prefetch with time left reaches the back-off; an overdue fetch keeps
                // iMinutesToPrint at 0 and goes straight on.
                if (iMinutesToPrint > 0)
                {
                    tsWaitRandBackoff = CalculateRandBackoffTimeForPrefetch(iMinutesToPrint);

                    //Wait if we determined we should wait for a while
                    if (tsWaitRandBackoff.TotalMilliseconds > 0)
                    {
                        // Blocks the calling thread for the whole back-off before any Rover call
                        // is made.
                        Wait(tsWaitRandBackoff);
                    }
                }

                //Before we call Get_Job because the CRM could change its source for a subscription, we need to 
                //Call subscription Put - but there is no certainty this has gone server side when it returns 
                //and the job/get may be done before the subscription put has finished
                //Solution -> To find out if the subscription has been processed, the subscription put API now 
                //returns a 201 Created status rather than a 200 response after the server has processed.
                JobID = "";                
                // JobID is cleared just above, so a value written by the reuse check is not
                // carried into the new job.
                UpdateUI(Utilities.GetResourceString("status_subscriptionPut"), ' ', 0);
                // Its boolean result is not used here, and the RoverResult it sets is overwritten
                // by the job create that follows.
                RoverPost_Subscription_Put();

                //We are notified of the amount of time available to get the file
                //DownloadNow with that time to usurp later calls
                UpdateUI(Utilities.GetResourceString("status_CreatingContent"), ' ', 0);
                // Scheduled delivery with up to _Max_Retrys job-create attempts and the seconds
                // until print. A failure throws AppTrac_Exception, caught below, which leaves
                // bPDFOK false.
                bPDFOK = downloadRover_PublicationContent(true, out JobID, out tempfileLocation, this._Max_Retrys, iSecondsToPrint);
                // Records the id and path so that a later fetch today for the same printApp_ID
                // reuses this PDF through the check at the top; printScheduled clears the record
                // after printing.
                if (bPDFOK)
                {
                    //Did not use to have this notion of not fetching favourited subs again. 
                    //If the same favourite is printing twice -> 
                    //              only fetch pdf the 1st time.
                    //              use same pdf for 2nd print
                    Utilities.RecordPDFWasDownloaded(sub.printApp_ID, JobID, tempfileLocation);
                }


            }

            catch (AppTrac_Exception apte)
            {

                // Errors are shown on the UI only; the method then returns bPDFOK, which is still
                // false.
                UpdateUI(title + ": " + apte.Message, ' ', 0);
            }
            catch (System.Exception e)
            {
                UpdateUI(title + ": " + Utilities.GetResourceString("ERR_PrintScheduled"), ' ', 0);
                // Created but not thrown, so execution falls through to return false.
                new braleLix.AppTrac_Exception("ERR_PrintScheduled", e, "", "");
            }
            return bPDFOK;
        }

        /// <summary>
        /// Loads the subscription used for subscription/put bodies once and caches it; only a
        /// non-null result is kept.
        /// </summary>
        private Subscription GetAssociatedSubscription()
        {
            if (_sub == null)
            {
                _sub = GetSubscription();
            }

            return _sub;
        }
        #endregion //Subscriptions        
        #region Local functions

        /// <summary>
        /// Downloads altLoction into a new temp PDF path for this app and returns that path. It
        /// returns an empty string when the download reports false or throws, and callers treat an
        /// empty path as failure.
        /// </summary>
        private string GetFileFromAltLocation(string altLoction)
        {
            string downloadtempPdfFile = "";
            try
            {
                downloadtempPdfFile = Utilities.getTempPDFPath(printApp_ID, true, true);
                if (Utilities.DownloadWebFile_ToLocalFile(altLoction, downloadtempPdfFile) == false)
                {
                    Utilities.LogException("GetFileFromAltLocation Failed to download file", printApp_ID);
                    downloadtempPdfFile = "";
                }

            }
            catch (System.Exception e)
            {

                Utilities.LogException("GetFileFromAltLocation", e, printApp_ID);
                downloadtempPdfFile = "";
            }

            return downloadtempPdfFile;
        }
        /// <summary>
        /// Creates a Rover job and saves its PDF locally. An empty job id or an empty file path
        /// throws a plain Exception, which the catch wraps as ERR_DownloadContentFailed;
        /// AppTrac_Exceptions pass through unchanged. It returns true only when the file exists on
        /// disk. A non-empty path whose file is missing returns false without throwing.
        /// </summary>
        private bool downloadRover_PublicationContent(bool bScheduledPrint,out string JobID, out string localFilePath, int maxretrys, int secondsToPrint)
        {
            bool bStatus = false;
            int iprogressbarincrememnt = 2;
            // Both out values are cleared first, so they hold empty strings on every exit path,
            // including throws.
            JobID =localFilePath= "";
            try
            {
                //JOB CREATE           
                UpdateUI(Utilities.GetResourceString("status_CreatingContent"), '.', iprogressbarincrememnt);

                SolteLor.record("START  : Call Rover to Create Print Job", false);
                // Blocks through the retries and through the server's delay-seconds before
                // returning; an empty string means creation failed.
                JobID = RoverPost_JobCreate(bScheduledPrint, secondsToPrint, maxretrys);
                SolteLor.record("FINISH : Call Rover to Create Print Job", false);

                if (JobID != "")
                {
                    iprogressbarincrememnt = 0;
                    //GET JOB STREAM            
                    UpdateUI(Utilities.GetResourceString("status_DownloadingContent"), ' ', 0);

                    SolteLor.record("START  : Call Rover to Download PDF file", false);

                    //Rover can tell us to play mp3 on labels page -> we may have been given required file to download 
                    string altdownloadLoc = _settings.GetAlternativeContentDownloadURL();
                    // When an alternative download URL is configured, it replaces the Rover
                    // job/get download; the job id created above is still returned and used for
                    // the status post.
                    if (altdownloadLoc.Length > 0)
                    {
                        localFilePath = GetFileFromAltLocation(altdownloadLoc);
                        this.LogApiCall("DEBUG_GET_LOCAL_FILE", altdownloadLoc, "", "", "", "pdf saved to " + localFilePath);
                    }
                    else
                    {
                        // Polls job/get with its default of two retries and returns an empty path
                        // on failure.
                        localFilePath = RoverPost_GetJobStream(JobID);
                    }

                    SolteLor.record("FINISH :  Call Rover to Download PDF file", false);

                    if (localFilePath.Length <= 0)
                    {
                        Utilities.LogMessage("Rover Get PDF Job Stream  Failed ", "", true);
                        throw new System.Exception(); //Exit the function for normal catch to process --> 'Print Now' is now OFFLINE !
                    }

                    // The file must actually exist; if it does not, bStatus stays false and the
                    // method returns without throwing.
                    FileInfo f = new FileInfo(localFilePath);
                    if (f.Exists == true)
                    {
                        UpdateUI(Utilities.GetResourceString("status_RetrievedContent"), ' ', 0);
                        bStatus = true;
                    }

                }
                else
                {
                    Utilities.LogMessage("Rover printjob Create Failed ", "", true);
                    throw new System.Exception(); //Exit the function for normal catch to process --> 'Print Now' is now OFFLINE !
                }
            }
            catch (AppTrac_Exception apte)
            {
                throw apte;
            }
            catch (System.Exception e)
            {

                throw new AppTrac_Exception("ERR_DownloadContentFailed", e, "", "");

            }

            return bStatus;
        }
        /// <summary>
        /// Returns a random wait that keeps at least 30 minutes before print time and never exceeds
        /// the configured back-off minutes. For example, 50 minutes to print with a 15-minute
        /// setting gives min(20, 15) = 15, so the wait is 2 to 14 minutes plus 0 to 58 seconds.
        /// With 32 minutes to print the cap is 2, so Next(2) gives 0 or 1 minute.
        /// </summary>
        private TimeSpan CalculateRandBackoffTimeForPrefetch(int minutesToPrint)
        {
            TimeSpan tsRandDuration = new TimeSpan();
            int iPrefetchDuration = 0;
            int iPrefetchMins = 0;
            int iPrefetchSecs = 0;

            //Do we have time - if time before print is less than prefetch time -> no backoff
            if (minutesToPrint < 30)
            {
                // Under 30 minutes to print a zero span is returned, and the caller skips the
                // wait.
                return tsRandDuration; //no wait required
            }

            //Calculate time we want to wait
            iPrefetchDuration = minutesToPrint - 30;
            // Capped by the setting; a setting of 0 or less makes the value non-positive, and the
            // check below then returns no wait.
            iPrefetchDuration = Math.Min(iPrefetchDuration, _settings.GetSchedulingRandomBackOffMins());

            //Do we have time - if time before print is less than backoff time -> no backoff
            if (iPrefetchDuration <= 0)
            {
                return tsRandDuration; //no wait required
            }

            //Calcualte the amount of backoff
            if (iPrefetchDuration > 2)
            {
                // Random.Next(min, max) excludes max, so the result is between 2 and
                // iPrefetchDuration − 1 minutes.
                iPrefetchMins = new Random().Next(2, iPrefetchDuration);
            }
            else
            {
                // iPrefetchDuration is 1 or 2 here, giving 0 minutes, or 0 to 1 minute.
                iPrefetchMins = new Random().Next(iPrefetchDuration);
            }
            // Next(59) returns 0 to 58 seconds, added to the chosen minutes.
            iPrefetchSecs = new Random().Next(59);
            

            //Return a backoff time between 0 and prefetch amount minutes
            tsRandDuration = new TimeSpan(0, iPrefetchMins, iPrefetchSecs);
            return tsRandDuration;
            
        }

        /// <summary>
        ///  If > 60 seconds wait -> Use Thread.sleep to save coming out of async through the whole nested app
        /// </summary>
        /// <param name="t"></param>
        private void Wait(TimeSpan t)
        {
            // Logs the planned wake-up time, then blocks the current thread for the whole span
            // with Thread.Sleep.
            if (t.TotalMinutes < 1)
            {
                Utilities.LogMessage("SLEEP FOR  " + t.TotalMinutes + " minutes [until " + (DateTime.Now + t).ToString() + "]", "", true);
            }
            else
            {
                Utilities.LogMessage("SLEEP FOR  " + t.TotalSeconds + " SECONDS [until " + (DateTime.Now + t).ToString() + "]", "", true);
            }

            System.Threading.Thread.Sleep(t);
        }        
        #region Rover_Logging_Functions
        /// <summary>
        /// Adds one element per API call to the top of the Rover XML log file. The element is named
        /// ApiName and holds the URL inside an XML comment, so query characters such as &amp; need
        /// no escaping. It also holds the sent, received, error and extra text when each is
        /// non-empty. Sent and received text is inserted as raw markup and must therefore parse as
        /// XML. Any failure is logged through Utilities.LogException and never thrown, so logging
        /// does not affect the API call.
        /// </summary>
        private void LogApiCall(string ApiName,
                                string url,
                                string strmessSent="",
                                string strRecieved="",
                                string srError="",
                                string extracomments="")
        {
            string logvalues = "";
 
            try
            {
                // An empty path means nothing is logged.
                string filepath = Utilities.getRoverLogFilePath("");
                if (filepath != "")
                {
                    //1st Check size of file - If it is no more than 60 bytes, rewrite the empty XML log structure
                    FileInfo f = new FileInfo(filepath);
                    // FileInfo.Length throws FileNotFoundException when the file is missing, and
                    // the outer catch logs it, so the file must already exist. A file of 60 bytes
                    // or less is overwritten with an empty logs root so that the Load below finds
                    // an element.
                    if (f.Length <= 60)
                    {
                        try
                        {
                            StreamWriter f2 = new StreamWriter(filepath);
                            f2.WriteLine("<?xml version='1.0' encoding='utf-8'?><logs></logs>");
                            f2.Flush();
                            f2.Close();
                        }
                        catch { }
                    }

                    logvalues += "<" + ApiName + ">" + Environment.NewLine;
                    logvalues += "<URL><!--  " + url + "  --></URL>" + Environment.NewLine;
                    if (strmessSent.Length > 0) { logvalues += "<SentToRover>" + strmessSent + "</SentToRover>" + Environment.NewLine; }
                    if (strRecieved.Length > 0) { logvalues += "<RecievedFromRover>" + strRecieved + "</RecievedFromRover>" + Environment.NewLine; }
                    if (srError.Length > 0) { logvalues += "<Errors>" + srError + "</Errors>" + Environment.NewLine; }
                    if (extracomments.Length > 0) { logvalues += "<xtra_info><!-- " + extracomments + " --></xtra_info>" + Environment.NewLine; }
                    logvalues += "</" + ApiName + ">";
                    // Request bodies begin with GLOBAL_VALS.XML_ENCODING_NODE. It is removed
                    // because an XML declaration inside an element would make Parse fail.
                    logvalues = logvalues.Replace(GLOBAL_VALS.XML_ENCODING_NODE, "");

                    // Parse throws on malformed text; the catch logs it and this entry is dropped.
                    XElement item1 = XElement.Parse(logvalues);

                    //Insert the values into the file 
                    XDocument xDoc = XDocument.Load(filepath);
                    // AddFirst keeps the newest entry at the top, and the whole file is loaded and
                    // rewritten on every call.
                    xDoc.Element("logs").AddFirst(item1);
                    xDoc.Save(filepath);

                }

            }
            catch (System.Exception e)
            {
                Utilities.LogException("LogApiCall", e);
            }

        }


        #endregion
        #endregion       
        #region Rover API Calls
        #region Get Catalog
        /// <summary>
        /// Builds the catalog GET URL, or the timestamp URL when bJustGetTimestep is true. An empty
        /// group is replaced by the application name. For example, group "news", language "en" and
        /// country "GB" give the base URL +
        /// "/catalog/get?group=news&amp;language=en&amp;country=GB". Values are appended as given.
        /// On an exception the error is logged and an empty string is returned.
        /// </summary>
        public string RoverGet_Catalog_URL(string group, string language, string country,bool bJustGetTimestep=false)
        {
            string strurl = "";

            string api = "/catalog/get";
            if (bJustGetTimestep == true)
                api = "/catalog/timestamp/get";

            string GetURLparams = "";

            try
            {
                string strurlbase = Utilities.GetRoverBaseURL(_settings) + api;

                if (group == "") group = Utilities.getApplicationName();

                GetURLparams = "";
                GetURLparams += "group=" + group + "&";
                GetURLparams += "language=" + language + "&";
                GetURLparams += "country=" + country;

                strurl = strurlbase + "?" + GetURLparams;



            }
            catch (System.Exception e)
            {
                Utilities.LogException("RoverGet_Catalog_URL :" + "group=" + group + "; language=" + language + "; country=" + country, e);
            }
            return strurl;
        }


        /// <summary>
        /// GETs the catalog timestamp and parses the first last-updated-timestamp element with
        /// XMLDateToDateTime, which defaults to DateTime.MinValue. MinValue is returned on a non-OK
        /// result, an empty reply, a missing element (First throws and the catch handles it) or any
        /// exception, so the caller falls back to a full download. RoverResult is left as the GET
        /// set it.
        /// </summary>
        private DateTime RoverGet_Catalog_timestamp(string group, string language, string country)
        {

            string PublicationReturnValues = "";
            DateTime retDate = DateTime.MinValue;
            XDocument xmloutput = null;
            string GetURLString = "";

            try
            {
                bool bJustGetTimestep = true;
                GetURLString = RoverGet_Catalog_URL(group, language, country, bJustGetTimestep);
                PublicationReturnValues += "RoverPrintApp: RoverGet_Catalog() : URL={ " + GetURLString + " } " + Environment.NewLine;

                // The public caller reads RoverResult later, unless a full download has
                // overwritten it in the meantime.
                this.RoverResult = Http_API.HTTP_Get(GetURLString,out xmloutput);

                if (this.RoverResult == ROVER_RESULT.OK)
                {
                    PublicationReturnValues += "RoverGet_Catalog Succeeded " + Environment.NewLine;
                    if (xmloutput == null)
                    {
                        PublicationReturnValues += "Returned empty XML in Http Response" + Environment.NewLine;
                    }
                    else if ((xmloutput.Descendants("last-updated-timestamp") != null) &&
                             (xmloutput.Descendants("last-updated-timestamp").First().Value != null))
                    {

                        string s = xmloutput.Descendants("last-updated-timestamp").First().Value;

                        retDate = Utilities.XMLDateToDateTime(s, DateTime.MinValue);


                    }

                }
                else
                {
                    // Created but not thrown, so control continues to the logging below and
                    // MinValue is returned.
                    new braleLix.AppTrac_Exception("ERR_DownloadCatalogTiemstampFailed",
                                                    "RoverGet_Catalog:RoverGet_Catalog_timestamp:" + Environment.NewLine +
                                                            PublicationReturnValues + Environment.NewLine +
                                                             "Rover Error returned=" + this.RoverResult.ToString(), "");
                }


                this.LogApiCall("Get_Catalog_timestamp", GetURLString, "", "Rover returned " + this.RoverResult.ToString() + ";  xml returned="+(xmloutput==null?"":xmloutput.ToString()), "", "");
                Utilities.LogMessage(PublicationReturnValues, "", true);

            }

            catch (AppTrac_Exception a)
            {
                Utilities.LogException("ERR_RoverGet_Catalog_timestamp", a);
                this.LogApiCall("Get_Catalog_timestamp", GetURLString, "", "", a.Message, "");
            }
            catch (System.Exception e)
            {
                new braleLix.AppTrac_Exception("ERR_RoverGet_Catalog_timestamp", e, PublicationReturnValues, "");
                this.LogApiCall("Get_Catalog_timestamp", GetURLString, "", "", e.Message, "");
            }
            return retDate;
        }

        /// <summary>
        /// GETs the full catalog and loads it into a new PrintApps. It returns null without
        /// throwing when Rover returns a non-OK result. Exceptions are logged as an API call and
        /// thrown as AppTrac_Exception.
        /// </summary>
        private braleLix.PrintApps RoverGet_Catalog(string group, string language, string country, UpdateUI_Delegate UIstatusCallback = null)
        {
            string PublicationReturnValues = "";
            PrintApps returnval = null;


                XDocument xmloutput = null;
                string GetURLString = "";

                try
                {
                    GetURLString = RoverGet_Catalog_URL(group, language, country);
                     
                    PublicationReturnValues += "RoverPrintApp: RoverGet_Catalog() : URL={ " + GetURLString + " } " + Environment.NewLine;  

                    this.RoverResult = Http_API.HTTP_Get(GetURLString, out xmloutput);

                    if (this.RoverResult == ROVER_RESULT.OK)
                    {
                        PublicationReturnValues += "RoverGet_Catalog Succeeded " + Environment.NewLine;
                        returnval = new PrintApps();
                        // An OK reply with a null body raises NullReferenceException here, which
                        // the generic catch wraps as ERR_DownloadCatalogFailed.
                        returnval.LoadAllApps_FromXML(xmloutput.ToString());
                    }
                    else
                    {
                        // Created but not thrown, so a non-OK reply falls through to logging and a
                        // null return.
                        new braleLix.AppTrac_Exception("ERR_DownloadCatalogFailed",
                                                        "RoverGet_Catalog:RoverGet_Catalog:" + Environment.NewLine +
                                                                "URL={" + GetURLString + "}   " + Environment.NewLine +
                                                                 "Rover Error returned=" + this.RoverResult.ToString(), "");
                    }


                    // The entire response XML is written into the API log.
                    this.LogApiCall("Get_Catalog", GetURLString, "", (xmloutput==null ? "": xmloutput.ToString()));
                    Utilities.LogMessage(PublicationReturnValues,"",true);
                }
                catch (AppTrac_Exception apte)
                {
                    this.LogApiCall("Get_Catalog", GetURLString, "", "", apte.Message, "");
                    throw apte;
                }
                catch (System.Exception e)
                {
                    AppTrac_Exception apte = new AppTrac_Exception("ERR_DownloadCatalogFailed", e, "", "");
                    this.LogApiCall("Get_Catalog", GetURLString, "", "", e.Message, "");
                    throw apte;
                }



            return returnval;
        }
        #endregion // Get Catalog
        #region Get Image
        /// <summary>
        /// Downloads a catalog image by name, escaped with Uri.EscapeDataString, and writes the
        /// response stream to SaveImagetoPath. It returns true only when the GET is OK and the
        /// write does not throw; failures are logged and return false. The size log line is written
        /// on both branches, with 0 bytes when no stream came back.
        /// </summary>
        public bool RoverGet_CatalogImage(string imagename,string SaveImagetoPath)
        {
            string api = "/catalog/image/get";
            bool bSaveOK = false;
            string GetURLString = "";
            long streamLength = 0;
            try
            {
                GetURLString = Utilities.GetRoverBaseURL(_settings) + api;
                GetURLString += "?name=" + Uri.EscapeDataString(imagename);

                System.IO.Stream outStreamResponse = null;
                RoverResult = Http_API.HTTP_Get(GetURLString, out outStreamResponse);
                // Size is captured for the log line, and a null stream counts as 0 bytes.
                streamLength = outStreamResponse == null ? 0 : outStreamResponse.Length;

                if (RoverResult == ROVER_RESULT.OK)
                {
                    Utilities.WriteStreamToFile(outStreamResponse, SaveImagetoPath);
                    bSaveOK = true;
                }
                else
                {
                    Utilities.LogException("RoverGet_CatalogImage:RoverAPI_Get: " + RoverResult.ToString(), printApp_ID);
                    this.LogApiCall("Get_Catalog_IMAGE", GetURLString, "", "", "Error occurred retrieving image", "");
                }
                this.LogApiCall("Get_Catalog_IMAGE", GetURLString, "", "Retrieved image size ="+streamLength+" bytes", "", "");

            }
            catch (System.Exception e)
            {
                Utilities.LogException("RoverGet_CatalogImage", e, printApp_ID);
            }
            return bSaveOK;
        }


        #endregion //Get Image

        #region  Subscriptions
        /// <summary>
        /// POSTs a subscription/put body built from GetAssociatedSubscription. OK and NO_CONTENT
        /// both count as success, and other results or exceptions return false. When the POST
        /// returns, RoverResult holds its result; each outcome is logged.
        /// </summary>
        public bool RoverPost_Subscription_Put()
        {

            string api = "/subscription/put";
            bool bPostSubsOK = false;
            XDocument xmloutput = null;
            string PostURLString = "";
            string PostURLBody = "";
            try
            {
                PostURLString = Utilities.GetRoverBaseURL(_settings) + api;
                // When the builder hits an exception it logs it and returns the text built so far,
                // which is still posted.
                PostURLBody = Rover_Build_SubscriptionPut_POST_Body();

                RoverResult = Http_API.HTTP_Post(PostURLString,
                                    PostURLBody,
                                    out xmloutput,
                                    ROVER_RESULT.OK,
                                    ROVER_RESULT.NO_CONTENT); 
                                                             
                                                         
                if (RoverResult == ROVER_RESULT.OK || RoverResult == ROVER_RESULT.NO_CONTENT)
                {
                    bPostSubsOK = true;
                }
                else
                {

                    Utilities.LogException("RoverPost_Subscription_Put: " + RoverResult.ToString(), printApp_ID);
                    this.LogApiCall("Subscription_Put", PostURLString, PostURLBody, "Rover Result returned=" + RoverResult.ToString(), "Rover returned an error result", "");
                }
                this.LogApiCall("Subscription_Put", PostURLString, PostURLBody, "Rover Result returned=" + RoverResult.ToString(),"");
            }
            catch (System.Exception e)
            {
                Utilities.LogException("RoverPost_Subscription_Put", e, printApp_ID);
                this.LogApiCall("Subscription_Put", PostURLString, PostURLBody, "", e.Message, "");
            }
            return bPostSubsOK;
        }

        /// <summary>
        /// Same flow as RoverPost_Subscription_Put, but with a subscription-cancel body built from
        /// instance state: metadata, client id and publication id.
        /// </summary>
        public bool RoverPost_SubscriptionCancel(Subscription sub)
        {

            string api = "/subscription/cancel";
            bool bPostSubsOK = false;
            XDocument xmloutput = null;
            string PostURLString = "";
            string PostURLBody = "";

            try
            {
                PostURLString = Utilities.GetRoverBaseURL(_settings) + api;
                PostURLBody = Rover_Build_SubscriptionCancel_POST_Body();

                RoverResult = Http_API.HTTP_Post(PostURLString,
                                    PostURLBody,
                                    out xmloutput,
                                    ROVER_RESULT.OK,
                                    ROVER_RESULT.NO_CONTENT); 
                                                             
                                                         
                if (RoverResult == ROVER_RESULT.OK || RoverResult == ROVER_RESULT.NO_CONTENT)
                {
                    bPostSubsOK = true;
                }
                else
                {

                    Utilities.LogException("RoverPost_SubscriptionCancel: " + RoverResult.ToString(), printApp_ID);
                    this.LogApiCall("Subscription_Cancel", PostURLString, PostURLBody, "Rover Result returned=" + RoverResult.ToString(), "Rover returned an error result", "");
                }
                this.LogApiCall("Subscription_Cancel", PostURLString, PostURLBody, "Rover Result returned=" + RoverResult.ToString(), "");
            }
            catch (System.Exception e)
            {
                Utilities.LogException("RoverPost_SubscriptionCancel", e, printApp_ID);
                this.LogApiCall("Subscription_Cancel", PostURLString, PostURLBody, "", e.Message, "");
            }
            return bPostSubsOK;
        }
        #endregion //Subscriptions

        #region  Print Requests
        /// <summary>
        /// POSTs job/create up to maxretrys times, at least once, and returns the job-id or an
        /// empty string. The loop ends on OK, ACCEPTED or any result whose ShouldRetry is false;
        /// otherwise it waits _RetryTimeout_minutes × (attempt + 1) minutes. With maxretrys 2 and
        /// retryable failures, the waits are 2 and then 3 minutes. On success it also sleeps for
        /// the server's delay-seconds, so the job stream is requested only after that delay.
        /// </summary>
        private string RoverPost_JobCreate(bool bScheduled, int secondsToPrint,int maxretrys)
        {
            string api = "/job/create";
            string joboutput = "";
            string waitTimeoutput = "";
            XDocument xmloutput = null;
            string PostURLString = "";
            string PostURLBody = "";
            int iRetriesMade = 0;

            try
            {
                PostURLString = Utilities.GetRoverBaseURL(_settings) + api;
                PostURLBody = Rover_Build_JobCreate_POST_Body(bScheduled, secondsToPrint);

                //Retry logic for if Rover was down for maintenance 
                if (maxretrys <= 0)
                    maxretrys = 1;

                // After a break, iRetriesMade is the attempt number. If the loop runs out it is
                // maxretrys + 1, and that is the value the log entries report.
                for (iRetriesMade = 1; iRetriesMade <= maxretrys; iRetriesMade++)
                {
                    RoverResult = Http_API.HTTP_Post(PostURLString,
                                        PostURLBody,
                                        out xmloutput,
                                        ROVER_RESULT.OK,
                                        ROVER_RESULT.ACCEPTED); 

                    if (this.RoverResult == ROVER_RESULT.OK || this.RoverResult == ROVER_RESULT.ACCEPTED || this.RoverResult.ShouldRetry() == false)
                        break;


                    int waitMinutes = this._RetryTimeout_minutes* (iRetriesMade + 1); //Rover Could be down for maintenance -> give it time
                    SolteLor.record("RoverPost_JobCreate failed  : Retrying in " + waitMinutes.ToString(), true);


                    // The progress increment grows with each attempt: 2, 4, and so on.
                    UpdateUI(Utilities.GetResourceString("status_CreatingContent"), '.', iRetriesMade * 2, this.RoverResult);
                    Wait(new TimeSpan(0, waitMinutes, 0));

                }



                if (this.RoverResult == ROVER_RESULT.OK || this.RoverResult == ROVER_RESULT.ACCEPTED)
                {
                    // First throws if an element is missing, and the catch returns an empty id.
                    // job-id is assigned before delay-seconds is parsed, so a bad delay value
                    // still returns the id but skips the wait.
                    joboutput = xmloutput.Descendants("job-id").First().Value;
                    waitTimeoutput = xmloutput.Descendants("delay-seconds").First().Value;

                    int iWaittime = Int32.Parse(waitTimeoutput);
                    if (iWaittime > 0)
                    {
                        SolteLor.record("START  : Create Print Job :Wait " + iWaittime.ToString() + " Seconds", true, printApp_ID);
                        Wait(new TimeSpan(0, 0, iWaittime));
                        SolteLor.record("END   : Create Print Job :WAIT  " + iWaittime.ToString() + " SECONDS", false);
                    }
                }
                else
                {
                    Utilities.LogException("RoverPost_JobCreate: HTTP_Post failed" + RoverResult.ToString(), printApp_ID);
                    this.LogApiCall("Job_Create", PostURLString, PostURLBody, "Rover Result returned = " + RoverResult.ToString(),"", "Num Times API Tried = "+iRetriesMade);
                }
                // Logged on every path that completes, so a failed call gives two entries: the
                // failure entry with its attempt count, and this one.
                this.LogApiCall("Job_Create", PostURLString, PostURLBody,(xmloutput == null? "": xmloutput.ToString()),"", "Num Times API Tried = " + iRetriesMade);
            }
            catch (System.Exception e)
            {
                Utilities.LogException("RoverPost_JobCreate : Error occurred", e, printApp_ID);
                this.LogApiCall("Job_Create", PostURLString, PostURLBody, "", e.Message, "Num Times API Tried = " + iRetriesMade);
            }
            return joboutput;
        }

        /// <summary>
        /// Get the PDF binary stream from rover and save it to local directory
        /// </summary>
        /// <returns>path of the local file</returns>
        private string RoverPost_GetJobStream(string jobId,
                                              int maxretrys = 2)
        {
            System.IO.Stream outStreamResponse = null;
            // A new temp path is reserved before any request. It is returned only when the stream
            // is saved; otherwise it is replaced by an empty string.
            string downloadtempPdfFile = Utilities.getTempPDFPath(printApp_ID, true, true);
            TimeSpan ts = new TimeSpan();
            string api = "/job/get";
            int iPDFattempts = 0;
            int iPDFretrysACCEPTED = 0;
            string PostURLString = "";
            string PostURLBody = "";

            try
            {
                PostURLString = Utilities.GetRoverBaseURL(_settings) + api;
                PostURLBody = Rover_Build_JobGet_POST_Body(jobId);
     
                //Lets see if they have it yet
                //As they Report status ACCEPTED until the content is ready                 
                //But, we need to aim for time to print so keep trying until its 
                //Retry logic for if Rover was down for maintenance 
                if (maxretrys <= 0)                
                    maxretrys = 1;
                

                // Polls job/get. OK ends the loop. ACCEPTED means the PDF is not ready: the
                // reply's delay-seconds sets the next wait, and a fourth ACCEPTED ends the loop.
                // Any other result ends the loop when ShouldRetry is false or iPDFattempts exceeds
                // maxretrys; otherwise it waits _RetryTimeout_minutes × iPDFattempts minutes.
                // iPDFattempts counts every pass, ACCEPTED ones included. With maxretrys 2 and
                // only retryable errors, the waits are 0, 1 and 2 minutes, and the fourth POST
                // ends the loop.
                while (true)
                {
                    RoverResult = Http_API.HTTP_Post(PostURLString,
                                        PostURLBody,
                                        out outStreamResponse,
                                        ROVER_RESULT.OK,
                                        ROVER_RESULT.ACCEPTED); 


                    if (this.RoverResult == ROVER_RESULT.OK)
                        break;


                    if (this.RoverResult == ROVER_RESULT.ACCEPTED)
                    {
                        if (iPDFretrysACCEPTED > 2) 
                            break; //Silent Failure -> They Tried, we didn't get it, so we'll pick it up later.   (this was added after Beta)

                        iPDFretrysACCEPTED++;
                        // The ACCEPTED reply body is read as XML from the same out stream that
                        // would otherwise hold the PDF.
                        XDocument xmlOutput = XDocument.Load(outStreamResponse);

                        //Content not available yet -> sleep until it should be
                        string waitTimeoutput = xmlOutput.Descendants("delay-seconds").First().Value;
                        int iWaittime = Int32.Parse(waitTimeoutput);
                        ts = new TimeSpan(0, 0, iWaittime);
                    }
                    else
                    {
                        if (iPDFattempts > maxretrys || this.RoverResult.ShouldRetry() == false)
                            break;

                        int waitMinutes = this._RetryTimeout_minutes * iPDFattempts; //Rover Could be down for maintenance -> give it time
                        ts = new TimeSpan(0, waitMinutes, 0);
                    }
       


                    //Failed to get the results -> But Try again -> till it works                        
                    SolteLor.record("RoverPost_GetJobStream failed  : Retrying in " + ts.TotalMinutes.ToString() + " mins (Rover returned " + RoverResult.ToString() + ")", true);


                    UpdateUI(Utilities.GetResourceString("status_CreatingContent"), '.', iPDFattempts * 2, this.RoverResult);
                    iPDFattempts++;
                    Wait(ts);
                }



                // A loop ended by ACCEPTED or an error leaves a non-OK RoverResult, so an empty
                // path is returned and downloadRover_PublicationContent then throws.
                if (RoverResult == ROVER_RESULT.OK)
                {
                    //Save the PDF onto local disc
                    SolteLor.record("START  : Save stream as PDF file on Disc", false);
                    Utilities.WriteStreamToFile(outStreamResponse, downloadtempPdfFile);
                    SolteLor.record("END   : Save stream as PDF file on Disc", false);
                }
                else
                {
                    downloadtempPdfFile = "";
                    Utilities.LogException("RoverPost_GetJobStream", printApp_ID);
                    // The count is iPDFattempts + 1 because the counter is not incremented on the
                    // pass that breaks.
                    this.LogApiCall("Get_JobStream", PostURLString, PostURLBody, "RoverResult=" + this.RoverResult.ToString(),"ROVER RETURNED ERROR", "Num Times API Tried = " + (iPDFattempts + 1).ToString());
                }
                this.LogApiCall("Get_JobStream", PostURLString, PostURLBody,"", "", "Num Times API Tried = " + (iPDFattempts + 1).ToString()+"; PDF saved to " + downloadtempPdfFile.ToString());

            }
            catch (System.Exception e)
            {
                Utilities.LogException("Rover_GetJobStream", e, printApp_ID);
                this.LogApiCall("Get_JobStream", PostURLString, PostURLBody, "", e.Message, "Num Times API Tried = " + (iPDFattempts + 1).ToString());
                downloadtempPdfFile = "";
            }
            return downloadtempPdfFile;
        }

        /// <summary>
        /// POSTs the print outcome for jobId, where OK or NO_CONTENT counts as success. It returns
        /// false on other results or on exceptions, and an exception also shows an error on the UI.
        /// This POST overwrites RoverResult, which changes what the callers' finally blocks report.
        /// </summary>
        public bool RoverPost_JobStatus(string jobId, PrintJob_Status printedJobstatus)
        {
            bool bPostJobStatusOK = true;
            string api = "/job/status";
            string PostURLString = "";
            string PostURLBody = "";

            try
            {
                PostURLString = Utilities.GetRoverBaseURL(_settings) + api;
                PostURLBody = Rover_Build_JobStatus_POST_Body(jobId, printedJobstatus);
                XDocument xmloutput = null;


                RoverResult = Http_API.HTTP_Post(PostURLString,
                                                                PostURLBody,
                                                                out xmloutput,
                                                                ROVER_RESULT.OK,
                                                                ROVER_RESULT.NO_CONTENT); 



                if (RoverResult == ROVER_RESULT.OK || RoverResult == ROVER_RESULT.NO_CONTENT)
                {
                    bPostJobStatusOK = true;
                }
                else
                {

                    Utilities.LogException("RoverPost_JobStatus->RoverAPI_Post", printApp_ID);
                    bPostJobStatusOK = false;

                }
                this.LogApiCall("Post_JobStatus", PostURLString, PostURLBody, "RoverResult=" + this.RoverResult.ToString());


            }
            catch (System.Exception e)
            {
                UpdateUI(title + ": Error " + Utilities.GetResourceString("Err_subscriptionPostJobStatus"), ' ', 0, this.RoverResult);
                Utilities.LogException("RoverPost_JobStatus", e, printApp_ID);

                this.LogApiCall("Post_JobStatus", PostURLString, PostURLBody, "", e.Message);
                bPostJobStatusOK = false;

            }
            return bPostJobStatusOK;
        }
        #endregion

        #region Build POSTs
        /// <summary>
        /// Builds a subscription-put body with meta, client information and publication id. When an
        /// associated subscription exists, it adds that subscription's sections, or the app's own
        /// sections if the subscription has none, plus its schedule preferences. Without a
        /// subscription only the first three parts are sent. On an exception the partial body is
        /// returned.
        /// </summary>
        private string Rover_Build_SubscriptionPut_POST_Body()
        {
            string sPostBody = "";
            try
            {
                sPostBody += GLOBAL_VALS.XML_ENCODING_NODE;
                sPostBody += "<subscription-put>";
                sPostBody += Rover_Build_POST_Body_MetaData();
                sPostBody += Rover_Build_POST_Body_ClientInformation();
                sPostBody += Rover_Build_POST_Body_PublicationID();

                Subscription sub = GetAssociatedSubscription();
                if (sub != null)
                {
                    //If no sections in subscription -> get the publications ones
                    if (sub.sections.Count == 0)
                    {
                        sPostBody += Rover_Build_POST_Body_Sections(this.sections);
                    }
                    else
                    {
                        sPostBody += Rover_Build_POST_Body_Sections(sub.sections);
                    }
                    sPostBody += Rover_Build_POST_User_Preferences(sub);
                }
                sPostBody += "</subscription-put>";
            }
            catch (System.Exception e)
            {
                Utilities.LogException("XXX_Rover_Build_SubscriptionPut_POST_Body", e, printApp_ID);
            }
            return sPostBody;

        }
        /// <summary>
        /// Subscription-cancel body: meta, client id and publication id, with no client information
        /// or sections.
        /// </summary>
        private string Rover_Build_SubscriptionCancel_POST_Body()
        {
            string sPostBody = "";
            try
            {
                sPostBody += GLOBAL_VALS.XML_ENCODING_NODE;
                sPostBody += "<subscription-cancel>";
                sPostBody += Rover_Build_POST_Body_MetaData();
                sPostBody += Rover_Build_POST_Body_ClientID();
                sPostBody += Rover_Build_POST_Body_PublicationID();
                sPostBody += "</subscription-cancel>";
            }
            catch (System.Exception e)
            {
                Utilities.LogException("XXX_Rover_Build_SubscriptionCancel_POST_Body", e, printApp_ID);
            }
            return sPostBody;

        }
        /// <summary>
        /// Builds a job-create body: meta, client information, delivery type, seconds until print
        /// and publication id, followed by sections. Scheduled jobs look their subscription up by
        /// printApp_ID through SubscriptionsDAC rather than the cached _sub, and add its sections
        /// and schedule; if none is found, no sections are sent. Immediate jobs send
        /// PrintNow_Sections.
        /// </summary>
        private string Rover_Build_JobCreate_POST_Body(bool bScheduled, int iSecsToPrint)
        {
            string sPostBody = "";
            // This lookup is outside the try block, so its exceptions reach RoverPost_JobCreate,
            // whose catch logs them and returns an empty job id.
            Subscription sub = bScheduled ? SubscriptionsDAC.getSubscriptionby_PrintAppID(printApp_ID) : null;
            string sSecondsToPrint = iSecsToPrint.ToString().Trim();

            try
            {

                sPostBody += GLOBAL_VALS.XML_ENCODING_NODE;
                sPostBody += "<job-create>";
                sPostBody += Rover_Build_POST_Body_MetaData();
                sPostBody += Rover_Build_POST_Body_ClientInformation();
                sPostBody += Rover_Build_POST_Body_DeliveryType(bScheduled);
                sPostBody += Rover_Build_POST_Body_SecondsUntillPrint(sSecondsToPrint);
                sPostBody += Rover_Build_POST_Body_PublicationID();

                if (bScheduled)
                {
                    if (sub != null)
                    {
                        sPostBody += Rover_Build_POST_Body_Sections(sub.sections);
                        sPostBody += Rover_Build_POST_User_Preferences(sub);
                    }
                }
                else
                {
                    sPostBody += Rover_Build_POST_Body_Sections(PrintNow_Sections);
                }
                sPostBody += "</job-create>";
            }
            catch (System.Exception e)
            {
                Utilities.LogException("XXX_Rover_CreatePrintNowjob", e, printApp_ID);
            }
            return sPostBody;

        }
        /// <summary>
        /// Job-get body: meta, the job id from job/create, and the client id.
        /// </summary>
        private string Rover_Build_JobGet_POST_Body(string JobID)
        {
            string sPostBody = "";
            try
            {

                sPostBody += GLOBAL_VALS.XML_ENCODING_NODE;
                sPostBody += "<job-get>";
                sPostBody += Rover_Build_POST_Body_MetaData();
                sPostBody += " <job-id>" + JobID + "</job-id>";
                sPostBody += Rover_Build_POST_Body_ClientID();
                sPostBody += "</job-get>";
            }
            catch (System.Exception e)
            {
                Utilities.LogException("XXX_Rover_CreatePrintNowjob", e, printApp_ID);

            }
            return sPostBody;

        }
        /// <summary>
        /// Builds a job-status body: meta, the print settings taken from the status, client
        /// information, and a job element whose content depends on the print outcome.
        /// </summary>
        private string Rover_Build_JobStatus_POST_Body(string JobID, PrintJob_Status printedJobstatus)
        {
            string sPostBody = "";

            try
            {
                sPostBody += GLOBAL_VALS.XML_ENCODING_NODE;
                sPostBody += "<job-status>";
                sPostBody += Rover_Build_POST_Body_MetaData();
                sPostBody += Rover_Build_POST_Body_PrintSettings(printedJobstatus);
                sPostBody += Rover_Build_POST_Body_ClientInformation();

                sPostBody += " <job>";
                sPostBody += "    <job-id>" + JobID + "</job-id>";


                // SUCCESS and PRINTED report successful with a page count and an empty
                // description. CANCELLED also reports successful with a page count, but no
                // description. Any other status reports failed, with serrmsg as the reason.
                if (printedJobstatus.status == Status.SUCCESS || printedJobstatus.status == Status.PRINTED)
                {
                    sPostBody += " <status>successful</status>";
                    sPostBody += " <number-of-pages>" + printedJobstatus.numPagesPrinted.ToString() + "</number-of-pages>";
                    sPostBody += " <description></description>";
                }
                else if (printedJobstatus.status == Status.CANCELLED)
                {
                    sPostBody += " <status>successful</status>";
                    sPostBody += " <number-of-pages>" + printedJobstatus.numPagesPrinted.ToString() + "</number-of-pages>";
                }
                else
                {
                    sPostBody += " <status>failed</status>";
                    sPostBody += " <failure-reason>" + printedJobstatus.serrmsg.ToString() + "</failure-reason>";
                }
                sPostBody += "    </job>";
                sPostBody += "</job-status>";

            }
            catch (System.Exception e)
            {
                Utilities.LogException("Rover_Build_JobStatus_POST_Body", e, printApp_ID);
            }
            return sPostBody;
        }

        /// <summary>
        /// Schema version defaults to 1 when the instance has none.
        /// </summary>
        private string Rover_Build_POST_Body_MetaData()
        {
            string sPostBody = "";
            sPostBody += "<meta>";
            if (this.schemaVersion == null)
            {
                sPostBody += "<schema-version>1</schema-version>";
            }
            else
            {
                sPostBody += "<schema-version>" + this.schemaVersion + "</schema-version>";
            }
            sPostBody += "</meta>";
            return sPostBody;
        }

        /// <summary>
        /// The publication id sent to Rover is this app's printApp_ID.
        /// </summary>
        private string Rover_Build_POST_Body_PublicationID()
        {
            string sPostBody = "";
            sPostBody += "<publication-id>" + this.printApp_ID + "</publication-id>";
            return sPostBody;
        }
        /// <summary>
        /// The client id is the application GUID; it is used by client-information and by the
        /// cancel and job-get bodies.
        /// </summary>
        private string Rover_Build_POST_Body_ClientID()
        {
            string sPostBody = "";
            sPostBody += " <client-id>" + Utilities.GetApplicationGUID() + "</client-id>";
            return sPostBody;

        }
        /// <summary>
        /// Returns an empty string when sub is null; otherwise wraps the days and the time-zone and
        /// delivery-time elements in user-preferences and schedule elements.
        /// </summary>
        private String Rover_Build_POST_User_Preferences(Subscription sub)
        {
            string sPostBody = "";
            if (sub != null)
            {
                sPostBody += "<user-preferences>";
                sPostBody += "   <schedule>";
                sPostBody += Rover_Build_POST_Body_Days(sub.days);
                sPostBody += Rover_Build_POST_TimeZoneDelivery(sub);
                sPostBody += "   </schedule>";
                sPostBody += "</user-preferences>";
            }
            return sPostBody;

        }

        /// <summary>
        /// "scheduled" for subscription jobs and "immediate" for print-now jobs.
        /// </summary>
        private string Rover_Build_POST_Body_DeliveryType(bool bScheduledDelivery)
        {
            string sPostBody = "";
            string delivT = "immediate";
            if (bScheduledDelivery)
                delivT = "scheduled";
            sPostBody += "<delivery-type>" + delivT + "</delivery-type>";
            return sPostBody;
        }

        /// <summary>
        /// The value is the string form of the seconds until print; print-now sends 0.
        /// </summary>
        private string Rover_Build_POST_Body_SecondsUntillPrint(string secsUntillPrint)
        {
            string sPostBody = "";
            sPostBody += "<seconds-until-print>" + secsUntillPrint + "</seconds-until-print>";
            return sPostBody;
        }

        /// <summary>
        /// Sends the quality, duplex, media-size and color values held on the print status, as
        /// their string forms.
        /// </summary>
        private string Rover_Build_POST_Body_PrintSettings(PrintJob_Status printedJobstatus)
        {
            string sPostBody = "";

            sPostBody += "<print-settings>";
            sPostBody += "  <quality>" + printedJobstatus.quality + "</quality>";
            sPostBody += "  <duplex>" + printedJobstatus.duplex + "</duplex>";
            sPostBody += "  <media-size>" + printedJobstatus.mediaSize + "</media-size>";
            sPostBody += "  <color>" + printedJobstatus.color + "</color>";
            sPostBody += "</print-settings>";

            return sPostBody;

        }
        /// <summary>
        /// Client id, application version (1 when Version_Current is null), and the printer serial
        /// number, model, language and country from CRMDetails.
        /// </summary>
        private string Rover_Build_POST_Body_ClientInformation()
        {
            string sPostBody = "";           
            sPostBody += "<client-information>";
            sPostBody += Rover_Build_POST_Body_ClientID();

            string version = this._settings.Version_Current != null ? this._settings.Version_Current.ToString() : "1";
            sPostBody += "<version>" + version + "</version>";


            sPostBody += "  <printer-sn>" + CRMDetails.SerialNumber_found + "</printer-sn>";
            sPostBody += "  <printer-model>" + CRMDetails.Product_found + "</printer-model>";
            sPostBody += "  <language>" + CRMDetails.language + "</language>";
            sPostBody += "  <country>" + CRMDetails.country + "</country>";
            sPostBody += "</client-information>";

            return sPostBody;

        }

        /// <summary>
        /// Overload for Publication_Sections: a null or empty collection yields an empty string;
        /// otherwise it emits one section element per section_ID.
        /// </summary>
        private string Rover_Build_POST_Body_Sections(Publication_Sections pSections)
        {
            string sPostBody = "";
            if (pSections == null)
                return sPostBody;

            if (pSections.Count == 0)
                return sPostBody;

            sPostBody += "<sections>";

            foreach (Publication_Section section in pSections)
            {
                sPostBody += "<section>" + section.section_ID + "</section>";
            }
            sPostBody += "</sections>";

            return sPostBody;

        }

        /// <summary>
        /// Overload for Sections: it uses each section's name, and an empty collection yields an
        /// empty string.
        /// </summary>
        private string Rover_Build_POST_Body_Sections(Sections pSections)
        {
            string sPostBody = "";
           
            if (pSections.Count == 0)
                return sPostBody;

            sPostBody += "<sections>";

            foreach (Section section in pSections)
            {
                sPostBody += "<section>" + section.name + "</section>";
            }
            sPostBody += "</sections>";

            return sPostBody;

        }
        /// <summary>
        /// Emits the day names in lower case; an empty collection still emits empty days tags.
        /// </summary>
        private string Rover_Build_POST_Body_Days(braleLix.Days days)
        {
            string sPostBody = "";
            sPostBody += "<days>";
            foreach (braleLix.Day day in days)
            {
                sPostBody += "<day>" + day.name.ToLower() + "</day>";

            }
            sPostBody += "</days>";

            return sPostBody;
        }

        /// <summary>
        /// An empty time zone is replaced with the local one and written back onto sub, so the
        /// subscription keeps it. A print_time without a colon is taken as whole hours: "7" becomes
        /// "7:00:00" and is sent as "07:00". "18:30" parses as 18 hours 30 minutes and gives
        /// "18:30". Only hours and minutes are sent, in 24-hour form.
        /// </summary>
        private string Rover_Build_POST_TimeZoneDelivery(Subscription sub)
        {
            string sPostBody = "";
            string hhmm = "";

            if (sub.time_zone == "")
                sub.time_zone = Utilities.Get_tzTimezone();


            sPostBody += "<time-zone>" + sub.time_zone + "</time-zone>";

            TimeSpan ts = new TimeSpan();
            if (sub.print_time.Contains(":"))
                ts = TimeSpan.Parse(sub.print_time.ToString());
            else
                ts = TimeSpan.Parse(sub.print_time.ToString() + ":00:00");

            hhmm = ts.Hours.ToString().PadLeft(2, '0') + ":" + ts.Minutes.ToString().PadLeft(2, '0');

            sPostBody += "<delivery-time>" + hhmm + "</delivery-time>"; //24 hr format
            return sPostBody;
        }
    
        #endregion
        #endregion //Rover API Calls

        /// <summary>
        /// Resets the status to default print settings by calling InitDefaultPrintSettings with an
        /// empty argument.
        /// </summary>
        private void setDefaultPrinterSettings(ref PrintJob_Status PrintJobStatus)
        {
            PrintJobStatus.InitDefaultPrintSettings("");
        }

        /// <summary>
        /// Prints an existing local PDF through the base printNow without contacting Rover. No job
        /// status is posted and no print events are recorded. RoverResult is not reset, so the
        /// finally block reports the value left by the last Rover call on this instance.
        /// </summary>
        public PrintJob_Status printFile(string filepath,UpdateUI_Delegate UI_dlg=null)
        {
            PrintJob_Status PrintJobStatus = new PrintJob_Status(PrintCategory.PRINTAPP);
            this.UpdateUI_Callback = UI_dlg;


            try
            {
                this.contents.Clear();
                this.contents.Add(new braleLix.Content(braleLix.eContentType.PDF,
                                                        title,
                                                        filepath,
                                                        braleLix.eContentLocationType.LOCAL,
                                                        printApp_ID));  


                UpdateUI(Utilities.GetResourceString("status_PrintingContent"), ' ', 0, this.RoverResult);
                PrintJobStatus = base.printNow(UI_dlg);                
               
            }

            catch (AppTrac_Exception apte)
            {                 
                UpdateUI(title + ": " + apte.Message, ' ', 0);
                PrintJobStatus.status = Status.ERROR;
                PrintJobStatus.serrmsg = apte.Message;
            }
            catch (System.Exception e)
            {                
                UpdateUI(title + ": " + Utilities.GetResourceString("ERR_PrintNow"), ' ', 0);
                new braleLix.AppTrac_Exception("ERR_PrintNow", e, "RoverPrintApp:printNow", "");
                PrintJobStatus.status = Status.ERROR;
                PrintJobStatus.serrmsg = Utilities.GetResourceString("ERR_PrintNow");
            }
            finally
            {                 
                PrintJobStatus.setConnectionStatus(RoverResult);
                if (this.RoverResult != ROVER_RESULT.OK && this.RoverResult != ROVER_RESULT.NO_CONTENT)
                {   
                    UpdateUI(title + ": " + Utilities.GetResourceString(this.RoverResult), ' ', 0);
                } 
            }
             
            return PrintJobStatus;
        } 
        /// <summary>
        /// Single-attempt job create with no retries, sending 0 seconds until print. On success it
        /// sleeps for delay-seconds with Thread.Sleep and then returns the job id.
        /// </summary>
        private string RoverPost_JobCreate_OLD(bool bScheduled)
        {
            string api = "/job/create";
            string joboutput = "";
            string waitTimeoutput = "";
            XDocument xmloutput = null;
            string PostURLString = "";
            string PostURLBody = "";

            try
            {
                PostURLString = Utilities.GetRoverBaseURL(_settings) + api;
                PostURLBody = Rover_Build_JobCreate_POST_Body(bScheduled, 0);

                RoverResult = Http_API.HTTP_Post(  PostURLString,   
                                    PostURLBody,
                                    out xmloutput, 
                                    ROVER_RESULT.OK,
                                    ROVER_RESULT.ACCEPTED); 
                                                             
                                                         
                if (RoverResult == ROVER_RESULT.OK || RoverResult == ROVER_RESULT.ACCEPTED)
                {

                    joboutput = xmloutput.Descendants("job-id").First().Value;
                    waitTimeoutput = xmloutput.Descendants("delay-seconds").First().Value;

                    int iWaittime = Int32.Parse(waitTimeoutput);
                    DateTime ws = DateTime.Now + new TimeSpan(0, 0, iWaittime);
                    if (iWaittime > 0)
                    {
                        Utilities.LogMessage("RoverPost_JobCreate: Wait " + waitTimeoutput.ToString() + " Seconds (finish waiting at " +ws.ToLongTimeString()+ ")", printApp_ID, true);

                        // delay-seconds is converted to milliseconds for Thread.Sleep; 30 seconds
                        // becomes 30000.
                        int iTimeout = (iWaittime * 1000);

                        SolteLor.record("START  : Create Print Job :WAIT 5 SECONDS", false);

                        System.Threading.Thread.Sleep(iTimeout);

                        SolteLor.record("END   : Create Print Job :WAIT 5 SECONDS", false);
                    }
                }
                else
                {
                    Utilities.LogException("RoverPost_CreateCurrentPrintjob: HTTP_Post failed" + RoverResult.ToString(), printApp_ID);
                }

            }
            catch (System.Exception e)
            {
                Utilities.LogException("RoverPost_CreateCurrentPrintjob : Error occurred", e, printApp_ID);
            }

            return joboutput;

        }

        /// <summary>
        /// Single job/get POST that passes OK and null as the accepted results. An ACCEPTED or any
        /// other non-OK reply returns an empty path, with no waiting or retry.
        /// </summary>
        private string RoverPost_GetJobStream_old(string jobId)
        {
            string downloadtempPdfFile = Utilities.getTempPDFPath(printApp_ID, true, true);
            string api = "/job/get";


            try
            {
                string PostURLString = Utilities.GetRoverBaseURL(_settings) + api;
 
                string PostURLBody = Rover_Build_JobGet_POST_Body(jobId);

                System.IO.Stream outStreamResponse = null;
                RoverResult = Http_API.HTTP_Post(  PostURLString,
                                                    PostURLBody,
                                                    out outStreamResponse,
                                                    ROVER_RESULT.OK,
                                                    null); 
                                                             

                if (RoverResult == ROVER_RESULT.OK)
                {
                    //Save the PDF onto local disc
                    SolteLor.record("START  : Save stream as PDF file on Disc", false);
                    Utilities.WriteStreamToFile(outStreamResponse, downloadtempPdfFile);
                    SolteLor.record("END   : Save stream as PDF file on Disc", false);
                }
                else
                {
                    downloadtempPdfFile = "";
                    Utilities.LogException("RoverPost_CreatePrintNowjob", printApp_ID);
                }

            }
            catch (System.Exception e)
            {
                Utilities.LogException("XXX_Rover_GetJobStream", e, printApp_ID);
                downloadtempPdfFile = "";
            }
            return downloadtempPdfFile;
        }

        /// <summary>
        /// Non-generic IComparer for FileInfo objects that orders by LastWriteTime descending, so a
        /// sort puts the newest file first. Passing any other type throws InvalidCastException.
        /// </summary>
        public class FileComparer : System.Collections.IComparer
        {
            public int Compare(object x, object y)
            {
                DateTime lmx = ((System.IO.FileInfo)x).LastWriteTime;
                DateTime lmy = ((System.IO.FileInfo)y).LastWriteTime;
                // If x is older it returns 1 and sorts after y; if newer it returns −1; equal
                // times return 0.
                if (lmx < lmy)
                {
                    return 1;
                }
                else if (lmx > lmy)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
        }
    }
}
