/*
 * Defines an internal exception for duplicate product nodes, whose constructors all pass their
 * message and inner exception on to System.Exception.
 */
using System;

namespace ZALDETIA.CommonLibrary
{

    internal class DuplicateProductNodeException : System.Exception
    {
        public DuplicateProductNodeException() : base() { }

        public DuplicateProductNodeException(string message) : base(message) { }

        /// <summary>
        /// Uses the overlay's ToString() result as the message, so a null overlay throws
        /// NullReferenceException instead.
        /// </summary>
        public DuplicateProductNodeException(ProdNodeImageOverlay productTreeNodeImageOverlay, Exception innerException)
            : this(productTreeNodeImageOverlay.ToString(), innerException) { }

        public DuplicateProductNodeException(string message, Exception innerException) : base(message, innerException) { }
    }
}
