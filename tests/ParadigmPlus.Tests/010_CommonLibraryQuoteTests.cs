/*
 * Exercises the common library through xUnit facts grouped by area: quote pricing totals, notes
 * XML, preference groups, workflow definitions, receiving thresholds, stock unit descriptions,
 * centralized product filter rules and quote binary serialization. Small static builders assemble
 * the fixtures, so each fact sets only the values it varies and then checks the numbers it
 * expects. Pricing facts call Pricing.ProcessQuoteTotals or GetQuoteTotals on a fresh quote. They
 * check both the returned totals and the sums written back onto the quote. Serialization facts
 * write an object out, load it into a new empty instance and compare its fields. Facts share no
 * mutable state; the two client GUIDs are read-only.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.CentralizedProductFiltering;
using ZALDETIA.CommonLibrary.ProductGroups;
using ZALDETIA.CommonLibrary.Purchasing;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.CommonLibrary.Quotation.Tax;
using ZALDETIA.CommonLibrary.StockUnits;
using Xunit;

namespace ParadigmPlus.Tests
{
    public class CommonLibraryQuoteTests
    {
        #region Quote price totals

        /// <summary>
        /// Every line built here is taxable for the customer at 5%, so each pricing fact that uses
        /// it taxes the customer side at that rate and the dealer side not at all.
        /// </summary>
        private static clsLineItem Line(float qty, double customer, double dealer)
        {
            return new clsLineItem { Quantity = qty, CustomerPrice = customer, DealerPrice = dealer, CustomerIsTaxable = true, Tax1 = 0.05 };
        }

        /// <summary>
        /// Puts all given lines into one master on a new quote; a fact adds further masters itself
        /// when it needs them, as the excluded-master fact does.
        /// </summary>
        private static clsQuotation Quote(params clsLineItem[] lines)
        {
            var quote = new clsQuotation();
            var master = new clsLineItemMaster();
            master.LineItems.AddRange(lines);
            quote.LineItemMasters.Add(master);
            return quote;
        }

        [Fact]
        public void ProcessQuoteTotalsPricesLinesChargesAndDiscounts()
        {
            // Customer base for this line is 2 x 100 = 200 and dealer base 2 x 60 = 120; its
            // freight charge of 5 is expected to count once per unit, which gives the freight
            // total of 10.
            var a = Line(2, 100, 60);
            a.FreightCharge = 5;
            var quote = Quote(a, Line(1, 50, 30));
            // With IncludeSetupCharges on the discount, this 40 joins the 250 of lines in the
            // discount base, making 290.
            quote.SetupCharges.Add(new SetupCharge { CustomerPrice = 40, DealerPrice = 20, CustomerIsTaxable = true, Tax1 = 0.05 });
            quote.QuoteDiscounts.Add(new QuoteDiscount
            {
                PriceLevel = QuoteDiscountPriceLevel.Customer,
                ValueType = QuoteDiscountValueType.FixedPercentage,
                Value = 10,
                IncludeSetupCharges = true
            });

            // ProcessQuoteTotals returns the totals and also writes sums onto the quote, so the
            // asserts read from both objects.
            QuotePricingTotals totals = Pricing.ProcessQuoteTotals(quote, new QuotePricingParams());

            // 10% off 2x100, 50 and the 40 setup charge; tax 5% on the discounted prices.
            Assert.Equal(29m, totals.QuoteDiscountTotals.TotalCustomerDiscount);
            // Tax is taken after the discount: (290 - 29) x 5% = 261 x 0.05 = 13.05.
            Assert.Equal(13.05, quote.TotalSalesTax, 6);
            Assert.Equal(10, quote.TotalFreightCharges, 6);
            // 290 + 13.05 + 10 - 29 = 284.05; freight is added after the discount and is not
            // discounted here.
            Assert.Equal(290 + 13.05 + 10 - 29, quote.TotalCustomerPrice, 6);
            // Dealer total 2 x 60 + 30 + 20 setup = 170, untouched by the customer-level discount.
            Assert.Equal(170, quote.TotalDealerPrice, 6);
            // Markup is customer minus dealer before discount and tax: 290 - 170 = 120.
            Assert.Equal(120, totals.CustomerTotalMarkup, 6);
            // The discount's IncludeSetupCharges is expected not to set IncludeQuoteDiscounts on
            // the quote's setup charge list.
            Assert.False(quote.SetupCharges.IncludeQuoteDiscounts);
        }

        [Fact]
        public void CanceledLineLeavesTheRestOfItsMasterPriced()
        {
            var canceled = Line(1, 500, 300);
            canceled.Canceled = CanceledStatus.True;
            var deleted = Line(1, 400, 200);
            deleted.Deleted = true;
            // The canceled line, the deleted line and the live line sit in the same master, so the
            // exclusion works line by line rather than per master.
            var quote = Quote(canceled, deleted, Line(2, 100, 60));
            quote.QuoteDiscounts.Add(new QuoteDiscount { PriceLevel = QuoteDiscountPriceLevel.Customer, ValueType = QuoteDiscountValueType.FixedPercentage, Value = 10 });

            QuotePricingTotals totals = Pricing.GetQuoteTotals(quote, new QuotePricingParams());

            // Only the live 2 x 100 line counts; the canceled 500 and deleted 400 lines add
            // nothing.
            Assert.Equal(200, totals.CustomerSubTotal, 6);
            // 10% of 200 is 20, and tax is 5% of the discounted 180 = 9, so 200 + 9 - 20 = 189.
            Assert.Equal(200 + 9 - 20, totals.CustomerGrandTotal, 6);
        }

        [Fact]
        public void FixedAmountDiscountIsSpreadOverItsBase()
        {
            var quote = Quote(Line(2, 100, 60), Line(1, 50, 30));
            // Customer base is 2 x 100 + 50 = 250, so a fixed 25 equals 10% of it.
            quote.QuoteDiscounts.Add(new QuoteDiscount { PriceLevel = QuoteDiscountPriceLevel.Customer, ValueType = QuoteDiscountValueType.FixedAmount, Value = 25 });
            // Dealer base is 2 x 60 + 30 = 150, so a fixed 15 equals 10% there too.
            quote.QuoteDiscounts.Add(new QuoteDiscount { PriceLevel = QuoteDiscountPriceLevel.Dealer, ValueType = QuoteDiscountValueType.FixedAmount, Value = 15 });

            QuotePricingTotals totals = Pricing.GetQuoteTotals(quote, new QuotePricingParams());

            // The fixed amount is recorded as a percentage of its base: 25 / 250 x 100 = 10.
            Assert.Equal(10m, quote.QuoteDiscounts[0].CalculatedPercentageFromFixedValue);
            Assert.Equal(25m, totals.QuoteDiscountTotals.TotalCustomerDiscount);
            Assert.Equal(15m, totals.QuoteDiscountTotals.TotalDealerDiscount);
            // Tax falls on the discounted 225: 250 - 25 + 11.25 = 236.25.
            Assert.Equal(250 - 25 + 0.05 * 225, totals.CustomerGrandTotal, 6);
            // The dealer grand total carries no sales tax: 150 - 15 = 135.
            Assert.Equal(150 - 15, totals.DealerGrandTotal, 6);
        }

        [Fact]
        public void ExcludedMastersAndSurtaxLimit()
        {
            // Two lines of 4000 customer and 3000 dealer each, in the master that stays priced.
            var quote = Quote(Line(1, 4000, 3000), Line(1, 4000, 3000));
            var excluded = new clsLineItemMaster();
            excluded.LineItems.Add(Line(1, 999, 999));
            quote.LineItemMasters.Add(excluded);
            // Masters are excluded by LineItemMasterID, so the 999 line in the second master never
            // reaches the totals.
            var pricingParams = new QuotePricingParams
            {
                ExludedLIMList = new List<Guid> { excluded.LineItemMasterID },
                TaxCode = new TaxCode { SurTaxRate = 2, SurTaxLimit = 5000 }
            };

            QuotePricingTotals totals = Pricing.ProcessQuoteTotals(quote, pricingParams);

            // 8000 is the two 4000 lines; the excluded 999 is absent.
            Assert.Equal(8000, totals.CustomerSubTotal, 6);
            // The first line's surtax is 2% of its 3000 dealer price = 60.
            Assert.Equal(60m, quote.LineItemMasters[0].LineItems[0].TotalSurtaxAmt);
            // The quote surtax is 2% of the 5000 limit = 100, not 2% of the 6000 dealer sum, which
            // would be 120.
            Assert.Equal(100m, quote.TotalSurtaxAmt);
            // Dealer grand total is the 6000 dealer sum plus the 100 surtax.
            Assert.Equal(6000 + 100, totals.DealerGrandTotal, 6);
        }

        [Fact]
        public void EveryQuoteDiscountReachesTheInstallationCharges()
        {
            var line = Line(1, 1000, 600);
            // Installation charges are given as extended prices, 100 customer and 50 dealer, and
            // join their line's discount base.
            line.InstallationCharges.Add(new Charge { CustomerExtendedPrice = 100, DealerExtendedPrice = 50 });
            var quote = Quote(line);
            quote.QuoteDiscounts.Add(new QuoteDiscount { PriceLevel = QuoteDiscountPriceLevel.Customer, ValueType = QuoteDiscountValueType.FixedPercentage, Value = 10 });
            quote.QuoteDiscounts.Add(new QuoteDiscount { PriceLevel = QuoteDiscountPriceLevel.Customer, ValueType = QuoteDiscountValueType.FixedPercentage, Value = 10 });
            quote.QuoteDiscounts.Add(new QuoteDiscount { PriceLevel = QuoteDiscountPriceLevel.Dealer, ValueType = QuoteDiscountValueType.FixedPercentage, Value = 10 });
            quote.QuoteDiscounts.Add(new QuoteDiscount { PriceLevel = QuoteDiscountPriceLevel.Dealer, ValueType = QuoteDiscountValueType.FixedPercentage, Value = 10 });

            // Running the same quote through twice checks that discounts computed on the first
            // pass do not stack into the second.
            Pricing.ProcessQuoteTotals(quote, new QuotePricingParams());
            QuotePricingTotals totals = Pricing.ProcessQuoteTotals(quote, new QuotePricingParams());

            // two 10% discounts on 1000 + 100 (customer) and on 600 + 50 (dealer), the same on a second pass
            Assert.Equal(220m, totals.QuoteDiscountTotals.TotalCustomerDiscount);
            // Each dealer discount is 10% of the undiscounted 650 = 65, so two give 130;
            // compounding would give 65 + 58.5 = 123.5, and on the customer side 110 + 110 = 220
            // rather than 209.
            Assert.Equal(130m, totals.QuoteDiscountTotals.TotalDealerDiscount);
        }

        [Fact]
        public void EveryQuoteDiscountReachesTheOtherCharges()
        {
            var line = Line(1, 1000, 600);
            line.FreightCharge = 10;
            // IncludeCharges on each discount below brings this freight and handling into the
            // discount base.
            line.DealerHandling = 100;
            var quote = Quote(line);
            quote.QuoteDiscounts.Add(new QuoteDiscount { PriceLevel = QuoteDiscountPriceLevel.Customer, ValueType = QuoteDiscountValueType.FixedPercentage, Value = 10, IncludeCharges = true });
            quote.QuoteDiscounts.Add(new QuoteDiscount { PriceLevel = QuoteDiscountPriceLevel.Customer, ValueType = QuoteDiscountValueType.FixedPercentage, Value = 10, IncludeCharges = true });
            quote.QuoteDiscounts.Add(new QuoteDiscount { PriceLevel = QuoteDiscountPriceLevel.Dealer, ValueType = QuoteDiscountValueType.FixedPercentage, Value = 10, IncludeCharges = true });
            quote.QuoteDiscounts.Add(new QuoteDiscount { PriceLevel = QuoteDiscountPriceLevel.Dealer, ValueType = QuoteDiscountValueType.FixedPercentage, Value = 10, IncludeCharges = true });

            QuotePricingTotals totals = Pricing.GetQuoteTotals(quote, new QuotePricingParams());

            // two 10% discounts on a freight of 10 (customer) and a handling charge of 100 (dealer)
            Assert.Equal(8, totals.CustomerTotalFreightCharge, 6);
            // Each discount takes 10% of the undiscounted charge: 100 - 10 - 10 = 80, and freight
            // 10 - 1 - 1 = 8; compounding would give 81 and 8.1.
            Assert.Equal(80, totals.DealerTotalHandlingCharge, 6);
        }

        [Fact]
        public void SetupChargeDiscountCountsItsQuantity()
        {
            var quote = Quote(Line(1, 100, 60));
            // Quantity 2 doubles the setup charge in the discount base, to 2 x 50 = 100.
            quote.SetupCharges.Add(new SetupCharge { CustomerPrice = 50, DealerPrice = 30, Quantity = 2 });
            quote.QuoteDiscounts.Add(new QuoteDiscount { PriceLevel = QuoteDiscountPriceLevel.Customer, ValueType = QuoteDiscountValueType.FixedAmount, Value = 20, IncludeSetupCharges = true });

            QuotePricingTotals totals = Pricing.GetQuoteTotals(quote, new QuotePricingParams());

            // 20 over 100 + 2 x 50 is 10%: 10 on the line and 2 x 5 on the setup charge
            Assert.Equal(20m, quote.QuoteDiscounts[0].CalculatedDiscountTotal);
            // The whole 20 appears in both the with-charges total and the plain customer total.
            Assert.Equal(20m, totals.QuoteDiscountTotals.TotalCustomerDiscountWithCharges);
            Assert.Equal(20m, totals.QuoteDiscountTotals.TotalCustomerDiscount);
        }

        [Fact]
        public void TwoStepCustomerTaxLeavesOutTheInstallationCharges()
        {
            var line = Line(1, 1000, 600);
            // With UseTwoStepPrice set in the params, this 800 stands in for the 1000 customer
            // price when pricing the customer side.
            line.TwoStepPrice = 800;
            line.InstallationCharges.Add(new Charge { CustomerExtendedPrice = 100, DealerExtendedPrice = 50, Taxable = true });
            var quote = Quote(line);

            QuotePricingTotals totals = Pricing.GetQuoteTotals(quote, new QuotePricingParams { UseTwoStepPrice = true });

            // 5% of the two-step price of 800; the install charges are not in the two-step customer total
            Assert.Equal(0, totals.CustomerTotalInstallCharge, 6);
            // The taxable 100 install charge adds no tax either: the tax is 5% of 800 = 40, not 5%
            // of 900 = 45.
            Assert.Equal(40, totals.CustomerTotalSalesTax, 6);
        }

        [Fact]
        public void PercentageInsuranceIsChargedOnTheGrandTotal()
        {
            var quote = Quote(Line(1, 1000, 600));
            // A percentage-based insurance charge at 2%, applied only because the params set
            // InsuranceCharges.
            quote.InsuranceCharges.Add(new InsuranceCharge { PercentageBased = true, Percentage = 2 });

            QuotePricingTotals totals = Pricing.GetQuoteTotals(quote, new QuotePricingParams { InsuranceCharges = true });

            Assert.True(totals.CustomerInsuranceUpdated);
            // Insurance is taken on the taxed total: 1000 + 50 tax = 1050, plus 2% = 21, for 1071.
            Assert.Equal(1050 * 1.02, totals.CustomerGrandTotal, 6);
        }

        #endregion

        #region Notes XML

        /// <summary>
        /// LoadXml throws on malformed text, so a bad generated string fails the fact at this
        /// point.
        /// </summary>
        private static XmlDocument Doc(string xml)
        {
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            return doc;
        }

        [Fact]
        public void PlainNotesRoundTrip()
        {
            var notes = new[] { new NotesHelper.NoteData("Deliver before noon", "2024-01-01", "ann", NoteTypes.Quote) };
            // Old and new structure are both the plain-text-with-last-updated form, so the stored
            // note keeps the note data's own user and timestamp.
            string xml = NotesHelper.GenerateNotesXML(NoteStructureVersion.PlainTextWithLastUpdated, NoteStructureVersion.PlainTextWithLastUpdated, "ann", notes, null);

            XmlDocument doc = Doc(xml);
            // GetDataStructure reads the structure version back out of the generated document.
            Assert.Equal(NoteStructureVersion.PlainTextWithLastUpdated, NotesHelper.GetDataStructure(doc));
            // Note index 1 addresses the note1 element; the out values are the main text, user,
            // time and locked text.
            NotesHelper.DetermineNoteTextFromXML(doc, 1, NoteStructureVersion.PlainTextWithLastUpdated, NoteStructureVersion.PlainTextWithLastUpdated,
                "ann", out string main, out string user, out string time, out string locked, false);
            Assert.Equal("Deliver before noon", main);
            Assert.Equal("ann", user);
            Assert.Equal("2024-01-01", time);
            // A plain-text note carries no locked block, so locked comes back as an empty string.
            Assert.Equal("", locked);
        }

        [Fact]
        public void RichNotesKeepEachAuthor()
        {
            var notes = new[] { new NotesHelper.NoteData("Call first", "", "", NoteTypes.Quote) };
            // Converting from plain text to rich text writes the user name passed here into the
            // note block, since the note data's own user is empty.
            string xml = NotesHelper.GenerateNotesXML(NoteStructureVersion.PlainText, NoteStructureVersion.RichTextVersion1, "bob", notes, null);

            XmlDocument doc = Doc(xml);
            Assert.Equal(NoteStructureVersion.RichTextVersion1, NotesHelper.GetDataStructure(doc));
            Assert.Equal("bob", doc.SelectSingleNode("notes/note1/note/username").InnerText);
            // GetTextFromNotesField reads straight from the XML string and is expected to prefix
            // the text with a newline.
            Assert.Equal("\nCall first", NotesHelper.GetTextFromNotesField(xml, 1));
        }

        [Fact]
        public void RichNotesWithoutSavedNotesOrLockedBlockKeepTheirText()
        {
            // an item with no saved notes yet (structure Error) saved under rich text
            var notes = new[] { new NotesHelper.NoteData("Call first", "", "", NoteTypes.Quote) };
            // Error as the old structure still yields a rich-text document whose first block holds
            // the note text.
            XmlDocument doc = Doc(NotesHelper.GenerateNotesXML(NoteStructureVersion.Error, NoteStructureVersion.RichTextVersion1, "bob", notes, null));
            Assert.Equal("Call first", doc.SelectSingleNode("notes/note1/note/text").InnerText);

            // a default note applied to a box that holds no locked notes
            using (var box = new System.Windows.Forms.RichTextBox { Text = "Mine" })
            {
                NotesHelper.SetNoteText(box, "Default", "", "", NoteStructureVersion.RichTextVersion1, ClientNoteDefaultingAction.Append);
                // Append joins the default directly after the existing text, with no separator.
                Assert.Equal("MineDefault", box.Text);
                NotesHelper.SetNoteText(box, "Default", "", "", NoteStructureVersion.RichTextVersion1, ClientNoteDefaultingAction.Overwrite);
                // Overwrite replaces the whole box text with the default.
                Assert.Equal("Default", box.Text);
            }
        }

        [Fact]
        public void LockedNotesOfOtherUsersSurviveAnEdit()
        {
            // Stored notes built by hand: two blocks under note1, the first by another user, the
            // second by the user who edits next.
            string xml = "<notes><NoteStructureVersion>2</NoteStructureVersion><note1>"
                + "<note><text>Gate code 1234</text><username>alice</username></note>"
                + "<note><text>Old text</text><username>bob</username></note></note1></notes>";

            // Read as the editing user, that user's own block becomes the main text and the other
            // user's block goes into the locked text under a "wrote:" header.
            NotesHelper.DetermineNoteTextFromXML(Doc(xml), 1, NoteStructureVersion.RichTextVersion1, NoteStructureVersion.RichTextVersion1,
                "bob", out string main, out _, out _, out string locked, false);
            Assert.Equal("Old text", main);
            Assert.Contains("alice wrote:", locked);

            // The editor saves bob's new text followed by the locked block it was shown.
            var notes = new[] { new NotesHelper.NoteData("New text\n" + locked, "", "", NoteTypes.Quote) };
            XmlDocument saved = Doc(NotesHelper.GenerateNotesXML(NoteStructureVersion.RichTextVersion1, NoteStructureVersion.RichTextVersion1, "bob", notes, null));

            XmlNodeList blocks = saved.SelectNodes("notes/note1/note");
            // Saving splits the locked block back out, so the other user's block keeps its text
            // and author and is not merged into the editing user's new text.
            Assert.Equal(2, blocks.Count);
            Assert.Equal("Gate code 1234", blocks[0]["text"].InnerText);
            Assert.Equal("alice", blocks[0]["username"].InnerText);
            Assert.Equal("New text", blocks[1]["text"].InnerText);
            Assert.Equal("bob", blocks[1]["username"].InnerText);
        }

        #endregion

        #region Preference groups XML

        /// <summary>
        /// ClientA has an override name on one answer; ClientB has none, so it sees the defaults.
        /// </summary>
        private static readonly Guid ClientA = new Guid("11111111-1111-1111-1111-111111111111");
        private static readonly Guid ClientB = new Guid("22222222-2222-2222-2222-222222222222");

        private static PreferenceGroupList Preferences()
        {
            var answer = new clsPrefAnswer { Name = "White", Value = "W" };
            answer.AddOverrideName(ClientA, "Snow");
            var expired = new clsPrefAnswer { Name = "Teak", Value = "T" };
            // This answer's only product group ended long ago, so a load that checks product group
            // dates hides it.
            expired.ProductGroups.Add(new clsProductGroup { ID = 7, Name = "Old", EndDate = new DateTime(2000, 1, 1) });
            var question = new clsPrefQuestion { Name = "Colour" };
            question.Answers.Add(answer);
            question.Answers.Add(expired);
            var header = new clsPrefHeader { Name = "Finish" };
            header.AddQuestion(question);
            var group = new PreferenceGroup { GroupName = "Defaults", BrandID = 3, NomenclatureID = 2, NomenclatureBackendName = "nom" };
            group.Headers.Add(header);
            return new PreferenceGroupList { group };
        }

        [Fact]
        public void PreferenceGroupsRoundTrip()
        {
            var loaded = new PreferenceGroupList();
            // Loading without a client applies no overrides and no date-based hiding.
            loaded.LoadSerialization(Preferences().GetSerialization());

            PreferenceGroup group = Assert.Single(loaded);
            Assert.Equal("Defaults", group.GroupName);
            Assert.Equal(3, group.BrandID);
            Assert.Equal(2, group.NomenclatureID);
            // The lower-case keys "colour" and "white" are expected to find items named Colour and
            // White, so these name indexers ignore case.
            clsPrefQuestion question = group.Headers[0].Questions["colour"];
            Assert.Equal("W", question.Answers["white"].Value);
            Assert.Equal(7, question.Answers["Teak"].ProductGroups[0].ID);
        }

        [Fact]
        public void PreferenceLoadForClientAppliesOverridesAndProductGroupDates()
        {
            string xml = Preferences().GetSerialization();

            var forA = new PreferenceGroupList();
            // For ClientA with the flag true, ToString shows the override name Snow, and the
            // answer whose product group has ended is hidden.
            forA.LoadSerialization(xml, ClientA, true);
            clsPrefAnswerList answers = forA[0].Headers[0].Questions[0].Answers;
            Assert.Equal("Snow", answers[0].ToString());
            Assert.True(answers[0].Visible);
            Assert.False(answers[1].Visible);

            var forB = new PreferenceGroupList();
            // For ClientB with the flag false, the default name shows and the expired answer stays
            // visible.
            forB.LoadSerialization(xml, ClientB, false);
            answers = forB[0].Headers[0].Questions[0].Answers;
            Assert.Equal("White", answers[0].ToString());
            Assert.True(answers[1].Visible);
        }

        [Fact]
        public void QuestionHiddenOnlyByProductGroupDatesIsSavedVisible()
        {
            var question = new clsPrefQuestion { Name = "Grille" };
            // Here only the question carries the ended product group, so the question itself is
            // what gets hidden.
            question.ProductGroups.Add(new clsProductGroup { ID = 8, Name = "Old", EndDate = new DateTime(2000, 1, 1) });
            var header = new clsPrefHeader { Name = "Glass" };
            header.AddQuestion(question);
            var group = new PreferenceGroup { GroupName = "Defaults" };
            group.Headers.Add(header);

            var forA = new PreferenceGroupList();
            forA.LoadSerialization(new PreferenceGroupList { group }.GetSerialization(), ClientA, true);
            Assert.False(forA[0].Headers[0].Questions[0].Visible);

            var saved = new PreferenceGroupList();
            saved.LoadSerialization(forA.GetSerialization());
            // Serializing the client-loaded list and reloading it without a client shows the
            // question visible, so hiding by product group dates is not written out.
            Assert.True(saved[0].Headers[0].Questions[0].Visible);
        }

        #endregion

        #region Workflow definitions

        private static Workflow Definition()
        {
            // WorkflowID 4 and the Name become the clone's ParentID and ParentName in the clone
            // fact.
            var workflow = new Workflow { Name = "Standard", WorkflowID = 4, NumberOfDays = 10, EmailSubmitter = true };
            workflow.OrderTypes.AddRange(new[] { 1, 2 });
            workflow.BusinessSegments.Add(5);
            workflow.Clients.Add(ClientA);
            workflow.AddGroup(new WorkflowGroup { GroupID = 9 });
            // Steps are added without an Order, yet AssertSameDefinition expects orders 1 and 2 in
            // the order of adding.
            workflow.AddStep(new WorkflowStep { StepID = 1, Name = "Draw" });
            workflow.AddStep(new WorkflowStep { StepID = 2, Name = "Build" });
            workflow.AddTask(new WorkflowTask { TaskID = 11, Name = "Drawing", StepID = 1 });
            workflow.AddTask(new WorkflowTask { TaskID = 12, Name = "Cutting", StepID = 2 });
            // The link joins task 11 to task 12 and is later found by GetLink with the same pair.
            workflow.AddLink(new WorkflowLink { ParentID = 11, ChildID = 12, SameDayAllowed = true });
            return workflow;
        }

        /// <summary>
        /// Checks the fields both serializers are expected to keep, including step order numbers,
        /// each task's step ID and the link flag.
        /// </summary>
        private static void AssertSameDefinition(Workflow expected, Workflow actual)
        {
            Assert.Equal(expected.Name, actual.Name);
            Assert.Equal(expected.NumberOfDays, actual.NumberOfDays);
            Assert.Equal(expected.EmailSubmitter, actual.EmailSubmitter);
            Assert.Equal(expected.OrderTypes, actual.OrderTypes);
            Assert.Equal(expected.Clients, actual.Clients);
            Assert.Equal(expected.GroupIDs, actual.GroupIDs);
            Assert.Equal(new[] { "Draw", "Build" }, actual.Steps.ConvertAll(s => s.Name));
            Assert.Equal(new[] { 1, 2 }, actual.Steps.ConvertAll(s => s.Order));
            Assert.Equal(new[] { 1, 2 }, actual.Tasks.ConvertAll(t => t.StepID));
            Assert.True(actual.TaskLinks.GetLink(11, 12).SameDayAllowed);
        }

        [Fact]
        public void WorkflowDefinitionRoundTripsThroughXmlAndBinary()
        {
            Workflow workflow = Definition();

            var fromXml = new Workflow();
            fromXml.LoadSerialization(workflow.GetSerialization());
            AssertSameDefinition(workflow, fromXml);

            var fromBinary = new Workflow();
            // The binary path is held to the same checks as the XML path above.
            fromBinary.LoadBinarySerialization(workflow.GetBinarySerialization());
            AssertSameDefinition(workflow, fromBinary);
        }

        [Fact]
        public void WorkflowCloneIsAChildWithItsOwnSteps()
        {
            Workflow workflow = Definition();
            // The original's first step is given order 7, which the clone is expected to renumber.
            workflow.Steps[0].Order = 7;

            Workflow clone = workflow.Clone();
            clone.Steps[0].Name = "Changed";

            // The clone points back to the original through its WorkflowID and Name.
            Assert.Equal(4, clone.ParentID);
            Assert.Equal("Standard", clone.ParentName);
            // Clients are not carried over to the clone.
            Assert.Empty(clone.Clients);
            // The clone's steps are renumbered 1 and 2 despite the 7 on the original.
            Assert.Equal(new[] { 1, 2 }, clone.Steps.ConvertAll(s => s.Order));
            // Renaming the clone's step leaves the original's name alone, so the clone holds its
            // own step objects.
            Assert.Equal("Draw", workflow.Steps[0].Name);
            Assert.Equal(2, workflow.GetAssociations().Count);
        }

        #endregion

        #region Receiving thresholds

        [Fact]
        public void ReceivingThresholdTiers()
        {
            var item = new ReceivingThreshold { ItemMasterID = 1 };
            var group = new ReceivingThreshold { ItemGroupID = 2 };
            var category = new ReceivingThreshold { ItemCategory = "Glass" };
            // One threshold per tier, each with a single key field set.
            var vendorOnly = new ReceivingThreshold { VendorID = 4 };

            // A return of 1 means the receiver ranks higher: item master above item group, item
            // group above item category.
            Assert.Equal(1, item.CompareTo(group, true));
            Assert.Equal(-1, group.CompareTo(item, true));
            Assert.Equal(1, group.CompareTo(category, true));
            // A vendor-only threshold ranks below a category threshold.
            Assert.Equal(-1, vendorOnly.CompareTo(category, false));
            // Adding a vendor to an item master threshold ranks it above the item master alone.
            Assert.Equal(1, new ReceivingThreshold { ItemMasterID = 1, VendorID = 4 }.CompareTo(item, true));
        }

        [Fact]
        public void ReceivingThresholdsOnTheSameTierAreSeparatedByPercentage()
        {
            // Same item and vendor, so only the percentages can separate these two.
            var tight = new ReceivingThreshold { ItemMasterID = 1, VendorID = 4, OverReceivingPercentage = 5, UnderReceivingPercentage = 20 };
            var loose = new ReceivingThreshold { ItemMasterID = 1, VendorID = 4, OverReceivingPercentage = 10, UnderReceivingPercentage = 2 };

            // With the flag true, the lower over-receiving percentage ranks higher: 5 beats 10.
            Assert.Equal(1, tight.CompareTo(loose, true));
            Assert.Equal(-1, loose.CompareTo(tight, true));
            // With the flag false, the under-receiving percentages decide: 20 against 2, so the
            // lower one wins and tight gets -1.
            Assert.Equal(-1, tight.CompareTo(loose, false));
            // On the vendor-only tier, over-receiving 1 beats 3 under the same flag.
            Assert.Equal(1, new ReceivingThreshold { VendorID = 4, OverReceivingPercentage = 1 }.CompareTo(new ReceivingThreshold { VendorID = 4, OverReceivingPercentage = 3 }, true));
        }

        #endregion

        #region Stock unit descriptions

        [Fact]
        public void StockUnitDescriptionRoundTrips()
        {
            // The constructor takes the SKU ID and the text that ToString returns.
            var description = new StockUnitDescription(12, "SKU-12") { Version = 3, OverrideDescription = "Bay window", BrandID = 2, LineNumber = 5, BrandName = "North", IntegrationID = "X9" };

            var fromXml = new StockUnitDescription();
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(description.GetSerialization());
            // The XML loader takes the document's root element, not the document.
            fromXml.LoadSerialization(doc.DocumentElement);

            var fromBinary = new StockUnitDescription();
            fromBinary.LoadBinarySerialization(description.GetBinarySerialization());

            foreach (StockUnitDescription copy in new[] { fromXml, fromBinary })
            {
                Assert.Equal(12, copy.SKUID);
                Assert.Equal("SKU-12", copy.ToString());
                Assert.Equal(3, copy.Version);
                Assert.Equal("Bay window", copy.OverrideDescription);
                Assert.Equal(5, copy.LineNumber);
                Assert.Equal("North", copy.BrandName);
                Assert.Equal("X9", copy.IntegrationID);
            }
            // GetByLineNumber returns the very instance with LineNumber 5, passing over the
            // default description ahead of it.
            Assert.Same(description, new StockUnitDescriptionList { new StockUnitDescription(), description }.GetByLineNumber(5));
        }

        [Fact]
        public void StockUnitDescriptionWithoutOverrideStaysWithoutOne()
        {
            var description = new StockUnitDescription(1, "A");
            var fromXml = new StockUnitDescription();
            fromXml.LoadSerialization(Doc(description.GetSerialization()).DocumentElement);
            var fromBinary = new StockUnitDescription();
            fromBinary.LoadBinarySerialization(description.GetBinarySerialization());

            // A null override comes back null from both formats, not as an empty string.
            Assert.Null(fromXml.OverrideDescription);
            Assert.Null(fromBinary.OverrideDescription);
            // A BrandID never set reads back as -1 from XML.
            Assert.Equal(-1, fromXml.BrandID);
        }

        [Fact]
        public void PriceModActionsChangeStockUnitPrices()
        {
            // SetTo replaces 3.0 with 7.5.
            Assert.Equal(7.5, new StockUnitPriceModAction { Action = StockUnitPriceModActions.SetTo, ActionAmount = 7.5f }.ApplyAction(3.0));
            // IncreaseBy adds: 3.0 + 2.5 = 5.5.
            Assert.Equal(5.5, new StockUnitPriceModAction { Action = StockUnitPriceModActions.IncreaseBy, ActionAmount = 2.5f }.ApplyAction(3.0));
            // MultiplyBy through the float overload: 3 x 2 = 6.
            Assert.Equal(6f, new StockUnitPriceModAction { Action = StockUnitPriceModActions.MultiplyBy, ActionAmount = 2f }.ApplyAction(3f));

            var stockUnit = new StockUnit { UnitConfiguration = "<Unit W=\"36\" />" };
            // A whitespace-only assignment is expected to leave the earlier configuration in
            // place.
            stockUnit.UnitConfiguration = " ";
            Assert.Equal("<Unit W=\"36\" />", stockUnit.UnitConfiguration);
        }

        #endregion

        #region Centralized product filter rules

        /// <summary>
        /// Each rule matches one integer object ID, carries a date range and lists ClientA.
        /// </summary>
        private static CentralizedProductFilterRule Rule(int id, int objectId, CentralizedProductFilteringActions action)
        {
            var rule = new CentralizedProductFilterRule { RuleID = id, ObjectIDInt1 = objectId, ActionType = action, EffectiveDate = new DateTime(2024, 1, 1), EndDate = new DateTime(2024, 12, 31) };
            rule.ClientIds.Add(ClientA);
            return rule;
        }

        private static ProductGroupKey Key(int objectId)
        {
            var key = new ProductGroupKey();
            // The object ID goes into the integer slot with no linked object type, matching the
            // rule's ObjectIDInt1.
            key.SetData(LinkedObjectsForProductGroups.None, null, null, objectId, null);
            return key;
        }

        [Fact]
        public void FilterRulesDecideWhatIsHiddenOrShown()
        {
            var ruleSet = new CentralizedProductFilterRuleSet { BrandId = 3, VersionNumber = 1 };
            ruleSet.Add(Rule(1, 100, CentralizedProductFilteringActions.hide));
            ruleSet.Add(Rule(2, 200, CentralizedProductFilteringActions.show));
            var ruleSets = new CentralizedProductFilterRuleSets();
            // Rule sets are keyed by brand ID, here the same 3 as the set's BrandId.
            ruleSets.Add(3, ruleSet);

            var loaded = new CentralizedProductFilterRuleSets();
            loaded.LoadSerialization(ruleSets.GetSerialization());
            // The lookup table is built after loading and before any DetermineObjectRuleFilterType
            // call.
            loaded.BuildFilterRulesHashTable();

            CentralizedProductFilterRuleSet brand = loaded[3];
            // A hide rule gives Removed, a show rule gives Showed, and object 300, with no rule,
            // gives NotFiltered.
            Assert.Equal(FilteringTypes.RemovedByCentralizedProductRules, brand.DetermineObjectRuleFilterType(Key(100)));
            Assert.Equal(FilteringTypes.ShowedByCentralizedProductRules, brand.DetermineObjectRuleFilterType(Key(200)));
            Assert.Equal(FilteringTypes.NotFiltered, brand.DetermineObjectRuleFilterType(Key(300)));
            // The client list and the end date survive the XML round trip.
            Assert.Equal(new[] { ClientA }, brand[0].ClientIds);
            Assert.Equal(new DateTime(2024, 12, 31), brand[0].EndDate);
        }

        [Fact]
        public void FilterRulesRoundTripInBinaryAndDropDuplicates()
        {
            var ruleSet = new CentralizedProductFilterRuleSet { BrandId = 3 };
            ruleSet.Add(Rule(1, 100, CentralizedProductFilteringActions.hide));
            var copy = new CentralizedProductFilterRuleSet();
            copy.LoadBinarySerialization(ruleSet.GetBinarySerialization());
            Assert.Equal(100, copy[0].ObjectIDInt1);
            // The unused GUID object ID comes back null.
            Assert.Null(copy[0].ObjectIDGuid1);
            Assert.Equal(CentralizedProductFilteringActions.hide, copy[0].ActionType);

            var allClients = Rule(2, 200, CentralizedProductFilteringActions.show);
            // AllClients is set while ClientA is still in the rule's client list.
            allClients.AllClients = true;
            ruleSet.Add(allClients);
            // This rule repeats RuleID 1 with a different object and action.
            ruleSet.Add(Rule(1, 999, CentralizedProductFilteringActions.show));
            var reloaded = new CentralizedProductFilterRuleSet();
            reloaded.LoadSerialization(ruleSet.GetSerialization());
            // Only two rules come back: the duplicate RuleID 1 is gone, and index 1 holds the
            // all-clients rule.
            Assert.Equal(2, reloaded.Count);
            // The all-clients rule comes back with an empty client list, though ClientA was added.
            Assert.Empty(reloaded[1].ClientIds);
        }

        #endregion

        #region Quote binary serialization

        [Fact]
        public void QuoteRoundTripsInBinaryWithItsMastersAndLines()
        {
            var line = Line(2, 100, 60);
            line.Description = "Casement";
            // A line nested inside the line, so the binary form has to carry lines within lines.
            line.LineItems.Add(new clsLineItem { Number = 2, ListPrice = 7.5 });
            var quote = Quote(line);
            quote.QuoteNumber = "Q-17";
            quote.Status = QuoteStatus.Order;
            // The total is set directly with no pricing run, so it passes through serialization
            // unchanged.
            quote.TotalCustomerPrice = 215.5;
            var master = quote.LineItemMasters[0];
            master.Number = 3;
            master.UnitConfiguration = "<Unit/>";

            var copy = new clsQuotation();
            copy.LoadBinarySerialization(quote.GetBinarySerialization());

            // IDs are kept through the round trip, not regenerated.
            Assert.Equal(quote.QuotationID, copy.QuotationID);
            Assert.Equal("Q-17", copy.QuoteNumber);
            // An unset ProjectName comes back null, not empty.
            Assert.Null(copy.ProjectName);
            Assert.Equal(QuoteStatus.Order, copy.Status);
            Assert.Equal(215.5, copy.TotalCustomerPrice);
            var copyMaster = copy.LineItemMasters[0];
            Assert.Equal(master.LineItemMasterID, copyMaster.LineItemMasterID);
            Assert.Equal(3, copyMaster.Number);
            Assert.Equal("<Unit/>", copyMaster.UnitConfiguration);
            clsLineItem copyLine = copyMaster.LineItems[0];
            Assert.Equal(line.LineItemID, copyLine.LineItemID);
            Assert.Equal("Casement", copyLine.Description);
            Assert.Equal(2f, copyLine.Quantity);
            Assert.Equal(100, copyLine.CustomerPrice);
            // The nested line's list price shows that nested lines are written and read back.
            Assert.Equal(7.5, copyLine.LineItems[0].ListPrice);
        }

        #endregion
    }
}
