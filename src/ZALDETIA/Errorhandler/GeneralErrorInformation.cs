using System;

namespace ZALDETIA.Errorhandler
{
	/// <summary>
	/// The summary part of an error report: application, version, date and locale.
	/// </summary>
	public class GeneralErrorInformation
	{
		public string Application { get; set; }
		public string Version { get; set; }
		public DateTime Date { get; set; }
		public string DateFormat { get; set; }
		public string Region { get; set; }
		public string TimeZone { get; set; }
	}
}
