namespace ZALDETIA.Authenticate
{
	/// <summary>
	/// Values are implicit by position, so reordering or inserting renumbers later members.
	/// </summary>
	public enum LoginStatus
	{
		Success,
		BadUserNameOrPassword,
		SystemError,
		LastLoginTooOld,
		AlreadyLoggedIn,
		ServerTimeSyncIssue,
		SuccessButPasswordAboutToExpire,
		PasswordExpired,
		NoClients,
		NetworkProblems,
		NeverLoggedIn,
		ForcedLocalLogin,
		LocalDatabaseCorrupt
	}
}
