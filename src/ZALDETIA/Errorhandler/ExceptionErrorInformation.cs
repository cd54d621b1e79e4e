namespace ZALDETIA.Errorhandler
{
	/// <summary>
	/// One level of an exception chain (0 is the outermost exception).
	/// </summary>
	public class ExceptionErrorInformation
	{
		public int Level { get; set; }
		public string Type { get; set; }
		public string Target { get; set; }
		public string Message { get; set; }
		public string StackTrace { get; set; }
	}
}
