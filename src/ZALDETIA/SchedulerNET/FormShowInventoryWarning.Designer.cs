namespace ZALDETIA.SchedulerNET
{
    partial class FormShowInventoryWarning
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormShowInventoryWarning));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tcMain = new System.Windows.Forms.TabControl();
            this.tpInventoryWarning = new System.Windows.Forms.TabPage();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.tsbtnCreatePurchaseOrder = new System.Windows.Forms.ToolStripButton();
            this.dgvInventory = new System.Windows.Forms.DataGridView();
            this.tpSpecialOrderParts = new System.Windows.Forms.TabPage();
            this.toolStrip2 = new System.Windows.Forms.ToolStrip();
            this.tsbtnCreateSpecialOrder = new System.Windows.Forms.ToolStripButton();
            this.dgvSpecialOrderParts = new System.Windows.Forms.DataGridView();
            this.dvMessages = new System.Windows.Forms.DataGridView();
            this.dgvcIcon = new System.Windows.Forms.DataGridViewImageColumn();
            this.dgvcMessageText = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tcMain.SuspendLayout();
            this.tpInventoryWarning.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvInventory)).BeginInit();
            this.tpSpecialOrderParts.SuspendLayout();
            this.toolStrip2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvSpecialOrderParts)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dvMessages)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(608, 464);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(72, 24);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(684, 464);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(72, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // tcMain
            // 
            this.tcMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tcMain.Controls.Add(this.tpInventoryWarning);
            this.tcMain.Controls.Add(this.tpSpecialOrderParts);
            this.tcMain.Location = new System.Drawing.Point(4, 0);
            this.tcMain.Name = "tcMain";
            this.tcMain.SelectedIndex = 0;
            this.tcMain.Size = new System.Drawing.Size(753, 400);
            this.tcMain.TabIndex = 4;
            // 
            // tpInventoryWarning
            // 
            this.tpInventoryWarning.Controls.Add(this.toolStrip1);
            this.tpInventoryWarning.Controls.Add(this.dgvInventory);
            this.tpInventoryWarning.Location = new System.Drawing.Point(4, 22);
            this.tpInventoryWarning.Name = "tpInventoryWarning";
            this.tpInventoryWarning.Padding = new System.Windows.Forms.Padding(3);
            this.tpInventoryWarning.Size = new System.Drawing.Size(745, 374);
            this.tpInventoryWarning.TabIndex = 0;
            this.tpInventoryWarning.Text = "Inventory";
            this.tpInventoryWarning.UseVisualStyleBackColor = true;
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbtnCreatePurchaseOrder});
            this.toolStrip1.Location = new System.Drawing.Point(3, 3);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(739, 25);
            this.toolStrip1.TabIndex = 5;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // tsbtnCreatePurchaseOrder
            // 
            this.tsbtnCreatePurchaseOrder.Image = global::ZALDETIA.SchedulerNET.Properties.Resources.XPNew;
            this.tsbtnCreatePurchaseOrder.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtnCreatePurchaseOrder.Name = "tsbtnCreatePurchaseOrder";
            this.tsbtnCreatePurchaseOrder.Size = new System.Drawing.Size(145, 22);
            this.tsbtnCreatePurchaseOrder.Text = "Create Purchase Order";
            this.tsbtnCreatePurchaseOrder.Click += new System.EventHandler(this.tsbtnCreatePurchaseOrder_Click);
            // 
            // dgvInventory
            // 
            this.dgvInventory.AllowUserToAddRows = false;
            this.dgvInventory.AllowUserToDeleteRows = false;
            this.dgvInventory.AllowUserToResizeRows = false;
            this.dgvInventory.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvInventory.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgvInventory.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvInventory.Location = new System.Drawing.Point(4, 28);
            this.dgvInventory.Name = "dgvInventory";
            this.dgvInventory.ReadOnly = true;
            this.dgvInventory.RowHeadersVisible = false;
            this.dgvInventory.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvInventory.Size = new System.Drawing.Size(736, 340);
            this.dgvInventory.TabIndex = 4;
            // 
            // tpSpecialOrderParts
            // 
            this.tpSpecialOrderParts.Controls.Add(this.toolStrip2);
            this.tpSpecialOrderParts.Controls.Add(this.dgvSpecialOrderParts);
            this.tpSpecialOrderParts.Location = new System.Drawing.Point(4, 22);
            this.tpSpecialOrderParts.Name = "tpSpecialOrderParts";
            this.tpSpecialOrderParts.Padding = new System.Windows.Forms.Padding(3);
            this.tpSpecialOrderParts.Size = new System.Drawing.Size(745, 374);
            this.tpSpecialOrderParts.TabIndex = 1;
            this.tpSpecialOrderParts.Text = "Special Order Parts";
            this.tpSpecialOrderParts.UseVisualStyleBackColor = true;
            // 
            // toolStrip2
            // 
            this.toolStrip2.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbtnCreateSpecialOrder});
            this.toolStrip2.Location = new System.Drawing.Point(3, 3);
            this.toolStrip2.Name = "toolStrip2";
            this.toolStrip2.Size = new System.Drawing.Size(739, 25);
            this.toolStrip2.TabIndex = 1;
            this.toolStrip2.Text = "toolStrip2";
            // 
            // tsbtnCreateSpecialOrder
            // 
            this.tsbtnCreateSpecialOrder.Image = global::ZALDETIA.SchedulerNET.Properties.Resources.XPNew;
            this.tsbtnCreateSpecialOrder.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtnCreateSpecialOrder.Name = "tsbtnCreateSpecialOrder";
            this.tsbtnCreateSpecialOrder.Size = new System.Drawing.Size(145, 22);
            this.tsbtnCreateSpecialOrder.Text = "Create Purchase Order";
            this.tsbtnCreateSpecialOrder.Click += new System.EventHandler(this.tsbtnCreateSpecialOrder_Click);
            // 
            // dgvSpecialOrderParts
            // 
            this.dgvSpecialOrderParts.AllowUserToAddRows = false;
            this.dgvSpecialOrderParts.AllowUserToDeleteRows = false;
            this.dgvSpecialOrderParts.AllowUserToResizeRows = false;
            this.dgvSpecialOrderParts.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvSpecialOrderParts.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgvSpecialOrderParts.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvSpecialOrderParts.Location = new System.Drawing.Point(4, 28);
            this.dgvSpecialOrderParts.Name = "dgvSpecialOrderParts";
            this.dgvSpecialOrderParts.ReadOnly = true;
            this.dgvSpecialOrderParts.RowHeadersVisible = false;
            this.dgvSpecialOrderParts.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvSpecialOrderParts.Size = new System.Drawing.Size(737, 340);
            this.dgvSpecialOrderParts.TabIndex = 0;
            this.dgvSpecialOrderParts.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgvSpecialOrderParts_CellFormatting);
            // 
            // dvMessages
            // 
            this.dvMessages.AllowUserToAddRows = false;
            this.dvMessages.AllowUserToDeleteRows = false;
            this.dvMessages.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dvMessages.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dvMessages.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dvMessages.ColumnHeadersVisible = false;
            this.dvMessages.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dgvcIcon,
            this.dgvcMessageText});
            this.dvMessages.Location = new System.Drawing.Point(4, 404);
            this.dvMessages.Name = "dvMessages";
            this.dvMessages.ReadOnly = true;
            this.dvMessages.RowHeadersVisible = false;
            this.dvMessages.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dvMessages.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dvMessages.Size = new System.Drawing.Size(752, 56);
            this.dvMessages.TabIndex = 5;
            // 
            // dgvcIcon
            // 
            this.dgvcIcon.FillWeight = 40F;
            this.dgvcIcon.HeaderText = "";
            this.dgvcIcon.Name = "dgvcIcon";
            this.dgvcIcon.ReadOnly = true;
            this.dgvcIcon.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvcIcon.Width = 40;
            // 
            // dgvcMessageText
            // 
            this.dgvcMessageText.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dgvcMessageText.HeaderText = "Error/Warning Message";
            this.dgvcMessageText.Name = "dgvcMessageText";
            this.dgvcMessageText.ReadOnly = true;
            this.dgvcMessageText.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvcMessageText.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // FormShowInventoryWarning
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(760, 491);
            this.Controls.Add(this.dvMessages);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.tcMain);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(776, 529);
            this.Name = "FormShowInventoryWarning";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Release Warnings";
            this.tcMain.ResumeLayout(false);
            this.tpInventoryWarning.ResumeLayout(false);
            this.tpInventoryWarning.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvInventory)).EndInit();
            this.tpSpecialOrderParts.ResumeLayout(false);
            this.tpSpecialOrderParts.PerformLayout();
            this.toolStrip2.ResumeLayout(false);
            this.toolStrip2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvSpecialOrderParts)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dvMessages)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.TabControl tcMain;
        private System.Windows.Forms.TabPage tpInventoryWarning;
        private System.Windows.Forms.DataGridView dgvInventory;
        private System.Windows.Forms.TabPage tpSpecialOrderParts;
        private System.Windows.Forms.DataGridView dgvSpecialOrderParts;
        private System.Windows.Forms.DataGridView dvMessages;
        private System.Windows.Forms.DataGridViewImageColumn dgvcIcon;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgvcMessageText;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton tsbtnCreatePurchaseOrder;
        private System.Windows.Forms.ToolStrip toolStrip2;
        private System.Windows.Forms.ToolStripButton tsbtnCreateSpecialOrder;
    }
}
