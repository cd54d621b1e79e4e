/*
 * Static helpers write and read a link-defaults object and several Guid-based collections in a
 * versioned binary layout. Each writer emits a short version first, and each reader rejects a
 * version newer than its own constant before reading the fields back in the same order. The
 * collection serializers write a count of -1 to mark a null collection, so null and empty both
 * survive a round trip. The nested dictionaries write each outer key, then that inner dictionary's
 * count, then its key and value pairs.
 */
using System;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus.WebCommon;

namespace ZALDETIA.ParadigmPlus.BusinessLogic.SavedState
{
    internal static class InfoLinkDefaultsSerializer
    {
        /// <summary>
        /// Format version for this object; raising it makes readers holding the old constant reject
        /// the data.
        /// </summary>
        private const short _binarySerializeVersion = 1;

        public static void WriteSerialization(InfoLinkDefaults input, SerializationWriter writer)
        {
            short binarySerializeVersion = _binarySerializeVersion;
            writer.WriteOptimized(binarySerializeVersion);

            // Three strings are written in a fixed order (icon, tooltip, link), and
            // LoadSerialization reads them back with ReadString in that same order.
            writer.Write(input.InfoLinkIconURL);
            writer.Write(input.InfoLinkToolTipMessage);
            writer.Write(input.InfoLinkURL);
        }

        public static InfoLinkDefaults LoadSerialization(SerializationReader reader)
        {
            // Versions up to 1 are accepted. The value read is used only for this check, since
            // only one layout exists.
            if (reader.ReadOptimizedInt16() > _binarySerializeVersion)
            {
                throw new ApplicationException(SerializationReader.GetVersionMismatchMessage());
            }

            return new InfoLinkDefaults
            {
                InfoLinkIconURL = reader.ReadString(),
                InfoLinkToolTipMessage = reader.ReadString(),
                InfoLinkURL = reader.ReadString()
            };
        }
    }

    internal static class GuidListSerializer
    {
        private const short _binarySerializeVersion = 1;

        public static void WriteSerialization(List<Guid> input, SerializationWriter writer)
        {
            short binarySerializeVersion = _binarySerializeVersion;
            writer.WriteOptimized(binarySerializeVersion);
            // -1 is the null marker. An empty list writes 0 and reads back as an empty list, not
            // as null.
            if (input == null)
            {
                writer.WriteOptimized((int)-1);

            }
            else
            {
                writer.WriteOptimized(input.Count);
                foreach (Guid value in input)
                {
                    // Each Guid follows the count with no separator, so the reader relies on the
                    // count to know when to stop.
                    writer.Write(value);
                }
            }
        }

        public static List<Guid> LoadSerialization(SerializationReader reader)
        {
            if (reader.ReadOptimizedInt16() > _binarySerializeVersion)
            {
                throw new ApplicationException(SerializationReader.GetVersionMismatchMessage());
            }

            int count = reader.ReadOptimizedInt32();
            
            // Any count below 0 returns null, not only -1.
            if (count > -1)
            {
                List<Guid> output = new List<Guid>(count);
                if (count > 0)
                {
                    for (int i = 0; i < count; i++)
                    {
                        output.Add(reader.ReadGuid());
                    }
                }
                return output;
            }

            return null;
        }
    }

    internal static class GuidIntGuidMappingSerializer
    {
        private const short _binarySerializeVersion = 1;

        /// <summary>
        /// Outer count or -1, then for each outer entry: its Guid key, its inner count, and the
        /// inner int-to-Guid pairs.
        /// </summary>
        public static void WriteSerialization(Dictionary<Guid, Dictionary<int, Guid>> input, SerializationWriter writer)
        {
            short binarySerializeVersion = _binarySerializeVersion;
            writer.WriteOptimized(binarySerializeVersion);
            if (input == null)
            {
                writer.WriteOptimized((int)-1);
            }
            else
            {
                // write number of Outer Dictionary entries
                writer.WriteOptimized(input.Count);
                // Iterate all the outer values
                foreach (KeyValuePair<Guid, Dictionary<int, Guid>> innerInput in input)
                {
                    // write outer key
                    writer.Write(innerInput.Key);
                    // write the number of inner dictionary entries
                    writer.WriteOptimized(innerInput.Value.Count);
                    // iterate all the inner dictionary values
                    foreach (KeyValuePair<int, Guid> keyvalue in innerInput.Value)
                    {
                        // Key is written before value, and the reader reads them back in that
                        // order.
                        writer.WriteOptimized(keyvalue.Key);
                        writer.Write(keyvalue.Value);
                    }
                }
            }
        }

        public static Dictionary<Guid, Dictionary<int, Guid>> LoadSerialization(SerializationReader reader)
        {
            if (reader.ReadOptimizedInt16() > _binarySerializeVersion)
            {
                throw new ApplicationException(SerializationReader.GetVersionMismatchMessage());
            }

            int outerCount = reader.ReadOptimizedInt32();
            // Negative counts yield null; a count of 0 yields an empty dictionary.
            if (outerCount > -1)
            {
                Dictionary<Guid, Dictionary<int, Guid>> outerDictionary = new Dictionary<Guid, Dictionary<int, Guid>>(outerCount);
                if (outerCount > 0)
                {
                    // Iterate all the outer values
                    for (int i = 0; i < outerCount; i++)
                    {
                        // read the outer key
                        Guid outerKey = reader.ReadGuid();
                        // Each inner dictionary carries its own count, so an empty inner
                        // dictionary comes back as an entry with no pairs.
                        int innerCount = reader.ReadOptimizedInt32();
                        // create an inner dictionary
                        Dictionary<int, Guid> innerDictionary = new Dictionary<int, Guid>(innerCount);
                        // Add the inner dictionary to the outer dictionary
                        outerDictionary.Add(outerKey, innerDictionary);
                        // iterate the number of inner dictionary values
                        if (innerCount > 0)
                        {
                            for (int inneri = 0; inneri < innerCount; inneri++)
                            {
                                int key = reader.ReadOptimizedInt32();
                                Guid value = reader.ReadGuid();
                                // Dictionary.Add throws on a repeated key, both here and for the
                                // outer key, so the stream must hold unique keys, as it does when
                                // written from dictionaries.
                                innerDictionary.Add(key, value);
                            }
                        }
                    }
                }
                return outerDictionary;
            }
            return null;
        }
    }

