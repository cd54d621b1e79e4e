namespace ZALDETIA.ParadigmPlus.ClientApplication
{
    public partial class Form1
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MenuStrip mnuMain;
        private System.Windows.Forms.ToolStripMenuItem mnuFile;
        private System.Windows.Forms.ToolStripMenuItem mnuNewQuote;
        private System.Windows.Forms.ToolStripMenuItem mnuFindQuote;
        private System.Windows.Forms.ToolStripMenuItem mnuQuickFind;
        private System.Windows.Forms.ToolStripSeparator mnuFileSeparator;
        private System.Windows.Forms.ToolStripMenuItem mnuExit;
        private System.Windows.Forms.ToolStripMenuItem mnuTools;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemQBMSIntegration;
        private System.Windows.Forms.ToolStripMenuItem mnuManageStockUnits;
        private System.Windows.Forms.ToolStripMenuItem mnuBacklogReport;
        private System.Windows.Forms.ToolStripMenuItem mnuExport;
        private System.Windows.Forms.ToolStripMenuItem mnuCashDeposits;
        private System.Windows.Forms.ToolStripMenuItem mnuHelp;
        private System.Windows.Forms.ToolStripMenuItem mnuAbout;
        private System.Windows.Forms.ToolStrip toolBarMain;
        private System.Windows.Forms.ToolStripButton toolBarButtonNewQuote;
        private System.Windows.Forms.ToolStripButton toolBarButtonFindQuote;
        private System.Windows.Forms.ToolStripButton toolBarButtonCustomIntegration;
        private System.Windows.Forms.SplitContainer splitMain;
        private ZALDETIA.ParadigmPlus.ClientApplication.UserControls.ProjectControl projectControl1;
        private ZALDETIA.ParadigmPlus.ClientApplication.UserControls.QuoteControl m_oQuoteControl;
        private System.Windows.Forms.StatusStrip statusMain;
        private System.Windows.Forms.ToolStripStatusLabel statusUser;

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
            this.mnuMain = new System.Windows.Forms.MenuStrip();
            this.mnuFile = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuNewQuote = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFindQuote = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuQuickFind = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.mnuExit = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuTools = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemQBMSIntegration = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuManageStockUnits = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuBacklogReport = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuExport = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuCashDeposits = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.toolBarMain = new System.Windows.Forms.ToolStrip();
            this.toolBarButtonNewQuote = new System.Windows.Forms.ToolStripButton();
            this.toolBarButtonFindQuote = new System.Windows.Forms.ToolStripButton();
            this.toolBarButtonCustomIntegration = new System.Windows.Forms.ToolStripButton();
            this.splitMain = new System.Windows.Forms.SplitContainer();
            this.projectControl1 = new ZALDETIA.ParadigmPlus.ClientApplication.UserControls.ProjectControl();
            this.m_oQuoteControl = new ZALDETIA.ParadigmPlus.ClientApplication.UserControls.QuoteControl();
            this.statusMain = new System.Windows.Forms.StatusStrip();
            this.statusUser = new System.Windows.Forms.ToolStripStatusLabel();
            this.mnuMain.SuspendLayout();
            this.toolBarMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitMain)).BeginInit();
            this.splitMain.Panel1.SuspendLayout();
            this.splitMain.Panel2.SuspendLayout();
            this.splitMain.SuspendLayout();
            this.statusMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // mnuMain
            // 
            this.mnuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.mnuFile, this.mnuTools, this.mnuHelp });
            this.mnuMain.Name = "mnuMain";
            // 
            // mnuFile
            // 
            this.mnuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { this.mnuNewQuote, this.mnuFindQuote, this.mnuQuickFind, this.mnuFileSeparator, this.mnuExit });
            this.mnuFile.Name = "mnuFile";
            this.mnuFile.Text = "&File";
            // 
            // mnuNewQuote
            // 
            this.mnuNewQuote.Name = "mnuNewQuote";
            this.mnuNewQuote.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N;
            this.mnuNewQuote.Text = "&New Quote";
            this.mnuNewQuote.Click += new System.EventHandler(this.mnuNewQuote_Click);
            // 
            // mnuFindQuote
            // 
            this.mnuFindQuote.Name = "mnuFindQuote";
            this.mnuFindQuote.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F;
            this.mnuFindQuote.Text = "&Find Quote...";
            this.mnuFindQuote.Click += new System.EventHandler(this.mnuFindQuote_Click);
            // 
            // mnuQuickFind
            // 
            this.mnuQuickFind.Name = "mnuQuickFind";
            this.mnuQuickFind.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Q;
            this.mnuQuickFind.Text = "&Quick Find...";
            this.mnuQuickFind.Click += new System.EventHandler(this.mnuQuickFind_Click);
            // 
            // mnuExit
            // 
            this.mnuExit.Name = "mnuExit";
            this.mnuExit.Text = "E&xit";
            this.mnuExit.Click += new System.EventHandler(this.mnuExit_Click);
            // 
            // mnuTools
            // 
            this.mnuTools.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { this.toolStripMenuItemQBMSIntegration, this.mnuManageStockUnits, this.mnuBacklogReport, this.mnuExport, this.mnuCashDeposits });
            this.mnuTools.Name = "mnuTools";
            this.mnuTools.Text = "&Tools";
            // 
            // toolStripMenuItemQBMSIntegration
            // 
            this.toolStripMenuItemQBMSIntegration.Name = "toolStripMenuItemQBMSIntegration";
            this.toolStripMenuItemQBMSIntegration.Text = "QBMS Integration...";
            this.toolStripMenuItemQBMSIntegration.Click += new System.EventHandler(this.toolStripMenuItemQBMSIntegration_Click);
            // 
            // mnuManageStockUnits
            // 
            this.mnuManageStockUnits.Name = "mnuManageStockUnits";
            this.mnuManageStockUnits.Text = "Manage Stock Units...";
            this.mnuManageStockUnits.Click += new System.EventHandler(this.mnuManageStockUnits_Click);
            // 
            // mnuBacklogReport
            // 
            this.mnuBacklogReport.Name = "mnuBacklogReport";
            this.mnuBacklogReport.Text = "Backlog Report...";
            this.mnuBacklogReport.Click += new System.EventHandler(this.mnuBacklogReport_Click);
            // 
            // mnuExport
            // 
            this.mnuExport.Name = "mnuExport";
            this.mnuExport.Text = "Export...";
            this.mnuExport.Click += new System.EventHandler(this.mnuExport_Click);
            // 
            // mnuCashDeposits
            // 
            this.mnuCashDeposits.Name = "mnuCashDeposits";
            this.mnuCashDeposits.Text = "Cash Deposits...";
            this.mnuCashDeposits.Click += new System.EventHandler(this.mnuCashDeposits_Click);
            // 
            // mnuHelp
            // 
            this.mnuHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { this.mnuAbout });
            this.mnuHelp.Name = "mnuHelp";
            this.mnuHelp.Text = "&Help";
            // 
            // mnuAbout
            // 
            this.mnuAbout.Name = "mnuAbout";
            this.mnuAbout.Text = "&About...";
            this.mnuAbout.Click += new System.EventHandler(this.mnuAbout_Click);
            // 
            // toolBarMain
            // 
            this.toolBarMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.toolBarButtonNewQuote, this.toolBarButtonFindQuote, this.toolBarButtonCustomIntegration });
            this.toolBarMain.Name = "toolBarMain";
            // 
            // toolBarButtonNewQuote
            // 
            this.toolBarButtonNewQuote.Name = "toolBarButtonNewQuote";
            this.toolBarButtonNewQuote.Text = "New Quote";
            this.toolBarButtonNewQuote.Click += new System.EventHandler(this.mnuNewQuote_Click);
            // 
            // toolBarButtonFindQuote
            // 
            this.toolBarButtonFindQuote.Name = "toolBarButtonFindQuote";
            this.toolBarButtonFindQuote.Text = "Find Quote";
            this.toolBarButtonFindQuote.Click += new System.EventHandler(this.mnuFindQuote_Click);
            // 
            // toolBarButtonCustomIntegration (the customisation's button: its hooks give caption, image and state)
            // 
            this.toolBarButtonCustomIntegration.Name = "toolBarButtonCustomIntegration";
            this.toolBarButtonCustomIntegration.Click += new System.EventHandler(this.toolBarButtonCustomIntegration_Click);
            // 
            // splitMain
            // 
            this.splitMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitMain.Name = "splitMain";
            this.splitMain.Panel1.Controls.Add(this.projectControl1);
            this.splitMain.Panel2.Controls.Add(this.m_oQuoteControl);
            this.splitMain.Size = new System.Drawing.Size(1000, 630);
            this.splitMain.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitMain.SplitterDistance = 260;
            // 
            // projectControl1
            // 
            this.projectControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.projectControl1.Name = "projectControl1";
            // 
            // m_oQuoteControl
            // 
            this.m_oQuoteControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_oQuoteControl.Name = "m_oQuoteControl";
            // 
            // statusMain
            // 
            this.statusMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.statusUser });
            this.statusMain.Name = "statusMain";
            // 
            // statusUser
            // 
            this.statusUser.Name = "statusUser";
            // 
            // Form1
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1000, 700);
            this.Controls.Add(this.splitMain);
            this.Controls.Add(this.statusMain);
            this.Controls.Add(this.toolBarMain);
            this.Controls.Add(this.mnuMain);
            this.MainMenuStrip = this.mnuMain;
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Paradigm Plus";
            this.mnuMain.ResumeLayout(false);
            this.mnuMain.PerformLayout();
            this.toolBarMain.ResumeLayout(false);
            this.toolBarMain.PerformLayout();
            this.splitMain.Panel1.ResumeLayout(false);
            this.splitMain.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitMain)).EndInit();
            this.splitMain.ResumeLayout(false);
            this.statusMain.ResumeLayout(false);
            this.statusMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
