using System;
using System.ComponentModel;

namespace QuaneniaSoftware.Controls {
	/// <summary>
	/// Provides a special license for the <see cref="TabStripPanel"/> class.
	/// </summary>
	internal class TabStripPanelLicenseProvider : LicFileLicenseProvider {
		/// <summary>
		/// Determines whether the key is a valid license key for the specified type.
		/// </summary>
        /// <param name="key">The key to validate.</param>
		/// <param name="type">A <see cref="Type"/> that represents the component requesting the license.</param>
		/// <returns><b>true</b> if key is valid for the specified type; otherwise, <b>false</b>.</returns>
		protected override bool IsKeyValid(string key, Type type) {
            // Only the prefix is checked, so any trailing text after the type's message is
            // accepted.
            return (key != null) && key.StartsWith(string.Format("{0} is a licensed Quanenia Software control. ", type.FullName));
		}
		/// <summary>
		/// Gets a key for the specified type.
		/// </summary>
		/// <param name="type">The <see cref="Type"/> of the object to get the license key for.</param>
		protected override string GetKey(Type type) {
			// Must produce text that IsKeyValid accepts for the same type, since keys written by
			// design-time licensing are checked at runtime.
			return string.Format("{0} is a licensed Quanenia Software control. ", type.FullName);
		}
	}
}
