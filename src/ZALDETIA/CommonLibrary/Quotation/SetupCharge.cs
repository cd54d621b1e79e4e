using System;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// A quote-level charge (set-up, delivery, ...) priced like a line item: unit prices times
    /// Quantity, with its own tax rates, freight and labor. Dealer freight, handling and misc are
    /// amounts for the whole charge.
    /// </summary>
    public class SetupCharge : IPriceFields
    {
        public SetupCharge()
        {
            SetupChargeID = Guid.NewGuid();
            Name = string.Empty;
            Quantity = 1;
        }

        /// <summary>A charge taken from the catalogue charge: its name, description, product code, kind and prices.</summary>
        public SetupCharge(CustomSetupCharge Source) : this()
        {
            CustomSetupChargeID = Source.CustomSetupChargeID;
            Name = Source.Name ?? string.Empty;
            Description = Source.Description;
            ProductCode = Source.ProductCode;
            CustomSetupChargeType = Source.CustomSetupChargeType;
            ListPrice = Source.ListPrice;
            DealerPrice = Source.DealerPrice;
        }

        public Guid SetupChargeID { get; set; }
        public string Name { get; set; }
        public float Quantity { get; set; }

        public double CustomerPrice { get; set; }
        public double DealerPrice { get; set; }
        public double TwoStepPrice { get; set; }
        public double ListPrice { get; set; }

        public bool CustomerIsTaxable { get; set; }
        public double Tax1 { get; set; }
        public double Tax2 { get; set; }
        public double DealerTax1 { get; set; }
        public double DealerTax2 { get; set; }

        public double FreightPct { get; set; }
        public double FreightCharge { get; set; }
        public bool FreightTaxable { get; set; }
        public double LaborBucketPct { get; set; }
        public double LaborBucketAmt { get; set; }
        public bool LaborTaxable { get; set; }

        public double DealerFreight { get; set; }
        public double DealerHandling { get; set; }
        public double DealerMisc { get; set; }
    

        #region Used by the quote helpers (part 022)
        public string Description { get; set; }

        public string ProductCode { get; set; }

        public int BrandID { get; set; }

        /// <summary>A charge the user added (rules neither price nor remove it).</summary>
        public bool Custom { get; set; }

        /// <summary>The catalogue charge this one was taken from (0 when none).</summary>
        public int CustomSetupChargeID { get; set; }

        public CustomSetupChargeType CustomSetupChargeType { get; set; }

        public double MarkupAmt { get; set; }

        public double MarkupPct { get; set; }

        public double OriginalDealerPrice { get; set; }

        public bool OverrideDealerPrice { get; set; }

        public decimal TotalSurtaxAmt { get; set; }

        public TaxCalculationTypes DealerTaxable { get; set; }

        /// <summary>The lines the charge was summed from.</summary>
        public System.Collections.Generic.List<SetupChargeLineItem> LineItems { get; set; } = new System.Collections.Generic.List<SetupChargeLineItem>();

        /// <summary>Sets the first dealer tax; true when it changed.</summary>
        public bool SetDealerTax1(double Tax)
        {
            bool bChanged = DealerTax1 != Tax;
            DealerTax1 = Tax;
            return bChanged;
        }

        /// <summary>Sets the second dealer tax; true when it changed.</summary>
        public bool SetDealerTax2(double Tax)
        {
            bool bChanged = DealerTax2 != Tax;
            DealerTax2 = Tax;
            return bChanged;
        }

        /// <summary>Takes the dealer taxes from the tax code as the charge's taxable setting allows; true when they changed.</summary>
        public bool SetDealerPricingInfoFromTaxCode(ClientTaxCode TaxCode)
        {
            if (TaxCode == null)
                return false;
            bool bTax1 = DealerTaxable == TaxCalculationTypes.Tax1 || DealerTaxable == TaxCalculationTypes.BothTaxes;
            bool bTax2 = DealerTaxable == TaxCalculationTypes.Tax2 || DealerTaxable == TaxCalculationTypes.BothTaxes;
            bool bChanged = SetDealerTax1(bTax1 ? TaxCode.Tax1 : 0);
            bChanged |= SetDealerTax2(bTax2 ? TaxCode.Tax2 : 0);
            return bChanged;
        }

        /// <summary>Takes the customer taxes from the tax code when the charge is taxable; true when they changed.</summary>
        public bool SetCustomerPricingInfoFromTaxCode(ClientTaxCode TaxCode)
        {
            if (TaxCode == null)
                return false;
            double dTax1 = CustomerIsTaxable ? TaxCode.Tax1 : 0;
            double dTax2 = CustomerIsTaxable ? TaxCode.Tax2 : 0;
            bool bChanged = Tax1 != dTax1 || Tax2 != dTax2;
            Tax1 = dTax1;
            Tax2 = dTax2;
            return bChanged;
        }
        #endregion
    }
}
