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
		LocalDatabaseCorrupt,
		// Members of the newer sign-in (used by the SeldaVex login and the testing wrapper).
		SuccessOnline,
		SuccessAboutToExpire,
		LocalModeSuccess,
		UserBlocked,
		UserInactive,
		UserPasswordExpired,
		UserPartiallyBlocked,
		UnsuccessfulLogin,
		UnsuccessfulNetworkLogin,
		UserNotAuthorizedForApplication,
		IncompatibleApplicationVersions,
		InitialLoginFailedDueToComputerNameLimit,
		SynchingReferenceData
	}
}
