/*
 * xUnit tests that load the PeldaRo customisation the way the program does and drive its hooks for
 * saving, opening, ordering, SKU entry, attribute display, line cancellation, line descriptions
 * and menu options. Each test builds its own program with Program, which creates a fresh temp
 * folder, settings and databases, then gets the customisation from Load and builds quotes with
 * Quote. Tests that reach a modal dialog arm a WinForms timer first, often through WhenShown; it
 * acts on or closes the dialog, since the hook would otherwise block the test thread.
 */
using System;
using System.Data.SQLite;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NorlaNex;
using PeldaRo.SKUQuickOrderEntry;
using TenTec.Windows.iGridLib;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.NameValue;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;
using Xunit;

namespace ParadigmPlus.Tests
{
    public class PeldaRoTests
    {
        /// <summary>
        /// Format string for a line's SKUInfo extra field: {0} becomes the description and {1} the
        /// order increment that the order check tests quantities against.
        /// </summary>
        private const string SKUInfo = "<SKUInfo><skustatus>valid</skustatus><Description>{0}</Description><DefaultUOM>Each</DefaultUOM>" +
            "<CurrentUOM>Each</CurrentUOM><OrderIncrement>{1}</OrderIncrement></SKUInfo>";

        /// <summary>
        /// A program whose settings name PeldaRo as the customisation assembly (and brand 7 as its SKU
        /// brand): its local database, and the customer's local database (Braberen2, made from the
        /// schema TelreRex ships) holding two SKUs.
        /// </summary>
        private static clsApplicationObject Program()
        {
            // A new GUID-named folder per call, so tests never share databases or settings.
            string folder = Path.Combine(Path.GetTempPath(), "pp041_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            DirectoryInfo dir = new FileInfo(typeof(PeldaRoTests).Assembly.Location).Directory;
            // Walks up from the test assembly's folder until a sibling ParadigmPlus folder holds
            // LocalDatabase.sql. If no ancestor has it, dir becomes null at the root and the loop
            // throws.
            while (!File.Exists(Path.Combine(dir.FullName, "ParadigmPlus", "LocalDatabase.sql")))
                dir = dir.Parent;
            File.Copy(Path.Combine(dir.FullName, "ParadigmPlus", "LocalDatabase.sql"), Path.Combine(folder, "LocalDatabase.sql"));
            // PeldaRo.dll is the assembly Load asks the helper to create, and MittenBrandID 7 is
            // the brand the brand-filter test inserts into PKBrands.
            File.WriteAllText(Path.Combine(folder, "ParadigmPlus.settings.xml"),
                "<configuration><appSettings><add key=\"ProgrammingPointsAssembly\" value=\"PeldaRo.dll\" /></appSettings>" +
                "<CustomConfiguration><MittenBrandID>7</MittenBrandID></CustomConfiguration></configuration>");
            clsApplicationObject app = new clsApplicationObject(folder);
            // Runs before the insert below, which opens Braberen2.db3 in the same folder and
            // expects its VALDENOR_Item table to be there.
            new TelreRex.LocalDataAccess().GetAllSKUNumbers(app.AppConfig);
            using (SQLiteConnection connection = new SQLiteConnection("Data Source=" + Path.Combine(folder, "Braberen2.db3")))
            using (SQLiteCommand command = new SQLiteCommand("INSERT INTO VALDENOR_Item VALUES ('SKU-100', 'White casement'), ('SKU-200', 'Black awning')", connection))
            {
                connection.Open();
                command.ExecuteNonQuery();
            }
            // The same name is passed to AttributeDisplayConfig in the attribute display test.
            app.User.UserName = "tester";
            // the program's six note tabs, the general notes shown at quote level
            for (int i = 0; i < 6; i++)
                app.AppConfig.QuoteNoteConfigs.Add(new ZALDETIA.ApplicationConfiguration.QuoteNoteConfig { VisibleAtQuoteLevel = i == 0 });
            return app;
        }

        /// <summary>
        /// The customisation as the program loads it (the assembly its settings name, from the
        /// customisation folder), started as at launch (which reads its custom configuration).
        /// </summary>
        private static AProgrammingPoints Load(clsApplicationObject App)
        {
            // The customisation assembly is looked up beside the test assembly, so PeldaRo.dll
            // must be copied into the test output folder.
            string customisationFolder = Path.GetDirectoryName(typeof(PeldaRoTests).Assembly.Location);
            AProgrammingPoints points = ProgrammingPointsHelper.CreateProgrammingPoints(App.AppConfig, customisationFolder);
            // Starts the customisation with no command-line arguments. Tests that set AlviLin
            // configuration values rely on this call having run first.
            points.BeforeLaunchBraberen(new BeforeLaunchBraberenInfo(App, new string[0]));
            return points;
        }

        /// <summary>A quote whose custom header holds the given fields, with a SKU line per (number, quantity, order increment).</summary>
        private static clsQuotation Quote(string CustomHeader, params Tuple<string, float, int>[] Skus)
        {
            // ExtraFields starts as ten empty strings so hooks can index into it; the
            // shipping-zone test reads index 4 back.
            clsQuotation quote = new clsQuotation { QuotationID = Guid.NewGuid(), Status = QuoteStatus.Entered, QuoteHeader = new clsQuoteHeader(), ShipDate = DateTime.Today.AddDays(7),
                ExtraFields = new System.Collections.ArrayList(System.Collections.ArrayList.Repeat(string.Empty, 10)) };
            // CustomHeader is inserted as raw XML, so callers pass well-formed elements. An empty
            // string leaves an empty CustomQuoteHeader.
            quote.QuoteHeader.QuoteHeaderXML = "<QuoteHeaderXML><QuoteHeaderData><QuoteHeader><customcontrol><CustomQuoteHeader>" + CustomHeader +
                "</CustomQuoteHeader></customcontrol></QuoteHeader></QuoteHeaderData></QuoteHeaderXML>";
            foreach (Tuple<string, float, int> sku in Skus)
            {
                // Masters are numbered from the current count, so the first tuple gets 1 and the
                // second gets 2.
                clsLineItemMaster lim = new clsLineItemMaster(quote.LineItemMasterCount() + 1) { Quantity = sku.Item2 };
                clsLineItem line = new clsLineItem { Quantity = sku.Item2, DealerPrice = 10 };
                // Index 10 of the line's extra fields carries the SKU number. The SKU entry test
                // reads it back from there after the removal.
                line.ExtraFields[10] = sku.Item1;
                // For example, ("SKU-100", 2f, 1) yields quantity 2, description "SKU-100 item"
                // and order increment 1.
                line.ExtraDataClass.ExtraFields.Add(new clsNameValue { Name = "SKUInfo", Value = string.Format(SKUInfo, sku.Item1 + " item", sku.Item3) });
                lim.LineItems.Add(line);
                quote.LineItemMasters.Add(lim);
            }
            return quote;
        }

        /// <summary>Runs Act on the first open form of type T as soon as a modal loop shows it.</summary>
        private static Timer WhenShown<T>(Action<T> Act) where T : Form
        {
            // A WinForms timer only ticks while a message loop runs, so the handler fires inside
            // the modal loop of the code under test.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault();
                // A form can be in OpenForms before it is shown; waiting for Visible lets Act
                // touch a laid-out form.
                if (form != null && form.Visible)
                {
                    // Stopped before Act so that a message loop pumped by Act cannot run the
                    // handler a second time.
                    timer.Stop();
                    Act(form);
                }
            };
            timer.Start();
            // Returned so the caller disposes it with using once the hook returns.
            return timer;
        }

