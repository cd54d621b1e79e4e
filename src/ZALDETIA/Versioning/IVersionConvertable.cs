using System;

namespace ZALDETIA.Versioning
{
    /// <summary>
    /// A request or result object that can be written for an older reader: it names its version
    /// (VersioningName/VersioningNumber), gives its serialization for a requested version, and can
    /// be converted to a previous version and back.
    /// </summary>
    public interface IVersionConvertable
    {
        string ConversionData { get; }
        string VersioningName { get; }
        Int32 VersioningNumber { get; }
        void ConvertToPreviousVersion(Int32? previousVersion);
        String GetVersionedSerialization();
        String GetVersionedSerialization(Int32? version);
        void RevertFromPreviousConversion(Int32? previousVersion);
    }
}
