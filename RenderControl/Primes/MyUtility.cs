using System.Xml;

namespace ZALDETIA.Controls.RenderControl.Primes
{
    /// <summary>
    /// Xml reading helpers of the prime serialization.
    /// </summary>
    public class MyUtility
    {
        /// <summary>
        /// Returns the value of the attribute at Index of the node.
        /// </summary>
        public static string GetAttrValue(XmlNode Node, int Index)
        {
            return Node.Attributes[Index].Value;
        }
    }
}
