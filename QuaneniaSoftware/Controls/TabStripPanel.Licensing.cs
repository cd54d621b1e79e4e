using System;
using System.ComponentModel;
using QuaneniaSoftware.Library.LicenseProvider;

namespace QuaneniaSoftware.Controls
{
	/// <summary>
	/// Represents a "TabStripPanel" license provider.
	/// </summary>
	internal class TabStripPanelLicenseProvider : LicenseProvider
	{
		#region GetLicense
		/// <summary>
		/// Returns a valid <see cref="License"/> object for the specified context. 
		/// </summary>
		/// <param name="context">A <see cref="LicenseContext"/> that specifies where you can use the licensed object. </param>
		/// <param name="type">A <see cref="Type"/> that represents the component requesting the license. </param>
		/// <param name="instance">An <see cref="Object"/> that is requesting the license. </param>
		/// <param name="allowExceptions"><b>True</b> if a <see cref="LicenseException"/> should be thrown when the <see cref="License"/> cannot be granted; otherwise, <b>false</b>. </param>
		/// <returns>A <see cref="License"/> object.</returns>
		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			// Always grants a license without checking the context, type or instance.
			return new TabStripPanelLicense();
		}
		#endregion
	}
}
