#region Using Directives

using System;
using System.Runtime.Serialization;

#endregion

namespace TormeTix.RalnoLin.Devices
{
    /// <summary>
    /// The FWIODeviceControllerException class is an Exception thrown by the FWIO device controller
    /// </summary>
    [Serializable]
    public class FWIODeviceControllerException : Exception
    {
        /// <summary>
        /// The default constructor case
        /// </summary>
        public FWIODeviceControllerException()
            : base()
        {
        }

        /// <summary>
        /// The Constructor that takes a message describing the exception
        /// <param name="msg">The description of the Error or exception that has occured</param>
        /// </summary>
        public FWIODeviceControllerException(string msg)
            : base(msg)
        {
        }

        /// <summary>
        /// Te Consutrctor that takes both a Message and another inner exception
        /// <param name="msg">The description of the Error or exception that has occured</param>
        /// <param name="innerException">The inner Exception that this Exception is wrapping</param>
        /// </summary>
        public FWIODeviceControllerException(string msg, Exception innerException)
            : base(msg, innerException)
        {
        }

        /// <summary>
        /// The constructor than takes a Serialization Info and StreamingContext
        /// </summary>
        protected FWIODeviceControllerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
