using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace ZALDETIA.Errorhandler
{
	/// <summary>
	/// Limits a saved error record to the current user.
	/// </summary>
	internal static class BaseCampSharedFunctions
	{
		public static void SetFileSecurity(string FileName)
		{
			FileSecurity oSecurity = new FileSecurity();
			oSecurity.SetAccessRuleProtection(true, false);
			oSecurity.AddAccessRule(new FileSystemAccessRule(WindowsIdentity.GetCurrent().Name, FileSystemRights.FullControl, AccessControlType.Allow));
			File.SetAccessControl(FileName, oSecurity);
		}
	}
}
