namespace ZALDETIA.Errorhandler
{
	/// <summary>
	/// Settings of the error report: the application name and version shown in it.
	/// </summary>
	public class ErrorConfig
	{
		public ErrorConfig()
		{
			System.Reflection.Assembly oEntry = System.Reflection.Assembly.GetEntryAssembly();
			this.ApplicationName = oEntry != null ? oEntry.GetName().Name : string.Empty;
			this.ApplicationVersion = oEntry != null ? oEntry.GetName().Version.ToString() : string.Empty;
		}

		public string ApplicationName { get; set; }

		public string ApplicationVersion { get; set; }
	}
}
