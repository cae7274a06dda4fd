/*
 * Creates and deletes Windows scheduled tasks through hpScheduleAPI's HPTaskScheduler for three
 * jobs: a print task per subscription with an optional earlier prefetch task, a logon task, and an
 * updater task. Before touching the scheduler, each operation rebuilds the task names it needs in
 * the private fields from "HP_", an application name and the print-app id. DeleteTasks therefore
 * finds the same tasks when given the same application name. Print and logon tasks run the
 * scheduler executable with "SCHEDULED <id>" or "LOGIN" as arguments; the updater task runs the
 * updater executable with none. Failures are logged and reported as false.
 */
using System;
using System.Linq;
using hpScheduleAPI;

namespace braleLix
{
    public class WindowsScheduler
    {

        #region Member variables
        /// <summary>
        /// Task names stay empty until an Init_ method fills them; each create or delete call sets
        /// the names it uses first.
        /// </summary>
        private string _startupTaskName = "";
        private string _windowsScheduleTaskName = "";
        private string _windowsScheduleTaskName_preFetch = "";
        /// <summary>
        /// Arguments for the scheduler executable; the scheduled form is followed by a space and
        /// the print-app id.
        /// </summary>
        private string _startup_scheduled_parms = "SCHEDULED";
        private string _startup_atLogon_parms = "LOGIN";
        private string _UpdaterTaskName = "";
        #endregion

        #region Constructors
        public WindowsScheduler()
        {
        }

        /// <summary>
        /// Fills the print, prefetch and logon task names from the given id and app name; the
        /// updater name is set only by the methods that use it.
        /// </summary>
        public WindowsScheduler(string strPrintAppID,string appname)
        {
            Utilities.LogMessage("WindowsScheduler.cs => WindowsScheduler() constructor called", "", true);
            Init_windowsTaskName(strPrintAppID,appname);
            Utilities.LogMessage("Init StartUptask","",true);
            Init_windowsStartupTaskName(appname);
        }

        public void testFunc(string test)
        {
            Utilities.LogMessage("WindowsScheduler.cs : testFunc param=>" + test, "", true);
        
        }
        #endregion

        #region Init Tasknames
        /// <summary>
        /// Any exception, including one from a null subscription, is logged and the names keep
        /// their earlier values.
        /// </summary>
        private void Init_windowsTaskName(Subscription sub,string appname="")
        {
            try
            {
                string strPrintAppID = sub.printApp_ID;
                Init_windowsTaskName(strPrintAppID, appname);
            }
            catch (Exception ex)
            {
                Utilities.LogException("WindowsScheduler:Init_windowsTaskName()", ex, "");
            }
        }

        private void Init_windowsTaskName(string printApp_ID, string appname="")
        {
            try
            {
                // For example, app name "Foo" and id "42" give "HP_Foo_42" and the prefetch name
                // "HP_Foo_42_PreFetch"; an empty appname uses Utilities.getApplicationName
                // instead.
                if (appname == "")
                {
                    _windowsScheduleTaskName = "HP_" + Utilities.getApplicationName() + "_" + printApp_ID;
                }
                else
                {
                    _windowsScheduleTaskName = "HP_" + appname + "_" + printApp_ID;
                }
                _windowsScheduleTaskName_preFetch = _windowsScheduleTaskName + "_PreFetch";
            }
            catch (Exception ex)
            {
                Utilities.LogException("WindowsScheduler:Init_windowsTaskName(" + printApp_ID + ")", ex, "");
            }
        }

        private void Init_windowsStartupTaskName(string appname="")
        {
            try
            {
                // With app name "Foo" the logon task is "HP_LOGON_Foo"; an empty appname falls
                // back to the application name.
                if (appname == "")
                {
                    _startupTaskName = "HP_LOGON_" + Utilities.getApplicationName();
                }
                else
                {
                    _startupTaskName = "HP_LOGON_" + appname;
                }
            }
            catch (Exception ex)
            {
                Utilities.LogException("WindowsScheduler:Init_windowsStartupTaskName()", ex, "");
            }
        }

