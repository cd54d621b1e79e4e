/*
 * Runs the login sequence for several client applications: it authenticates the user, may check
 * for updates, checks version compatibility, synchronizes with the server and then authenticates
 * against the local database. The constructor stores the dependencies and the fallback
 * credentials, and `LoginThread` is the single entry point, meant to run on a worker thread.
 * `LoginThread` leaves its outcome in `t_eLS`, read through `ReturnLoginState`, and any failure in
 * `Error`. When the callback is a `ZALDETIAThreadBox2`, progress text goes to that dialog, and the
 * `finally` block closes it. The sync and local-login stages run only while the state is still
 * `LoginState.Success`, so an earlier failure stops them.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Threading;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.CommonLibrary.PerformanceData;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;
using ZALDETIA.ParadigmPlus.WebCommon;
using ZALDETIA.ParadigmPlus.SplashScreen.SplashResources;
using ZALDETIA.Authenticate;
using ZALDETIA.AutoloaderMgr;
using ZALDETIA.ApplicationConfiguration;
using ZALDETIA.ApplicationObject;
using ZALDETIA.LocalDataAccess;
using ZALDETIA.RemoteDataAccess;
using ZALDETIA.User;
using ZALDETIA.Versioning;

// calls the WebServices
// NOTE:  This is a non-visual class.

namespace ZALDETIA.ParadigmPlus.SplashScreen
{	/// <summary>
	/// Business logic to log the user in, check for updates and synchronize.
	/// </summary>
	public class SplashBusinessLogic
	{
		#region Member Variables

		/// <summary>
		/// Outcome of the last `LoginThread` run, exposed through `ReturnLoginState`; it keeps the
		/// enum's default value until a run sets it.
		/// </summary>
		private LoginState			t_eLS; 
		private bool				t_bPasswordAboutToExpire = false; //Tell whether a user's password is about to expire. If the value of this property is True,  the password will expire in a couple of days. 
		private User.clsUser		oUser;
		private clsAuthenticate		authenticate;

		/// <summary>
		/// May start null; `LoginThread` creates it through `TryCreateLocalDataAccessIfMissing`
		/// when the configured database file exists.
		/// </summary>
		private clsDataAccess			m_LDA;
		/// <summary>
		/// Created in `LoginThread` from `appConfig` and `oUser` if the caller passed null.
		/// </summary>
		private IRemoteDataAccess		m_RDA;
		private ILoginConfiguration			appConfig;
		/// <summary>
		/// When set, the update check is skipped, with or without a message depending on
		/// `m_bShowUI`.
		/// </summary>
		private bool					bLogOffApplcation;
		private bool					bDisableLocalLogin;
		private AuthApplications		m_eAppl;
		private bool					m_SkipAutoLoaderDueToTerminalServices;
		private bool					m_bShowUI;
		private string					m_rootDirectory;
		private bool					m_bCustomDBUpdate = false;
		private bool					m_bSkipSync;
		/// <summary>
		/// Starts as an empty `Exception` rather than null, so `Error` is never null, and a later
		/// authentication message is chained onto it as the inner exception.
		/// </summary>
		private Exception				m_oError;
        private IAuthControl            authControl1;
        private string                  m_sUsername;
        private string                  m_sPassword;
        private bool                    m_bLocalMode;
        /// <summary>
        /// Fallback credentials copied from the constructor's user; they are put back into `oUser`
        /// only when there is no auth control.
        /// </summary>
        private byte[]                  m_btSalt;        // 3.10.5
        private byte[]                  m_btHashedPassword;
        private clsProxySettings		oProxy;
        /// <summary>
        /// Public switches the caller sets before `LoginThread` to skip one stage each: update
        /// check, remote user sync, machine ID sync, local user login.
        /// </summary>
        public bool skipCheckForUpdate;
        public bool skipSyncUserAndUpdateLocal;
        public bool skipSyncMachineID;
        public bool skipLocalUserSync;

		private AProgrammingPoints		m_oProgrammingPoints;
		private clsApplicationObject	m_oAppObject;
		/// <summary>
		/// Forwarded to `SyncronizeUser` as its background-sync argument.
		/// </summary>
		private bool					m_bBackgroundSyncSupported;
		#endregion

		#region Constructor

		// Constructor
        public SplashBusinessLogic(
            clsUser User, 
            clsDataAccess LocalDataAccess, 
            IRemoteDataAccess RemoteDataAccess,
			ILoginConfiguration Config, 
            bool bLogoff,
            bool SkipAutoLoaderDueToTerminalServices, 
            AuthApplications Appl, 
            bool ShowUI, 
            bool SkipSync, 
            object authControl, 
            string Username,
            string Password,
            bool LocalMode, 
            string UpdateServerManifest,
			clsProxySettings Proxy,
            bool DisableLocalLogin,
            string rootDirectory,
			bool backgroundSyncSupported,
            clsApplicationObject appObject,
            AProgrammingPoints programmingPoints)
		{
			oUser						= User;
			m_LDA						= LocalDataAccess;
			m_RDA						= RemoteDataAccess;
			appConfig					= Config;
			bLogOffApplcation			= bLogoff;
			m_eAppl						= Appl;
			m_SkipAutoLoaderDueToTerminalServices = SkipAutoLoaderDueToTerminalServices;
			m_bShowUI					= ShowUI;
			m_bSkipSync					= SkipSync;
            // A null argument stays null and selects the constructor credentials in `LoginThread`;
            // a non-null object that is not an `IAuthControl` makes this cast throw
            // `InvalidCastException`.
            authControl1                = (IAuthControl)authControl;
            m_sUsername                 = Username;
            m_sPassword                 = Password;
            m_bLocalMode                = LocalMode;
            oProxy                      = Proxy;
            m_btSalt                    = User.Salt;        // 3.10.5
            m_btHashedPassword          = User.HashedPassword;        // 3.10.5
            bDisableLocalLogin          = DisableLocalLogin;
			// A null or empty `rootDirectory` makes the constructor compute one from the
			// application object, the config or the assembly location.
			if( String.IsNullOrEmpty(rootDirectory) )
			{
				m_rootDirectory = GetRootDirectory( appConfig, appObject );
			}
			else
			{
				m_rootDirectory				= rootDirectory;
			}
			m_bBackgroundSyncSupported	= backgroundSyncSupported;
			// Non-null placeholder, so callers can read `Error` even after a run that raised
			// nothing.
			m_oError					= new Exception();
			m_oAppObject				= appObject;
			m_oProgrammingPoints		= programmingPoints;
		}

		/// <summary>
		/// Picks the root folder with this precedence: `appObject.AppPath`, then
		/// `appConfig.DebugAppPath` if non-empty, else the folder of the assembly containing
		/// `SplashScreen`. For example, with no app object and an empty debug path,
		/// "C:\App\Main.dll" yields "C:\App".
		/// </summary>
		internal static string GetRootDirectory( ILoginConfiguration appConfig, clsApplicationObject appObject )
        {
            // Strips the file name from the assembly path to get its folder. For example,
            // "C:\App\Main.dll" becomes "C:\App" (the system's directory separator).
            string sAppPath = typeof(SplashScreen).Assembly.Location;
			sAppPath = sAppPath.Substring( 0, sAppPath.LastIndexOf( Path.DirectorySeparatorChar ) );
           
			string rootDirectory = sAppPath;
			
			// Otherwise should get this info from the ApplicationObject.
			if( appObject != null )
			{
				// The application object wins even when a debug path is configured.
				rootDirectory = appObject.AppPath;
			}
			else if( !String.IsNullOrEmpty( appConfig.DebugAppPath ) )
			{
				rootDirectory = appConfig.DebugAppPath;
			}

			return rootDirectory;
		}

		/// <summary>
		/// Creates a local data access only when `lda` is null and the configured database path is
		/// non-empty and exists on disk; it returns true only in that case. Because `lda` is passed
		/// by `ref`, the caller's field is replaced directly.
		/// </summary>
		internal static bool TryCreateLocalDataAccessIfMissing( ILoginConfiguration appConfig,
			string rootDirectory, ref clsDataAccess lda )
		{
			if( lda == null && appConfig.LocalBrabeRenDatabase != null
				&& appConfig.LocalBrabeRenDatabase.Length > 0
				&& File.Exists( appConfig.LocalBrabeRenDatabase ) )
			{
				// `Initialize` must run before use; it binds the new instance to the configured
				// database file.
				lda = new clsDataAccess( ClientTaxCodeLocations.None, rootDirectory, CommonLibrary.Brands.BrandFilterType.None, null );
				lda.Initialize( appConfig.LocalBrabeRenDatabase, null );
				return true;
			}
			return false;
		}

		#endregion

		#region Properties

		/// <summary>
		/// True only after `DoCheckForUpdates` returned `CallAutoloader` and the autoloader
		/// reported a custom database update.
		/// </summary>
		public bool CustomDBUpdate
		{
			get
			{
				return m_bCustomDBUpdate;
			}
		}

		/// <summary>
		/// Holds the caught exception after a failed run, or a chained exception built from the
		/// authenticator's error message.
		/// </summary>
		public Exception Error
		{
			get
			{
				return m_oError;
			}
		}

        /// <summary>
        /// Passed straight to `AutoloaderManager.CheckForUpdates`.
        /// </summary>
        public bool AllowBackgroundAutoloader { get; set; }

        /// <summary>
        /// Read after `LoginThread` returns to decide what the splash screen does next.
        /// </summary>
        public LoginState ReturnLoginState
        {
            get
            {
                return t_eLS;
            }
        }

        /// <summary>
        /// Reports false until `LoginThread` has created the authenticator.
        /// </summary>
        public bool NetworkFailed
        {
            get
            {
                return authenticate != null ? authenticate.NetworkFailed : false;
            }
        }

        /// <summary>
        /// `LoginThread` clears this at the start of each run and sets it when authentication
        /// returns `SuccessAboutToExpire`; the login still counts as `Success`.
        /// </summary>
        public bool PasswordAboutToExpire
        {
            get
            {
                return t_bPasswordAboutToExpire;
            }
		}
		/// <summary>
		/// Null before authentication has started.
		/// </summary>
		public ZALDETIA.ApplicationObject.LocalSynchronizationThreadOptions LocalSyncThreadOptions
		{
			get{ return ( authenticate != null ) ? authenticate.LocalSyncThreadOptions : null; }
		}
		#endregion

		#region General Class Methods
		/// <summary>
		/// Invokes the delegate on the dialog only when its UI exists and the user has not
		/// cancelled; otherwise the call is dropped silently. A null `options` array selects the
		/// parameterless `Invoke` overload.
		/// </summary>
		private void RunDelegateOnThreadedUI( ZALDETIAThreadBox2 threadedDialog, 
			Delegate inputDelegate, object[] options )
		{
			if(threadedDialog.UICreated && !threadedDialog.Canceled )
			{
				if( options != null )
					threadedDialog.Invoke( inputDelegate, options );
				else
					threadedDialog.Invoke( inputDelegate );
			}
		}
		/// <summary>
		/// Method to display a Message in Threaded Dialog if it exists
		/// </summary>
		private void DisplayProgress(ZALDETIAThreadBox2 oThreadedUI, ZALDETIAThreadBox2.UpdateStatusMessageDelegate oD1, string Message)
		{
            // The null check lets `LoginThread` call this unconditionally, even when it was
            // started without a progress callback.
            if (oThreadedUI != null)
            {
                RunDelegateOnThreadedUI(oThreadedUI, oD1, new object[] { Message });
            }
		}

		/// <summary>
		/// Check for updates from the server.
		/// </summary>
		/// <param name="callback">threadbox-2 progress callback.</param>
		/// <param name="MessageToDisplayInThreadedDialog">Optional string that may contain message to display
		/// in threadbox2, such as the 'update aborted' message.</param>
		private LoginState DoCheckForUpdates( ZALDETIA.CommonLibrary.IASIProgressCallback2 callback,
			ref string MessageToDisplayInThreadedDialog )
		{
            // Starts from the current `t_eLS`, so if updates were found but the autoloader result
            // matches none of the four handled cases, the state is returned unchanged.
            bool anyUpdatesFound = false;
			LoginState eReturnLS = t_eLS;
			// This exception is caught by `LoginThread`'s general handler, which turns it into
			// `LoginState.Failed`.
			if( appConfig.AutoloaderService == null || appConfig.AutoloaderService.Length == 0 )
				throw new ApplicationException( "Missing the AutoloaderService configuration setting" );

            bool customDBUpdate = false;

            // The trailing slash is trimmed from the server address, e.g. "server/" becomes
            // "server". The "Masterpoint" name is passed only for `FormulaIMS`, and null for every
            // other application.
            var resetAutoloaderResult = AutoloaderManager.CheckForUpdates(
                callback,
                m_rootDirectory,
                oUser.SessionCookie.SessionID,
                appConfig.RemoteServer1.TrimEnd('/'),
                appConfig.AutoloaderService,
                appConfig.SecureService,
                oUser.UserID,
                this.AllowBackgroundAutoloader,
                m_eAppl == AuthApplications.FormulaIMS ? "Masterpoint" : null,
                appConfig.SkipAutoLoaderUpdate,
                m_bShowUI,
                ref anyUpdatesFound,
                ref customDBUpdate,
                oUser.SessionCookie,
                oUser.UserName,
                oUser.Password);

            if (anyUpdatesFound)
            {
                switch (resetAutoloaderResult)
                {
                    // A thin client reset to its base version counts as a plain successful login.
                    case AutoloaderAction.ThinClientSuccessfullyResetTo30:
                        eReturnLS = LoginState.Success;
                        break;
                    case AutoloaderAction.ThinClientFileExceeded:
                        // `CustomDBUpdate` is captured only in this case, where the caller must
                        // launch the autoloader.
                        m_bCustomDBUpdate = customDBUpdate;
                        eReturnLS = LoginState.CallAutoloader;
                        break;
                    case AutoloaderAction.ThinClientFailedToResetTo30:
                        eReturnLS = LoginState.StopAndWaitAndAbandon;
                        break;
                    case AutoloaderAction.UpdateAborted:
                        // An aborted update still lets the login succeed, and the caller is handed
                        // a message telling the user updates were skipped.
                        MessageToDisplayInThreadedDialog = Strings.LoginLocallyAndSkipUpdates;
                        eReturnLS = LoginState.Success;
                        break;
                }
            }
            else
            {
                // When no updates are found, the login succeeds and the same skip message is
                // handed back for display.
                eReturnLS = LoginState.Success;
                MessageToDisplayInThreadedDialog = Strings.LoginLocallyAndSkipUpdates;
            }

            return eReturnLS;
		}

		/// <summary>
		/// Logs the user in, checks for updates and synchronizes.
		/// </summary>
		/// <param name="o">Optional progress callback</param>
		public void LoginThread( Object o )
		{
			// An argument that is not an `IAuthControl`-independent `IASIProgressCallback2` leaves
			// `callback` null, so the run proceeds with no progress UI.
			IASIProgressCallback2 callback = null;
			if( o != null )
			{
				callback = o as IASIProgressCallback2;
			}

			try
			{
				// Cleared so that a flag left over from a previous run is not reported again.
				t_bPasswordAboutToExpire = false;

                ZALDETIAThreadBox2 oThreadBox = null;
                ZALDETIAThreadBox2.UpdateStatusMessageDelegate oD = null;

				ZALDETIAThreadBox2.NoParameterDelegate oInitD = null;

				if( callback != null )
				{
                    // A non-null callback must be a ZALDETIAThreadBox2; the dialog is driven
                    // through this cast.
                    oThreadBox = (ZALDETIAThreadBox2)callback;
                    // Both delegates target the same dialog; the init delegate must run before any
                    // progress text is set.
                    oD = new ZALDETIAThreadBox2.UpdateStatusMessageDelegate(oThreadBox.SetTextByDelegateOnly);
					oInitD = new ZALDETIAThreadBox2.NoParameterDelegate(oThreadBox.InitializeByDelegateOnly);
				}

				if( oThreadBox != null)
				    RunDelegateOnThreadedUI( oThreadBox, oInitD, null );

				// Clears the user object before fresh credentials are copied into it below.
				oUser.Reset(false);

				// The local store has to exist before authentication, because it is the fallback
				// when the network login fails.
				TryCreateLocalDataAccessIfMissing( appConfig, m_rootDirectory, ref m_LDA );

				if( m_RDA == null )
				{
					m_RDA = new RemoteDataAccess.RemoteDataAccess( appConfig, oUser );
				}

				// A new authenticator is built on every run, so `NetworkFailed` and
				// `LocalSyncThreadOptions` always describe the latest attempt.
				DisplayProgress(oThreadBox, oD, "Preparing authorization module...");
                // 3.10.5
				authenticate = new clsAuthenticate(
					m_RDA,
					m_LDA,
					appConfig,
					m_oAppObject == null ? null : m_oAppObject.RemoteDataAccessSQL,
					m_oAppObject,
					m_oProgrammingPoints
					);

				// Move any user credentials from control to oUser
				if ( authControl1 != null )
				{
					// Credentials typed into the control take precedence; the constructor values
					// are used only when no control was supplied.
					oUser.UserName = authControl1.UserName;
					oUser.Password = authControl1.Password;
					oUser.LocalMode = authControl1.LocalMode;
					oUser.ProxySettings = oProxy;
                    oUser.Salt = authControl1.Salt;     // 3.10.5
                    oUser.HashedPassword = authControl1.HashedPassword;
                    
                    // `LocalMode` has already been copied above, so disabling local mode on the
                    // control afterwards does not change this attempt.
                    if (this.bDisableLocalLogin)
                        authControl1.DisableLocalMode();
				}
				else // allow for first time user credentials to be given for command line override
				{
					oUser.UserName = m_sUsername;
					oUser.Password = m_sPassword;
					oUser.LocalMode = m_bLocalMode;
                    oUser.Salt = m_btSalt;        // 3.10.5
                    oUser.HashedPassword = m_btHashedPassword;
                }

				DisplayProgress( oThreadBox, oD, "Authorization started..." );
				// Wall-clock start and end times are recorded around authentication, but only when
				// a performance data object has been registered.
				DateTime dtStart = DateTime.Now;                
                
                var loginStatus = this.authenticate.AuthenticateUser( oUser, callback, m_eAppl );

                DateTime dtEnd = DateTime.Now;

                if (AddPerformanceDataStatic.AddPerformanceDataObject != null)
                    AddPerformanceDataStatic.AddPerformanceDataObject.InsertPerformanceRecordTimed(dtStart, dtEnd, TimedInfoOperation.Login, false, ConfiguratorTypes.None, false);

                // Authentication.
                switch (loginStatus)
				{
                    // Both success codes map to `Success`; only the about-to-expire case also
                    // raises the password-expiry flag.
                    case LoginStatus.SuccessOnline:
                    case LoginStatus.SuccessAboutToExpire:

                        // There is a case where password is about to expire. Its not a hard stop.
                        if (loginStatus == LoginStatus.SuccessAboutToExpire)
                        {
                            t_bPasswordAboutToExpire = true;
                            // Authentication fine, updated in t_bPasswordAboutToExpire
                            loginStatus = LoginStatus.SuccessOnline;
                            DisplayProgress(oThreadBox, oD, "Authorization succeeded...");
                            t_eLS = LoginState.Success;
                        }
                        else
                        {
                            // Authentication fine.
                            DisplayProgress(oThreadBox, oD, "Authorization succeeded...");
                            t_eLS = LoginState.Success;
                        }
                        break;
                    case LoginStatus.UserBlocked:
                        // DEF 3185 - User Blocked after 5 attempts
                        t_eLS = LoginState.AccessDenied;
                        break;
                    case LoginStatus.UserInactive:
                        // User is Inactive
                        t_eLS = LoginState.UserInactive;
                        break;

                    case LoginStatus.UserPasswordExpired:
                        // User password is Expired
                        t_eLS = LoginState.UserPasswordExpired;
                        break;

                    case LoginStatus.UserPartiallyBlocked:
                        // User is partiallly blocked
                        t_eLS = LoginState.UserPartiallyBlocked;
                        break;

                    case LoginStatus.UnsuccessfulLogin:
                        t_eLS = LoginState.Failed;
                        break;

                    case LoginStatus.UserNotAuthorizedForApplication:
                        t_eLS = LoginState.UserNotAuthorizedForApplication;
                        break;

                    case LoginStatus.IncompatibleApplicationVersions:
                        t_eLS = LoginState.IncompatibleApplicationVersions;
                        break;

                    case LoginStatus.UnsuccessfulNetworkLogin:
                        if (oUser.Manufacturer == true)
                        {
                            // Manufacturer accounts get no local fallback when the server is
                            // unreachable.
                            t_eLS = LoginState.UnsuccessfulNetworkLoginOnLanOnly; 
                            DisplayProgress(oThreadBox, oD, "Failed to log in to the server.");
                        }
                        else if (m_LDA != null && m_LDA.AuthenticateUser(oUser))
                        {
                            // A non-manufacturer who passes local authentication is treated as an
                            // online success, which also lets the update-check condition below
                            // pass.
                            loginStatus = LoginStatus.SuccessOnline;
                            t_eLS = LoginState.Success;
						}
                        else
                        {
                            t_eLS = LoginState.AccessDenied;
                        }
						break;
                    case LoginStatus.InitialLoginFailedDueToComputerNameLimit:      // 3.10.5
                        t_eLS = LoginState.InitialLoginFailedDueToComputerNameLimit;
                        break;

                    // Any status not listed, including new enum values, counts as a plain failure.
                    default:
                        // Authentication failed
                        t_eLS = LoginState.Failed;
                        break;
				}

				if( t_eLS != LoginState.Success )
				{
                    DisplayProgress(oThreadBox, oD, "Authorization failed...");
				}

                DisplayProgress( oThreadBox, oD, "Authorization completed..." );

				Boolean bDoUpdatesCheck;
				if( oUser.LocalMode )
				{
					// In local mode the update check is skipped for every application.
					bDoUpdatesCheck = false;
				}
				else
				{
					switch( m_eAppl )
					{
						case AuthApplications.BrabeRen:
						case AuthApplications.FormulaIMS:
							bDoUpdatesCheck = true;
							break;
						case AuthApplications.UserManagement:
						case AuthApplications.DBUtility:
							bDoUpdatesCheck = false;
							break;
						default:
							// For applications not listed, the update check runs only when a local
							// database was found or supplied.
							bDoUpdatesCheck = (m_LDA != null);
							break;
					}
				}

                // New version check first
                if (loginStatus == LoginStatus.SuccessOnline && bDoUpdatesCheck && !this.skipCheckForUpdate)
				{
					// Runs only after an online success (or a local fallback normalized to it),
					// when the application qualifies and the caller has not set
					// `skipCheckForUpdate`.
					DisplayProgress( oThreadBox, oD, string.Empty );
					DisplayProgress( oThreadBox, oD, "Checking for updates" );
					
					// DEF 3196 - Skip Autoloader
					// DEF 3267 - Skip Autoloader if logged in offline
					String sSkipMessage = null;
					// The skip reasons are tested in order: terminal services first, then a silent
					// log-off, then local mode or log-off with a message. Only when none applies
					// does the real check run. For example, `m_bShowUI` false with
					// `bLogOffApplcation` true yields `Success` and no message.
					if( m_SkipAutoLoaderDueToTerminalServices )
					{
						sSkipMessage = Strings.SkippingAutoloaderUpdatesDueToTerminalServices;
						t_eLS = LoginState.Success;
					}
					else if( (!m_bShowUI) && bLogOffApplcation )
					{
						t_eLS = LoginState.Success;
					}
					else if( oUser.LocalMode || bLogOffApplcation )
					{
						sSkipMessage = bLogOffApplcation ? Strings.LoginAgainAndSkipUpdates : Strings.LoginLocallyAndSkipUpdates;
						t_eLS = LoginState.Success;
					}
					else
					{
                        // This can replace `Success` with `CallAutoloader` or
                        // `StopAndWaitAndAbandon`, which stops every later stage that requires
                        // `Success`.
                        t_eLS = DoCheckForUpdates(callback, ref sSkipMessage);
					}
					if( sSkipMessage != null )
					{
						DisplayProgress(oThreadBox, oD, sSkipMessage);
					}
				}

				// Cancellation overrides any state reached so far; the early `return` still runs
				// the `finally` block, which closes the dialog.
				if( callback != null && callback.Canceled )
				{
					t_eLS = LoginState.AutoLoginFailed;
					return;
				}

				Boolean bPerformSyncCheckVersion = false;
				Boolean bPerformLocalSyncCheckVersion = false;

				switch( m_eAppl )
				{
					// `BrabeRen` and `FormulaIMS` get both the remote sync and the local sync
					// version check; `MasterPoint` and `VendorAccess` get only the remote sync;
					// every other application gets neither.
					case AuthApplications.BrabeRen:
						bPerformSyncCheckVersion = true;
						bPerformLocalSyncCheckVersion = true;
						break;
					case AuthApplications.FormulaIMS:
						bPerformSyncCheckVersion = true;
                        bPerformLocalSyncCheckVersion = true;
						break;
					case AuthApplications.MasterPoint:
					case AuthApplications.VendorAccess:
						bPerformSyncCheckVersion = true;
						break;
				}

				// Remote sync also requires the constructor's `SkipSync` flag to be off, the user
				// to be online, and `skipSyncUserAndUpdateLocal` to be unset.
				Boolean bPerformSync = 
					bPerformSyncCheckVersion 
					&& !m_bSkipSync 
					&& !oUser.LocalMode
                    && !this.skipSyncUserAndUpdateLocal;


				////////////////////////////////////////////////////////////////////////////
				//  Begin Version Checking.
				if( t_eLS == LoginState.Success && ApplicationVersioning.Enabled )
				{
					// The local and server versioning summaries are printed before the
					// compatibility verdict.
					DisplayProgress( oThreadBox, oD, string.Empty );
					DisplayProgress( oThreadBox, oD, Strings.CheckingVersionCompatibility );
					DisplayProgress( oThreadBox, oD, "\t" + ApplicationVersioning.BuildLocalVersioningMessage() );
					DisplayProgress( oThreadBox, oD, "\t" + ApplicationVersioning.BuildServerVersioningMessage() );

					// Since we don't show login screen if currently logged off CP client due to termination
					// of login name, we want to display error returned.  Should we do this for all versions
					// failing?  Probably, but there may be a case where user purposefully wants to use
					// the LAN when offline.
                    if (!ApplicationVersioning.AreAllVersionsSupportedForUser(oUser.Manufacturer))
					{
						// This is a special case to allow Vendor Login via CP client even if all versions not compatible.
						if( oUser.Manufacturer || m_eAppl != AuthApplications.BrabeRen )
						{

							// A non-manufacturer `BrabeRen` login keeps `Success` even when
							// versions are unsupported; in every case where versions are
							// unsupported, the sync is still cancelled.
							t_eLS = LoginState.UnsupportedApplicationVersions;
							DisplayProgress( oThreadBox, oD, Strings.VersionCompatibilityChecksFailed );
						}
						bPerformSync = false;
					}
					else
					{
						DisplayProgress( oThreadBox, oD, Strings.VersionCompatibilityChecksSucceeded );
					}
				}

				// When we don't have ApplicationVersioning System Enabled, then check the AppVer.
				if( t_eLS == LoginState.Success && !ApplicationVersioning.Enabled && bPerformSync && m_oAppObject != null )
				{
					// This older check runs only when the versioning system is disabled, a sync is
					// planned and an application object exists. An incompatible version cancels
					// the sync but leaves the state at `Success`.
					bool bIncompatibleVersion = false;

					// Check the versions.
					var versions = m_RDA.ApplicationVersions;

					// An empty version list from the server skips the comparison, so the sync
					// proceeds.
					if( versions.Count > 0 )
					{
						bool bForceDowngrade = false, bNetworkShowPopup = false;

						FENMEROApplicationVersions.CheckApplicationVersion(
                            versions, 
							m_oAppObject.ApplicationVersions,
                            oUser.Manufacturer,
                            ref bForceDowngrade,
                            ref bNetworkShowPopup,
							ref bIncompatibleVersion);
					}
	
					if( bIncompatibleVersion )
					{
						bPerformSync = false;
					}
				}
				//  End of version checking
				////////////////////////////////////////////////////////////////////////////

				if( !oUser.Manufacturer && m_eAppl == AuthApplications.BrabeRen )
				{
					// Set for every non-manufacturer `BrabeRen` run reaching this point, whatever
					// the login state; it points the static line-item data access at the local
					// database.
					clsLineItemMaster.UnitConfigurationDataAccess = new LocalUnitConfigurationDataAccess();
					clsLineItemMaster.UnitConfigurationDataAccess.DatabaseLocation = this.appConfig.LocalBrabeRenDatabase;
					clsLineItemMaster.UnitConfigurationDataAccess.EnablePOFunctionality = this.appConfig.EnablePOFunctionality;
				}

				// Records whether the remote sync ran, so the local-login stage prints its own
				// header only when no sync messages came first.
				bool bDidRemoteSync = false;
				if ( t_eLS == LoginState.Success && bPerformSync )
				{
					bDidRemoteSync = true;
					DisplayProgress(oThreadBox, oD, "" );
					DisplayProgress(oThreadBox, oD, "Synchronization started...");
					authenticate.SkipSync = m_bSkipSync;
					
                    var syncDateStart = DateTime.Now;
                    // The sync's status replaces the authentication status and is mapped again
                    // below.
                    loginStatus = authenticate.SyncronizeUser(
						oUser,
						callback,
						m_bBackgroundSyncSupported,
						bPerformLocalSyncCheckVersion);

                    var syncDateEnd = DateTime.Now;

                    if (AddPerformanceDataStatic.AddPerformanceDataObject != null)
                        //  No instrumentation enabled client/workstation side
                        AddPerformanceDataStatic.AddPerformanceDataObject.InsertPerformanceRecordTimed(
                            syncDateStart,
                            syncDateEnd,
                            TimedInfoOperation.Synchronization,
                            false,
                            ConfiguratorTypes.None,
                            false);

					bool bCPClient = ( m_eAppl == AuthApplications.BrabeRen );
					// The machine ID is synchronized only for the BrabeRen client after a
					// successful user sync. Its status replaces the sync status in the mapping
					// below.
					if( loginStatus == LoginStatus.SuccessOnline && bCPClient && !this.skipSyncMachineID )
					{
						loginStatus = authenticate.SyncronizeMachineID( oUser, callback );
					}

					// Mostly mirrors the authentication mapping, with two extra sync outcomes:
					// reference-table failure and a corrupt local database.
					switch( loginStatus )
					{
						case LoginStatus.SuccessOnline:
							t_eLS = LoginState.Success;
							break;
                        case LoginStatus.UserBlocked:
                            // DEF 3185 - User Blocked after 5 attempts
                            t_eLS = LoginState.AccessDenied;
                            break;
                        case LoginStatus.UserInactive:
                            t_eLS = LoginState.UserInactive;
                            break;
                        case LoginStatus.IncompatibleApplicationVersions:
                            t_eLS = LoginState.IncompatibleApplicationVersions;
                            break;
                        case LoginStatus.UserPartiallyBlocked:
                            t_eLS = LoginState.UserPartiallyBlocked;
                            break;
                        case LoginStatus.UnsuccessfulLogin:
                            t_eLS = LoginState.Failed;
                            break;
                        case LoginStatus.UserPasswordExpired:
                            t_eLS = LoginState.UserPasswordExpired;
                            break;
						case LoginStatus.SynchingReferenceData:
							t_eLS = LoginState.SynchronizingFailedOnReferenceTables;
							break;
						case LoginStatus.LocalDatabaseCorrupt:
							t_eLS = LoginState.SynchronizingFailedWithCorruptDatabase;
							break;
						default:
							// Authentication failed
							t_eLS = LoginState.Failed;
							break;
					}

					if( t_eLS != LoginState.Success )
					{
						DisplayProgress(oThreadBox, oD, "Synchronizing failed...");
					}
					else
					{
						DisplayProgress(oThreadBox, oD, "Synchronizing succeeded...");

						// DEF 3134 - Always call RemoteDataAccess->GetServerTimeStamp when CP client connects to the server
						//  and save the returned timestamp to clsUser.ServerTimeStamp.
						DateTime dtServerTimeStamp = DateTime.MinValue;
						// The server timestamp is fetched only after a successful sync; a failed
						// fetch is ignored and the login stays successful.
						ReturnCodes eReturnCode = m_RDA.GetServerTimeStamp( ref dtServerTimeStamp );
						if( eReturnCode == ReturnCodes.Success )
						{
							// HACK: DBUtility3.2.0 added system tables to the backup that are not to be restored.  In order not to overwrite
							//  the server time timestamp with the backup timestmap, we save the timestamp after the last db update which
							//  happens right after the sync.
							m_LDA.SaveServerTimeStamp( dtServerTimeStamp );
						}
					}
					DisplayProgress(oThreadBox, oD, "Synchronizing completed...");
				}
					
				// User was blocked as soon as he was created in the DB.  
				// Doing first checks for not success right away because this will
				// show login screen again before doing the local auth and proceeding.
				if( t_eLS == LoginState.Success			// Did not fail Version Check or Sync
					&& bPerformSyncCheckVersion			// Application works with local user data
					&& !skipLocalUserSync )             // DEF 4332
				{
					// This stage runs after a successful login for every application that uses
					// local user data, unless `skipLocalUserSync` is set.
					if( !bDidRemoteSync )
					{
						DisplayProgress(oThreadBox, oD, "");
						DisplayProgress(oThreadBox, oD, "Login locally...");
					}
					// On success, security, brand and (in local mode only) license data are loaded
					// from the local database into the user object.
					if ( m_LDA.AuthenticateUser(oUser) )
					{
						oUser.SecurityXML = m_LDA.GetUserSecurity();
						oUser.BrandIDs = m_LDA.GetUsersToBrands(oUser.UserID);
						if (oUser.LocalMode)
						{
							oUser.LicenseIDs = m_LDA.GetAllLicenseIDsForUser(oUser.UserID, oUser.UserContext);
						}
					}
					else
					{
						// A user missing or rejected in the local database is denied even after
						// the server accepted them.
						t_eLS = LoginState.AccessDenied;
					}
					
				}

                if (t_eLS == LoginState.Failed && authenticate != null && !string.IsNullOrEmpty(authenticate.m_sErrorMessage))
                {
                    // The authenticator's message becomes the outer exception, and the previous
                    // `m_oError` becomes its inner exception.
                    m_oError =  new Exception(authenticate.m_sErrorMessage, m_oError);
                }
                if (m_eAppl == AuthApplications.BrabeRen && t_eLS == LoginState.Success && !oUser.Manufacturer)
                {
                    // Runs only for successful non-manufacturer BrabeRen logins. A corruption
                    // exception thrown here is reported as SynchronizingFailedWithCorruptDatabase.
                    CheckLocalVendorDatabaseCorrupt();
                }
			}
			catch( System.Threading.ThreadAbortException ex )
			{
				// Thread was aborted for some reason
				t_eLS = LoginState.Failed;
				// The handlers are ordered from specific to general; an abort is reported as a
				// plain failure.
				m_oError = ex;
			}
			catch( LocalSynchronizationBusinessLogic.LocalDatabaseCorruptException lce )
			{
				// The inner exception is stored, so `Error` holds the underlying cause rather than
				// the wrapper.
				t_eLS = LoginState.SynchronizingFailedWithCorruptDatabase;
				m_oError = lce.InnerException;
			}
			catch( Exception ex )
			{
				t_eLS = LoginState.Failed;
				m_oError = ex;
			}
			finally
			{
				// Close the threadedDialog if applicable
				if( callback != null )
				{
					// Closing goes through the same UI-created and not-cancelled check, so a
					// dialog that was never shown, or was cancelled, is left alone.
					ZALDETIAThreadBox2 oThreadBox = (ZALDETIAThreadBox2)callback;
					ZALDETIAThreadBox2.NoParameterDelegate oD = new ZALDETIAThreadBox2.NoParameterDelegate(oThreadBox.TerminateByDelegateOnly);
					RunDelegateOnThreadedUI( oThreadBox, oD, null );
				}
			}
		}
        
        /// <summary>
        /// Asks the authenticator to verify the local database of each active vendor returned by
        /// `GetActivePKVendors(true)`. It does nothing when either data access or authenticator is
        /// missing. A corruption exception from a vendor check propagates out to `LoginThread`.
        /// </summary>
        void CheckLocalVendorDatabaseCorrupt()
        {
            if (m_LDA != null && authenticate != null)
            {
                var vendors = m_LDA.GetActivePKVendors(true);

                foreach (PKVendor vendor in vendors)
                {
                    authenticate.VerifyLocalPkVendorDatabase(vendor);
                }
            }
        }

		#endregion
	}
}