    internal static class GuidGuidGuidMappingSerializer
    {
        private const short _binarySerializeVersion = 1;

        /// <summary>
        /// Same layout as GuidIntGuidMappingSerializer, except that inner keys are Guids written
        /// with Write instead of optimized ints.
        /// </summary>
        public static void WriteSerialization(Dictionary<Guid, Dictionary<Guid, Guid>> input, SerializationWriter writer)
        {
            short binarySerializeVersion = _binarySerializeVersion;
            writer.WriteOptimized(binarySerializeVersion);
            if (input == null)
            {
                writer.WriteOptimized((int)-1);
            }
            else
            {
                // write number of Outer Dictionary entries
                writer.WriteOptimized(input.Count);
                // Iterate all the outer values
                foreach (KeyValuePair<Guid, Dictionary<Guid, Guid>> innerInput in input)
                {
                    // write outer key
                    writer.Write(innerInput.Key);
                    // write the number of inner dictionary entries
                    writer.WriteOptimized(innerInput.Value.Count);
                    // iterate all the inner dictionary values
                    foreach (KeyValuePair<Guid, Guid> keyvalue in innerInput.Value)
                    {
                        // Inner key and value are written as two consecutive Guids, key first.
                        writer.Write(keyvalue.Key);
                        writer.Write(keyvalue.Value);
                    }
                }
            }
        }
        public static Dictionary<Guid, Dictionary<Guid, Guid>> LoadSerialization(SerializationReader reader)
        {
            if (reader.ReadOptimizedInt16() > _binarySerializeVersion)
            {
                throw new ApplicationException(SerializationReader.GetVersionMismatchMessage());
            }

            // Negative counts yield null, and 0 yields an empty outer dictionary.
            int outerCount = reader.ReadOptimizedInt32();
            if (outerCount > -1)
            {
                Dictionary<Guid, Dictionary<Guid, Guid>> outerDictionary = new Dictionary<Guid, Dictionary<Guid, Guid>>(outerCount);
                if (outerCount > 0)
                {
                    // Iterate all the outer values
                    for (int i = 0; i < outerCount; i++)
                    {
                        // read the outer key
                        Guid outerKey = reader.ReadGuid();
                        int innerCount = reader.ReadOptimizedInt32();
                        // create an inner dictionary
                        Dictionary<Guid, Guid> innerDictionary = new Dictionary<Guid, Guid>(innerCount);
                        // Add the inner dictionary to the outer dictionary
                        outerDictionary.Add(outerKey, innerDictionary);
                        // iterate the number of inner dictionary values
                        if (innerCount > 0)
                        {
                            for (int inneri = 0; inneri < innerCount; inneri++)
                            {
                                // Reads key then value, matching the write order; reversing them
                                // would swap every mapping without any error.
                                Guid key = reader.ReadGuid();
                                Guid value = reader.ReadGuid();
                                innerDictionary.Add(key, value);
                            }
                        }
                    }
                }
                return outerDictionary;
            }
            return null;
        }
    }

    internal static class IntGuidDictonaryMappingSerializer
    {
        private const short _binarySerializeVersion = 1;

        /// <summary>
        /// Flat counterpart of the inner dictionaries above: the count or -1, then key and Guid
        /// pairs.
        /// </summary>
        public static void WriteSerialization(Dictionary<int, Guid> input, SerializationWriter writer)
        {
            short binarySerializeVersion = _binarySerializeVersion;
            writer.WriteOptimized(binarySerializeVersion);
            if (input == null)
            {
                writer.WriteOptimized((int)-1);

            }
            else
            {
                writer.WriteOptimized(input.Count);
                foreach (KeyValuePair<int, Guid> pair in input)
                {
                    writer.WriteOptimized(pair.Key);
                    writer.Write(pair.Value);
                }
            }
        }

        public static Dictionary<int, Guid> LoadSerialization(SerializationReader reader)
        {
            if (reader.ReadOptimizedInt16() > _binarySerializeVersion)
            {
                throw new ApplicationException(SerializationReader.GetVersionMismatchMessage());
            }

            int count = reader.ReadOptimizedInt32();
            // A written dictionary holding key 5 mapped to Guid g reads back as count 1, key 5,
            // then g; any negative count returns null.
            if (count > -1)
            {
                Dictionary<int, Guid> output = new Dictionary<int, Guid>(count);
                if (count > 0)
                {
                    for (int i = 0; i < count; i++)
                    {
                        int idx = reader.ReadOptimizedInt32();
                        Guid value = reader.ReadGuid();
                        output.Add(idx, value);
                    }
                }
                return output;
            }

            return null;
        }
    }
}
