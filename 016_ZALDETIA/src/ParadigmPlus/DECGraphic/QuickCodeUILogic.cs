// Missing type of part 016 (the WPF configurator controls), written from its callers: fills the quick-code box of the
// product selection from the quick codes under the product tree nodes being answered.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.ParadigmPlus.DECGraphic
{
    public class QuickCodeUILogic
    {
        private readonly ComboBox m_oQuickCodeBox;

        public QuickCodeUILogic(ComboBox quickCodeBox)
        {
            m_oQuickCodeBox = quickCodeBox;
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
