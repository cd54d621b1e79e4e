// Missing type of the configurator (part 011), written from its caller
// (WindowAndDoorConfigurator.GenerateBoneyardMatchingHashCode): the matching hash of a unit at one boneyard level.
using System.Xml.Linq;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>The matching hash of one unit configuration at one boneyard matching level.</summary>
    public class BoneyardConfigHash
    {
        public int BoneyardMatchLevel { get; set; }
        public string BoneyardMatchLevelDisplayName { get; set; }
        public bool BoneyardMatchIncludeMulls { get; set; }
        public int BoneyardMatchingLevelID { get; set; }
        /// <summary>The unit serialized for this level; the hash is taken over this text.</summary>
        public string BoneyardUnitConfiguration { get; set; }
        public int BoneyardChecksum { get; set; }
        public string BoneyardHashCode { get; set; }

        /// <summary>The hash as XML (the serialized configuration itself is not carried).</summary>
        public XElement ToXml()
        {
            return new XElement("BoneyardConfigHash",
                new XAttribute("BoneyardMatchLevel", BoneyardMatchLevel),
                new XAttribute("BoneyardMatchLevelDisplayName", BoneyardMatchLevelDisplayName ?? string.Empty),
                new XAttribute("BoneyardMatchIncludeMulls", BoneyardMatchIncludeMulls),
                new XAttribute("BoneyardMatchingLevelID", BoneyardMatchingLevelID),
                new XAttribute("BoneyardChecksum", BoneyardChecksum),
                new XAttribute("BoneyardHashCode", BoneyardHashCode ?? string.Empty));
        }
    }
}
