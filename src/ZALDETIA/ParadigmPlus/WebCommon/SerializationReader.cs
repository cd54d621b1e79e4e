/*
 * Reads values back from a byte array in the layout SerializationWriter produced, one call per
 * value and in the writer's order, since the stream carries no tags or names beyond each value's
 * own prefix. Counts, lengths and small integers come in 7-bit groups. Nullable values carry a
 * leading flag byte. Strings, arrays and lists carry a prefix that also marks null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ZALDETIA.ParadigmPlus.WebCommon
{
    /// <summary>
    /// Reads back what SerializationWriter wrote, value by value in the same order.
    /// </summary>
    public class SerializationReader : BinaryReader
    {
        /// <summary>
        /// UTF-8 matches the writer's encoding, so the length-prefixed strings of base.ReadString
        /// decode to the same text.
        /// </summary>
        public SerializationReader(byte[] data)
            : base(new MemoryStream(data), Encoding.UTF8)
        {
        }

        /// <summary>
        /// The message thrown when stored data carries a version the reading class does not read.
        /// </summary>
        public static string GetVersionMismatchMessage()
        {
            return "The serialized data was written by a different version and cannot be read by this version.";
        }

        #region Optimized values
        public int ReadOptimizedInt32()
        {
            // Reverses WriteOptimized(int): one byte for 0 to 127, and up to five bytes for larger
            // or negative values.
            return Read7BitEncodedInt();
        }

        public short ReadOptimizedInt16()
        {
            // The writer widened the short to int before encoding, so a negative value such as -2
            // decodes as -2 and survives the cast, at a cost of five bytes.
            return (short)Read7BitEncodedInt();
        }

        public ushort ReadOptimizedUInt16()
        {
            return (ushort)Read7BitEncodedInt();
        }

        public string ReadOptimizedString()
        {
            int length = Read7BitEncodedInt();
            // A stored 0 means null; any other value is the byte count plus one, so "ab" arrives
            // as 3 followed by two bytes, and an empty string as 1 followed by none.
            if (length == 0)
                return null;
            return Encoding.UTF8.GetString(ReadExactly(length - 1));
        }

        public Guid ReadOptimizedGuid()
        {
            // The 16 bytes in Guid.ToByteArray order, with no null marker.
            return new Guid(ReadExactly(16));
        }

        public DateTime ReadOptimizedDateTime()
        {
            // WriteOptimized(DateTime) writes the same Int64 as Write(DateTime), so both readers
            // share one layout.
            return ReadDateTime();
        }
        #endregion

        #region Plain values
        public override string ReadString()
        {
            // A false flag byte stands for null; a true one is followed by BinaryReader's own
            // length-prefixed string.
            return ReadBoolean() ? base.ReadString() : null;
        }

        public DateTime ReadDateTime()
        {
            // FromBinary restores both the ticks and the DateTimeKind that ToBinary packed into
            // the Int64.
            return DateTime.FromBinary(ReadInt64());
        }

        /// <summary>
        /// Reads a list written by SerializationWriter.Write(List&lt;int&gt;) or
        /// Write(List&lt;Guid&gt;); a stored null comes back as null.
        /// </summary>
        public List<T> ReadList<T>()
        {
            int count = Read7BitEncodedInt();
            // The writer stores -1 for a null list, and 7-bit decoding gives back -1.
            if (count < 0)
                return null;

            List<T> result = new List<T>(count);
            for (int i = 0; i < count; i++)
            {
                object value;
                // The element type is checked inside the loop, so an unsupported T throws only
                // when the list has elements; an empty list of any type comes back empty.
                if (typeof(T) == typeof(int))
                    value = ReadInt32();
                else if (typeof(T) == typeof(Guid))
                    value = ReadOptimizedGuid();
                else
                    throw new NotSupportedException("Lists of " + typeof(T) + " are not serialized.");
                result.Add((T)value);
            }
            return result;
        }

        /// <summary>Reads a GUID written by SerializationWriter.Write(Guid).</summary>
        public Guid ReadGuid()
        {
            return ReadOptimizedGuid();
        }

        /// <summary>Reads an array written by SerializationWriter.Write(int[]); a stored null comes back as null.</summary>
        public int[] ReadInt32Array()
        {
            int count = Read7BitEncodedInt();
            // A count of -1 marks null; a count of 0 gives an empty array.
            if (count < 0)
                return null;
            int[] result = new int[count];
            for (int i = 0; i < count; i++)
                result[i] = ReadInt32();
            return result;
        }

        public byte[] ReadByteArray()
        {
            int length = Read7BitEncodedInt();
            if (length < 0)
                return null;
            // Matches WriteTypedArray, and throws rather than return a shorter array when the data
            // ends early.
            return ReadExactly(length);
        }
        #endregion

        #region Nullable values
        public DateTime? ReadNullableDateTime()
        {
            // Each nullable reader expects a flag byte first and reads the value only when the
            // flag is true.
            return ReadBoolean() ? ReadDateTime() : (DateTime?)null;
        }

        public Guid? ReadNullableGuid()
        {
            return ReadBoolean() ? ReadOptimizedGuid() : (Guid?)null;
        }

        public int? ReadNullableInt32()
        {
            return ReadBoolean() ? ReadInt32() : (int?)null;
        }
        #endregion

        private byte[] ReadExactly(int count)
        {
            byte[] bytes = ReadBytes(count);
            // BinaryReader.ReadBytes returns fewer bytes at the end of the stream instead of
            // throwing, so truncated data surfaces here as EndOfStreamException.
            if (bytes.Length != count)
                throw new EndOfStreamException();
            return bytes;
        }
    }
}