        private static T Find<T>(Control Form, string Name) where T : Control
        {
            // Searches nested controls. Single throws when the name matches no control or more
            // than one, which makes the test fail.
            return (T)Form.Controls.Find(Name, true).Single();
        }

        [Fact]
        public void TheLoadedCustomisationChecksAQuoteOnSaveAndClearsItsNaNPrices()
        {
            clsApplicationObject app = Program();
            AProgrammingPoints points = Load(app);
            clsQuotation quote = Quote("<ShipToJobsite>No</ShipToJobsite>", Tuple.Create("SKU-100", 2f, 1));
            clsLineItem line = quote.LineItemMasters[0].LineItems[0];
            // A NaN customer price that the save hooks are expected to reset to 0.
            line.CustomerPrice = double.NaN;

            quote.IsNewQuote = true;
            // the main window's quote tab stores a new quote between the save hooks
            new ZALDETIA.ParadigmPlus.ClientApplication.UserControls.QuoteControl { ProgrammingPoints = points }.AddQuoteTab(quote, app, false, string.Empty, true, null);

            // Confirms the loaded type is the customisation class, not a default implementation.
            Assert.Equal("PeldaRo.PeldaRo", points.GetType().FullName);
            Assert.Equal(0.0, line.CustomerPrice);
            // The dealer price that Quote set stays 10, so only the NaN price was cleared.
            Assert.Equal(10.0, line.DealerPrice);
            clsQuotation stored = new clsQuotation { QuotationID = quote.QuotationID };
            // LoadQuote succeeding shows the new quote was written to the local database during
            // AddQuoteTab.
            Assert.True(app.LocalDataAccess.LoadQuote(ref stored));
        }

