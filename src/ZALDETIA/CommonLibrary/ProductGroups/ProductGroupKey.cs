using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.ProductGroups
{
    /// <summary>
    /// Identifies one product object for product group and filter rule look-ups: its kind and up
    /// to two Guid and two int IDs. Keys with the same data are equal, so a key can be reused and
    /// looked up in a hash table.
    /// </summary>
    public class ProductGroupKey
    {
        public LinkedObjectsForProductGroups LinkType { get; private set; }
        public Guid? ObjectIDGuid1 { get; private set; }
        public Guid? ObjectIDGuid2 { get; private set; }
        public int? ObjectIDInt1 { get; private set; }
        public int? ObjectIDInt2 { get; private set; }

        public void SetData(LinkedObjectsForProductGroups linkType, Guid? objectIDGuid1 = null, Guid? objectIDGuid2 = null, int? objectIDInt1 = null, int? objectIDInt2 = null)
        {
            LinkType = linkType;
            ObjectIDGuid1 = objectIDGuid1;
            ObjectIDGuid2 = objectIDGuid2;
            ObjectIDInt1 = objectIDInt1;
            ObjectIDInt2 = objectIDInt2;
            ObjectIDInt3 = null;
        }

        /// <summary>A third int ID (for keys made of three numbers, e.g. window set, window and grille).</summary>
        public int? ObjectIDInt3 { get; private set; }

        /// <summary>Sets the key of a grille application.</summary>
        public void SetData(LinkedObjectsForProductGroups linkType, int GrilleAppID)
        {
            SetData(linkType, null, null, GrilleAppID, null);
        }

        /// <summary>Sets the key of a grille pattern (KeepOtherIDs is not used: the key holds only the pattern).</summary>
        public void SetData(LinkedObjectsForProductGroups linkType, int KOWGrillePatternID, bool KeepOtherIDs = false)
        {
            SetData(linkType, null, null, KOWGrillePatternID, null);
        }

        /// <summary>Sets the key of a question and (optionally) an answer.</summary>
        public void SetData(LinkedObjectsForProductGroups linkType, Guid questionID, Guid? answerID = null)
        {
            SetData(linkType, (Guid?)questionID, answerID, null, null);
            ObjectIDInt3 = null;
        }

        /// <summary>
        /// Sets the key from IDs in any order: GUIDs fill ObjectIDGuid1/2, numbers (or numeric text)
        /// fill ObjectIDInt1/2/3, in the order given; nulls are skipped.
        /// </summary>
        public void SetData(LinkedObjectsForProductGroups linkType, params object[] ids)
        {
            List<Guid> guids = new List<Guid>();
            List<int> ints = new List<int>();
            foreach (object id in ids ?? new object[0])
            {
                int i;
                if (id is Guid)
                    guids.Add((Guid)id);
                else if (id is int)
                    ints.Add((int)id);
                else if (id != null && int.TryParse(id.ToString(), out i))
                    ints.Add(i);
            }
            SetData(linkType, guids.Count > 0 ? guids[0] : (Guid?)null, guids.Count > 1 ? guids[1] : (Guid?)null,
                ints.Count > 0 ? ints[0] : (int?)null, ints.Count > 1 ? ints[1] : (int?)null);
            ObjectIDInt3 = ints.Count > 2 ? ints[2] : (int?)null;
        }

        public override bool Equals(object obj)
        {
            ProductGroupKey other = obj as ProductGroupKey;
            return other != null
                && LinkType == other.LinkType
                && ObjectIDGuid1 == other.ObjectIDGuid1
                && ObjectIDGuid2 == other.ObjectIDGuid2
                && ObjectIDInt1 == other.ObjectIDInt1
                && ObjectIDInt2 == other.ObjectIDInt2
                && ObjectIDInt3 == other.ObjectIDInt3;
        }

        public override int GetHashCode()
        {
            int hash = (int)LinkType;
            hash = hash * 31 + ObjectIDGuid1.GetHashCode();
            hash = hash * 31 + ObjectIDGuid2.GetHashCode();
            hash = hash * 31 + ObjectIDInt1.GetHashCode();
            hash = hash * 31 + ObjectIDInt2.GetHashCode();
            hash = hash * 31 + ObjectIDInt3.GetHashCode();
            return hash;
        }
    }
}
