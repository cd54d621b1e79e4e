namespace ZALDETIA.CommonLibrary.PerformanceData
{
    /// <summary>
    /// One return code for all possible outcomes of an IntegrationProfile (including record not found).
    /// </summary>
    public enum IntegrationTaskReturnCode
    {
        /// <summary>
        /// Success means just that: Successful integration
        /// </summary>
        Success = 0, 
        /// <summary>
        /// Error in launch params
        /// </summary>
        LaunchParamError = 1,
        /// <summary>
        /// Unexpected or unhandled exception
        /// </summary>
        UnhandledException = 2,
        /// <summary>
        /// CPQ4 client not licensed
        /// </summary>
        NotLicensed = 3,
        /// <summary>
        /// Integration type specific return code to indicate that the requested QuoteID (PK) was not found
        /// during the E2QQQ
        /// </summary>
        ClientRecordNotFound = 4,
        /// <summary>
        /// Raised if TimeToIntegrate returns true but IntegrationMode does not return OnDemand
        /// </summary>
        OnDemandIntegrationNotEnabled = 5,
        /// <summary>
        /// Bad login in Integration call or CPQUser object not refreshed or refreshed with wrong user record
        /// </summary>
        InvalidUserInformation = 6,
        /// <summary>
        /// Something outside of the normal integration process
        /// </summary>
        IntegrationNotReadyToIntegrate = 7,
        /// <summary>
        /// Return code to indicate an integration related error.  Example is failure when importing XML data.
        /// Errors can recover and not cause integration failure.  Failures will cause a Fatal error.
        /// If no update records are created at all for a profile and IntegrationError is returned then correct
        /// the source records that cause this error and runa new On Demand integration to process the update
        /// records.  If some update records are created and some are processed successfully and there are
        /// some errors then refer to "Retrying Integration After Errors" for more information on
        /// how to handle this situation.
        /// </summary>
        IntegrationError = 8,
        /// <summary>
        /// Return code to indicate an integration related warning.  Example is missing data.
        /// Warnings can recover and not cause integration failure.  Failures will cause a Fatal error.
        /// If no update records are created at all for a profile and IntegrationError is returned then correct
        /// the source records that cause this error and runa new On Demand integration to process the update
        /// records.  If some update records are created and some are processed successfully and there are
        /// some errors then refer to "Retrying Integration After Errors" for more information on
        /// how to handle this situation.
        /// </summary>
        IntegrationWarning = 9, 
        /// <summary>
        /// IntegrationNothing indicates one of a few situations.
        /// 1. The DateLastModified on the record signals that there are no logged chnages since this profile was last run. Change can mean an actual data change or any change to the record in the cache.
        /// 2. The profiles SQL WHERE clause revealed there are no changes in the cache that meet the condition set.
        /// </summary>
        IntegrationNothing = 10,

    }
}
