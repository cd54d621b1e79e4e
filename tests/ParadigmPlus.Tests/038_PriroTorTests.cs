using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using Xunit;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;
using ZALDETIA.UpdatePK;

namespace ParadigmPlus.Tests
{
    /// <summary>
    /// 038's delayed-release wizard is WPF (followed through the code): what it rests on that runs without WPF,
    /// the service-order child quote and the update of its lines' PK (UpdateLineItemsLogic).
    /// </summary>
    public class PriroTorTests
    {
        /// <summary>An installed configurator: it names each line after the catalogue version it was asked for.</summary>
        public class VersionConfigurator : IConfigurator
        {
            public bool ApplyGlobalChangesSeries(ref string Params)
            {
                GlobalChangesSeriesParameters parameters = new GlobalChangesSeriesParameters(Params);
                parameters.LIM.LineItems[0].Description = parameters.UseLatestPK ? "latest PK" : "own PK";
                Params = parameters.GetSerialization();
                return true;
            }
        }

        private static clsLineItemMaster Line(Guid configuratorID, ConfiguratorTypes type)
        {
            clsLineItemMaster lim = new clsLineItemMaster(1) { ConfiguratorID = configuratorID };
            lim.LineItems.Add(new clsLineItem { Description = "casement", ConfiguratorType = type, Quantity = 2 });
            return lim;
        }

        /// <summary>The program folder with VersionConfigurator installed in its local database.</summary>
        private static clsApplicationObject AppObjectWithConfigurator(Guid configuratorID)
        {
            clsApplicationObject appObject = FormTesting.AppObject();
            File.Copy(typeof(PriroTorTests).Assembly.Location, Path.Combine(appObject.AppPath, "ParadigmPlus.Tests.dll"));
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + appObject.AppConfig.LocalBrabeRenDatabase))
            using (SQLiteCommand cmd = new SQLiteCommand("INSERT INTO Configurators VALUES (@id, 'Windows', 1, 'ParadigmPlus.Tests', @class)", conn))
            {
                conn.Open();
                cmd.Parameters.AddWithValue("@id", configuratorID.ToString());
                cmd.Parameters.AddWithValue("@class", typeof(VersionConfigurator).FullName);
                cmd.ExecuteNonQuery();
            }
            return appObject;
        }

        private static UpdateLineItemsLogic Update(clsApplicationObject appObject, clsQuotation quote, bool useLatestPK, params Guid[] lineItemMasterIDs)
        {
            AProgrammingPoints points = ProgrammingPointsHelper.CreateProgrammingPoints(appObject.AppConfig, appObject.AppPath);
            var logic = new UpdateLineItemsLogic(quote, appObject, appObject.DataAccess, points, false, false, false,
                useLatestPK, !useLatestPK, false, new List<Guid>(lineItemMasterIDs));
            logic.ProcessLineItems(true, false, false, System.Globalization.CultureInfo.InvariantCulture.LCID, false, false);
            return logic;
        }

        [Fact]
        public void ServiceOrderChildQuoteTracesItsLinesBackToTheParentsLines()
        {
            clsQuotation parent = new clsQuotation { QuoteNumber = "Q-17", Status = QuoteStatus.Ordered };
            clsLineItemMaster lim = Line(Guid.Empty, ConfiguratorTypes.VP);
            clsLineItem li = lim.LineItems[0];
            li.SpecialOrderUnit = true;
            li.SpecialOrderApproval = true;
            parent.LineItemMasters.Add(lim);

            clsQuotation child = parent.CreateChildQuote(ChildQuoteTypes.ServiceOrder, false);
            child.SetSpecialHeaderData("PONumber", "LO");

            Assert.NotEqual(parent.QuotationID, child.QuotationID);
            Assert.Equal(ChildQuoteTypes.ServiceOrder, child.ChildType);
            Assert.Equal(string.Empty, child.QuoteNumber);
            Assert.Equal(QuoteStatus.Quote, child.Status);
            clsLineItem childLine = child.LineItemMasters[0].LineItems[0];
            Assert.Equal(lim.LineItemMasterID, child.LineItemMasters[0].SourceLineItemMaster);
            Assert.Equal(li.LineItemID, childLine.SourceLineItem);
            Assert.NotEqual(li.LineItemID, childLine.LineItemID);
            // the released special order unit needs approval again; the parent keeps its own
            Assert.False(childLine.SpecialOrderApproval);
            Assert.True(li.SpecialOrderApproval);
            Assert.Equal(string.Empty, parent.GetSpecialHeaderData("PONumber"));
        }

        [Fact]
        public void LinesAreUpdatedWithTheLatestOrTheirOwnPKThroughTheInstalledConfigurator()
        {
            Guid configuratorID = Guid.NewGuid();
            clsApplicationObject appObject = AppObjectWithConfigurator(configuratorID);
            clsQuotation quote = new clsQuotation();
            clsLineItemMaster lim = Line(configuratorID, ConfiguratorTypes.VP);
            quote.LineItemMasters.Add(lim);

            Assert.True(Update(appObject, quote, false, lim.LineItemMasterID).Success);
            Assert.Equal("own PK", quote.GetLineItemMaster(lim.LineItemMasterID).LineItems[0].Description);

            Assert.True(Update(appObject, quote, true, lim.LineItemMasterID).Success);
            Assert.Equal("latest PK", quote.GetLineItemMaster(lim.LineItemMasterID).LineItems[0].Description);
        }

        [Fact]
        public void ALineWhoseConfiguratorIsNotInstalledFailsTheUpdateWhileServiceLinesNeedNone()
        {
            clsApplicationObject appObject = FormTesting.AppObject();
            clsQuotation quote = new clsQuotation();
            clsLineItemMaster service = Line(Guid.NewGuid(), ConfiguratorTypes.OtherCharge);
            clsLineItemMaster product = Line(Guid.NewGuid(), ConfiguratorTypes.VP);
            quote.LineItemMasters.Add(service);
            quote.LineItemMasters.Add(product);

            Assert.True(Update(appObject, quote, true, service.LineItemMasterID, Guid.NewGuid()).Success);
            Assert.False(Update(appObject, quote, true, service.LineItemMasterID, product.LineItemMasterID).Success);
            Assert.False(Update(appObject, quote, false, product.LineItemMasterID).Success);
            Assert.Equal("casement", quote.GetLineItemMaster(product.LineItemMasterID).LineItems[0].Description);
        }
    }
}
