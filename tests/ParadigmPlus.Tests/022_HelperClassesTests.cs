/*
 * Runs the quote helper classes against in-memory quotes. They cover pricing, taxes, copies and
 * alternates, export, the workflow engine, global changes, setup charges, special and service
 * orders, PK update summaries and configurator suggestions. AppObject builds a fresh application
 * object per test over a temp folder holding a copy of LocalDatabase.sql. Sql writes rows into
 * that object's local database, and Quote makes the one-line quote most tests start from and then
 * adjust. Two AProgrammingPoints subclasses let a test fix a tiered promotion or a workflow
 * template; other tests use the points ProgrammingPointsHelper creates from the app config.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Drawing;
using System.IO;
using System.Xml;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.Controls.RenderControl.Primes;
using ZALDETIA.HelperClasses;
using ZALDETIA.HelperClasses.Resources;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;
using ZALDETIA.ProgrammingPoints;
using ZALDETIA.UpdatePK;
using ZALDETIA.UpdatePKBusinessLogic;
using Xunit;

namespace ParadigmPlus.Tests
{
    /// <summary>
    /// No state is shared between tests: each builds its own application object in its own temp
    /// folder, so rows one test inserts are never seen by another.
    /// </summary>
    public class HelperClassesTests
    {
        /// <summary>
        /// Climbs from the test assembly's folder until a directory containing
        /// ParadigmPlus/LocalDatabase.sql is found, copies that script into a new temp folder and
        /// builds the application object on that folder. If no ancestor holds the script, dir
        /// reaches the root's null parent and the loop throws.
        /// </summary>
        private static clsApplicationObject AppObject()
        {
            string folder = Path.Combine(Path.GetTempPath(), "hc_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            DirectoryInfo dir = new DirectoryInfo(Path.GetDirectoryName(typeof(HelperClassesTests).Assembly.Location));
            while (!File.Exists(Path.Combine(dir.FullName, "ParadigmPlus", "LocalDatabase.sql")))
                dir = dir.Parent;
            File.Copy(Path.Combine(dir.FullName, "ParadigmPlus", "LocalDatabase.sql"), Path.Combine(folder, "LocalDatabase.sql"));
            return new clsApplicationObject(folder);
        }

        /// <summary>Runs SQL (values as @p0, @p1 ...) on the application's local database.</summary>
        private static void Sql(clsApplicationObject appObject, string sql, params object[] values)
        {
            // Each value is bound as @p0, @p1 and so on in argument order, so one placeholder can
            // appear several times, as @p0 does in every row of the ClientDiscounts insert; each
            // call opens and disposes its own connection.
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + appObject.AppConfig.LocalBrabeRenDatabase))
            using (SQLiteCommand cmd = new SQLiteCommand(sql, conn))
            {
                conn.Open();
                for (int i = 0; i < values.Length; i++)
                    cmd.Parameters.AddWithValue("@p" + i, values[i]);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// One master (brand 7, display number 1) holding one taxable unit line of quantity 2 at
        /// the given list price, on an entered quote with percentage markup and a 0.25 margin
        /// preference.
        /// </summary>
        private static clsQuotation Quote(double listPrice)
        {
            clsQuotation quote = new clsQuotation { Status = QuoteStatus.Entered, MarkupType = MarkupTypes.Percentage, MarginPctPreference = 0.25f };
            clsLineItemMaster lim = new clsLineItemMaster(1) { BrandID = 7, NumberForDisplay = 1 };
            lim.LineItems.Add(new clsLineItem { Description = "casement", Quantity = 2, ListPrice = listPrice, ConfiguratorType = ConfiguratorTypes.Unit, CustomerIsTaxable = true });
            quote.LineItemMasters.Add(lim);
            return quote;
        }

        /// <summary>
        /// A 20 discount on list 200 is expected to give dealer price 200 × (1 − 0.20) = 160.
        /// UpdateMargin then applies the 0.25 percentage markup, and 160 × 1.25 = 200 is the
        /// expected customer price.
        /// </summary>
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

        /// <summary>
        /// Invoiced and acknowledged quotes are refused and keep the dealer price of 0 they started
        /// with; turning on UpdateCertifedPricing lets the acknowledged quote through.
        /// </summary>
        [Fact]
        public void PricingUpdateLeavesInvoicedAndUncertifiedAcknowledgedQuotesAlone()
        {
            clsApplicationObject appObject = AppObject();
            AProgrammingPoints points = ProgrammingPointsHelper.CreateProgrammingPoints(appObject.AppConfig, appObject.AppPath);
            clsQuotation invoiced = Quote(200), acknowledged = Quote(200);
            invoiced.Status = QuoteStatus.OrderInvoiced;
            acknowledged.Status = QuoteStatus.Acknowledged;

            Assert.False(PricingHelper.UpdatePricing(invoiced, 20, appObject, points));
            Assert.False(PricingHelper.UpdatePricing(acknowledged, 20, appObject, points));
            Assert.Equal(0, invoiced.LineItemMasters[0].LineItems[0].DealerPrice);
            Assert.Equal(0, acknowledged.LineItemMasters[0].LineItems[0].DealerPrice);

            appObject.AppConfig.UpdateCertifedPricing = true;
            Assert.True(PricingHelper.UpdatePricing(acknowledged, 20, appObject, points));
        }

        /// <summary>
        /// Division markup at 0.5: the 10 discount takes dealer price from 100 to 90, and the
        /// customer price is 90 / (1 − 0.5) = 180.
        /// </summary>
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

        /// <summary>
        /// The first call copies the code's ID onto the quote and its two rates onto the line and
        /// returns true; repeating it with the same code is expected to return false.
        /// </summary>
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

        /// <summary>
        /// A master with a configurator ID and MissingPK set is expected to make
        /// QuoteCanBeCopiedReactive return a non-null result, so the copy is refused.
        /// </summary>
        [Fact]
        public void QuoteWithALineOnAMissingPKCannotBeCopied()
        {
            clsApplicationObject appObject = AppObject();
            clsQuotation quote = Quote(100);
            quote.LineItemMasters[0].ConfiguratorID = Guid.NewGuid();
            quote.LineItemMasters[0].MissingPK = true;

            Assert.NotNull(CopyQuoteHelper.QuoteCanBeCopiedReactive(quote, appObject, false));
        }

        /// <summary>
        /// The client has discount 10 and discount 25 for book 4, under the older and the newer
        /// effective date, and 40 for book 5. Moving the quote to book 4 is expected to give 100 ×
        /// (1 − 0.25) = 75. The later-dated discount of the chosen book therefore wins, and book
        /// 5's rate is not used.
        /// </summary>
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

        /// <summary>
        /// The client's ReleaseScreensOption is 1; the unit line takes the new ship date but the
        /// screen line nested under it does not.
        /// </summary>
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

        /// <summary>A customer's programming points offering one tiered promotion for every brand.</summary>
        private class TieredPoints : AProgrammingPoints
        {
            /// <summary>
            /// Whatever is assigned here is handed back as the best promotion on every call, for
            /// any brand.
            /// </summary>
            public CustomerPriceItem Promotion;

            public override bool DoesTieredPricingExistForBrand(DoesTieredPricingExistForBrandParameters Param) => true;

            public override bool GetBestTieredPromotion(GetBestTieredPromotionParameters Param)
            {
                Param.Results.BestTieredPromotion = Promotion;
                return true;
            }
        }

        /// <summary>
        /// Brand 7 has two lines: the first at dealer 75 × quantity 2 = 150, the second at 150 × 1
        /// = 150. Each holds half of the 300 dealer total and so gets 300 of the promotion's 600.
        /// Per unit that is 300 / 2 = 150 for the first line and 300 / 1 = 300 for the second.
        /// </summary>
        [Fact]
        public void TieredPromotionSpreadsItsCustomerPriceOverTheBrandsLinesByDealerShare()
        {
            clsApplicationObject appObject = AppObject();
            clsQuotation quote = Quote(100);
            clsLineItem first = quote.LineItemMasters[0].LineItems[0];
            first.DealerPrice = 75;
            clsLineItemMaster other = new clsLineItemMaster(2) { BrandID = 7 };
            clsLineItem second = new clsLineItem { Quantity = 1, DealerPrice = 150 };
            other.LineItems.Add(second);
            quote.LineItemMasters.Add(other);

            PricingHelper.UpdateMarginWithTieredPromotion(new TieredPoints { Promotion = new CustomerPriceItem { CustomerPrice = 600 } }, quote, appObject, false);

            Assert.Equal(150, first.CustomerPrice);
            Assert.Equal(300, second.CustomerPrice);
        }

        #region Copy, alternate and new line IDs

        /// <summary>A quote of two lines, the second of them cancelled.</summary>
        private static clsQuotation QuoteWithCanceledLine()
        {
            clsQuotation quote = Quote(100);
            quote.QuotationName = "Kitchen";
            clsLineItemMaster canceled = new clsLineItemMaster(2) { BrandID = 7 };
            // The second master's only line is cancelled; the copy and alternate tests expect that
            // whole master to be left out.
            canceled.LineItems.Add(new clsLineItem { Quantity = 1, Canceled = CanceledStatus.True });
            quote.LineItemMasters.Add(canceled);
            return quote;
        }

        /// <summary>
        /// The copy is expected to get a new quote ID that points back at the source quote and
        /// source master, and to leave out the cancelled master. ClientID is blanked between the
        /// two copy steps, and the second step is expected to restore the source's client.
        /// </summary>
        [Fact]
        public void CopyDropsCanceledLinesKeepsTheClientAndPointsBackAtTheSource()
        {
            clsApplicationObject appObject = AppObject();
            clsQuotation quote = QuoteWithCanceledLine();
            quote.ClientID = Guid.NewGuid();
            AProgrammingPoints points = ProgrammingPointsHelper.CreateProgrammingPoints(appObject.AppConfig, appObject.AppPath);

            clsQuotation copy = CopyQuoteHelper.CreateCloneBeforeNewQuoteForm(quote, appObject, null);
            copy.ClientID = Guid.Empty;
            CopyQuoteHelper.ProcessCopyAfterNewQuoteForm(quote, copy, appObject, true, false, false, points);

            Assert.NotEqual(quote.QuotationID, copy.QuotationID);
            Assert.Equal(quote.QuotationID, copy.SourceQuoteID);
            Assert.Equal(quote.ClientID, copy.ClientID);
            Assert.Equal(1, copy.LineItemMasterCount());
            Assert.Equal(quote.LineItemMasters[0].LineItemMasterID, copy.LineItemMasters[0].SourceLineItemMaster);
        }

        /// <summary>
        /// A line of quantity 0 does not drop its master: the copy still holds one master.
        /// </summary>
        [Fact]
        public void CopyKeepsALineOfZeroQuantityThatHasNoPOLine()
        {
            clsApplicationObject appObject = AppObject();
            clsQuotation quote = Quote(100);
            quote.LineItemMasters[0].LineItems[0].Quantity = 0;
            AProgrammingPoints points = ProgrammingPointsHelper.CreateProgrammingPoints(appObject.AppConfig, appObject.AppPath);

            clsQuotation copy = CopyQuoteHelper.CreateCloneBeforeNewQuoteForm(quote, appObject, null);
            CopyQuoteHelper.ProcessCopyAfterNewQuoteForm(quote, copy, appObject, true, false, false, points);

            Assert.Equal(1, copy.LineItemMasterCount());
        }

        /// <summary>
        /// The alternate gets the name prefixed with "Alternate of ". Only the first master is
        /// listed in LineItemMastersToCopy and copied, with the source master recorded as
        /// OriginalLineItemMasterID. A null from AlternateCanBeCreatedReactive means an alternate
        /// may be created.
        /// </summary>
        [Fact]
        public void AlternateTakesThePrefixedNameAndOnlyTheLinesWithoutCanceledItems()
        {
            clsApplicationObject appObject = AppObject();
            clsQuotation quote = QuoteWithCanceledLine();
            AProgrammingPoints points = ProgrammingPointsHelper.CreateProgrammingPoints(appObject.AppConfig, appObject.AppPath);
            CreateAlternateOptionsBase settings = new CreateAlternateOptionsBase();

            clsQuotation alternate = CreateAlternateStatic.CloneQuoteForAlternate(appObject, quote, settings, true, false, points);

            Assert.True(alternate.IsAlternateQuote);
            Assert.Equal("Alternate of Kitchen", alternate.QuotationName);
            Assert.Equal(new[] { quote.LineItemMasters[0].LineItemMasterID }, settings.LineItemMastersToCopy);
            Assert.Equal(1, alternate.LineItemMasterCount());
            Assert.Equal(quote.LineItemMasters[0].LineItemMasterID, alternate.LineItemMasters[0].OriginalLineItemMasterID);
            Assert.Null(CreateAlternateStatic.AlternateCanBeCreatedReactive(quote, appObject, false));
        }

        /// <summary>
        /// Only the screen's ID is listed, so only the screen gets a new ID, keeping the old one as
        /// OriginalLineItemID, while the unit keeps its own. A second call with the same list finds
        /// no line still carrying that ID and returns false.
        /// </summary>
        [Fact]
        public void NewLineIDsReplaceOnlyTheListedIDsDownTheTree()
        {
            clsLineItem unit = new clsLineItem(), screen = new clsLineItem();
            unit.LineItems.Add(screen);
            Guid unitID = unit.LineItemID, screenID = screen.LineItemID;

            Assert.True(LineItemHelper.GenerateNewLineItemIDs(unit, new List<Guid> { screenID }));

            Assert.Equal(unitID, unit.LineItemID);
            Assert.NotEqual(screenID, screen.LineItemID);
            Assert.Equal(screenID, screen.OriginalLineItemID);
            Assert.False(LineItemHelper.GenerateNewLineItemIDs(unit, new List<Guid> { screenID }));
        }

        #endregion

        #region Export

        /// <summary>
        /// One frame layer with a single line is serialised into the line's native drawing primes.
        /// Exporting with drawings gives a dxf holding LINE and a bmp whose Base64 text begins with
        /// Qk, the encoding of the BM bitmap file signature. Exporting without drawings leaves
        /// serializeddrawingprimes and dxf empty.
        /// </summary>
        [Fact]
        public void ExportWithDrawingsRendersTheLinesDrawingAndWithoutBlanksIt()
        {
            clsQuotation quote = Quote(100);
            clsLineItem line = quote.LineItemMasters[0].LineItems[0];
            PrimeContainer drawing = new PrimeContainer();
            LayerContainer frame = new LayerContainer("Frame");
            frame.AddPrime(new DrawLine(0, 0, 20, 0, 0.1f, Color.White, 0));
            drawing.oLayers.Add(frame);
            using (MemoryStream primes = (MemoryStream)new PrimeConverter().ConvertPrimeToStream(new ArrayList { drawing }))
                line.SerializedDrawingPrimesNative = primes.ToArray();

            XmlDocument with = new XmlDocument(), without = new XmlDocument();
            with.LoadXml(QuoteExport.ExportQuote(quote, false, true));
            without.LoadXml(QuoteExport.ExportQuote(quote, false, false));

            XmlNode item = with.SelectSingleNode("//lineitem");
            Assert.Contains("LINE", item.SelectSingleNode("dxf").InnerText);
            Assert.StartsWith("Qk", item.SelectSingleNode("bmp").InnerText);
            Assert.Equal("", without.SelectSingleNode("//lineitem/serializeddrawingprimes").InnerText);
            Assert.Equal("", without.SelectSingleNode("//lineitem/dxf").InnerText);
        }

        #endregion

        #region Workflow engine

        /// <summary>A customer's programming points that hand the workflow template in.</summary>
        private class WorkflowPoints : AProgrammingPoints
        {
            public Workflow Template;

            /// <summary>
            /// Always reports success and returns Template unchanged, so each test decides which
            /// workflow the helper receives, an empty one included.
            /// </summary>
            public override FindWorkflowResults FindWorkflow(FindWorkflowParams Param)
            {
                return new FindWorkflowResults { Success = true, WorkflowTemplate = Template };
            }
        }

        /// <summary>
        /// Today is stored as an unavailable date, so Check (start day 0, size 2) is expected to
        /// start tomorrow. Starting the workflow sets the quote's verification status to PENDING
        /// and leaves Send NOT_READY. Completing Check early is expected to raise one
        /// COMPLETED_EARLY notification whose only entry concerns Review. It should also mark Check
        /// DONE and both followers READY, with a WORKFLOW_STARTED history entry.
        /// </summary>
        [Fact]
        public void StartedWorkflowMovesTasksOffUnavailableDaysAndCompletingOneEarlyNotifiesAndReadiesItsFollowers()
        {
            clsApplicationObject appObject = AppObject();
            DateTime today = DateTime.Today;
            // The date is written as yyyy-MM-dd with the invariant culture, so the stored text
            // does not depend on the machine's culture.
            Sql(appObject, "INSERT INTO WorkflowUnavailableDates VALUES (0, @p0)", today.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture));
            Workflow template = new Workflow { WorkflowID = 5 };
            template.AddStep(new WorkflowStep { StepID = 1, Name = "Verify" });
            template.AddTask(new WorkflowTask { TaskID = 1, Name = "Check", StepID = 1, StartDay = 0, Size = 2 });
            // Send waits for Check to finish; Review must finish after Check does.
            foreach (WorkflowLinkTypes type in new[] { WorkflowLinkTypes.FINISH_TO_START, WorkflowLinkTypes.FINISH_TO_FINISH })
            {
                // IDs follow the task count: the first pass adds task 2, named Send, and the
                // second adds task 3, named Review.
                int id = template.Tasks.Count + 1;
                WorkflowTask follower = new WorkflowTask { TaskID = id, Name = id == 2 ? "Send" : "Review", StepID = 1, StartDay = 2 };
                follower.ParentTasks.Add(1);
                template.AddTask(follower);
                template.AddLink(new WorkflowLink { ParentID = 1, ChildID = id, Type = type });
            }
            clsQuotation quote = Quote(100);

            // A null return is the success case; on failure the helper returns a message, as the
            // next test shows.
            Assert.Null(WorkflowHelperShared.StartWorkflowFromServer(appObject, quote, new WorkflowPoints { Template = template }));

            QuoteWFInfo workflow = quote.QuoteWFInfo;
            QuoteTask check = workflow.Tasks.Find(t => t.TaskID == 1), next = workflow.Tasks.Find(t => t.TaskID == 2), review = workflow.Tasks.Find(t => t.TaskID == 3);
            Assert.Equal(today.AddDays(1), check.StartDate);
            Assert.Equal(QuoteVerificationStatuses.PENDING, quote.QuoteVerificationStatus);
            Assert.Equal(QuoteTaskStatuses.NOT_READY, next.Status);

            check.Type = TaskTypes.SHOW_INSTRUCTIONS;
            bool engineeringComplete = false;
            NotificationList shown = new NotificationList();
            // The first lambda collects every notification it is given into shown and returns
            // true; the second returns true for any ID.
            StartTaskResult result = WorkflowHelperShared.CompleteTask(workflow, check, false, ref engineeringComplete, quote, appObject, (w, notes, a, b) => { shown.AddRange(notes); return true; }, id => true);

            Assert.True(result.Success);
            Notification early = Assert.Single(shown);
            Assert.Equal(NotificationActions.COMPLETED_EARLY, early.Action);
            Assert.Same(review, Assert.Single(early.NotificationList).AffectedTask);
            Assert.Equal(QuoteTaskStatuses.DONE, check.Status);
            Assert.Equal(QuoteTaskStatuses.READY, next.Status);
            Assert.Equal(QuoteTaskStatuses.READY, review.Status);
            Assert.Contains(workflow.HistoryEntries, h => h.HistoryAction == HistoryAction.WORKFLOW_STARTED);
        }

        /// <summary>
        /// An empty Workflow from the points counts as no match: the helper returns the
        /// MatchingWorkflowCouldNotBeFound text and does not set the quote to PENDING.
        /// </summary>
        [Fact]
        public void WithoutAMatchingWorkflowTheQuoteIsNotStarted()
        {
            clsApplicationObject appObject = AppObject();
            clsQuotation quote = Quote(100);

            Assert.Equal(Strings.MatchingWorkflowCouldNotBeFound,
                WorkflowHelperShared.StartWorkflowFromServer(appObject, quote, new WorkflowPoints { Template = new Workflow() }));
            Assert.NotEqual(QuoteVerificationStatuses.PENDING, quote.QuoteVerificationStatus);
        }

        #endregion

        #region Global changes

        /// <summary>
        /// The master holds the original unit line (list 100), a locked unit line at 50 and a
        /// parametric line at 10, and only the first is expected as a candidate. After the master
        /// gets a configurator ID, asking with a different ID gives null. The run with discount 10
        /// is expected to give 100 × 0.9 = 90, to put the quote's Tax3 of 0.07 into DealerTax1, and
        /// to renumber the master from display number 4 to Number 1.
        /// </summary>
        [Fact]
        public void GlobalChangeCandidatesAreTheUnlockedLinesOfTheTypeAndARunRepricesAndRenumbers()
        {
            clsApplicationObject appObject = AppObject();
            clsQuotation quote = Quote(100);
            clsLineItemMaster lim = quote.LineItemMasters[0];
            lim.LineItems.Add(new clsLineItem { Quantity = 1, ListPrice = 50, ConfiguratorType = ConfiguratorTypes.Unit, IsLocked = true });
            lim.LineItems.Add(new clsLineItem { Quantity = 1, ListPrice = 10, ConfiguratorType = ConfiguratorTypes.Parametric });
            lim.NumberForDisplay = 4;
            AProgrammingPoints points = ProgrammingPointsHelper.CreateProgrammingPoints(appObject.AppConfig, appObject.AppPath);

            List<clsLineItem> candidates = GlobalChangesHelper.GetCandidateLinesForGlobalChanges(appObject, quote, points, lim, Guid.Empty, ConfiguratorTypes.Unit, false);
            Assert.Equal(new[] { lim.LineItems[0] }, candidates);
            lim.ConfiguratorID = Guid.NewGuid();
            Assert.Null(GlobalChangesHelper.GetCandidateLinesForGlobalChanges(appObject, quote, points, lim, Guid.NewGuid(), ConfiguratorTypes.Unit, false));

            quote.Tax3 = 0.07;
            GlobalChangesHelper.AfterRunGlobalChanges(quote, new List<Guid> { lim.LineItemMasterID }, false, false, 10, appObject, points);

            Assert.Equal(90, lim.LineItems[0].DealerPrice);
            Assert.Equal(0.07, lim.LineItems[0].DealerTax1);
            Assert.Equal(1, lim.Number);
        }

        [Fact]
        public void GlobalChangeSummaryTellsWhetherAllSomeOrNoChangesApplied()
        {
            clsApplicationObject appObject = AppObject();
            clsLineItemMaster lim = Quote(100).LineItemMasters[0];
            GlobalChangeResult[] codes = { GlobalChangeResult.ChangeSuccessful, GlobalChangeResult.CanceledFromConfigurator };

            // Builds one result per code for the same Color change, runs the output step and
            // returns its text lines; update must be true in each case.
            List<string> Summary(params GlobalChangeResult[] results)
            {
                GlobalChangesResultInfoList list = new GlobalChangesResultInfoList();
                foreach (GlobalChangeResult r in results)
                    list.Add(new GlobalChangesResultInfo("Color", "White", r, "", ""));
                GlobalChangesHelper.DetermineGlobalChangesToSpecificLineOutput(ref list, appObject, null, false, true, true, false, true, true, lim, null, null,
                    out bool update, out bool ui, out string limitations, out List<string> text, out bool soft, out bool hard, null, null);
                Assert.True(update);
                return text;
            }

            // A single success gives the all-applied text, while a success plus a configurator
            // cancel gives both the some-applied and the some-not-applied texts.
            Assert.Equal(new[] { Strings.AllGlobalChangesAppliedSuccessfully }, Summary(codes[0]));
            Assert.Equal(new[] { Strings.SomeGlobalChangesAppliedSuccessfully, Strings.SomeGlobalChangesWereNotApplied }, Summary(codes));
        }

        #endregion

        #region Setup charges, special orders and service orders

        /// <summary>
        /// The Mullions rule charges 5 per unit within a range of 1 to 100 and has a minimum order
        /// of 10. The parametric line's Mullions field is 3 and its quantity is 2, so 3 × 2 × 5 =
        /// 30 is expected for both list and dealer price. The 6 mullions fall short of 10, so
        /// CheckForErrors is expected to report the rule's message first.
        /// </summary>
        [Fact]
        public void SetupChargeRuleAddsAChargeForTheParametricLinesAndReportsItsMinimum()
        {
            clsApplicationObject appObject = AppObject();
            XmlDocument settings = new XmlDocument();
            settings.LoadXml("<CustomConfiguration><SetupChargeRules><Rule Name='Mullions' Description='Mullion setup' Type='Value_Per_Unit' MinimumOrderQty='10' MinimumOrderErrorMessage='Order 10 mullions'>" +
                "<Range Minimum='1' Maximum='100' Price='5' PriceType='UnitPrice'/></Rule></SetupChargeRules></CustomConfiguration>");
            appObject.AppConfig.CustomXML = settings.DocumentElement;
            clsQuotation quote = Quote(100);
            clsLineItem line = quote.LineItemMasters[0].LineItems[0];
            line.ConfiguratorType = ConfiguratorTypes.Parametric;
            line.ExtraDataClass.ExtraFields.Add(new ZALDETIA.CommonLibrary.NameValue.clsNameValue { Name = "Mullions", Value = "3" });
            AProgrammingPoints points = ProgrammingPointsHelper.CreateProgrammingPoints(appObject.AppConfig, appObject.AppPath);

            Assert.True(QuoteBasedPricing.CalculateSetupCharges(quote, -1, appObject, points));

            SetupCharge charge = quote.SetupCharges["Mullions"];
            Assert.Equal(30, charge.ListPrice);
            Assert.Equal(30, charge.DealerPrice);
            Assert.Equal(line.LineItemID, charge.LineItems[0].LineItemID);
            QuoteHeaderErrorList errors = new QuoteBasedPricing(quote, -1, appObject, points).CheckForErrors();
            Assert.Equal("Order 10 mullions", errors[0].ErrorMessage);
        }

        /// <summary>
        /// An in-process quote with no special order line cannot be engineered. Marking the line a
        /// special order that needs engineering, with an engineering time on its master, makes the
        /// quote engineerable and NoLinesNeedEngineering false. Setting the status to Finished
        /// turns NoLinesNeedEngineering true.
        /// </summary>
        [Fact]
        public void SpecialOrderLineMakesAnInProcessQuoteEngineerableUntilEngineeringFinishesIt()
        {
            clsApplicationObject appObject = AppObject();
            clsQuotation quote = Quote(100);
            quote.Status = QuoteStatus.InProcess;
            clsLineItemMaster lim = quote.LineItemMasters[0];
            clsLineItem line = lim.LineItems[0];
            Assert.False(SubmitEngineeringHelper.QuoteCanBeEngineeredProactive(appObject, quote, false, OpenedLockStatus.NotLocked));

            line.SpecialOrderUnit = true;
            lim.LastEngineeringTime = DateTime.Now;
            line.specialOrderStatus = SpecialOrderStatus.NeedForEngineering;

            Assert.True(SubmitEngineeringHelper.QuoteCanBeEngineeredProactive(appObject, quote, false, OpenedLockStatus.NotLocked));
            Assert.False(SpecialOrderHelper.NoLinesNeedEngineering(appObject, quote, lim));
            line.specialOrderStatus = SpecialOrderStatus.Finished;
            Assert.True(SpecialOrderHelper.NoLinesNeedEngineering(appObject, quote, lim));
        }

        /// <summary>
        /// The child quote holds the kept master with its quantity-2 line and a dropped master
        /// whose line has quantity 0. The first call creates a service line for the kept master and
        /// reports eNewServiceLine. Only masters in the selection dictionary remain after the
        /// update, so only the kept master stays, with quantity 2 and the OtherCharge service line
        /// among its lines. A second call returns that same line and reports
        /// eCreateServiceOrderFromService.
        /// </summary>
        [Fact]
        public void ServiceOrderKeepsTheSelectedQuantitiesAndAddsAServiceLineToEachMaster()
        {
            clsApplicationObject appObject = AppObject();
            clsQuotation child = Quote(100);
            clsLineItemMaster kept = child.LineItemMasters[0];
            clsLineItemMaster dropped = new clsLineItemMaster(2) { BrandID = 7 };
            dropped.LineItems.Add(new clsLineItem { Quantity = 0 });
            child.LineItemMasters.Add(dropped);
            var parameters = new QuoteServiceOrderHelper.GetOrCreateServiceLineFromLineItemMasterParameters { AppObject = appObject, Quote = child, LineItemMaster = kept };
            clsLineItem service = QuoteServiceOrderHelper.GetOrCreateServiceLineFromLineItemMaster(parameters);
            Assert.Equal(ServiceLineEditTypes.eNewServiceLine, parameters.EditTypeReturn);

            QuoteServiceOrderHelper.UpdateNewServiceOrderAfterLineSelection(child, new Dictionary<Guid, clsLineItem> { { kept.LineItemMasterID, service } }, null);

            Assert.Equal(ChildQuoteTypes.ServiceOrder, child.ChildType);
            Assert.Equal(1, child.LineItemMasterCount());
            Assert.Equal(2, kept.Quantity);
            Assert.Contains(service, kept.LineItems);
            Assert.Equal(ConfiguratorTypes.OtherCharge, service.ConfiguratorType);
            Assert.Same(service, QuoteServiceOrderHelper.GetOrCreateServiceLineFromLineItemMaster(parameters));
            Assert.Equal(ServiceLineEditTypes.eCreateServiceOrderFromService, parameters.EditTypeReturn);
        }

        #endregion

        #region New quote pricing, dealer price edits, PK update summaries and configurator suggestions

        /// <summary>
        /// The client row has currency 3 and Division markup; with UseMultipleCurrencies on the
        /// quote takes currency 3, and a new quote for this client is expected to use Division
        /// markup.
        /// </summary>
        [Fact]
        public void NewQuoteTakesTheClientsCurrencyAndMarkupType()
        {
            clsApplicationObject appObject = AppObject();
            Guid client = Guid.NewGuid();
            Sql(appObject, "INSERT INTO Clients (ClientID, Name, CurrencyID, MarkupType) VALUES (@p0, 'Dealer', 3, @p1)", client.ToString(), (int)MarkupTypes.Division);
            clsQuotation quote = new clsQuotation { ClientID = client };
            appObject.AppConfig.UseMultipleCurrencies = true;

            PricingHelper.SetDefaultCurrencyForQuote(quote, appObject);

            Assert.Equal(3, quote.CurrencyID);
            Assert.Equal(MarkupTypes.Division, PricingHelper.GetNewQuoteMarkupType(client, appObject));
        }

        /// <summary>
        /// The line starts at dealer price 115 with a 5 markup amount, a 0.1 markup percent and an
        /// overridden discount. After the update the override is off, the markup amount is 0 and
        /// the dealer price is 100, compared to three decimal places.
        /// </summary>
        [Fact]
        public void EditedDealerPriceLosesItsOverriddenMarkup()
        {
            clsApplicationObject appObject = AppObject();
            clsQuotation quote = Quote(100);
            clsLineItem line = quote.LineItemMasters[0].LineItems[0];
            line.DealerPrice = 115;
            line.DealerMarkupAmt = 5;
            line.DealerMarkupPct = 0.1f;
            line.OverrideDealerDiscount = true;

            Assert.True(PricingHelper.UpdateDealerPriceAfterEditingPriceMods(line, quote, appObject));

            Assert.False(line.OverrideDealerDiscount);
            Assert.Equal(0, line.DealerMarkupAmt);
            Assert.Equal(100, line.DealerPrice, 3);
        }

        /// <summary>
        /// SmartClone gives a new master in which list price goes from 100 to 120 and customer
        /// extended price from 300 to 360. Two changes are expected, list price first and then
        /// customer price, with a list difference of 20. The expected strings use "c" in the
        /// current culture, so the test holds under any culture. The customer summary puts the 60
        /// difference into the Total change.
        /// </summary>
        [Fact]
        public void UpdateToLatestPKSummarisesTheChangedPriceTotals()
        {
            clsApplicationObject appObject = AppObject();
            clsQuotation quote = Quote(100);
            clsLineItemMaster oldLIM = quote.LineItemMasters[0];
            clsLineItemMaster newLIM = oldLIM.SmartClone(1, false);
            newLIM.LineItems[0].ListPrice = 120;
            oldLIM.LineItems[0].CustomerExtendedPrice = 300;
            newLIM.LineItems[0].CustomerExtendedPrice = 360;

            List<UpdatePKChange> changes = UpdateLineItemsShared.GetPricingChanges(appObject, quote, oldLIM, newLIM, new List<int>(), null);

            Assert.Equal(2, changes.Count);
            Assert.Equal(PriceType.ListPrice, changes[0].PriceType);
            Assert.Equal(PriceType.CustomerPrice, changes[1].PriceType);
            Assert.Equal(20.0.ToString("c"), changes[0].PriceDifference);
            UpdatePKChange summary = new UpdatePKChange("Total", 0.0.ToString("c"), 0.0.ToString("c"), 0.0.ToString("c"), PriceType.CustomerPrice);
            UpdateLineItemsShared.GetCustomerPricingSummary(oldLIM, newLIM, summary);
            Assert.Equal(60.0.ToString("c"), summary.PriceDifference);
        }

        /// <summary>
        /// On a two-step quote with the default application object, the list price change is
        /// expected to show the list prices 100 and 120 themselves, with a separate TwoStepPrice
        /// change showing 90 as the new value.
        /// </summary>
        [Fact]
        public void UpdateToLatestPKOnATwoStepQuoteShowsAUserWithoutTwoStepRightsTheListPricesOwnTotals()
        {
            clsApplicationObject appObject = AppObject();
            clsQuotation quote = Quote(100);
            quote.QuoteType = QuoteTypes.TwoStep;
            clsLineItemMaster oldLIM = quote.LineItemMasters[0];
            clsLineItemMaster newLIM = oldLIM.SmartClone(1, false);
            oldLIM.LineItems[0].TwoStepPrice = 80;
            newLIM.LineItems[0].TwoStepPrice = 90;
            newLIM.LineItems[0].ListPrice = 120;

            List<UpdatePKChange> changes = UpdateLineItemsShared.GetPricingChanges(appObject, quote, oldLIM, newLIM, new List<int>(), null);

            UpdatePKChange list = changes.Find(c => c.PriceType == PriceType.ListPrice);
            Assert.Equal(new[] { 100.0.ToString("c"), 120.0.ToString("c") }, new[] { list.OldValue, list.NewValue });
            Assert.Equal(90.0.ToString("c"), changes.Find(c => c.PriceType == PriceType.TwoStepPrice).NewValue);
        }

        /// <summary>
        /// Both workflows are requested, and the provider returns one brand 7 change. Processing
        /// hands the callback a list holding that change but not the same list object, and no
        /// suggestions come back for global changes. With the default config, asking for global
        /// changes alone and with no provider returns null.
        /// </summary>
        [Fact]
        public void ConfiguratorSuggestionsAreHandedOnAsACopyAndGlobalChangesNeedTheSetting()
        {
            clsApplicationObject appObject = AppObject();
            UserConfigurationChangeList suggested = new UserConfigurationChangeList { new UserConfigurationChange { BrandID = 7 } };
            UserConfigurationChangeWorkflows both = UserConfigurationChangeWorkflows.SuggestedChanges | UserConfigurationChangeWorkflows.GlobalChanges;

            UserConfigurationChangeManager manager = UserConfigurationChangesHelper.InitializeUserConfigurationChanges(both, appObject, Quote(100), false, () => suggested);
            UserConfigurationChangeList handed = null;
            UserConfigurationChangesHelper.ProcessUserConfigurationChanges(manager, appObject, Quote(100), changes => handed = changes);

            Assert.Equal(7, Assert.Single(handed).BrandID);
            Assert.NotSame(suggested, handed);
            Assert.Empty(manager.GetSuggestedChanges(UserConfigurationChangeWorkflows.GlobalChanges));
            Assert.Null(UserConfigurationChangesHelper.InitializeUserConfigurationChanges(UserConfigurationChangeWorkflows.GlobalChanges, appObject, Quote(100), false, null));
        }

        #endregion
    }
}
