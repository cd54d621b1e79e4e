namespace ZALDETIA.ParadigmPlus.WebCommon
{
    /// <summary>
    /// A binary-serializable item that names its own dictionary key, so a serialized dictionary
    /// can re-add each item under its key on load.
    /// </summary>
    public interface IWTSBinarySerializationWithKey : IWTSBinarySerialization
    {
        object Key { get; }
    }
}
