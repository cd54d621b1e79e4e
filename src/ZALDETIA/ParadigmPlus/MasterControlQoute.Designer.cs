namespace ZALDETIA.ParadigmPlus
{
    partial class MasterControlQoute
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.toolStripLineItems = new System.Windows.Forms.ToolStrip();
            this.tsbtnNewLine = new System.Windows.Forms.ToolStripButton();
            this.tsbtnEditLine = new System.Windows.Forms.ToolStripButton();
            this.tsbtnDeleteLine = new System.Windows.Forms.ToolStripButton();
            this.tsbtnCopyLine = new System.Windows.Forms.ToolStripButton();
            this.tsbtnCopyLineSplit = new System.Windows.Forms.ToolStripButton();
            this.tsbtnCancelLine = new System.Windows.Forms.ToolStripButton();
            this.tsbtnCustomerCancel = new System.Windows.Forms.ToolStripButton();
            this.tsbtnItemInfo = new System.Windows.Forms.ToolStripButton();
            this.tsbtnDetailPageStatus = new System.Windows.Forms.ToolStripButton();
            this.lineItemMasterContainer = new ZALDETIA.Controls.LineItemControl.LineItemMasterContainer();
            this.wpfLineItemControl = new ZALDETIA.Controls.LineItemControl.WPFLineItemControlHost();
            this.toolStripLineItems.SuspendLayout();
            this.SuspendLayout();
            //
            // toolStripLineItems
            //
            this.toolStripLineItems.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbtnNewLine,
            this.tsbtnEditLine,
            this.tsbtnDeleteLine,
            this.tsbtnCopyLine,
            this.tsbtnCopyLineSplit,
            this.tsbtnCancelLine,
            this.tsbtnCustomerCancel,
            this.tsbtnItemInfo,
            this.tsbtnDetailPageStatus});
            this.toolStripLineItems.Name = "toolStripLineItems";
            this.tsbtnNewLine.Name = "tsbtnNewLine";
            this.tsbtnNewLine.Text = "New";
            this.tsbtnNewLine.Click += new System.EventHandler(this.tsbtnNewLine_Click);
            this.tsbtnEditLine.Name = "tsbtnEditLine";
            this.tsbtnEditLine.Text = "Edit";
            this.tsbtnEditLine.Click += new System.EventHandler(this.tsbtnEditLine_Click);
            this.tsbtnDeleteLine.Name = "tsbtnDeleteLine";
            this.tsbtnDeleteLine.Text = "Delete";
            this.tsbtnDeleteLine.Click += new System.EventHandler(this.tsbtnDeleteLine_Click);
            this.tsbtnCopyLine.Name = "tsbtnCopyLine";
            this.tsbtnCopyLine.Text = "Copy";
            this.tsbtnCopyLine.Click += new System.EventHandler(this.tsbtnCopyLine_Click);
            this.tsbtnCopyLineSplit.Name = "tsbtnCopyLineSplit";
            this.tsbtnCopyLineSplit.Text = "Copy / Split";
            this.tsbtnCancelLine.Name = "tsbtnCancelLine";
            this.tsbtnCancelLine.Text = "Cancel Line";
            this.tsbtnCustomerCancel.Name = "tsbtnCustomerCancel";
            this.tsbtnCustomerCancel.Text = "Customer Cancel";
            this.tsbtnItemInfo.Name = "tsbtnItemInfo";
            this.tsbtnItemInfo.Text = "Item Info";
            this.tsbtnDetailPageStatus.Name = "tsbtnDetailPageStatus";
            this.tsbtnDetailPageStatus.Text = "Detail Page";
            //
            // lineItemMasterContainer: the line-item list in its quote view, the PO grid beside it
            //
            this.lineItemMasterContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lineItemMasterContainer.Name = "lineItemMasterContainer";
            this.wpfLineItemControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wpfLineItemControl.Name = "wpfLineItemControl";
            this.lineItemMasterContainer.QuoteViewPanel.Controls.Add(this.wpfLineItemControl);
            //
            // MasterControlQoute
            //
            this.Controls.Add(this.lineItemMasterContainer);
            this.Controls.Add(this.toolStripLineItems);
            this.Name = "MasterControlQoute";
            this.Size = new System.Drawing.Size(800, 500);
            this.toolStripLineItems.ResumeLayout(false);
            this.toolStripLineItems.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ToolStrip toolStripLineItems;
        private System.Windows.Forms.ToolStripButton tsbtnNewLine;
        private System.Windows.Forms.ToolStripButton tsbtnEditLine;
        private System.Windows.Forms.ToolStripButton tsbtnDeleteLine;
        private System.Windows.Forms.ToolStripButton tsbtnCopyLine;
        private System.Windows.Forms.ToolStripButton tsbtnCopyLineSplit;
        private System.Windows.Forms.ToolStripButton tsbtnCancelLine;
        private System.Windows.Forms.ToolStripButton tsbtnCustomerCancel;
        private System.Windows.Forms.ToolStripButton tsbtnItemInfo;
        private System.Windows.Forms.ToolStripButton tsbtnDetailPageStatus;
        private ZALDETIA.Controls.LineItemControl.LineItemMasterContainer lineItemMasterContainer;
        private ZALDETIA.Controls.LineItemControl.WPFLineItemControlHost wpfLineItemControl;
    }
}
