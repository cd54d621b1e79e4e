using System.Globalization;
using System.Threading;
using Xunit;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.Controls.LineItemControl;

namespace ParadigmPlus.Tests
{
    /// <summary>
    /// The line-item list's rules that run without WPF: a row's prices (LineItemPricing, which
    /// LineItemDisplayData shows) and reading typed prices. LineItemDisplayData itself holds WPF
    /// pictures, so it does not load under Mono.
    /// </summary>
    public class LineItemControlTests
    {
        public LineItemControlTests()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
        }

        private static clsLineItem Line(int number, float quantity, double customerPrice, double dealerPrice)
        {
            return new clsLineItem { Number = number, Quantity = quantity, CustomerPrice = customerPrice, DealerPrice = dealerPrice };
        }

        private static clsLineItemMaster Master(float quantity, params clsLineItem[] lines)
        {
            var lim = new clsLineItemMaster(1) { Quantity = quantity };
            foreach (clsLineItem li in lines)
                lim.AddLineItem(li);
            return lim;
        }

        private static LineItemPricing Prices(clsLineItemMaster lim, clsLineItem li)
        {
            var pricing = new LineItemPricing(li, lim, null);
            pricing.CalculatePrices();
            return pricing;
        }

        // Job: a row's prices. A line shows its own unit and extended prices; its master row shows
        // the sum of its lines, the unit price being one unit of the master.
        [Fact]
        public void LineAndMasterRowsShowTheirPrices()
        {
            var first = Line(1, 2, 100, 80);
            var second = Line(2, 2, 50, 40);
            var lim = Master(2, first, second);

            var line = Prices(lim, first);
            Assert.Equal(100, line.Calculated.CtrPrice);
            Assert.Equal(200, line.Calculated.CtrExtdPrice);
            Assert.Equal(160, line.Calculated.DlrExtdPrice);
            Assert.Equal(200.0.ToString("C"), line.Display.CtrExtdPrice);

            var master = Prices(lim, null);
            Assert.Equal(300, master.Calculated.CtrExtdPrice);
            Assert.Equal(150, master.Calculated.CtrPrice);
            Assert.Equal(120, master.Calculated.DlrPrice);
        }

        // Value-add sub lines and installation charges (deleted ones not counted) are kept apart
        // from the line's own price: the list's totals add them on.
        [Fact]
        public void ValueAddsAndInstallationChargesAreKeptApart()
        {
            var li = Line(1, 2, 50, 40);
            li.LineItems.Add(new clsLineItem { Quantity = 1, CustomerPrice = 10, ConfiguratorType = ConfiguratorTypes.ValueAdd });
            li.InstallationCharges.Add(new Charge { CustomerExtendedPrice = 5 });
            li.InstallationCharges.Add(new Charge { CustomerExtendedPrice = 7, Deleted = true });

            var pricing = Prices(Master(2, li), li);

            Assert.Equal(100, pricing.Calculated.CtrExtdPrice);
            Assert.Equal(20, pricing.Calculated.ValueAddCustomerExtendedPrice);
            Assert.Equal(5, pricing.Calculated.InstallChargesCustomerPrice);
        }

        // A special-order unit whose pricing is not set leaves its row and its master incomplete
        // (the list shows T.B.D. unless a customisation takes over); its priced sibling is complete.
        [Fact]
        public void UnpricedSpecialOrderUnitLeavesPricingIncomplete()
        {
            var priced = Line(1, 1, 100, 80);
            var unpriced = Line(2, 1, 0, 0);
            unpriced.SpecialOrderUnit = true;
            var lim = Master(1, priced, unpriced);

            Assert.False(Prices(lim, unpriced).LineItemPricingComplete);
            Assert.True(Prices(lim, priced).LineItemPricingComplete);
            Assert.False(Prices(lim, null).LineItemMasterPricingComplete);

            unpriced.SpecialUnitPricingSet = true;
            Assert.True(Prices(lim, null).LineItemMasterPricingComplete);
        }

        // A typed price is read as currency; text that is no number gives -1 (refused by the cell).
        [Theory]
        [InlineData("$1,234.50", 1234.5)]
        [InlineData("12", 12)]
        [InlineData("abc", -1)]
        public void TypedPricesAreReadAsCurrency(string text, double expected)
        {
            Assert.Equal(expected, MyUtilities.CurrencyToDouble(text));
        }
    }
}
