/*
 * Base for lists written to a binary stream as a format version, an item count, then each item's
 * own serialization in list order. Loading reads back the same sequence, creating each item as
 * ChildObjectType before it reads that item's data.
 */
using System;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus.WebCommon;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// A list whose binary serialization is its version, its count, then each item inline. On
    /// load each item is created as ChildObjectType and appended.
    /// </summary>
    public abstract class AWTSBinarySerializationList<T> : List<T>, IWTSBinarySerialization
    {
        protected AWTSBinarySerializationList() { }

        protected AWTSBinarySerializationList(int capacity) : base(capacity) { }

        protected AWTSBinarySerializationList(IEnumerable<T> collection) : base(collection) { }

        /// <summary>
        /// The list's own format version, written first and checked on load.
        /// </summary>
        protected abstract short BinarySerializeVersion { get; }

        /// <summary>
        /// The type created for each item on load.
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
            // Every item must implement IWTSBinarySerialization, or the cast throws
            // InvalidCastException.
            foreach (T item in this)
            {
                ((IWTSBinarySerialization)item).GetBinarySerialization(writer);
            }
            return SerializationWriter.ReturnData(writer, CalledFromParent);
        }

        protected virtual void LoadBinarySerialization(SerializationReader reader, bool CalledFromParent)
        {
            // A version other than BinarySerializeVersion stops the load before any item is read
            // or added.
            if (reader.ReadOptimizedInt16() != BinarySerializeVersion)
                throw new Exception(SerializationReader.GetVersionMismatchMessage());

            int count = reader.ReadOptimizedInt32();
            for (int i = 0; i < count; i++)
            {
                // The true argument lets CreateInstance use a non-public parameterless constructor
                // of ChildObjectType.
                IWTSBinarySerialization item = (IWTSBinarySerialization)Activator.CreateInstance(ChildObjectType, true);
                item.LoadBinarySerialization(reader);
                // Items are appended without clearing the list first. Loading into a non-empty
                // list keeps the old items ahead of the loaded ones.
                Add((T)item);
            }

            // A parent's reader stays open so the parent can go on reading past this list.
            if (!CalledFromParent)
                reader.Close();
        }
    }
}
