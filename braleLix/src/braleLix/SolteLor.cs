/*
 * Keeps a timing log in process-wide static fields, shared by every caller with no locking. start
 * resets the clock and logs the start time. record adds one entry per step, indenting nested steps
 * by the "START", "END" and "FINISH" prefixes of their descriptions. Finish writes the whole
 * collected summary to the debug log and resets it.
 */
using System;


namespace braleLix
{
    /// <summary>
    /// Use this class to measure processing times for built in process threads
    /// </summary>
    public static class SolteLor
    {
        static DateTime     dtStart   = DateTime.Now;
        static DateTime     dtFin     = DateTime.Now;
        static DateTime     last      = DateTime.Now;
        static DateTime     current   = DateTime.Now;
        static int          indent = 0;
        static string       timings = "";


        /// <summary>
        /// Resets the clock and the collected text but leaves indent as it was.
        /// </summary>
        public static void init()
        {
            SolteLor.timings = "";
            SolteLor.dtStart = DateTime.Now;
            SolteLor.dtFin = DateTime.Now;
            SolteLor.last = DateTime.Now;
            SolteLor.current = DateTime.Now;
        }

        public static void start(string mess)
        {
            string strLog = "***TIMER STARTING ** " + mess;
            init();
            strLog +=  " => " + dtStart.ToLongTimeString();
            LogMessage log = new LogMessage();
              log.WriteDebugEntry(strLog);
              timings = timings + strLog + Environment.NewLine;

        }

        public static void Finish()
        {
            dtFin = DateTime.Now;
            current = DateTime.Now;
            // The span is measured from the last record() or init, not from dtStart, in whole
            // seconds, so 75 seconds shows as 75.
            TimeSpan span = current - last;
            string strLog = "***TIMER Finishing ** " + Environment.NewLine;
            strLog += "Time elapsed Since Start of time  =>" + (int)span.TotalSeconds + "seconds and " + span.Milliseconds + " millesends" + Environment.NewLine;

            LogMessage log = new LogMessage();
            log.WriteDebugEntry(strLog);
           
            timings += strLog + Environment.NewLine;
            log.WriteDebugEntry("_______TIMING SUMMARY _____" + timings);
            init();

        }

        public static void record(string desc , bool WriteDescToLogAlso = false, string PrintAppID = "")
        {
            current = DateTime.Now;
            if (WriteDescToLogAlso)
            {
                Utilities.LogMessage(desc , PrintAppID, true);
            }

            // The START check runs before the entry is built, so a START line is already indented
            // one level deeper.
            if (desc.ToUpper().StartsWith("START"))
            {
                indent++;
            }

            string retstr = "";
            // Each level adds three spaces; indent 2 gives six.
            retstr = retstr.PadLeft(indent * 3, ' ');
            
            string strLog = retstr + desc;
            strLog += "=> " + current.ToLongTimeString() +  Environment.NewLine;
            TimeSpan span = current - last;
            last = DateTime.Now;
            TimeSpan totaleTime = current - dtStart;
            
            // Whole seconds: a span of 1h 2m 5s gives 3725.
            int secs = (int)span.TotalSeconds;
            int totalSecs = (int)totaleTime.TotalSeconds;
            
            strLog += retstr + "TimeSpan Elapsed since last call  =>" + secs  + " seconds and " + span.Milliseconds + " millisecs" + Environment.NewLine;
            strLog += retstr + "Time elapsed Since Start of time  =>" + totalSecs + " seconds and " + totaleTime.Milliseconds+ " millisecs" + Environment.NewLine;

            timings += strLog + Environment.NewLine;

            if (desc.ToUpper().StartsWith("END"))
            {
                indent--;
            }
            if (desc.ToUpper().StartsWith("FINISH"))
            {
                indent--;
            }
            // Keeps indent from going below zero when there are more END or FINISH lines than
            // START lines.
            if (indent < 0)
            {
                indent = 0;
            }

        }



    }
}
