using System;
using System.IO;

using ZALDETIA.ApplicationObject;
using ZALDETIA.Authenticate;
using ZALDETIA.AutoloaderMgr;
using ZALDETIA.CommonLibrary;
using ZALDETIA.LocalDataAccess;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;
using ZALDETIA.RemoteDataAccess;
using ZALDETIA.User;
using ZALDETIA.Versioning;

namespace ZALDETIA.ParadigmPlus.SplashScreen
{
    /// <summary>
    /// Business logic of the login screen: signs the user in (online, else locally), then checks
    /// the application versions. Runs on a pool thread and reports to the login's progress dialog.
    /// </summary>
    public class SplashBusinessLogic
    {
        private LoginState t_eLS = LoginState.Invalid;
        private bool t_bPasswordAboutToExpire;
        private bool m_bCustomDBUpdate;
        private Exception m_oError;
        private clsAuthenticate authenticate;

        private readonly clsUser oUser;
        private clsDataAccess m_LDA;
        private IRemoteDataAccess m_RDA;
        private readonly ILoginConfiguration appConfig;
        private readonly AuthApplications m_eAppl;
        private readonly IAuthControl authControl1;
        private readonly clsProxySettings oProxy;
        private readonly bool bDisableLocalLogin;
        private readonly string m_rootDirectory;
        private readonly clsApplicationObject m_oAppObject;
        private readonly AProgrammingPoints m_oProgrammingPoints;
        private readonly bool bLogOffApplcation;
        private readonly bool m_SkipAutoLoaderDueToTerminalServices;

        public SplashBusinessLogic(clsUser user, clsDataAccess lda, IRemoteDataAccess rda, ILoginConfiguration config, bool logoff,
            bool skipAutoLoaderDueToTerminalServices, AuthApplications appl, bool skipNetworkCheck, bool skipProject, object authControl,
            string computerName, string computerID, bool localComputerID, string retailSyncDirectory, clsProxySettings proxy,
            bool preventLocalMode, string rootDirectory, bool backgroundSyncSupported, clsApplicationObject appObj,
            AProgrammingPoints programmingPoints)
        {
            oUser = user;
            m_LDA = lda;
            m_RDA = rda;
            appConfig = config;
            m_eAppl = appl;
            bLogOffApplcation = logoff;
            m_SkipAutoLoaderDueToTerminalServices = skipAutoLoaderDueToTerminalServices;
            authControl1 = authControl as IAuthControl;
            oProxy = proxy;
            bDisableLocalLogin = preventLocalMode;
            m_rootDirectory = string.IsNullOrEmpty(rootDirectory) ? GetRootDirectory(config, appObj) : rootDirectory;
            m_oAppObject = appObj;
            m_oProgrammingPoints = programmingPoints;
            // Never null, so a later message can be chained onto it.
            m_oError = new Exception();
        }

        /// <summary>
        /// The program's folder: the application object's path when there is one, else the
        /// configured debug path, else this assembly's folder.
        /// </summary>
        internal static string GetRootDirectory(ILoginConfiguration appConfig, clsApplicationObject appObject)
        {
            if (appObject != null)
            {
                return appObject.AppPath;
            }
            if (appConfig != null && !string.IsNullOrEmpty(appConfig.DebugAppPath))
            {
                return appConfig.DebugAppPath;
            }
            return Path.GetDirectoryName(typeof(SplashBusinessLogic).Assembly.Location);
        }

        /// <summary>
        /// Creates the local data access when none was handed in and the database file exists;
        /// true only when it created one.
        /// </summary>
        internal static bool TryCreateLocalDataAccessIfMissing(ILoginConfiguration appConfig, string rootDirectory, ref clsDataAccess lda)
        {
            if (lda == null && appConfig != null && !string.IsNullOrEmpty(appConfig.LocalBrabeRenDatabase)
                && File.Exists(appConfig.LocalBrabeRenDatabase))
            {
                lda = new clsDataAccess(ClientTaxCodeLocations.None, rootDirectory, CommonLibrary.Brands.BrandFilterType.None, null);
                lda.Initialize(appConfig.LocalBrabeRenDatabase, null);
                return true;
            }
            return false;
        }

