/*
 * Tests sign-in through SplashScreen and SplashBusinessLogic on a temporary program folder. The
 * constructor copies the local database schema and the settings file from the test binaries,
 * rewrites RemoteServer1 so it points at a LocalUpdateServer on a local port, and places one
 * Update.txt under that server's Files folder. The tests then use the absence of Update.txt in the
 * program folder as proof that no update was fetched. Dispose stops the server after each test,
 * since xUnit builds a new instance for every test.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;
using ZALDETIA.ApplicationObject;
using ZALDETIA.Authenticate;
using ZALDETIA.ParadigmPlus.ClientApplication;
using ZALDETIA.ParadigmPlus.SplashScreen;

namespace ParadigmPlus.Tests
{
    // The login (052) on a fresh program folder whose settings point the update check at the update-server
    // stand-in, which serves one file. WinForms under Mono: run with xvfb-run -a.
    public class LoginTests : IDisposable
    {
        private readonly LocalUpdateServer m_oServer = new LocalUpdateServer();
        private readonly string m_sFolder;

        public LoginTests()
        {
            m_sFolder = LocalUpdateServer.NewFolder("pp052_");
            string sBin = Path.GetDirectoryName(typeof(Program).Assembly.Location);
            File.Copy(Path.Combine(sBin, "LocalDatabase.sql"), Path.Combine(m_sFolder, "LocalDatabase.sql"));
            // The regex replaces whatever value RemoteServer1 held; if the key is not present, the
            // settings are written unchanged.
            File.WriteAllText(Path.Combine(m_sFolder, clsApplicationObject.SETTINGS_FILE_NAME), Regex.Replace(
                File.ReadAllText(Path.Combine(sBin, clsApplicationObject.SETTINGS_FILE_NAME)),
                "key=\"RemoteServer1\" value=\"[^\"]*\"", "key=\"RemoteServer1\" value=\"http://localhost:" + m_oServer.Port + "/\""));
            Directory.CreateDirectory(Path.Combine(m_oServer.Folder, "Files"));
            File.WriteAllText(Path.Combine(m_oServer.Folder, "Files", "Update.txt"), "new");
        }

        public void Dispose()
        {
            m_oServer.Dispose();
        }

        [Fact]
        public void WorkOffline_SignsInWithoutTheUpdateCheck()
        {
            clsApplicationObject app = new clsApplicationObject(m_sFolder);
            using (SplashScreen splash = new SplashScreen(app, null, false, false, AuthApplications.ParadigmPlus, null, false))
            using (Timer t = new Timer { Interval = 100 })
            {
                // ParadigmPlus turns offline login off, so the login tells that it signed in locally: close that box
                t.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name.Contains("MessageBox")).ToList().ForEach(f => f.Close());
                t.Start();
                // Credentials are set before ShowDialog, so the dialog signs in on its own once it
                // is shown.
                splash.AutoLogin("demo", "demo", true);
                Assert.Equal(DialogResult.OK, splash.ShowDialog());
            }
            Assert.True(app.User.LocalMode);
            // Neither the fetched file nor the autoloader log may appear, showing that the update
            // check did not run.
            Assert.False(File.Exists(Path.Combine(m_sFolder, "Update.txt")));
            Assert.False(File.Exists(Path.Combine(m_sFolder, "Autoloader.log")));
        }

        // The local check the login falls back on when the server does not answer: each rule refuses
        // the user, and no update is fetched for a refused user.
        [Theory]
        [InlineData("UPDATE Users SET HashedPassword = zeroblob(32)")]
        [InlineData("UPDATE Users SET Active = 0")]
        [InlineData("UPDATE Users SET PasswordExpirationDate = date('now', '-1 day')")]
        [InlineData("UPDATE Users SET LastOnlineLogin = datetime('now', '-31 days')")]
        [InlineData("UPDATE Users SET MaxComputerNames = 1; INSERT INTO UserComputers (UserID, ComputerName) SELECT UserID, 'OTHER-PC' FROM Users")]
        public void TheLocalRulesRefuseTheUser(string Change)
        {
            clsApplicationObject app = new clsApplicationObject(m_sFolder);
            // The change is written straight into the local SQLite database before the login is
            // built, so the login reads the altered user row.
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + app.AppConfig.LocalBrabeRenDatabase))
            using (SQLiteCommand cmd = new SQLiteCommand(Change, conn))
            {
                conn.Open();
                cmd.ExecuteNonQuery();
            }
            SplashBusinessLogic login = new SplashBusinessLogic(app.User, app.LocalDataAccess, app.RemoteDataAccess, app.AppConfig, false, false,
                AuthApplications.ParadigmPlus, false, false, null, "demo", "demo", false, null, null, false, m_sFolder, false, app, null);
            // Called directly with null, so the login runs on the test thread with no dialog
            // shown.
            login.LoginThread(null);

            Assert.Equal(LoginState.AccessDenied, login.ReturnLoginState);
            // NetworkFailed being true shows the remote check did not succeed, so the refusal
            // comes from the local rules.
            Assert.True(login.NetworkFailed);
            Assert.False(File.Exists(Path.Combine(m_sFolder, "Update.txt")));
        }
    }
}
