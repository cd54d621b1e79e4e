/*
 * Builds a throwaway SQLite catalogue file in the temp folder for each test, fills it with a small
 * fixed set of tables and rows, and checks what LocalDataAccess reads back from it. The
 * constructor writes the baseline schema and rows. A test may add more tables through Execute, but
 * only before Open, because Open hands the file to LocalDataAccess.Initialize. xUnit builds a new
 * instance per test, so every test gets its own file and its own LocalDataAccess. Dispose then
 * releases that object, empties the SQLite connection pools and deletes the file.
 */
using System;
using System.Collections;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Brands;
using ZALDETIA.CommonLibrary.ProductGroups;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.Data;
using Xunit;

namespace ParadigmPlus.Tests
{
    /// <summary>
    /// The catalogue jobs of part 014 on a small local SQLite catalogue made by the test.
    /// </summary>
    public class CatalogueDataTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance keeps each test's database apart, so tests running side by side
        /// never see each other's rows; the "N" format gives 32 hex digits with no dashes, which
        /// makes a plain file name.
        /// </summary>
        private readonly string m_sFile = Path.Combine(Path.GetTempPath(), "catalogue_" + Guid.NewGuid().ToString("N") + ".db3");
        /// <summary>
        /// Created empty here; it reads nothing until Open calls Initialize on it, and Dispose
        /// releases it after each test.
        /// </summary>
        private readonly LocalDataAccess m_oData = new LocalDataAccess();