        [Fact]
        public void ADealerQuoteWhoseShippingZoneIsNotInTheLocalListIsSaved()
        {
            clsApplicationObject app = Program();
            AProgrammingPoints points = Load(app);
            clsQuotation quote = Quote("<ShipToJobsite>No</ShipToJobsite>", Tuple.Create("SKU-100", 2f, 1));
            // A random GUID cannot be in the local shipping-zone list; the save must still return
            // true.
            quote.ShippingZoneID = Guid.NewGuid();

            Assert.True(points.BeforeQuoteSave(new BeforeQuoteSaveParameter(app, quote)));
            Assert.Equal("0", quote.ExtraFields[4]);
        }

        [Fact]
        public void AStoredQuoteOpensInATabThroughTheCustomisationsQuoteOpenHooks()
        {
            clsApplicationObject app = Program();
            clsQuotation quote = Quote("");
            // The archive entry passed to FindQuote below holds only the ID, so the quote must be
            // found in storage through the open hooks.
            app.DataAccess.SaveQuote(quote);
            // the main window's projects pane opens a found quote (the local store keeps no header) into the quote tabs
            var tabs = new ZALDETIA.ParadigmPlus.ClientApplication.UserControls.QuoteControl { ProgrammingPoints = Load(app) };
            var projects = new ZALDETIA.ParadigmPlus.ClientApplication.UserControls.ProjectControl();
            projects.Initialize(app, tabs);
            projects.FindQuote(new QuoteArchiveBaseList { new QuoteArchiveBase { QuotationID = quote.QuotationID } }, false, false, false);

            Assert.Equal(quote.QuotationID, tabs.Quotes.Single().QuotationID);
        }

        [Fact]
        public void AnExpiredQuoteOpensReadOnlyWithTheExpirationMessageAndAStillValidOneOpensAsItIs()
        {
            clsApplicationObject app = Program();
            AProgrammingPoints points = Load(app);
            clsQuotation expired = Quote(""), valid = Quote("");
            // With QuoteExpiration at 30 days, a quote created 40 days ago is past the limit and
            // one created 25 days ago is within it.
            expired.CreationDate = DateTime.Today.AddDays(-40);
            valid.CreationDate = DateTime.Today.AddDays(-25);
            string caption = null;
            // QuoteExpiration is static and shared by all tests, so the previous value is restored
            // in finally.
            int? previous = AlviLin.VALDENORCustomConfiguration.QuoteExpiration;
            AlviLin.VALDENORCustomConfiguration.QuoteExpiration = 30;
            try
            {
                using (Timer timer = new Timer { Interval = 50 })
                {
                    // Closes every open form whose type name contains MessageBox and keeps the
                    // caption of the last one closed. Without this, the expired quote's message
                    // box would block the test.
                    timer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name.Contains("MessageBox")).ToList().ForEach(f => { caption = f.Text; f.Close(); });
                    timer.Start();
                    // The valid quote is opened first, so the caption asserted below is from the
                    // expired quote's message.
                    Assert.True(points.AfterQuoteOpen(valid, app));
                    Assert.True(points.AfterQuoteOpen(expired, app));
                }
            }
            finally
            {
                AlviLin.VALDENORCustomConfiguration.QuoteExpiration = previous;
            }

