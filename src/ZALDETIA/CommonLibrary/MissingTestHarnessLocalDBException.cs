/*
 * Declares a serializable exception that carries only base Exception state; every constructor
 * forwards its arguments to the base class unchanged.
 */
using System;
using System.Runtime.Serialization;

namespace ZALDETIA.CommonLibrary
{
    [Serializable]
    public class MissingTestHarnessLocalDBException : Exception
    {
        public MissingTestHarnessLocalDBException()
        {
        }

        public MissingTestHarnessLocalDBException(string message)
            : base(message)
        {
        }

        public MissingTestHarnessLocalDBException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Deserialization constructor, which rebuilds the message and inner exception from the
        /// serialized data.
        /// </summary>
        public MissingTestHarnessLocalDBException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
