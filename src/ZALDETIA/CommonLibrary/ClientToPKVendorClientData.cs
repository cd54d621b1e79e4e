/*
 * Links one client to a PK vendor's client record and reads or writes the whole record as one
 * versioned binary unit. The record holds the vendor id, the vendor-side client id and name, and a
 * list of address pairings. The scalar fields are written first and the address list's serialized
 * bytes after them. Loading reads the same scalars and then builds the list from the same reader.
 * HasEmptyIDs reports whether either id still holds the default set by the parameterless
 * constructor.
 */
using System;
using ZALDETIA.ParadigmPlus.WebCommon;

namespace ZALDETIA.CommonLibrary
{
    public class ClientToPKVendorClientData : AWTSBinarySerialization
    {
        #region Constants
        /// <summary>
        /// Compared against the first value read on load; it should change when fields are added or
        /// reordered.
        /// </summary>
        private const short m_iBinarySerializeVersion = 1;
        #endregion

        #region Properties
        #region PKVendorID
        public int PKVendorID { get; set; }
        #endregion

        #region PKVendorClientID
        public Guid PKVendorClientID { get; set; }
        #endregion

        #region PKVendorClientName
        public string PKVendorClientName { get; set; }
        #endregion

        #region ClientAddressToPKVendorClientAddresses
        public ClientAddressToPKVendorClientAddressList ClientAddressToPKVendorClientAddresses { get; set; }
        #endregion
        #endregion

        #region CONSTRUCTORS
        /// <summary>
		/// This version creates the child address collection.
		/// </summary>
        public ClientToPKVendorClientData()
        {
            // -1 and Guid.Empty mark the ids as unset; HasEmptyIDs tests for exactly these values,
            // so a freshly constructed instance returns true.
            PKVendorID = -1;
            PKVendorClientID = Guid.Empty;
            PKVendorClientName = string.Empty;            
            // Created here so callers can add addresses at once; the deserializing constructors
            // get the list from LoadBinarySerialization instead.
            ClientAddressToPKVendorClientAddresses = new ClientAddressToPKVendorClientAddressList();
        } // constructor

        /// <summary>
        /// This version of the constructor takes a byte array as input and passes it
        /// on.
        /// </summary>
        /// <param name="data"></param>
        public ClientToPKVendorClientData(byte[] data)
        {
            LoadBinarySerialization(data);
        } // serialized data constructor

        public ClientToPKVendorClientData(SerializationReader reader)
        {
            LoadBinarySerialization(reader);
        } // reader constructor

        public ClientToPKVendorClientData(SerializationReader reader, bool CalledFromParent)
        {
            LoadBinarySerialization(reader, CalledFromParent);
        } // reader constructor

        #endregion
        #region Serialization Methods

        protected override byte[] GetBinarySerialization(SerializationWriter writer, bool CalledFromParent)
        {
            // Version, vendor id, client id and name must stay in this order to match the reads in
            // LoadBinarySerialization.
            writer.WriteOptimized(m_iBinarySerializeVersion);
            writer.WriteOptimized(PKVendorID);
            writer.WriteOptimized(PKVendorClientID);
            writer.WriteOptimized(PKVendorClientName);

            // The address list is serialized by its own GetBinarySerialization call, and the
            // resulting bytes are appended after the scalar values.
            writer.Write(ClientAddressToPKVendorClientAddresses.GetBinarySerialization());

            return SerializationWriter.ReturnData(writer, CalledFromParent);
        } // GetBinarySerialization override

        protected override void LoadBinarySerialization(SerializationReader reader, bool CalledFromParent)
        {
            if (reader.ReadOptimizedInt16() != m_iBinarySerializeVersion)
            {
                throw new Exception(SerializationReader.GetVersionMismatchMessage());
            }

            this.PKVendorID = reader.ReadOptimizedInt32();
            this.PKVendorClientID = reader.ReadOptimizedGuid();
            this.PKVendorClientName = reader.ReadOptimizedString();

            // Read from the same reader, so this must come after the name, matching where the
            // list's bytes were written.
            this.ClientAddressToPKVendorClientAddresses = new ClientAddressToPKVendorClientAddressList(reader);

            // Closed only when this object is read on its own; with CalledFromParent true, the
            // caller keeps using the reader for the values that follow.
            if (!CalledFromParent)
                reader.Close();
        }

        #endregion



        /// <summary>
        /// True when either id still holds its unset marker. For example, PKVendorID of -1 alone is
        /// enough even with a real client id. The name is not checked.
        /// </summary>
        public bool HasEmptyIDs()
        {
            if (this.PKVendorClientID.Equals(Guid.Empty)
                || this.PKVendorID.Equals(-1))
                return true;
            return false;
        }
    }
} // ZALDETIA.CommonLibrary
