/*
 * Tests the window-and-door configurator against a catalogue folder built for each test.
 * ConfiguratorCatalogue's constructor makes a small SQLite database with one product list, one
 * tree node and window set 7, and copies the sample library's assembly beside it. It then calls
 * Set and InitializeNoDomain, in that order, and Dispose clears the SQLite pools before deleting
 * the folder. Tests either use that started configurator or build a unit straight from the sample
 * class factory and serialize it into a line. They then check descriptions, lead times, drawings,
 * translation, global changes and test codes, reaching private members by reflection where there
 * is no public way.
 */
using System;
using System.Data.SQLite;
using System.IO;
using Xunit;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.Data;

namespace ParadigmPlus.Tests
{
    /// <summary>
    /// A configurator folder made by the test: PK1 with a local SQLite catalogue (ParadigmPlus.db3) and the
    /// sample PK library, started for brand 0 the way the host does it (Set, then InitializeNoDomain).
    /// </summary>
    public class ConfiguratorCatalogue : IDisposable
    {
        /// <summary>
        /// A new GUID per instance gives each test its own folder under the temp path, so parallel
        /// tests never share files.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), "cfg_" + Guid.NewGuid().ToString("N"));
        public readonly string Database;
        public readonly WindowAndDoorConfigurator Configurator = new WindowAndDoorConfigurator();
        /// <summary>
        /// This is the list passed to InitializeNoDomain; the preference-saving test reads saved
        /// answers back from it.
        /// </summary>
        public readonly ZALDETIA.CommonLibrary.Preferences.clsPreferencesList Preferences = new ZALDETIA.CommonLibrary.Preferences.clsPreferencesList();

        public ConfiguratorCatalogue()
        {
            // The configurator joins its folders with backslashes: on Linux these are parts of one name,
            // so the folder and the database are made under both spellings.
            string sPKPath = Root + "/c\\PP1", sPK = sPKPath + "\\PK1";
            // On Windows this creates the nested folders c, PP1 and PK1; on Linux the backslashes
            // stay in the name, giving one folder called "c\PP1\PK1" under Root.
            Directory.CreateDirectory(sPK);
            // Path.Combine adds the platform separator, so on both platforms this file lies inside
            // the folder just made.
            string sDB = Path.Combine(sPK, "ParadigmPlus.db3");
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + sDB))
            {
                conn.Open();
                // The schema holds one product list (ID 4, 'Double hungs', group Windows), one
                // root tree node 1 with parent 0, and window set 7 hung on tree node 1; the filter
                // and client tables are created empty.
                foreach (string sql in new[] {
                    "CREATE TABLE TemplateSettings (Name TEXT, Value TEXT)", "INSERT INTO TemplateSettings VALUES ('SchemaVersion', '120')",
                    "CREATE TABLE ConfiguratorSettings (Name TEXT, Value TEXT)",
                    "CREATE TABLE ProductLists (ID INTEGER, BackendName TEXT, DisplayName TEXT, TileMergeMethod INTEGER, Description TEXT, ImageLocation TEXT, DisplayOrder INTEGER, GroupName TEXT)",
                    "INSERT INTO ProductLists VALUES (4, 'DH', 'Double hungs', 0, NULL, NULL, 1, 'Windows')",
                    "CREATE TABLE Tree (ID INTEGER, Parent INTEGER, TreeOrder INTEGER, Name TEXT, Tag TEXT, TokenNodeID INTEGER, Icon BLOB, ImageLocation TEXT, QuestionName TEXT, InfolinkURL TEXT, InfolinkIconURL TEXT, InfoLinkToolTipMessage TEXT, InfolinkURL_Child TEXT, InfolinkIconURL_Child TEXT, InfoLinkToolTipMessage_Child TEXT)",
                    "INSERT INTO Tree (ID, Parent, TreeOrder, Name) VALUES (1, 0, 1, 'Double hungs')",
                    "CREATE TABLE ProductFilters (ID INTEGER, PKClientGroupingID INTEGER)",
                    "CREATE TABLE ProductFiltersToWindowSets (ProductFilterID INTEGER, WindowSetID INTEGER)",
                    "CREATE TABLE TreeToClient (WindowSetID INTEGER, AlternateWSName TEXT, TreeID INTEGER, AlternateNodeName TEXT, ClientID TEXT)",
                    "CREATE TABLE WindowSets (WindowSetID INTEGER, fldOrder INTEGER, InfolinkURL TEXT, InfolinkIconURL TEXT, InfoLinkToolTipMessage TEXT, Moniker TEXT, DispName TEXT, Name TEXT, TreeID INTEGER, Facing INTEGER, Stackable INTEGER, KeepGrowVisible INTEGER, CenterStack INTEGER, MullsDefineStandard INTEGER, ShapeID INTEGER, ProductTypeID INTEGER, SeriesID INTEGER, ProductConfigurationID INTEGER, BaseProductTypeID INTEGER, ObjectTypeID INTEGER, FlankerCallSizeAvailability INTEGER)",
                    "INSERT INTO WindowSets (WindowSetID, Moniker, DispName, Name, TreeID, Facing, Stackable, KeepGrowVisible, CenterStack, ObjectTypeID) VALUES (7, 'sample', 'Sample double hung', 'DH', 1, 0, 0, 0, 0, 1)" })
                {
                    // Each statement runs as its own command, in list order, because the INSERTs
                    // need their tables to exist first.
                    using (SQLiteCommand cmd = new SQLiteCommand(sql, conn)) cmd.ExecuteNonQuery();
                }
            }
            // the database the configurator opens
            Database = sPK + "\\paradigmplus.db3";
            // On Linux this name is a separate file next to the folder, so the database is copied
            // there; on Windows's case-insensitive file system it is the file already made, so the
            // copy is skipped.
            if (!File.Exists(Database)) File.Copy(sDB, Database);
            // The file name matches the BaseDLLName handed to Set below.
            File.Copy(typeof(SamplePK.SampleClassFactory).Assembly.Location, Path.Combine(sPK, "SamplePK.dll"));

