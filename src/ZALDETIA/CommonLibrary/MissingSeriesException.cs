using System;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// An exception that indicates that a known series was not found
    /// </summary>
    public class MissingSeriesException : Exception
    {
        public MissingSeriesException()
        {
        }

        public MissingSeriesException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// The original failure stays reachable through InnerException, so its stack trace is not
        /// lost.
        /// </summary>
        public MissingSeriesException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
