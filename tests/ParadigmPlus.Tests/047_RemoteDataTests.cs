/*
 * Round-trips each remote request and response parameter object through its XML text. A filled
 * instance is written with GetSerialization, and a fresh parameterless instance reads the text
 * back with LoadSerialization. The assertions then compare the loaded fields with the originals.
 * Several tests also pin what an unset field becomes after the trip: a null ID, null filters, 0
 * for LicenseID, or the DEFAULT user context. The tests share no state, and Template() makes a new
 * template on every call.
 */
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using ZALDETIA.RemoteDataAccess;
using Xunit;

namespace ParadigmPlus.Tests
{
    public class RemoteDataTests
    {
        /// <summary>
        /// TemplateID is fixed at 42 so tests can assert it literally, while QuoteID is a fresh
        /// GUID that is compared against the original instance instead.
        /// </summary>
        private static clsTemplate Template()
        {
            return new clsTemplate { TemplateID = 42, QuoteID = Guid.NewGuid() };
        }

        [Fact]
        public void SaveTemplateRequestCarriesTheTemplate()
        {
            clsTemplate template = Template();
            string xml = new SaveTemplateInputParams(template).GetSerialization();

            // The loader is built with the parameterless constructor, so everything it holds after
            // LoadSerialization has to come from the XML text.
            SaveTemplateInputParams loaded = new SaveTemplateInputParams();
            loaded.LoadSerialization(xml);

            // The text has to open with a root element named after the class and carrying version
            // 1, so renaming the class or changing the version breaks this prefix check.
            Assert.StartsWith("<SaveTemplateInputParams version=\"1\">", xml);
            Assert.Equal(42, loaded.Template.TemplateID);
            Assert.Equal(template.QuoteID, loaded.Template.QuoteID);
        }

        [Fact]
        public void TemplateResponsesCarryTheTemplate()
        {
            clsTemplate template = Template();
            // Each template response type asserts a different field, so between them the numeric
            // ID and the quote GUID are both covered.
            GetTemplateByIDOutputParams byID = new GetTemplateByIDOutputParams();
            byID.LoadSerialization(new GetTemplateByIDOutputParams(template).GetSerialization());
            GetTemplateByQuoteIDOutputParams byQuote = new GetTemplateByQuoteIDOutputParams();
            byQuote.LoadSerialization(new GetTemplateByQuoteIDOutputParams(template).GetSerialization());

            Assert.Equal(template.QuoteID, byID.Template.QuoteID);
            Assert.Equal(42, byQuote.Template.TemplateID);
        }

        [Fact]
        public void TemplateByQuoteRequestCarriesTheQuoteID()
        {
            Guid quoteID = Guid.NewGuid();
            GetTemplateByQuoteIDInputParams loaded = new GetTemplateByQuoteIDInputParams();
            loaded.LoadSerialization(new GetTemplateByQuoteIDInputParams(quoteID).GetSerialization());

            Assert.Equal(quoteID, loaded.QuoteID);
        }

        [Fact]
        public void SaveTemplateResponseKeepsAMissingIDNull()
        {
            SaveTemplateOutputParams created = new SaveTemplateOutputParams();
            // The successful save carries NewTemplateID 7. The failed save never sets it, and
            // after the round trip it must read as null rather than 0.
            created.LoadSerialization(new SaveTemplateOutputParams { Success = true, NewTemplateID = 7 }.GetSerialization());
            SaveTemplateOutputParams failed = new SaveTemplateOutputParams();
            failed.LoadSerialization(new SaveTemplateOutputParams { Success = false }.GetSerialization());

            Assert.True(created.Success);
            Assert.Equal(7, created.NewTemplateID);
            Assert.False(failed.Success);
            Assert.Null(failed.NewTemplateID);
        }

        [Fact]
        public void InstallationCategoriesRequestRoundTripsItsFilters()
        {
            Guid client = Guid.NewGuid(), filter1 = Guid.NewGuid(), filter2 = Guid.NewGuid();
            // Every field gets a non-default value, so a field dropped by either GetSerialization
            // or LoadSerialization shows up as a failed assertion.
            GetInstallationCategoriesInputParams request = new GetInstallationCategoriesInputParams
            {
                LoadCharges = true, LicenseID = 3, ClientID = client, UseLicenseFiltering = true,
                ClientIDFilters = new List<Guid> { filter1, filter2 }, CategoryName = "Doors"
            };
            GetInstallationCategoriesInputParams loaded = new GetInstallationCategoriesInputParams();
            loaded.LoadSerialization(request.GetSerialization());

            Assert.True(loaded.LoadCharges);
            Assert.Equal(3, loaded.LicenseID);
            Assert.Equal(client, loaded.ClientID);
            Assert.True(loaded.UseLicenseFiltering);
            // Assert.Equal on sequences checks order, so both filter GUIDs must come back in the
            // order they were added.
            Assert.Equal(new[] { filter1, filter2 }, loaded.ClientIDFilters);
            Assert.Equal("Doors", loaded.CategoryName);
        }

