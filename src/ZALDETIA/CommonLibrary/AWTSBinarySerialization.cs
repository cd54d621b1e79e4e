using ZALDETIA.ParadigmPlus.WebCommon;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// Base of the binary-serializable classes. A derived class writes its fields in
    /// GetBinarySerialization(writer, CalledFromParent) and reads them back in the same order in
    /// LoadBinarySerialization(reader, CalledFromParent). The public forms either own a new
    /// writer/reader (CalledFromParent false: the bytes are returned and the stream is closed) or
    /// write into a parent's (CalledFromParent true: the parent keeps the stream open).
    /// </summary>
    public abstract class AWTSBinarySerialization : IWTSBinarySerialization
    {
        public byte[] GetBinarySerialization()
        {
            return GetBinarySerialization(new SerializationWriter(), false);
        }

        public byte[] GetBinarySerialization(SerializationWriter writer)
        {
            return GetBinarySerialization(writer, true);
        }

        public void LoadBinarySerialization(byte[] data)
        {
            LoadBinarySerialization(new SerializationReader(data), false);
        }

        public void LoadBinarySerialization(SerializationReader reader)
        {
            LoadBinarySerialization(reader, true);
        }

        protected abstract byte[] GetBinarySerialization(SerializationWriter writer, bool CalledFromParent);

        protected abstract void LoadBinarySerialization(SerializationReader reader, bool CalledFromParent);
    }
}
