namespace ZALDETIA.ParadigmPlus.WebCommon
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
        EXCEPTION,
        // answers of the merchant-service integration (021): done, and the session ticket is missing or stale
        Good,
        BadXMLSchema,
        // the line item masters' hash codes were read in full (038)
        Complete,
        // a call the client could not make (the load-test wrapper, 031)
        ProgrammingError
    }
}
