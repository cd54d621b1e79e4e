/*
 * Builds an About dialog that shows the application, database, reports and configurator version
 * numbers, along with the process ID and the machine ID. The constructor sets up F1 help and takes
 * the image folder from the current directory. A caller must then call one of the two public
 * Initialize entry points before showing the form. Both lead into the private Initialize, which
 * fills the labels and the configurator list. The PK tools path reads versions from the
 * UpgraderInfo table over a supplied connection string, while the normal path reads the reports
 * version and machine ID through the application object. Two buttons open child dialogs: a native
 * image loading test, and the license text once EnableEULAButton has made it visible.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ApplicationObject;
using System.Data.SqlClient;
using ZALDETIA.FENMEROConnectivityTests;
using ZALDETIA.CommonLibrary.TerminalServer;
using System.Reflection;
using ZALDETIA.ParadigmPlus.VersionInfo;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus.VersionInfo
{
	public class FormAbout : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.HelpProvider hpHelpProvider;
		private System.Windows.Forms.ColumnHeader colVersion;
		private System.Windows.Forms.ColumnHeader colName;
		private System.Windows.Forms.Label lblAppVersionNumber;
		private System.Windows.Forms.Label lblConiguratorTypes;
		private System.Windows.Forms.ListView lvConfigurators;
		private System.Windows.Forms.Label lblAppName;
		private System.Windows.Forms.PictureBox pbLogo;
		private System.Windows.Forms.Label lblAppVersion;
		private System.Windows.Forms.Label lblDBVersion;
		private System.Windows.Forms.Label lblDBVersionNumber;
		private System.Windows.Forms.Label lblClientProcess;
		private System.Windows.Forms.Label lblClientProcessValue;
		private System.Windows.Forms.Panel pnlConfigurators;
		private System.Windows.Forms.Label lblReports;
		private System.Windows.Forms.Label lblReportsValue;
		private Button btnNativeImageTest;
		private Button btnLicense;
		private Button cmdOK;
		private Panel pnlBottom;
		private Panel pnlAppInfo;
		private TableLayoutPanel tpnlWhole;
		private const string HELP_FILE_NAME = "BrabeRen.chm";
		private const string HELP_FILE_TOPIC = "BrabeRen/The_Help_Menu/About.htm";
		private Label labelMachineIdValue;
		private Label labelMachineID;
		private const string CUSTOM_LINE_ITEM_DLL = "LineItemConfigurator.dll";
		/// <summary>
		/// Maps each configurator type to its latest version; it may be null, and
		/// GetCatalogPKVersion is its only reader.
		/// </summary>
		private ConfiguratorLatestVersionList m_oConfigLatestVersionList = null;
		private clsApplicationObject m_oAppObj = null;
		private string m_sAppPath = null;
		/// <summary>
		/// Derived as the working directory plus \Images in SetApplicationPaths; the help logo file
		/// is looked up here.
		/// </summary>
		private string m_sImageFolder = null;
		private bool m_bIsManufacturer;
		/// <summary>
		/// The constructor's empty list is replaced by whatever Initialize receives, which may be
		/// null.
		/// </summary>
		private ConfiguratorStructList m_alConfigurators;

		public FormAbout()
		{
			InitializeComponent();

			hpHelpProvider = new System.Windows.Forms.HelpProvider();
			this.HelpButton = true;
			hpHelpProvider.HelpNamespace = HELP_FILE_NAME;
			hpHelpProvider.SetHelpKeyword(this, HELP_FILE_TOPIC);
			hpHelpProvider.SetHelpNavigator(this, HelpNavigator.Topic);
			hpHelpProvider.SetShowHelp(this, true);

			m_alConfigurators = new ConfiguratorStructList();

			// This is the process working directory, not the executable's folder, so the logo is
			// only found when the process starts in the install folder.
			SetApplicationPaths(System.IO.Directory.GetCurrentDirectory());
		}

		public void InitializeForPKTools(string ParadigmPlusConnStr, string ApplicationName, string HelpLogoFile)
		{
			// With no application object and no configurator list, the configurator panel and
			// machine ID are hidden, and the database versions are read over the connection string
			// instead.
			Initialize(null, null, null, true, ApplicationName, HelpLogoFile, ParadigmPlusConnStr, true);
		}

		public void Initialize(clsApplicationObject appObj, ConfiguratorLatestVersionList oConfigLatestVersionList, ConfiguratorStructList alConfigurators, bool isManufacturer, string ApplicationName, string HelpLogoFile)
		{
			// A null connection string with ForPKTools false hides the database version row and
			// fills the reports value from the application object.
			Initialize(appObj, oConfigLatestVersionList, alConfigurators, isManufacturer, ApplicationName, HelpLogoFile, null, false);
		}

		private void Initialize(clsApplicationObject appObj, ConfiguratorLatestVersionList oConfigLatestVersionList, ConfiguratorStructList alConfigurators, bool isManufacturer, string ApplicationName, string HelpLogoFile, string ParadigmPlusConnStr, bool ForPKTools)
		{
			m_oAppObj = appObj;
			m_bIsManufacturer = isManufacturer;
			m_alConfigurators = alConfigurators;
			m_oConfigLatestVersionList = oConfigLatestVersionList;

			// A null or empty list hides the whole configurator panel rather than showing an empty
			// list.
			if (m_alConfigurators == null || m_alConfigurators.Count < 1)
			{
				this.pnlConfigurators.Visible = false;
			}
			else
			{
				for (int i = 0; i < m_alConfigurators.Count; i++)
				{
					ConfiguratorStruct cs = m_alConfigurators[i];

					// Non-manufacturers never see the custom line item configurator; upper-casing
					// both sides makes the assembly name match case-insensitive.
					if ((m_bIsManufacturer == true) || (cs.AssemblyName.ToUpper() != CUSTOM_LINE_ITEM_DLL.ToUpper()))
					{
						System.Windows.Forms.ListViewItem lviItem = new System.Windows.Forms.ListViewItem(cs.ConfiguratorName);

						// Catalog rows show the latest catalog version from the version list
						// rather than the struct's own PKVersion; GetCatalogPKVersion falls back
						// to 1.
						if (cs.ConfiguratorType == (int)ConfiguratorTypes.Catalog)
						{
							lviItem.SubItems.Add(GetCatalogPKVersion().ToString());
						}
						else
						{
							lviItem.SubItems.Add(cs.PKVersion.ToString());
						}

						lviItem.Tag = cs;

						this.lvConfigurators.Items.Add(lviItem);
					}
				}
			}
			// A missing version file does not throw: GetVersionInfoFromFile then returns "Info is
			// Missing". Only read errors reach the catch.
			try
			{
				this.lblAppVersionNumber.Text = GetAppVersionInfo();
			}
			catch
			{
				this.lblAppVersionNumber.Text = "Error reading version info";
			}

			if (m_oAppObj != null)
			{
				// The machine ID comes only from the application object's local data access, so
				// the whole row is hidden without one.
				labelMachineIdValue.Text = appObj.LocalDataAccess.GetMID().ToString();
			}
			else
			{
				labelMachineIdValue.Visible = false;
				labelMachineID.Visible = false;
			}

			try
			{
				if (ForPKTools)
				{
					// In this case both values read "Unable to connect", and the reports caption
					// is later renamed to the standard PK version.
					if (ParadigmPlusConnStr == null || ParadigmPlusConnStr.Length == 0)
					{
						this.lblDBVersionNumber.Text = "Unable to connect";
						this.lblReportsValue.Text = "Unable to connect";
					}
					else
					{
						using (SqlConnection oConnection = new SqlConnection(ParadigmPlusConnStr))
						{
							// A failure to open or query lands in the outer catch below, which
							// rewrites only the database label and leaves the reports value as it
							// was.
							oConnection.Open();

							// The version number in the About box is intended to be the version of the "upgradeable data"
							// and NOT the version number of the application. It needs to display a version number that 
							// is useful to BrabeRen and/or Field Team support.
							string sVersion_number = null;
							// Filled from StandardPKVersion and shown in the reports value label,
							// which in PK tools mode is captioned as the standard PK version.
							string sVersion_PK = null;

							// DisplayVersion is tried first; its own catch lets a failed query
							// fall through to the ApplicationVersion query.
							try
							{
								using (SqlCommand oCommand = new SqlCommand("SELECT DisplayVersion FROM UpgraderInfo WITH (NOLOCK) WHERE ID = 1", oConnection))
								{
									object oResult = oCommand.ExecuteScalar();

									// A null, DBNull or empty result leaves the variable null, so
									// the ApplicationVersion fallback still runs.
									if (oResult != null && oResult != System.DBNull.Value && !string.IsNullOrEmpty(oResult.ToString()))
									{
										sVersion_number = oResult.ToString();
									}
								}
							}
							catch
							{
								// Probably the column does not exist yet because we are in the process of doing an upgrade.
							}

							// Unlike the first query, this fallback has no inner catch, so its
							// errors go to the outer handler.
							if (sVersion_number == null)
							{
								using (SqlCommand oCommand = new SqlCommand("SELECT ApplicationVersion FROM UpgraderInfo WITH (NOLOCK) WHERE ID = 1", oConnection))
								{
									object oResult = oCommand.ExecuteScalar();

									if (oResult != null && oResult != System.DBNull.Value && !string.IsNullOrEmpty(oResult.ToString()))
									{
										sVersion_number = oResult.ToString();
									}
								}
							}

							using (SqlCommand oCommand = new SqlCommand("SELECT StandardPKVersion FROM UpgraderInfo WITH (NOLOCK) WHERE ID = 1", oConnection))
							{
								object oResult = oCommand.ExecuteScalar();

								if (oResult != null && oResult != System.DBNull.Value && !string.IsNullOrEmpty(oResult.ToString()))
								{
									sVersion_PK = oResult.ToString();
								}
							}

							if (!string.IsNullOrEmpty(sVersion_PK))
							{
								lblReportsValue.Text = sVersion_PK;
							}
							else
							{
								lblReportsValue.Text = "Info is missing";
							}

							if (!string.IsNullOrEmpty(sVersion_number))
							{
								this.lblDBVersionNumber.Text = sVersion_number;
							}
							else
							{
								this.lblDBVersionNumber.Text = "Info is missing";
							}
						}
					}
				}
				else
				{
					// Outside PK tools there is no connection to read from, so the database
					// version row is hidden.
					this.lblDBVersion.Visible = false;
					this.lblDBVersionNumber.Visible = false;
				}
			}
			catch
			{
				this.lblDBVersionNumber.Text = "Error reading version info";
			}

			try
			{
				// GetClientProcessInfo already catches its own errors; this catch only guards the
				// label assignment.
				this.lblClientProcessValue.Text = GetClientProcessInfo();
			}
			catch
			{
				this.lblClientProcessValue.Text = "Error reading client process";
			}

			if (ForPKTools)
			{
				this.lblReports.Text = "Standard PK version:";
			}
			else
			{
				// A negative result means there is no application object or a failed read, for
				// example -1 from GetReportsVersion when m_oAppObj is null.
				int nReportsVersion = GetReportsVersion();

				if (nReportsVersion >= 0)
				{
					this.lblReportsValue.Text = nReportsVersion.ToString();
				}
				else
				{
					this.lblReportsValue.Text = "Error reading reports version";
				}
			}

			// Terminal sessions get a suffix on the application name, for example "App: Terminal
			// server mode.".
			if (TerminalServer.IsTerminalSession())
			{
				this.lblAppName.Text = ApplicationName + ": Terminal server mode.";
			}
			else
			{
				this.lblAppName.Text = ApplicationName;
			}

			//All FENMERO applications should have a help logo file which is name is configured
			//for the application in the FENMEROApplications table.  If HelpLogoFile.Length is
			//zero then we know that we are dealing either with with Proxima Manager, which 
			//doesn't have a Client or Manufacturer database wherein the HelpLogoFile is 
			//configured.  We also know we're dealing with an older version of a FENMERO application
			//that did not support HelpLogoFile files.
			if (HelpLogoFile != null && HelpLogoFile.Length > 0)
			{
				// If the file is not in the Images folder under the working directory, the
				// designer's default logo stays.
				string sTrueImagePath = m_sImageFolder + @"\" + HelpLogoFile;
                if (File.Exists(sTrueImagePath) == true)
                {
                    this.pbLogo.Image = Image.FromFile(sTrueImagePath);    
                }
			}

			if (appObj != null && appObj.AppConfig != null)
			{
				// Without an application object or its configuration, the button keeps its
				// designer visibility; PK tools mode then forces it hidden below.
				btnNativeImageTest.Visible = appObj.AppConfig.ShowNGENDiagnostic;
			}

			if (ForPKTools)
			{
				btnNativeImageTest.Visible = false;
			}

			// Initialize always hides the license button, so EnableEULAButton only has an effect
			// when it is called after Initialize.
			this.btnLicense.Visible = false;
		}

		/// <summary>
		/// FormEULA reads from the application object, so this should only be enabled when
		/// Initialize received a non-null appObj.
		/// </summary>
		public void EnableEULAButton()
		{
			this.btnLicense.Visible = true;
		}

		/// <summary>
		/// Returns the current process ID as text, or "Info is missing" if it cannot be read.
		/// </summary>
		public string GetClientProcessInfo()
		{
			string sResult = null;

			try
			{
				sResult = System.Diagnostics.Process.GetCurrentProcess().Id.ToString();
			}
			catch
			{
				sResult = "Info is missing";
			}

			return sResult;
		}

		private string GetAppVersionInfo()
		{
			return VersionInfoLogic.GetVersionInfoFromFile("FENMERO_App.ver", true);
		}

		/// <summary>
		/// Defaults to 1 when there is no version list or no Catalog entry in it.
		/// </summary>
		private int GetCatalogPKVersion()
		{
			int nPKVersion = 1;

			if (m_oConfigLatestVersionList != null && m_oConfigLatestVersionList.ContainsKey(ConfiguratorTypes.Catalog))
			{
				nPKVersion = m_oConfigLatestVersionList[ConfiguratorTypes.Catalog];
			}

			return nPKVersion;
		}

		/// <summary>
		/// Returns -1 without an application object; Initialize treats any negative value as a read
		/// error.
		/// </summary>
		private int GetReportsVersion()
		{
			int nResult = -1;

			if (m_oAppObj != null)
			{
				nResult = m_oAppObj.LocalDataAccess.GetReportsVersion();
			}

			return nResult;
		}

		/// <summary>
		/// This needs m_oAppObj. It uses the latest valid PK version of the ManufacturersFENMERO
		/// configurator. A repeated brand ID makes Dictionary.Add throw.
		/// </summary>
		private void btnNativeImageTest_Click(object sender, EventArgs e)
		{
            ConfiguratorTypes ct = ConfiguratorTypes.ManufacturersFENMERO;
			// The configurator ID for the type selects the latest valid PK version; the XML and
			// brand list below are all read for that same version.
			int nLatestVersion = m_oAppObj.LocalDataAccess.GetLatestValidPKVersion(m_oAppObj.LocalDataAccess.GetConfiguratorID(ct), false, false);
			string sPKVersionXML = m_oAppObj.LocalDataAccess.GetPKVersionXML((int)ct, nLatestVersion);
			List<int> aryBrandIDs = m_oAppObj.LocalDataAccess.GetBrandIDs((int)ct, nLatestVersion);

			Dictionary<int, string> aryBrandsAndNames = new Dictionary<int, string>();

			foreach (int nBrandID in aryBrandIDs)
			{
				string brandName = m_oAppObj.LocalDataAccess.GetBrandName((int)ct, nLatestVersion, nBrandID);
				aryBrandsAndNames.Add(nBrandID, brandName);
			}

			// The test dialog receives the PK version XML and the brand ID to name map, takes this
			// form's icon, and blocks until it is closed.
			Form dlg = new FormNativeImageLoadingTest(sPKVersionXML, aryBrandsAndNames);
			dlg.Icon = this.Icon;
			dlg.ShowDialog();
		}

		private void SetApplicationPaths(string appPath)
		{
			m_sAppPath = appPath;
			m_sImageFolder = m_sAppPath + @"\Images";
		}

		private void btnLicense_Click(object sender, EventArgs e)
		{
			// FormEULA dereferences the application object's configuration in its constructor, so
			// m_oAppObj must be non-null here.
			using (FormEULA dlg = new FormEULA(m_oAppObj))
			{
				dlg.ShowDialog(this);
			}
		}

		/// <summary>
		/// After the base scaling, the list view column widths are scaled by the same factor so the
		/// columns keep pace with the rescaled controls.
		/// </summary>
		protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
		{
			base.ScaleControl(factor, specified);
			UIHelper.ScaleListViewColumns(this.lvConfigurators.Columns, factor);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAbout));
            this.colVersion = new System.Windows.Forms.ColumnHeader();
            this.colName = new System.Windows.Forms.ColumnHeader();
            this.lblAppVersionNumber = new System.Windows.Forms.Label();
            this.lblConiguratorTypes = new System.Windows.Forms.Label();
            this.lvConfigurators = new System.Windows.Forms.ListView();
            this.lblAppName = new System.Windows.Forms.Label();
            this.pbLogo = new System.Windows.Forms.PictureBox();
            this.lblAppVersion = new System.Windows.Forms.Label();
            this.lblDBVersion = new System.Windows.Forms.Label();
            this.lblDBVersionNumber = new System.Windows.Forms.Label();
            this.lblClientProcess = new System.Windows.Forms.Label();
            this.lblClientProcessValue = new System.Windows.Forms.Label();
            this.pnlConfigurators = new System.Windows.Forms.Panel();
            this.lblReports = new System.Windows.Forms.Label();
            this.lblReportsValue = new System.Windows.Forms.Label();
            this.btnNativeImageTest = new System.Windows.Forms.Button();
            this.btnLicense = new System.Windows.Forms.Button();
            this.cmdOK = new System.Windows.Forms.Button();
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.pnlAppInfo = new System.Windows.Forms.Panel();
            this.labelMachineIdValue = new System.Windows.Forms.Label();
            this.labelMachineID = new System.Windows.Forms.Label();
            this.tpnlWhole = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.pbLogo)).BeginInit();
            this.pnlConfigurators.SuspendLayout();
            this.pnlBottom.SuspendLayout();
            this.pnlAppInfo.SuspendLayout();
            this.tpnlWhole.SuspendLayout();
            this.SuspendLayout();
            // 
            // colVersion
            // 
            resources.ApplyResources(this.colVersion, "colVersion");
            // 
            // colName
            // 
            resources.ApplyResources(this.colName, "colName");
            // 
            // lblAppVersionNumber
            // 
            resources.ApplyResources(this.lblAppVersionNumber, "lblAppVersionNumber");
            this.lblAppVersionNumber.Name = "lblAppVersionNumber";
            // 
            // lblConiguratorTypes
            // 
            resources.ApplyResources(this.lblConiguratorTypes, "lblConiguratorTypes");
            this.lblConiguratorTypes.Name = "lblConiguratorTypes";
            // 
            // lvConfigurators
            // 
            resources.ApplyResources(this.lvConfigurators, "lvConfigurators");
            this.lvConfigurators.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colName,
            this.colVersion});
            this.lvConfigurators.FullRowSelect = true;
            this.lvConfigurators.Name = "lvConfigurators";
            this.lvConfigurators.UseCompatibleStateImageBehavior = false;
            this.lvConfigurators.View = System.Windows.Forms.View.Details;
            // 
            // lblAppName
            // 
            resources.ApplyResources(this.lblAppName, "lblAppName");
            this.lblAppName.Name = "lblAppName";
            // 
            // pbLogo
            // 
            resources.ApplyResources(this.pbLogo, "pbLogo");
            this.pbLogo.Name = "pbLogo";
            this.pbLogo.TabStop = false;
            // 
            // lblAppVersion
            // 
            resources.ApplyResources(this.lblAppVersion, "lblAppVersion");
            this.lblAppVersion.Name = "lblAppVersion";
            // 
            // lblDBVersion
            // 
            resources.ApplyResources(this.lblDBVersion, "lblDBVersion");
            this.lblDBVersion.Name = "lblDBVersion";
            // 
            // lblDBVersionNumber
            // 
            resources.ApplyResources(this.lblDBVersionNumber, "lblDBVersionNumber");
            this.lblDBVersionNumber.Name = "lblDBVersionNumber";
            // 
            // lblClientProcess
            // 
            resources.ApplyResources(this.lblClientProcess, "lblClientProcess");
            this.lblClientProcess.Name = "lblClientProcess";
            // 
            // lblClientProcessValue
            // 
            resources.ApplyResources(this.lblClientProcessValue, "lblClientProcessValue");
            this.lblClientProcessValue.Name = "lblClientProcessValue";
            // 
            // pnlConfigurators
            // 
            resources.ApplyResources(this.pnlConfigurators, "pnlConfigurators");
            this.pnlConfigurators.Controls.Add(this.lvConfigurators);
            this.pnlConfigurators.Controls.Add(this.lblConiguratorTypes);
            this.pnlConfigurators.Name = "pnlConfigurators";
            // 
            // lblReports
            // 
            resources.ApplyResources(this.lblReports, "lblReports");
            this.lblReports.Name = "lblReports";
            // 
            // lblReportsValue
            // 
            resources.ApplyResources(this.lblReportsValue, "lblReportsValue");
            this.lblReportsValue.Name = "lblReportsValue";
            // 
            // btnNativeImageTest
            // 
            resources.ApplyResources(this.btnNativeImageTest, "btnNativeImageTest");
            this.btnNativeImageTest.Name = "btnNativeImageTest";
            this.btnNativeImageTest.UseVisualStyleBackColor = true;
            this.btnNativeImageTest.Click += new System.EventHandler(this.btnNativeImageTest_Click);
            // 
            // btnLicense
            // 
            resources.ApplyResources(this.btnLicense, "btnLicense");
            this.btnLicense.Name = "btnLicense";
            this.btnLicense.UseVisualStyleBackColor = true;
            this.btnLicense.Click += new System.EventHandler(this.btnLicense_Click);
            // 
            // cmdOK
            // 
            resources.ApplyResources(this.cmdOK, "cmdOK");
            this.cmdOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.cmdOK.Name = "cmdOK";
            // 
            // pnlBottom
            // 
            resources.ApplyResources(this.pnlBottom, "pnlBottom");
            this.pnlBottom.Controls.Add(this.btnLicense);
            this.pnlBottom.Controls.Add(this.btnNativeImageTest);
            this.pnlBottom.Controls.Add(this.cmdOK);
            this.pnlBottom.Name = "pnlBottom";
            // 
            // pnlAppInfo
            // 
            resources.ApplyResources(this.pnlAppInfo, "pnlAppInfo");
            this.pnlAppInfo.Controls.Add(this.labelMachineIdValue);
            this.pnlAppInfo.Controls.Add(this.labelMachineID);
            this.pnlAppInfo.Controls.Add(this.lblReportsValue);
            this.pnlAppInfo.Controls.Add(this.lblClientProcessValue);
            this.pnlAppInfo.Controls.Add(this.lblAppName);
            this.pnlAppInfo.Controls.Add(this.lblReports);
            this.pnlAppInfo.Controls.Add(this.lblClientProcess);
            this.pnlAppInfo.Controls.Add(this.lblDBVersionNumber);
            this.pnlAppInfo.Controls.Add(this.lblDBVersion);
            this.pnlAppInfo.Controls.Add(this.lblAppVersionNumber);
            this.pnlAppInfo.Controls.Add(this.lblAppVersion);
            this.pnlAppInfo.Name = "pnlAppInfo";
            // 
            // labelMachineIdValue
            // 
            resources.ApplyResources(this.labelMachineIdValue, "labelMachineIdValue");
            this.labelMachineIdValue.Name = "labelMachineIdValue";
            // 
            // labelMachineID
            // 
            resources.ApplyResources(this.labelMachineID, "labelMachineID");
            this.labelMachineID.Name = "labelMachineID";
            // 
            // tpnlWhole
            // 
            resources.ApplyResources(this.tpnlWhole, "tpnlWhole");
            this.tpnlWhole.Controls.Add(this.pbLogo, 0, 0);
            this.tpnlWhole.Controls.Add(this.pnlBottom, 0, 3);
            this.tpnlWhole.Controls.Add(this.pnlAppInfo, 0, 1);
            this.tpnlWhole.Controls.Add(this.pnlConfigurators, 0, 2);
            this.tpnlWhole.Name = "tpnlWhole";
            // 
            // FormAbout
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tpnlWhole);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAbout";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.pbLogo)).EndInit();
            this.pnlConfigurators.ResumeLayout(false);
            this.pnlBottom.ResumeLayout(false);
            this.pnlAppInfo.ResumeLayout(false);
            this.pnlAppInfo.PerformLayout();
            this.tpnlWhole.ResumeLayout(false);
            this.tpnlWhole.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