            Assert.False(valid.ReadOnly);
            Assert.True(expired.ReadOnly);
            Assert.Equal("Quote Open", caption);
        }

        [Fact]
        public void AFoundQuoteCarriesTheBrandsTheFilterAllowsWhichTurnOnTheSkuButton()
        {
            clsApplicationObject app = Program();
            AProgrammingPoints points = Load(app);
            // Grants the SKU order entry right, so the button's state depends only on the brands
            // the quote allows.
            app.User.SecurityXML = "<Security><MTN_CanAccessSKUOrderEntry>1</MTN_CanAccessSKUOrderEntry></Security>";
            using (SQLiteConnection connection = new SQLiteConnection("Data Source=" + app.LocalDataAccess.DatabaseFile))
            using (SQLiteCommand command = new SQLiteCommand("INSERT INTO PKBrands VALUES (1, 1, 7, 'Mitten')", connection))
            {
                connection.Open();
                command.ExecuteNonQuery();
            }
            // Each call saves and finds a fresh quote, so BrandsAllowed is worked out under
            // whatever BrandFilter is set at that moment.
            Func<clsQuotation> find = () =>
            {
                clsQuotation stored = Quote("");
                app.DataAccess.SaveQuote(stored);
                var tabs = new ZALDETIA.ParadigmPlus.ClientApplication.UserControls.QuoteControl { ProgrammingPoints = points };
                var projects = new ZALDETIA.ParadigmPlus.ClientApplication.UserControls.ProjectControl();
                projects.Initialize(app, tabs);
                projects.FindQuote(new QuoteArchiveBaseList { new QuoteArchiveBase { QuotationID = stored.QuotationID } }, false, false, false);
                return tabs.SelectedQuote;
            };

            // without a brand filter a quote allows no brand: the button is off
            Assert.False(points.CustomIntegrationButtonEnabled(app, find()));
            // With this filter the found quote carries the user's brands; here that is only brand
            // 7, which turns the button on.
            app.AppConfig.BrandFilter = ZALDETIA.CommonLibrary.Brands.BrandFilterType.BrandsAvailableToUser;
            clsQuotation found = find();
            Assert.Equal(new[] { 7 }, found.BrandsAllowed);
            Assert.True(points.CustomIntegrationButtonVisible(app));
            Assert.True(points.CustomIntegrationButtonEnabled(app, found));
        }

        [Fact]
        public void TheOrderCheckPassesQuantitiesThatFitTheOrderIncrement()
        {
            clsApplicationObject app = Program();
            // 24 is exactly 2 × 12, so the check passes. No timer is set here, so a validation
            // dialog would block this call.
            clsQuotation quote = Quote("<RequestedDateType>Ship</RequestedDateType>", Tuple.Create("SKU-100", 24f, 12));

            Assert.True(Load(app).BeforeQuoteOrder(new BeforeQuoteOrderParameters(app, quote)));
        }

