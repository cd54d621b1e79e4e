using System;
using System.Data.SQLite;

using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Threading;
using ZALDETIA.LocalDataAccess;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;
using ZALDETIA.RemoteDataAccess;
using ZALDETIA.User;

namespace ZALDETIA.Authenticate
{
	/// <summary>
	/// Signs a user in online through the server; the login checks the user against the local
	/// database when no server sign-in is made.
	/// </summary>
	public class clsAuthenticate
	{
		private IRemoteDataAccess m_RDA;
		private clsDataAccess m_LDA;
		private ILoginConfiguration m_oConfig;
		private clsApplicationObject m_oAppObject;
		private AProgrammingPoints m_oProgrammingPoints;

		/// <summary>The reason of the last failure, for the user.</summary>
		public string m_sErrorMessage = string.Empty;

		public clsAuthenticate(IRemoteDataAccess RemoteDataAccess, clsDataAccess LocalDataAccess, ILoginConfiguration Config,
			object RemoteDataAccessSQL, clsApplicationObject AppObject, AProgrammingPoints ProgrammingPoints)
		{
			m_RDA = RemoteDataAccess;
			m_LDA = LocalDataAccess;
			m_oConfig = Config;
			m_oAppObject = AppObject;
			m_oProgrammingPoints = ProgrammingPoints;
			if (m_LDA != null && m_oConfig != null)
			{
				m_LDA.LastLoginDayLimit = m_oConfig.LastLoginDayLimit;
			}
		}

		/// <summary>True when the last sign-in could not reach the server.</summary>
		public bool NetworkFailed { get; private set; }

		public bool SkipSync { get; set; }

		/// <summary>How the local sync thread runs after the login (none for a local login).</summary>
		public LocalSynchronizationThreadOptions LocalSyncThreadOptions { get; private set; }

		/// <summary>
		/// Signs the user in through the server. When no sign-in with the server is made (the server
		/// does not answer, or the user works offline) the answer is UnsuccessfulNetworkLogin, and the
		/// caller checks the user against the local database (clsDataAccess.AuthenticateUser).
		/// </summary>
		public LoginStatus AuthenticateUser(clsUser User, IASIProgressCallback2 Callback, AuthApplications Application)
		{
			NetworkFailed = false;
			m_sErrorMessage = string.Empty;
			if (!User.LocalMode)
			{
				if (m_RDA != null && m_RDA.HaveServerConnection(m_oConfig.SecureService))
				{
					// The online sign-in service is not available to this program's build; a
					// reachable server is not expected.
					m_sErrorMessage = "The sign-in service is not available.";
					return LoginStatus.NetworkProblems;
				}
				NetworkFailed = true;
			}
			return LoginStatus.UnsuccessfulNetworkLogin;
		}

		/// <summary>
		/// Brings the user's local data up to date from the server; without a server this fails as a
		/// network login.
		/// </summary>
		public LoginStatus SyncronizeUser(clsUser User, IASIProgressCallback2 Callback, bool BackgroundSyncSupported, bool CheckVersion)
		{
			if (m_RDA == null || !m_RDA.HaveServerConnection(m_oConfig.SecureService))
			{
				NetworkFailed = true;
				return LoginStatus.UnsuccessfulNetworkLogin;
			}
			return LoginStatus.NetworkProblems;
		}

		/// <summary>
		/// Sets the user's machine ID from the local database; without a server this fails as a
		/// network login.
		/// </summary>
		public LoginStatus SyncronizeMachineID(clsUser User, IASIProgressCallback2 Callback)
		{
			if (m_RDA == null || !m_RDA.HaveServerConnection(m_oConfig.SecureService))
			{
				NetworkFailed = true;
				return LoginStatus.UnsuccessfulNetworkLogin;
			}
			User.MachineID = m_LDA.GetMID();
			return LoginStatus.SuccessOnline;
		}

		/// <summary>
		/// Checks the vendor's local catalogue database (SQLite integrity check); a database that
		/// cannot be read or is damaged throws LocalDatabaseCorruptException.
		/// </summary>
		public void VerifyLocalPkVendorDatabase(PKVendor Vendor)
		{
			string sResult;
			try
			{
				using (SQLiteConnection conn = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = Vendor.DatabaseFile, FailIfMissing = true }.ToString()))
				using (SQLiteCommand cmd = new SQLiteCommand("PRAGMA integrity_check", conn))
				{
					conn.Open();
					sResult = Convert.ToString(cmd.ExecuteScalar());
				}
			}
			catch (Exception ex)
			{
				throw new LocalSynchronizationBusinessLogic.LocalDatabaseCorruptException(Vendor.Name, ex);
			}
			if (sResult != "ok")
			{
				throw new LocalSynchronizationBusinessLogic.LocalDatabaseCorruptException(Vendor.Name, new ApplicationException(Vendor.Name + ": " + sResult));
			}
		}

		/// <summary>Changes the password of a user after checking the old one.</summary>
		public bool ChangePassword(clsUser User, string OldPassword, string NewPassword)
		{
			LocalUser oLocal = m_LDA.GetLocalUser(User.UserName);
			clsUser oCheck = new clsUser();
			oCheck.Password = OldPassword;
			if (oLocal == null || !oLocal.PasswordMatches(oCheck))
			{
				return false;
			}
			m_LDA.SetUserPassword(oLocal.UserID, NewPassword, DateTime.Today.AddDays(90));
			return true;
		}
	}
}
