/*
 * Shows the current license agreement in a read-only text box, inside a fixed-size dialog whose F1
 * help opens an introduction topic. The constructor takes the icon from the application object's
 * configuration and the text from EULA.GetCurrentEULAText, so neither the object nor its AppConfig
 * may be null. The OK button, which is also the accept button for Enter, closes the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus.VersionInfo
{
	public class FormEULA : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblLicenseAgreement;
		private System.Windows.Forms.RichTextBox txtEULA;
		private System.Windows.Forms.Button btnOK;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.HelpProvider hpHelpProvider;
		private const string HELP_FILE_NAME = "BrabeRen.chm";
		private const string HELP_FILE_TOPIC = "BrabeRen/Intro_to_BrabeRen/Introduction_to_BrabeRen.htm";


		public FormEULA(clsApplicationObject appObj)
		{
			InitializeComponent();
			
			hpHelpProvider = new System.Windows.Forms.HelpProvider();
			this.HelpButton = true;
			hpHelpProvider.HelpNamespace = HELP_FILE_NAME;
			hpHelpProvider.SetHelpKeyword(this, HELP_FILE_TOPIC);
			hpHelpProvider.SetHelpNavigator(this, HelpNavigator.Topic);
			hpHelpProvider.SetShowHelp(this, true);

			this.Icon = appObj.AppConfig.ApplicationIconActual;
			txtEULA.Text = EULA.GetCurrentEULAText(appObj);			
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			// When the form is shown with ShowDialog, Close ends the modal loop; the caller's
			// using block disposes the form.
			Close();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormEULA));
            this.lblLicenseAgreement = new System.Windows.Forms.Label();
            this.txtEULA = new System.Windows.Forms.RichTextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblLicenseAgreement
            // 
            resources.ApplyResources(this.lblLicenseAgreement, "lblLicenseAgreement");
            this.lblLicenseAgreement.Name = "lblLicenseAgreement";
            // 
            // txtEULA
            // 
            resources.ApplyResources(this.txtEULA, "txtEULA");
            this.txtEULA.Name = "txtEULA";
            this.txtEULA.ReadOnly = true;
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // FormEULA
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblLicenseAgreement);
            this.Controls.Add(this.txtEULA);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormEULA";
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
