using System;
using System.IO;

namespace braleLix
{
    /// <summary>
    /// Writes entries to the application log file in the storage folder.
    /// </summary>
    public class LogMessage
    {
        private static readonly object LogLock = new object();

        /// <summary>
        /// Writes a debug entry, only while debug logging is turned on in settings.
        /// </summary>
        public void WriteDebugEntry(string message, string appID = "")
        {
            if (Settings.IsLoggingTurnedOn())
                WriteEntry(eLogMessageType.DEBUG, message, appID);
        }

        public void WriteEntry(eLogMessageType type, string message, string appID = "")
        {
            try
            {
                string entry = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " [" + type + "]"
                    + (appID == "" ? "" : " {" + appID + "}") + " " + message + Environment.NewLine;
                lock (LogLock)
                    File.AppendAllText(Path.Combine(Utilities.getBaseStoragePath(), "log.txt"), entry);
            }
            catch
            {
                // logging never stops the caller
            }
        }
    }
}
