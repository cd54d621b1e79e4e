namespace ZALDETIA.Authenticate
{
	/// <summary>
	/// The settings the login screens and the authenticator read.
	/// </summary>
	public interface ILoginConfiguration
	{
		string LocalBrabeRenDatabase { get; }
		string DebugAppPath { get; }
		string SplashImage { get; }
		bool ShowLocalLogin { get; }
		bool HideFENMEROLogo { get; }
		bool HideChangePasswordOption { get; }
		bool AllowChangeExpiredPassword { get; }
		string ForgotPasswordURL { get; }
		bool SecureService { get; }
		/// <summary>Days a user may keep logging in locally after the last online login.</summary>
		int LastLoginDayLimit { get; }
		/// <summary>Days before the password expires from which the user is warned.</summary>
		int PasswordExpirationWarningDays { get; }
		string PasswordExpirationApproachingMessage { get; }
		string PasswordExpiredMessage { get; }
		/// <summary>The sign-in service's address (a setting; the stand-in never reaches it).</summary>
		string RemoteServer1 { get; }
		/// <summary>The update service's path under RemoteServer1, which the login's update check uses.</summary>
		string AutoloaderService { get; }
		bool SkipAutoLoaderUpdate { get; }
		/// <summary>Quote lines carry their purchase order side.</summary>
		bool EnablePOFunctionality { get; }
	}
}
