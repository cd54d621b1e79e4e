// Stand-in for nsoftware.InQB's error type: the message and the component's error code.
using System;

namespace nsoftware.InQB
{
    public class InQBException : Exception
    {
        /// <summary>QuickBooks could not be reached (not running, or no company open).</summary>
        public const int QuickBooksNotAvailable = 600;

        public InQBException(int code, string message) : base(message)
        {
            Code = code;
        }

        public int Code { get; private set; }
    }
}
