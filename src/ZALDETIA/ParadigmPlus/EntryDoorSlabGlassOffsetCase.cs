// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A glass offset case.</summary>
    [Serializable]
    public class EntryDoorSlabGlassOffsetCase
    {
        public EntryDoorSlabGlassOffsetCase()
        {
        }

        public EntryDoorSlabGlassOffsetCase(EntryDoorSlabDefinition Definition, Answer Glass)
        {
            this.Definition = Definition;
            this.Glass = Glass;
        }

        public EntryDoorSlabDefinition Definition { get; set; }
        public Answer Glass { get; set; }
    }
}
