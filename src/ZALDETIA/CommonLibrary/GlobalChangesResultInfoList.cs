using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// The outcomes of the global changes applied to a line.
    /// </summary>
    public class GlobalChangesResultInfoList : List<GlobalChangesResultInfo>
    {
        /// <summary>
        /// Records an outcome; a success is left out when SkipWriteSuccess is set.
        /// </summary>
        public void AddGlobalChangeResult(string Name, string ReplacementValue, GlobalChangeResult ResultCode, string Message, string Unit, bool SkipWriteSuccess)
        {
            if (SkipWriteSuccess && ResultCode == GlobalChangeResult.Success)
            {
                return;
            }
            Add(new GlobalChangesResultInfo(Name, ReplacementValue, ResultCode, Message, Unit));
        }
    }
}
