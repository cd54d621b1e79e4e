using System;
using System.IO;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.HelperClasses;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;
using Xunit;

namespace ParadigmPlus.Tests
{
    public class HelperClassesTests
    {
        private static clsApplicationObject AppObject()
        {
            string folder = Path.Combine(Path.GetTempPath(), "hc_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            DirectoryInfo dir = new DirectoryInfo(Path.GetDirectoryName(typeof(HelperClassesTests).Assembly.Location));
            while (!File.Exists(Path.Combine(dir.FullName, "008_ZALDETIAParadigmPlusClientApplic", "LocalDatabase.sql")))
                dir = dir.Parent;
            File.Copy(Path.Combine(dir.FullName, "008_ZALDETIAParadigmPlusClientApplic", "LocalDatabase.sql"), Path.Combine(folder, "LocalDatabase.sql"));
            return new clsApplicationObject(folder);
        }

        private static clsQuotation Quote(double listPrice)
        {
            clsQuotation quote = new clsQuotation { Status = QuoteStatus.Entered, MarkupType = MarkupTypes.Percentage, MarginPctPreference = 0.25f };
            clsLineItemMaster lim = new clsLineItemMaster(1) { BrandID = 7, NumberForDisplay = 1 };
            lim.LineItems.Add(new clsLineItem { Description = "casement", Quantity = 2, ListPrice = listPrice, ConfiguratorType = ConfiguratorTypes.Unit, CustomerIsTaxable = true });
            quote.LineItemMasters.Add(lim);
            return quote;
        }

        [Fact]
        public void PricingUpdateDiscountsDealerPriceAndMarksUpCustomerPrice()
        {
            clsApplicationObject appObject = AppObject();
            clsQuotation quote = Quote(200);
            AProgrammingPoints points = ProgrammingPointsHelper.CreateProgrammingPoints(appObject.AppConfig, appObject.AppPath);

            Assert.True(PricingHelper.UpdatePricing(quote, 20, appObject, points));

            clsLineItem line = quote.LineItemMasters[0].LineItems[0];
            Assert.Equal(160, line.DealerPrice);
            PricingHelper.UpdateMargin(quote, appObject, points);
            Assert.True(line.MarginPreferencesSet);
            Assert.Equal(200, line.CustomerPrice);
        }

        [Fact]
        public void SetupChargeTakesTheDiscountAndItsMarginOverTheDealerPrice()
        {
            clsApplicationObject appObject = AppObject();
            clsQuotation quote = Quote(100);
            quote.MarkupType = MarkupTypes.Division;
            SetupCharge sc = new SetupCharge { Quantity = 1, ListPrice = 100, MarkupPct = 0.5 };

            SetupChargesHelper.RunPricingMarginUpdates(sc, quote, appObject, 10);

            Assert.Equal(90, sc.DealerPrice);
            Assert.Equal(180, sc.CustomerPrice);
        }

        [Fact]
        public void NewTaxCodeSetsTheDealerTaxesOfEveryLine()
        {
            clsApplicationObject appObject = AppObject();
            clsQuotation quote = Quote(100);
            ClientTaxCode code = new ClientTaxCode { ID = 3, Name = "County", Tax1 = 0.05, Tax2 = 0.02 };

            Assert.True(PricingHelper.UpdateTaxesFromTaxCode(quote, code, code.Tax1, code.Tax2, appObject.AppConfig, false));

            clsLineItem line = quote.LineItemMasters[0].LineItems[0];
            Assert.Equal(3, quote.ClientTaxCodeID);
            Assert.Equal(0.05, line.DealerTax1);
            Assert.Equal(0.02, line.DealerTax2);
            Assert.False(PricingHelper.UpdateTaxesFromTaxCode(quote, code, code.Tax1, code.Tax2, appObject.AppConfig, false));
        }

        [Fact]
        public void QuoteWithALineOnAMissingPKCannotBeCopied()
        {
            clsApplicationObject appObject = AppObject();
            clsQuotation quote = Quote(100);
            quote.LineItemMasters[0].ConfiguratorID = Guid.NewGuid();
            quote.LineItemMasters[0].MissingPK = true;

            Assert.NotNull(CopyQuoteHelper.QuoteCanBeCopiedReactive(quote, appObject, false));
        }

        [Fact]
        public void TieredPromotionIsSpreadOverTheBrandsLinesByDealerShare()
        {
            clsQuotation quote = Quote(100);
            quote.LineItemMasters[0].LineItems[0].DealerPrice = 75;
            clsLineItemMaster other = new clsLineItemMaster(2) { BrandID = 7 };
            other.LineItems.Add(new clsLineItem { Quantity = 1, DealerPrice = 150 });
            quote.LineItemMasters.Add(other);
            CustomerPriceItem promotion = new CustomerPriceItem { CustomerPrice = 600 };

            CustomerPriceItemDictionary items = promotion.BuildCustomerPriceItemsForLines(7, new BrandTotal { BrandID = 7, DealerTotal = 300 }, quote.LineItemMasters);

            Assert.Equal(150, items[quote.LineItemMasters[0].LineItemMasterID].CustomerPrice);
            Assert.Equal(300, items[other.LineItemMasterID].CustomerPrice);
        }
    }
}
