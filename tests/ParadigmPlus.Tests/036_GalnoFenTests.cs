using System;
using System.Collections;
using System.IO;
using ZALDETIA.ApplicationObject;
using ZALDETIA.BaseQuoteHeaderCustomControl;
using ZALDETIA.CommonLibrary;
using Xunit;

namespace ParadigmPlus.Tests
{
    public class GalnoFenTests
    {
        /// <summary>A program folder whose settings carry the custom quote header configuration.</summary>
        private static clsApplicationObject AppObject(string fields)
        {
            string appPath = Path.Combine(Path.GetTempPath(), "galnofen-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(appPath);
            // the local database is made from the schema the program ships beside it
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(GalnoFenTests).Assembly.Location), "LocalDatabase.sql"), Path.Combine(appPath, "LocalDatabase.sql"));
            File.WriteAllText(Path.Combine(appPath, clsApplicationObject.SETTINGS_FILE_NAME),
                "<configuration><appSettings /><CustomConfiguration><CustomQuoteHeader><Fields>" + fields + "</Fields>" +
                "<LockoutOptions><Option Name=\"Full\" /><Option Name=\"Partial\" /></LockoutOptions></CustomQuoteHeader></CustomConfiguration></configuration>");
            return new clsApplicationObject(appPath);
        }

        [Fact]
        public void HeaderXmlHoldsEveryCustomField()
        {
            GalnoFenControl control = new GalnoFenControl();
            control.appObject = AppObject(string.Empty);

            Assert.Equal("<CustomQuoteHeader><TaxExemptNumber></TaxExemptNumber><RequestedDateType></RequestedDateType><TradeDay>0</TradeDay>" +
                "<LockoutStatus></LockoutStatus><ServiceCommunity></ServiceCommunity><ShipToJobsite></ShipToJobsite>" +
                "<NonStandardShippingZone></NonStandardShippingZone><NonStandardFreightCharge></NonStandardFreightCharge></CustomQuoteHeader>", control.QuoteHeaderXML);
        }

        [Fact]
        public void AnEmptyRequiredFieldStopsTheSaveWithItsName()
        {
            GalnoFenControl control = new GalnoFenControl();
            control.appObject = AppObject("<LockoutStatus Name=\"Lockout:\" RequiredOnSave=\"true\" /><TradeDay RequiredOnSave=\"true\" Visible=\"false\" />");

            Assert.False(control.ValidateSave(new ArrayList()));
            QuoteHeaderError error = Assert.Single(control.Errors);
            Assert.Equal("Lockout is required.", error.ErrorMessage);
            Assert.Equal(ErrorTypes.Error, error.ErrorType);
        }
    }
}
