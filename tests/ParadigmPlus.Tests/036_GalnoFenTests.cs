using System;
using System.Collections;
using System.IO;
using System.Linq;
using ZALDETIA.ApplicationObject;
using ZALDETIA.BaseQuoteHeaderCustomControl;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using Xunit;

namespace ParadigmPlus.Tests
{
    public class GalnoFenTests
    {
        /// <summary>A program folder whose settings carry the custom quote header configuration.</summary>
        private static clsApplicationObject AppObject(string fields, string settings = "")
        {
            // Each application object gets its own folder and local database.
            string appPath = Path.Combine(Path.GetTempPath(), "galnofen-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(appPath);
            // the local database is made from the schema the program ships beside it
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(GalnoFenTests).Assembly.Location), "LocalDatabase.sql"), Path.Combine(appPath, "LocalDatabase.sql"));
            // The given fields go inside the Fields element, next to fixed lockout and
            // ship-to-jobsite options.
            File.WriteAllText(Path.Combine(appPath, clsApplicationObject.SETTINGS_FILE_NAME),
                "<configuration><appSettings>" + settings + "</appSettings><CustomConfiguration><CustomQuoteHeader><Fields>" + fields + "</Fields>" +
                "<LockoutOptions><Option Name=\"Full\" /><Option Name=\"Partial\" /></LockoutOptions>" +
                "<ShipToJobsiteOptions><Option Name=\"No\" /><Option Name=\"Yes\" /></ShipToJobsiteOptions></CustomQuoteHeader></CustomConfiguration></configuration>");
            return new clsApplicationObject(appPath);
        }

        [Fact]
        public void TheQuoteTabCreatesTheHeaderControlTheSettingsName()
        {
            clsApplicationObject app = AppObject(string.Empty,
                "<add key=\"QuoteHeaderCustomControl\" value=\"" + typeof(GalnoFenControl).Assembly.Location + "|ZALDETIA.BaseQuoteHeaderCustomControl.GalnoFenControl\" />");
            clsQuotation quote = new clsQuotation { QuotationID = Guid.NewGuid(), QuotationName = "Kitchen" };
            var quotes = new ZALDETIA.ParadigmPlus.ClientApplication.UserControls.QuoteControl();

            quotes.AddQuoteTab(quote, app, false, string.Empty, true, null);

            GalnoFenControl control = (GalnoFenControl)quotes.Controls.Find("GalnoFenControl", true).Single();
            // The control reports the control that contains it as its parent quote header.
            Assert.Same(control.Parent, control.ParentQuoteHeader);
            Assert.StartsWith("<CustomQuoteHeader>", control.QuoteHeaderXML);
        }

        [Fact]
        public void HeaderXmlHoldsEveryCustomField()
        {
            GalnoFenControl control = new GalnoFenControl();
            control.appObject = AppObject(string.Empty);

            // With no fields configured, every custom field is still written. TradeDay holds 0,
            // and the others are empty.
            Assert.Equal("<CustomQuoteHeader><TaxExemptNumber></TaxExemptNumber><RequestedDateType></RequestedDateType><TradeDay>0</TradeDay>" +
                "<LockoutStatus></LockoutStatus><ServiceCommunity></ServiceCommunity><ShipToJobsite></ShipToJobsite>" +
                "<NonStandardShippingZone></NonStandardShippingZone><NonStandardFreightCharge></NonStandardFreightCharge></CustomQuoteHeader>", control.QuoteHeaderXML);
        }

        /// <summary>
        /// Empty custom XML and the Quote status are all UpdateQuoteHeader receives.
        /// </summary>
        private class HeaderParams : IBaseQuoteHeaderCustomControlParams
        {
            public string CustomXML { get { return string.Empty; } }
            public QuoteStatus QuoteStatus { get { return QuoteStatus.Quote; } }
        }

        [Fact]
        public void ShipToJobsiteAddsTheClientFreightCharge()
        {
            GalnoFenControl control = new GalnoFenControl();
            clsApplicationObject app = AppObject(string.Empty);
            control.appObject = app;
            Guid clientID = Guid.NewGuid();
            using (System.Data.SQLite.SQLiteConnection connection = new System.Data.SQLite.SQLiteConnection("Data Source=" + app.LocalDataAccess.DatabaseFile))
            {
                connection.Open();
                System.Data.SQLite.SQLiteCommand command = new System.Data.SQLite.SQLiteCommand(
                    "INSERT INTO ClientExtraFields (ClientID, FieldNumber, Value) VALUES (@c, 13, 'Yes'), (@c, 11, '45');" +
                    "INSERT INTO CustomSetupCharges (Name, ChargeType, Active, ListPrice, DealerPrice) VALUES ('Freight Charge', 1, 1, 10, 10), ('Freight Charge', 1, 0, 99, 99);", connection);
                command.Parameters.AddWithValue("@c", clientID.ToString());
                command.ExecuteNonQuery();
            }
            // The quote starts with ten empty extra fields.
            clsQuotation quote = new clsQuotation { ClientID = clientID, QuoteHeader = new clsQuoteHeader(), ExtraFields = new ArrayList(ArrayList.Repeat(string.Empty, 10)) };
            control.Quote = quote;

            control.UpdateQuoteHeader(new HeaderParams());

            SetupCharge freight = Assert.Single(quote.SetupCharges);
            Assert.Equal("Freight Charge", freight.Name);
            Assert.Equal(45, freight.CustomerPrice);
            Assert.Equal(45, freight.ListPrice);
            Assert.True(freight.Custom);
        }

        [Fact]
        public void AnEmptyRequiredFieldStopsTheSaveWithItsName()
        {
            GalnoFenControl control = new GalnoFenControl();
            // TradeDay is required but not visible, so only Lockout is reported. Its trailing
            // colon is dropped from the message.
            control.appObject = AppObject("<LockoutStatus Name=\"Lockout:\" RequiredOnSave=\"true\" /><TradeDay RequiredOnSave=\"true\" Visible=\"false\" />");

            Assert.False(control.ValidateSave(new ArrayList()));
            QuoteHeaderError error = Assert.Single(control.Errors);
            Assert.Equal("Lockout is required.", error.ErrorMessage);
            Assert.Equal(ErrorTypes.Error, error.ErrorType);
        }
    }
}
