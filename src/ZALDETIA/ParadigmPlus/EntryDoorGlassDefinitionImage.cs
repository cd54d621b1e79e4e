// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>An image of an entry door glass.</summary>
    [Serializable]
    public class EntryDoorGlassDefinitionImage
    {
        /// <summary>
        /// Leaves every property at its default, so an image can be created empty and filled in
        /// property by property.
        /// </summary>
        public EntryDoorGlassDefinitionImage()
        {
        }

        /// <summary>
        /// Fills GlassDefinitionID and ImageIndex, not DefinitionID and Index. The latter two stay
        /// zero unless they are set separately.
        /// </summary>
        public EntryDoorGlassDefinitionImage(int GlassDefinitionID, int ImageIndex, float Height, float Width, string ImageFileName)
        {
            this.GlassDefinitionID = GlassDefinitionID;
            this.ImageIndex = ImageIndex;
            this.Height = Height;
            this.Width = Width;
            this.ImageFileName = ImageFileName;
        }

        /// <summary>
        /// DefinitionID and Index are separate properties from GlassDefinitionID and ImageIndex;
        /// setting one pair does not change the other.
        /// </summary>
        public int DefinitionID { get; set; }
        public float Height { get; set; }
        public string ImageFileName { get; set; }
        public int Index { get; set; }
        public float Width { get; set; }
        public int GlassDefinitionID { get; set; }
        public int ImageIndex { get; set; }
    }
}
