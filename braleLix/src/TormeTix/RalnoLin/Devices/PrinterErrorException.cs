/*
 * Serializable exception for printer failures, with the standard constructors for a message, a
 * wrapped underlying error, or restoring from serialized data.
 */
#region using directives

using System;

using System.Runtime.Serialization;

#endregion

namespace TormeTix.RalnoLin.Devices
{
    /// <summary>
    /// Exception class that wraps all Printer errors that occur during a print
    /// operation
    /// </summary>
    [Serializable]
    public class PrinterErrorException : Exception
    {
        /// <summary>
        /// Constructors
        /// </summary>
        public PrinterErrorException()
        {
        }

        /// <summary>
        /// The runtime calls this constructor when deserializing the exception, so removing it
        /// makes deserialization fail.
        /// </summary>
        protected PrinterErrorException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
        public PrinterErrorException(string msg)
            : base(msg)
        { }
        /// <summary>
        /// Keeps the underlying error as InnerException so its details and stack trace survive.
        /// </summary>
        public PrinterErrorException(string msg, Exception innerException)
            : base(msg, innerException)
        { }
    }
}