        public LoginState ReturnLoginState { get { return t_eLS; } }
        public Exception Error { get { return m_oError; } }
        public bool PasswordAboutToExpire { get { return t_bPasswordAboutToExpire; } }
        public bool CustomDBUpdate { get { return m_bCustomDBUpdate; } }
        public bool NetworkFailed { get { return authenticate != null && authenticate.NetworkFailed; } }
        public LocalSynchronizationThreadOptions LocalSyncThreadOptions
        {
            get { return authenticate != null ? authenticate.LocalSyncThreadOptions : null; }
        }

        private static void DisplayProgress(ZALDETIAThreadBox2 oThreadBox, string Message)
        {
            if (oThreadBox != null && oThreadBox.UICreated && !oThreadBox.Canceled)
            {
                oThreadBox.Invoke(new ZALDETIAThreadBox2.UpdateStatusMessageDelegate(oThreadBox.SetTextByDelegateOnly), Message);
            }
        }

        /// <summary>
        /// Checks for updates from the server (the autoloader); MessageToDisplayInThreadedDialog gets
        /// the message to show when the updates are skipped or aborted.
        /// </summary>
        private LoginState DoCheckForUpdates(ZALDETIAThreadBox2 callback, ref string MessageToDisplayInThreadedDialog)
        {
            LoginState eReturnLS = t_eLS;
            // A missing autoloader service setting throws, so LoginThread ends as Failed.
            if (string.IsNullOrEmpty(appConfig.AutoloaderService))
                throw new ApplicationException("Missing the AutoloaderService configuration setting");

            bool anyUpdatesFound = false;
            bool customDBUpdate = false;
            AutoloaderAction resetAutoloaderResult = AutoloaderManager.CheckForUpdates(
                callback, m_rootDirectory, oUser.SessionCookie.SessionID, appConfig.RemoteServer1.TrimEnd('/'), appConfig.AutoloaderService,
                appConfig.SecureService, oUser.UserID, false, m_eAppl == AuthApplications.FormulaIMS ? "Masterpoint" : null,
                appConfig.SkipAutoLoaderUpdate, callback != null, ref anyUpdatesFound, ref customDBUpdate, oUser.SessionCookie,
                oUser.UserName, oUser.Password);

            if (anyUpdatesFound)
            {
                switch (resetAutoloaderResult)
                {
                    case AutoloaderAction.ThinClientSuccessfullyResetTo30:
                        eReturnLS = LoginState.Success;
                        break;
                    case AutoloaderAction.ThinClientFileExceeded:
                        m_bCustomDBUpdate = customDBUpdate;
                        eReturnLS = LoginState.CallAutoloader;
                        break;
                    case AutoloaderAction.ThinClientFailedToResetTo30:
                        eReturnLS = LoginState.StopAndWaitAndAbandon;
                        break;
                    case AutoloaderAction.UpdateAborted:
                        MessageToDisplayInThreadedDialog = SplashResources.Strings.LoginLocallyAndSkipUpdates;
                        eReturnLS = LoginState.Success;
                        break;
                }
            }
            else
            {
                eReturnLS = LoginState.Success;
                MessageToDisplayInThreadedDialog = SplashResources.Strings.LoginLocallyAndSkipUpdates;
            }
            return eReturnLS;
        }

