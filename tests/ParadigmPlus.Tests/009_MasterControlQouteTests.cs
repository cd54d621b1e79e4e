using System;
using System.Windows.Forms;
using Xunit;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.Controls.LineItemControl;
using ZALDETIA.ParadigmPlus.BraberenQuoteControls;
using ZALDETIA.ParadigmPlus.WebCommon;
using ZALDETIA.RemoteDataAccessSQL;

namespace ParadigmPlus.Tests
{
    /// <summary>
    /// The quote screen (009): the PO grid that MasterControlQoute's line-item container makes and
    /// whose events the screen handles, and the name cache of the quote history. The screen's
    /// line-item list is WPF, which Mono does not run: that job is followed through the code.
    /// </summary>
    public class MasterControlQouteTests
    {
        /// <summary>The server's records as the SQL layer reads them, counting the reads.</summary>
        private class ServerRecords : RemoteDataAccessSQL
        {
            public int Reads;
            public override ShippingMethod GetShippingMethod(Guid ID) { Reads++; return new ShippingMethod { Name = "Truck" }; }
            public override ClientData GetClientData(Guid ClientID) { Reads++; return null; }
        }

        // Job: the quote history's names are read from the server once per ID and then cached
        // (an empty answer too); the server and web machines get fixed labels without a read.
        [Fact]
        public void QuoteHistoryNamesAreReadOnceAndCached()
        {
            var server = new ServerRecords();
            var cache = new QuoteHistoryLookupCache(server);
            Guid method = Guid.NewGuid(), client = Guid.NewGuid();

            Assert.Equal("Truck", cache.GetShippingMethodName(method));
            Assert.Equal("Truck", cache.GetShippingMethodName(method));
            Assert.Equal(string.Empty, cache.GetClientName(client));
            Assert.Equal(string.Empty, cache.GetClientName(client));
            Assert.Equal(2, server.Reads);

            Assert.Equal(ZALDETIA.CommonLibraryResources.Strings.ServerMachineName, cache.GetMachineName(Guid.Empty));
            Assert.Equal(ZALDETIA.CommonLibraryResources.Strings.WebBraberenMachineName, cache.GetMachineName(ZALDETIA.User.clsMachine.WEB_BRABEREN_MACHINE_ID));
            Assert.Equal(2, server.Reads);
        }

        private static clsQuotation QuoteWithTwoLines(out clsLineItemMaster first)
        {
            var quote = new clsQuotation();
            first = new clsLineItemMaster(1) { Quantity = 2 };
            first.AddLineItem(new clsLineItem { LineItemID = Guid.NewGuid(), Description = "Casement", Quantity = 1, ConfiguratorType = ConfiguratorTypes.Unit });
            var second = new clsLineItemMaster(2) { Quantity = 1 };
            second.AddLineItem(new clsLineItem { LineItemID = Guid.NewGuid(), Description = "Door", Quantity = 1 });
            quote.AddLineItemMaster(first);
            quote.AddLineItemMaster(second);
            return quote;
        }

        private static LineItemControlPO OpenPOGrid(clsQuotation quote, out LineItemMasterContainer container)
        {
            container = new LineItemMasterContainer();
            container.Initialize(new LineItemMasterContainerSettings { EnablePOFunctionality = true, POViewAllowed = true, QuoteViewAllowed = true, ShowPOViewImmediate = true, Quote = quote });
            container.LineItemControlPO.Initialize(false, new POLineItemStatusCodeList { new POLineItemStatusCode { ID = 1, Name = "Open" }, new POLineItemStatusCode { ID = 2, Name = "Shipped" } }, false, false, null, null, null);
            container.DisplayQuote();
            return container.LineItemControlPO;
        }

        // Job: the PO grid of the quote screen. A quantity typed in the grid reaches the screen's
        // POQtyChanged handler with the quote, the line master and both quantities.
        [Fact]
        public void POGridHandsQuantityEditsToTheQuoteScreen()
        {
            clsLineItemMaster first;
            clsQuotation quote = QuoteWithTwoLines(out first);
            LineItemMasterContainer container;
            LineItemControlPO po = OpenPOGrid(quote, out container);
            Assert.True(container.ShowPOView);
            Assert.Equal(2, po.Grid.Rows.Count);

            object[] seen = null;
            po.POQtyChanged += (q, lim, quoteQty, poQty, type) => seen = new object[] { q, lim, quoteQty, poQty, type };
            po.Grid.Rows[0].Cells[LineItemControlPO.ColPOQty].Value = "3";

            Assert.NotNull(seen);
            Assert.Same(quote, seen[0]);
            Assert.Same(first, seen[1]);
            Assert.Equal(2f, seen[2]);
            Assert.Equal(3f, seen[3]);
            Assert.Equal(ConfiguratorTypes.Unit, seen[4]);
        }

        // A quantity that is not a number is not handed on; the row shows the quote's values again.
        [Fact]
        public void POGridRollsBackAQuantityThatIsNotANumber()
        {
            clsLineItemMaster first;
            clsQuotation quote = QuoteWithTwoLines(out first);
            LineItemMasterContainer container;
            LineItemControlPO po = OpenPOGrid(quote, out container);
            bool raised = false;
            po.POQtyChanged += (q, lim, quoteQty, poQty, type) => raised = true;

            po.Grid.Rows[0].Cells[LineItemControlPO.ColQuoteQty].Value = "many";

            Assert.False(raised);
            Assert.Equal(2f.ToString(), po.Grid.Rows[0].Cells[LineItemControlPO.ColQuoteQty].Value);
        }

        // A new PO status asks the screen to bring the line up to date (OnUpdateLineItemMaster);
        // the reorder flag marks the quote changed (QuoteSetDirty, not heavy).
        [Fact]
        public void POGridStatusAndReorderEditsRaiseTheirEvents()
        {
            clsLineItemMaster first;
            clsQuotation quote = QuoteWithTwoLines(out first);
            LineItemMasterContainer container;
            LineItemControlPO po = OpenPOGrid(quote, out container);
            Guid updatedMaster = Guid.Empty, updatedLine = Guid.Empty;
            bool? heavy = null;
            int reorders = 0;
            po.OnUpdateLineItemMaster += (lim, li) => { updatedMaster = lim; updatedLine = li; };
            po.QuoteSetDirty += b => heavy = b;
            po.ReorderFlagChecked += (s, e) => reorders++;

            po.Grid.Rows[0].Cells[LineItemControlPO.ColStatus].Value = 2;
            po.Grid.Rows[0].Cells[LineItemControlPO.ColReorder].Value = true;

            Assert.Equal(first.LineItemMasterID, updatedMaster);
            Assert.Equal(first.LineItems[0].LineItemID, updatedLine);
            Assert.Equal(1, reorders);
            Assert.False(heavy);
        }

        // Without PO functions (or without a PO right) the container makes no PO grid and the
        // quote view shows: the screen then attaches no PO handlers.
        [Fact]
        public void NoPOGridWithoutPOFunctionsOrRights()
        {
            var container = new LineItemMasterContainer();
            container.Initialize(new LineItemMasterContainerSettings { EnablePOFunctionality = false, POViewAllowed = true, ShowPOViewImmediate = true });
            Assert.Null(container.LineItemControlPO);
            Assert.True(container.QuoteView);

            container.Initialize(new LineItemMasterContainerSettings { EnablePOFunctionality = true, QuoteViewAllowed = true });
            Assert.Null(container.LineItemControlPO);
        }
    }
}
