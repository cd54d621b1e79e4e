using System;
using System.Runtime.Serialization;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// An exception that indicates that a primary key, candidate key, or other
    /// primarily unique key, was expected and not provided.
    /// </summary>
    [Serializable]
    public class MissingPKException : Exception
    {
        public MissingPKException()
        {
        }

        public MissingPKException(string message)
            : base(message)
        {
        }

        public MissingPKException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Called when deserializing. Only base Exception state is restored, since this type
        /// declares no fields of its own.
        /// </summary>
        public MissingPKException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
