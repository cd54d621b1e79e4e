using System.Xml;

namespace ZALDETIA.BaseQuoteHeaderCustomControl
{
    /// <summary>
    /// One choice of a configured combo box (an Option node: Name attribute or text, and an
    /// optional Security attribute a user must hold to be offered it).
    /// </summary>
    public class ComboBoxOption
    {
        public ComboBoxOption(XmlNode optionNode)
        {
            Name = string.Empty;
            Security = string.Empty;
            if (optionNode != null)
            {
                XmlAttribute name = optionNode.Attributes == null ? null : optionNode.Attributes["Name"];
                Name = name != null ? name.Value : optionNode.InnerText;
                XmlAttribute security = optionNode.Attributes == null ? null : optionNode.Attributes["Security"];
                if (security != null)
                {
                    Security = security.Value;
                }
            }
        }

        public string Name { get; set; }
        public string Security { get; set; }
        public bool IsBlankOption { get; set; }

        /// <summary>The text the combo box shows and the header XML stores.</summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
