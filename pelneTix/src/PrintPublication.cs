/*
 * Starts printing one catalog app in the background. printNow looks the app up by ID and hands it
 * to Run_PrintNow through a delegate's BeginInvoke, so the caller returns at once. Run_PrintNow
 * names the worker thread and calls the app's printNow. On failure it logs the exception and
 * reports a message through the status callback with a false flag. The completion lambda calls
 * EndInvoke to collect the status and logs anything it raises.
 */
using braleLix;
using System;
using System.Threading;

namespace pelneTix
{
    static class PrintPublication
    {
        /// <summary>
        /// Returns as soon as the work is queued. Errors from the app lookup or from queuing are
        /// logged, not thrown to the caller.
        /// </summary>
        public static void printNow(Catalog catalog, string AppID, UpdateUI_Delegate UIstatusCallback = null)
        {
            PrintJob_Status printedJobstatus = null;
            try
            {
                PrintApp app = catalog.getApp(AppID);
                Run_PrintNow_Delegate runPrintNow = new Run_PrintNow_Delegate(Run_PrintNow);
                // BeginInvoke runs Run_PrintNow on a thread-pool thread, and the lambda runs on
                // that thread once it finishes.
                runPrintNow.BeginInvoke(app, UIstatusCallback,
                        (asyncResult) =>
                        {
                            try
                            {
                                // EndInvoke collects the returned status and rethrows any
                                // exception that escaped Run_PrintNow.
                                printedJobstatus = runPrintNow.EndInvoke(asyncResult);
                            }
                            catch (AppTrac_Exception ex)
                            {
                                Utilities.LogException("Print Call back Exception", ex);
                            }
                            catch (Exception ex)
                            {
                                Utilities.LogException("Print Call back Exception", ex);
                            }
                            return;
                        },
                    null);
            }
            catch (AppTrac_Exception ex)
            {
                Utilities.LogException("Run_PrintSubscription", ex);
            }
            catch (Exception ex)
            {
                Utilities.LogException("Run_PrintSubscription", ex);
            }
        }
        public delegate PrintJob_Status Run_PrintNow_Delegate(PrintApp app, UpdateUI_Delegate UIstatusCallback);
        private static PrintJob_Status Run_PrintNow(PrintApp app, UpdateUI_Delegate UIstatusCallback)
        {
            // This default SUBSCRIPTION status is what gets returned when app.printNow throws.
            PrintJob_Status printStatus = new PrintJob_Status(PrintCategory.SUBSCRIPTION);

            try
            {
                // A pool thread keeps the name an earlier job gave it, and a name is set only once.
                if (Thread.CurrentThread.Name == null)
                    Thread.CurrentThread.Name = "Thread_" + app.printApp_ID;
                printStatus = app.printNow(UIstatusCallback);
            }
            catch (AppTrac_Exception ex)
            {
                Utilities.LogException("Run_PrintSubscription", ex);
                // An AppTrac_Exception shows its own message, while other exceptions show the app
                // title plus the ERR_AppPrintFailed resource text.
                UIstatusCallback(ex.Message, false, null, false);
            }
            catch (Exception ex)
            {
                Utilities.LogException("Run_PrintSubscription", ex);
                UIstatusCallback(app.title + " " + Utilities.GetResourceString("ERR_AppPrintFailed"), false, null, false);
            }

            return printStatus;
        }


    }
}
