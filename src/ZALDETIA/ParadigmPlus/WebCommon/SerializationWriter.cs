using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ZALDETIA.ParadigmPlus.WebCommon
{
    /// <summary>
    /// Writes the binary serializations of the AWTS classes into a memory stream. The stream has
    /// no header and no trailing tables, so the bytes of a child serialized on its own equal the
    /// bytes it writes inline into a parent's writer. SerializationReader reads every value back in
    /// the same layout.
    /// </summary>
    public class SerializationWriter : BinaryWriter
    {
        public SerializationWriter()
            : base(new MemoryStream(), Encoding.UTF8)
        {
        }

        /// <summary>
        /// Hands the written bytes back to a top-level caller and closes the writer. A child
        /// writing into its parent's writer gets null, since the parent still owns the stream.
        /// </summary>
        public static byte[] ReturnData(SerializationWriter writer, bool CalledFromParent)
        {
            if (CalledFromParent)
                return null;

            byte[] data = writer.ToArray();
            writer.Close();
            return data;
        }

        /// <summary>
        /// The bytes written so far.
        /// </summary>
        public byte[] ToArray()
        {
            Flush();
            return ((MemoryStream)BaseStream).ToArray();
        }

        #region Optimized values
        /// <summary>
        /// Integers are written in 7-bit groups, so small values take one byte.
        /// </summary>
        public void WriteOptimized(int value)
        {
            Write7BitEncodedInt(value);
        }

        public void WriteOptimized(short value)
        {
            Write7BitEncodedInt(value);
        }

        public void WriteOptimized(ushort value)
        {
            Write7BitEncodedInt(value);
        }

        /// <summary>
        /// A length (plus one) then the UTF-8 bytes; a length of 0 marks null.
        /// </summary>
        public void WriteOptimized(string value)
        {
            if (value == null)
            {
                Write7BitEncodedInt(0);
                return;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            Write7BitEncodedInt(bytes.Length + 1);
            base.Write(bytes);
        }

        public void WriteOptimized(Guid value)
        {
            base.Write(value.ToByteArray());
        }

        public void WriteOptimized(DateTime value)
        {
            Write(value);
        }
        #endregion

        #region Plain values
        /// <summary>
        /// Unlike BinaryWriter, a null string is allowed: a flag byte comes first.
        /// </summary>
        public override void Write(string value)
        {
            base.Write(value != null);
            if (value != null)
                base.Write(value);
        }

        /// <summary>
        /// Kind and ticks in one Int64, as DateTime.ToBinary gives them.
        /// </summary>
        public void Write(DateTime value)
        {
            base.Write(value.ToBinary());
        }

        public void Write(List<int> values)
        {
            WriteListCount(values);
            if (values != null)
                foreach (int value in values)
                    base.Write(value);
        }

        public void Write(List<Guid> values)
        {
            WriteListCount(values);
            if (values != null)
                foreach (Guid value in values)
                    WriteOptimized(value);
        }

        /// <summary>A GUID as its 16 bytes, read back by ReadGuid.</summary>
        public void Write(Guid value)
        {
            WriteOptimized(value);
        }

        /// <summary>An int array with its length first (-1 for null), read back by ReadInt32Array.</summary>
        public void Write(int[] values)
        {
            Write7BitEncodedInt(values == null ? -1 : values.Length);
            if (values != null)
                foreach (int value in values)
                    base.Write(value);
        }

        private void WriteListCount<T>(List<T> values)
        {
            Write7BitEncodedInt(values == null ? -1 : values.Count);
        }

        /// <summary>
        /// A byte array with its length first (-1 for null), read back by ReadByteArray.
        /// </summary>
        public void WriteTypedArray(byte[] values)
        {
            Write7BitEncodedInt(values == null ? -1 : values.Length);
            if (values != null)
                base.Write(values);
        }
        #endregion

        #region Nullable values
        public void WriteNullable(DateTime? value)
        {
            base.Write(value.HasValue);
            if (value.HasValue)
                Write(value.Value);
        }

        public void WriteNullable(Guid? value)
        {
            base.Write(value.HasValue);
            if (value.HasValue)
                WriteOptimized(value.Value);
        }

        public void WriteNullable(int? value)
        {
            base.Write(value.HasValue);
            if (value.HasValue)
                base.Write(value.Value);
        }
        #endregion
    }
}
