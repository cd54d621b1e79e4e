/*
 * Drives the New Quote menu command end to end on a real main window, in a per-test program folder
 * that holds copies of the shipped settings file and database schema. Start signs in through
 * Program.Start, then writes a configurator, its catalogue version with preference XML, and a
 * contact straight into the SQLite database before showing the window. Each test wraps a menu
 * click in WithDialogs. Its timer ticks inside modal loops and hands each newly visible form to a
 * per-test answer function, while message boxes are logged in m_oMessages and confirmed. Results
 * are checked against the quotes on the main window and the preferences read back through the
 * local data access.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Preferences;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ParadigmPlus.ClientApplication;
using ZALDETIA.RemoteDataAccess;

namespace ParadigmPlus.Tests
{
    // New Quote's contact and quote preference steps and its catalogue (PK) download, as the main window
    // runs them (xvfb-run -a). Dialogs are answered by a timer on the UI thread, inside their modal loops.
    public class NewQuotePreferencesTests : IDisposable
    {
        /// <summary>
        /// Configurator ID used as the key of the Configurators and PKVersions rows, and as a
        /// folder name in the catalogue path the download test serves and then checks locally.
        /// </summary>
        private const string CONFIGURATOR = "6f1c2b9e-0d1a-4a53-9c7e-3f4a5b6c7d81";
        /// <summary>
        /// Preference XML stored with catalogue version 3: one group with a single visible
        /// question, Glass, whose answers Clear and Low-E carry the values CLR and LOWE; the tests
        /// pick Low-E and expect LOWE to be stored.
        /// </summary>
        private const string PREFERENCES = "<Groups><Group name=\"Windows\" brandid=\"0\" backend=\"WIN\" security=\"\"><Headers><Header><Name>Glazing</Name><Questions>" +
            "<Question><Name>Glass</Name><QuestionType>1</QuestionType><Answers><Answer><Name>Clear</Name><Value>CLR</Value></Answer>" +
            "<Answer><Name>Low-E</Name><Value>LOWE</Value></Answer></Answers><Visible>True</Visible></Question></Questions></Header></Headers></Group></Groups>";

        /// <summary>
        /// xUnit builds a new instance of the class for each test, so each test gets its own
        /// folder; Start points clsApplicationObject at it.
        /// </summary>
        private readonly string m_sFolder = LocalUpdateServer.NewFolder("pp008nq_");
        /// <summary>
        /// Text of every message box WithDialogs has answered, in the order seen; tests assert on
        /// substrings of these entries.
        /// </summary>
        private readonly List<string> m_oMessages = new List<string>();

        public NewQuotePreferencesTests()
        {
            // The shipped settings file and schema script are taken from beside the Program
            // assembly, so each test starts from the same files and edits only its own copies.
            string sBin = Path.GetDirectoryName(typeof(Program).Assembly.Location);
            foreach (string f in new[] { clsApplicationObject.SETTINGS_FILE_NAME, "LocalDatabase.sql" })
                File.Copy(Path.Combine(sBin, f), Path.Combine(m_sFolder, f));
        }

        public void Dispose()
        {
            // Copied to a list first, because disposing a form removes it from
            // Application.OpenForms while it is being enumerated.
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                f.Dispose();
        }

        private void Setting(string Key, string Value)
        {
            string sSettings = Path.Combine(m_sFolder, clsApplicationObject.SETTINGS_FILE_NAME);
            // Adds a key by inserting an add element just before the closing appSettings tag; it
            // is called before Start so the application object built there sees the new keys.
            File.WriteAllText(sSettings, File.ReadAllText(sSettings).Replace("</appSettings>", "<add key=\"" + Key + "\" value=\"" + Value + "\" /></appSettings>"));
        }

        // Signs in, shows the main window and stores the configurator (catalogue version 3) and a contact.
        private Form1 Start()
        {
            Form1 main = null;
            // The answer function declines every form, so during sign-in only message boxes are
            // acted on.
            WithDialogs(f => false, () => main = Program.Start(new clsApplicationObject(m_sFolder), "demo", "demo"));
            // The rows are inserted after Program.Start, once the database file exists; all three
            // inserts run as one command text on one open connection.
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + Path.Combine(m_sFolder, "ParadigmPlus.db3")))
            using (SQLiteCommand cmd = new SQLiteCommand("INSERT INTO Configurators VALUES (@id, 'Windows', 10, NULL, NULL);" +
                "INSERT INTO PKVersions (ConfiguratorID, PKVersion, Preferences) VALUES (@id, 3, @prefs);" +
                "INSERT INTO Clients (ClientID, Name, City) VALUES ('a1b2c3d4-0000-4000-8000-000000000001', 'Smith', 'Springfield')", conn))
            {
                conn.Open();
                // The configurator row and its PKVersions row share this one @id parameter.
                cmd.Parameters.AddWithValue("@id", CONFIGURATOR);
                cmd.Parameters.AddWithValue("@prefs", PREFERENCES);
                cmd.ExecuteNonQuery();
            }
            // The window is shown only after the data is in place, so New Quote finds the
            // configurator and the contact.
            main.Show();
            return main;
        }

        // Runs Act while Answer handles each form that opens; a message box is recorded and answered with
        // its Yes or OK button.
        private void WithDialogs(Func<Form, bool> Answer, Action Act)
        {
            // Forms already answered; a dialog that stays open across several ticks is answered
            // once only.
            HashSet<Form> handled = new HashSet<Form>();
            // A Windows Forms timer ticks on the UI thread and keeps ticking while a modal
            // dialog's loop runs, which is how answers reach dialogs opened inside Act.
            Timer t = new Timer { Interval = 100 };
            t.Tick += (s, e) =>
            {
                // Only visible, unhandled forms are considered; the list is copied because
                // answering one dialog can open or close others.
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && !handled.Contains(f)).ToList())
                {
                    // Message boxes are recognised by type name and handled here, before Answer
                    // ever sees them.
                    if (f.GetType().Name.Contains("MessageBox"))
                    {
                        handled.Add(f);
                        // The box's text is gathered by reading each private string field through
                        // reflection and joining the values with spaces, so assertions match on
                        // substrings.
                        m_oMessages.Add(string.Join(" ", f.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
                            .Where(x => x.FieldType == typeof(string)).Select(x => (string)x.GetValue(f))));
                        Button b = Buttons(f).FirstOrDefault(x => x.Text == "Yes" || x.Text == "OK");
                        // The first Yes or OK button in control order is pressed; a box that has
                        // neither is simply closed.
                        if (b != null) b.PerformClick(); else f.Close();
                    }
                    else if (Answer(f))
                        handled.Add(f);
                }
            };
            t.Start();
            // The timer is stopped and disposed even when Act throws, so it cannot answer forms in
            // a later step.
            try { Act(); } finally { t.Stop(); t.Dispose(); }
        }

        private static IEnumerable<Button> Buttons(Control c)
        {
            // Recursive walk: each control adds itself if it is a button, then the buttons of all
            // its children, so buttons nested in panels are found too.
            return c.Controls.Cast<Control>().SelectMany(x => (x is Button ? new[] { (Button)x } : new Button[0]).Concat(Buttons(x)));
        }

        private static T Find<T>(Form f, string name) where T : Control
        {
            // Searches all descendants by name; First throws when nothing matches, and the cast
            // throws on a control of another type.
            return (T)f.Controls.Find(name, true).First();
        }

        private static void NewQuote(Form1 main)
        {
            ((ToolStripMenuItem)typeof(Form1).GetField("mnuNewQuote", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main)).PerformClick();
        }

        private static Dictionary<string, string> StoredPreferences(Form1 main, clsQuotation quote)
        {
            // Maps each stored preference name to its answer value; ToDictionary throws if a name
            // appears twice.
            return main.AppObject.LocalDataAccess.GetQuotePreferences(quote.QuotationID, false).ToDictionary(p => p.Name, p => p.AnswerValue);
        }

        [Fact]
        public void ContactPreferences_BothPagesBecomeTheNewQuotesStoredPreferences_AndTheContactsNextQuoteIsOfferedThem()
        {
            Form1 main = Start();
            // One answer serves both New Quote runs: it opens the contact step, takes the listed
            // contact, and fills both preference pages.
            Func<Form, bool> answer = f =>
            {
                switch (f.GetType().Name)
                {
                    case "FormNewQuote": Find<Button>(f, "btnContact").PerformClick(); return true;
                    case "FormContactSearch": Buttons(f).First(b => b.Text == "Select").PerformClick(); return true;
                    case "FormContactPreferences":
                        // The two pages are told apart by whether Next is visible: the first sets
                        // markup and disclaimer, the last sets the glass answer and confirms.
                        if (Find<Button>(f, "btnNext").Visible)
                        {
                            Find<NumericUpDown>(f, "numMarkupAmt").Value = 25;
                            Find<TextBox>(f, "txtDisclaimer").Text = "Net 30";
                            Find<Button>(f, "btnNext").PerformClick();
                        }
                        else
                        {
                            Find<ComboBox>(f, "cboGlass").SelectedItem = "Low-E";
                            Find<Button>(f, "btnOK").PerformClick();
                        }
                        return true;
                }
                return false;
            };
            WithDialogs(answer, () => NewQuote(main));

            // Single also checks that exactly one quote exists after the first run.
            Dictionary<string, string> stored = StoredPreferences(main, main.QuoteControl.Quotes.Single());
            Assert.Equal("25", stored["MarkupAmt"]);
            Assert.Equal("Net 30", stored["Disclaimer"]);
            Assert.Equal("LOWE", stored["Glass"]);

            // The contact kept them: its next quote asks only whether to apply them, and gets them.
            WithDialogs(answer, () => NewQuote(main));
            // Single: the offer to create contact preferences appears only on the first run, while
            // the second run's apply question is answered Yes by the message box handler.
            Assert.Single(m_oMessages, m => m.Contains("Create preferences for this"));
            Assert.Contains(m_oMessages, m => m.Contains("Apply Contact preferences to this quote?"));
            // Last is the quote made by the second run.
            stored = StoredPreferences(main, main.QuoteControl.Quotes.Last());
            Assert.Equal("25", stored["MarkupAmt"]);
            Assert.Equal("Net 30", stored["Disclaimer"]);
            Assert.Equal("LOWE", stored["Glass"]);
        }

        [Fact]
        public void QuotePreferences_CancelAbortsTheQuote_NextAndOKStoreBothPages()
        {
            // With these keys added before Start, the contact step is expected to lead to the
            // QuotePrefs dialog.
            Setting("DealerSystem", "true");
            Setting("EnableGCCustomerTaxes", "true");
            Form1 main = Start();
            // First run: Cancel on QuotePrefs must leave no quote at all.
            WithDialogs(f =>
            {
                if (f.GetType().Name == "FormNewQuote") Find<Button>(f, "btnContact").PerformClick();
                else if (f.GetType().Name == "QuotePrefs") Find<Button>(f, "btnCancel").PerformClick();
                else return false;
                return true;
            }, () => NewQuote(main));
            Assert.Empty(main.QuoteControl.Quotes);

            // Second run: the first page gets tax and labour and Next, the last page the glass
            // answer and OK.
            WithDialogs(f =>
            {
                if (f.GetType().Name == "FormNewQuote")
                    Find<Button>(f, "btnContact").PerformClick();
                else if (f.GetType().Name == "QuotePrefs" && Find<Button>(f, "btnNext").Visible)
                {
                    Find<NumericUpDown>(f, "numTax1").Value = 7.25m;
                    Find<NumericUpDown>(f, "numLaborAmt").Value = 40;
                    Find<Button>(f, "btnNext").PerformClick();
                }
                else if (f.GetType().Name == "QuotePrefs")
                {
                    Find<ComboBox>(f, "cboGlass").SelectedItem = "Low-E";
                    Find<Button>(f, "btnOK").PerformClick();
                }
                else return false;
                return true;
            }, () => NewQuote(main));

            clsQuotation quote = main.QuoteControl.Quotes.Single();
            // Labour is also held on the quote object as a float, besides being stored as a
            // preference.
            Assert.Equal(40f, quote.LaborAmtPreference);
            Dictionary<string, string> stored = StoredPreferences(main, quote);
            Assert.Equal("7.25", stored["Tax1"]);
            Assert.Equal("40", stored["LaborAmt"]);
            // FreightAmt is never set, so its default value is stored as "0".
            Assert.Equal("0", stored["FreightAmt"]);
            Assert.Equal("LOWE", stored["Glass"]);
        }

        // The sign-in service stand-in answers that the server is down; here it answers that it is up.
        private class ServerUp : RemoteDataAccess, IRemoteDataAccess
        {
            /// <summary>
            /// Built from the running application's configuration and user, so that only the
            /// connection answer differs.
            /// </summary>
            public ServerUp(clsApplicationObject AppObject) : base(AppObject.AppConfig, AppObject.User) { }
            /// <summary>
            /// Explicit interface implementation: calls made through IRemoteDataAccess get true.
            /// </summary>
            bool IRemoteDataAccess.HaveServerConnection(bool SecureService) { return true; }
        }

        [Fact]
        public void MissingCatalogue_IsOfferedAndDownloadedFromTheUpdateServer_ThenTheQuoteIsMade()
        {
            using (LocalUpdateServer server = new LocalUpdateServer())
            {
                // The served path mirrors the local path checked later: PK, configurator ID,
                // version 3, Windows.pk.
                string sServed = Path.Combine(server.Folder, "PK", CONFIGURATOR, "3");
                Directory.CreateDirectory(sServed);
                File.WriteAllText(Path.Combine(sServed, "Windows.pk"), "catalogue 3");
                string sSettings = Path.Combine(m_sFolder, clsApplicationObject.SETTINGS_FILE_NAME);
                // Points RemoteServer1 at the local server's port; the regex replaces whatever
                // value the shipped file held.
                File.WriteAllText(sSettings, System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(sSettings),
                    "key=\"RemoteServer1\" value=\"[^\"]*\"", "key=\"RemoteServer1\" value=\"http://localhost:" + server.Port + "/\""));
                Form1 main = Start();
                main.AppObject.User.LocalMode = false;
                // Local mode is turned off and RemoteDataAccess is swapped through reflection, so
                // the program sees a reachable server.
                typeof(clsApplicationObject).GetProperty("RemoteDataAccess").SetValue(main.AppObject, new ServerUp(main.AppObject));

                WithDialogs(f =>
                {
                    if (f.GetType().Name != "FormNewQuote") return false;
                    Find<Button>(f, "btnCreate").PerformClick();
                    return true;
                }, () => NewQuote(main));

                // The joined message list is the failure text, so a failing run shows which boxes
                // appeared.
                Assert.True(m_oMessages.Any(m => m.Contains("missing required files")), string.Join(" / ", m_oMessages));
                // Checking the content proves the served file was downloaded, not merely created.
                Assert.Equal("catalogue 3", File.ReadAllText(Path.Combine(m_sFolder, "PK", CONFIGURATOR, "3", "Windows.pk")));
                Assert.Single(main.QuoteControl.Quotes);
            }
        }
    }
}
