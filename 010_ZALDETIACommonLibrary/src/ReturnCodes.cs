namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// Result of a call to the program's server services.
    /// </summary>
    public enum ReturnCodes
    {
        Unknown,
        OK,
        Success,
        RemoteCallFailed,
        InvalidUserName,
        InvalidEmail,
        DataAccessError,
        // set by the PelriTix service before a call completes, and when it fails
        NONE,
        EXCEPTION
    }
}
