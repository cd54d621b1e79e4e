namespace PeldaRo.SKUQuickOrderEntry
{
    /* Name: FormSKUEntry.Designer.cs
     * Project:  PeldaRo.SKUQuickOrderEntry
     * Date Created: 03/21/2018
     * Purpose: It's form designer
     *  */
    partial class FormSKUEntry
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSKUEntry));
            this.pnlHeader = new System.Windows.Forms.Panel();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnSearch = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.btnSaveResults = new System.Windows.Forms.Button();
            this.btnAccept = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.pnlSKU = new System.Windows.Forms.Panel();
            this.SKUGrid = new TenTec.Windows.iGridLib.iGrid();
            this.SKUGridDefaultCellStyle = new TenTec.Windows.iGridLib.iGCellStyle(true);
            this.SKUGridDefaultColHdrStyle = new TenTec.Windows.iGridLib.iGColHdrStyle(true);
            this.SKUGridRowTextColCellStyle = new TenTec.Windows.iGridLib.iGCellStyle(true);
            this.pnlHeader.SuspendLayout();
            this.pnlBottom.SuspendLayout();
            this.pnlSKU.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SKUGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlHeader
            // 
            this.pnlHeader.Controls.Add(this.btnAdd);
            this.pnlHeader.Controls.Add(this.btnSearch);
            this.pnlHeader.Controls.Add(this.btnRemove);
            resources.ApplyResources(this.pnlHeader, "pnlHeader");
            this.pnlHeader.Name = "pnlHeader";
            // 
            // btnAdd
            // 
            resources.ApplyResources(this.btnAdd, "btnAdd");
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnSearch
            // 
            resources.ApplyResources(this.btnSearch, "btnSearch");
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // btnRemove
            // 
            resources.ApplyResources(this.btnRemove, "btnRemove");
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.btnSaveResults);
            this.pnlBottom.Controls.Add(this.btnAccept);
            this.pnlBottom.Controls.Add(this.btnCancel);
            resources.ApplyResources(this.pnlBottom, "pnlBottom");
            this.pnlBottom.Name = "pnlBottom";
            // 
            // btnSaveResults
            // 
            resources.ApplyResources(this.btnSaveResults, "btnSaveResults");
            this.btnSaveResults.Name = "btnSaveResults";
            this.btnSaveResults.UseVisualStyleBackColor = true;
            this.btnSaveResults.Click += new System.EventHandler(this.btnSaveResults_Click);
            // 
            // btnAccept
            // 
            resources.ApplyResources(this.btnAccept, "btnAccept");
            this.btnAccept.Name = "btnAccept";
            this.btnAccept.UseVisualStyleBackColor = true;
            this.btnAccept.Click += new System.EventHandler(this.btnAccept_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // pnlSKU
            // 
            this.pnlSKU.Controls.Add(this.SKUGrid);
            resources.ApplyResources(this.pnlSKU, "pnlSKU");
            this.pnlSKU.Name = "pnlSKU";
            // 
            // SKUGrid
            // 
            this.SKUGrid.DefaultCol.CellStyle = this.SKUGridDefaultCellStyle;
            this.SKUGrid.DefaultCol.ColHdrStyle = this.SKUGridDefaultColHdrStyle;
            resources.ApplyResources(this.SKUGrid, "SKUGrid");
            this.SKUGrid.Name = "SKUGrid";
            this.SKUGrid.RowSelectionInCellMode = TenTec.Windows.iGridLib.iGRowSelectionInCellModeTypes.MultipleRows;
            this.SKUGrid.SelectionMode = TenTec.Windows.iGridLib.iGSelectionMode.MultiExtended;
            this.SKUGrid.BeforeCommitEdit += new TenTec.Windows.iGridLib.iGBeforeCommitEditEventHandler(this.SKUGrid_BeforeCommitEdit);
            this.SKUGrid.AfterCommitEdit += new TenTec.Windows.iGridLib.iGAfterCommitEditEventHandler(this.SKUGrid_AfterCommitEdit);
            this.SKUGrid.RequestAutoCompleteControl += new TenTec.Windows.iGridLib.iGRequestAutoCompleteControlEventHandler(this.SKUGrid_RequestAutoCompleteControl);
            this.SKUGrid.CustomDrawRowHdrForeground += new TenTec.Windows.iGridLib.iGCustomDrawRowHdrForegroundEventHandler(this.SKUGrid_CustomDrawRowHdrForeground);
            this.SKUGrid.CurCellChangeRequest += new TenTec.Windows.iGridLib.iGCurCellChangeRequestEventHandler(this.SKUGrid_CurCellChangeRequest);
            // 
            // FormSKUEntry
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlSKU);
            this.Controls.Add(this.pnlBottom);
            this.Controls.Add(this.pnlHeader);
            this.Name = "FormSKUEntry";
            this.pnlHeader.ResumeLayout(false);
            this.pnlHeader.PerformLayout();
            this.pnlBottom.ResumeLayout(false);
            this.pnlBottom.PerformLayout();
            this.pnlSKU.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.SKUGrid)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel pnlHeader;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.Panel pnlBottom;
        private System.Windows.Forms.Panel pnlSKU;
        private TenTec.Windows.iGridLib.iGrid SKUGrid;
        private TenTec.Windows.iGridLib.iGCellStyle SKUGridDefaultCellStyle;
        private TenTec.Windows.iGridLib.iGColHdrStyle SKUGridDefaultColHdrStyle;
        private TenTec.Windows.iGridLib.iGCellStyle SKUGridRowTextColCellStyle;
        private System.Windows.Forms.Button btnSearch;
        private System.Windows.Forms.Button btnSaveResults;
        private System.Windows.Forms.Button btnAccept;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnAdd;
    }
}
