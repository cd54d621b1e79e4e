// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>A PK price book.</summary>
    [Serializable]
    public class PKPriceBook
    {
        public PKPriceBook()
        {
        }

        public PKPriceBook(int ID, string Name)
        {
            this.ID = ID;
            this.Name = Name;
        }

        public int ID { get; set; }
        public string Name { get; set; }
    }
}