        [Fact]
        public void InstallationRequestsOmitDefaults()
        {
            GetInstallationCategoriesInputParams categories = new GetInstallationCategoriesInputParams();
            // An empty filter list is expected to load back as null rather than as an empty list,
            // so code reading ClientIDFilters after a load must handle null even when the sender
            // passed a list.
            categories.LoadSerialization(new GetInstallationCategoriesInputParams { ClientIDFilters = new List<Guid>() }.GetSerialization());
            GetInstallationChargesAllInputParams charges = new GetInstallationChargesAllInputParams();
            charges.LoadSerialization(new GetInstallationChargesAllInputParams().GetSerialization());

            // Unset values survive the trip as null for the filter list, ClientID and ChargeName,
            // and as 0 for LicenseID.
            Assert.Null(categories.ClientIDFilters);
            Assert.Null(categories.ClientID);
            Assert.Null(charges.ClientID);
            Assert.Null(charges.ChargeName);
            Assert.Equal(0, charges.LicenseID);
        }

        [Fact]
        public void InstallationChargesRequestRoundTrips()
        {
            Guid client = Guid.NewGuid();
            GetInstallationChargesAllInputParams loaded = new GetInstallationChargesAllInputParams();
            loaded.LoadSerialization(new GetInstallationChargesAllInputParams
            {
                LicenseID = 5, UseLicenseFiltering = true, ClientID = client, ChargeName = "Haul away"
            }.GetSerialization());

            Assert.Equal(5, loaded.LicenseID);
            Assert.True(loaded.UseLicenseFiltering);
            Assert.Equal(client, loaded.ClientID);
            Assert.Equal("Haul away", loaded.ChargeName);
        }

        [Fact]
        public void CompressedResponsesPassTheirTextThrough()
        {
            GetInstallationCategoriesOutputParams categories = new GetInstallationCategoriesOutputParams();
            // The first value contains < and &, which are special in XML, so this checks that such
            // text comes back unchanged.
            categories.LoadSerialization(new GetInstallationCategoriesOutputParams { CategoriesCompressed = "H4sI<&>" }.GetSerialization());
            GetInstallationChargesAllOutputParams all = new GetInstallationChargesAllOutputParams();
            all.LoadSerialization(new GetInstallationChargesAllOutputParams { InstallChargesCompressed = "abc" }.GetSerialization());
            GetInstallChargesForQuoteOutputParams forQuote = new GetInstallChargesForQuoteOutputParams();
            forQuote.LoadSerialization(new GetInstallChargesForQuoteOutputParams { InstallChargesCompressed = "xyz" }.GetSerialization());

            Assert.Equal("H4sI<&>", categories.CategoriesCompressed);
            Assert.Equal("abc", all.InstallChargesCompressed);
            Assert.Equal("xyz", forQuote.InstallChargesCompressed);
        }

        [Fact]
        public void InstallChargesForQuoteRequestCarriesTheUserContext()
        {
            Guid quoteID = Guid.NewGuid();
            GetInstallChargesForQuoteInputParams client = new GetInstallChargesForQuoteInputParams();
            // One request names the CLIENT context and the other leaves it unset. The unset one
            // must load back as DEFAULT.
            client.LoadSerialization(new GetInstallChargesForQuoteInputParams { QuoteID = quoteID, UserContext = UserContexts.CLIENT }.GetSerialization());
            GetInstallChargesForQuoteInputParams byDefault = new GetInstallChargesForQuoteInputParams();
            byDefault.LoadSerialization(new GetInstallChargesForQuoteInputParams { QuoteID = quoteID }.GetSerialization());

            Assert.Equal(quoteID, client.QuoteID);
            Assert.Equal(UserContexts.CLIENT, client.UserContext);
            Assert.Equal(UserContexts.DEFAULT, byDefault.UserContext);
        }

        [Fact]
        public void LineItemInfoRoundTrips()
        {
            Guid lineItemID = Guid.NewGuid();
            GetLineItemInfoInputParams request = new GetLineItemInfoInputParams();
            request.LoadSerialization(new GetLineItemInfoInputParams { LineItemID = lineItemID }.GetSerialization());
            GetLineItemInfoOutputParams info = new GetLineItemInfoOutputParams();
            // LineNumber is a string, so a dotted value like 3.1 is kept as text rather than
            // parsed as a number.
            info.LoadSerialization(new GetLineItemInfoOutputParams { LineNumber = "3.1", LineDescription = "Casement", IsChildLine = true }.GetSerialization());

            Assert.Equal(lineItemID, request.LineItemID);
            Assert.Equal("3.1", info.LineNumber);
            Assert.Equal("Casement", info.LineDescription);
            Assert.True(info.IsChildLine);
        }
    }
}
