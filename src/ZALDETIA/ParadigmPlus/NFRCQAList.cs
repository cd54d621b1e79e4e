// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>NFRC questions and answers.</summary>
    [Serializable]
    public class NFRCQAList : List<NFRCQandA2>
    {

        /// <summary>
        /// Rebuilds a list from bytes that GetBinarySerialization wrote; BinaryFormatter restores
        /// the whole object graph, and the cast throws InvalidCastException when the stream holds
        /// some other type.
        /// </summary>
        public static NFRCQAList LoadSerialization(byte[] Data)
        {
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream(Data))
            {
                return (NFRCQAList)new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Deserialize(ms);
            }
        }

        public byte[] GetBinarySerialization()
        {
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                // Serializes the list with its NFRCQandA2 items, both marked Serializable, and
                // returns the buffer's bytes, which LoadSerialization turns back into a list with
                // the same items.
                new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(ms, this);
                return ms.ToArray();
            }
        }
    }
}
