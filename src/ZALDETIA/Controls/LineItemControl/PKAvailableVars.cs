/*
 * Packs brand, configurator and PK version into one value that cannot change after construction,
 * whose ToString gives the string key the shared PKAvailableCache dictionary needs.
 */
namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// The key of the PK-availability cache: brand, configurator and PK version.
    /// </summary>
    public class PKAvailableVars
    {
        public PKAvailableVars(int brandID, System.Guid configuratorID, int productKnowledgeVer)
        {
            BrandID = brandID;
            ConfiguratorID = configuratorID;
            ProductKnowledgeVer = productKnowledgeVer;
        }

        public int BrandID { get; private set; }
        public System.Guid ConfiguratorID { get; private set; }
        public int ProductKnowledgeVer { get; private set; }

        public override string ToString()
        {
            // For brand 12 and version 3 this yields "12|{guid}|3"; the Guid's default format
            // holds no '|', so the parts stay apart.
            return BrandID + "|" + ConfiguratorID + "|" + ProductKnowledgeVer;
        }
    }
}
