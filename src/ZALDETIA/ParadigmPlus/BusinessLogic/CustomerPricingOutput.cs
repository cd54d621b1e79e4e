/*
 * Holds the result of a customer pricing run: the total price and savings, whether the pricing is
 * valid or a to-be-determined price, an error message, applied and tiered promotions, price
 * modifications, and a tree of named text nodes. The class only stores values that other code
 * assigns. Until they are assigned, Promotions, PriceMods and CustomerPriceModsPerLine stay null,
 * while TieredPromotions and Nodes start as empty lists.
 */
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.NameValue;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    public class CustomerPricingOutput
    {
        /// <summary>
        /// DateTime.MaxValue is the default, so an output with no promotion end date compares as
        /// later than any real date.
        /// </summary>
        private DateTime m_dtPromotionEndDate = DateTime.MaxValue;
        public DateTime PromotionEndDate
        {
            get
            {
                return m_dtPromotionEndDate;
            }
            set
            {
                m_dtPromotionEndDate = value;
            }
        }
        private CommonLibrary.Quotation.AppliedCustomerPromotionList m_oPromotions;
        public CommonLibrary.Quotation.AppliedCustomerPromotionList Promotions
        {
            get
            {
                return m_oPromotions;
            }
            set
            {
                m_oPromotions = value;
            }
        }
        /// <summary>
        /// Starts as an empty list, so callers can add tiered items without a null check unless the
        /// setter replaces it with null.
        /// </summary>
        private CustomerPriceItemList m_oTieredPromotions = new CustomerPriceItemList();
        public CustomerPriceItemList TieredPromotions
        {
            get { return m_oTieredPromotions; }
            set { m_oTieredPromotions = value; }
        }

        public double TotalSavings { get; set; } 

        List<MainTreeNode> _nodes = new List<MainTreeNode>();
        /// <summary>
        /// There is no setter, so this one list lives for the whole lifetime of the object, and
        /// callers build the tree by adding to it.
        /// </summary>
        public List<MainTreeNode> Nodes
        {
            get { return _nodes; }
        }

        private double _totalPrice = 0.0;
        public double TotalPrice
        {
            get { return _totalPrice; }
            set { _totalPrice = value; }
        }

        /// <summary>
        /// Starts true, so pricing counts as valid unless code explicitly sets it to false.
        /// </summary>
        private bool _pricingValid = true;
        public bool PricingValid
        {
            get { return _pricingValid; }
            set { _pricingValid = value; }
        }

        private bool m_bIsTBDPrice = false;
        public bool IsTBDPrice
        {
            get { return m_bIsTBDPrice; }
            set { m_bIsTBDPrice = value; }

        }

        private string _errorMessage = null;
        public string ErrorMessage
        {
            get { return _errorMessage; }
            set { _errorMessage = value; }
        }

        /// <summary>
        /// There is no initializer, so this stays null until assigned.
        /// </summary>
        public Dictionary<clsNameValueVisible, clsNameValueVisible> PriceMods { get; set; }

        /// <summary>
        /// Also null until assigned; each entry groups one line number's price modifications.
        /// </summary>
        public List<PriceModsPerLine> CustomerPriceModsPerLine { get; set; }

        #region Contructor
        public CustomerPricingOutput()
        {
        }
        #endregion Contructor
    }

    public class Node{
        public string Text { get; set; }
    }
    public class MainTreeNode : Node
    {
        public List<MainTreeNode> Nodes { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Creates the child list at once, so nested nodes can be added directly to Nodes.
        /// </summary>
        public MainTreeNode(string text,string name)
        {
            this.Text = text;
            this.Name = name;
            Nodes = new List<MainTreeNode>();
        }
    }
    /// <summary>
    /// PriceModsPerLine used to store custompricemods per line
    /// </summary>
    public class PriceModsPerLine
    {
        public string LineNumber { get; set; }
        public clsNameValueVisibleList CustomerPriceMods { get; set; }
        /// <summary>
        /// The modification list starts empty, so a line with no modifications has an empty list
        /// rather than null.
        /// </summary>
        public PriceModsPerLine(string lineNumber)
        {
            LineNumber = lineNumber;
            CustomerPriceMods = new clsNameValueVisibleList();
        }
    }
}