        [Fact]
        public void TheOrderCheckListsQuantitiesOffTheOrderIncrementAndGoesOnOnlyWhenIgnored()
        {
            clsApplicationObject app = Program();
            AProgrammingPoints points = Load(app);
            // 25 is not a multiple of 12 (remainder 1), while 3 fits an increment of 1. So only
            // SKU-100 should be reported.
            clsQuotation quote = Quote("<RequestedDateType>Ship</RequestedDateType>", Tuple.Create("SKU-100", 25f, 12), Tuple.Create("SKU-200", 3f, 1));
            string listed = null;

            // Reads the second column of the first listed row, then cancels the dialog, which
            // makes the hook return false.
            using (WhenShown<PeldaRo.FormMTNOrderValidationErrors>(f => { listed = f.Controls.OfType<ListView>().Single().Items[0].SubItems[1].Text; f.DialogResult = DialogResult.Cancel; }))
                Assert.False(points.BeforeQuoteOrder(new BeforeQuoteOrderParameters(app, quote)));
            Assert.Contains("12", listed);
            // Choosing Ignore on the same dialog lets the order go ahead, so the hook returns
            // true.
            using (WhenShown<PeldaRo.FormMTNOrderValidationErrors>(f => f.DialogResult = DialogResult.Ignore))
                Assert.True(points.BeforeQuoteOrder(new BeforeQuoteOrderParameters(app, quote)));
        }

        [Fact]
        public void TheSkuQuickOrderEntryListsTheQuotesSkusAndRemovesOneOnAccept()
        {
            clsApplicationObject app = Program();
            AProgrammingPoints points = Load(app);
            clsQuotation quote = Quote("", Tuple.Create("SKU-100", 2f, 1), Tuple.Create("SKU-200", 3f, 1));
            RunCustomIntegrationData data = new RunCustomIntegrationData(app, quote);
            object[] shown = null;

            using (WhenShown<FormSKUEntry>(form =>
            {
                iGrid grid = Find<iGrid>(form, "SKUGrid");
                // Only rows keyed LineItemRow are SKU lines. The grid may hold other rows, so
                // their grid indexes can differ from their positions in this array.
                iGRow[] skuRows = grid.Rows.Cast<iGRow>().Where(r => r.Key == "LineItemRow").ToArray();
                shown = skuRows.Select(r => r.Cells["SKUNumber"].Value).ToArray();
                // The selection is made on the DataGridView inside the iGrid, using the grid index
                // of the second SKU row (SKU-200).
                DataGridView view = grid.Controls.OfType<DataGridView>().Single();
                view.ClearSelection();
                view.Rows[skuRows[1].Index].Cells[0].Selected = true;
                Find<Button>(form, "btnRemove").PerformClick();
                // Accepting after the removal must mark the quote for a full update and leave only
                // SKU-100 on it.
                Find<Button>(form, "btnAccept").PerformClick();
            }))
                points.RunCustomIntegration(data);

            Assert.Equal(new object[] { "SKU-100", "SKU-200" }, shown);
            Assert.Equal(DirtyStatus.FullUpdate, data.QuoteDirtyStatus);
            Assert.Equal(new[] { "SKU-100" }, quote.LineItemMasters.Cast<clsLineItemMaster>().Select(m => m.LineItems[0].ExtraFields[10].ToString()).ToArray());
        }

        [Fact]
        public void TheAttributeDisplayOfTheCustomisationOpensOnTheQuote()
        {
            clsApplicationObject app = Program();
            // The master is tied to the window-and-door configurator, which the attribute display
            // is built for.
            Guid configurator = app.DataAccess.GetConfiguratorID(ConfiguratorTypes.WindowAndDoor);
            clsQuotation quote = new clsQuotation();
            clsLineItemMaster master = AttributeDisplayDataTests.Master(1, AttributeDisplayDataTests.UnitConfiguration(AttributeDisplayDataTests.Question("Colour", "White", "")));
            master.ConfiguratorID = configurator;
            quote.LineItemMasters.Add(master);
            BeforeAttributeDisplayFormInfo info = new BeforeAttributeDisplayFormInfo();
            AttributeDisplayConfig config = new AttributeDisplayConfig(Path.Combine(app.AppPath, "NorlaNex.dll"), "tester");

            // The hook returns true and places its own form in info.IAttributeDisplay, which the
            // next line checks by type.
            Assert.True(Load(app).BeforeAttributeDisplay(info, new BeforeAttributeDisplayParams(app, quote, SystemIcons.Application, false, false, null, config, null, false, false, false, true)));
            using (VALDENORFormAttributeDisplay form = Assert.IsType<VALDENORFormAttributeDisplay>(info.IAttributeDisplay))
            {
                // Shown and pumped once so the form's load code fills the attribute grid before it
                // is read.
                form.Show();
                Application.DoEvents();
                iGrid grid = Find<iGrid>(form, "iGridAttributes");
                // The column is found by its header text, so the test does not depend on column
                // order.
                iGCol colour = grid.Cols.Cast<iGCol>().Single(c => c.Text.ToString() == "Colour");
                Assert.Equal("White", grid.Rows[0].Cells[colour.Index].Value);
                Assert.True(form.AllowEditLineItem);
            }
        }

