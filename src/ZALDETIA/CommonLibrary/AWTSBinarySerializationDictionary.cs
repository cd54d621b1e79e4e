using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ZALDETIA.ParadigmPlus.WebCommon;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// A dictionary whose binary serialization is its version, its count, then each value inline.
    /// On load each value is created as ChildObjectType and added under its own Key
    /// (IWTSBinarySerializationWithKey).
    /// </summary>
    [Serializable]
    public abstract class AWTSBinarySerializationDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IWTSBinarySerialization
    {
        protected AWTSBinarySerializationDictionary() { }

        protected AWTSBinarySerializationDictionary(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// The dictionary's own format version, written first and checked on load.
        /// </summary>
        protected abstract short BinarySerializeVersion { get; }

        /// <summary>
        /// The type created for each value on load.
        /// </summary>
        protected abstract Type ChildObjectType { get; }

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

        protected virtual byte[] GetBinarySerialization(SerializationWriter writer, bool CalledFromParent)
        {
            writer.WriteOptimized(BinarySerializeVersion);
            writer.WriteOptimized(Count);
            foreach (TValue value in Values)
            {
                ((IWTSBinarySerialization)value).GetBinarySerialization(writer);
            }
            return SerializationWriter.ReturnData(writer, CalledFromParent);
        }

        protected virtual void LoadBinarySerialization(SerializationReader reader, bool CalledFromParent)
        {
            if (reader.ReadOptimizedInt16() != BinarySerializeVersion)
                throw new Exception(SerializationReader.GetVersionMismatchMessage());

            int count = reader.ReadOptimizedInt32();
            for (int i = 0; i < count; i++)
            {
                IWTSBinarySerializationWithKey value = (IWTSBinarySerializationWithKey)Activator.CreateInstance(ChildObjectType, true);
                value.LoadBinarySerialization(reader);
                Add((TKey)value.Key, (TValue)value);
            }

            if (!CalledFromParent)
                reader.Close();
        }
    }
}
