using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace ZALDETIA.CommonLibrary.Brands
{
	/// <summary>
    /// List of PKBrandDependencies objects.
	/// </summary>
	public class PKBrandDependenciesList : List<PKBrandDependencies>
	{
		public PKBrandDependenciesList()
        { }

        /// <summary>
        /// Deep copy: each entry is rebuilt through the PKBrandDependencies copy constructor, so
        /// changing the copy's Brands lists never touches the source list.
        /// </summary>
        public PKBrandDependenciesList(PKBrandDependenciesList Copied)
        {
            foreach (PKBrandDependencies Dep in Copied)
            {
                Add(new PKBrandDependencies(Dep));
            }
        }

        /// <summary>
        /// Function to find a PKBrandDependencies object, given its PKVersion 
        /// </summary>
        public PKBrandDependencies GetPKBrandDependencies(int PKVersion)
        {
            // Returns the first entry with a matching PKVersion, or null when none matches; later
            // duplicates are never reached.
            PKBrandDependencies Result = null;

            foreach (PKBrandDependencies vdToCheck in this)
            {
                if (vdToCheck.PKVersion == PKVersion)
                {
                    Result = vdToCheck;
                    break;
                }
            }
            return Result;
        }

        /// <summary>
        /// Removes the entries with the given PKVersion; returns True if any was found 
        /// </summary> 
        public bool Remove(int pkVersion)
        {
            bool returnResult = false;

            // In order to avoid "collection-modified" issues with our iterator
            // we'll create a separate list and then remove the PKBrandDependencies objects 
            // of interest after we've completed our scan through the main collection.
            PKBrandDependenciesList RemovedDependencyList = new PKBrandDependenciesList();

            // Every entry with the version is collected, so duplicates loaded from XML are all
            // removed, not just the first.
            foreach (PKBrandDependencies Dependency in this)
            {
                if (Dependency.PKVersion == pkVersion)
                {
                    returnResult = true;
                    RemovedDependencyList.Add(Dependency);
                }
            }

            foreach (PKBrandDependencies Dependency in RemovedDependencyList)
            {
                // This call picks the inherited List<T>.Remove(item) overload, because the
                // argument is a PKBrandDependencies rather than an int.
                this.Remove(Dependency);
            }

            return returnResult;
        }

        /// <summary>
        /// Add a brand into the PKBrandDependencies. 
        /// </summary>
        public void AddBrand(int pkVersion, int brandID)
        {
            PKBrandDependencies oDependency = null;

            foreach (PKBrandDependencies vdToCheck in this)
            {
                if (vdToCheck.PKVersion == pkVersion)
                {
                    oDependency = vdToCheck;
                    break;
                }
            }

            // A version not yet present gets a new entry holding just this brand; an existing
            // entry gains the brand only if it is not already listed, so each brand appears once
            // per version.
            if (oDependency == null)
            {
                oDependency = new PKBrandDependencies(pkVersion);
                oDependency.Brands.Add(brandID);
                this.Add(oDependency);
            }
            else
            {
                if (!oDependency.Brands.Contains(brandID))
                    oDependency.Brands.Add(brandID);
            }
        }

        /// <summary>
        /// Merges the incoming dependencies into this list
        ///   by appending the brands of each incoming Dependencies object 
        ///   to the matching one and ignoring duplicates.
        /// </summary>
        /// <param name="dependencyToAdd">The depenendices of interest.</param>
        public void AddPKBrandDependenciesList(PKBrandDependenciesList dependencyToAdd)
        {
            if (dependencyToAdd == null)
                throw new ArgumentNullException("dependencyToAdd");

            foreach (PKBrandDependencies Dependency in dependencyToAdd)
            {
                // An incoming version with no match here gets an empty entry first, so its brands
                // still merge in through the same de-duplicating loop.
                PKBrandDependencies brandDependency = GetPKBrandDependencies(Dependency.PKVersion);
                if (brandDependency == null)
                {
                    // The new entry keeps only the version; the incoming PKVersionID is not
                    // carried over and stays Guid.Empty.
                    brandDependency = new PKBrandDependencies(Dependency.PKVersion);
                    this.Add(brandDependency);
                }

                foreach (int BrandID  in Dependency.Brands)
                {
                    if (!brandDependency.Brands.Contains(BrandID))
                        brandDependency.Brands.Add(BrandID);
                }
            }
        }

        /// <summary>
        /// Shallow copy: the destination is cleared and then holds these same PKBrandDependencies
        /// instances, so editing an entry's Brands shows up in both lists. A null destination is
        /// silently ignored.
        /// </summary>
        public void CopyTo(PKBrandDependenciesList destinationList)
        {
            if (destinationList == null)
                return;
            destinationList.Clear();
            foreach (PKBrandDependencies brandDependency in this)
            {
                destinationList.Add(brandDependency);
            }
        }

        public bool Contains(int pkVersion)
        {
            foreach (PKBrandDependencies pkBrandDependency in this)
            {
                if (pkBrandDependency.PKVersion == pkVersion)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// This function provides an XML-serialized string representation of the 
        /// information held in the object.
        /// </summary>
        public string GetSerialization()
        {
            StringBuilder sb = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.OmitXmlDeclaration = true;
            XmlWriter writer = XmlWriter.Create(sb, settings);

            //open
            writer.WriteStartElement("PKBrandDependenciesList");

            foreach (PKBrandDependencies pkBrandDependencies in this)
            {
                // WriteRaw inserts each entry's XML text unescaped; the entries write their own
                // markup with no XML declaration, so the result is well-formed.
                writer.WriteRaw(pkBrandDependencies.GetSerialization());
            }

            writer.WriteEndElement();
            writer.Flush();
            writer.Close();

            return sb.ToString();
        }

        /// <summary>
        /// This function loads the content held in an XML-serialized string 
        /// into the object.
        /// </summary>
        public void LoadSerialization(string sXML)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(sXML);

            // Only direct PKBrandDependencies children of the root element are read. Entries are
            // appended to whatever the list already holds, with no de-duplication by version.
            foreach (XmlNode PKDependencyXML in doc.DocumentElement.SelectNodes("PKBrandDependencies"))
            {
                // The 0 is a placeholder; LoadSerialization overwrites PKVersion from the XML.
                PKBrandDependencies PKDependency = new PKBrandDependencies(0);
                PKDependency.LoadSerialization(PKDependencyXML);
                Add(PKDependency);
            }
        }

	}
}
