namespace ZALDETIA.Authenticate
{
	/// <summary>
	/// The credentials a login control holds.
	/// </summary>
	public interface IAuthControl
	{
		string UserName { get; set; }
		string Password { get; set; }
		bool LocalMode { get; set; }
		byte[] Salt { get; set; }
		byte[] HashedPassword { get; set; }
		void DisableLocalMode();
	}
}
