// Missing type of the configurator (part 011), written from its caller
// (WindowAndDoorConfigurator.GenerateBoneyardMatchingHashCode): the hashes of a unit at every boneyard level.
using System.Collections.Generic;
using System.Xml.Linq;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>One BoneyardConfigHash per boneyard matching level.</summary>
    public class BoneyardConfigHashList : List<BoneyardConfigHash>
    {
        public string GetSerialization()
        {
            var oRoot = new XElement("BoneyardConfigHashList");
            foreach (BoneyardConfigHash oHash in this)
                oRoot.Add(oHash.ToXml());
            return oRoot.ToString();
        }
    }
}
