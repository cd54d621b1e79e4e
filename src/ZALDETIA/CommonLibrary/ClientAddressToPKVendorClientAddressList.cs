using System;
using System.Collections.Generic;
using System.Linq;
using ZALDETIA.ParadigmPlus.WebCommon;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// Collection of ship address links under one vendor link; each lookup returns the first match
    /// or null.
    /// </summary>
    public class ClientAddressToPKVendorClientAddressList : AWTSBinarySerializationList<ClientAddressToPKVendorClientAddress>
    {
        #region Constants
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
        /// Child object type
        /// </summary>
        protected override Type ChildObjectType
        {
            get { return typeof(ClientAddressToPKVendorClientAddress); }
        }
        #endregion

        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// This is the standard, no-arguement constructor which creates an empty collection.
        /// </summary>
        public ClientAddressToPKVendorClientAddressList()
        {
        } // default constructor

        /// <summary>
        /// This version of the constructor takes a byte array as input and passes it
        /// on.
        /// </summary>
        /// <param name="data"></param>
        public ClientAddressToPKVendorClientAddressList(byte[] data)
        {
            LoadBinarySerialization(data);
        } // serialized data constructor

        public ClientAddressToPKVendorClientAddressList(SerializationReader reader)
        {
            LoadBinarySerialization(reader);
        } // reader constructor

        public ClientAddressToPKVendorClientAddressList(SerializationReader reader, bool CalledFromParent)
        {
            LoadBinarySerialization(reader, CalledFromParent);
        } // reader constructor

        #endregion
        #region Functions

        #region GetByShipAddress
        /// <summary>
        /// This function gets the ClientAddressToPKVendorClientAddress instance in this collection based on
        /// ShipAddressID parameter
        /// </summary>
        /// <param name="ShipAddressID"></param>
        /// <returns>ClientAddressToPKVendorClientAddress</returns>
        public ClientAddressToPKVendorClientAddress GetByShipAddress(Guid ShipAddressID)
        {
            foreach (ClientAddressToPKVendorClientAddress j in this)
            {
                // Guid.Empty matches any entry whose ship address id was never set.
                if (j.ShipAddressID.Equals(ShipAddressID))
                    return j;
            }
            return null;
        } // GetByShipAddress by ID function        

        /// <summary>
        /// This function gets the ClientAddressToPKVendorClientAddress instance in this collection based on
        /// ShipAddressName parameter
        /// </summary>
        /// <param name="ShipAddressName"></param>
        /// <returns>ClientAddressToPKVendorClientAddress</returns>
        public ClientAddressToPKVendorClientAddress GetByShipAddress(string ShipAddressName)
        {
            foreach (ClientAddressToPKVendorClientAddress j in this)
            {
                // Case-insensitive under the current culture; an entry with a null name throws
                // here.
                if (j.ShipAddressName.Equals(ShipAddressName, StringComparison.CurrentCultureIgnoreCase))
                    return j;
            }
            return null;
        } // GetByShipAddress by name function
        #endregion

        #region GetByPKVendorShipAddress
        /// <summary>
        /// This function gets the ClientAddressToPKVendorClientAddress instance in this collection based on
        /// the vendor ship address id parameter
        /// </summary>
        /// <param name="ShipAddressID"></param>
        /// <returns>ClientAddressToPKVendorClientAddress</returns>
        public ClientAddressToPKVendorClientAddress GetByPKVendorShipAddress(Guid ShipAddressID)
        {
            foreach (ClientAddressToPKVendorClientAddress j in this)
            {
                // Searches the vendor-side address id, not ShipAddressID, even though the
                // parameter shares that name.
                if (j.PKVendorShipAddressID.Equals(ShipAddressID))
                    return j;
            }
            return null;
        } // GetByPKVendorShipAddress by ID function        

        /// <summary>
        /// This function gets the ClientAddressToPKVendorClientAddress instance in this collection based on
        /// the vendor ship address name parameter
        /// </summary>
        /// <param name="ShipAddressName"></param>
        /// <returns>ClientAddressToPKVendorClientAddress</returns>
        public ClientAddressToPKVendorClientAddress GetByPKVendorShipAddress(string ShipAddressName)
        {
            foreach (ClientAddressToPKVendorClientAddress j in this)
            {
                if (j.PKVendorShipAddressName.Equals(ShipAddressName, StringComparison.CurrentCultureIgnoreCase))
                    return j;
            }
            return null;
        } // GetByPKVendorShipAddress by name function
        #endregion

        #region Clear
        /// <summary>
        /// Removes every entry whose ShipAddressID is not in ExcludeShipAddresses, so an empty list
        /// removes all entries; a null list throws.
        /// </summary>
        public void Clear(List<Guid> ExcludeShipAddresses)
        {
            // Removals are collected first because removing from this list while enumerating it
            // would throw.
            ClientAddressToPKVendorClientAddressList deleteList = new ClientAddressToPKVendorClientAddressList();
            foreach(ClientAddressToPKVendorClientAddress j in this)
            {
                // List.Contains is a linear search, so this costs entries times exclusions.
                if (!ExcludeShipAddresses.Contains(j.ShipAddressID))
                {
                    deleteList.Add(j);
                }
            }     
            
            if (deleteList.Count >0)
            {
                foreach (var j in deleteList)
                {
                    this.Remove(j);
                }
            }
        }
        #endregion
        #endregion
    }
} // ZALDETIA.CommonLibrary
