// Missing type of the configurator (part 011), written from its caller
// (WindowAndDoorConfigurator.GenerateBoneyardMatchingHashCode): the boneyard matching hash of a serialized unit.
using System.Security.Cryptography;
using System.Text;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>Hash codes of the configurator.</summary>
    public static class Hash
    {
        /// <summary>
        /// The MD5 of the UTF-8 text as upper-case hex, the same on every machine, so two
        /// configurations match only if their serialized text is the same.
        /// </summary>
        public static string CalculateBoneyardHashCode(string UnitConfiguration)
        {
            using (MD5 oMD5 = MD5.Create())
            {
                byte[] abHash = oMD5.ComputeHash(Encoding.UTF8.GetBytes(UnitConfiguration ?? string.Empty));
                var sb = new StringBuilder(abHash.Length * 2);
                foreach (byte b in abHash)
                    sb.Append(b.ToString("X2"));
                return sb.ToString();
            }
        }

        /// <summary>
        /// The hash of a line's unit configuration as the quote service compares it (the load-test
        /// wrapper, 031): the same text hash as the boneyard's, whatever the type and version.
        /// </summary>
        public static string CalculateQuoteHashAsText(string UnitConfiguration, QuoteHashCodeType HashCodeType, int HashCodeTypeVersion)
        {
            return CalculateBoneyardHashCode(UnitConfiguration);
        }
    }
}
