using System;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus.WebCommon;

namespace ZALDETIA.CommonLibrary.Brands
{
    /// <summary>
    /// Brand download information for an Autoloader machine
    /// </summary>
    public class MachineDownloadInformation : AWTSBinarySerialization
    {
        //Serialization version
        private const short m_iBinarySerializeVersion = 1; //April following store go live - AWTS 4.1.0

        /// <summary>
        /// Machine's identifier
        /// </summary>
        public Guid MachineID
        {
            get;
            set;
        }

        /// <summary>
        /// Name of the machine
        /// </summary>
        public string MachineName
        {
            get;
            set;
        }

        /// <summary>
        /// Time that the Autoloader was last started
        /// </summary>
        public DateTime AutoloaderLastStarted
        {
            get;
            set;
        }

        /// <summary>
        /// Machine's downloads
        /// </summary>
        public Dictionary<int, AutoloaderDownloadInformationList> BrandsToDownloads
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the serialized AWTSBinarySerialization object as a byte array
        /// </summary>
        /// <param name="CalledFromParent">True if the call was made from a parent object's
        /// serialization method; False if it wasn't called from a parent</param>
        /// <returns>Byte array containing the object's serialized data</returns>
        protected override byte[] GetBinarySerialization(SerializationWriter writer, bool CalledFromParent)
        {
            // The field order written here must match LoadBinarySerialization exactly, because the
            // reader consumes values positionally with no field tags.
            writer.WriteOptimized(m_iBinarySerializeVersion);
            writer.WriteOptimized(MachineID);
            writer.Write(MachineName);
            writer.WriteOptimized(AutoloaderLastStarted);
            // The count is written before the pairs so the loader knows how many key/list pairs to
            // read; a null BrandsToDownloads would throw here.
            writer.WriteOptimized(BrandsToDownloads.Count);
            foreach (var brandToDownload in BrandsToDownloads)
            {
                writer.WriteOptimized(brandToDownload.Key);
                // The child list writes into the same writer, so its bytes sit inline between this
                // key and the next one.
                brandToDownload.Value.GetBinarySerialization(writer);
            }
            // When called from a parent, the shared writer is left open for the parent's remaining
            // fields.
            return SerializationWriter.ReturnData(writer, CalledFromParent);
        }

        /// <summary>
        /// "Loads" serialized data into an object
        /// </summary>
        protected override void LoadBinarySerialization(SerializationReader reader, bool CalledFromParent)
        {
            //Check the variable controlling which serialized version the object is at
            if (reader.ReadOptimizedInt16() != m_iBinarySerializeVersion)
            {
                // Any stored version other than 1 is rejected outright rather than partially read,
                // so changing the layout means raising this constant and reading older versions
                // explicitly.
                throw new Exception(SerializationReader.GetVersionMismatchMessage());
            }
            MachineID = reader.ReadOptimizedGuid();
            MachineName = reader.ReadString();
            AutoloaderLastStarted = reader.ReadOptimizedDateTime();
            // The dictionary is always rebuilt, so loading replaces any existing downloads instead
            // of merging; a stored duplicate key would make Add throw.
            BrandsToDownloads = new Dictionary<int, AutoloaderDownloadInformationList>();
            int iDictionaryCount = reader.ReadOptimizedInt32();
            for (int i = 0; i < iDictionaryCount; i++)
            {
                var iKey = reader.ReadOptimizedInt32();
                var downloadList = new AutoloaderDownloadInformationList();
                downloadList.LoadBinarySerialization(reader);
                BrandsToDownloads.Add(iKey, downloadList);
            }
            // Only a top-level load closes the reader; a parent still needs it for the fields
            // after this object.
            if (!CalledFromParent)
            {
                reader.Close();
            }
        }
    }

    /// <summary>
    /// Represents information about a single brand's publishes left to do
    /// on a remote machine
    /// </summary>
    public class AutoloaderDownloadInformation : AWTSBinarySerialization
    {
        //Serialization version
        private const short m_iBinarySerializeVersion = 1; //April following store go live - AWTS 4.1.0

        /// <summary>
        /// Brand identifier of the brand that has a download
        /// </summary>
        public int BrandID
        {
            get;
            set;
        }

        /// <summary>
        /// Publish version left to be done on remote machine
        /// </summary>
        public int PublishVersion
        {
            get;
            set;
        }

        /// <summary>
        /// The Pk version left to be done on the remote machine
        /// </summary>
        public int BrandPKVersion
        {
            get;
            set;
        }

        /// <summary>
        /// The CPFR version for the brand
        /// </summary>
        public int CPFRVersion
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the serialized AWTSBinarySerialization object as a byte array
        /// </summary>
        /// <param name="CalledFromParent">True if the call was made from a parent object's
        /// serialization method; False if it wasn't called from a parent</param>
        /// <returns>Byte array containing the object's serialized data</returns>
        protected override byte[] GetBinarySerialization(SerializationWriter writer, bool CalledFromParent)
        {
            // Four ints follow the version in a fixed order; LoadBinarySerialization reads them
            // back in the same order.
            writer.WriteOptimized(m_iBinarySerializeVersion);
            writer.WriteOptimized(BrandID);
            writer.WriteOptimized(PublishVersion);
            writer.WriteOptimized(BrandPKVersion);
            writer.WriteOptimized(CPFRVersion);
            return SerializationWriter.ReturnData(writer, CalledFromParent);
        }

        /// <summary>
        /// "Loads" serialized data into an object
        /// </summary>
        protected override void LoadBinarySerialization(SerializationReader reader, bool CalledFromParent)
        {
            //Check the variable controlling which serialized version the object is at
            if (reader.ReadOptimizedInt16() != m_iBinarySerializeVersion)
            {
                // A version mismatch stops the load before any property is overwritten.
                throw new Exception(SerializationReader.GetVersionMismatchMessage());
            }
            BrandID = reader.ReadOptimizedInt32();
            PublishVersion = reader.ReadOptimizedInt32();
            BrandPKVersion = reader.ReadOptimizedInt32();
            CPFRVersion = reader.ReadOptimizedInt32();
            // The reader is shared with the enclosing list and machine record when nested, so only
            // a standalone load closes it.
            if (!CalledFromParent)
            {
                reader.Close();
            }
        }
    }

    /// <summary>
    /// Child list class for <see cref="AutoloaderDownloadInformation"/> objects
    /// <note>We are using our own child class here rather than directly a List so that we can use binary serialization with attributes 
    /// (which doesn't happen if you use a modified generic list class)</note>
    /// </summary>
    public class AutoloaderDownloadInformationList : AWTSBinarySerializationList<AutoloaderDownloadInformation>
    {
        //Serialization version
        private const short m_iBinarySerializeVersion = 1; //April following store go live - AWTS 4.1.0

        /// <summary>
        /// Gets the current serialization version used to serialize this object
        /// </summary>
        protected override short BinarySerializeVersion
        {
            get
            {
                // The base list class uses this value as its own format version, separate from the
                // child objects' versions.
                return m_iBinarySerializeVersion;
            }
        }

        /// <summary>
        /// Gets the <see cref="System.Type"/> of the child objects in the collection
        /// </summary>
        protected override Type ChildObjectType
        {
            get
            {
                // The base list uses this type when it recreates each child during loading.
                return typeof(AutoloaderDownloadInformation);
            }
        }
    }
}
