#region Using Directives

using System;
using System.Runtime.Serialization;

#endregion

namespace TormeTix.RalnoLin.Devices
{
    /// <summary>
    /// The DeviceControllerException class is an Exception thrown by Devices
    /// </summary>
    [Serializable]
    public class DeviceControllerException : Exception
    {
        /// <summary>
        /// The default constructor case
        /// </summary>
        public DeviceControllerException()
            : base()
        {
        }

        /// <summary>
        /// The Constructor that takes a message describing the exception
        /// <param name="msg">The description of the Error or exception that has occured</param>
        /// </summary>
        public DeviceControllerException(string msg)
            : base(msg)
        {
        }

        /// <summary>
        /// Te Consutrctor that takes both a Message and another inner exception
        /// <param name="msg">The description of the Error or exception that has occured</param>
        /// <param name="innerException">The inner Exception that this Exception is wrapping</param>
        /// </summary>
        public DeviceControllerException(string msg, Exception innerException)
            : base(msg, innerException)
        {
        }

        /// <summary>
        /// The constructor than takes a Serialization Info and StreamingContext
        /// </summary>
        protected DeviceControllerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
