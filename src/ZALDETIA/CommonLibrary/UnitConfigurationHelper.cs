// Missing type of the local data layer (part 027), written from its callers.
using System;
using System.IO;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>Reads a unit configuration file saved for a line item.</summary>
    public static class UnitConfigurationHelper
    {
        /// <summary>
        /// Reads the file's bytes (the configuration as saved); FileName is the file read. Nothing
        /// is cancelled here (there is no prompt).
        /// </summary>
        public static void LoadUnitConfigurationFromFile(string FilePath, clsLineItemMaster LineItemMaster, DesiredUnitConfigurationFormat Format,
            out string FileName, out byte[] Data, bool ReadWhole, out bool Cancelled, bool EnablePOFunctionality)
        {
            FileName = FilePath;
            Data = File.ReadAllBytes(FilePath);
            Cancelled = false;
        }
    }
}
