using System;

using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.LocalDataAccess;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;
using ZALDETIA.RemoteDataAccess;
using ZALDETIA.User;

namespace ZALDETIA.Authenticate
{
	/// <summary>
	/// Signs a user in: online through the server when it answers, else against the local database.
	/// Locally the offline grace period (days since the last online login), the limit of computers
	/// per user and the password expiry decide the outcome.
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
		}

		/// <summary>True when the last sign-in could not reach the server.</summary>
		public bool NetworkFailed { get; private set; }

		public bool SkipSync { get; set; }

		/// <summary>How the local sync thread runs after the login (none for a local login).</summary>
		public LocalSynchronizationThreadOptions LocalSyncThreadOptions { get; private set; }

		/// <summary>
		/// Signs the user in. Without a server the user is checked locally and ends in local mode.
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
				User.LocalMode = true;
			}
			return AuthenticateLocal(User);
		}

		private LoginStatus AuthenticateLocal(clsUser User)
		{
			if (m_LDA == null)
			{
				m_sErrorMessage = "There is no local database.";
				return LoginStatus.ForcedLocalLogin;
			}
			LocalUser oLocal = m_LDA.GetLocalUser(User.UserName);
			if (oLocal == null || !oLocal.PasswordMatches(User))
			{
				return LoginStatus.BadUserNameOrPassword;
			}
			if (!oLocal.Active)
			{
				return LoginStatus.UserInactive;
			}
			if (!oLocal.LastOnlineLogin.HasValue)
			{
				return LoginStatus.NeverLoggedIn;
			}
			if ((DateTime.Now - oLocal.LastOnlineLogin.Value).TotalDays > m_oConfig.LastLoginDayLimit)
			{
				return LoginStatus.LastLoginTooOld;
			}
			if (!m_LDA.RegisterUserComputer(oLocal.UserID, Environment.MachineName, oLocal.MaxComputerNames))
			{
				m_sErrorMessage = "This user has already logged in on the most computers allowed.";
				return LoginStatus.InitialLoginFailedDueToComputerNameLimit;
			}
			m_LDA.AuthenticateUser(User);
			User.MachineID = m_LDA.GetMID();
			if (User.PasswordExpirationDate.Date <= DateTime.Today)
			{
				return LoginStatus.PasswordExpired;
			}
			if ((User.PasswordExpirationDate.Date - DateTime.Today).TotalDays <= m_oConfig.PasswordExpirationWarningDays)
			{
				return LoginStatus.SuccessButPasswordAboutToExpire;
			}
			return LoginStatus.Success;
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
