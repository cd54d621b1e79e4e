namespace ZALDETIA.Authenticate
{
	/// <summary>
	/// The outcome of a whole login cycle (sign-in, update check, versions, sync) as the login
	/// screens act on it.
	/// </summary>
	public enum LoginState
	{
		Invalid,
		Success,
		Failed,
		AccessDenied,
		DonotStart,
		LoginCanceled,
		CannotAuthenticate,
		CannotAttempt,
		UserAlreadyLoggedIn,
		LastLoginTooOld,
		LoginNeverRecorded,
		TimeZoneDiffersFromServerTimeZone,
		UserNotAuthorized,
		PasswordHasExpired,
		SDKNeedsLocalLogin,
		ApplicationNotInSync,
		SDFCorruption,
		AutoLoginFailed,
		CallAutoloader,
		StopAndWaitAndAbandon,
		CleanState,
		IncompatibleApplicationVersions,
		InitialLoginFailedDueToComputerNameLimit,
		SynchronizingFailedOnReferenceTables,
		SynchronizingFailedWithCorruptDatabase,
		UnsuccessfulNetworkLoginOnLanOnly,
		UnsupportedApplicationVersions,
		UserInactive,
		UserNotAuthorizedForApplication,
		UserPartiallyBlocked,
		UserPasswordExpired
	}
}
