/*
 * Keeps a list of CPBrand objects and writes them inside a CPBrands element by inserting each
 * brand's own XML as raw text. On load it builds one brand per child node. It also offers linear
 * lookups by BrandID, an ID projection, and in-place sorts by ID or display name. Binary
 * serialization is left to the base list, which is given a version and the child type.
 */
namespace ZALDETIA.CommonLibrary.Brands
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Xml;
    using ZALDETIA.ParadigmPlus.WebCommon;

    public class CPBrandList : AWTSBinarySerializationList<CPBrand>
    {
        #region Variables

        private const short m_iBinarySerializeVersion = 1;
        private const int SerializationVersion = 1;

        #endregion

        #region Constructors 

        public CPBrandList() : base() { }
        public CPBrandList(int capacity) : base(capacity) { }
        public CPBrandList(IEnumerable<CPBrand> collection) : base(collection) { }

        #endregion


        #region IBMSection Members
        public string GetSerialization()
        {
            StringBuilder sb = new StringBuilder();


            XmlWriter oWriter = XmlWriter.Create(sb, XmlSettingHelper.GetSettings());
			// The writer overload builds the element, so callers that already have an open
			// XmlWriter can embed the list inside a larger document.
			GetSerialization(oWriter);

            oWriter.Flush();
            oWriter.Close();
            return sb.ToString();
        }

        public void GetSerialization(XmlWriter Writer)
        {
			Writer.WriteStartElement("CPBrands");

            foreach (CPBrand iBrand in this)
            {
                // WriteRaw inserts each brand's XML string unchanged, without the writer checking
                // or escaping it.
                Writer.WriteRaw(iBrand.GetSerialization());
            }

            Writer.WriteEndElement();
        }


        public void LoadSerialization(string sXML)
        {
            XmlDocument oDoc = new XmlDocument();
            oDoc.LoadXml(sXML);
            this.LoadSerialization(oDoc.DocumentElement);
        }

        public void LoadSerialization(XmlNode oNode)
        {
            // Every child node becomes one new CPBrand appended to the list. Existing entries are
            // not removed, so loading twice into the same list holds each brand twice.
            foreach (XmlNode oNd in oNode.ChildNodes)
            {
                CPBrand oBrand = new CPBrand();
                oBrand.LoadSerialization(oNd);
                this.Add(oBrand);
            }
        }

        #endregion

        #region AWTSBinarySerializationList Members

        protected override short BinarySerializeVersion
        {
            get
            {
                return (m_iBinarySerializeVersion);
            }
        }

        protected override Type ChildObjectType
        {
            get
            {
                return (typeof(CPBrand));
            }
        }

        #endregion

        public static IEnumerable<int> GetBrandIDs(CPBrandList List)
        {
            // Because this is an iterator, the null check and the loop run only when the result is
            // enumerated; a null list yields an empty sequence.
            if (List != null)
            {
                foreach (CPBrand item in List)
                {
                    yield return item.BrandID;
                }
            }
        }

        public bool ContainsBrand(int BrandID)
        {
            bool contains = false;

            foreach (CPBrand item in this)
            {
                if (item.BrandID == BrandID)
                {
                    contains = true;
                    break;
                }
            }

            return contains;
        }


        /// <summary>
        /// Scans in list order and returns the first brand whose BrandID matches, or null when none
        /// does.
        /// </summary>
        public CPBrand GetByBrand(int BrandID)
        {
            foreach (CPBrand item in this)
            {
                if (item.BrandID.Equals(BrandID))
                {
                    return item;
                }
            }

            return null;
        }

        public void SortByBrandID()
        {
            this.Sort(
                (item1, item2) =>
                {
                    return (item1.BrandID.CompareTo(item2.BrandID));
                }
            );
        }

        public void SortByDisplayName()
        {
            // Orders by String.CompareTo, which compares using the current culture.
            this.Sort(
                (item1, item2) =>
                {
                    return (item1.DisplayName.CompareTo(item2.DisplayName));
                }
            );
        }

    }
}
