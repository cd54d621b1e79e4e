using System;
using System.IO;
using System.Linq;
using ZALDETIA.ParadigmPlus.WebCommon;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// Collection of customer-to-vendor links for one client, keyed by ClientID; lookups scan in
    /// order and return the first match, so duplicates after the first are never found.
    /// </summary>
    public class ClientToPKVendorClientDataList : AWTSBinarySerializationList<ClientToPKVendorClientData>
    {
        #region Constants
        /// <summary>
        /// Written first in every serialized list; bump it when the field order below changes,
        /// since older data then fails the version check in LoadBinarySerialization.
        /// </summary>
        private const short m_iBinarySerializeVersion = 1;
        #endregion

        #region Properties
        #region BinarySerializeVersion
        /// <summary>
        /// This objects current serialization version, used to ensure compatability of serialized objects from the client to the database.
        /// </summary>
        protected override short BinarySerializeVersion
        {
            get { return m_iBinarySerializeVersion; }
        }
        #endregion

        #region ChildObjectType
        /// <summary>
        /// This child type
        /// </summary>
        protected override Type ChildObjectType
        {
            get { return typeof(ClientToPKVendorClientData); }
        }
        #endregion

        #region ClientID 
        /// <summary>
        /// iClient client id
        /// </summary>
        public Guid ClientID { get; set; }
        #endregion
        #endregion
        #region CONSTRUCTORS

        /// <summary>
        /// Leaves ClientID as Guid.Empty until it is set or loaded.
        /// </summary>
        public ClientToPKVendorClientDataList()
        {
        } // default constructor

        /// <summary>
        /// This version creates a new ClientToPKVendorClientDataList with an iClient client id.
        /// </summary>
        /// <param name="gClientID"></param>
        public ClientToPKVendorClientDataList(Guid gClientID)
        {
            ClientID = gClientID;
        } // iClient client id constructor

        /// <summary>
        /// This version of the constructor takes a byte array as input and passes it
        /// on.
        /// </summary>
        /// <param name="data"></param>
        public ClientToPKVendorClientDataList(byte[] data)
        {
            // Reads the version, count, client id and entries from the bytes; a version mismatch
            // throws.
            LoadBinarySerialization(data);
        } // serialized data constructor

        public ClientToPKVendorClientDataList(SerializationReader reader)
        {
            LoadBinarySerialization(reader);
        } // reader constructor

        public ClientToPKVendorClientDataList(SerializationReader reader, bool CalledFromParent)
        {
            LoadBinarySerialization(reader, CalledFromParent);
        } // reader constructor

        #endregion
        #region Functions

        #region GetByPKVendor
        /// <summary>
        /// This function gets the ClientToPKVendorClientData instance in this collection based on
        /// PKVendorID parameter
        /// </summary>
        /// <param name="PKVendorID"></param>
        /// <returns>ClientToPKVendorClientData</returns>
        public ClientToPKVendorClientData GetByPKVendor(int PKVendorID)
        {
            // Linear scan; returns null when the list is empty or no entry has this vendor id.
            foreach (ClientToPKVendorClientData j in this)
            {
                if (j.PKVendorID.Equals(PKVendorID))
                    return j;
            }
            return null;
        } // GetByPKVendor by ID function
        #endregion

        #region GetByPKVendorClient
        /// <summary>
        /// This function gets the ClientToPKVendorClientData instance in this collection based on
        /// PKVendorClientID parameter
        /// </summary>
        /// <param name="PKVendorClientID"></param>
        /// <returns>ClientToPKVendorClientData</returns>
        public ClientToPKVendorClientData GetByPKVendorClient(Guid PKVendorClientID)
        {
            foreach (ClientToPKVendorClientData j in this)
            {
                // PKVendorClientID is a value, so Guid.Empty matches any entry still holding the
                // default id.
                if (j.PKVendorClientID.Equals(PKVendorClientID))
                    return j;
            }
            return null;
        } // GetByPKVendorClient by ID function        

        /// <summary>
        /// This function gets the ClientToPKVendorClientData instance in this collection based on
        /// PKVendorClientName parameter
        /// </summary>
        /// <param name="PKVendorClientName"></param>
        /// <returns>ClientToPKVendorClientData</returns>
        public ClientToPKVendorClientData GetByPKVendorClient(string PKVendorClientName)
        {
            foreach (ClientToPKVendorClientData j in this)
            {
                // Compares ignoring case under the current culture, so the result can depend on
                // the thread culture; an entry whose name is null throws here.
                if (j.PKVendorClientName.Equals(PKVendorClientName, StringComparison.CurrentCultureIgnoreCase))
                    return j;
            }
            return null;
        } // GetByPKVendorClient by name function
        #endregion
        #endregion

        #region SERIALIZATION METHODS
        /// <summary>
		/// Serializes the current object to a byte array. 
		/// 
		/// This override adds this objects child serializable objects and adds the client id.
		/// </summary>
        /// <param name="writer">reference to a BinaryWriter-derived object</param>
		/// <param name="CalledFromParent">used for writer cleanup</param>
        protected override byte[] GetBinarySerialization(SerializationWriter writer, bool CalledFromParent)
        {
            // Field order is the format: version, count, client id, then each entry;
            // LoadBinarySerialization must read them in exactly this order.
            writer.WriteOptimized(BinarySerializeVersion);
            // The count is written before the entries so the reader knows how many child records
            // follow in the shared stream.
            writer.WriteOptimized(Count);
            writer.WriteOptimized(ClientID);

            foreach (ClientToPKVendorClientData j in this)
            {
                // Entries write into the same writer, so they sit inline after the header rather
                // than as separate byte arrays.
                j.GetBinarySerialization(writer);
            } // foreach

            // CalledFromParent decides whether this call hands back the bytes or leaves the writer
            // open for an enclosing object.
            return SerializationWriter.ReturnData(writer, CalledFromParent);
        } // GetBinarySerialization override

        protected override void LoadBinarySerialization(SerializationReader reader, bool CalledFromParent)
        {
            // Any other version throws before anything is read, so no field of this list is
            // half-loaded from a newer or older format.
            if (reader.ReadOptimizedInt16() != BinarySerializeVersion)
            {
                throw new Exception(SerializationReader.GetVersionMismatchMessage());
            }

            int iCount = reader.ReadOptimizedInt32();
            this.ClientID = reader.ReadOptimizedGuid();

            // Each entry consumes its own fields from the shared reader in sequence; a short or
            // corrupt stream fails inside the child constructor.
            for (int i = 0; i < iCount; i ++)
            {
                this.Add(new ClientToPKVendorClientData(reader));
            }

            // Only the outermost object closes the reader; children called from a parent must
            // leave it open for the fields that follow.
            if (!CalledFromParent)
                reader.Close();
        }

        #endregion

    }
} // ZALDETIA.CommonLibrary
