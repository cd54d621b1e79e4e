using System;

namespace ZALDETIA.CommonLibrary.Threading
{
    /// <summary>
    /// The logic of the local synchronization that follows a login. The login reads its corruption
    /// error: a local database found damaged is reported through LocalDatabaseCorruptException, which
    /// carries the original error as its inner exception.
    /// </summary>
    public class LocalSynchronizationBusinessLogic
    {
        public class LocalDatabaseCorruptException : Exception
        {
            public LocalDatabaseCorruptException(string Message, Exception InnerException)
                : base(Message, InnerException)
            {
            }
        }
    }
}
