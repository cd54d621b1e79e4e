using System.Collections.Generic;

namespace ZALDETIA.AutoloaderLib.Shared
{
    /// <summary>The update records of a run, sent to the server together.</summary>
    public class AutoloaderServerSideUpdateRecordList : List<AutoloaderServerSideUpdateRecord>
    {
        /// <summary>A new record of the update type, kept in the list.</summary>
        public AutoloaderServerSideUpdateRecord GetUpdateRecord(int UpdateType)
        {
            AutoloaderServerSideUpdateRecord oRecord = new AutoloaderServerSideUpdateRecord(UpdateType);
            this.Add(oRecord);
            return oRecord;
        }

        public void RecordUpdateError(AutoloaderServerSideUpdateRecord Record, string Error)
        {
            Record.Errors.Add(Error);
        }
    }
}
