/*
 * A read-only summary panel filled from an ErrorInformation. Initialize copies application,
 * version, date, time, date format, region and time zone from its GeneralErrorInformation into
 * text boxes. It then shows the first exception's message and the text of the Error object. All
 * boxes are read-only, so values change only through another Initialize call.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;

namespace ZALDETIA.Errorhandler
{
	internal class GeneralInformationControl : System.Windows.Forms.UserControl
	{
		#region " Data Members"
		private ErrorInformation m_oErrorInformation;
		#endregion
		#region " Windows Form Designer supported code "
		private System.Windows.Forms.Panel pnlInformation;
		private System.Windows.Forms.Label lblApplication;
		private System.Windows.Forms.Label lblVersion;
		private System.Windows.Forms.Label lblDate;
		private System.Windows.Forms.Label lblRegion;
		private System.Windows.Forms.Label lblTime;
		private System.Windows.Forms.Label lblDateFormat;
		private System.Windows.Forms.Label lblTimeZone;
		private System.Windows.Forms.TextBox txtApplication;
		private System.Windows.Forms.TextBox txtVersion;
		private System.Windows.Forms.TextBox txtDate;
		private System.Windows.Forms.TextBox txtDateFormat;
		private System.Windows.Forms.TextBox txtRegion;
		private System.Windows.Forms.TextBox txtTime;
		private System.Windows.Forms.TextBox txtTimeZone;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RichTextBox richTextBoxMessage;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.RichTextBox richTextBoxStackTrace;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		#endregion

		#region " Constructors"
		public GeneralInformationControl()
		{
			InitializeComponent();
		}
		#endregion
		#region " Methods"
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Every GeneralErrorInformation field is read without null checks, so
		/// GeneralErrorInformation must be set before this is called.
		/// </summary>
		public void Initialize(ErrorInformation Error)
		{
			m_oErrorInformation = Error;
			txtApplication.Text = m_oErrorInformation.GeneralErrorInformation.Application;
			// Date and time come from the same Date value, split into short date and short time
			// strings in the current culture.
			txtDate.Text = m_oErrorInformation.GeneralErrorInformation.Date.ToShortDateString();
			txtDateFormat.Text = m_oErrorInformation.GeneralErrorInformation.DateFormat;
			txtRegion.Text = m_oErrorInformation.GeneralErrorInformation.Region;
			txtTime.Text = m_oErrorInformation.GeneralErrorInformation.Date.ToShortTimeString();
			txtTimeZone.Text = m_oErrorInformation.GeneralErrorInformation.TimeZone;
			txtVersion.Text = m_oErrorInformation.GeneralErrorInformation.Version;
			// When the list is null or empty, the two rich text boxes keep their designer or
			// earlier contents.
			if (m_oErrorInformation.ExceptionErrorInformations != null && m_oErrorInformation.ExceptionErrorInformations.Count > 0)
			{
				richTextBoxMessage.Text = m_oErrorInformation.ExceptionErrorInformations[0].Message;
				// The stack trace box shows the Error object's ToString text, not the first
				// entry's StackTrace field; with no Error object the null-conditional gives null
				// and the box shows no text.
				richTextBoxStackTrace.Text = m_oErrorInformation.Error?.ToString();
			}
		}
		#endregion		
		#region " Designer Generated Code"
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GeneralInformationControl));
			this.pnlInformation = new System.Windows.Forms.Panel();
			this.txtTimeZone = new System.Windows.Forms.TextBox();
			this.txtTime = new System.Windows.Forms.TextBox();
			this.txtRegion = new System.Windows.Forms.TextBox();
			this.txtDateFormat = new System.Windows.Forms.TextBox();
			this.txtDate = new System.Windows.Forms.TextBox();
			this.txtVersion = new System.Windows.Forms.TextBox();
			this.txtApplication = new System.Windows.Forms.TextBox();
			this.lblTimeZone = new System.Windows.Forms.Label();
			this.lblDateFormat = new System.Windows.Forms.Label();
			this.lblTime = new System.Windows.Forms.Label();
			this.lblRegion = new System.Windows.Forms.Label();
			this.lblDate = new System.Windows.Forms.Label();
			this.lblVersion = new System.Windows.Forms.Label();
			this.lblApplication = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.richTextBoxMessage = new System.Windows.Forms.RichTextBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.richTextBoxStackTrace = new System.Windows.Forms.RichTextBox();
			this.pnlInformation.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlInformation
			// 
			this.pnlInformation.Controls.Add(this.txtTimeZone);
			this.pnlInformation.Controls.Add(this.txtTime);
			this.pnlInformation.Controls.Add(this.txtRegion);
			this.pnlInformation.Controls.Add(this.txtDateFormat);
			this.pnlInformation.Controls.Add(this.txtDate);
			this.pnlInformation.Controls.Add(this.txtVersion);
			this.pnlInformation.Controls.Add(this.txtApplication);
			this.pnlInformation.Controls.Add(this.lblTimeZone);
			this.pnlInformation.Controls.Add(this.lblDateFormat);
			this.pnlInformation.Controls.Add(this.lblTime);
			this.pnlInformation.Controls.Add(this.lblRegion);
			this.pnlInformation.Controls.Add(this.lblDate);
			this.pnlInformation.Controls.Add(this.lblVersion);
			this.pnlInformation.Controls.Add(this.lblApplication);
			resources.ApplyResources(this.pnlInformation, "pnlInformation");
			this.pnlInformation.Name = "pnlInformation";
			// 
			// txtTimeZone
			// 
			resources.ApplyResources(this.txtTimeZone, "txtTimeZone");
			this.txtTimeZone.Name = "txtTimeZone";
			this.txtTimeZone.ReadOnly = true;
			// 
			// txtTime
			// 
			resources.ApplyResources(this.txtTime, "txtTime");
			this.txtTime.Name = "txtTime";
			this.txtTime.ReadOnly = true;
			// 
			// txtRegion
			// 
			resources.ApplyResources(this.txtRegion, "txtRegion");
			this.txtRegion.Name = "txtRegion";
			this.txtRegion.ReadOnly = true;
			// 
			// txtDateFormat
			// 
			resources.ApplyResources(this.txtDateFormat, "txtDateFormat");
			this.txtDateFormat.Name = "txtDateFormat";
			this.txtDateFormat.ReadOnly = true;
			// 
			// txtDate
			// 
			resources.ApplyResources(this.txtDate, "txtDate");
			this.txtDate.Name = "txtDate";
			this.txtDate.ReadOnly = true;
			// 
			// txtVersion
			// 
			resources.ApplyResources(this.txtVersion, "txtVersion");
			this.txtVersion.Name = "txtVersion";
			this.txtVersion.ReadOnly = true;
			// 
			// txtApplication
			// 
			resources.ApplyResources(this.txtApplication, "txtApplication");
			this.txtApplication.Name = "txtApplication";
			this.txtApplication.ReadOnly = true;
			// 
			// lblTimeZone
			// 
			resources.ApplyResources(this.lblTimeZone, "lblTimeZone");
			this.lblTimeZone.Name = "lblTimeZone";
			// 
			// lblDateFormat
			// 
			resources.ApplyResources(this.lblDateFormat, "lblDateFormat");
			this.lblDateFormat.Name = "lblDateFormat";
			// 
			// lblTime
			// 
			resources.ApplyResources(this.lblTime, "lblTime");
			this.lblTime.Name = "lblTime";
			// 
			// lblRegion
			// 
			resources.ApplyResources(this.lblRegion, "lblRegion");
			this.lblRegion.Name = "lblRegion";
			// 
			// lblDate
			// 
			resources.ApplyResources(this.lblDate, "lblDate");
			this.lblDate.Name = "lblDate";
			// 
			// lblVersion
			// 
			resources.ApplyResources(this.lblVersion, "lblVersion");
			this.lblVersion.Name = "lblVersion";
			// 
			// lblApplication
			// 
			resources.ApplyResources(this.lblApplication, "lblApplication");
			this.lblApplication.Name = "lblApplication";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.richTextBoxMessage);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// richTextBoxMessage
			// 
			resources.ApplyResources(this.richTextBoxMessage, "richTextBoxMessage");
			this.richTextBoxMessage.Name = "richTextBoxMessage";
			this.richTextBoxMessage.ReadOnly = true;
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.richTextBoxStackTrace);
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// richTextBoxStackTrace
			// 
			resources.ApplyResources(this.richTextBoxStackTrace, "richTextBoxStackTrace");
			this.richTextBoxStackTrace.Name = "richTextBoxStackTrace";
			this.richTextBoxStackTrace.ReadOnly = true;
			// 
			// GeneralInformationControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.pnlInformation);
			this.Name = "GeneralInformationControl";
			this.pnlInformation.ResumeLayout(false);
			this.pnlInformation.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

	}
}
