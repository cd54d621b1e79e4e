// Missing type of part 016 (the WPF configurator controls), written from its callers: fills the quick-code box of the
// product selection from the quick codes under the product tree nodes being answered, and shows the one under the pointer in the preview.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using ZALDETIA.ParadigmPlus.Data;
using ZALDETIA.ParadigmPlus.UI;

namespace ZALDETIA.ParadigmPlus.DECGraphic
{
    public class QuickCodeUILogic
    {
        private readonly ComboBox m_oQuickCodeBox;
        private readonly QuickCodePreview m_oPreview = new QuickCodePreview();

        /// <summary>The quick-code preview is shown (the box's drop-down opened); the host places it beside the box.</summary>
        public event Action<QuickCodePreview> QuickCodePreviewControlLoaded;

        public QuickCodeUILogic(ComboBox quickCodeBox)
        {
            m_oQuickCodeBox = quickCodeBox;
            m_oQuickCodeBox.DropDownOpened += (o, e) =>
            {
                m_oPreview.QuickCode = m_oQuickCodeBox.SelectedItem is ComboBoxItem oSelected ? (QuickCode)oSelected.Tag : null;
                QuickCodePreviewControlLoaded?.Invoke(m_oPreview);
            };
            m_oQuickCodeBox.DropDownClosed += (o, e) => m_oPreview.QuickCode = null;
        }

        /// <summary>Loads the quick codes of the brand found under the nodes; true when there is any.</summary>
        public bool LoadQuickCodes(TreeNodeList nodes, int brandID)
        {
            List<QuickCode> codes = new List<QuickCode>();
            foreach (TreeNode node in nodes)
            {
                if (node.Children == null)
                {
                    continue;
                }
                codes.AddRange(node.Children.OfType<QuickCodeInTree>().Select(q => q.QuickCode).Where(q => q.BrandID == brandID));
            }
            // one item a code (the first in tree order), carrying its quick code (read back by the configurator and
            // shown in the preview while the pointer is on it)
            m_oQuickCodeBox.Items.Clear();
            foreach (QuickCode code in codes.OrderBy(q => q.TreeOrder).GroupBy(q => q.Code).Select(g => g.First()))
            {
                ComboBoxItem oItem = new ComboBoxItem { Content = code.Code, Tag = code };
                oItem.MouseEnter += (o, e) => m_oPreview.QuickCode = code;
                m_oQuickCodeBox.Items.Add(oItem);
            }
            return codes.Count > 0;
        }
    }
}
