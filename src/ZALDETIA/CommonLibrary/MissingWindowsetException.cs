/*
 * Declares an exception that adds nothing to Exception; its three constructors pass any message
 * and inner exception straight to the base class.
 */
using System;

namespace ZALDETIA.CommonLibrary
{
    public class MissingWindowsetException : Exception
    {
        public MissingWindowsetException()
        {
        }

        public MissingWindowsetException(string message)
            : base(message)
        {
        }

        public MissingWindowsetException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
