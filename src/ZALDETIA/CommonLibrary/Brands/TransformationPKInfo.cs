using System; 
using System.Collections.Generic; 

namespace ZALDETIA.CommonLibrary.Brands
{
    /// <summary>
    /// Information about a brand's transformation data published to clients
    /// </summary>
    public class TransformationPKInfo
    {
        /// <summary>
        /// Transformation PK version identifier
        /// </summary>
        public int PKVersion
        {
            get;
            set;
        }

        /// <summary>
        /// Brand identifier this applies to
        /// </summary>
        public int BrandID
        {
            get;
            set;
        }

        /// <summary>
        /// Indicates whether this transformation version is to be actively published to clients
        /// or is a deactivated or replaced version that is retained for reporting or historical purposes.
        /// </summary>
        public bool IsTransformationRelease
        {
            get;
            set;
        }

        /// <summary>
        /// Date the transformation version was published @ (server time, UTC).
        /// </summary>
        public DateTime DateReleased
        {
            get;
            set;
        }
    }

    /// <summary>
    /// List of <see cref="TransformationPKInfo"/> descriptors
    /// <note>We are using our own child class here rather than directly a List so that we can 
    /// use binary serialization with attributes (which doesn't happen if you use a
    /// modified generic list class like this)</note>
    /// </summary>
    public class TransformationPKInfoList : List<TransformationPKInfo>
    {
        /// <summary>
        /// Indicates whether the collection contains information about a version.
        /// <note>If so, then such a version indicates that it was published;
        /// if not, then such a version indicates that the version was not published. 
        /// Pops with Parameters and advanced transformations may not have a 
        /// <see cref="TransformationPKInfo"/> entry associated with them.</note>
        /// </summary>
        /// <param name="PKVersionID">The popup version to check for existence in the collection</param>
        /// <returns>True if the collection has a version, false otherwise</returns>
        public bool ContainsPKVersion(int PKVersionID)
        {
            // Linear scan over every entry, so a lookup costs O(n); an empty list returns false,
            // and duplicate versions are harmless because the first match returns.
            foreach (TransformationPKInfo info in this)
            {
                if (info.PKVersion == PKVersionID)
                {
                    return true;
                }
            }
            // A missing version is reported the same as an unpublished one; entries with
            // IsTransformationRelease false still count as present here.
            return false;
        }
    }
}
