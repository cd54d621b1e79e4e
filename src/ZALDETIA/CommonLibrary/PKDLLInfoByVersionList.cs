// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus.Data;
using ZALDETIA.ParadigmPlus;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>PK DLLs by version.</summary>
    [Serializable]
    public class PKDLLInfoByVersionList : List<PKDLLInfoByVersion>
    {

        /// <summary>The DLLs of the brand.</summary>
        public List<PKDLLInfoByVersion> GetBrandSpecificPKDLLInfo(int BrandID)
        {
            return FindAll(d => d.BrandID == BrandID);
        }

        /// <summary>Adds the DLLs of a brand (the list read from the brand's PK_DLLList_&lt;BrandID&gt;.dat).</summary>
        public void AddBrand(PKDLLInfoByVersionList BrandDLLs)
        {
            AddRange(BrandDLLs);
        }

        /// <summary>
        /// Reads a PK_DLLList_&lt;BrandID&gt;.dat file: like the other binary lists, its format version (1) and its
        /// count, then for each DLL its ID, base DLL name, brand, DLL type and PK version.
        /// </summary>
        public void LoadBinarySerialization(byte[] data)
        {
            ZALDETIA.ParadigmPlus.WebCommon.SerializationReader reader = new ZALDETIA.ParadigmPlus.WebCommon.SerializationReader(data);
            if (reader.ReadOptimizedInt16() != 1)
                throw new Exception(ZALDETIA.ParadigmPlus.WebCommon.SerializationReader.GetVersionMismatchMessage());
            int count = reader.ReadOptimizedInt32();
            for (int i = 0; i < count; i++)
            {
                Add(new PKDLLInfoByVersion
                {
                    ID = reader.ReadOptimizedInt32(),
                    BaseDLLName = reader.ReadOptimizedString(),
                    BrandID = reader.ReadOptimizedInt32(),
                    PKDLLType = (PKDLLTypes)reader.ReadOptimizedInt32(),
                    DLLPKVersion = reader.ReadOptimizedInt32()
                });
            }
            reader.Close();
        }
    }
}
