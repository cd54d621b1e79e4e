using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using ZALDETIA.User;

namespace ZALDETIA.BaseQuoteHeaderCustomControl
{
    /// <summary>
    /// The configured choices of one custom header combo box.
    /// </summary>
    public class ComboBoxOptionList : List<ComboBoxOption>
    {
        public ComboBoxOptionList() { }

        /// <summary>Reads the Option children of the node; none when the node is missing.</summary>
        public ComboBoxOptionList(XmlNode optionsNode)
        {
            if (optionsNode != null)
            {
                foreach (XmlNode node in optionsNode.SelectNodes("Option"))
                {
                    this.Add(new ComboBoxOption(node));
                }
            }
        }

        /// <summary>
        /// Fills the combo box with the choices the user may see, after a blank one when asked.
        /// </summary>
        public void PopulateComboBox(ComboBox comboBox, clsUser user, bool addBlankOption)
        {
            comboBox.Items.Clear();
            if (addBlankOption)
            {
                ComboBoxOption blank = new ComboBoxOption(null);
                blank.IsBlankOption = true;
                comboBox.Items.Add(blank);
            }
            foreach (ComboBoxOption option in this)
            {
                if (string.IsNullOrEmpty(option.Security) || (user != null && user.ValidateSecurity(option.Security)))
                {
                    comboBox.Items.Add(option);
                }
            }
        }

        /// <summary>
        /// Selects the choice of that name (any letter case); a configured choice the combo box
        /// does not hold yet is added first. An unknown name leaves the selection unchanged.
        /// </summary>
        public void SetComboBoxOption(ComboBox comboBox, string name)
        {
            foreach (object item in comboBox.Items)
            {
                ComboBoxOption option = item as ComboBoxOption;
                if (option != null && string.Equals(option.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    comboBox.SelectedItem = option;
                    return;
                }
            }
            ComboBoxOption configured = this.Find(o => string.Equals(o.Name, name, StringComparison.OrdinalIgnoreCase));
            if (configured != null)
            {
                comboBox.Items.Add(configured);
                comboBox.SelectedItem = configured;
            }
        }
    }
}
