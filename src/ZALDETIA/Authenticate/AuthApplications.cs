namespace ZALDETIA.Authenticate
{
	/// <summary>
	/// The application that signs a user in; it decides local login, update and sync steps.
	/// </summary>
	public enum AuthApplications
	{
		BrabeRen,
		BrabeRenOTA,
		ParadigmPlus,
		ProView,
		FormulaIMS,
		MasterPoint,
		VendorAccess,
		UserManagement,
		DBUtility
	}
}
