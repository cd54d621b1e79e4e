/*
 * Drives the program's start and the main window's menu commands through Program.Start, each test
 * in a fresh temp folder holding the shipped settings and schema. Login builds an application
 * object, starts the program, and returns the main window, or null when sign-in is refused.
 * WithDialogs wraps each menu click so a UI-thread timer can answer dialogs inside their modal
 * loops and log every message box. Tests of the customisation hooks wrap the signed-in application
 * object in a second Form1 carrying RecordingPoints and check the exact order of hook calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ParadigmPlus.ClientApplication;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;

namespace ParadigmPlus.Tests
{
    // The program's start as Program joins it: login (local database), main window, New Quote,
    // Find Quote, Quick Find, Tools - Export, Help - About. WinForms under Mono: run with xvfb-run -a. Dialogs are
    // answered by a timer on the UI thread (it ticks inside their modal loops).
    public class ProgramStartTests : IDisposable
    {
        /// <summary>
        /// The folder name takes a GUID without dashes, so parallel or repeated runs never share a
        /// folder.
        /// </summary>
        private readonly string m_sFolder;
        /// <summary>
        /// Caption and text of each message box seen, in order; asserted on by substring.
        /// </summary>
        private readonly List<string> m_oMessages = new List<string>();

        public ProgramStartTests()
        {
            // A fresh program folder: settings and schema as shipped, the database made at start.
            m_sFolder = Path.Combine(Path.GetTempPath(), "pp008_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_sFolder);
            // The settings and schema are taken from beside the Program assembly, the same files
            // the program ships with.
            string sBin = Path.GetDirectoryName(typeof(Program).Assembly.Location);
            foreach (string f in new[] { clsApplicationObject.SETTINGS_FILE_NAME, "LocalDatabase.sql" })
                File.Copy(Path.Combine(sBin, f), Path.Combine(m_sFolder, f));
        }

        public void Dispose()
        {
            // Copied first, because disposing a form removes it from Application.OpenForms during
            // the loop.
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                f.Dispose();
        }

        // Runs Act while Answer handles each dialog that opens (message boxes are recorded and closed).
        private void WithDialogs(Func<Form, bool> Answer, Action Act)
        {
            // Forms already answered, so each dialog is acted on once even if it stays open over
            // several ticks.
            HashSet<Form> handled = new HashSet<Form>();
            // This timer ticks on the UI thread, including inside a modal dialog's loop, which
            // lets it answer dialogs that Act opens.
            Timer t = new Timer { Interval = 100 };
            t.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    // Hidden forms and forms already answered are skipped.
                    if (handled.Contains(f) || !f.Visible) continue;
                    if (f.GetType().Name.Contains("MessageBox"))
                    {
                        handled.Add(f);
                        // the box's caption and message (Mono's message box keeps its text in a field)
                        m_oMessages.Add(f.Text + " " + string.Join(" ", f.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
                            .Where(x => x.FieldType == typeof(string)).Select(x => (string)x.GetValue(f))));
                        // Closed without pressing a button; the logged text is what the tests
                        // check.
                        f.Close();
                    }
                    else if (Answer(f))
                        handled.Add(f);
                }
            };
            t.Start();
            try { Act(); } finally { t.Stop(); t.Dispose(); }
        }

        private static Control Find(Form f, string name)
        {
            // First throws if no descendant has that name.
            return f.Controls.Find(name, true).First();
        }

        private static void Click(Form f, string name)
        {
            ((Button)Find(f, name)).PerformClick();
        }

        /// <summary>
        /// The menu items are private fields of Form1, read through reflection and clicked as a
        /// user would.
        /// </summary>
        private static void Menu(Form1 form, string name)
        {
            ((ToolStripMenuItem)typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).PerformClick();
        }

        private Form1 Login(string user, string password)
        {
            // A new application object is built on each call, so a second login in one test reads
            // the folder's files again.
            clsApplicationObject app = new clsApplicationObject(m_sFolder);
            Form1 main = null;
            WithDialogs(f =>
            {
                // A refused login leaves the login screen open with its message shown: cancel it.
                if (f.GetType().Name == "SplashScreen" && m_oMessages.Any(m => !m.Contains(ZALDETIA.ParadigmPlus.SplashScreen.SplashResources.Strings.ServerLoginFailedMsg)))
                {
                    // Setting DialogResult on a modal form ends its loop, so Program.Start can
                    // return.
                    f.DialogResult = DialogResult.Cancel;
                    return true;
                }
                return false;
            }, () => main = Program.Start(app, user, password));
            // Null when sign-in was refused, as the wrong-password test expects.
            return main;
        }

        [Fact]
        public void Login_LocalUser_OpensMainWindow()
        {
            Form1 main = Login("demo", "demo");
            Assert.NotNull(main);
            // A real sign-in leaves a user ID other than Guid.Empty.
            Assert.NotEqual(Guid.Empty, main.AppObject.User.UserID);
        }

        [Fact]
        public void Login_WrongPassword_IsRefusedWithTheCodesMessage()
        {
            Assert.Null(Login("demo", "wrong"));
            // The refused login is recognised by the error text among the logged message boxes.
            Assert.Contains(m_oMessages, m => m.Contains(ZALDETIA.ParadigmPlus.SplashScreen.SplashResources.Strings.UnhandledExceptionError));
        }

        // The login's update check (a local sign-in, not offline) against the update-server stand-in.
        [Fact]
        public void Login_DownloadsTheUpdateAndKeepsTheBackup_ThenFindsNoUpdate()
        {
            using (LocalUpdateServer server = new LocalUpdateServer())
            {
                string sSettings = Path.Combine(m_sFolder, clsApplicationObject.SETTINGS_FILE_NAME);
                // Points RemoteServer1 at the local server's port, replacing whatever value the
                // shipped file held.
                File.WriteAllText(sSettings, System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(sSettings),
                    "key=\"RemoteServer1\" value=\"[^\"]*\"", "key=\"RemoteServer1\" value=\"http://localhost:" + server.Port + "/\""));
                Directory.CreateDirectory(Path.Combine(server.Folder, "Files"));
                // One file under the server's Files folder, expected to land in the program
                // folder's root.
                File.WriteAllText(Path.Combine(server.Folder, "Files", "Update.txt"), "new");

                Assert.NotNull(Login("demo", "demo"));
                Assert.Equal("new", File.ReadAllText(Path.Combine(m_sFolder, "Update.txt")));
                // The update run is expected to leave a copy of the settings file in a Backup
                // folder.
                Assert.True(File.Exists(Path.Combine(m_sFolder, "Backup", clsApplicationObject.SETTINGS_FILE_NAME)));

                // Backup is removed so the second login shows whether a further update ran.
                Directory.Delete(Path.Combine(m_sFolder, "Backup"), true);
                Assert.NotNull(Login("demo", "demo"));
                Assert.False(Directory.Exists(Path.Combine(m_sFolder, "Backup")));
                // The second run's log records that nothing was left to update.
                Assert.Contains("0 files to update", File.ReadAllText(Path.Combine(m_sFolder, "Autoloader.log")));
            }
        }

        [Fact]
        public void NewQuote_IsSavedOpenedAndListed()
        {
            Form1 main = Login("demo", "demo");
            main.Show();
            WithDialogs(f =>
            {
                if (f.GetType().Name != "FormNewQuote") return false;
                Find(f, "cboProjectName").Text = "Smith House";
                Find(f, "txtQuoteName").Text = "Kitchen";
                Click(f, "btnCreate");
                return true;
            }, () => Menu(main, "mnuNewQuote"));

            clsQuotation quote = main.QuoteControl.Quotes.Single();
            Assert.Equal("Kitchen", quote.QuotationName);
            // The project name typed in New Quote becomes the only project listed.
            Assert.Equal(new[] { "Smith House" }, main.ProjectControl.Projects);
            // The search text matches the project name; 10 caps the number of results.
            QuoteArchiveBase stored = main.AppObject.LocalDataAccess.FindQuotes("Smith", "", 10).Single();
            Assert.Equal(quote.QuotationID, stored.QuotationID);
        }

        [Fact]
        public void NewQuote_WithoutAQuoteName_IsRefusedAndNoQuoteIsMade()
        {
            Form1 main = Login("demo", "demo");
            main.Show();
            // Starts at Abort so the assertion proves the Create click ran and left DialogResult
            // at None.
            DialogResult afterCreate = DialogResult.Abort;
            WithDialogs(f =>
            {
                if (f.GetType().Name != "FormNewQuote") return false;
                Find(f, "cboProjectName").Text = "Smith House";
                Find(f, "txtQuoteName").Text = "";
                // pressed from the form's own loop, so the timer answers the message box it shows
                f.BeginInvoke(new Action(() =>
                {
                    Click(f, "btnCreate");
                    afterCreate = f.DialogResult;
                    // Cancel closes the form that Create left open.
                    Click(f, "btnCancel");
                }));
                return true;
            }, () => Menu(main, "mnuNewQuote"));

            Assert.Equal(DialogResult.None, afterCreate);
            Assert.Contains(m_oMessages, m => m.Contains("Enter the project and quote names."));
            Assert.Empty(main.QuoteControl.Quotes);
            Assert.Empty(main.AppObject.LocalDataAccess.FindQuotes("Smith", "", 10));
        }

        private Form1 LoginWithStoredQuotes()
        {
            Form1 main = Login("demo", "demo");
            foreach (string name in new[] { "Kitchen", "Garage" })
            {
                // Kitchen is saved first and Garage second; QuickFind expects number 2 to open
                // Garage.
                clsQuotation q = new clsQuotation(new PersonalInfoTag { gUserID = main.AppObject.User.UserID });
                q.ProjectName = "Smith House";
                q.QuotationName = name;
                main.AppObject.DataAccess.SaveQuote(q);
            }
            main.Show();
            return main;
        }

        // The customisation's hooks as the main window calls them; BeforeQuoteOpen refuses while Refuse is set,
        // BeforeQuoteSave while RefuseSave is set.
        private class RecordingPoints : AProgrammingPoints
        {
            /// <summary>
            /// Names of hooks in call order; the button-state hooks record nothing.
            /// </summary>
            public readonly List<string> Calls = new List<string>();
            public bool Refuse, RefuseSave;
            public override bool BeforeQuoteSave(BeforeQuoteSaveParameter Param) { Calls.Add("BeforeQuoteSave"); return !RefuseSave; }
            public override bool BeforeQuoteOpen(clsQuotation Quote, clsApplicationObject AppObject) { Calls.Add("BeforeQuoteOpen"); return !Refuse; }
            public override bool AfterQuoteOpen(clsQuotation Quote, clsApplicationObject AppObject) { Calls.Add("AfterQuoteOpen"); return true; }
            public override bool AfterDisplayQuote(DisplayQuoteInfo Param) { Calls.Add("AfterDisplayQuote"); return true; }
            public override void BeforeApplicationClosing(BeforeApplicationClosingParam Param) { Calls.Add("BeforeApplicationClosing"); }
            public override bool CustomIntegrationButtonVisible(clsApplicationObject AppObject) { return true; }
            /// <summary>
            /// The integration button is enabled only while a quote is open.
            /// </summary>
            public override bool CustomIntegrationButtonEnabled(clsApplicationObject AppObject, clsQuotation Quote) { return Quote != null; }
            public override string CustomIntegrationButtonCaption(clsApplicationObject AppObject, clsQuotation Quote) { return "Integrate"; }
            public override void RunCustomIntegration(RunCustomIntegrationData Data) { Calls.Add("RunCustomIntegration " + Data.Quote.QuotationName); }
        }

        [Fact]
        public void NewQuote_WhoseSaveTheCustomisationRefuses_IsCancelled()
        {
            RecordingPoints points = new RecordingPoints { RefuseSave = true };
            // A new Form1 around the signed-in application object, so the hooks belong to this
            // window, not to the one Login returned.
            Form1 main = new Form1(Login("demo", "demo").AppObject, points);
            main.Show();
            WithDialogs(f =>
            {
                if (f.GetType().Name != "FormNewQuote") return false;
                Find(f, "cboProjectName").Text = "Smith House";
                Find(f, "txtQuoteName").Text = "Kitchen";
                Click(f, "btnCreate");
                return true;
            }, () => Menu(main, "mnuNewQuote"));

            // Only the save hook ran: a refused save leaves no quote, no project and no stored
            // record.
            Assert.Equal(new[] { "BeforeQuoteSave" }, points.Calls);
            Assert.Empty(main.QuoteControl.Quotes);
            Assert.Empty(main.ProjectControl.Projects);
            Assert.Empty(main.AppObject.LocalDataAccess.FindQuotes("Smith", "", 10));
        }

        [Fact]
        public void FindQuote_OpensThePickedQuoteThroughTheOpenHooks_AndClosingTellsThem()
        {
            // Refuse starts set, so the first Find run is turned away by BeforeQuoteOpen.
            RecordingPoints points = new RecordingPoints { Refuse = true };
            Form1 main = new Form1(LoginWithStoredQuotes().AppObject, points);
            main.Show();
            // The same Find run is used twice, before and after Refuse is cleared.
            Action find = () => WithDialogs(f =>
            {
                if (f.GetType().Name != "FormFindQuote") return false;
                Find(f, "txtQuoteName").Text = "Gar";
                ((ZALDETIA.ParadigmPlus.ClientApplication.Helpers.FormFindQuote)f).Search();
                Click(f, "btnOpen");
                return true;
            }, () => Menu(main, "mnuFindQuote"));

            find();
            Assert.Empty(main.QuoteControl.Quotes);
            points.Refuse = false;
            find();
            Assert.Equal("Garage", main.QuoteControl.Quotes.Single().QuotationName);
            // the customisation's toolbar button runs its integration on the quote in front
            ToolStripItem integration = main.Controls.OfType<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>()).Single(i => i.Name == "toolBarButtonCustomIntegration");
            Assert.Equal("Integrate", integration.Text);
            Assert.True(integration.Enabled);
            integration.PerformClick();
            main.Close();
            // Two BeforeQuoteOpen calls (refused, then allowed), then the after-open hooks, the
            // integration on Garage and, last, the closing hook.
            Assert.Equal(new[] { "BeforeQuoteOpen", "BeforeQuoteOpen", "AfterQuoteOpen", "AfterDisplayQuote", "RunCustomIntegration Garage", "BeforeApplicationClosing" }, points.Calls);
        }

        [Fact]
        public void QuickFind_OpensTheQuoteByNumber()
        {
            Form1 main = LoginWithStoredQuotes();
            WithDialogs(f =>
            {
                if (f.GetType().Name != "FormQuickFind") return false;
                Find(f, "txtSearch").Text = "2";
                Click(f, "btnOpen");
                return true;
            }, () => Menu(main, "mnuQuickFind"));

            Assert.Equal("Garage", main.QuoteControl.Quotes.Single().QuotationName);
        }

        [Fact]
        public void About_ShowsMachineIdAndLicenseText()
        {
            Form1 main = Login("demo", "demo");
            main.Show();
            string machineId = null, license = null;
            WithDialogs(f =>
            {
                // The licence dialog is answered in the same function: its text is kept and it is
                // closed.
                if (f.GetType().Name == "FormEULA") { license = Find(f, "txtEULA").Text; f.Close(); return true; }
                if (f.GetType().Name != "FormAbout") return false;
                machineId = Find(f, "labelMachineIdValue").Text;
                // the licence dialog runs its own modal loop: open it after this tick
                f.BeginInvoke(new Action(() => { ((Button)Find(f, "btnLicense")).PerformClick(); f.Close(); }));
                return true;
            }, () => Menu(main, "mnuAbout"));

            // The About window must show the machine ID held in the local database.
            Assert.Equal(main.AppObject.LocalDataAccess.GetMID().ToString(), machineId);
            Assert.Contains("EULA.txt", license);
        }

        [Fact]
        public void Export_OpensTheExportWindowWithTheQuickBooksTab()
        {
            Form1 main = Login("demo", "demo");
            main.Show();
            string tabs = null;
            WithDialogs(f =>
            {
                if (f.GetType().Name != "FormExportMain") return false;
                // The tab captions are joined with commas, so the assertion also checks that only
                // one tab exists.
                tabs = string.Join(",", ((TabControl)Find(f, "tabControl1")).TabPages.Cast<TabPage>().Select(p => p.Text));
                f.Close();
                return true;
            }, () => Menu(main, "mnuExport"));

            Assert.Equal("QuickBooks", tabs);
        }
    }
}