        private void Init_UpdaterTaskName(string appname = "")
        {
            try
            {
                if (appname == "")
                {
                    appname = Utilities.getApplicationName();
                }
               // The updater name carries no print-app id, so it does not depend on any particular
               // print app.
               _UpdaterTaskName = "HP_" + appname + "_Updater";
            }
            catch (Exception ex)
            {
                Utilities.LogException("WindowsScheduler:Init_UpdaterTaskName(" + appname + ")", ex, "");
            }
        }
        #endregion
        #region WindowsScheduler Create Functions
        /// <summary>
        /// Returns true when the print task, and the prefetch task if needed, were created. It
        /// returns false when the scheduler executable is not found, a creation fails, or an
        /// exception occurs. A failed prefetch task leaves the print task already created in place.
        /// </summary>
        public bool CreateWindowsSchedule(Subscription sub)
        {
            HPTaskScheduler taskScheduler = new HPTaskScheduler();
            bool bResult = false;
            string log = "";

            try
            {
                log = log + "CreateWindowsSchedule Begin:" + Environment.NewLine;
                Init_windowsTaskName(sub,"");
                // Both tasks get the same arguments and days; only their start times differ.
                string strParams = _startup_scheduled_parms + " " + sub.printApp_ID ;

                log = log + "strParams=" + strParams + ";  " + Environment.NewLine;
                string _days = sub.days.ToString();
                string startTime = sub.print_time.ToString();  //"16:15:00";
                string prefetchTime = sub.print_time.ToString();  //"16:15:00";
                log = log + "WidowsScheduleTaskName=" + _windowsScheduleTaskName + "; days=" + _days + "; time=" + startTime +  Environment.NewLine;

                //The prefetch task runs one hour before the print time
                DateTime prefetchDateTime = Utilities.GetDatetimeFromTimeString(sub.print_time);

                // Print times in the 00:xx hour skip the subtraction, so prefetchTime keeps the
                // print time and no prefetch task is made. Otherwise the span from
                // Utilities.GetSubscription_PrefetchTime is subtracted and the result formatted as
                // HH:mm:ss; with a one-hour span, for example, 16:15:00 gives 15:15:00.
                if (prefetchDateTime.Hour >= 1)
                {
                    prefetchDateTime = prefetchDateTime - Utilities.GetSubscription_PrefetchTime();
                    prefetchTime = prefetchDateTime.Hour.ToString().PadLeft(2, '0') + ":" + prefetchDateTime.Minute.ToString().PadLeft(2, '0') + ":" + prefetchDateTime.Second.ToString().PadLeft(2, '0');
                }


                //This task just needs the path of this executable + trigger with params
                string printApp_path = Utilities.Get_Scheduler_Path();
                if (printApp_path == "")
                {
                    Utilities.LogException("BraleLix_Scheduler.exe could not found" + Environment.NewLine + log);
                    return bResult;
                }
                log = log + "apptrac_Scheduler=" + printApp_path ;
                if (taskScheduler.CreateTask(_windowsScheduleTaskName, _days, startTime, printApp_path, strParams) == false)
                {
                    Utilities.LogException("CreateWindowsSchedule : Create print Task Failed" + log);
                    return bResult;
                }

                log = log + "CreateWindowsSchedule : Created Print TASK => " + Environment.NewLine; 


                // The prefetch task is created only when its time string differs from the print
                // time, which the 00:xx case above prevents.
                if (prefetchTime != startTime)
                {
                    log = log + Environment.NewLine+ "{ PREFETCH Task = apptrac_Scheduler=" + _windowsScheduleTaskName_preFetch + "; Time=" + prefetchTime +";}";
                    if (taskScheduler.CreateTask(_windowsScheduleTaskName_preFetch, _days, prefetchTime, printApp_path, strParams) == false)
                    {
                        Utilities.LogException("CreateWindowsSchedule : Create prefetch Task Failed" + log);
                        return bResult;
                    }
                    log = log + "CreateWindowsSchedule : Created PREFETCH TASK => " + Environment.NewLine; 

                }

            }
            catch (Exception ex)
            {
                Utilities.LogException("CreateWindowsSchedule Error =>" + log, ex);
                return false;
            }


            Utilities.LogMessage(log);
            return true;
        }

