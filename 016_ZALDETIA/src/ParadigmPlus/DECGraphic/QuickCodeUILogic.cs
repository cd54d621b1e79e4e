// Missing type of part 016 (the WPF configurator controls), written from its callers: fills the quick-code box of the
// product selection from the quick codes under the product tree nodes being answered.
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
            m_oQuickCodeBox.DropDownOpened += (o, e) => QuickCodePreviewControlLoaded?.Invoke(m_oPreview);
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
            m_oQuickCodeBox.ItemsSource = codes.OrderBy(q => q.TreeOrder).Select(q => q.Code).Distinct().ToList();
            return codes.Count > 0;
        }
    }
}
