using System;

namespace ZALDETIA.CommonLibrary.PerformanceData
{
    /// <summary>
    /// Contract for writing usage and performance records. There are four families: timed records
    /// with a start and an end, operation totals, custom reports and daily averages. Each overload
    /// without BrandID is the same call with no brand, so an implementation should treat a missing
    /// BrandID exactly as a null one and keep the overloads in step.
    /// </summary>
    public interface IAddPerformanceData
    {

        /// <summary>
        /// Creates and Inserts one single complete Performance Record
        /// </summary>
        /// <param name="StartTime">the start time of the timer</param>
        /// <param name="EndTime">the stop time of the timer</param>
        /// <param name="Operation">Categories are 1. Load(2),Save(3),Validate(4)</param>
        /// <param name="LocalOperation">flag tells if the operation was recorded on a developers machine</param>
        /// <param name="ConfiguratorType">flag to indicat what type of configurator the data is tied to: QCA, Lite or Win</param>
        /// <param name="IsConfiguratorData">flag to determine if the data is for a Configurator[true] or a UI[false]</param>

        void InsertPerformanceRecordTimed(DateTime StartTime, DateTime EndTime, TimedInfoOperation Operation, bool LocalOperation, ConfiguratorTypes ConfiguratorType, bool IsConfiguratorData);

        /// <summary>
        /// Creates and Inserts one single complete Performance Record
        /// </summary>
        /// <param name="StartTime">the start time of the timer</param>
        /// <param name="EndTime">the stop time of the timer</param>
        /// <param name="Operation">Categories are 1. Load(2),Save(3),Validate(4)</param>
        /// <param name="LocalOperation">flag tells if the operation was recorded on a developers machine</param>
        /// <param name="ConfiguratorType">flag to indicat what type of configurator the data is tied to: QCA, Lite or Win</param>
        /// <param name="IsConfiguratorData">flag to determine if the data is for a Configurator[true] or a UI[false]</param>
        /// <param name="BrandID"> the ID number of the brand for the current data connection</param>

        void InsertPerformanceRecordTimed(DateTime StartTime, DateTime EndTime, TimedInfoOperation Operation, bool LocalOperation, ConfiguratorTypes ConfiguratorType, bool IsConfiguratorData, int? BrandID);


        /// <summary>
        /// Timed record tied to one configurator session. It takes no IsConfiguratorData flag,
        /// since the record is always configurator data. configuratorSessionID groups the timings
        /// of a single session, and newConfiguratorUsed keeps results from the two configurator
        /// paths apart. EndTime is expected not to be earlier than StartTime, because the span
        /// between them is the measured duration.
        /// </summary>
        void InsertConfiguratorPerformanceRecordTimed(DateTime StartTime, DateTime EndTime, TimedInfoOperation Operation, bool LocalOperation,
            ConfiguratorTypes ConfiguratorType, string configurationDescription, Guid configuratorSessionID, bool newConfiguratorUsed);


        /// <summary>
        /// Same as the overload above with a BrandID added; passing null gives the same result as
        /// calling the overload without it.
        /// </summary>
        void InsertConfiguratorPerformanceRecordTimed(DateTime StartTime, DateTime EndTime, TimedInfoOperation Operation, bool LocalOperation,
           ConfiguratorTypes ConfiguratorType, string configurationDescription, Guid configuratorSessionID, bool newConfiguratorUsed, int? BrandID);

        /// <summary>
        /// Creates and Inserts a single performance record of operation totals
        /// Totals only, no intermediate records saves, loads, integrations, etc are tracked
        /// </summary>
        /// <param name="Operation">the name of the operation</param>
        /// <param name="LocalOperation">was it run on a local developers machiene</param>
        /// <param name="ConfiguratorType">was it Lite, QCA or Win</param>
        /// <param name="PrefsList">the list of pairs (pref,pref) that fall into the "Center Bucket"</param>
        /// <param name="IsConfiguratorData">was it for the Configurator or for the UI</param>
        /// <param name="operationSubType">statistics type sub operation</param>
        /// <param name="BrandID">what CPQ4 Brand was tied to this data</param>
        void InsertPerformanceRecordOperationTotals(OperationType Operation, bool LocalOperation, ConfiguratorTypes ConfiguratorType, PreferenceTotalsInfoList PrefsList, bool IsConfiguratorData, string operationSubType, int? BrandID);