        /// <summary>
        /// Writes the baseline catalogue every test starts from, with rows chosen to back specific
        /// assertions. Window set 7 'Casement' has order 1 and window set 3 'Awning' has order 2.
        /// There is a two-level tree, two DimPricing rows for code P1 group 1 at 24x36 and 36x48,
        /// and two NFRC rows for series 5 told apart by glass answer. One entry door slab is keyed
        /// by the fixed call width and height GUIDs, and there is a French name for window set 3.
        /// Statements run in the order given, so each table is created before its rows are
        /// inserted.
        /// </summary>
        public CatalogueDataTests()
        {
            Execute(
                "CREATE TABLE TemplateSettings (Name TEXT, Value TEXT);",
                "INSERT INTO TemplateSettings VALUES ('SchemaVersion', '120');",
                "CREATE TABLE ConfiguratorSettings (Name TEXT, Value TEXT);",
                "CREATE TABLE Tree (ID INTEGER, Parent INTEGER, TreeOrder INTEGER, Name TEXT, Tag TEXT, TokenNodeID INTEGER, Icon BLOB, ImageLocation TEXT, QuestionName TEXT, InfolinkURL TEXT, InfolinkIconURL TEXT, InfoLinkToolTipMessage TEXT, InfolinkURL_Child TEXT, InfolinkIconURL_Child TEXT, InfoLinkToolTipMessage_Child TEXT);",
                "INSERT INTO Tree (ID, Parent, TreeOrder, Name) VALUES (1, 0, 1, 'Windows');",
                "INSERT INTO Tree (ID, Parent, TreeOrder, Name) VALUES (2, 1, 1, 'Casements');",
                "CREATE TABLE WindowSets (WindowSetID INTEGER, Name TEXT, TreeID INTEGER, fldOrder INTEGER);",
                "INSERT INTO WindowSets VALUES (7, 'Casement', 1, 1);",
                "INSERT INTO WindowSets VALUES (3, 'Awning', 1, 2);",
                "CREATE TABLE WindowsetStandards (StandardID TEXT, QuickCode TEXT, WSID INTEGER, XML TEXT);",
                "INSERT INTO WindowsetStandards VALUES ('" + StandardID + "', 'CA3030', 7, '<Standard Name=\"3030\"/>');",
                "CREATE TABLE ProductGroups (ID INTEGER, Name TEXT, StartQuoteDate TEXT, StopQuoteDate TEXT);",
                "CREATE TABLE ProductGroupLinks (ProductGroupID INTEGER, LinkType INTEGER, ObjectIDInt INTEGER);",
                "CREATE TABLE DimPricing (PriceCode TEXT, GroupID TEXT, Width REAL, Height REAL, TotalWidthAndHeight REAL, Price REAL, PriceBook INTEGER, BizSegment TEXT, EffectiveDate TEXT, ProdGroupID INTEGER);",
                "INSERT INTO DimPricing (PriceCode, GroupID, Width, Height, TotalWidthAndHeight, Price) VALUES ('P1', '1', 24, 36, 60, 100);",
                "INSERT INTO DimPricing (PriceCode, GroupID, Width, Height, TotalWidthAndHeight, Price) VALUES ('P1', '1', 36, 48, 84, 150);",
                "CREATE TABLE DimAttrPricing (ID TEXT, Code TEXT, GroupID TEXT, Width REAL, Height REAL, AttrValue TEXT, fldDesc TEXT, BizSegment TEXT, EffectiveDate TEXT, ProdGroupID INTEGER);",
                "INSERT INTO DimAttrPricing (ID, Code, GroupID, Width, Height, AttrValue) VALUES ('" + Guid.NewGuid() + "', 'GLASS', '1', 30, 48, 'Tempered');",
                "INSERT INTO DimAttrPricing (ID, Code, GroupID, Width, Height, AttrValue) VALUES ('" + Guid.NewGuid() + "', 'GLASS', '1', 36, 36, 'Annealed');",
                "CREATE TABLE Nomenclatures (ID INTEGER, BackendName TEXT);",
                "INSERT INTO Nomenclatures VALUES (1, 'SLIDER');",
                "CREATE TABLE NomenclatureVersions (ID INTEGER, NomenclatureID INTEGER);",
                "INSERT INTO NomenclatureVersions VALUES (11, 1);",
                "CREATE TABLE NomenclatureVersionsToWindowSets (VersionID INTEGER, WindowSetID INTEGER);",
                "INSERT INTO NomenclatureVersionsToWindowSets VALUES (11, 7);",
                "CREATE TABLE WindowDimensionGroups (GroupID INTEGER, DisplayName TEXT, BackendName TEXT, GroupOrder INTEGER, DefaultExpandedState INTEGER);",
                "INSERT INTO WindowDimensionGroups VALUES (4, 'Sizes', 'Dimensions', 2, 0);",
                "CREATE TABLE NFRCValues (GroupID INTEGER, UFactor REAL, CR REAL, SHGC REAL, VT REAL, AL REAL, ExtraFields TEXT, CPD TEXT, SeriesID INTEGER, ProductTypeID INTEGER, ShapeID INTEGER, BaseProductTypeID INTEGER, ProductConfigurationID INTEGER);",
                "INSERT INTO NFRCValues (GroupID, UFactor, SHGC, SeriesID) VALUES (1, 0.30, 0.25, 5);",
                "INSERT INTO NFRCValues (GroupID, UFactor, SHGC, SeriesID) VALUES (2, 0.27, 0.21, 5);",
                "CREATE TABLE NFRCGroupsToQandA (GroupID INTEGER, QuestionGroupBackendName TEXT, QuestionBackendName TEXT, AnswerBackendName TEXT);",
                "INSERT INTO NFRCGroupsToQandA VALUES (1, 'GLASS', 'GlassType', 'DualPane');",
                "INSERT INTO NFRCGroupsToQandA VALUES (2, 'GLASS', 'GlassType', 'TriplePane');",
                "CREATE TABLE EntryDoorSlabDefinitions (ID INTEGER, Name TEXT, ImageFileName TEXT, CallWidth TEXT, CallHeight TEXT, GroupID INTEGER);",
                "INSERT INTO EntryDoorSlabDefinitions VALUES (8, '3/0 x 6/8 Half Lite', 'half.png', '" + CallWidthID + "', '" + CallHeightID + "', 0);",
                "CREATE TABLE EntryDoorSlabDefinitionToGlass (SlabDefinitionID INTEGER, GlassQuestionID TEXT, GlassAnswerID TEXT);",
                "INSERT INTO EntryDoorSlabDefinitionToGlass VALUES (8, '" + Guid.NewGuid() + "', '" + Guid.NewGuid() + "');",
                "CREATE TABLE EntryDoorSlabDefinitionToAnswer (SlabDefinitionID INTEGER, QuestionID TEXT, AnswerID TEXT);",
                // Catalogues from ClientFiltering on carry the product filter tables (empty here).
                "CREATE TABLE ProductFilters (ID INTEGER, PKClientGroupingID INTEGER);",
                "CREATE TABLE ProductFiltersToWindowSets (ProductFilterID INTEGER, WindowSetID INTEGER);",
                "CREATE TABLE TreeToClient (WindowSetID INTEGER, AlternateWSName TEXT, TreeID INTEGER, AlternateNodeName TEXT, ClientID TEXT);",
                "CREATE TABLE Translations (TableName TEXT, KeyValue TEXT, ColumnName TEXT, CultureName TEXT, TranslatedText TEXT);",
                "INSERT INTO Translations VALUES ('WindowSets', '3', 'Name', 'fr-CA', 'Auvent');");
        }

