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
    }
}
