using ZALDETIA.ParadigmPlus.WebCommon;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// A binary-serializable item kept in an AWTSBinarySerializationDictionary under its own Key.
    /// </summary>
    public abstract class AWTSBinarySerializationWithKey : AWTSBinarySerialization, IWTSBinarySerializationWithKey
    {
        public abstract object Key { get; }
    }
}