        /// <summary>
        /// A value containing GLOBAL_VALS.Updater_Login makes a task triggered at logon; otherwise
        /// the value is a day count for a task repeating at 12:00:00, so "7" runs every 7 days.
        /// Null, empty or unparsable values fall back to 30 days.
        /// </summary>
        public bool CreateWindowsScheduleForUpdater(string strUpdateFrequency)
        {
            HPTaskScheduler taskScheduler = new HPTaskScheduler();
            bool bResult = false;
            string log = "";
            short daysinterval = 30;
            bool bUpdaterRunsOnLogin = false;

            try
            {
                bUpdaterRunsOnLogin = false;
                if (strUpdateFrequency == null)
                {
                    strUpdateFrequency = "30";
                }
                if (strUpdateFrequency.Length <= 0)
                {
                    strUpdateFrequency = "30";
                }

                if (strUpdateFrequency.Contains(GLOBAL_VALS.Updater_Login))
                {
                    bUpdaterRunsOnLogin = true;
                }
                else
                {
                    try
                    {
                        // A parse failure keeps the initial 30; numbers outside the short range
                        // also throw and fall back the same way.
                        daysinterval = short.Parse(strUpdateFrequency);
                    }
                    catch 
                    {
                        Utilities.LogException("Problem retrieveing update_Frequency from catalog");
                    }
                
                }

                log = log + "CreateWindowsScheduleForUpdater Begin:" + Environment.NewLine;
                Init_UpdaterTaskName("");

                string strParams = "";




                //This task just needs the path of this executable + trigger with params
                string strExePath = Utilities.Get_EXE_Path(GLOBAL_VALS.UpdaterName);
                if (strExePath == "")
                {
                    Utilities.LogException("Updater Exe could not found" + Environment.NewLine + log);
                    return bResult;
                }
                log = log + "apptrac_Updater=" + strExePath;




                if (bUpdaterRunsOnLogin == true)
                {
                    log = log + "Login WidowsScheduleTaskName=" + _UpdaterTaskName + "; daysinterval=" + daysinterval.ToString() + Environment.NewLine;
                    bool bForceV1 = false;
                    string strLog = "";
                    // The logon task is tried first with bForceV1 false and, if that fails, once
                    // more with it true; each failure's scheduler log is written, and two failures
                    // return false.
                    bResult = taskScheduler.CreateTask_login(_UpdaterTaskName, strExePath, strParams, out strLog, bForceV1);
                    if (bResult == false)
                    {
                        Utilities.LogMessage("CreateTask_onLogin bForceV1 = " + bForceV1.ToString() + " Failed ==>" + Environment.NewLine + strLog);
                        bForceV1 = true;
                        bResult = taskScheduler.CreateTask_login(_UpdaterTaskName, strExePath, strParams, out strLog, bForceV1);
                        if (bResult == false)
                        {
                            Utilities.LogMessage("CreateTask_onLogin bForceV1 = " + bForceV1.ToString() + " Failed ==>" + Environment.NewLine + strLog);
                            return false;
                        }
                    }
                    
                }
                else
                {
                    string time = "12:00:00";
                    log = log + "Periodic WidowsScheduleTaskName=" + _UpdaterTaskName + "; daysinterval=" + daysinterval.ToString()  + "; time=" + time + Environment.NewLine;
                    // The periodic task runs the updater executable with no arguments every
                    // daysinterval days at noon.
                    if (taskScheduler.CreateTask(_UpdaterTaskName, daysinterval, time, strExePath, strParams) == false)
                    {
                        Utilities.LogException("CreateWindowsSchedule : Create Updater Task Failed" + log);
                        return bResult;
                    }
                }
                

                log = log + "CreateWindowsSchedule : Created Updater TASK => " + Environment.NewLine;


            }
            catch (Exception ex)
            {
                Utilities.LogException("CreateWindowsSchedule Error =>" + log, ex);
                return false;
            }


            Utilities.LogMessage(log);
            return true;
        }

