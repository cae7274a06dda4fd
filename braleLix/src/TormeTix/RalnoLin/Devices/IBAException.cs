/*
 * Provides a logger whose constructor and write methods discard their text, and an exception
 * handler that returns true for every exception and message.
 */
using System;

namespace TormeTix.RalnoLin.Devices
{
	public class IBALogger
	{
		public IBALogger(string str)
		{ }
		public void WriteWarningLogs(string str)
		{

		}
		public void WriteErrorLogs(string str)
		{
		}
		public void WriteDetailLogs(string str)
		{
		}
        public void WriteStatusLogs(string str)
        {
            
        }
	}

	public class ExceptionPolicy
	{
		public static bool HandleException(Exception e, string str)
		{
			return true;
		}
    }
}
