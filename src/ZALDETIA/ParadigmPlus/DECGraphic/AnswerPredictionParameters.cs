// Missing type of part 016 (the WPF configurator controls), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus.BusinessLogic;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.ParadigmPlus.DECGraphic
{
    /// <summary>What pricing each answer of a question needs ("what would the price be if ...").</summary>
    public class AnswerPredictionParameters
    {
        public CustomerPricingOutput CurrentAnswerPricing { get; set; }
        public QuestionInformation Question { get; set; }
        public DimensionList TipToTipDimensions { get; set; }
        public WindowGroupCloneSnapshot WindowGroupSnapShot { get; set; }
        public IAppDataAccess DataAccess { get; set; }
        public bool DoCustomerPricingDifferences { get; set; }
        public List<Guid> SelectedImageIDs { get; set; }
    }
}