            // Set must come before InitializeNoDomain; it receives the library folder, the root,
            // and a one-entry library list naming SamplePK.
            Configurator.Set(sPKPath, Root, 1, new PKDLLInfoByVersionList { new PKDLLInfoByVersion { BaseDLLName = "SamplePK" } }, PKDataMethods.PKGenClass, 0, null, null, null);
            Configurator.InitializeNoDomain(Preferences);
        }

        /// <summary>The data access the configurator made for the brand (the one the PK library and the business logic use).</summary>
        public LocalDataAccess DataAccess
        {
            // Reads the private field "oDA" by reflection; if that field is renamed, GetField
            // returns null and this getter throws NullReferenceException.
            get { return (LocalDataAccess)typeof(WindowAndDoorConfigurator).GetField("oDA", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Configurator); }
        }

        public void Dispose()
        {
            // Pooled connections can keep the database file open, which would make the recursive
            // delete fail.
            SQLiteConnection.ClearAllPools();
            // A recursive delete of Root removes both spellings of the folder and the database.
            Directory.Delete(Root, true);
        }
    }

    /// <summary>011: a window of the sample product library (stubs/SamplePK) configured into a quote line.</summary>
    public class Configurator011Tests
    {
        [Fact]
        public void TheConfiguratorStartsForABrandOnTheLocalCatalogueAndListsItsProducts()
        {
            using (ConfiguratorCatalogue oCatalogue = new ConfiguratorCatalogue())
            {
                // Assert.Single fails unless exactly one product list comes back, the one row
                // inserted into ProductLists.
                ProductListInfo oList = Assert.Single(oCatalogue.Configurator.GetProductLists());
                Assert.Equal("Double hungs", oList.DisplayName);
                // The list belongs to brand 0, the brand the catalogue was started for.
                Assert.Equal(0, oList.BrandId);
            }
        }

        [Fact]
        public void TheAdminLookupsListMullTypesAndNothingForAnUnknownBrand()
        {
            using (ConfiguratorCatalogue oCatalogue = new ConfiguratorCatalogue())
            {
                // One entry per member of MullTypes.
                Assert.Equal(System.Enum.GetValues(typeof(MullTypes)).Length, oCatalogue.Configurator.GetMullTypes().Count);
                // Brand 99 was never set up, so both lookups must return empty lists rather than
                // throw.
                Assert.Empty(oCatalogue.Configurator.GetWindowsetQuestionsForBrand(99));
                Assert.Empty(oCatalogue.Configurator.GetMullsForBrand(99, 0));
            }
        }

        /// <summary>A stock unit's line (one sample window, Bronze, 36 wide) as the quote stores it.</summary>
        private static clsLineItemMaster NewStockUnitLine()
        {
            // Built from the sample class factory alone, with no catalogue or database involved.
            SamplePK.SampleClassFactory oFactory = new SamplePK.SampleClassFactory();
            AWindowGroup oGroup = (AWindowGroup)oFactory.GetObject("windowgroup", (object)1);
            AWindowset oSet = (AWindowset)oFactory.GetObject("windowset", "7", null, 1);
            oGroup.WindowSets.Add(oSet);
            // The first question of the first window's first group is the colour; its third answer
            // is the Bronze seen in the descriptions asserted below.
            Question oColor = oSet.Windows[0].QuestionGroups[0].Questions[0];
            oColor.CurrentAnswer = oColor.Answers[2];
            // Dimensions[0] is the width, written as WIDTH in the serialized configuration.
            oSet.Dimensions[0].Value = 36;
            oGroup.Quantity = 3;
            // The quantity 3 is set on both the group and the line.
            return new clsLineItemMaster { UnitConfiguration = oGroup.GetSerialization(), Quantity = 3 };
        }

        [Fact]
        public void AStockUnitBecomesANewLineWithItsLeadTimeAndDrawing()
        {
            using (ConfiguratorCatalogue oCatalogue = new ConfiguratorCatalogue())
            {
                clsLineItemMaster oLine = NewStockUnitLine();
                // The method fills in the same line object passed by ref; afterwards its quantity
                // is 1, not the 3 it had before loading.
                Assert.True(oCatalogue.Configurator.LoadNewLineItemMasterFromUnitConfig(ref oLine));
                Assert.Equal(1f, oLine.Quantity);
                Assert.Equal("Sample double hung, Color: Bronze, Glass: Clear", oLine.Description);

                // one lead time per line item (the mull window group it is named after)
                Assert.Equal("<leadtime version=\"1.0\"><LI ID=\"" + Assert.Single(oLine.LineItems).LineItemID + "\" LT=\"0\" PLT=\"0\" /></leadtime>",
                    oCatalogue.Configurator.GetLeadTime(oLine));

                // the group's own primes (no mulls), then the mulled window's frame, 36 wide and 36 high
                System.Collections.ArrayList lDrawing = oCatalogue.Configurator.GetPrimeContainers(oLine, 1);
                // The drawing has two entries: the group's own primes, which are empty here, and
                // one mulled window.
                Assert.Equal(2, lDrawing.Count);
                Assert.Empty((System.Collections.ICollection)lDrawing[0]);
                ZALDETIA.Controls.RenderControl.Primes.PrimeContainer oFrame = (ZALDETIA.Controls.RenderControl.Primes.PrimeContainer)Assert.Single((System.Collections.IEnumerable)lDrawing[1]);
                // Only the width was set by the test, so the height of 36 comes from the sample
                // window set itself.
                Assert.Equal(new System.Drawing.SizeF(36, 36), oFrame.GetLimits(false, false).Size);
            }
        }

        [Fact]
        public void AConfiguredWindowBecomesAQuoteLineWithItsSizesAnswersAndDescription()
        {
            // The same unit as NewStockUnitLine, but with quantity 2.
            SamplePK.SampleClassFactory oFactory = new SamplePK.SampleClassFactory();
            AWindowGroup oGroup = (AWindowGroup)oFactory.GetObject("windowgroup", (object)1);
            AWindowset oSet = (AWindowset)oFactory.GetObject("windowset", "7", null, 1);
            oGroup.WindowSets.Add(oSet);
            Question oColor = oSet.Windows[0].QuestionGroups[0].Questions[0];
            oColor.CurrentAnswer = oColor.Answers[2];
            oSet.Dimensions[0].Value = 36;
            oGroup.Quantity = 2;

            // This configurator was never Set or initialized, so GenerateLineItemMaster needs
            // nothing beyond the group.
            WindowAndDoorConfigurator oConfigurator = new WindowAndDoorConfigurator();
            clsLineItemMaster oLine;
            Assert.True(oConfigurator.GenerateLineItemMaster(oGroup, out oLine, null));

            // The line takes its quantity from the group.
            Assert.Equal(2f, oLine.Quantity);
            // The window set ID, the width and the colour appear in the configuration, the colour
            // under the upper-case COLOR and BRONZE spellings.
            Assert.Contains("WSID=\"7\"", oLine.UnitConfiguration);
            Assert.Contains("Name=\"WIDTH\" Value=\"36\"", oLine.UnitConfiguration);
            Assert.Contains("Question=\"COLOR\" Value=\"BRONZE\"", oLine.UnitConfiguration);
            Assert.Equal("Sample double hung, Color: Bronze, Glass: Clear", oLine.Description);

            clsLineItemMaster oCopy = new clsLineItemMaster();
            // A round trip through GetSerialization and LoadSerialization must keep both the
            // configuration and the line's ID.
            oCopy.LoadSerialization(oLine.GetSerialization());
            Assert.Equal(oLine.UnitConfiguration, oCopy.UnitConfiguration);
            Assert.Equal(oLine.LineItemMasterID, oCopy.LineItemMasterID);
        }

        [Fact]
        public void TheLineDescriptionIsTranslatedOnlyForTheConfiguratorsBrand()
        {
            using (ConfiguratorCatalogue oCatalogue = new ConfiguratorCatalogue())
            {
                clsLineItemMaster oLine = NewStockUnitLine();
                ZALDETIA.WindowAndDoorConfiguratorInterface.CallConfiguratorTranslateLineItemDescriptionParams oParams = new ZALDETIA.WindowAndDoorConfiguratorInterface.CallConfiguratorTranslateLineItemDescriptionParams
                {
                    LineItemMaster = oLine, TranslationCulture = System.Globalization.CultureInfo.GetCultureInfo("fr-CA")
                };
                // The string overload takes the parameters serialized and passed by ref; the
                // second call below passes the object itself.
                string sParams = oParams.GetSerialization();
                Assert.Equal(TranslatorReturnCodes.Success, oCatalogue.Configurator.TranslateLineItemDescription(ref sParams));
                // The line keeps the configurator's default brand, so the call succeeds and the
                // line carries the sample wording.
                Assert.Equal("Sample double hung, Color: Bronze, Glass: Clear", oLine.Description);

                oParams.LineItemMaster = NewStockUnitLine();
                // Brand 5 is not the brand the configurator was started for.
                oParams.LineItemMaster.BrandID = 5;
                // The call fails, names the brand in its error message and leaves the description
                // unset.
                Assert.Equal(TranslatorReturnCodes.Error, oCatalogue.Configurator.TranslateLineItemDescription(oParams));
                Assert.Contains("5", oParams.ErrorMessage);
                Assert.Null(oParams.LineItemMaster.Description);
            }
        }

        [Fact]
        public void TheQuotesLineReachesTheConfiguratorThroughCallConfigurator()
        {
            using (ConfiguratorCatalogue oCatalogue = new ConfiguratorCatalogue())
            {
                // the program folder holds the catalogue under the record's working path, and the brand's PK library list
                string sBin = Path.GetDirectoryName(typeof(WindowAndDoorConfigurator).Assembly.Location);
                // clsApplicationObject is given Root as its folder, so it needs LocalDatabase.sql
                // there.
                File.Copy(Path.Combine(sBin, "LocalDatabase.sql"), Path.Combine(oCatalogue.Root, "LocalDatabase.sql"));
                ZALDETIA.ApplicationObject.clsApplicationObject oApp = new ZALDETIA.ApplicationObject.clsApplicationObject(oCatalogue.Root);
                ZALDETIA.ParadigmPlus.WebCommon.SerializationWriter oDLLs = new ZALDETIA.ParadigmPlus.WebCommon.SerializationWriter();
                // Writes a fixed sequence of values naming SamplePK; a sequential writer has no
                // field names, so their order and types must stay exactly as written.
                oDLLs.WriteOptimized((short)1); oDLLs.WriteOptimized(1); oDLLs.WriteOptimized(0); oDLLs.WriteOptimized("SamplePK"); oDLLs.WriteOptimized(0); oDLLs.WriteOptimized(0); oDLLs.WriteOptimized(0);
                // Spelled with backslashes like Database, so on Linux this is the single name the
                // configurator builds for brand 0's list.
                File.WriteAllBytes(oCatalogue.Root + "/c\\PP1\\PK1\\PK_DLLList_0.dat", oDLLs.ToArray());
                // WorkingPath uses the same relative spelling as the folder the catalogue made
                // under Root.
                ConfiguratorStruct oRecord = new ConfiguratorStruct { AssemblyName = "CommonLibrary", ClassName = typeof(WindowAndDoorConfigurator).FullName, PKVersion = 1, WorkingPath = "c\\PP1" };
                ZALDETIA.CallOldParadigm.CallConfigurator oCall = new ZALDETIA.CallOldParadigm.CallConfigurator(oRecord, oApp, null, new clsQuotation(), new System.Collections.Hashtable())
                {
                    BrabeRenOverridePath = sBin
                };
                ZALDETIA.CallOldParadigm.CallConfiguratorUpdatePKToLatestParams oParams = new ZALDETIA.CallOldParadigm.CallConfiguratorUpdatePKToLatestParams { LineItemMaster = NewStockUnitLine() };

                // Updating an unchanged stock line succeeds with an empty message list and keeps
                // the colour answer and the description.
                Assert.True(oCall.UpdatePKToLatest(oParams));
                Assert.Equal("<messages></messages>", oParams.ChangesXml);
                Assert.Contains("Question=\"COLOR\" Value=\"BRONZE\"", oParams.LineItemMaster.UnitConfiguration);
                Assert.Equal("Sample double hung, Color: Bronze, Glass: Clear", oParams.LineItemMaster.Description);
            }
        }

        // Job: a new line from a window set (CallConfigurator.NewLineItemMasterFromWindowSetID, the quote screen's New
        // Line). The configurator window is WPF, which Mono does not run: the session it opens is started here, and its
        // Finish (AddOutputLine) builds the line from the window set on a copy of the starting line.
        [Fact]
        public void ANewLinesSessionHoldsTheWindowSetAndFinishesIntoALine()
        {
            using (ConfiguratorCatalogue oCatalogue = new ConfiguratorCatalogue())
            {
                // Number 4 is expected to carry over to the line the session produces.
                clsLineItemMaster oStart = new clsLineItemMaster(4);
                var oParams = new ZALDETIA.WindowAndDoorConfiguratorInterface.ConfiguratorLineItemMasterParams { BaseLIMObjectForNewLine = oStart };
                // The private field "m_dctDataAccess" is read by reflection; renaming it breaks
                // this test.
                var oAddForm = new ZALDETIA.ParadigmPlus.BusinessLogic.AddFormBusinessLogic((ZALDETIA.ParadigmPlus.BusinessLogic.MultiBrandDataAccess)typeof(WindowAndDoorConfigurator)
                    .GetField("m_dctDataAccess", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(oCatalogue.Configurator), null, false);
                // StartLineSession is private and is invoked by reflection with window set 7.
                var oSession = (ZALDETIA.ParadigmPlus.BusinessLogic.ConfigurationSession)typeof(WindowAndDoorConfigurator).GetMethod("StartLineSession", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(oCatalogue.Configurator, new object[] { oParams, 7, oAddForm });

                Assert.Equal("Sample double hung", Assert.Single(oSession.WindowGroup.WindowSets).DisplayName);
                clsLineItemMaster oLine = oSession.AddOutputLine();
                // The output is built on a copy, so the starting line object is not the one
                // returned.
                Assert.NotSame(oStart, oLine);
                Assert.Equal(4, oLine.Number);
                Assert.StartsWith("Sample double hung", oLine.Description);
                Assert.Single(oLine.LineItems);
                // the configurator hands out a line of its current (the session's) group
                clsLineItemMaster oCurrent = new clsLineItemMaster(5);
                // After the session has started, GetLineItemMaster fills the given line from the
                // session's group.
                Assert.True(oCatalogue.Configurator.GetLineItemMaster(ref oCurrent));
                Assert.StartsWith("Sample double hung", oCurrent.Description);
            }
        }

        [Fact]
        public void AGlobalChangeGivesTheConfiguredLineTheNewAnswer()
        {
            using (ConfiguratorCatalogue oCatalogue = new ConfiguratorCatalogue())
            {
                clsLineItemMaster oLine = NewStockUnitLine();
                // Loading first gives the line its line items, whose IDs make up LineIDs below.
                Assert.True(oCatalogue.Configurator.LoadNewLineItemMasterFromUnitConfig(ref oLine));
                ZALDETIA.ParadigmPlus.BusinessLogic.GlobalChangesParameters oParams = new ZALDETIA.ParadigmPlus.BusinessLogic.GlobalChangesParameters
                {
                    LIM = oLine, LineIDs = oLine.LineItems.ConvertAll(l => l.LineItemID), DoSideEffects = true, Results = new GlobalChangesResultInfoList(),
                    GlobalChanges = new GlobalChangeList { new GlobalChange { Name = "Color", ReplacementValue = "Tan" } }
                };
                string sParams = oParams.GetSerialization();

                // ApplyGlobalChanges works on the serialized string, and the next line parses the
                // changed result back.
                Assert.True(oCatalogue.Configurator.ApplyGlobalChanges(ref sParams));
                oParams = new ZALDETIA.ParadigmPlus.BusinessLogic.GlobalChangesParameters(sParams);
                Assert.True(oParams.MadeAnyChanges);
                // Tan replaces the Bronze answer, stored under its upper-case value.
                Assert.Contains("Question=\"COLOR\" Value=\"TAN\"", oParams.LIM.UnitConfiguration);
            }
        }

        [Fact]
        public void TheOrdersTreatmentCodesAreActiveInTheCatalogue()
        {
            using (ConfiguratorCatalogue oCatalogue = new ConfiguratorCatalogue())
            {
                // A new collection replaces any codes the configurator already had before the two
                // codes are added.
                oCatalogue.Configurator.ABTestCodes = new ZALDETIA.CommonLibrary.ABTesting.ABTestCodeCollection();
                // Only this code is in the Treatment group; OLD-HOVER is in group None.
                oCatalogue.Configurator.ABTestCodes.AddTestCode("BIG-PHOTO", "Photo", ABTestLib.ABTestGroup.Treatment, ZALDETIA.CommonLibrary.ABTesting.ABTestGroupReason.None);
                oCatalogue.Configurator.ABTestCodes.AddTestCode("OLD-HOVER", "Hover", ABTestLib.ABTestGroup.None, ZALDETIA.CommonLibrary.ABTesting.ABTestGroupReason.None);
                LocalDataAccess oData = oCatalogue.DataAccess;

                // Codes set on the configurator after start-up are visible through its data
                // access, both by code and by action name.
                Assert.True(oData.IsTestCodeActive(null, null, "BIG-PHOTO"));
                Assert.False(oData.IsTestCodeActive(null, null, "OLD-HOVER"));
                Assert.True(oData.IsActionCodeActive(null, null, "Photo"));
                Assert.False(oData.IsActionCodeActive(null, null, "Hover"));
            }
        }

        [Fact]
        public void WithoutAWindowGroupNoLineIsGenerated()
        {
            clsLineItemMaster oLine;
            // A null group returns false and leaves the out line null.
            Assert.False(new WindowAndDoorConfigurator().GenerateLineItemMaster(null, out oLine, null));
            Assert.Null(oLine);
        }
    }
}
