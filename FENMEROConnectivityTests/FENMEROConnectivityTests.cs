using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Windows.Forms;

using ZALDETIA.ApplicationConfiguration;
using ZALDETIA.ApplicationObject;
using ZALDETIA.Authenticate;
using ZALDETIA.User;

namespace ZALDETIA.FENMEROConnectivityTests
{
    /// <summary>
    /// The connectivity tests of the program in the folder of this assembly: its local database, its
    /// server (RemoteServer1 of the settings) and a sign-in with the given user. Each result is one
    /// line "Result|Test|Message", the result being PASS or ERROR.
    /// </summary>
    public class FENMEROConnectivityTests
    {
        private const int SERVER_TIMEOUT_MS = 15000;

        private string m_sApplicationName;
        private string m_sUserName;
        private string m_sPassword;
        private bool m_bShowResults;
        private string m_sAppPath;

        public FENMEROConnectivityTests(string ApplicationName, string UserName, string Password, bool ShowResults)
        {
            m_sApplicationName = ApplicationName;
            m_sUserName = UserName;
            m_sPassword = Password;
            m_bShowResults = ShowResults;
            m_sAppPath = Path.GetDirectoryName(typeof(FENMEROConnectivityTests).Assembly.Location);
        }

        /// <summary>Runs every test; true when none failed.</summary>
        public bool RunAllTests(out List<string> Results)
        {
            Results = new List<string>();
            clsApplicationConfiguration oConfig = new clsApplicationConfiguration(Path.Combine(m_sAppPath, clsApplicationObject.SETTINGS_FILE_NAME));
            bool bLocal = AddResult(Results, "Local Database", TestLocalDatabase(oConfig));
            bool bServer = AddResult(Results, "Server", TestServer(oConfig));
            bool bLogin = AddResult(Results, "Login", TestLogin());
            return bLocal && bServer && bLogin;
        }

        /// <summary>
        /// Runs every test (from the program's error and login screens): shows the results when asked
        /// to, then hands the overall result to Completed and the numbers of the failed tests (in the
        /// order Local Database, Server, Login) to ErrorCodes.
        /// </summary>
        public void RunAllTests(Action<bool> Completed, Action<int[]> ErrorCodes)
        {
            List<string> lstResults;
            bool bPassed = RunAllTests(out lstResults);
            if (m_bShowResults)
            {
                MessageBox.Show(string.Join(Environment.NewLine, lstResults.ConvertAll(s => s.Replace('|', '\t'))), (m_sApplicationName + " Connectivity Tests").Trim());
            }
            if (ErrorCodes != null)
            {
                List<int> lstFailed = new List<int>();
                for (int i = 0; i < lstResults.Count; i++)
                {
                    if (lstResults[i].StartsWith("ERROR|"))
                    {
                        lstFailed.Add(i);
                    }
                }
                ErrorCodes(lstFailed.ToArray());
            }
            if (Completed != null)
            {
                Completed(bPassed);
            }
        }

        /// <summary>Adds "PASS|Test|Message" for a null error, else "ERROR|Test|error".</summary>
        private static bool AddResult(List<string> Results, string Test, string Error)
        {
            Results.Add((Error == null ? "PASS" : "ERROR") + "|" + Test + "|" + (Error ?? "OK"));
            return Error == null;
        }

        /// <summary>The local database of the settings is there and answers a query.</summary>
        private string TestLocalDatabase(clsApplicationConfiguration Config)
        {
            string sFile = Config.LocalBrabeRenDatabase;
            if (string.IsNullOrEmpty(sFile) || !File.Exists(sFile))
            {
                return "The local database " + sFile + " was not found.";
            }
            try
            {
                using (System.Data.SQLite.SQLiteConnection oConnection = new System.Data.SQLite.SQLiteConnection(new System.Data.SQLite.SQLiteConnectionStringBuilder { DataSource = sFile }.ConnectionString))
                using (System.Data.SQLite.SQLiteCommand oCommand = new System.Data.SQLite.SQLiteCommand("SELECT COUNT(*) FROM sqlite_master", oConnection))
                {
                    oConnection.Open();
                    oCommand.ExecuteScalar();
                }
                return null;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>The server of the settings answers an HTTP request (any answer, error pages too).</summary>
        private string TestServer(clsApplicationConfiguration Config)
        {
            if (string.IsNullOrEmpty(Config.RemoteServer1))
            {
                return "No server is set.";
            }
            try
            {
                HttpWebRequest oRequest = (HttpWebRequest)WebRequest.Create(Config.RemoteServer1);
                oRequest.Timeout = SERVER_TIMEOUT_MS;
                using (oRequest.GetResponse())
                {
                }
                return null;
            }
            catch (WebException ex) when (ex.Response != null)
            {
                ex.Response.Close();
                return null;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>The user signs in (online, else against the local database).</summary>
        private string TestLogin()
        {
            try
            {
                clsApplicationObject oAppObject = new clsApplicationObject(m_sAppPath);
                clsUser oUser = new clsUser { UserName = m_sUserName, Password = m_sPassword };
                clsAuthenticate oAuthenticate = new clsAuthenticate(oAppObject.RemoteDataAccess, oAppObject.LocalDataAccess, oAppObject.AppConfig, null, oAppObject, null);
                LoginStatus eStatus = oAuthenticate.AuthenticateUser(oUser, null, AuthApplications.ParadigmPlus);
                switch (eStatus)
                {
                    case LoginStatus.Success:
                    case LoginStatus.SuccessButPasswordAboutToExpire:
                    case LoginStatus.SuccessOnline:
                    case LoginStatus.SuccessAboutToExpire:
                    case LoginStatus.LocalModeSuccess:
                    case LoginStatus.UnsuccessfulNetworkLogin when oAppObject.LocalDataAccess.AuthenticateUser(oUser):
                        return null;
                    default:
                        return eStatus.ToString() + (string.IsNullOrEmpty(oAuthenticate.m_sErrorMessage) ? string.Empty : ": " + oAuthenticate.m_sErrorMessage);
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
    }
}