        [Fact]
        public void ALineReleasedToManufacturingCannotBeCanceledByAUserBarredFromIt()
        {
            clsApplicationObject app = Program();
            AProgrammingPoints points = Load(app);
            clsLineItemMaster lim = new clsLineItemMaster(1);
            // A planned line expected to be released to manufacturing three days from now.
            lim.LineItems.Add(new clsLineItem { ManufacturingStatus = ManufacturingStatus.Planned, ExpectedReleaseToManufacturingDate = DateTime.Today.AddDays(3) });

            // Without the security flag, the incoming Yes is kept.
            Assert.Equal(CanLineBeCanceled.Yes, points.LineCanBeCanceled(new LineCancellationInputParams(app, new clsQuotation(), lim, CanLineBeCanceled.Yes)));
            app.User.SecurityXML = "<Security><VALDENOR_CannotCancelAfterManufacturingRelease>1</VALDENOR_CannotCancelAfterManufacturingRelease></Security>";
            // With the flag set, the same line while its release date is still three days away
            // cannot be canceled.
            Assert.Equal(CanLineBeCanceled.No, points.LineCanBeCanceled(new LineCancellationInputParams(app, new clsQuotation(), lim, CanLineBeCanceled.Yes)));
            lim.LineItems[0].ExpectedReleaseToManufacturingDate = DateTime.Today;
            // Once the expected release date is today, the flagged user gets Yes again.
            Assert.Equal(CanLineBeCanceled.Yes, points.LineCanBeCanceled(new LineCancellationInputParams(app, new clsQuotation(), lim, CanLineBeCanceled.Yes)));
        }

        [Fact]
        public void ACombinedRowOfASpecialOrderUnitIsDescribedAsSpecial()
        {
            clsApplicationObject app = Program();
            AProgrammingPoints points = Load(app);
            clsLineItemMaster lim = new clsLineItemMaster(1) { Description = "Casement" };
            lim.LineItems.Add(new clsLineItem { Description = "Casement", SpecialOrderUnit = true });

            // Only the combined display gets the "Special" prefix; the line master row keeps its
            // plain description.
            Assert.Equal("Special Casement", points.GetLineItemControlDescription(new LineItemControlDescriptionParam(new clsQuotation(), lim, null, app, LineItemDisplayType.Combined)));
            Assert.Equal("Casement", points.GetLineItemControlDescription(new LineItemControlDescriptionParam(new clsQuotation(), lim, null, app, LineItemDisplayType.LineMaster)));
        }

        [Fact]
        public void TheDelayedReleaseMenuOptionIsOfferedOnlyToUsersWhoMayScheduleIt()
        {
            clsApplicationObject app = Program();
            AProgrammingPoints points = Load(app);

            // A user without the scheduling right gets no custom menu options at all.
            Assert.Empty(points.GetCustomMenuOptions(new GetCustomerCPMenuOptionsParameters(app)));
            app.User.SecurityXML = "<Security><VALDENOR_CanScheduleDelayedRelease>1</VALDENOR_CanScheduleDelayedRelease></Security>";
            // With the right, exactly one option is offered. It must carry a click handler for the
            // menu to act on.
            CustomerCPMenuOption option = Assert.Single(points.GetCustomMenuOptions(new GetCustomerCPMenuOptionsParameters(app)));
            Assert.Equal("Delayed Release", option.Name);
            Assert.NotNull(option.ClickEvent);
        }
    }
}
