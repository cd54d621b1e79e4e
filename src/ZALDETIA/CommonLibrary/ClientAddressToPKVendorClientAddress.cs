/*
 * Holds one pairing between a client ship address and a PK vendor ship address, each kept as an id
 * and a name, and turns it into and back from a versioned binary form. GetBinarySerialization
 * writes a version number followed by the four values. LoadBinarySerialization checks that version
 * and then reads the values back in the same order.
 */
using System;
using ZALDETIA.ParadigmPlus.WebCommon;

namespace ZALDETIA.CommonLibrary
{
    public class ClientAddressToPKVendorClientAddress : AWTSBinarySerialization
    {
        #region Constants
        /// <summary>
        /// Written first by GetBinarySerialization and compared on load, so a stream whose leading
        /// value differs is rejected; it needs to change whenever the set or order of written
        /// fields changes.
        /// </summary>
        private const short m_iBinarySerializeVersion = 1;
        #endregion

        #region Properties
        #region ShipAddressID
        public Guid ShipAddressID { get; set; }
        #endregion

        #region ShipAddressName
        public string ShipAddressName { get; set; }
        #endregion

        #region PKVendorShipAddressID
        public Guid PKVendorShipAddressID { get; set; }
        #endregion

        #region PKVendorShipAddressName
        public string PKVendorShipAddressName { get; set; }
        #endregion
        #endregion

        #region CONSTRUCTORS
        /// <summary>
		/// This version initializes all ids and names to empty values.
		/// </summary>
        public ClientAddressToPKVendorClientAddress()
        {
            // Empty Guids and empty strings rather than null, so the names of a new, unfilled
            // instance can be compared with Equals without a null check.
            this.PKVendorShipAddressID = Guid.Empty;
            this.PKVendorShipAddressName = string.Empty;
            this.ShipAddressID = Guid.Empty;
            this.ShipAddressName = string.Empty;
        } // constructor

        /// <summary>
        /// This version of the constructor takes a byte array as input and passes it
        /// on.
        /// </summary>
        /// <param name="data"></param>
        public ClientAddressToPKVendorClientAddress(byte[] data)
        {
            LoadBinarySerialization(data);
        } // serialized data constructor

        public ClientAddressToPKVendorClientAddress(SerializationReader reader)
        {
            LoadBinarySerialization(reader);
        } // reader constructor

        /// <summary>
        /// CalledFromParent is passed through so that, when this object is read as part of a larger
        /// stream, the shared reader is left open for the caller.
        /// </summary>
        public ClientAddressToPKVendorClientAddress(SerializationReader reader, bool CalledFromParent)
        {
            LoadBinarySerialization(reader, CalledFromParent);
        } // reader constructor

        #endregion
        #region Serialization Methods

        protected override byte[] GetBinarySerialization(SerializationWriter writer, bool CalledFromParent)
        {
            // The order of these writes is the wire format: LoadBinarySerialization must read the
            // same types in the same order, or every later value is misread.
            writer.WriteOptimized(m_iBinarySerializeVersion);
            writer.WriteOptimized(ShipAddressID);
            writer.WriteOptimized(ShipAddressName);
            writer.WriteOptimized(PKVendorShipAddressID);
            writer.WriteOptimized(PKVendorShipAddressName);

            return SerializationWriter.ReturnData(writer, CalledFromParent);
        } // GetBinarySerialization override

        protected override void LoadBinarySerialization(SerializationReader reader, bool CalledFromParent)
        {
            // Checked before any property is set, so a mismatched stream throws and leaves this
            // instance's properties unassigned.
            if (reader.ReadOptimizedInt16() != m_iBinarySerializeVersion)
            {
                throw new Exception(SerializationReader.GetVersionMismatchMessage());
            }

            ShipAddressID = reader.ReadOptimizedGuid();
            ShipAddressName = reader.ReadOptimizedString();
            PKVendorShipAddressID = reader.ReadOptimizedGuid();
            PKVendorShipAddressName = reader.ReadOptimizedString();
            // Only a standalone read closes the reader; a parent that embeds this object keeps
            // reading later values from the same reader.
            if (!CalledFromParent)
                reader.Close();
        }

        #endregion          
    }
} // ZALDETIA.CommonLibrary