        /// <summary>
        /// Totals from a preference list without a brand. The last parameter is named
        /// subOperationData here but operationSubType in the brand overload; both carry the same
        /// sub-operation text and only the names differ. Because the call is positional, any
        /// reordering of these parameters would silently swap values at every caller, so their
        /// order must stay fixed.
        /// </summary>
        void InsertPerformanceRecordOperationTotals(OperationType Operation, bool LocalOperation, ConfiguratorTypes ConfiguratorType, PreferenceTotalsInfoList PrefsList, bool IsConfiguratorData, string subOperationData);

        /// <summary>
        /// Creates and Inserts a single performance record of operation totals
        /// Totals only, no intermediate records saves, loads, integrations, etc are tracked
        /// </summary>
        /// <param name="Operation">the name of the operation</param>
        /// <param name="LocalOperation">was it run on a local developers machiene</param>
        /// <param name="ConfiguratorType">was it Lite, QCA or Win</param>
        /// <param name="Uses">the number of time the operation was performed</param>
        /// <param name="IsConfiguratorData">was it for the Configurator or for the UI</param>

        void InsertPerformanceRecordOperationTotals(OperationType Operation, bool LocalOperation, ConfiguratorTypes ConfiguratorType, int Uses, bool IsConfiguratorData);


        /// <summary>
        /// Creates and Inserts a single performance record of operation totals
        /// Totals only, no intermediate records saves, loads, integrations, etc are tracked
        /// </summary>
        /// <param name="Operation">the name of the operation</param>
        /// <param name="LocalOperation">was it run on a local developers machiene</param>
        /// <param name="ConfiguratorType">was it Lite, QCA or Win</param>
        /// <param name="Uses">the number of time the operation was performed</param>
        /// <param name="IsConfiguratorData">was it for the Configurator or for the UI</param>
        /// <param name="BrandID">what CPQ4 Brand was tied to this data</param>
        /// <param name="SubOperationData">statistics type sub operation</param>
        void InsertPerformanceRecordOperationTotals(OperationType Operation, bool LocalOperation, ConfiguratorTypes ConfiguratorType, int Uses, bool IsConfiguratorData, int? BrandID, string SubOperationData);

        /// <summary>
        /// Creates and Inserts a single performance record of operation totals
        /// Totals only, no intermediate records saves, loads, integrations, etc are tracked
        /// </summary>
        /// <param name="Operation">the name of the operation</param>
        /// <param name="LocalOperation">was it run on a local developers machiene</param>
        /// <param name="ConfiguratorType">was it Lite, QCA or Win</param>
        /// <param name="Uses">the number of time the operation was performed</param>
        /// <param name="IsConfiguratorData">was it for the Configurator or for the UI</param>
        /// <param name="BrandID">what CPQ4 Brand was tied to this data</param>

        void InsertPerformanceRecordOperationTotals(OperationType Operation, bool LocalOperation, ConfiguratorTypes ConfiguratorType, int Uses, bool IsConfiguratorData, int? BrandID);


        /// <summary>
        /// Method used to create a new performance record as a custom report
        /// </summary>
        /// <param name="CustomCodeInfo">A struct that holds data used to populate a custom report</param>
        void UpdatePerformanceData(CustomCodeInfo CustomCodeInfo);

        /// <summary>
        /// Method used to create a new performance record as a multidate report on operation averages
        /// </summary>
        /// <param name="operationCount">the number of these operations to add to the existing number or the count for the day</param>
        /// <param name="operation">the operation description</param>
        /// <param name="localOperation">Indicates if the perofmance operation was run locally on a developers machine</param>
        /// <param name="configuratorType">indicates which Snowshoe was used for the current eqiation: ThickClient, Lite, QuoteComplete</param>
        /// <param name="isConfiguratorData">indicates if the data performance data was for a Snowshoe or WebUI</param>
        /// <param name="brandID">what COnfiguration set/Brand is used by this Performance data information</param>
        void InsertPerformanceOperationAverage(int operationCount, OperationAverageType operation, bool localOperation, ConfiguratorTypes configuratorType, bool isConfiguratorData, int? brandID);
    }
}
