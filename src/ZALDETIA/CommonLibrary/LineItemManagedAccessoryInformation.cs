/*
 * Binary-serializes a pair of line item IDs, a line and the accessory line managed with it, behind
 * a leading version number that the reader must match.
 */
using System;

using ZALDETIA.ParadigmPlus.WebCommon;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// Links a line item to an accessory line item that is managed with it.
    /// </summary>
    public class LineItemManagedAccessoryInformation : AWTSBinarySerialization
    {
        private const short m_iBinarySerializeVersion = 1; // If you change the serialization methods, INCREMENT THIS!

        public Guid LineItemID { get; set; }
        public Guid AccessoryLineItemID { get; set; }

        protected override Byte[] GetBinarySerialization(SerializationWriter writer, bool CalledFromParent)
        {
            writer.WriteOptimized(m_iBinarySerializeVersion);
            writer.WriteOptimized(this.LineItemID);
            writer.WriteOptimized(this.AccessoryLineItemID);
            return SerializationWriter.ReturnData(writer, CalledFromParent);
        }

        protected override void LoadBinarySerialization(SerializationReader reader, bool CalledFromParent)
        {
            // Reads mirror the write order of version, LineItemID, then AccessoryLineItemID; a
            // version other than 1 throws before any GUID is read.
            if (reader.ReadOptimizedInt16() != m_iBinarySerializeVersion)
                throw new Exception(SerializationReader.GetVersionMismatchMessage());
            this.LineItemID = reader.ReadOptimizedGuid();
            this.AccessoryLineItemID = reader.ReadOptimizedGuid();
            // A parent serialization reading this object as a member still needs the reader
            // afterwards, so the reader is closed only on a top-level load.
            if (!CalledFromParent)
                reader.Close();
        }
    }
}
