/*
 * Tests drive the VALDENOR configuration loader and the VALDENORShared helpers against small
 * inline XML documents, a temporary local database and a local HTTP server.
 * VALDENORCustomConfiguration keeps what it loads in static members, so each test that relies on
 * settings loads its own Custom XML before asserting. The quote header tests write values with the
 * Update methods and then check them back through the Get methods. The lead-time test starts a
 * listener thread that must answer a token request and then a data request, in that order, for
 * CalculateLeadTime to return.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using AlviLin;
using ZALDETIA.CommonLibrary.NameValue;
using ZALDETIA.CommonLibrary.Quotation;
using Xunit;

namespace ParadigmPlus.Tests
{
    public class AlviLinTests
    {
        /// <summary>
        /// Parses the literal and returns its root element, the form LoadConfiguration takes;
        /// malformed text makes LoadXml throw rather than return null.
        /// </summary>
        private static XmlElement Xml(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            return doc.DocumentElement;
        }

        [Fact]
        public void CustomConfigurationReadsServiceTypesAndSettings()
        {
            // ServiceTypeSettings is a shared static list, so it is emptied first so that entries
            // left by other tests cannot change the count checked below.
            VALDENORCustomConfiguration.ServiceTypeSettings.Clear();
            // The input holds a negative QuoteExpiration, blank and non-numeric brand entries, no
            // SKUButtonLabel, and service types out of ID order, so each assertion covers a
            // parsing edge case.
            VALDENORCustomConfiguration.LoadConfiguration(Xml(
                "<Custom><PartProductionLeadTime>12</PartProductionLeadTime><QuoteExpiration>-3</QuoteExpiration>" +
                "<BrandsDisableOrderIncrement>4,,x,7</BrandsDisableOrderIncrement>" +
                "<ServiceTypes><Type><ID>2</ID><Name>Lockout</Name><Code>LK</Code><IsLockout>true</IsLockout><IsActive>true</IsActive></Type>" +
                "<Type><ID>1</ID><Name>Field Install</Name><Code>FI</Code><SetupCharge>Install</SetupCharge></Type></ServiceTypes>" +
                "<NoteWarningMessages><CommentTab3><CommentTab3Message>Check</CommentTab3Message><CommentTab3MessageType>line</CommentTab3MessageType>" +
                "<CommentTab3MessageViewSecurity></CommentTab3MessageViewSecurity></CommentTab3></NoteWarningMessages></Custom>"));

            Assert.Equal(12, VALDENORCustomConfiguration.PartProductionLeadTime);
            // A negative expiration of -3 is expected to come back as null, not as a number.
            Assert.Null(VALDENORCustomConfiguration.QuoteExpiration);
            // From "4,,x,7" only 4 and 7 survive; the empty entry and "x" are expected to be
            // dropped without an error.
            Assert.Equal(new List<int> { 4, 7 }, VALDENORCustomConfiguration.BrandsDisableOrderIncrement);
            // The XML has no SKUButtonLabel element, so this checks the default label.
            Assert.Equal("SKU Entry", VALDENORCustomConfiguration.SKUButtonLabel);
            // Field Install (ID 1) is expected first even though it appears second in the XML.
            Assert.Equal(new[] { "Field Install", "Lockout" }, VALDENORCustomConfiguration.ServiceTypeSettings.ConvertAll(s => s.Name));
            Assert.True(VALDENORCustomConfiguration.ServiceTypeSettings[1].IsLockout);
            // A message typed "line" on comment tab 3, with empty view security and a null third
            // argument, is expected to match a Line lookup for tab 3.
            Assert.Equal(new List<string> { "Check" }, VALDENORCustomConfiguration.NoteWarningMessages.FindMatchNoteWarningMessage(MessageType.Line, new List<int> { 3 }, null));
            // The same tab with the Quote type finds nothing, so the message type is part of the
            // match.
            Assert.Empty(VALDENORCustomConfiguration.NoteWarningMessages.FindMatchNoteWarningMessage(MessageType.Quote, new List<int> { 3 }, null));
        }

        [Fact]
        public void CustomConfigurationReadsDelayedReleaseColumnNames()
        {
            // Only the DelayedReleaseColumnNames section is present; the three column labels are
            // read from its child elements.
            VALDENORCustomConfiguration.LoadConfiguration(Xml(
                "<Custom><DelayedReleaseColumnNames><ReleaseQty>To Release</ReleaseQty><AvailableQty>On Hand</AvailableQty>" +
                "<UnitsToActivate>Units</UnitsToActivate></DelayedReleaseColumnNames></Custom>"));

            Assert.Equal("To Release", VALDENORCustomConfiguration.ReleaseQty);
            Assert.Equal("On Hand", VALDENORCustomConfiguration.AvailableQty);
            Assert.Equal("Units", VALDENORCustomConfiguration.UnitsToActivate);
        }

        [Fact]
        public void HeaderXmlFieldsAreReadFromTheirSections()
        {
            // Custom fields sit under customcontrol/CustomQuoteHeader as element text, while
            // shipping fields sit under Shipping/ShippingAddress as a Value attribute.
            string header = "<QuoteHeaderXML><QuoteHeaderData><QuoteHeader><salespersonID Value=\"42\" />" +
                "<customcontrol><CustomQuoteHeader><ShipToJobsite>Yes</ShipToJobsite></CustomQuoteHeader></customcontrol></QuoteHeader></QuoteHeaderData>" +
                "<Shipping><ShippingAddress><City Value=\"Halifax\" /></ShippingAddress></Shipping></QuoteHeaderXML>";

            Assert.Equal("Yes", VALDENORShared.GetCustomQuoteHeaderFieldValue(header, "ShipToJobsite"));
            Assert.Equal("Halifax", VALDENORShared.GetShippingAddressQuoteHeaderFieldValue(header, "City"));
            Assert.Equal("42", VALDENORShared.GetXMLFieldValue(header, "QuoteHeaderXML/QuoteHeaderData/QuoteHeader/salespersonID", "Value"));
            // A field missing from the custom section gives an empty string, not null.
            Assert.Equal(string.Empty, VALDENORShared.GetCustomQuoteHeaderFieldValue(header, "LockoutStatus"));
            // An empty header string also gives an empty string rather than throwing.
            Assert.Equal(string.Empty, VALDENORShared.GetCustomQuoteHeaderFieldValue(string.Empty, "ShipToJobsite"));
        }

        [Fact]
        public void HeaderXmlFieldsAreWrittenBack()
        {
            clsQuotation quote = new clsQuotation();
            quote.QuoteHeader = new clsQuoteHeader();
            // salespersonID starts with no Value attribute, so the update below has to add one.
            quote.QuoteHeader.QuoteHeaderXML = "<QuoteHeaderXML><QuoteHeaderData><QuoteHeader><salespersonID /><customcontrol><CustomQuoteHeader>" +
                "<ShipToJobsite>Yes</ShipToJobsite></CustomQuoteHeader></customcontrol></QuoteHeader></QuoteHeaderData></QuoteHeaderXML>";

            // Standard header fields are written to the Value attribute, which is where
            // GetXMLFieldValue reads them back.
            VALDENORShared.UpdateQuoteHeaderFieldValue(quote, "salespersonID", "7");
            VALDENORShared.UpdateCustomQuoteHeaderFieldValue(quote, "ShipToJobsite", "No");
            // Updating a custom field that does not exist must leave the XML without a new Missing
            // element.
            VALDENORShared.UpdateCustomQuoteHeaderFieldValue(quote, "Missing", "x");

            Assert.Equal("7", VALDENORShared.GetXMLFieldValue(quote.QuoteHeader.QuoteHeaderXML, "QuoteHeaderXML/QuoteHeaderData/QuoteHeader/salespersonID", "Value"));
            Assert.Equal("No", VALDENORShared.GetCustomQuoteHeaderFieldValue(quote.QuoteHeader.QuoteHeaderXML, "ShipToJobsite"));
            Assert.DoesNotContain("Missing", quote.QuoteHeader.QuoteHeaderXML);
        }

        [Fact]
        public void TouchTimeFlagIsReadFromTheLineExtraData()
        {
            clsLineItem line = new clsLineItem();
            line.ExtraDataClass.ExtraFields.Add(new clsNameValue { Name = "skunumber", Value = "A1" });
            // Only the touchtimeservicecode entry matters here; the skunumber entry shows that
            // other extra fields are passed over.
            line.ExtraDataClass.ExtraFields.Add(new clsNameValue { Name = "touchtimeservicecode", Value = "TT1" });
            string flag;

            Assert.True(VALDENORShared.HasTouchTimeFlag(line, out flag));
            Assert.Equal("TT1", flag);
            // With no matching entry the result is false and the out value is set to an empty
            // string.
            Assert.False(VALDENORShared.HasTouchTimeFlag(new clsLineItem(), out flag));
            Assert.Equal(string.Empty, flag);
        }

        [Fact]
        public void ServiceTypeMatchesTheLineServiceCodes()
        {
            clsLineItem line = new clsLineItem();
            // Slot 4 of ExtraFields holds the service code checked below.
            line.ExtraFields[4] = "LK12";

            // A non-lockout type needs an exact code match, so "LK" does not match "LK12".
            Assert.False(VALDENORShared.HasServiceType(line, new ServiceTypeSetting { Code = "LK" }));
            // With IsLockout set, "LK" is expected to match "LK12", so lockout types match on the
            // code's prefix.
            Assert.True(VALDENORShared.HasServiceType(line, new ServiceTypeSetting { Code = "LK", IsLockout = true }));
            Assert.True(VALDENORShared.HasServiceType(line, new ServiceTypeSetting { Code = "LK12" }));
        }

        [Fact]
        public void SkuNumberIsCopiedIntoTheLineExtraField()
        {
            clsLineItemMaster lim = new clsLineItemMaster();
            clsLineItem withSku = new clsLineItem();
            // The name here is "SKUNumber" while the touch-time test used "skunumber"; both forms
            // are in use.
            withSku.ExtraDataClass.ExtraFields.Add(new clsNameValue { Name = "SKUNumber", Value = "A1" });
            clsLineItem stale = new clsLineItem();
            // The second line has no SKU entry but a leftover value in slot 10.
            stale.ExtraFields[10] = "OLD";
            lim.LineItems.Add(withSku);
            lim.LineItems.Add(stale);

            VALDENORShared.SetSKUEntryExtraFields(lim);

            Assert.Equal("A1", withSku.ExtraFields[10]);
            // A line without a SKU has slot 10 cleared to an empty string rather than kept.
            Assert.Equal(string.Empty, stale.ExtraFields[10]);
        }

        [Fact]
        public void SetupChargeTaxesComeFromTheQuoteAndTheClientTaxCode()
        {
            // A fresh, uniquely named folder keeps this test's database apart from other runs.
            string appPath = Path.Combine(Path.GetTempPath(), "alvilin-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(appPath);
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(AlviLinTests).Assembly.Location), "LocalDatabase.sql"), Path.Combine(appPath, "LocalDatabase.sql"));
            // An empty appSettings file is written so the application object can start from this
            // folder.
            File.WriteAllText(Path.Combine(appPath, ZALDETIA.ApplicationObject.clsApplicationObject.SETTINGS_FILE_NAME), "<configuration><appSettings /></configuration>");
            ZALDETIA.ApplicationObject.clsApplicationObject app = new ZALDETIA.ApplicationObject.clsApplicationObject(appPath);
            using (System.Data.SQLite.SQLiteConnection connection = new System.Data.SQLite.SQLiteConnection("Data Source=" + app.LocalDataAccess.DatabaseFile))
            {
                connection.Open();
                // Tax code 4 is inserted directly so the second charge has rates to look up.
                new System.Data.SQLite.SQLiteCommand("INSERT INTO ClientsTaxCodes (ClientTaxCodeID, Name, State, Tax1, Tax2) VALUES (4, 'OH', 'OH', 7.5, 2)", connection).ExecuteNonQuery();
            }
            clsQuotation quote = new clsQuotation { Tax3 = 5, Tax4 = 3 };
            SetupCharge withoutCode = new SetupCharge { DealerTaxable = TaxCalculationTypes.Tax1 };
            SetupCharge withCode = new SetupCharge { DealerTaxable = TaxCalculationTypes.BothTaxes };

            // ClientTaxCodeID is not set yet, so the Tax1 charge takes its rate from the quote:
            // Tax3 = 5 becomes DealerTax1 and DealerTax2 stays 0.
            VALDENORShared.UpdateSetupChargeTaxPrice(quote, withoutCode, app);
            quote.ClientTaxCodeID = 4;
            // With code 4 set, the BothTaxes charge takes 7.5 and 2 from the ClientsTaxCodes row
            // instead of the quote's 5 and 3.
            VALDENORShared.UpdateSetupChargeTaxPrice(quote, withCode, app);

            Assert.Equal(5, withoutCode.DealerTax1);
            Assert.Equal(0, withoutCode.DealerTax2);
            Assert.Equal(7.5, withCode.DealerTax1);
            Assert.Equal(2, withCode.DealerTax2);
        }

        [Fact]
        public void SkuExtraFieldIsParsed()
        {
            // The XML holds a non-numeric OrderIncrement, one UOM without a DisplayName, and a
            // preference whose current answer differs from its preferred answer.
            SKULineExtraField sku = VALDENORShared.RetrieveSKULineExtraField(
                "<SKU><skustatus>valid</skustatus><Description>Casement</Description><DefaultUOM>EA</DefaultUOM><OrderIncrement>x</OrderIncrement>" +
                "<AvailableUOM><UOM><BackendName>EA</BackendName><DisplayName>Each</DisplayName></UOM><UOM><BackendName>BX</BackendName></UOM></AvailableUOM>" +
                "<Preferences><Preference><Question>Color</Question><PreferenceAnswer>White</PreferenceAnswer><CurrentAnswer>Black</CurrentAnswer></Preference></Preferences></SKU>");

            Assert.True(sku.IsValidSKU);
            Assert.Equal("Casement", sku.Description);
            // The non-numeric OrderIncrement "x" is expected to become 0.
            Assert.Equal(0, sku.OrderIncrement);
            // BX has no DisplayName and is left out, so only EA maps to Each.
            Assert.Equal(new Dictionary<string, string> { { "EA", "Each" } }, sku.AvailableUOM);
            Assert.Equal("Black", sku.SKUPreferences[0].CurrentAnswer);
        }

        [Fact]
        public void LeadTimesComeFromTheConfiguredApi()
        {
            // Binding to port 0 lets the system pick a free port; the probe is stopped to free it
            // for the HttpListener.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string root = "http://localhost:" + port + "/";
            Guid lineID = Guid.NewGuid();
            string seenAuthorization = null;

            using (HttpListener listener = new HttpListener())
            {
                listener.Prefixes.Add(root);
                listener.Start();
                Thread server = new Thread(() =>
                {
                    // The helper is expected to make exactly two requests, the token first and the
                    // lead time second; a third would go unanswered.
                    for (int i = 0; i < 2; i++)
                    {
                        HttpListenerContext context = listener.GetContext();
                        // The token endpoint returns the bare token text, and the other path
                        // returns a JSON array naming the test's line ID with a lead time of 9.
                        string body = context.Request.Url.AbsolutePath.EndsWith("/token")
                            ? "T0K"
                            : "[{\"LineItemID\":\"" + lineID + "\",\"LeadTime\":9}]";
                        if (!context.Request.Url.AbsolutePath.EndsWith("/token"))
                        {
                            // Only the data request's Authorization header is kept, so the
                            // assertion checks how the token is sent.
                            seenAuthorization = context.Request.Headers["Authorization"];
                        }
                        byte[] bytes = Encoding.UTF8.GetBytes(body);
                        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                        // Closing the response ends it, so the client's read completes.
                        context.Response.Close();
                    }
                });
                server.Start();

                // Both addresses point at the local listener, and the 10000 ms timeout bounds each
                // web call.
                VALDENORCustomConfiguration.LoadConfiguration(Xml(
                    "<Custom><LeadTimeAuthenticationAddress>" + root + "token</LeadTimeAuthenticationAddress>" +
                    "<WebAPIURLForLeadTime>" + root + "leadtime</WebAPIURLForLeadTime><LeadTimeWebServiceTimeout>10000</LeadTimeWebServiceTimeout>" +
                    "<LeadTimeWebAPIUsername>u</LeadTimeWebAPIUsername><LeadTimeWebAPIPassword>p</LeadTimeWebAPIPassword></Custom>"));

                List<LineItemLeadTimeInfo> result = VALDENORShared.CalculateLeadTime(new List<LineItemData> { new LineItemData { LineItemID = lineID, SKU = "A1" } });
                // The join is capped at 10 seconds so a server thread still waiting in GetContext
                // cannot hang the test run.
                server.Join(10000);

                Assert.Equal(lineID, result[0].LineItemID);
                Assert.Equal(9, result[0].LeadTime);
                // The token is expected to be sent as "BEARER " followed by the raw token text.
                Assert.Equal("BEARER T0K", seenAuthorization);
            }
        }
    }
}
