namespace ZALDETIA.ParadigmPlus.WebCommon
{
    /// <summary>
    /// A class that writes itself to, and loads itself from, the binary serialization: on its own
    /// (byte array) or inline in a parent's writer and reader.
    /// </summary>
    public interface IWTSBinarySerialization
    {
        byte[] GetBinarySerialization();
        byte[] GetBinarySerialization(SerializationWriter writer);
        void LoadBinarySerialization(byte[] data);
        void LoadBinarySerialization(SerializationReader reader);
    }
}
