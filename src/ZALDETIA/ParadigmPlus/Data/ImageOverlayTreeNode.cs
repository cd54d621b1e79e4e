// Missing type of the catalogue data layer (part 014), written from its caller (011's window sets of the
// product tree): one window set of the tree, placed under its tree node in display order.
using System;

namespace ZALDETIA.ParadigmPlus.Data
{
    [Serializable]
    public class ImageOverlayTreeNode
    {
        public int ID { get; set; }
        public int ParentTreeID { get; set; }
        public string Name { get; set; }
        public int TreeOrder { get; set; }
        public InTreeTypes TreeType { get; private set; }

        public void SetTreeType(InTreeTypes TreeType)
        {
            this.TreeType = TreeType;
        }
    }
}
