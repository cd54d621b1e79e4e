using System.ComponentModel;

namespace QuaneniaSoftware.Controls {
	/// <summary>
	/// Represents a special <see cref="License"/> class for the <see cref="TabStripPanel"/> class.
	/// </summary>
	internal class TabStripPanelLicense : License {
		/// <summary>
		/// Kept for the provider that issued the licence; not read in this class.
		/// </summary>
		private TabStripPanelLicenseProvider owner;
		private string key;

		/// <summary>
		/// Initializes a new instance of <see cref="TabStripPanelLicense"/>.
		/// </summary>
		/// <param name="owner">The <see cref="LicenseProvider"/> that owns this license.</param>
		/// <param name="key">The license key.</param>
		public TabStripPanelLicense(TabStripPanelLicenseProvider owner, string key) {
			this.owner = owner;
			this.key = key;
		}
		/// <summary>
		/// Gets the current license key.
		/// </summary>
		/// <returns>The current license key.</returns>
		public override string LicenseKey {
			get {
				// Returned as given by the provider; may be null.
				return this.key;
			}
		}
		/// <summary>
		/// Releases all resources used by this license.
		/// </summary>
		public override void Dispose() {}
	}
}