        /// <summary>
        /// Logs the user in. The state ends in ReturnLoginState; the progress dialog (when given)
        /// is closed at the end whatever the outcome.
        /// </summary>
        public void LoginThread(object o)
        {
            ZALDETIAThreadBox2 oThreadBox = o as ZALDETIAThreadBox2;
            try
            {
                t_bPasswordAboutToExpire = false;
                oUser.Reset(false);
                TryCreateLocalDataAccessIfMissing(appConfig, m_rootDirectory, ref m_LDA);
                if (m_RDA == null)
                {
                    m_RDA = new RemoteDataAccess.RemoteDataAccess(appConfig, oUser);
                }
                DisplayProgress(oThreadBox, "Preparing authorization module...");
                authenticate = new clsAuthenticate(m_RDA, m_LDA, appConfig, null, m_oAppObject, m_oProgrammingPoints);

                if (authControl1 != null)
                {
                    oUser.UserName = authControl1.UserName;
                    oUser.Password = authControl1.Password;
                    oUser.LocalMode = authControl1.LocalMode;
                    oUser.Salt = authControl1.Salt;
                    oUser.HashedPassword = authControl1.HashedPassword;
                    if (bDisableLocalLogin)
                        authControl1.DisableLocalMode();
                }
                oUser.ProxySettings = oProxy;

                DisplayProgress(oThreadBox, "Authorization started...");
                LoginStatus eStatus = authenticate.AuthenticateUser(oUser, oThreadBox, m_eAppl);
                switch (eStatus)
                {
                    case LoginStatus.Success:
                    case LoginStatus.SuccessOnline:
                    case LoginStatus.LocalModeSuccess:
                        t_eLS = LoginState.Success;
                        break;
                    case LoginStatus.SuccessButPasswordAboutToExpire:
                    case LoginStatus.SuccessAboutToExpire:
                        t_bPasswordAboutToExpire = true;
                        t_eLS = LoginState.Success;
                        break;
                    case LoginStatus.BadUserNameOrPassword:
                    case LoginStatus.UserInactive:
                    case LoginStatus.UnsuccessfulLogin:
                        t_eLS = LoginState.CannotAuthenticate;
                        break;
                    case LoginStatus.LastLoginTooOld:
                        t_eLS = LoginState.LastLoginTooOld;
                        break;
                    case LoginStatus.AlreadyLoggedIn:
                        t_eLS = LoginState.UserAlreadyLoggedIn;
                        break;
                    case LoginStatus.ServerTimeSyncIssue:
                        t_eLS = LoginState.TimeZoneDiffersFromServerTimeZone;
                        break;
                    case LoginStatus.PasswordExpired:
                    case LoginStatus.UserPasswordExpired:
                        t_eLS = LoginState.PasswordHasExpired;
                        break;
                    case LoginStatus.NoClients:
                        t_eLS = LoginState.UserNotAuthorized;
                        break;
                    case LoginStatus.NetworkProblems:
                        t_eLS = LoginState.CannotAttempt;
                        break;
                    case LoginStatus.NeverLoggedIn:
                        t_eLS = LoginState.LoginNeverRecorded;
                        break;
                    case LoginStatus.ForcedLocalLogin:
                        t_eLS = LoginState.SDKNeedsLocalLogin;
                        break;
                    case LoginStatus.LocalDatabaseCorrupt:
                        t_eLS = LoginState.SDFCorruption;
                        break;
                    default:
                        t_eLS = LoginState.Failed;
                        break;
                }
                DisplayProgress(oThreadBox, t_eLS == LoginState.Success ? "Authorization succeeded..." : "Authorization failed...");

                if (oThreadBox != null && oThreadBox.Canceled)
                {
                    t_eLS = LoginState.AutoLoginFailed;
                    return;
                }

                // Update check after an online sign-in of the applications that update (not in local mode).
                bool bDoUpdatesCheck = !oUser.LocalMode && (m_eAppl == AuthApplications.BrabeRen || m_eAppl == AuthApplications.FormulaIMS
                    || (m_eAppl != AuthApplications.UserManagement && m_eAppl != AuthApplications.DBUtility && m_LDA != null));
                if (eStatus == LoginStatus.SuccessOnline && bDoUpdatesCheck)
                {
                    DisplayProgress(oThreadBox, "Checking for updates");
                    string sSkipMessage = null;
                    if (m_SkipAutoLoaderDueToTerminalServices)
                        sSkipMessage = SplashResources.Strings.SkippingAutoloaderUpdatesDueToTerminalServices;
                    else if (bLogOffApplcation)
                        sSkipMessage = SplashResources.Strings.LoginAgainAndSkipUpdates;
                    else
                        t_eLS = DoCheckForUpdates(oThreadBox, ref sSkipMessage);
                    if (sSkipMessage != null)
                        DisplayProgress(oThreadBox, sSkipMessage);
                }

                // Version check: versions the server does not support stop the login.
                if (t_eLS == LoginState.Success && ApplicationVersioning.Enabled
                    && !ApplicationVersioning.AreAllVersionsSupportedForUser(oUser.Manufacturer))
                {
                    t_eLS = LoginState.ApplicationNotInSync;
                }

                if (t_eLS == LoginState.Failed && !string.IsNullOrEmpty(authenticate.m_sErrorMessage))
                {
                    m_oError = new Exception(authenticate.m_sErrorMessage, m_oError);
                }
            }
            catch (Exception ex)
            {
                t_eLS = LoginState.Failed;
                m_oError = ex;
            }
            finally
            {
                if (oThreadBox != null && oThreadBox.UICreated && !oThreadBox.Canceled)
                {
                    oThreadBox.Invoke(new ZALDETIAThreadBox2.NoParameterDelegate(oThreadBox.TerminateByDelegateOnly));
                }
            }
        }
    }
}