        /// <summary>
        /// Creates the logon task that runs the scheduler executable with "LOGIN", using the same
        /// two-attempt bForceV1 retry as the updater task. It returns the result of the last
        /// attempt, or false when the executable is missing.
        /// </summary>
        public bool CreateWindowsScheduleForLogon()
        {
            bool bResult = false;
            HPTaskScheduler taskScheduler = new HPTaskScheduler();
            string log = "";
            try
            {
                log = log + "CreateWindowsScheduleForLogon Begin:" + Environment.NewLine;

                Init_windowsStartupTaskName("");
                string strPath = Utilities.Get_Scheduler_Path();
                if (strPath == "")
                {
                    Utilities.LogException("CreateWindowsScheduleForLogon : BraleLix_Scheduler.exe could not found");
                    return false;
                }

                log = log + "Widows Logon TaskName=" + _startupTaskName + "; Path=" + strPath + "; Params=" + _startup_atLogon_parms + Environment.NewLine;
                bool bForceV1 = false;
                string strLog = "";
                bResult = taskScheduler.CreateTask_login(_startupTaskName, strPath, _startup_atLogon_parms, out strLog, bForceV1);
                if (bResult == false)
                {
                    Utilities.LogMessage("CreateTask_onLogin bForceV1 = " + bForceV1.ToString() + " Failed ==>" + Environment.NewLine + strLog);
                    bForceV1 = true;
                    bResult = taskScheduler.CreateTask_login(_startupTaskName, strPath, _startup_atLogon_parms, out strLog, bForceV1);
                    if (bResult == false)
                    {
                        Utilities.LogMessage("CreateTask_onLogin bForceV1 = " + bForceV1.ToString() + " Failed ==>" + Environment.NewLine + strLog);
                        return false;
                    }
                }
                
                log = log + "CreateTask_login Returned " + bResult.ToString() + "log= " + strLog;
                
                Utilities.LogMessage("CreateTask_login  {" + log + "} ==>" + Environment.NewLine + strLog);
            }
            catch (Exception ex)
            { Utilities.LogException("CreateWindowsScheduleForLogon EXCEPTION : {" + log + "}" + Environment.NewLine + " error=>", ex); }
            return bResult;
        }
        #endregion



        #region DeleteTasks
        /// <summary>
        /// Deletes the print, prefetch, logon and updater tasks in that order, building their names
        /// exactly as the create methods do, with an empty appname meaning the application name.
        /// The updater name always uses the application name, whatever appname is given. An
        /// exception from one deletion is logged and skips the deletions after it.
        /// </summary>
        public void DeleteTasks(string strPrintAppID, string appname)
        {
            Utilities.LogMessage("WindowsScheduler.cs => DeleteTasks()", "", true);
            try
            {
                if (appname == "")
                {
                    appname = Utilities.getApplicationName();
                }
                Init_windowsTaskName(strPrintAppID, appname);
                Init_windowsStartupTaskName(appname);
                Init_UpdaterTaskName (""); //Updater is not app specific

                HPTaskScheduler taskScheduler = new HPTaskScheduler();

                Utilities.LogMessage("Delete tasks =>" + Environment.NewLine
                    + "Task               = " + _windowsScheduleTaskName + Environment.NewLine
                    + "PrefetchTask       = " + _windowsScheduleTaskName_preFetch + Environment.NewLine
                    + "Login_Task         = " + _startupTaskName + Environment.NewLine
                    + "_UpdaterTaskName   = " + _UpdaterTaskName + Environment.NewLine,"",true);

                taskScheduler.DeleteTask(_windowsScheduleTaskName);
                taskScheduler.DeleteTask(_windowsScheduleTaskName_preFetch);
                taskScheduler.DeleteTask(_startupTaskName);
                taskScheduler.DeleteTask(_UpdaterTaskName);
            }
            catch (Exception ex)
            {
                Utilities.LogException("WindowsScheduler.DeleteTasks()",ex);
            }
        
        }
        #endregion
    }
}
