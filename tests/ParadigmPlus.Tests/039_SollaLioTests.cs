/*
 * Checks how FreightCharge reads the optional CustomFreightCharge.xml in an application folder.
 * Each test builds a fresh folder with AppPath, writes the file or leaves it out, builds a
 * clsApplicationObject on that folder and then a FreightCharge from it. It then inspects the
 * parsed CustomFreightCharges and NonStandardShippingZones lists. The file must be written before
 * FreightCharge is constructed, because the lists are checked straight after construction with no
 * further call.
 */
using System;
using System.IO;
using SollaLio;
using ZALDETIA.ApplicationObject;
using Xunit;

namespace ParadigmPlus.Tests
{
    public class SollaLioTests
    {
        /// <summary>
        /// Each call makes a new folder named with a GUID, so tests never share a database or a
        /// freight file; the folders are not removed afterwards.
        /// </summary>
        private static string AppPath()
        {
            string appPath = Path.Combine(Path.GetTempPath(), "sollalio-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(appPath);
            // the local database is made from the schema the program ships beside it
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(SollaLioTests).Assembly.Location), "LocalDatabase.sql"), Path.Combine(appPath, "LocalDatabase.sql"));
            return appPath;
        }

        [Fact]
        public void FreightChargesAndZonesComeFromTheCustomFile()
        {
            string appPath = AppPath();
            Guid zoneID = Guid.NewGuid();
            // One freight charge for a random zone GUID and two non-standard zones, the second
            // with no ZoneLocation, so both DisplayName forms are covered.
            File.WriteAllText(Path.Combine(appPath, "CustomFreightCharge.xml"),
                "<CustomFreightCharge><FreightCharges><FreightCharge><ShippingZoneID>" + zoneID + "</ShippingZoneID>" +
                "<ShippingName>North</ShippingName><Multiplier>1.5</Multiplier><MinFreightAmount>40</MinFreightAmount></FreightCharge></FreightCharges>" +
                "<NonStandardShippingZones><Zone><ZoneCode>Z1</ZoneCode><ZoneLocation>North</ZoneLocation></Zone><Zone><ZoneCode>Z2</ZoneCode></Zone></NonStandardShippingZones></CustomFreightCharge>");

            FreightCharge freight = new FreightCharge(new clsApplicationObject(appPath));

            Assert.Equal(zoneID, freight.CustomFreightCharges[0].ShippingZoneID);
            Assert.Equal(1.5, freight.CustomFreightCharges[0].Multiplier);
            Assert.Equal(40, freight.CustomFreightCharges[0].MinFreightAmount);
            // DisplayName joins code and location with a hyphen, so Z1 and North give Z1-North,
            // and it falls back to the bare code when the location is absent, as for Z2.
            Assert.Equal(new[] { "Z1-North", "Z2" }, freight.NonStandardShippingZones.ConvertAll(z => z.DisplayName));
        }

        [Fact]
        public void TheFilesDecimalPointIsReadAlikeUnderACommaLocale()
        {
            string appPath = AppPath();
            File.WriteAllText(Path.Combine(appPath, "CustomFreightCharge.xml"),
                "<CustomFreightCharge><FreightCharges><FreightCharge><Multiplier>1.5</Multiplier><MinFreightAmount>40.25</MinFreightAmount></FreightCharge></FreightCharges></CustomFreightCharge>");
            // The application object is built before the culture switch; only the FreightCharge
            // construction runs under de-DE.
            clsApplicationObject app = new clsApplicationObject(appPath);
            System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            try
            {
                // de-DE uses a comma as its decimal separator, so a culture-sensitive parse would
                // not yield 1.5 and 40.25; the assertions require the file's points to be read the
                // same way in any culture.
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                FreightCharge freight = new FreightCharge(app);

                Assert.Equal(1.5, freight.CustomFreightCharges[0].Multiplier);
                Assert.Equal(40.25, freight.CustomFreightCharges[0].MinFreightAmount);
            }
            finally
            {
                // Restores the thread's culture even when an assertion fails, so later tests on
                // the same thread do not run under de-DE.
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void WithoutTheFileThereAreNoCustomCharges()
        {
            // No CustomFreightCharge.xml is written, and both lists are expected to exist but be
            // empty rather than null.
            FreightCharge freight = new FreightCharge(new clsApplicationObject(AppPath()));

            Assert.Empty(freight.CustomFreightCharges);
            Assert.Empty(freight.NonStandardShippingZones);
        }
    }
}
