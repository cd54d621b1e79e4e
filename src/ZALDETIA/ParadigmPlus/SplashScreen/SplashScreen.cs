/*
 * Shows a login form and runs the login cycle for several application types. Both public
 * constructors set up help and then call Initialize, which stores the user, configuration and data
 * access objects. Initialize also loads the splash image, hooks the auth control's Login, Cancel
 * and ForgotPassword events, and decides from the application type whether local login is
 * disabled. A login starts either from the auth control's Login event or, after AutoLogin has been
 * called, from the form's Shown event. Both paths call DoLogin, which runs
 * SplashBusinessLogic.LoginThread on the thread pool behind a modal progress dialog. It then maps
 * the returned LoginState to closing the form with a DialogResult, or to showing a message and
 * letting the user retry.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Data;
using System.Threading;

using ZALDETIA.Authenticate;
using ZALDETIA.ApplicationConfiguration;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus.WebCommon;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;
using ZALDETIA.User;
using ZALDETIA.UserManagement;
using ZALDETIA.Errorhandler;
using ZALDETIA.LocalDataAccess;
using ZALDETIA.RemoteDataAccess;
using ZALDETIA.CustomUIFramework.Regions;

namespace ZALDETIA.ParadigmPlus.SplashScreen
{
    /// <summary>
    /// Summary description for SplashSreen.
    /// </summary>
    public class SplashScreen : System.Windows.Forms.Form
    {
        /// <summary>
        /// Created in each public constructor so the form's help button opens HELP_FILE_TOPIC
        /// inside HELP_FILE_NAME.
        /// </summary>
        HelpProvider hpHelpProvider;
        private const string HELP_FILE_NAME = "BrabeRen.chm";		// the name of the help file, including the extension
        /// <summary>
        /// Used as the help keyword; with HelpNavigator.Topic the provider opens this page inside
        /// the help file.
        /// </summary>
        private const string HELP_FILE_TOPIC = "BrabeRen/Logging_In_and_Updating/Logging_into_FENMERO_Paradigm_Applications.htm";
        private System.ComponentModel.Container components = null;

        #region Private Member Variables
        /// <summary>
        /// Login configuration supplied by the caller. Initialize reads HideChangePasswordOption
        /// from it without a null check, so a configuration must be supplied; only the
        /// application-type switch and the logo check test it for null.
        /// </summary>
        private ILoginConfiguration appConfig;
        /// <summary>
        /// Passed to SplashBusinessLogic as backgroundSyncSupported; only the application-object
        /// constructor sets it, so it stays false with the other constructor.
        /// </summary>
        private bool m_bBackgroundSyncSupported;
        /// <summary>
        /// User object handed to SplashBusinessLogic and read back after each attempt (LocalMode,
        /// password expiry, support credentials).
        /// </summary>
        private clsUser oUser;
        /// <summary>
        /// May be null when the user/config constructor is used without an application object, so
        /// every use checks it first.
        /// </summary>
        private clsApplicationObject m_oAppObj;
        /// <summary>
        /// Proxy settings passed to each SplashBusinessLogic; contextMenu1_Popup reloads them from
        /// their source.
        /// </summary>
        private clsProxySettings oProxy;

        /// <summary>
        /// Computed once in Initialize from the application type and passed to SplashBusinessLogic
        /// as DisableLocalLogin.
        /// </summary>
        private bool bDisableLocalLogin;
        /// <summary>
        /// Set by AutoLogin and consumed once by SplashScreen_Shown.
        /// </summary>
        private bool bNeedAutoLogin;

        private bool bLogOffApplcation;
        /// <summary>
        /// May be supplied by the caller or created in Initialize; m_CreatedLDA records which, and
        /// only a created instance is disposed here.
        /// </summary>
        private ZALDETIA.LocalDataAccess.clsDataAccess m_LDA;
        /// <summary>
        /// Remote data access; Initialize creates one when none is supplied, so it is non-null
        /// after construction.
        /// </summary>
        private ZALDETIA.RemoteDataAccess.IRemoteDataAccess m_RDA;
        /// <summary>
        /// Selects the local-login rule in Initialize and is passed to SplashBusinessLogic.
        /// </summary>
        private AuthApplications m_eAppl;
        /// <summary>
        /// True when TryCreateLocalDataAccessIfMissing created m_LDA, which makes this form
        /// responsible for disposing it in Dispose.
        /// </summary>
        private bool m_CreatedLDA;
        private String rootDirectory;
        private System.Windows.Forms.PictureBox pictureBox1;
        /// <summary>
        /// Credential entry control; its UserName, Password, Salt, HashedPassword and LocalMode
        /// values are what each login attempt uses.
        /// </summary>
        private AuthControlWPF authControl1;
        private System.Windows.Forms.ContextMenu contextMenu1;
        private System.Windows.Forms.MenuItem miMachineInfo;
        /// <summary>
        /// Host panel into which a custom region may be loaded by the application-object
        /// constructor.
        /// </summary>
        private System.Windows.Forms.Panel pnlCustom;
        /// <summary>
        /// Specifies whether the AutoLoader should be skipped.
        /// </summary>
        private bool m_bSkipSync = false;
        #endregion Private Member Variables

        // The 1.0, 1.1 .NET versions are not yet returing their versions correctly, so:
        private const float                                 DOT_NET_1_POINT_0 = 1.0f;
        private const float                                 DOT_NET_1_POINT_1 = 1.1f;
        private const float                                 DOT_NET_2_POINT_0 = 2.0f;
        private const string                                DOT_NET_1_POINT_0_FOLDER = @"\Microsoft.NET\Framework\v1.0.3705\";
        private const string                                DOT_NET_1_POINT_1_FOLDER = @"\Microsoft.NET\Framework\v1.1.4322\";
        private const string                                DOT_NET_2_POINT_0_FOLDER = @"\Microsoft.NET\Framework\v2.0.50727\";
        /// <summary>
        /// Starts as a plain new Exception() placeholder; DoLogin replaces it with
        /// businessLogic.Error, and its default case compares messages against a fresh Exception to
        /// tell a real error from the placeholder.
        /// </summary>
        Exception m_oError;
        /// <summary>
        /// Passed to SplashBusinessLogic on every attempt.
        /// </summary>
        private bool m_SkipAutoLoaderDueToTerminalServices;
        /// <summary>
        /// True if the user information came from a donated users file rather than the server, false otherwise
        /// </summary>
        private bool m_bCustomDBUpdate;
        /// <summary>
        /// Ensures SplashScreen_Activated starts the web-service thread at most once per form, even
        /// though Activated fires every time the form regains focus.
        /// </summary>
        private bool m_bWebServiceInstantiated = false;
        /// <summary>
        /// May be null, which disables programming points and the custom region.
        /// </summary>
        private AProgrammingPoints m_oProgrammingPoints;
        /// <summary>
        /// Region returned by LoadCustomRegion for pnlCustom.
        /// </summary>
        private IRegionWrapper m_oCustomRegion;

        public bool AllowBackgroundAutoloader { get; set; }

        /// <summary>
        /// Private, so callers must use one of the two parameterized constructors, both of which
        /// run InitializeComponent and Initialize.
        /// </summary>
        private SplashScreen()
        {
            return;
        }

        /// <param name="programmingPoints">The <see cref="AProgrammingPoints"/> instance, or <c>null</c> to disable programming points.</param>
        public SplashScreen(clsApplicationObject appobj, Icon oIcon, bool bLogoff, bool SkipAutoLoaderDueToTerminalServices, AuthApplications Appl, AProgrammingPoints programmingPoints, bool BackgroundSyncSupported)
        {
            // Must run first: the help setup and Initialize use pictureBox1 and authControl1,
            // which InitializeComponent creates.
            this.InitializeComponent();

            //setup help
            hpHelpProvider = new HelpProvider();
            // The title-bar help button only appears when MaximizeBox and MinimizeBox are false,
            // which InitializeComponent sets.
            this.HelpButton = true;
            hpHelpProvider.HelpNamespace = HELP_FILE_NAME;
            hpHelpProvider.SetHelpKeyword(this, HELP_FILE_TOPIC);
            hpHelpProvider.SetHelpNavigator(this, HelpNavigator.Topic);
            hpHelpProvider.SetShowHelp(this, true);

            // Stored before Initialize because Initialize passes m_oAppObj to GetRootDirectory and
            // DoLogin passes it to SplashBusinessLogic.
            m_oAppObj = appobj;
            m_oProgrammingPoints = programmingPoints;
            m_bBackgroundSyncSupported = BackgroundSyncSupported;

            // Guarantees a user object exists, because Initialize and the login logic dereference
            // it.
            if (appobj.User == null)
            {
                appobj.User = new ZALDETIA.User.clsUser();
            }

            // Unlike the other constructor, this passes the application object's own
            // configuration, local and remote data access.
            this.Initialize(appobj.User, appobj.AppConfig, oIcon, bLogoff, SkipAutoLoaderDueToTerminalServices,
                        Appl, appobj.LocalDataAccess, appobj.RemoteDataAccess);

            //check for custom region
            if (m_oProgrammingPoints != null)
            {
                CustomUIFramework.ABootstrapper oCustomUIFramework = this.m_oProgrammingPoints.GetCustomUIFrameworkInstance();
                if (oCustomUIFramework != null)
                {
                    this.m_oCustomRegion = oCustomUIFramework.LoadCustomRegion(this.pnlCustom, "pnlCustomSplash", null);
                }
            }
        }


        /// <summary>
        /// Fires once when the form is first displayed; used only to run a login queued earlier by
        /// AutoLogin.
        /// </summary>
        private void SplashScreen_Shown(object sender, EventArgs e)
        {

            // Paints the form before DoLogin blocks the UI thread with its modal progress dialog.
            this.Refresh();
            //This Autologin is from the command line
            if (bNeedAutoLogin)
            {
                // Cleared before logging in so the queued credentials are used only once.
                bNeedAutoLogin = false;
                DateTime dtStart = DateTime.Now;
                DoLogin();
                DateTime dtEnd = DateTime.Now;
                // Records the login duration when a performance recorder is registered; identical
                // to On_Login except that the fourth argument is false here and true there.
                if (CommonLibrary.PerformanceData.AddPerformanceDataStatic.AddPerformanceDataObject != null)
                {
                    CommonLibrary.PerformanceData.AddPerformanceDataStatic.AddPerformanceDataObject.
                        InsertPerformanceRecordTimed(dtStart, dtEnd, CommonLibrary.PerformanceData.TimedInfoOperation.GetData, false, ConfiguratorTypes.LogIn, false);
                }
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="appObject">The <see cref="clsApplicationObject"/>, or <c>null</c>.</param>
        /// <exception cref="System.ArgumentException">The user parameter and the appObject parameter's User property
        /// must be the same object.</exception>
        public SplashScreen(clsUser user, ILoginConfiguration config, Icon appIcon, bool loggedOff, bool skipAutoLoaderDueToTerminalServices, AuthApplications appl,
                            clsApplicationObject appObject = null)
        {
            // Same help setup as the application-object constructor; InitializeComponent must come
            // first.
            this.InitializeComponent();

            //setup help
            hpHelpProvider = new HelpProvider();
            this.HelpButton = true;
            hpHelpProvider.HelpNamespace = HELP_FILE_NAME;
            hpHelpProvider.SetHelpKeyword(this, HELP_FILE_TOPIC);
            hpHelpProvider.SetHelpNavigator(this, HelpNavigator.Topic);
            hpHelpProvider.SetShowHelp(this, true);

            m_oAppObj = appObject;
            // Reference comparison: a different clsUser instance with equal values is still
            // rejected, because both objects must be the same object.
            if (m_oAppObj != null && m_oAppObj.User != user)
            {
                throw new ArgumentException("The user parameter and the appObject parameter's User property must be the same object.");
            }

            // No remote data access is passed, so Initialize always creates one with this
            // constructor.
            this.Initialize(user, config, appIcon, loggedOff, skipAutoLoaderDueToTerminalServices, appl,
                            appObject == null ? null : appObject.LocalDataAccess, null);
        }

        /// <summary>
        /// Start up the login cycle
        /// </summary>
        private void Initialize(clsUser User, ILoginConfiguration Config, Icon oIcon, bool bLogoff, bool SkipAutoLoaderDueToTerminalServices,
                                AuthApplications Appl, clsDataAccess LDA, IRemoteDataAccess RDA)
        {
            // Both constructors reach this point, so the Shown and auth control handlers are
            // registered exactly once; Dispose removes the same handlers.
            this.Shown += new EventHandler(SplashScreen_Shown);
            //  Initialize is the gateway for both constructors, so central registration of the auth control events happens here
            m_SkipAutoLoaderDueToTerminalServices = SkipAutoLoaderDueToTerminalServices;
            m_eAppl = Appl;
            oUser = User;
            appConfig = Config;
            m_LDA = LDA;
            m_RDA = RDA;

            // Needed before TryCreateLocalDataAccessIfMissing, which builds the local store under
            // this directory.
            rootDirectory = SplashBusinessLogic.GetRootDirectory(appConfig, m_oAppObj);

            try
            {
                // Any failure loading the configured image is swallowed, leaving the picture box
                // as InitializeComponent set it.
                this.pictureBox1.Image = WebCommon.Encryption.FENMEROEncryptedHelper.LoadImage(appConfig.SplashImage);
            }
            catch
            {
                // do not load the image
            }
            this.authControl1.Login += new System.EventHandler(On_Login);
            this.authControl1.Cancel += new System.EventHandler(On_LoginCancel);
            this.authControl1.ForgotPassword += new System.EventHandler(On_ForgotPassword);

            this.Icon = oIcon;
            bLogOffApplcation = bLogoff;

            bDisableLocalLogin = false;
            // Placeholder so DoLogin's default case can read m_oError.Message even if no attempt
            // has run.
            m_oError = new Exception();
            oProxy = new clsProxySettings();

            // Passes m_LDA by ref so a newly created instance replaces the null; the result says
            // whether this form created it.
            m_CreatedLDA = SplashBusinessLogic.TryCreateLocalDataAccessIfMissing(Config, rootDirectory, ref m_LDA);
            switch (m_eAppl)
            {
                // For BrabeRenOTA local login is turned off for manufacturer users or when the
                // configuration hides it; with no configuration it stays enabled.
                case AuthApplications.BrabeRenOTA:
                    if (appConfig != null)
                    {
                        bDisableLocalLogin = oUser.Manufacturer || !appConfig.ShowLocalLogin;
                    }
                    break;
                // For ProView local login depends only on having local data access, including one
                // just created above.
                case AuthApplications.ProView:
                    if (m_LDA == null)
                    {
                        bDisableLocalLogin = true;
                    }
                    else
                    {
                        bDisableLocalLogin = false;
                    }
                    break;
                // Every other application type always disables local login.
                default:
                    bDisableLocalLogin = true;
                    break;
            }

            // Applies the decision to the control so the local-mode option is unavailable to the
            // user.
            if (bDisableLocalLogin)
                authControl1.DisableLocalMode();

            if (appConfig != null && appConfig.HideFENMEROLogo)
            {
                authControl1.HideFENMEROLogo();
            }
            // Covers the user/config constructor, and the application-object constructor when its
            // RemoteDataAccess is null.
            if (m_RDA == null)
            {
                m_RDA = new RemoteDataAccess.RemoteDataAccess(appConfig, oUser);
            }

            // InitializeComponent sets the link visible, so it is reset here and re-enabled only
            // by the condition below.
            authControl1.ShowForgotPasswordLink = false;
            //Enable forgot password only if never show option and AllowchangeexpiredPassword is true.
            if (!appConfig.HideChangePasswordOption && appConfig.AllowChangeExpiredPassword)
                authControl1.ShowForgotPasswordLink = true;

        }

        /// <summary>
        /// Tells the login logic to treat login as first after a logoff
        /// </summary>
        public bool LogOffApplication
        {
            get
            {
                return this.bLogOffApplcation;
            }
            set
            {
                this.bLogOffApplcation = value;
            }
        }
        /// <summary>
        /// Read by DoLogin when building SplashBusinessLogic, so it must be set before a login
        /// starts to take effect.
        /// </summary>
        public bool SkipSync
        {
            get
            {
                return m_bSkipSync;
            }
            set
            {
                m_bSkipSync = value;
            }
        }
        /// <summary>
        /// Write-only shortcut for the form's title text.
        /// </summary>
        public string SetTitleBar
        {
            set
            {
                this.Text = value;
            }
        }

        /// <summary>
        ///  Show or Hide UseRemotingServer checkbox
        /// </summary>
        /// <param name="Status"></param>
        public void ShowUseRemotingServer(bool Status)
        {
            // Forwards directly to the auth control, which owns the checkbox.
            this.authControl1.ShowUseRemotingServer(Status);
        }
        public bool UseRemotingServer
        {
            get
            {
                // Reflects the auth control's current checkbox state rather than a stored copy.
                return this.authControl1.UseRemotingServer;
            }
        }

        /// <summary>
        /// Returns true if this session vaned to support custom db update.
        /// </summary>
        public bool CustomDBUpdate
        {
            get
            {
                // Refreshed from businessLogic.CustomDBUpdate after each login attempt; false
                // until one completes.
                return this.m_bCustomDBUpdate;
            }
        }

        /// <summary>
        /// Gets or sets the options for how local sync thread will synchronize.
        /// </summary>
        public LocalSynchronizationThreadOptions LocalSyncThreadOptions { get; private set; }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Removing with a new delegate works because delegates compare equal when target and
            // method match.
            if (disposing)
            {
                this.Shown -= new EventHandler(SplashScreen_Shown);
                this.authControl1.Login -= new System.EventHandler(On_Login);
                this.authControl1.Cancel -= new System.EventHandler(On_LoginCancel);
                this.authControl1.ForgotPassword -= new System.EventHandler(On_ForgotPassword);

                //Dispose of control instances and set to null for dust collecting.
                if (m_LDA != null)
                {
                    // A caller-supplied local data access is left for the caller to dispose; only
                    // one created in Initialize is disposed.
                    if (m_CreatedLDA == true)
                    {
                        m_LDA.Dispose();
                        m_LDA = null;
                    }
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        ///////////////////////////
        //Public Functions, and properties
        public void AutoLogin(string UserName, string Password, bool LocalMode)
        {
            // Forwards with no salt or hash, so only the plain-password branch of the full
            // overload can apply.
            AutoLogin(UserName, Password, null, null, LocalMode);
        }
        public void AutoLogin(string UserName, string Password) { AutoLogin(UserName, Password, false); }
        /// <summary>
        /// Chooses credentials in order: username and password win; otherwise username, salt and
        /// hashed password; otherwise nothing is queued and bNeedAutoLogin keeps its value.
        /// Example: ("u", null, salt, hash, false) fills Salt and HashedPassword on the control,
        /// while ("u", "p", salt, hash, false) ignores salt and hash.
        /// </summary>
        public void AutoLogin(string UserName, string Password, Byte[] Salt, Byte[] HashedPassword, bool LocalMode)
        {
            if (((UserName != null) && (Password != null)))
            {
                if ((UserName != null) && (Password != null))
                {
                    authControl1.UserName = UserName;
                    authControl1.Password = Password;
                    authControl1.LocalMode = LocalMode;
                    // Only SplashScreen_Shown acts on this, so AutoLogin must be called before the
                    // form is first shown.
                    bNeedAutoLogin = true;
                }
            }
            else if (((UserName != null) && (Salt != null) && (HashedPassword != null)))
            {
                authControl1.UserName = UserName;
                authControl1.Salt = Salt;
                authControl1.HashedPassword = HashedPassword;
                authControl1.LocalMode = LocalMode;
                bNeedAutoLogin = true;
            }

        }

        #region Designer Code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SplashScreen));
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.contextMenu1 = new System.Windows.Forms.ContextMenu();
            this.miMachineInfo = new System.Windows.Forms.MenuItem();
            this.pnlCustom = new System.Windows.Forms.Panel();
            this.authControl1 = new ZALDETIA.Authenticate.AuthControlWPF();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            this.pictureBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
            // 
            // contextMenu1
            // 
            this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miMachineInfo});
            this.contextMenu1.Popup += new System.EventHandler(this.contextMenu1_Popup);
            // 
            // miMachineInfo
            // 
            this.miMachineInfo.Index = 0;
            resources.ApplyResources(this.miMachineInfo, "miMachineInfo");
            this.miMachineInfo.Click += new System.EventHandler(this.miMachineInfo_Click);
            // 
            // pnlCustom
            // 
            resources.ApplyResources(this.pnlCustom, "pnlCustom");
            this.pnlCustom.Name = "pnlCustom";
            // 
            // authControl1
            // 
            resources.ApplyResources(this.authControl1, "authControl1");
            this.authControl1.EnableCancel = true;
            this.authControl1.LocalMode = false;
            this.authControl1.Name = "authControl1";
            this.authControl1.Password = null;
            this.authControl1.ShowForgotPasswordLink = true;
            this.authControl1.UseRemotingServer = false;
            this.authControl1.UserName = null;
            // 
            // SplashScreen
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.authControl1);
            this.Controls.Add(this.pnlCustom);
            this.Controls.Add(this.pictureBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SplashScreen";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Activated += new System.EventHandler(this.SplashScreen_Activated);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Private Functions
        /// <summary>
        /// Runs the login cycle, repeating it when required.
        /// </summary>
        private LoginState DoLogin()
        {
            // Loops until an attempt ends without asking for a repeat. Success, DonotStart and
            // LoginCanceled close the form and return; most other states show a message and leave
            // the form open for another try.
            bool repeatLogin;
            // Reset so a cancelled progress dialog leaves the result as Invalid.
            t_eLS = LoginState.Invalid;
            repeatLogin = false;
            SplashBusinessLogic businessLogic;
            do
            {
                repeatLogin = false;

                ZALDETIAThreadBox2 oThreadedDialog = null;
                // A fresh SplashBusinessLogic is built on each pass, so results such as Error and
                // NetworkFailed never carry over from an earlier attempt.
                businessLogic = new SplashBusinessLogic(
                    oUser, m_LDA, m_RDA, appConfig, bLogOffApplcation, m_SkipAutoLoaderDueToTerminalServices, m_eAppl,
                    ShowUI: true, SkipSync: SkipSync, authControl: authControl1,
                    Username: string.Empty, Password: string.Empty, LocalMode: false, UpdateServerManifest: string.Empty, Proxy: oProxy,
                    DisableLocalLogin: bDisableLocalLogin, rootDirectory: rootDirectory,
                    backgroundSyncSupported: m_bBackgroundSyncSupported, appObject: m_oAppObj,
                    programmingPoints: m_oProgrammingPoints);

                // The dialog is passed to LoginThread as its state argument; ShowDialog blocks
                // this UI thread until the dialog closes.
                oThreadedDialog = new ZALDETIAThreadBox2(SplashResources.Strings.AuthorizingUserNameMsg, SplashResources.Strings.Login);
                ThreadPool.QueueUserWorkItem(new WaitCallback(businessLogic.LoginThread), oThreadedDialog);
                oThreadedDialog.ResizeForm(new Size(400, 400));
                oThreadedDialog.ShowDialog();

                oThreadedDialog.StartPosition = FormStartPosition.CenterParent;
                // A cancelled progress dialog returns at once without reading any results from the
                // business logic.
                if (oThreadedDialog.DialogResult == System.Windows.Forms.DialogResult.Cancel)
                    return LoginState.Invalid;

                // Results are copied into fields so DisplayPasswordAboutToExpire, CustomDBUpdate
                // and LocalSyncThreadOptions can use them after the attempt.
                t_eLS = businessLogic.ReturnLoginState;
                m_oError = businessLogic.Error;
                t_bPasswordAboutToExpire = businessLogic.PasswordAboutToExpire;
                m_bCustomDBUpdate = businessLogic.CustomDBUpdate;
                LocalSyncThreadOptions = businessLogic.LocalSyncThreadOptions;

                switch (t_eLS)
                {
                    case LoginState.Success:
                        if (t_bPasswordAboutToExpire == true)
                        {
                            DisplayPasswordAboutToExpire();
                        }
                        // Detects a fallback: the control asked for server login (LocalMode false)
                        // but the user ended up in local mode (LocalMode true), so the user is
                        // told the server login failed before the form closes with OK.
                        if (oUser.LocalMode && (oUser.LocalMode != authControl1.LocalMode))
                        {
                            oThreadedDialog.ShowMessageAboveMe(this, SplashResources.Strings.ServerLoginFailedMsg, SplashResources.Strings.ServerLoginFailed);
                        }
                        DialogResult = System.Windows.Forms.DialogResult.OK;
                        this.Close();
                        return t_eLS;
                    case LoginState.Invalid:
                        oThreadedDialog.ShowMessageAboveMe(this, SplashResources.Strings.InvalidUserNameError, SplashResources.Strings.AccessDenied);
                        break;
                    case LoginState.DonotStart:
                        DialogResult = System.Windows.Forms.DialogResult.Abort;
                        this.Close();
                        return t_eLS;
                    case LoginState.LoginCanceled:
                        DialogResult = System.Windows.Forms.DialogResult.No;
                        this.Close();
                        return t_eLS;
                    case LoginState.CannotAuthenticate:
                        // NetworkFailed selects a message that also mentions the remote login;
                        // otherwise the plain invalid-user text is shown.
                        if (businessLogic.NetworkFailed)
                            oThreadedDialog.ShowMessageAboveMe(this, SplashResources.Strings.InvalidUserOrRemoteLoginError, SplashResources.Strings.AccessDenied);
                        else
                            oThreadedDialog.ShowMessageAboveMe(this, SplashResources.Strings.InvalidUserNameError, SplashResources.Strings.AccessDenied);
                        break;
                    case LoginState.UserAlreadyLoggedIn:
                        oThreadedDialog.ShowMessageAboveMe(this, SplashResources.Strings.AlreadyLoggedInMsg, SplashResources.Strings.AccessDenied);
                        break;
                    case LoginState.LastLoginTooOld:
                        // The configured day limit is inserted into the message format.
                        oThreadedDialog.ShowMessageAboveMe(this, string.Format(SplashResources.Strings.LastLoginTooOldMsg, appConfig.LastLoginDayLimit.ToString()), SplashResources.Strings.AccessDenied);
                        break;
                    case LoginState.TimeZoneDiffersFromServerTimeZone:
                        oThreadedDialog.ShowMessageAboveMe(this, SplashResources.Strings.ServerTimeSyncIssueMsg, SplashResources.Strings.AccessDenied);
                        break;
                    case LoginState.LoginNeverRecorded:
                        oThreadedDialog.ShowMessageAboveMe(this, SplashResources.Strings.NeverLoggedInMsg, SplashResources.Strings.AccessDenied);
                        break;
                    case LoginState.UserNotAuthorized:
                        oThreadedDialog.ShowMessageAboveMe(this, SplashResources.Strings.NoClientsMsg, SplashResources.Strings.AccessDenied);
                        break;
                    case LoginState.CannotAttempt:
                        oThreadedDialog.ShowMessageAboveMe(this, SplashResources.Strings.NetworkProblemsMsg, SplashResources.Strings.AccessDenied);
                        break;
                    default:
                        // The default case only shows the error handler when the exception carries
                        // a message of its own; the empty placeholder exception (new Exception()) has
                        // only the framework's default text, so a generic message is shown instead.
                        if (m_oError.Message != new Exception().Message)
                        {
                            DisplayErrorHandler(m_oError);
                        }
                        else
                        {
                            oThreadedDialog.ShowMessageAboveMe(this, SplashResources.Strings.UnhandledExceptionError, SplashResources.Strings.SystemError);
                        }
                        break;
                    case LoginState.PasswordHasExpired:
                        // Three outcomes: offer a password change when allowed, retry with the
                        // support user's stored credentials for an impersonated session, or
                        // otherwise show the configured expiry message.
                        if (!appConfig.HideChangePasswordOption && appConfig.AllowChangeExpiredPassword)
                        {
                            DisplayChangePasswordForm(ref repeatLogin);
                        }
                        else if (oUser.ImpersonatedSession)
                        {
                            oThreadedDialog.ShowMessageAboveMe(this, SplashResources.Strings.SupportUserPasswordExpired, SplashResources.Strings.SupportSessionFail);
                            // The support user's credentials replace the impersonated ones on both
                            // the user object and the control, so the next pass logs in as the
                            // support user.
                            oUser.UserName = oUser.SupportUserName;
                            oUser.Password = oUser.SupportUserPassword;
                            oUser.Salt = oUser.SupportUserSalt;
                            oUser.HashedPassword = oUser.SupportUserHashedPassword;

                            this.authControl1.UserName = this.oUser.UserName;
                            this.authControl1.Password = this.oUser.Password;
                            this.authControl1.Salt = this.oUser.Salt;
                            this.authControl1.HashedPassword = this.oUser.HashedPassword;

                            // repeatLogin is false at this point because it is reset at the top of
                            // each pass, so this sets it true and the loop runs again.
                            repeatLogin = !repeatLogin;
                        }
                        else
                        {
                            oThreadedDialog.ShowMessageAboveMe(this, appConfig.PasswordExpiredMessage, SplashResources.Strings.AccessDenied);
                        }
                        break;
                    case LoginState.SDKNeedsLocalLogin:
                        // The message is shown only when the user did not choose local mode.
                        if (authControl1.LocalMode == false)
                            oThreadedDialog.ShowMessageAboveMe(this, SplashResources.Strings.ForcedLocalLoginMsg, SplashResources.Strings.LoginFailed);
                        break;
                    case LoginState.ApplicationNotInSync:
                        // Shows the local and server versioning messages on separate indented
                        // lines between the fixed texts.
                        oThreadedDialog.ShowMessageAboveMe(this, SplashResources.Strings.ApplicationNotInSync + Environment.NewLine + "\t" + ZALDETIA.Versioning.ApplicationVersioning.BuildLocalVersioningMessage() + Environment.NewLine + "\t" + ZALDETIA.Versioning.ApplicationVersioning.BuildServerVersioningMessage() + Environment.NewLine + SplashResources.Strings.PleaseVerifyThatYouHaveTheCorrectVersionOfTheApplication, SplashResources.Strings.AccessDenied);
                        break;
                    case LoginState.SDFCorruption:
                        // A configured message takes priority over the built-in text. Without an
                        // application object, which the second constructor allows, the built-in
                        // text is used.
                        string strMsg = (this.m_oAppObj != null && !string.IsNullOrEmpty(this.m_oAppObj.AppConfig.SDFCorruptionHandlingMessage)) ? this.m_oAppObj.AppConfig.SDFCorruptionHandlingMessage : SplashResources.Strings.UnableToLogInVerifyThatTheUsernameAndPasswordAreCorrectAndTryToLogInAgainIfThisProblemPersistsContactYourSystemAdministrator;
                        oThreadedDialog.ShowMessageAboveMe(this, strMsg, SplashResources.Strings.AccessDenied);
                        break;
                }
                // Cleared after every pass, so the support-user retry and any later attempt run as
                // a non-impersonated session.
                this.oUser.ImpersonatedSession = false;
            } while (repeatLogin);

            // If we fail to connectd check for server connectivity
            if (businessLogic.NetworkFailed)
            {
                // Offer to run the connectivity tests
                string applicationName = (m_oAppObj == null ? string.Empty : m_oAppObj.AppConfig.ApplicationName);
                // Uses the credentials currently in the control and an empty application name when
                // there is no application object.
                CommonLibrary.FENMEROConnectivityTestsLauncher.TryPromptToRunTests(applicationName, authControl1.UserName, authControl1.Password, true);
            }

            // The last login state; both callers ignore it and rely on the form's DialogResult
            // instead.
            return t_eLS;
        }
        private void DisplayErrorHandler(Exception Exception)
        {
            // The error dialog is disposed as soon as it closes.
            using (ErrorHandler oErrorhandler = new ErrorHandler(Exception))
            {
                oErrorhandler.ShowDialog();
            }
        }
        private void DisplayChangePasswordForm(ref bool bRepeatLogin)
        {
            // Requires the configuration to be a clsApplicationConfiguration; any other
            // ILoginConfiguration makes this cast throw.
            using (ChangePassword oChangePassword = new ChangePassword(oUser.UserID, (clsApplicationConfiguration)appConfig, oUser, true, this.m_oProgrammingPoints))
            {
                // On OK the new password goes into the control and the login repeats; on any other
                // result repeatLogin keeps its value and the loop ends.
                if (oChangePassword.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    bRepeatLogin = true;
                    this.authControl1.Password = oChangePassword.Password;
                }
            }
        }
        /// <summary>
        /// Shared with DoLogin; reset there at the start of each call.
        /// </summary>
        private LoginState t_eLS = LoginState.Invalid;
        private bool t_bPasswordAboutToExpire = false;
        private void DisplayPasswordAboutToExpire()
        {
            //Notify user that their password is about to expire.
            TimeSpan daysleft = oUser.PasswordExpirationDate - DateTime.Today;
            
            //Grammar check
            string strDays = SplashResources.Strings.Days;
            if (daysleft.Days == 1)
                strDays = SplashResources.Strings.Day;
            strDays = daysleft.Days + strDays;

            // The day text is inserted into the configured expiry-warning format.
            CommonLibrary.ZALDETIABox.Show(string.Format(appConfig.PasswordExpirationApproachingMessage, strDays), SplashResources.Strings.LoginSucceeded, MessageBoxButtons.OK);
        }
        #endregion Private Functions

        #region Event Handling
        /// <summary>
        /// Raised by the auth control when the user submits credentials; times the whole login
        /// cycle for the performance recorder.
        /// </summary>
        private void On_Login(object sender, System.EventArgs e)
        {
            DateTime dtStart = DateTime.Now;
            DoLogin();
            DateTime dtEnd = DateTime.Now;
            if (CommonLibrary.PerformanceData.AddPerformanceDataStatic.AddPerformanceDataObject != null)
            {
                CommonLibrary.PerformanceData.AddPerformanceDataStatic.AddPerformanceDataObject.
                    InsertPerformanceRecordTimed(dtStart, dtEnd, CommonLibrary.PerformanceData.TimedInfoOperation.GetData, true, ConfiguratorTypes.LogIn, false);
            }
        }
        private void On_LoginCancel(object sender, System.EventArgs e)
        {
            // Closing with Cancel lets the owner tell a cancelled login from the DialogResult
            // values DoLogin sets.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            // Popup the machine info menu on right click
            Control c = (Control)sender;
            if (e.Button == MouseButtons.Right)
            {
                // Mouse coordinates are relative to the clicked control, so its Left and Top are
                // added to get form coordinates. Example: e.X 10, e.Y 4 on a picture box at (5,
                // 20) shows the menu at (15, 24).
                Point p = new Point(e.X + c.Left, e.Y + c.Top);
                contextMenu1.Show(this, p);
            }
        }

        private void miMachineInfo_Click(object sender, EventArgs e)
        {
            MachineInfo info = new MachineInfo();

            info.ShowDialog(this);
        }

        private void contextMenu1_Popup(object sender, EventArgs e)
        {
            // Reloads the proxy settings each time the menu opens, so later logins pass the
            // current settings to SplashBusinessLogic.
            oProxy.LoadSettings();
            return;
        }

        private void On_ForgotPassword(object sender, EventArgs e)
        {
            // With a configured URL the link opens it through the shell; otherwise the user's name
            // and email are collected and a reset is requested from the server.
            if (!appConfig.HideChangePasswordOption && appConfig.AllowChangeExpiredPassword)
            {
                //Don't do anything if the option to change password is disabled or we are not allowing changes to expired passwords
                if (!String.IsNullOrEmpty(appConfig.ForgotPasswordURL))
                    System.Diagnostics.Process.Start(appConfig.ForgotPasswordURL);
                else
                {
                    frmResetPasswordPrompt prompt = new frmResetPasswordPrompt();
                    if (prompt.ShowDialog() == DialogResult.OK)
                    {
                        // Stays at RemoteCallFailed when no remote data access exists, in which
                        // case nothing is shown.
                        ReturnCodes resetResult = ReturnCodes.RemoteCallFailed;
                        if (m_RDA != null)
                        {
                            ZALDETIAThreadBox5 oThreadedDialog;
                            oThreadedDialog = new ZALDETIAThreadBox5(SplashResources.Strings.CheckingServerConn, SplashResources.Strings.ServerConnection);

                            // The connection check runs on a pool thread while the modal dialog
                            // blocks; setting the dialog's DialogResult there closes it.
                            ThreadPool.QueueUserWorkItem(new WaitCallback(CheckNetworkConnection), oThreadedDialog);
                            oThreadedDialog.ShowDialog();

                            if (oThreadedDialog.DialogResult == DialogResult.OK)
                            {
                                // The reset request is sent only after the connection check
                                // reported OK.
                                resetResult = m_RDA.ResetPassword(prompt.UserName, prompt.Email);
                                switch (resetResult)
                                {
                                    case ReturnCodes.Success:
                                        System.Windows.Forms.MessageBox.Show(SplashResources.Strings.YourPasswordHasSuccessfullyBeenResetPleaseCheckYourEmailForTheNewPassword, SplashResources.Strings.ResetPassword);
                                        break;
                                    case ReturnCodes.RemoteCallFailed:
                                        System.Windows.Forms.MessageBox.Show(SplashResources.Strings.ThereWasAnErrorAccessingTheRemoteServer, SplashResources.Strings.ResetPassword, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        break;
                                    case ReturnCodes.InvalidUserName:
                                    // Both invalid-input codes share one message, so the user is
                                    // not told which field was wrong.
                                    case ReturnCodes.InvalidEmail:
                                        System.Windows.Forms.MessageBox.Show(SplashResources.Strings.TheUserNameOrEmailAddressWasInvalid, SplashResources.Strings.ResetPassword, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        break;
                                    default:
                                        System.Windows.Forms.MessageBox.Show(SplashResources.Strings.ThereWasAnErrorAccessingTheRemoteServer, SplashResources.Strings.ResetPassword, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        break;
                                }
                            }
                        }
                    }

                }
            }
        }

        
        /// <summary>
        /// Runs on a thread-pool thread; the result is reported only through the dialog's
        /// DialogResult, with OK meaning the server is reachable.
        /// </summary>
        private void CheckNetworkConnection(object oThreadedDialog)
        {
            ZALDETIA.CommonLibrary.ZALDETIAThreadBox5 oZALDETIAThreadBox = (ZALDETIA.CommonLibrary.ZALDETIAThreadBox5)oThreadedDialog;

            // SecureService from the configuration is passed along to select how the server is
            // contacted.
            if (m_RDA.HaveServerConnection(appConfig.SecureService))
            {
                oZALDETIAThreadBox.DialogResult = DialogResult.OK;
                return;
            }

            System.Windows.Forms.MessageBox.Show(SplashResources.Strings.NoNetworkConnectionFound, SplashResources.Strings.ServerConnection);
            // No closes the dialog and makes On_ForgotPassword skip the reset request.
            oZALDETIAThreadBox.DialogResult = DialogResult.No;
        }
        #endregion Event Handling

        /// <summary>
        /// Instantiates web services to resolve potential issue with lazy loading. This only takes place when an application
        /// object is present otherwise the remote data access object given is used when making connections. 
        /// The thread is created as a background thread and will die if the current thread dies. It is the only
        /// thread in the process and so essentially if the splash screen is closed it can be closed as well.
        /// </summary>
        /// <param name="sender">the sender</param>
        /// <param name="e">the event args</param>
        private void SplashScreen_Activated(object sender, EventArgs e)
        {
            // Starts the thread only on the first activation, and only with an application object
            // whose configuration exists and is not in retail mode.
            try {
                if (!m_bWebServiceInstantiated // only activate once per instance
                    && m_oAppObj != null
                    && m_oAppObj.AppConfig != null
                    && !m_oAppObj.AppConfig.RunInRetailMode) {
                     // Set before the thread starts, so a later activation cannot start a second
                     // thread even if the start throws.
                     m_bWebServiceInstantiated = true;

                     // Start is called without an argument, so InstantiateRDAWebServices receives
                     // null as its parameter.
                     Thread webServiceInstantiator = new Thread(new ParameterizedThreadStart(this.m_oAppObj.InstantiateRDAWebServices))
                     {
                         Name = "InstantiateWebServicesThread"
                     };
                     webServiceInstantiator.Start();
                 }
            }
            catch {
                // just swalloww this exception for the UI as its not really an actionable item and
                // is more contextual.
            }
        }
    }
}
