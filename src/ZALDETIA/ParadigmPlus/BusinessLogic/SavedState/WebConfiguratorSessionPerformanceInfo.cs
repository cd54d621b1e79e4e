using System;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus.WebCommon;

namespace ZALDETIA.ParadigmPlus.BusinessLogic.SavedState
{
    public class WebConfiguratorSessionPerformanceInfo : AWTSWebServicesCommonBinarySerialization
    {
        /// <summary>
        /// Version 1 is the only layout. Any field added later needs a bump and a version gate in
        /// LoadBinarySerialization.
        /// </summary>
        protected const short _binarySerializeVersion = 1;

        public WebConfiguratorSessionPerformanceInfo()
        {
            PerformanceOperationInfo = new Dictionary<PerformanceOperationType, PerformanceOperationInfo>();
        }

        /// <summary>
        /// When IsStartProcessingRequestContext is called for a request that asked to enter configuration mode,
        /// and the portal config enables session timeout tracking, the value in ConfigurationStartTimeUTC 
        /// will (if present) be logged to PerformanceInfo.txt as PreviousSessionTimeToConfigureMS and
        /// TotalSessionTimeToConfigureMS will be calculated using LastUserWorkflowUTC - ConfigurationStartTimeUTC
        /// and then TotalSessionTimeToConfigureMS and LastUserWorkflowUTC are reset
        /// </summary>
        public double PreviousSessionTimeToConfigureMS { get; set; }

        /// <summary>
        /// If true, represents the point in time where configuration (i.e. product selection and configuration processing) started
        /// </summary>
        public DateTime ConfigurationStartTimeUTC { get; set; }

        /// <summary>
        /// If true, represents the point in time where the sessionInfo associated with this instance was last saved
        /// </summary>
        public DateTime LastUserWorkflowUTC { get; set; }

        /// <summary>
        /// The sum up to this point of all other timing intervals that are being captured to PerformanceInfo.txt
        /// </summary>
        public double TotalProcessingMS { get; set; }

        /// <summary>
        /// The time from finish to beginning a brand new line item where the product selection has already been
        /// processed (e.g. there are multiple configurable units within a single line item where the instance
        /// of the new line item is the same config type as the originating config type)
        /// </summary>
        public double AfterProductSelectionProcessingMS { get; set; }

        public PerformanceSessionInitType SessionInitType { get; set; }

        /// <summary>
        /// Starts timing a new line item after finish-and-new or finish-and-copy. Both timestamps
        /// are set to the same instant, so the elapsed time measured next begins at zero.
        /// </summary>
        public void ClearAfterAcceptAndNewOrCopyLine(DateTime newStartTime, bool IsFinishAndNew)
        {
            PreviousSessionTimeToConfigureMS = 0;
            ConfigurationStartTimeUTC = newStartTime;
            LastUserWorkflowUTC = newStartTime;
            TotalProcessingMS = 0;
            AfterProductSelectionProcessingMS = 0;
            SessionInitType = IsFinishAndNew ? PerformanceSessionInitType.FinishAndNew : PerformanceSessionInitType.FinishAndCopy;
        }

        /// <summary>
        /// Accumulates rather than replaces, so repeated timeouts add up. For example, start
        /// 10:00:00 and last activity 10:02:30 adds 150000 ms.
        /// </summary>
        public void OnSessionTimeout()
        {
            PreviousSessionTimeToConfigureMS += LastUserWorkflowUTC.Subtract(ConfigurationStartTimeUTC).TotalMilliseconds;
        }

        /// <summary>
        /// Values are logged to PerformanceInfo.txt when applicable
        /// </summary>
        public Dictionary<PerformanceOperationType, PerformanceOperationInfo> PerformanceOperationInfo
        {
            get;
            private set;
        }

        #region Serialization
        protected override byte[] GetBinarySerialization(SerializationWriter writer, bool CalledFromParent)
        {
            short binarySerializeVersion = _binarySerializeVersion;
            writer.WriteOptimized(binarySerializeVersion);

            writer.Write(PreviousSessionTimeToConfigureMS);
            writer.WriteOptimized(ConfigurationStartTimeUTC);
            writer.WriteOptimized(LastUserWorkflowUTC);

            writer.Write(TotalProcessingMS);
            writer.Write(AfterProductSelectionProcessingMS);

            writer.WriteOptimized((int)SessionInitType);

            // Each entry is written as an enum number, click count and time. The count comes first
            // so the loader knows how many triples to read.
            writer.WriteOptimized(PerformanceOperationInfo.Count);
            foreach (var kvp in PerformanceOperationInfo)
            {
                writer.WriteOptimized(Convert.ToInt32(kvp.Key));
                writer.WriteOptimized(kvp.Value.ClickCount);
                writer.Write(kvp.Value.ProcessingTimeMS);
            }

            return SerializationWriter.ReturnData(writer, CalledFromParent);
        }

        protected override void LoadBinarySerialization(SerializationReader reader, bool CalledFromParent)
        {
            short versionBeingRead = reader.ReadOptimizedInt16();
            if (versionBeingRead > _binarySerializeVersion)
            {
                throw new ApplicationException(SerializationReader.GetVersionMismatchMessage());
            }

            PreviousSessionTimeToConfigureMS = reader.ReadDouble();
            ConfigurationStartTimeUTC = reader.ReadOptimizedDateTime();
            LastUserWorkflowUTC = reader.ReadOptimizedDateTime();

            TotalProcessingMS = reader.ReadDouble();
            AfterProductSelectionProcessingMS = reader.ReadDouble();

            SessionInitType = (PerformanceSessionInitType)reader.ReadOptimizedInt32();

            // Clears first so loading into an instance that has been used does not keep stale
            // entries. A repeated key in the stream overwrites the earlier one rather than
            // throwing.
            PerformanceOperationInfo.Clear();
            int countOfElements = reader.ReadOptimizedInt32();
            for (int i = 0; i < countOfElements; i++)
            {
                PerformanceOperationType key = (PerformanceOperationType)reader.ReadOptimizedInt32();
                PerformanceOperationInfo value = new PerformanceOperationInfo();
                value.ClickCount = reader.ReadOptimizedInt32();
                value.ProcessingTimeMS = reader.ReadDouble();
                PerformanceOperationInfo[key] = value;
            }
            
            if (!CalledFromParent)
            {
                reader.Close();
            }
        }
        #endregion
    }

    /// <summary>
    /// Per-operation totals that are stored as values of PerformanceOperationInfo.
    /// </summary>
    public class PerformanceOperationInfo
    {
        public int ClickCount { get; set; }

        public double ProcessingTimeMS { get; set; }
    }
}
