/*
 * A user control that lists each entry of an ErrorInformation's ExceptionErrorInformations in a
 * three-column details list and shows the message and stack trace of the selected row. Initialize
 * fills the list and selects the first row. The selection handler reads the
 * ExceptionErrorInformation back from each row's Tag to fill both text boxes.
 */
namespace ZALDETIA.Errorhandler
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Resources;

	internal class ExceptionListControl : System.Windows.Forms.UserControl
	{
		#region " Data Members"
		private ErrorInformation m_oErrorInformation;
		#endregion

		#region " Windows Form Designer supported code "
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.RichTextBox richTextBoxMessage;
		private System.Windows.Forms.RichTextBox richTextBoxStackTrace;
		private System.Windows.Forms.ListView listViewErrors;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		#endregion
			
		#region " Constructors"
		public ExceptionListControl()
		{
			InitializeComponent();
		}
		#endregion

		#region " Methods"
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
		/// Clears earlier rows, so calling it again with another ErrorInformation rebuilds the
		/// list; BeginUpdate and EndUpdate stop the list from redrawing once per added row.
		/// </summary>
		public void Initialize(ErrorInformation Error)
		{
			m_oErrorInformation = Error;
			listViewErrors.BeginUpdate();
			listViewErrors.Items.Clear();

			foreach(ExceptionErrorInformation oExceptionErrorInformation in m_oErrorInformation.ExceptionErrorInformations)
			{
				ListViewItem oListItem = new ListViewItem();

				// Level fills the first column, with Type and Target as the second and third, in
				// the order of columnHeader1 to columnHeader3.
				oListItem.Text = oExceptionErrorInformation.Level.ToString();
				oListItem.SubItems.Add(oExceptionErrorInformation.Type);
				oListItem.SubItems.Add(oExceptionErrorInformation.Target);

				// The Tag holds the entry itself, which the selection handler casts back; rows
				// added without it would fail that cast.
				oListItem.Tag = oExceptionErrorInformation;

				listViewErrors.Items.Add(oListItem);
			}

			// An empty list leaves nothing selected, so the text boxes keep whatever they showed
			// before.
			if(listViewErrors.Items.Count>0)
				listViewErrors.Items[0].Selected = true;
			
			listViewErrors.EndUpdate();
		}
		#endregion

		#region " Designer Generated Code"
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExceptionListControl));
			this.panel1 = new System.Windows.Forms.Panel();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.richTextBoxStackTrace = new System.Windows.Forms.RichTextBox();
			this.panel2 = new System.Windows.Forms.Panel();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.richTextBoxMessage = new System.Windows.Forms.RichTextBox();
			this.panel3 = new System.Windows.Forms.Panel();
			this.listViewErrors = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.panel1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.panel2.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.panel3.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.groupBox2);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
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
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.groupBox1);
			resources.ApplyResources(this.panel2, "panel2");
			this.panel2.Name = "panel2";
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
			// panel3
			// 
			this.panel3.Controls.Add(this.listViewErrors);
			resources.ApplyResources(this.panel3, "panel3");
			this.panel3.Name = "panel3";
			// 
			// listViewErrors
			// 
			this.listViewErrors.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
			resources.ApplyResources(this.listViewErrors, "listViewErrors");
			this.listViewErrors.FullRowSelect = true;
			this.listViewErrors.MultiSelect = false;
			this.listViewErrors.Name = "listViewErrors";
			this.listViewErrors.UseCompatibleStateImageBehavior = false;
			this.listViewErrors.View = System.Windows.Forms.View.Details;
			this.listViewErrors.SelectedIndexChanged += new System.EventHandler(this.listViewErrors_SelectedIndexChanged);
			// 
			// columnHeader1
			// 
			resources.ApplyResources(this.columnHeader1, "columnHeader1");
			// 
			// columnHeader2
			// 
			resources.ApplyResources(this.columnHeader2, "columnHeader2");
			// 
			// columnHeader3
			// 
			resources.ApplyResources(this.columnHeader3, "columnHeader3");
			// 
			// ExceptionListControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.Name = "ExceptionListControl";
			this.panel1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#region " Events"
		private void listViewErrors_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// With MultiSelect off the count is zero or one; zero, as when the selection is
			// cleared, empties both text boxes.
			if(listViewErrors.SelectedItems.Count==1)
			{
				ExceptionErrorInformation oExceptionErrorInformation = (ExceptionErrorInformation)listViewErrors.SelectedItems[0].Tag;

				richTextBoxMessage.Text = oExceptionErrorInformation.Message;
				richTextBoxStackTrace.Text = oExceptionErrorInformation.StackTrace;
			}
			else
			{
				richTextBoxMessage.Text = "";
				richTextBoxStackTrace.Text = "";
			}
		}
		#endregion
	}
}
