using System;
using System.Collections.Generic;

namespace ZALDETIA.AutoloaderLib.Shared
{
    /// <summary>One record of an update run sent to the server: what was processed and the errors met.</summary>
    public class AutoloaderServerSideUpdateRecord
    {
        public AutoloaderServerSideUpdateRecord(int UpdateType)
        {
            this.UpdateType = UpdateType;
        }

        public int UpdateType { get; private set; }

        /// <summary>The brands processed, separated by commas.</summary>
        public string PKBrands { get; set; } = string.Empty;

        public int PKVersion { get; set; }

        /// <summary>Each brand ID with the PK version it was brought to.</summary>
        public Dictionary<int, int> BrandVersionsProcessed { get; private set; } = new Dictionary<int, int>();

        public List<string> Errors { get; private set; } = new List<string>();

        public void RecordBrandProcessed(string BrandName)
        {
            this.PKBrands = string.IsNullOrEmpty(this.PKBrands) ? BrandName : this.PKBrands + "," + BrandName;
        }

        public void RecordBrandVersionProcessed(int BrandID, int PKVersion)
        {
            this.BrandVersionsProcessed[BrandID] = PKVersion;
        }
    }
}
