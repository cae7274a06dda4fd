using System;
using System.Diagnostics;
using braleLix;

namespace hpScheduleAPI
{
    /// <summary>
    /// Creates and deletes Windows scheduled tasks through the Task Scheduler's command line, schtasks.
    /// </summary>
    public class HPTaskScheduler
    {
        /// <summary>
        /// A weekly task on the given days ("mon,wed") at the given time ("9", "16:15" or "16:15:00").
        /// </summary>
        public bool CreateTask(string taskName, string days, string time, string exePath, string args)
        {
            string log;
            return RunSchtasks("/Create /F /TN \"" + taskName + "\" /SC WEEKLY /D " + days.ToUpper()
                + " /ST " + FormatTime(time) + TaskToRun(exePath, args), out log);
        }

        /// <summary>
        /// A task every daysInterval days at the given time.
        /// </summary>
        public bool CreateTask(string taskName, short daysInterval, string time, string exePath, string args)
        {
            string log;
            return RunSchtasks("/Create /F /TN \"" + taskName + "\" /SC DAILY /MO " + daysInterval
                + " /ST " + FormatTime(time) + TaskToRun(exePath, args), out log);
        }

        /// <summary>
        /// A task at each logon; forceV1 makes a task of the version 1 (Windows XP) kind.
        /// </summary>
        public bool CreateTask_login(string taskName, string exePath, string args, out string log, bool forceV1)
        {
            return RunSchtasks("/Create /F /TN \"" + taskName + "\" /SC ONLOGON" + (forceV1 ? " /V1" : "")
                + TaskToRun(exePath, args), out log);
        }

        public bool DeleteTask(string taskName)
        {
            string log;
            return RunSchtasks("/Delete /F /TN \"" + taskName + "\"", out log);
        }

        private static string FormatTime(string time)
        {
            return Utilities.GetDatetimeFromTimeString(time).ToString("HH:mm");
        }

        private static string TaskToRun(string exePath, string args)
        {
            return " /TR \"\\\"" + exePath + "\\\"" + (args.Length > 0 ? " " + args : "") + "\"";
        }

        // Runs schtasks; false, with what it printed, when it refuses.
        private static bool RunSchtasks(string arguments, out string log)
        {
            log = "schtasks " + arguments + Environment.NewLine;
            try
            {
                ProcessStartInfo info = new ProcessStartInfo("schtasks", arguments);
                info.UseShellExecute = false;
                info.CreateNoWindow = true;
                info.RedirectStandardOutput = true;
                info.RedirectStandardError = true;
                using (Process process = Process.Start(info))
                {
                    log += process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                    process.WaitForExit();
                    if (process.ExitCode == 0)
                        return true;
                }
            }
            catch (Exception e)
            {
                log += e.Message;
            }
            Utilities.LogException("HPTaskScheduler : " + log);
            return false;
        }
    }
}
