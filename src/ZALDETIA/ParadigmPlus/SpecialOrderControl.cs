using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ZALDETIA.ParadigmPlus
{
	/// <summary>
	/// Control for editing the special order instructions of a line item.
	/// </summary>
	public class SpecialOrderControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Holds the instructions text that FormSpecialOrder validates and saves.
		/// </summary>
		private System.Windows.Forms.RichTextBox textDocument;
        
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public SpecialOrderControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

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
        /// The text of the textDocument.
        /// </summary>
        public string Document
        {
			// Exposes the rich text box's plain Text, so no formatting is read or stored. Setting
			// it replaces any existing text.
			get
			{
				return this.textDocument.Text;
			}

			set
			{
				this.textDocument.Text = value;
			}
        }

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SpecialOrderControl));
            this.textDocument = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // textDocument
            // 
            resources.ApplyResources(this.textDocument, "textDocument");
            this.textDocument.Name = "textDocument";
            // 
            // SpecialOrderControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.textDocument);
            this.Name = "SpecialOrderControl";
            this.ResumeLayout(false);

		}
		#endregion
	}
}
