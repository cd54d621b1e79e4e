using System;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// The assessment (site survey) data of a line item master: the configurator the assessment
    /// was taken with and the unit configuration it holds.
    /// </summary>
    public class TouchQuote
    {
        public Guid AssessmentConfiguratorID { get; set; }
        public string AssessmentUnitConfiguration { get; set; }
        /// <summary>The brand the assessment was taken in.</summary>
        public int AssessmentBrandID { get; set; }
        /// <summary>The product (item) the assessment chose; 0 when none.</summary>
        public int ProductId { get; set; }

        #region Used by the line-item list (026)
        public TabletQuoteType QuoteType { get; set; }
        public TabletInformation TabletInformation { get; set; }
        /// <summary>The PK version the assessment was taken with.</summary>
        public int AssessmentProductKnowledgeVer { get; set; }
        #endregion

        public bool HasAssessmentUnitConfiguration()
        {
            return !string.IsNullOrEmpty(AssessmentUnitConfiguration);
        }
    }
}
