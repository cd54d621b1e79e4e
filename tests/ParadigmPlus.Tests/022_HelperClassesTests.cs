using System;
using System.Data.SQLite;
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

        /// <summary>Runs SQL (values as @p0, @p1 ...) on the application's local database.</summary>
        private static void Sql(clsApplicationObject appObject, string sql, params object[] values)
        {
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + appObject.AppConfig.LocalBrabeRenDatabase))
            using (SQLiteCommand cmd = new SQLiteCommand(sql, conn))
            {
                conn.Open();
                for (int i = 0; i < values.Length; i++)
                    cmd.Parameters.AddWithValue("@p" + i, values[i]);
                cmd.ExecuteNonQuery();
            }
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
        public void PriceBookChangeRepricesWithTheClientsDiscountForTheBook()
        {
            clsApplicationObject appObject = AppObject();
            Guid client = Guid.NewGuid();
            Sql(appObject, "INSERT INTO ClientDiscounts VALUES (@p0, 4, 'Book 4', 10, '2020-01-01'), (@p0, 4, 'Book 4', 25, '2024-01-01'), (@p0, 5, 'Book 5', 40, '2024-01-01')", client.ToString());
            clsQuotation quote = Quote(100);
            quote.ClientID = client;
            AProgrammingPoints points = ProgrammingPointsHelper.CreateProgrammingPoints(appObject.AppConfig, appObject.AppPath);

            PricingHelper.UpdatePriceBookForQuote(quote, appObject, points, 4, client);

            Assert.Equal(4, quote.PriceBook);
            Assert.Equal(75, quote.LineItemMasters[0].LineItems[0].DealerPrice);
        }

        [Fact]
        public void ShipDateSkipsTheScreensOfAClientThatReleasesThem()
        {
            clsApplicationObject appObject = AppObject();
            Guid client = Guid.NewGuid();
            Sql(appObject, "INSERT INTO Clients (ClientID, Name, ReleaseScreensOption) VALUES (@p0, 'Dealer', 1)", client.ToString());
            clsQuotation quote = Quote(100);
            quote.ClientID = client;
            clsLineItem unit = quote.LineItemMasters[0].LineItems[0];
            clsLineItem screen = new clsLineItem { IsScreen = true };
            unit.LineItems.Add(screen);
            DateTime date = new DateTime(2026, 3, 2);

            LineItemHelper.SetLineItemShipDate(quote, quote.LineItemMasters[0], appObject, date);

            Assert.Equal(date, unit.ShipDate);
            Assert.NotEqual(date, screen.ShipDate);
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