        /// <summary>
        /// Static readonly fields are set before any instance constructor runs, so the constructor
        /// can splice these into its SQL even though they are declared below it; fixed values let
        /// the tests compare against the very IDs they wrote.
        /// </summary>
        private static readonly Guid CallWidthID = new Guid("0a5e7c3d-1b2f-4c6e-8d9a-3e4f5a6b7c81");
        private static readonly Guid CallHeightID = new Guid("0a5e7c3d-1b2f-4c6e-8d9a-3e4f5a6b7c82");
        private static readonly Guid StandardID = new Guid("6f1c2b9e-4d1e-4a57-9b0c-2f4e8a6d3c11");

        /// <summary>
        /// Opens a fresh connection on the test's file for each call and runs the statements one
        /// after another with ExecuteNonQuery. SQLite creates the file on first open, which is how
        /// the constructor brings the catalogue into being. No transaction wraps the statements, so
        /// a failing one throws to the caller and leaves the earlier ones applied.
        /// </summary>
        private void Execute(params string[] Statements)
        {
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + m_sFile))
            {
                conn.Open();
                foreach (string sql in Statements)
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(sql, conn))
                    {
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>Opens the catalogue the way the configurator does (LocalDataAccess.Initialize).</summary>
        private void Open(bool EnableTranslator = false, ParadigmPlusAppConfig AppConfig = null, ClientInfo Client = null, PKDataMethods DataMethod = PKDataMethods.Database)
        {
            // Only the file, client, data method, app config and translator switch vary between
            // tests; the other arguments are fixed, null, empty or zero. A null AppConfig becomes
            // a default ParadigmPlusAppConfig, so a test only builds one when it needs a setting
            // such as UseProductGroupDates or UseExtendedMullDatabaseStructure.
            m_oData.Initialize(m_sFile, null, null, string.Empty, null, null, Client, null, DataMethod,
                AppConfig ?? new ParadigmPlusAppConfig(), 1, new Hashtable(), DateTime.Today, DateTime.Today, EnableTranslator, null,
                new BrandList(), 0, ManufacturerMeasurementTypes.DecimalInches, ManufacturerMeasurementTypes.DecimalInches, string.Empty,
                null, null, null, null, null, null, DateTime.Today, null, null, null, WebConfiguratorContext.WinForm);
        }

        public void Dispose()
        {
            // The data access object was opened on this file, so it is disposed before the file is
            // removed.
            m_oData.Dispose();
            // Pooled SQLite connections can keep the file open after their using blocks end;
            // clearing the pools lets File.Delete remove it instead of failing on a file still in
            // use.
            SQLiteConnection.ClearAllPools();
            // File.Delete does not throw when the file is already gone, which is the case after
            // MissingCatalogueIsReportedByName has deleted it.
            File.Delete(m_sFile);
        }

        /// <summary>
        /// Casement was inserted first and has fldOrder 1, yet the test expects Awning (ID 3)
        /// first, so the list order follows neither insertion nor fldOrder; both the ID and the
        /// name put Awning first.
        /// </summary>
        [Fact]
        public void WindowSetsAreListedFromTheCatalogue()
        {
            Open();

            ArrayList windowsets = m_oData.GetAllWindowsets();

            Assert.Equal(2, windowsets.Count);
            Assert.Equal(3, ((WindowSetInfo)windowsets[0]).WindowSetID);
            Assert.Equal("Casement", ((WindowSetInfo)windowsets[1]).WindowSetName);
        }

        [Fact]
        public void ProductTreeNestsTheCatalogueFolders()
        {
            Open();

            // Row 1 has Parent 0 and is the only root, and row 2 has Parent 1, so the test expects
            // one top node with row 2 as its first child.
            TreeNodeList tree = m_oData.BuildProductTreeList(false, 0);

            Assert.Single(tree);
            Assert.Equal(1, tree[0].ID);
            Assert.Equal(2, ((TreeNode)tree[0].Children[0]).ID);
        }

        [Fact]
        public void QuickCodeFindsItsWindowSetStandard()
        {
            Open();

            // CA3030 is the QuickCode of the only WindowsetStandards row, whose WSID is 7 and
            // whose StandardID is the fixed StandardID; the test expects the code typed as a
            // window set standard carrying both.
            QuickCode code = m_oData.GetQuickCode("CA3030");

            Assert.Equal(QuickCodeTypes.WindowSetStandard, code.QuickCodeType);
            Assert.Equal(7, code.WSID);
            Assert.Equal(StandardID, code.ID);
        }

        [Fact]
        public void PricingBestFitRoundsUpToTheNextSize()
        {
            Open();
            // Both codes start as NoMatch, so the assertions below also show that each call
            // overwrote its ref argument.
            PricingReturnCodes exact = PricingReturnCodes.NoMatch;
            PricingReturnCodes roundedUp = PricingReturnCodes.NoMatch;

            // 24x36 hits the first DimPricing row exactly, giving price 100. No row is 30 wide and
            // 40 high, so the next larger size, 36x48 at price 150, is expected together with the
            // rounded-up code.
            float fExact = m_oData.LookupPricingDimBestFit("P1", "1", 24, 36, ref exact, 0, null);
            float fRounded = m_oData.LookupPricingDimBestFit("P1", "1", 30, 40, ref roundedUp, 0, null);

            Assert.Equal(100f, fExact);
            Assert.Equal(PricingReturnCodes.RoundedExact, exact);
            Assert.Equal(150f, fRounded);
            Assert.Equal(PricingReturnCodes.RoundedUpBySizeRange, roundedUp);
        }

        [Fact]
        public void WindowDimensionGroupComesFromTheCatalogue()
        {
            Open();

            // Group 4 is stored with DefaultExpandedState 0, yet CurrentState is expected to be
            // Expanded, so the test pins how that stored 0 maps. NotSame on a second call expects
            // a new object each time, so a caller can change the one it holds without affecting
            // later reads.
            DimensionGroup group = m_oData.GetWindowDimensionGroup();

            Assert.Equal(4, group.GroupID);
            Assert.Equal("Sizes", group.DisplayName);
            Assert.Equal(ExpandedState.Expanded, group.CurrentState);
            Assert.NotSame(group, m_oData.GetWindowDimensionGroup());
        }

        [Fact]
        public void NfrcRatingsFollowTheWindowsGlassAnswer()
        {
            Open();
            // The window's GLASS group answers GlassType with TriplePane, which NFRCGroupsToQandA
            // maps to NFRC group 2. With SeriesID 5 the expected values are therefore 0.27 and
            // 0.21 from that row, not group 1's 0.30 and 0.25. CR was never written into the row
            // and is expected back as -1.
            QuestionList questions = new QuestionList();
            questions.Add(new Question { BackendName = "GlassType", CurrentAnswer = new Answer { BackendName = "TriplePane" } });
            QuestionGroupList groups = new QuestionGroupList();
            groups.Add(new QuestionGroup { BackendName = "GLASS", Questions = questions });
            Window window = new Window { SeriesID = 5, QuestionGroups = groups };
            float uFactor, cr, shgc, vt, al;

            bool bFound = m_oData.GetNFRCValues(window, out uFactor, out cr, out shgc, out vt, out al);

            Assert.True(bFound);
            Assert.Equal(0.27f, uFactor);
            Assert.Equal(0.21f, shgc);
            Assert.Equal(-1f, cr);
        }

        [Fact]
        public void EntryDoorSlabsAreFoundByCallSize()
        {
            Open();

            // Slab 8 stores the fixed width GUID in CallWidth and the height GUID in CallHeight
            // and has one glass link. Passing the two answers swapped must find nothing, so each
            // answer is matched to its own column.
            EntryDoorSlabDefinitionList slabs = m_oData.GetEntryDoorSlabDefinitions(new Answer { ID = CallWidthID }, new Answer { ID = CallHeightID });

            Assert.Single(slabs);
            Assert.Equal("3/0 x 6/8 Half Lite", slabs[0].Name);
            Assert.Single(slabs[0].GlassQuestionsAnswers);
            Assert.Empty(m_oData.GetEntryDoorSlabDefinitions(new Answer { ID = CallHeightID }, new Answer { ID = CallWidthID }));
        }

        // The level-only overloads pass no window; the answers come from the catalogue's answer tables.
        [Fact]
        public void EntryDoorQuestionsOfALevelComeWithTheirAnswers()
        {
            // These tables exist only for this test and are written before Open, which uses the
            // PlusPakDB data method. The single question is assigned to the MainGlass category and
            // linked to one answer through WindowQuestionsToAnswers. AnswersHoverData is created
            // but left empty.
            Guid questionID = Guid.NewGuid(), answerID = Guid.NewGuid();
            Execute(
                "CREATE TABLE EntryDoorQuestionAssignment (QuestionID TEXT, Category INTEGER, GroupID INTEGER, IsMainGlassQuestion INTEGER);",
                "INSERT INTO EntryDoorQuestionAssignment VALUES ('" + questionID + "', " + (int)EntryDoorQuestionCategories.MainGlass + ", 0, 1);",
                "CREATE TABLE Questions (QuestionID TEXT, DisplayName TEXT, BackendName TEXT, QuestionType INTEGER, CausesRedraw INTEGER, uomConversion INTEGER, Visible INTEGER, CommonLogicValue INTEGER, DeleteGlass INTEGER, QuestionOrder INTEGER, IncludeInAttributeDisplay INTEGER, ConsistencyCheck INTEGER, ConsistencyCheckLockedForExternal INTEGER, PreserveOnTransform INTEGER, RequireAllUnitsInWindowSetSelected INTEGER, AllowDrawingPreview INTEGER, InfoLinkURL TEXT, InfoLinkIconURL TEXT, InfoLinkToolTipMessage TEXT);",
                "INSERT INTO Questions (QuestionID, DisplayName, BackendName, QuestionType, CausesRedraw, uomConversion, Visible, CommonLogicValue, DeleteGlass, QuestionOrder) VALUES ('" + questionID + "', 'Glass', 'GLASS', 0, 0, 0, 1, 0, 0, 1);",
                "CREATE TABLE Answers (AnswerID TEXT, DisplayName TEXT, BackendName TEXT, Visible INTEGER, LeadTime INTEGER, AnswerOrder INTEGER, HelpImage TEXT, HelpDescription TEXT, FloatValue REAL, StringValue TEXT, CustomReportValue TEXT, InfoLinkURL TEXT, InfoLinkIconURL TEXT, InfoLinkToolTipMessage TEXT);",
                "INSERT INTO Answers (AnswerID, DisplayName, BackendName, Visible, LeadTime, AnswerOrder) VALUES ('" + answerID + "', 'Clear', 'CLEAR', 1, 0, 1);",
                "CREATE TABLE WindowQuestionsToAnswers (QuestionID TEXT, AnswerID TEXT);",
                "INSERT INTO WindowQuestionsToAnswers VALUES ('" + questionID + "', '" + answerID + "');",
                "CREATE TABLE AnswersHoverData (AnswerID TEXT, Text TEXT);");
            Open(DataMethod: PKDataMethods.PlusPakDB);

            QuestionList questions = m_oData.GetEntryDoorQuestions(EntryDoorQuestionCategories.MainGlass, true);

            Assert.Single(questions);
            Assert.Equal("Glass", questions[0].DisplayName);
            Assert.Equal(new[] { answerID }, questions[0].Answers.Select(a => a.ID).ToArray());
        }

        // Question 10 and its answer belong to mull option 1; option 2 has an answer link to it but not the question.
        [Fact]
        public void MullOptionsLoadWhenAnOptionHasAnswerLinksButNoQuestions()
        {
            // Adds horizontal mull limits and type to every window set, plus the mull tables.
            // Mulls 1 and 2 both belong to window set 7. Question 10 is tied only to mull 1 by
            // MullsToMullQuestions, while MullQuestionsToMullAnswers also links answer 100 under
            // mull 2. The test expects two options, one question tagged with option 1 and one
            // answer, so the extra link under option 2 neither stops the load nor adds a question.
            Execute(
                "ALTER TABLE WindowSets ADD COLUMN MaximumHMull REAL;",
                "ALTER TABLE WindowSets ADD COLUMN MinimumHMull REAL;",
                "ALTER TABLE WindowSets ADD COLUMN HMullType INTEGER;",
                "UPDATE WindowSets SET MaximumHMull = 4, MinimumHMull = 1, HMullType = " + (int)MullQuestionTypes.Slider + ";",
                "CREATE TABLE MullValues (MullID TEXT, MullOrientation INTEGER, MullOrder INTEGER, DisplayName TEXT, MullValue REAL, Visible INTEGER);",
                "CREATE TABLE WindowSetsToMulls (WindowSetID INTEGER, MullID TEXT);",
                "CREATE TABLE Mulls (MullID INTEGER, Visible INTEGER, DisplayName TEXT, BackendName TEXT, HelpImage TEXT, HelpDescription TEXT, Orientation INTEGER);",
                "INSERT INTO Mulls (MullID, DisplayName, Orientation) VALUES (1, 'Flat', 0);",
                "INSERT INTO Mulls (MullID, DisplayName, Orientation) VALUES (2, 'Boxed', 0);",
                "CREATE TABLE MullsToWindowSets (MullID INTEGER, WindowSetID INTEGER);",
                "INSERT INTO MullsToWindowSets VALUES (1, 7);",
                "INSERT INTO MullsToWindowSets VALUES (2, 7);",
                "CREATE TABLE MullQuestions (QuestionID INTEGER, Visible INTEGER, DisplayName TEXT, QuestionType INTEGER, ConvertUOM INTEGER, CausesRedraw INTEGER, CallQuestionChangeLogic INTEGER, QuestionOrder INTEGER, BackendName TEXT, IncludeInAttributeDisplay INTEGER, DefaultAnswer TEXT, ConsistencyCheck INTEGER, ConsistencyCheckLockedForExternal INTEGER, AllowDrawingPreview INTEGER);",
                "INSERT INTO MullQuestions (QuestionID, DisplayName, QuestionOrder) VALUES (10, 'Trim', 1);",
                "CREATE TABLE MullsToMullQuestions (MullID INTEGER, QuestionID INTEGER);",
                "INSERT INTO MullsToMullQuestions VALUES (1, 10);",
                "CREATE TABLE MullAnswers (AnswerID INTEGER, Visible INTEGER, DisplayName TEXT, BackendName TEXT, StringValue TEXT, FloatValue REAL, AnswerOrder INTEGER, HelpImage TEXT, HelpDescription TEXT, CustomReportValue TEXT);",
                "INSERT INTO MullAnswers (AnswerID, DisplayName, AnswerOrder) VALUES (100, 'White', 1);",
                "CREATE TABLE MullQuestionsToMullAnswers (MullID INTEGER, QuestionID INTEGER, AnswerID INTEGER);",
                "INSERT INTO MullQuestionsToMullAnswers VALUES (1, 10, 100);",
                "INSERT INTO MullQuestionsToMullAnswers VALUES (2, 10, 100);",
                "CREATE TABLE MullsToMullValues (MullID INTEGER, MullValueID TEXT);");
            Open(AppConfig: new ParadigmPlusAppConfig { UseExtendedMullDatabaseStructure = true });

            Mull mull = (Mull)m_oData.GetWindowSetHMull(7);

            Assert.Equal(2, mull.MullOptions.Count);
            Assert.Single(mull.Questions);
            Assert.Equal(1, mull.Questions[0].MullOptionID);
            Assert.Single(mull.Questions[0].Answers);
        }

        [Fact]
        public void DimensionAttributeRoundsHeightFirst()
        {
            Open();
            PricingReturnCodes code = PricingReturnCodes.NoMatch;

            // No row is 30 wide by 40 high. The row at width 30 and height 48 is reached by
            // rounding only the height up, and the test expects its Tempered value with the
            // RoundHeight code.
            string value = m_oData.LookupDimAttr("GLASS", "1", "30", "40", ref code, RoundFirst.HeightWidthNone, null);

            Assert.Equal("Tempered", value);
            Assert.Equal(PricingReturnCodes.RoundHeight, code);
        }

        [Fact]
        public void SavedWindowSetStandardIsRead()
        {
            Open();

            // The stored XML comes back for the known StandardID, while an unknown GUID gives an
            // empty string rather than null or an exception.
            Assert.Equal("<Standard Name=\"3030\"/>", m_oData.GetWindowSetStandard(StandardID));
            Assert.Equal(string.Empty, m_oData.GetWindowSetStandard(Guid.NewGuid()));
        }

        [Fact]
        public void NomenclaturesOfAWindowSetAreFound()
        {
            Open();

            // Window set 7 reaches nomenclature SLIDER through version 11, but window set 3 has no
            // version link, so an empty result is expected for it.
            Assert.Equal(new[] { "SLIDER" }, m_oData.GetNomenclatureBackendNamesForWindowSet(7).ToArray());
            Assert.Empty(m_oData.GetNomenclatureBackendNamesForWindowSet(3));
        }

        // Two threads ask for the same uncached group while the catalogue lock is held elsewhere.
        [Fact]
        public void FilteringTableOfAGroupAskedForByTwoThreadsAtOnceIsReadForBoth()
        {
            // Group 5 gets one Attributes row whose Attr2 and Attr3 are empty strings; the final
            // assertion expects only White in the first row, so empty attribute columns are not
            // returned.
            Execute("CREATE TABLE Attributes (GroupID INTEGER, Attr1 TEXT, Attr2 TEXT, Attr3 TEXT, AttrValue TEXT);",
                "INSERT INTO Attributes VALUES (5, 'White', '', '', '10');");
            Open();
            Exception error = null;
            System.Threading.Thread[] threads = new System.Threading.Thread[2];

            // Holding the catalogue lock here keeps both threads from getting past it, so they ask
            // for the same uncached group at the same moment once it is released.
            lock (m_oData.m_sLocker)
            {
                for (int i = 0; i < threads.Length; i++)
                {
#pragma warning disable CS0618 // Type or member is obsolete
                    // An exception on a worker thread would otherwise be lost, so it is stored in
                    // the shared error for the assertion below; if both threads fail, the later
                    // one's exception is kept.
                    threads[i] = new System.Threading.Thread(() => { try { m_oData.LookupFilteringTable(5); } catch (Exception ex) { error = ex; } });
#pragma warning restore CS0618 // Type or member is obsolete
                    threads[i].Start();
                }
                // ThreadState is a flag set, so the loop keeps waiting while any thread has
                // neither the WaitSleepJoin nor the Stopped bit, for example one still starting or
                // running; it ends once each thread is blocked or done.
                while (threads.Any(t => (t.ThreadState & (System.Threading.ThreadState.WaitSleepJoin | System.Threading.ThreadState.Stopped)) == 0))
                    System.Threading.Thread.Sleep(10);
            }
            // The joins happen after the lock is left, because the threads need that lock to
            // finish.
            foreach (System.Threading.Thread t in threads)
                t.Join();

            Assert.Null(error);
#pragma warning disable CS0618 // Type or member is obsolete
            Assert.Equal(new[] { "White" }, m_oData.LookupFilteringTable(5)[0].ToArray());
#pragma warning restore CS0618 // Type or member is obsolete
        }

        [Fact]
        public void PreferencesAreKeptPerBrand()
        {
            // Three preferences are stored, for brands 2, 0 and 3. Asking for brand 2 is expected
            // to return the brand 2 entry and then the brand 0 entry, and to leave out brand 3.
            // The lookup dictionaries are split by header. Width, under WindowSet Dimension, goes
            // to dimensions, and both Options entries go to others whatever their brand.
            Open();
            ZALDETIA.CommonLibrary.Preferences.clsPreferencesList prefs = new ZALDETIA.CommonLibrary.Preferences.clsPreferencesList();
            prefs.Add(new ZALDETIA.CommonLibrary.Preferences.clsPreferences { Name = "Grille Type", HeaderName = "Options", BrandID = 2 });
            prefs.Add(new ZALDETIA.CommonLibrary.Preferences.clsPreferences { Name = "Width", HeaderName = "WindowSet Dimension", BrandID = 0 });
            prefs.Add(new ZALDETIA.CommonLibrary.Preferences.clsPreferences { Name = "Color", HeaderName = "Options", BrandID = 3 });
            m_oData.SetPreferences(prefs);

            ZALDETIA.CommonLibrary.Preferences.clsPreferencesList brand2 = m_oData.GetPreferences(new System.Collections.Generic.List<int> { 2 });
            System.Collections.Generic.IDictionary<string, ZALDETIA.CommonLibrary.Preferences.clsPreferences> dimensions, others;
            m_oData.GetPreferenceLookupDictionary(out dimensions, out others);

            Assert.Equal(new[] { "Grille Type", "Width" }, brand2.ConvertAll(p => p.Name).ToArray());
            Assert.True(dimensions.ContainsKey("Width"));
            Assert.Equal(2, others.Count);
        }

        [Fact]
        public void TranslatedWindowSetNamesAreUsedForTheCulture()
        {
            // The UI culture is fr-CA only while Open runs, and the finally block restores it even
            // if Open throws. The reads below still get the French name, so the test expects the
            // culture to be taken at Open. Window set 3 has the fr-CA translation Auvent, and
            // window set 7 has none and keeps Casement.
            System.Globalization.CultureInfo previous = System.Threading.Thread.CurrentThread.CurrentUICulture;
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("fr-CA");
            try
            {
                Open(EnableTranslator: true);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentUICulture = previous;
            }

            ArrayList windowsets = m_oData.GetAllWindowsets();

            Assert.Equal("Auvent", ((WindowSetInfo)windowsets[0]).WindowSetName);
            Assert.Equal("Casement", ((WindowSetInfo)windowsets[1]).WindowSetName);
        }

        // Job: the grille questions of a window set (GetWindowSet on the configurator's catalogue) come from the
        // catalogue's grille question group, read once and shared by the window sets.
        [Fact]
        public void WindowSetCarriesTheCataloguesGrilleQuestionGroup()
        {
            // Uses ConfiguratorCatalogue's own database rather than the file this class builds,
            // and adds the grille setting and tables to it before reading window set 7. The
            // expected group order of 3 comes from the TemplateSettings row, not from the group
            // table. Only the two questions with GroupID 2 belong to the group. Type 0 is expected
            // as the grille type question and type 1 as the pattern question, Visible 1 and 0 read
            // as true and false, and question 6 in group 9 is ignored.
            using (ConfiguratorCatalogue oCatalogue = new ConfiguratorCatalogue())
            {
                using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + oCatalogue.Database))
                {
                    conn.Open();
                    foreach (string sql in new[] {
                        "INSERT INTO TemplateSettings VALUES ('GrilleQuestionGroupOrder', '3')",
                        "CREATE TABLE GrilleQuestionGroup (GroupID INTEGER, DisplayName TEXT, BackendName TEXT, Visible INTEGER)",
                        "INSERT INTO GrilleQuestionGroup VALUES (2, 'Grilles', 'GRILLES', 1)",
                        "CREATE TABLE GrilleQuestionGroupQuestions (QuestionID INTEGER, GroupID INTEGER, QuestionType INTEGER, DisplayName TEXT, BackendName TEXT, Visible INTEGER)",
                        "INSERT INTO GrilleQuestionGroupQuestions VALUES (5, 2, 1, 'Grille Pattern', 'GP', 0)",
                        "INSERT INTO GrilleQuestionGroupQuestions VALUES (4, 2, 0, 'Grille Type', 'GT', 1)",
                        "INSERT INTO GrilleQuestionGroupQuestions VALUES (6, 9, 0, 'Other group', 'X', 1)" })
                    {
                        using (SQLiteCommand cmd = new SQLiteCommand(sql, conn)) cmd.ExecuteNonQuery();
                    }
                }

                AWindowset oSet = (AWindowset)oCatalogue.DataAccess.GetWindowSet(7);

                GrilleQuestionGroup oGroup = oSet.GrilleQuestionGroup;
                Assert.Equal(new object[] { "Grilles", "GRILLES", true, 3 }, new object[] { oGroup.Name, oGroup.BackendName, oGroup.Visible, oGroup.GroupOrder });
                Assert.Equal(new object[] { "Grille Type", "GT", true }, new object[] { oGroup.GrilleTypeQuestion.DisplayName, oGroup.GrilleTypeQuestion.BackendName, oGroup.GrilleTypeQuestion.Visible });
                Assert.Equal(new object[] { "Grille Pattern", "GP", false }, new object[] { oGroup.GrillePatternQuestion.DisplayName, oGroup.GrillePatternQuestion.BackendName, oGroup.GrillePatternQuestion.Visible });
            }
        }

        [Fact]
        public void MissingCatalogueIsReportedByName()
        {
            // With the constructor's file deleted, Initialize has nothing to open, and the test
            // expects a FileNotFoundException whose message names the missing path.
            File.Delete(m_sFile);

            FileNotFoundException ex = Assert.Throws<FileNotFoundException>(() => Open());

            Assert.Contains(m_sFile, ex.Message);
        }

        [Fact]
        public void ProductGroupsAreLoadedByLinkWhenDatesAreUsed()
        {
            // Group 5 'Dealers' is linked to window set 7 as a window set link. With
            // UseProductGroupDates on and a client given, the test expects the group keyed by that
            // link and by name, and the window set filter type flagged as used. The key below is a
            // new object, so the Hashtable finds it only if ProductGroupKey compares by its data.
            Execute("INSERT INTO ProductGroups (ID, Name) VALUES (5, 'Dealers');",
                "INSERT INTO ProductGroupLinks VALUES (5, " + (int)LinkedObjectsForProductGroups.Windowsets + ", 7);");
            Open(AppConfig: new ParadigmPlusAppConfig { UseProductGroupDates = true }, Client: new ClientInfo { ClientID = Guid.NewGuid() });

            Hashtable groups = m_oData.ProductGroups;
            ProductGroupKey key = new ProductGroupKey();
            key.SetData(LinkedObjectsForProductGroups.Windowsets, null, null, 7, null);

            Assert.True(groups.ContainsKey(key));
            Assert.True(m_oData.ProductGroupsByName.ContainsKey("Dealers"));
            Assert.True(m_oData.UsedProductGroupObjectFilterTypes.LinkedObjectFilterTypeIsUsed(LinkedObjectsForProductGroupsFlags.Windowsets));
        }
    }
}
