// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus.Data;
using ZALDETIA.ParadigmPlus;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>NFRC values.</summary>
    [Serializable]
    public class NFRCValueList : Dictionary<int, NFRCValue2>
    {
        public NFRCValueList()
        {
        }

        /// <summary>
        /// Dictionary implements ISerializable, so BinaryFormatter needs this constructor to
        /// rebuild the subclass; without it deserialization fails.
        /// </summary>
        protected NFRCValueList(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }


        /// <summary>
        /// Reverses GetBinarySerialization; bytes holding another type fail the cast, and a null
        /// array throws in the MemoryStream constructor.
        /// </summary>
        public static NFRCValueList LoadSerialization(byte[] Data)
        {
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream(Data))
            {
                return (NFRCValueList)new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Deserialize(ms);
            }
        }

        public byte[] GetBinarySerialization()
        {
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                // Serializes the dictionary with every NFRCValue2 in it, so NFRCValue2 must stay
                // [Serializable] for this to work.
                new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(ms, this);
                return ms.ToArray();
            }
        }
    }
}
