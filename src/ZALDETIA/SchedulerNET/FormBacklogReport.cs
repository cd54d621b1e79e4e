/*
 * Runs a backlog report dialog. The constructor fills the month and year pickers and, through
 * GetBacklogViewFields, loads each master schedule with the views attached to it; the views of the
 * selected schedule appear in a list view whose rows stay index-aligned with that schedule's
 * BacklogViews. Add, Remove and Save write preferences back through stored procedures. Print works
 * out a cut-off date, builds SQL fragments for each view, fetches rows with GetBacklogData, writes
 * them as XML for the report chooser and then deletes the file. Each database call opens its own
 * connection, and errors go to an error dialog instead of propagating.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using ZALDETIA.User;
using ZALDETIA.View;
using ZALDETIA.ApplicationObject;
using ZALDETIA.Errorhandler;
using System.Data.SqlClient;
using System.Data;
using System.Globalization;
using System.Text;
using System.Xml;
using System.IO;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.TerminalServer;
using ZALDETIA.CommonLibrary.Scheduling;


namespace ZALDETIA.SchedulerNET
{
    public partial class FormBacklogReport : System.Windows.Forms.Form
    {
        #region INSTANCE VARIABLES

        /// <summary>
        /// Holds the result set read by GetBacklogViewFields; that method replaces it with a new
        /// DataSet on every call, so nothing else depends on its earlier contents.
        /// </summary>
        DataSet m_dsData = new DataSet(); 
        private System.Windows.Forms.HelpProvider hpHelpProvider;
        /// <summary>
        /// The help file and topic below are attached to the form in the constructor, so pressing
        /// the help button opens this topic.
        /// </summary>
        private const string HELP_FILE_NAME = "MasterPoint.chm";
        private const string HELP_FILE_TOPIC = "MasterPoint/Reports/Backlog_Report.htm";
        #endregion


        #region FORM CONTROLS
        /// <summary>
        /// Supplies the command timeout that GetBacklogData and GetFilterValues set directly, and
        /// the terminal-server switch that PrintBacklogReport checks.
        /// </summary>
        private SchedulerConfiguration m_oSchConfig;
        private clsUser m_oUser;
        private CheckedListBox clbSchedules;
        /// <summary>
        /// Every connection string, view lookup, filter clause and report list in this form comes
        /// through this data-access object.
        /// </summary>
        private BaseDataAccess m_oDataAccess;
        private ZALDETIA.ApplicationObject.clsApplicationObject m_oAppObject = null;
        private GroupBox gbSchedules;
        private Panel pnlBelowSchedules;
        private GroupBox gbView;
        private Panel pnlAddEditRemove;
        private Button btnRemove;
        private Button btnAdd;
        private Button btnEdit;
        /// <summary>
        /// Stays true while the constructor fills the schedule list, so clbSchedules_ItemCheck
        /// leaves Save disabled until the user changes a check; the constructor clears it as its
        /// last step.
        /// </summary>
        private bool m_isFirst = true;
        /// <summary>
        /// Members are declared January to December with implicit values 0 to 11, so a member's
        /// value equals its index in cbxMonth and equals DateTime.Month minus one.
        /// </summary>
        private enum BackLogMonth
        {
            January,
            February,
            March,
            April,
            May,
            June,
            July,
            August,
            September,
            October,
            November,
            December
        };

        #endregion


        #region STRUCTS
        /// <summary>
        /// Describes one master schedule in the checked list: its ID, its name, whether it is
        /// checked by default, and the views whose filters apply to it.
        /// </summary>
        public class BacklogSchedule
        {
            private string m_sName;
            private bool m_isReported;
            private int m_gMSID;
            private List<BacklogView> m_viewObjectCol;


            /// <summary>
            /// Starts with an empty name, MSID 0 and an empty, non-null view list, so callers can
            /// add views without checking for null first.
            /// </summary>
            public BacklogSchedule()
            {
                m_sName = string.Empty;
                m_isReported = false;
                m_gMSID = 0;
                m_viewObjectCol = new List<FormBacklogReport.BacklogView>();
            }


            public string Name
            {
                get { return m_sName; }
                set { m_sName = value; }
            }


            public bool IsReported
            {
                get { return m_isReported; }
                set { m_isReported = value; }
            }


            public int MSID
            {
                get { return m_gMSID; }
                set { m_gMSID = value; }
            }
            /// <summary>
            /// The order of this list matches the rows of lvView while the schedule is selected;
            /// btnRemove_Click removes from both at the same index, so Add and Remove keep them in
            /// step.
            /// </summary>
            public List<BacklogView> BacklogViews
            {
                get { return m_viewObjectCol; }
                set { m_viewObjectCol = value; }
            }
            /// <summary>
            /// CheckedListBox shows items through ToString, so the schedule name is what appears in
            /// the list.
            /// </summary>
            public override string ToString()
            {
                return m_sName;
            }
        }

        /// <summary>
        /// Holds one row returned by the GetBacklogData procedure; GenerateBacklogXml uses
        /// InfoStatus to decide which XML elements the row becomes.
        /// </summary>
        public class BacklogData
        {
            /// <summary>
            /// Kept as text because GenerateBacklogXml writes it unchanged and compares it with
            /// "01" to decide whether to add a placeholder first day.
            /// </summary>
            private string m_sDate;
            private string m_sScheduleName;
            private BacklogEnum.InfoStatus m_iInfoStatus;
            private int m_iSoldQty;
            private int m_iCompletedQty;
            private int m_iScheduledQty;


            public BacklogData()
            {
                m_sDate = string.Empty;
                m_sScheduleName = string.Empty;
                // A row whose InfoStatus column is null keeps Current, so GenerateBacklogXml
                // writes it as a day row.
                m_iInfoStatus = BacklogEnum.InfoStatus.Current;
                m_iSoldQty = 0;
                m_iCompletedQty = 0;
                m_iScheduledQty = 0;
            }


            public string ScheduleName
            {
                get { return m_sScheduleName; }
                set { m_sScheduleName = value; }
            }


            public string Date
            {
                get { return m_sDate; }
                set { m_sDate = value; }
            }


            public BacklogEnum.InfoStatus InfoStatus
            {
                get { return m_iInfoStatus; }
                set { m_iInfoStatus = value; }
            }


            public int SoldQty
            {
                get { return m_iSoldQty; }
                set { m_iSoldQty = value; }
            }


            public int CompletedQty
            {
                get { return m_iCompletedQty; }
                set { m_iCompletedQty = value; }
            }


            public int ScheduledQty
            {
                get { return m_iScheduledQty; }
                set { m_iScheduledQty = value; }
            }
        }


        /// <summary>
        /// Carries a view's ID, name and description for the list view; the ID is also what
        /// GetFilterValues sends to the database to fetch the view's definition.
        /// </summary>
        public class BacklogView
        {
            private int m_gViewID;
            private string m_sViewName;
            private string m_sViewDesc;


            public BacklogView()
            {
                m_gViewID = 0;
                m_sViewName = string.Empty;
                m_sViewDesc = string.Empty;
            }


            public int ViewID
            {
                get { return m_gViewID; }
                set { m_gViewID = value; }
            }


            public string ViewName
            {
                get { return m_sViewName; }
                set { m_sViewName = value; }
            }


            public string ViewDesc
            {
                get { return m_sViewDesc; }
                set { m_sViewDesc = value; }
            }
        }


        /// <summary>
        /// GetBacklogData casts the InfoStatus integer from the reader straight to this enum, so
        /// the values must match what the procedure returns: 0 Current, 1 Previous, 2 MonthToDate,
        /// 3 YearToDate.
        /// </summary>
        public static class BacklogEnum
        {
            public enum InfoStatus
            {
                Current = 0,
                Previous,
                MonthToDate,
                YearToDate
            }
        }

        #endregion


        #region Windows Form Controls
        private System.Windows.Forms.Button btnSaveDefault;
        private System.Windows.Forms.Button btnPrint;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.ComboBox cbxMonth;
        private System.Windows.Forms.Label lblYear;
        private System.Windows.Forms.NumericUpDown nudYear;
        private System.Windows.Forms.Label lblMonth;
        private ListView lvView;
        private Panel pnlPrintClose;
        private Panel pnlRight;
        private ColumnHeader clhName;
        private ColumnHeader clhDescription;
        private System.ComponentModel.Container components;
        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// Keeps the user, data access, configuration and application object before anything else
        /// runs, because PopulateListView and the data methods it calls use them right away.
        /// </summary>
        public FormBacklogReport(BaseDataAccess oDA, System.Drawing.Icon icon, ApplicationObject.clsApplicationObject AppObj)
        {
            m_oUser = AppObj.User;
            m_oDataAccess = oDA;
            m_oSchConfig = oDA.SchedulerConfiguration;
            m_oAppObject = AppObj;

            // Has to run first: the help provider, the pickers and PopulateListView all work on
            // controls that InitializeComponent creates.
            InitializeComponent();

            // Connects F1 and the caption help button to a single topic in the help file, opened
            // by topic name.
            hpHelpProvider = new System.Windows.Forms.HelpProvider();
            this.HelpButton = true;
            hpHelpProvider.HelpNamespace = HELP_FILE_NAME;
            hpHelpProvider.SetHelpKeyword(this, HELP_FILE_TOPIC);
            hpHelpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            hpHelpProvider.SetShowHelp(this, true);
            this.Icon = icon;

            // The month combo gets its items before anything reads its SelectedIndex, which
            // GetDate treats as a zero-based month.
            InitializeCbxMonth();
            InitializeCbxYear();
            // Loads schedules and their views from the database and may widen the form to fit long
            // schedule names.
            PopulateListView();
            // Cleared only after the checked list is loaded, so the initial checks from
            // PopulateListView do not enable Save.
            m_isFirst = false;
        }

        #endregion
        #region DISPOSE
        /// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
            // Frees the designer component container only on an explicit dispose; the base Form
            // releases the window and its child controls.
            if (disposing && components != null)
			{
                components.Dispose();
			}
			base.Dispose( disposing );
		}
        #endregion

        #region INITIALIZE COMPONENTS
        /// <summary>
        /// Builds the layout: schedules with the month and year pickers on the left, the view list
        /// with Add, Edit and Remove on the right, and Print and Close along the bottom. Save
        /// starts disabled, and because Close is both the CancelButton and a Cancel DialogResult,
        /// Esc closes the form.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormBacklogReport));
            this.lblMonth = new System.Windows.Forms.Label();
            this.btnSaveDefault = new System.Windows.Forms.Button();
            this.btnPrint = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.cbxMonth = new System.Windows.Forms.ComboBox();
            this.lblYear = new System.Windows.Forms.Label();
            this.clbSchedules = new System.Windows.Forms.CheckedListBox();
            this.nudYear = new System.Windows.Forms.NumericUpDown();
            this.gbSchedules = new System.Windows.Forms.GroupBox();
            this.pnlBelowSchedules = new System.Windows.Forms.Panel();
            this.gbView = new System.Windows.Forms.GroupBox();
            this.lvView = new System.Windows.Forms.ListView();
            this.clhName = new System.Windows.Forms.ColumnHeader();
            this.clhDescription = new System.Windows.Forms.ColumnHeader();
            this.pnlAddEditRemove = new System.Windows.Forms.Panel();
            this.btnRemove = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnEdit = new System.Windows.Forms.Button();
            this.pnlPrintClose = new System.Windows.Forms.Panel();
            this.pnlRight = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.nudYear)).BeginInit();
            this.gbSchedules.SuspendLayout();
            this.pnlBelowSchedules.SuspendLayout();
            this.gbView.SuspendLayout();
            this.pnlAddEditRemove.SuspendLayout();
            this.pnlPrintClose.SuspendLayout();
            this.pnlRight.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblMonth
            // 
            this.lblMonth.Location = new System.Drawing.Point(3, 14);
            this.lblMonth.Name = "lblMonth";
            this.lblMonth.Size = new System.Drawing.Size(44, 20);
            this.lblMonth.TabIndex = 7;
            this.lblMonth.Text = "Month:";
            this.lblMonth.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnSaveDefault
            // 
            this.btnSaveDefault.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSaveDefault.Enabled = false;
            this.btnSaveDefault.Location = new System.Drawing.Point(64, 66);
            this.btnSaveDefault.Name = "btnSaveDefault";
            this.btnSaveDefault.Size = new System.Drawing.Size(75, 23);
            this.btnSaveDefault.TabIndex = 4;
            this.btnSaveDefault.Text = "&Save";
            this.btnSaveDefault.Click += new System.EventHandler(this.btnSaveDefault_Click);
            // 
            // btnPrint
            // 
            this.btnPrint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPrint.Location = new System.Drawing.Point(89, 24);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(75, 23);
            this.btnPrint.TabIndex = 0;
            this.btnPrint.Text = "&Print";
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(170, 24);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 1;
            this.btnClose.Text = "&Close";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // cbxMonth
            // 
            this.cbxMonth.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbxMonth.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxMonth.Location = new System.Drawing.Point(51, 14);
            this.cbxMonth.MaxDropDownItems = 12;
            this.cbxMonth.Name = "cbxMonth";
            this.cbxMonth.Size = new System.Drawing.Size(85, 21);
            this.cbxMonth.TabIndex = 2;
            // 
            // lblYear
            // 
            this.lblYear.Location = new System.Drawing.Point(3, 40);
            this.lblYear.Name = "lblYear";
            this.lblYear.Size = new System.Drawing.Size(44, 20);
            this.lblYear.TabIndex = 8;
            this.lblYear.Text = "Year:";
            this.lblYear.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // clbSchedules
            // 
            this.clbSchedules.Dock = System.Windows.Forms.DockStyle.Fill;
            this.clbSchedules.Location = new System.Drawing.Point(3, 16);
            this.clbSchedules.Name = "clbSchedules";
            this.clbSchedules.Size = new System.Drawing.Size(139, 163);
            this.clbSchedules.TabIndex = 10;
            this.clbSchedules.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.clbSchedules_ItemCheck);
            this.clbSchedules.SelectedIndexChanged += new System.EventHandler(this.clbSchedules_SelectedIndexChanged);
            // 
            // nudYear
            // 
            this.nudYear.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.nudYear.Location = new System.Drawing.Point(51, 40);
            this.nudYear.Name = "nudYear";
            this.nudYear.Size = new System.Drawing.Size(85, 20);
            this.nudYear.TabIndex = 3;
            // 
            // gbSchedules
            // 
            this.gbSchedules.Controls.Add(this.clbSchedules);
            this.gbSchedules.Controls.Add(this.pnlBelowSchedules);
            this.gbSchedules.Dock = System.Windows.Forms.DockStyle.Left;
            this.gbSchedules.Location = new System.Drawing.Point(0, 0);
            this.gbSchedules.Name = "gbSchedules";
            this.gbSchedules.Size = new System.Drawing.Size(145, 273);
            this.gbSchedules.TabIndex = 11;
            this.gbSchedules.TabStop = false;
            this.gbSchedules.Text = "Schedules";
            // 
            // pnlBelowSchedules
            // 
            this.pnlBelowSchedules.Controls.Add(this.btnSaveDefault);
            this.pnlBelowSchedules.Controls.Add(this.nudYear);
            this.pnlBelowSchedules.Controls.Add(this.lblYear);
            this.pnlBelowSchedules.Controls.Add(this.lblMonth);
            this.pnlBelowSchedules.Controls.Add(this.cbxMonth);
            this.pnlBelowSchedules.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBelowSchedules.Location = new System.Drawing.Point(3, 179);
            this.pnlBelowSchedules.Name = "pnlBelowSchedules";
            this.pnlBelowSchedules.Size = new System.Drawing.Size(139, 91);
            this.pnlBelowSchedules.TabIndex = 12;
            // 
            // gbView
            // 
            this.gbView.Controls.Add(this.lvView);
            this.gbView.Controls.Add(this.pnlAddEditRemove);
            this.gbView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbView.Location = new System.Drawing.Point(0, 0);
            this.gbView.Name = "gbView";
            this.gbView.Size = new System.Drawing.Size(250, 221);
            this.gbView.TabIndex = 12;
            this.gbView.TabStop = false;
            this.gbView.Text = "View";
            // 
            // lvView
            // 
            this.lvView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.clhName,
            this.clhDescription});
            this.lvView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvView.FullRowSelect = true;
            this.lvView.Location = new System.Drawing.Point(3, 16);
            this.lvView.MultiSelect = false;
            this.lvView.Name = "lvView";
            this.lvView.Size = new System.Drawing.Size(244, 163);
            this.lvView.TabIndex = 0;
            this.lvView.UseCompatibleStateImageBehavior = false;
            this.lvView.View = System.Windows.Forms.View.Details;
            // 
            // clhName
            // 
            this.clhName.Text = "Name";
            this.clhName.Width = 100;
            // 
            // clhDescription
            // 
            this.clhDescription.Text = "Description";
            this.clhDescription.Width = 120;
            // 
            // pnlAddEditRemove
            // 
            this.pnlAddEditRemove.Controls.Add(this.btnRemove);
            this.pnlAddEditRemove.Controls.Add(this.btnAdd);
            this.pnlAddEditRemove.Controls.Add(this.btnEdit);
            this.pnlAddEditRemove.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlAddEditRemove.Location = new System.Drawing.Point(3, 179);
            this.pnlAddEditRemove.Name = "pnlAddEditRemove";
            this.pnlAddEditRemove.Size = new System.Drawing.Size(244, 39);
            this.pnlAddEditRemove.TabIndex = 13;
            // 
            // btnRemove
            // 
            this.btnRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRemove.Location = new System.Drawing.Point(167, 11);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(75, 23);
            this.btnRemove.TabIndex = 1;
            this.btnRemove.Text = "&Remove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(3, 11);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(75, 23);
            this.btnAdd.TabIndex = 1;
            this.btnAdd.Text = "&Add";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnEdit
            // 
            this.btnEdit.Location = new System.Drawing.Point(84, 11);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(75, 23);
            this.btnEdit.TabIndex = 1;
            this.btnEdit.Text = "&Edit";
            this.btnEdit.UseVisualStyleBackColor = true;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // pnlPrintClose
            // 
            this.pnlPrintClose.Controls.Add(this.btnClose);
            this.pnlPrintClose.Controls.Add(this.btnPrint);
            this.pnlPrintClose.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlPrintClose.Location = new System.Drawing.Point(0, 221);
            this.pnlPrintClose.Name = "pnlPrintClose";
            this.pnlPrintClose.Size = new System.Drawing.Size(250, 52);
            this.pnlPrintClose.TabIndex = 13;
            // 
            // pnlRight
            // 
            this.pnlRight.Controls.Add(this.gbView);
            this.pnlRight.Controls.Add(this.pnlPrintClose);
            this.pnlRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlRight.Location = new System.Drawing.Point(145, 0);
            this.pnlRight.MinimumSize = new System.Drawing.Size(250, 266);
            this.pnlRight.Name = "pnlRight";
            this.pnlRight.Size = new System.Drawing.Size(250, 273);
            this.pnlRight.TabIndex = 14;
            // 
            // FormBacklogReport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(393, 273);
            this.Controls.Add(this.pnlRight);
            this.Controls.Add(this.gbSchedules);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(401, 300);
            this.Name = "FormBacklogReport";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Backlog Report";
            ((System.ComponentModel.ISupportInitialize)(this.nudYear)).EndInit();
            this.gbSchedules.ResumeLayout(false);
            this.pnlBelowSchedules.ResumeLayout(false);
            this.gbView.ResumeLayout(false);
            this.pnlAddEditRemove.ResumeLayout(false);
            this.pnlPrintClose.ResumeLayout(false);
            this.pnlRight.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion


        #region INITIALIZATION
        /// <summary>
        /// Adds the twelve BackLogMonth members in declaration order, so item index equals the
        /// member value, and selects the current month.
        /// </summary>
        private void InitializeCbxMonth()
        {
            foreach (BackLogMonth month in Enum.GetValues(typeof(BackLogMonth)))
            {
                cbxMonth.Items.Add(month);
                // DateTime.Month runs from 1 to 12 and the enum from 0 to 11; for example a
                // current Month of 3 matches March, whose value is 2.
                if ((int)month == DateTime.Today.Month - 1)
                {
                    cbxMonth.SelectedItem = month;
                }
            }
        }


        /// <summary>
        /// Limits the year picker to 2000 through next year and starts it at the current year; the
        /// minimum comes first so the value assignment lands inside the range.
        /// </summary>
        private void InitializeCbxYear()
        {
            // Both Minimum and Maximum are set before Value, because NumericUpDown rejects a value
            // outside its current range.
            nudYear.Minimum = 2000;
            nudYear.Maximum = DateTime.Today.Year + 1;
            nudYear.Value = DateTime.Today.Year;
        }
        #endregion

        #region POPULATE LIST VIEW
        /// <summary>
        /// Fills the checked list from GetBacklogViewFields, checking each schedule whose
        /// IsReported flag is set, then widens the schedule panel when a name is longer than 15
        /// characters.
        /// </summary>
        private void PopulateListView()
        {
            try
            {
            // A null result, which comes back when the procedure returns no rows, leaves the list
            // empty and the size unchanged.
            List<BacklogSchedule> backlogViews = GetBacklogViewFields();
            {
                if (backlogViews != null)
                {
                    int prevDivLength = 0;
                    for (int i = 0; i < backlogViews.Count; i++)
                    {
                        BacklogSchedule divQry = backlogViews[i];
                        // The item is the BacklogSchedule itself, so later handlers cast
                        // CheckedItems and SelectedItem back to BacklogSchedule.
                        clbSchedules.Items.Add(divQry, divQry.IsReported);
                        // Tracks the longest schedule name in characters across all items.
                        if (prevDivLength < divQry.Name.Length)
                        {
                            prevDivLength = divQry.Name.Length;
                        }
                    }
                    if (prevDivLength > 15)
                    {
                        // For example, a longest name of 20 characters gives a target of 160; with
                        // the group box at 145 the form grows by 15, the minimum size is fixed at
                        // the new size, and the group box becomes 160 wide.
                        this.Width += Convert.ToInt32(Math.Abs(prevDivLength * 8 - gbSchedules.Width));
                        this.MinimumSize = Size;
                        gbSchedules.Width = prevDivLength * 8;
                    }
                }
            }
            }catch(Exception err)
            {
                // Any failure while loading is shown in the error dialog, and the form still opens
                // with whatever the list already holds.
                ZALDETIA.Errorhandler.ErrorHandler EH = new ZALDETIA.Errorhandler.ErrorHandler(err);
                EH.ShowDialog();
                EH.Dispose();	
            }
        }
        #endregion
        #region GET BACKLOG VIEW FIELDS
        /// <summary>
        /// Calls GetBacklogViewFields and groups its rows into one BacklogSchedule per master
        /// schedule, each with the views on its rows. Returns null when there are no rows.
        /// </summary>
        private List<BacklogSchedule> GetBacklogViewFields()
        {
            // Locks the form instance, so this method and GetBacklogData never run at the same
            // time on one form.
            lock (this)
            {
                //Get Backlogview for each Schedule of the user
                List<BacklogSchedule> schedules = null;
                SqlConnection oConnection = null;
                SqlCommand oCommand = null;
                // A fresh DataSet on every call keeps tables from an earlier call from piling up.
                m_dsData = new DataSet();
                try
                {
                    oConnection = GetFENMEROConn();
                    oCommand = new SqlCommand("GetBacklogViewFields", oConnection);
                    oCommand.CommandType = CommandType.StoredProcedure;

                    // Timeout comes from the configuration, or 600 seconds when there is none.
                    SetCommandTimeout(ref oCommand);

                    SqlDataAdapter da = new SqlDataAdapter(oCommand);
                    // The adapter opens nothing itself here, because GetFENMEROConn already
                    // returns an open connection, and the finally block closes that connection.
                    da.Fill(m_dsData);
                    // The first result table is renamed so the code below can look it up by name.
                    m_dsData.Tables[0].TableName = "BacklogView";
                }
                catch (Exception err)
                {
                    ZALDETIA.Errorhandler.ErrorHandler ErrDlg = new ZALDETIA.Errorhandler.ErrorHandler(err);
                    ErrDlg.ShowDialog();
                    ErrDlg.Dispose();
                }
                finally
                {
                    if (oConnection != null)
                    {
                        oConnection.Close();
                        oConnection.Dispose();
                    }
                }
                try
                {
                    // With no rows, schedules stays null and is returned as null, which
                    // PopulateListView treats as nothing to show.
                    if (m_dsData.Tables["BacklogView"].Rows.Count > 0)
                    {
                        BacklogSchedule sched = null;
                        DataRow viewRow = null;
                        schedules = new List<BacklogSchedule>();
                        // MSID is the group now being built and compareMSID is the current row's
                        // ID; a row whose MasterScheduleID is null keeps the previous row's ID and
                        // so joins the same group.
                        int MSID = 0;
                        int compareMSID = 0;
                        for (int j = 0; j < m_dsData.Tables["BacklogView"].Rows.Count; j++)
                        {
                            viewRow = m_dsData.Tables["BacklogView"].Rows[j];
                            if (!viewRow.IsNull("MasterScheduleID"))
                            {
                                compareMSID = Convert.ToInt32(viewRow["MasterScheduleID"]);
                            }

                            // Grouping works only if the rows come back sorted by master schedule.
                            // For example, rows (5,view 10), (5,view 11), (7,no view) give
                            // schedule 5 with two views and schedule 7 with none.
                            if (compareMSID != MSID)
                            {
                                // A change away from 0 means a finished group exists, so it is
                                // stored before the next one starts; on the first row there is
                                // nothing to store yet.
                                if (MSID != 0)
                                {
                                    schedules.Add(sched);
                                }
                                // The name and default-check flag are read only from the first row
                                // of each group; later rows add only views.
                                sched = new BacklogSchedule();
                                sched.MSID = compareMSID;
                                MSID = compareMSID;

                                if (!viewRow.IsNull("MSName"))
                                {
                                    sched.Name = Convert.ToString(viewRow["MSName"]);
                                } 
                                if (!viewRow.IsNull("ShowOnBacklogReport"))
                                {
                                    sched.IsReported = (bool)viewRow["ShowOnBacklogReport"];
                                }
                            }


                            // A row with a null ViewID is a schedule with no attached view; it
                            // creates the schedule but adds nothing to its view list.
                            if (!viewRow.IsNull("ViewID"))
                            {
                                BacklogView backlogView = new BacklogView();
                                backlogView.ViewID = Convert.ToInt32(viewRow["ViewID"]);
                                if (!viewRow.IsNull("ViewName"))
                                {
                                    backlogView.ViewName = Convert.ToString(viewRow["ViewName"]);
                                }
                                if (!viewRow.IsNull("ViewDesc"))
                                {
                                    backlogView.ViewDesc = Convert.ToString(viewRow["ViewDesc"]);
                                }
                                sched.BacklogViews.Add(backlogView);
                            }
                        }
                        // The last group is never followed by an ID change inside the loop, so it
                        // is stored here.
                        if (m_dsData.Tables["BacklogView"].Rows.Count != 0)
                        {
                            schedules.Add(sched);
                        }
                    }
                    return schedules;
                }
                catch (Exception err)
                {
                    ZALDETIA.Errorhandler.ErrorHandler ErrDlg = new ZALDETIA.Errorhandler.ErrorHandler(err);
                    ErrDlg.ShowDialog();
                    ErrDlg.Dispose();
                }
                // Reached only when the grouping step throws; at that point schedules may be null
                // or hold the groups finished so far.
                return schedules;
            }
        }
        #endregion
        #region GET BACKLOG DATA
        private List<BacklogData> GetBacklogData(DateTime selectedDate)
        {
            lock (this)
            {
                SqlConnection oConnection = null;
                List<BacklogData> backLog = new List<BacklogData>();
                StringBuilder DivNameStrBldr = new StringBuilder();
                //check which schedule is checked then query corresponding view fields of each schedule
                try
                {
                    // Requires at least one checked schedule; the else branch warns and returns
                    // null, and PrintBacklogReport treats null as nothing to print.
                    if (clbSchedules.CheckedItems.Count != 0)
                    {
                        foreach (BacklogSchedule divisionChecked in clbSchedules.CheckedItems)
                        {

                            if (divisionChecked.BacklogViews.Count != 0)
                            {
                                // GetFilterValues returns one five-item list per view, in this
                                // order: client and shipping joins, value conditions, assembly,
                                // part and work-order-group joins, where conditions, and the
                                // readable filter text.
                                foreach (List<string> filters in GetFilterValues(divisionChecked.BacklogViews))
                                {
                                    // Each view adds one "name,f0,f1,f2,f3,f4;" entry, so a
                                    // schedule with two views appears twice with different
                                    // filters.
                                    DivNameStrBldr.Append((divisionChecked.Name + "," + filters[0] + "," + filters[1] + "," + filters[2]) + "," + filters[3] + "," + filters[4] + ";");
                                }
                            }
                            else
                            {
                                // A schedule without views is sent as its name followed by empty
                                // comma-separated positions.
                                DivNameStrBldr.Append((divisionChecked.Name + ",,,," + ";"));
                            }
                        }
                        // Drops the final ";" so the list ends on the last entry; for example
                        // "A,...;B,,,,;" becomes "A,...;B,,,,".
                        DivNameStrBldr.Remove(DivNameStrBldr.ToString().LastIndexOf(";"), 1);
                        oConnection = GetFENMEROConn();
                        SqlCommand oCommand = new SqlCommand("GetBacklogData", oConnection);
                        // Sets the timeout straight from m_oSchConfig instead of using
                        // SetCommandTimeout, so this call has no 600-second fallback.
                        oCommand.CommandTimeout = m_oSchConfig.CommandTimeOut;
                        oCommand.CommandType = CommandType.StoredProcedure;
                        AddParams(ref oCommand, "@Schedules", SqlDbType.VarChar, DivNameStrBldr.ToString());
                        // The date has no time of day; PrintBacklogReport passes either today or
                        // the last day of the chosen month.
                        AddParams(ref oCommand, "@SelectedDate", SqlDbType.DateTime, selectedDate);
                        SqlDataReader reader = oCommand.ExecuteReader();
                        while (reader.Read())
                        {
                            BacklogData backLogData = new BacklogData();
                            // Columns that come back null keep the BacklogData defaults: an empty
                            // name or date and status Current.
                            if (reader["ScheduleName"] != DBNull.Value)
                            {
                                backLogData.ScheduleName = Convert.ToString(reader["ScheduleName"]);
                            }
                            if (reader["InfoStatus"] != DBNull.Value)
                            {
                                // The integer is cast to the enum; for example 3 becomes
                                // YearToDate, and GenerateBacklogXml then opens the Days element.
                                backLogData.InfoStatus = (BacklogEnum.InfoStatus)Convert.ToInt32(reader["InfoStatus"]);
                            }
                            if (reader["Date"] != DBNull.Value)
                            {
                                backLogData.Date = Convert.ToString(reader["Date"]);
                            }
                            // Quantities default to 0 when the column is null, so the XML always
                            // holds a number.
                            if (reader["SoldQty"] != DBNull.Value)
                            {
                                backLogData.SoldQty = Convert.ToInt32(reader["SoldQty"]);
                            }
                            else
                            {
                                backLogData.SoldQty = 0;
                            }
                            if (reader["CompletedQty"] != DBNull.Value)
                            {
                                backLogData.CompletedQty = Convert.ToInt32(reader["CompletedQty"]);
                            }
                            else
                            {
                                backLogData.CompletedQty = 0;
                            }
                            if (reader["ScheduledQty"] != DBNull.Value)
                            {
                                backLogData.ScheduledQty = Convert.ToInt32(reader["ScheduledQty"]);
                            }
                            else
                            {
                                backLogData.ScheduledQty = 0;
                            }
                            backLog.Add(backLogData);
                        }//end of while
                        // Only the reader is closed here; the connection is closed in the finally
                        // block below.
                        reader.Close();
                    }
                    else
                    {
                        ZALDETIABox.Show("At least one schedule needs to be checked.", "Warning", MessageBoxButtons.OK);
                        return null;
                    }
                }
                catch (Exception err)
                {
                    ZALDETIA.Errorhandler.ErrorHandler ErrDlg = new ZALDETIA.Errorhandler.ErrorHandler(err);
                    ErrDlg.ShowDialog();
                    ErrDlg.Dispose();
                }
                finally
                {
                    if (oConnection != null)
                        oConnection.Close();
                }
                // Reached after success or after a handled exception, so an error partway through
                // returns a partial or empty list, not null.
                return backLog;
            }
        }
        #endregion
        #region SAVE / DELETE VIEW PREFERENCE
        /// <summary>
        /// Runs SaveBacklogViewPreference to attach a view to a master schedule for the current
        /// user; errors are shown and not rethrown, so the caller updates its in-memory list even
        /// when the save failed.
        /// </summary>
        private void SaveViewPreference(int MSID, int ViewID)
        {
            SqlConnection oConnection = null;
            SqlCommand oCommand = null;
            try
            {
                oConnection = GetFENMEROConn();
                oCommand = new SqlCommand("SaveBacklogViewPreference", oConnection);

                oCommand.CommandType = CommandType.StoredProcedure;
                // The user ID is sent as a uniqueidentifier; MSID and ViewID are sent as int.
                AddParams(ref oCommand, "@UserID", SqlDbType.UniqueIdentifier, m_oUser.UserID);
                AddParams(ref oCommand, "@MasterScheduleID", SqlDbType.Int, MSID);
                AddParams(ref oCommand, "@ViewID", SqlDbType.Int, ViewID);
                SetCommandTimeout(ref oCommand);
                oCommand.ExecuteNonQuery();
            }
            catch (Exception err)
            {
                ZALDETIA.Errorhandler.ErrorHandler ErrDlg = new ZALDETIA.Errorhandler.ErrorHandler(err);
                ErrDlg.ShowDialog();
                ErrDlg.Dispose();
            }
            finally
            {
                if (oConnection != null)
                {
                    oConnection.Close();
                    oConnection.Dispose();
                }
            }

        }

        /// <summary>
        /// Runs DeleteBacklogViewPreference to detach a view from the schedule currently selected
        /// in the checked list, so it must only be called while a schedule is selected.
        /// </summary>
        private void DeleteViewPreference(int ViewID)
        {
            SqlConnection oConnection = null;
            SqlCommand oCommand = null;

            try
            {
                oConnection = GetFENMEROConn();
                oCommand = new SqlCommand("DeleteBacklogViewPreference", oConnection);

                oCommand.CommandType = CommandType.StoredProcedure;
                AddParams(ref oCommand, "@ViewID", SqlDbType.Int, ViewID);
                // Reads the schedule from the UI selection, not from a parameter; btnRemove_Click
                // calls this while the selection still points at the schedule that owns the view.
                AddParams(ref oCommand, "@MasterScheduleID", SqlDbType.Int, ((BacklogSchedule)clbSchedules.SelectedItem).MSID);
                SetCommandTimeout(ref oCommand);
                oCommand.ExecuteNonQuery();
            }
            catch (Exception err)
            {
                ZALDETIA.Errorhandler.ErrorHandler ErrDlg = new ZALDETIA.Errorhandler.ErrorHandler(err);
                ErrDlg.ShowDialog();
                ErrDlg.Dispose();
            }
            finally
            {
                if (oConnection != null)
                {
                    oConnection.Close();
                    oConnection.Dispose();

                }
            }
        }
        #endregion
        #region HELP FUNCTION
        /// <summary>
        /// Returns one filter list per row that GetViewDefinitionXml sends back for the given view
        /// IDs, built by loading each definition into a view object and passing it to
        /// GenerateFilteredWhereClause.
        /// </summary>
        private List<List<string>> GetFilterValues(List<BacklogView> backlogViews)
        {
            SqlCommand oCommand;
            SqlDataReader reader;
            StringBuilder FromClause = new StringBuilder();
            IView CurrentView = new BaseView();
            List<string> filterValues = new List<string>();
            List<List<string>> backLogFilters = new List<List<string>>();
            // The connection opens before the try, so a failed open goes straight to the caller;
            // in GetBacklogData the caller's catch shows it.
            SqlConnection oConnection = GetFENMEROConn();
            try
            {
                // Builds a comma-separated ID list; for example views 10, 11 and 14 become
                // "10,11,14" once the trailing comma is removed.
                foreach (BacklogView backlogView in backlogViews)
                {
                    FromClause.Append(backlogView.ViewID + ",");
                }
                FromClause.Remove(FromClause.ToString().LastIndexOf(","), 1);
                oCommand = new SqlCommand("GetViewDefinitionXml", oConnection);
                oCommand.CommandTimeout = m_oSchConfig.CommandTimeOut;
                oCommand.CommandType = CommandType.StoredProcedure;
                // All IDs go in one call, and the result lists come back in the procedure's row
                // order, not necessarily the order of backlogViews.
                AddParams(ref oCommand, "@ViewIDs", SqlDbType.VarChar, FromClause.ToString());
                reader = oCommand.ExecuteReader();

                while (reader.Read())
                {
                    // filterValues keeps its last value, so a row with no definition adds the
                    // previous row's list again, or the initial empty list if no row has been
                    // parsed yet.
                    if (reader["DefinitionXml"] != DBNull.Value)
                    {
                        // A single BaseView is reused; SetDefinition reloads it for each row, and
                        // the name is overwritten only when the row has one.
                        CurrentView.SetDefinition(Convert.ToString(reader["DefinitionXml"]));
                        IView oView;
                        oView = CurrentView;
                        if (reader["Name"] != DBNull.Value)
                            oView.Name = Convert.ToString(reader["Name"]);
                        // Each row gets a new list from GenerateFilteredWhereClause, so lists
                        // already added to backLogFilters are not changed by later rows.
                        filterValues = GenerateFilteredWhereClause(oView);
                    }
                    backLogFilters.Add(filterValues);
                }
                reader.Close();
            }
            catch (Exception err)
            {
                ZALDETIA.Errorhandler.ErrorHandler ErrDlg = new ZALDETIA.Errorhandler.ErrorHandler(err);
                ErrDlg.ShowDialog();
                ErrDlg.Dispose();
            }
            finally
            {
                // Closed in finally so the connection is released even when reading fails; the
                // reader is closed only on the success path.
                oConnection.Close();
            }

            return backLogFilters;
        }


        /// <summary>
        /// Turns a view's filtered fields into SQL fragments plus readable filter text. Only fields
        /// with at least one filter count; each field's DBTable picks the table alias and the
        /// fragment that GenerateFilterClause writes into. The result always has five strings in
        /// the order GetBacklogData packs them.
        /// </summary>
        private List<string> GenerateFilteredWhereClause(IView View)
        {
            #region VARIABLES
            StringBuilder FromString = new StringBuilder();
            StringBuilder WhereString = new StringBuilder();
            ViewField Field = null;

            string sDBColumnName = string.Empty;
            string sBackendName = string.Empty;
            string sWhereClause = string.Empty;
            string sValueClause = string.Empty;

            StringBuilder SB_AssemblyInstructionJoinString = new StringBuilder();
            StringBuilder SB_PartInstructionsJoinString = new StringBuilder();


            string sBackendNameInQuotes = string.Empty;
            string sAssemblyJoin = string.Empty;
            string sAssemblyJoin2 = string.Empty;
            string sPartJoin = string.Empty;
            string sPartJoin2 = string.Empty;
            int iAssemInstructAliasNumber = 1;
            int iPartInstructAliasNumber = 1;


            StringBuilder SB_FilterInfo = new StringBuilder();

            bool bViewHasAssemblyDBTableField = false;
            bool bViewHasAssemblyInstructFields = false;
            bool bViewHasBatchField = false;
            bool bViewHasClientField = false;
            bool bViewHasPartInstructFields = false;
            bool bViewHasPartSequenceField = false;
            bool bViewHasShipmentField = false;
            bool bViewHasInternalShipmentField = false;
            bool bViewHasWOGroupDBTableField = false;
            bool bViewHasShippingMethodField = false;
            bool bViewHasShippingZoneField = false;
            bool bViewHasMultiSelectAssemblyField = false;

            bool sViewHasField = false;
            List<string> FromWhereClauses = new List<string>();
            #endregion


            // Readable text begins with the quoted view name; each filtered field adds a condition
            // and " AND ", and the last " AND " is removed at the end.
            SB_FilterInfo.Append(" '" + View.Name + "' - Filter: ");



            #region BUILD SQL TO RETRIEVE VIEW DATA
            for (int i = 0; i < View.Fields.Count; i++)
            {
                Field = View.Fields[i];
                sDBColumnName = Field.DBColumnName;
                sBackendName = Field.BackendName;
                // Single quotes in the backend name are doubled so it can sit inside the SQL
                // string literals below; a null name is treated as empty.
                sBackendNameInQuotes = (sBackendName ?? string.Empty).Replace("'", "''");

                switch (Field.DBTable)
                {

                    // Each case qualifies the column with the alias of its table, and where a join
                    // is needed it sets a flag so that join is added when the FROM text is built.
                    case ViewFieldDBTable.Assemblies:
                        if (Field.Filters.Count > 0)
                        {
                            bViewHasAssemblyDBTableField = true;
                            // The clause text found in sWhereClause after the call is copied into
                            // the filter description, and the same pattern follows for the other
                            // fragments.
                            m_oDataAccess.GenerateFilterClause(Field, ("Assm." + sDBColumnName), ref sWhereClause);
                            SB_FilterInfo.Append(sWhereClause + " AND ");
                            sViewHasField = true;
                        }
                        break;

                    // Instruction filters match rows of a name/value table. The first filter
                    // becomes a WHERE condition on alias AInstr1, and each later one adds a
                    // self-join AInstr2, AInstr3 and so on, tied to AInstr1 by AssemblyID and
                    // carrying its own name and value condition.
                    case ViewFieldDBTable.AssemblyInstructions1:
                        if (Field.Filters.Count > 0)
                        {
                            // False for the first instruction filter, so that one takes the else
                            // branch and writes into sAssemblyJoin2 on AInstr1.
                            if (bViewHasAssemblyInstructFields)
                            {
                                // The alias number was raised after the previous filter; for
                                // example the second instruction filter uses AInstr2.
                                sAssemblyJoin += " INNER JOIN dbo.AssemblyInstructions AInstr" + iAssemInstructAliasNumber + " WITH(NOLOCK) ON (AInstr" + iAssemInstructAliasNumber + ".AssemblyID = AInstr1.AssemblyID AND";
                                sAssemblyJoin += " AInstr" + iAssemInstructAliasNumber + ".Name = '" + sBackendNameInQuotes + "' ";
                                m_oDataAccess.GenerateFilterClause(Field, ("AInstr" + iAssemInstructAliasNumber + ".InstructionValue"), ref sAssemblyJoin);
                                sAssemblyJoin += ")";
                                SB_FilterInfo.Append("(" + sBackendName + Field.Filters[0].ToString() + ") AND ");
                            }
                            else
                            {
                                sAssemblyJoin2 += " AInstr1.Name = '" + sBackendNameInQuotes + "' ";
                                m_oDataAccess.GenerateFilterClause(Field, "AInstr1.InstructionValue", ref sAssemblyJoin2);
                                SB_FilterInfo.Append("(" + sBackendName + Field.Filters[0].ToString() + ") AND ");
                            }
                            bViewHasAssemblyInstructFields = true;
                            // Raised after every filter, including the first, so the first
                            // self-join gets alias 2 while AInstr1 stays the base row.
                            iAssemInstructAliasNumber++;
                            sViewHasField = true;
                        }
                        break;

                    case ViewFieldDBTable.AssemblySequences:
                        if (Field.Filters.Count > 0)
                        {
                            m_oDataAccess.GenerateFilterClause(Field, ("ASeq." + sDBColumnName), ref sWhereClause);
                            SB_FilterInfo.Append(sWhereClause + " AND ");
                            sViewHasField = true;
                        }
                        break;

                    case ViewFieldDBTable.AssemblyTransferMoveStatus:
                        if (Field.Filters.Count > 0)
                        {
                            m_oDataAccess.GenerateFilterClause(Field, ("ATMS." + sDBColumnName), ref sWhereClause);
                            SB_FilterInfo.Append(sWhereClause + " AND ");
                            sViewHasField = true;
                        }
                        break;

                    case ViewFieldDBTable.Batch:
                        if (Field.Filters.Count > 0)
                        {
                            bViewHasBatchField = true;
                            m_oDataAccess.GenerateFilterClause(Field, ("Batch." + sDBColumnName), ref sWhereClause);
                            SB_FilterInfo.Append(sWhereClause + " AND ");
                            sViewHasField = true;
                        }
                        break;

                    case ViewFieldDBTable.Client:
                        if (Field.Filters.Count > 0)
                        {
                            bViewHasClientField = true;
                            // Client, line item, line item master, quote and shipping-name filters
                            // go into sValueClause; the other tables go into sWhereClause. The two
                            // are returned as separate items.
                            m_oDataAccess.GenerateFilterClause(Field, ("C." + sDBColumnName), ref sValueClause);
                            SB_FilterInfo.Append(sValueClause + " AND ");
                            sViewHasField = true;
                        }
                        break;

                    case ViewFieldDBTable.LineItem:
                        if (Field.Filters.Count > 0)
                        {
                            m_oDataAccess.GenerateFilterClause(Field, ("LI." + sDBColumnName), ref sValueClause);
                            SB_FilterInfo.Append(sValueClause + " AND ");
                            sViewHasField = true;
                        }
                        break;

                    case ViewFieldDBTable.LineItemMasters:
                        if (Field.Filters.Count > 0)
                        {
                            {
                                m_oDataAccess.GenerateFilterClause(Field, "LIM." + sDBColumnName, ref sValueClause);
                                SB_FilterInfo.Append(sValueClause + " AND ");
                                sViewHasField = true;
                            }
                        }
                        break;

                    // Filters on the Parts table through alias P, joined further down to the
                    // assembly sequence as the parent assembly.
                    case ViewFieldDBTable.MultiSelectInstructionAssembly:
                        if (Field.Filters.Count > 0)
                        {
                            bViewHasMultiSelectAssemblyField = true;
                            m_oDataAccess.GenerateFilterClause(Field, ("P." + sDBColumnName), ref sWhereClause);
                            SB_FilterInfo.Append(sWhereClause + " AND ");
                            sViewHasField = true;
                        }
                        break;

                    // Uses the same base-alias and self-join pattern as assembly instructions,
                    // with aliases PInstr1, PInstr2 and so on, tied together by PartID.
                    case ViewFieldDBTable.MultiselectInstruction1:
                        if (Field.Filters.Count > 0)
                        {
                            if (bViewHasPartInstructFields)
                            {
                                sPartJoin += " INNER JOIN dbo.PartInstructions PInstr" + iPartInstructAliasNumber + " WITH(NOLOCK) ON (PInstr" + iPartInstructAliasNumber + ".PartID = PInstr1.PartID AND";
                                sPartJoin += " PInstr" + iPartInstructAliasNumber + ".Name = '" + sBackendNameInQuotes + "' ";
                                m_oDataAccess.GenerateFilterClause(Field, ("PInstr" + iPartInstructAliasNumber + ".InstructionValue"), ref sPartJoin);
                                sPartJoin += ")";
                                SB_FilterInfo.Append("(" + sBackendName + Field.Filters[0].ToString() + ") AND ");
                            }
                            else
                            {
                                sPartJoin2 += " PInstr1.Name = '" + sBackendNameInQuotes + "' ";
                                m_oDataAccess.GenerateFilterClause(Field, "PInstr1.InstructionValue", ref sPartJoin2);
                                SB_FilterInfo.Append("(" + sBackendName + Field.Filters[0].ToString() + ") AND ");
                            }
                            bViewHasPartInstructFields = true;
                            sViewHasField = true;
                            iPartInstructAliasNumber++;
                        }
                        break;

                    case ViewFieldDBTable.MultiSelectSequence:
                        if (Field.Filters.Count > 0)
                        {
                            bViewHasPartSequenceField = true;
                            m_oDataAccess.GenerateFilterClause(Field, ("PSeq." + sDBColumnName), ref sWhereClause);
                            SB_FilterInfo.Append(sWhereClause + " AND ");
                            sViewHasField = true;
                        }
                        break;

                    case ViewFieldDBTable.QuoteHeader:
                        // ContactName and QuoteHeaderComp quote columns are skipped entirely and
                        // add nothing to the SQL or the filter text.
                        if (Field.Filters.Count > 0 && sDBColumnName != "ContactName" && sDBColumnName != "QuoteHeaderComp")
                        {
                            {
                                m_oDataAccess.GenerateFilterClause(Field, ("Q." + sDBColumnName), ref sValueClause);
                                SB_FilterInfo.Append(sValueClause + " AND ");
                                sViewHasField = true;
                            }
                        }
                        break;

                    case ViewFieldDBTable.Shipment:
                        if (Field.Filters.Count > 0)
                        {
                            bViewHasShipmentField = true;
                            // The driver-name field is filtered by its backend name with no table
                            // alias, unlike the other shipment columns, which use Shp.
                            if (Field.BackendName == "ShipmentDriverName")
                            {
                                m_oDataAccess.GenerateFilterClause(Field, Field.BackendName, ref sWhereClause);
                            }
                            else
                                m_oDataAccess.GenerateFilterClause(Field, ("Shp." + sDBColumnName), ref sWhereClause);
                            SB_FilterInfo.Append(sWhereClause + " AND ");
                            sViewHasField = true;
                        }
                        break;
                    case ViewFieldDBTable.InternalShipment:
                        if (Field.Filters.Count > 0)
                        {
                            bViewHasInternalShipmentField = true;
                            if (Field.BackendName == "InternalShipmentDriverName")
                            {
                                m_oDataAccess.GenerateFilterClause(Field, Field.BackendName, ref sWhereClause);
                            }
                            else
                                m_oDataAccess.GenerateFilterClause(Field, ("IntShp." + sDBColumnName), ref sWhereClause);
                            SB_FilterInfo.Append(sWhereClause + " AND ");
                            sViewHasField = true;
                        }
                        break;    
                    case ViewFieldDBTable.WorkOrderGroups:
                        if (Field.Filters.Count > 0)
                        {
                            bViewHasWOGroupDBTableField = true;
                            m_oDataAccess.GenerateFilterClause(Field, ("WOG." + sDBColumnName), ref sWhereClause);
                            SB_FilterInfo.Append(sWhereClause + " AND ");
                            sViewHasField = true;
                        }
                        break;

                    // Two work order fields are filtered by the name in a lookup table instead of
                    // a work order column, and each sets a flag that adds the matching lookup
                    // join.
                    case ViewFieldDBTable.WorkOrders:
                        if (Field.Filters.Count > 0)
                        {
                            if (Field.BackendName == "WOShippingMethod")
                            {
                                if (Field.Filters.Count > 0)
                                    bViewHasShippingMethodField = true;
                                m_oDataAccess.GenerateFilterClause(Field, ("ShippingMethod.Name"), ref sValueClause);
                                SB_FilterInfo.Append(sValueClause + " AND ");
                            }
                            else if (Field.BackendName == "WOShippingZone")
                            {
                                if (Field.Filters.Count > 0)
                                    bViewHasShippingZoneField = true;
                                m_oDataAccess.GenerateFilterClause(Field, ("ShippingZone.Name"), ref sValueClause);
                                SB_FilterInfo.Append(sValueClause + " AND ");
                            }
                            else
                            {
                                // Every other work order field filters the WO alias directly in
                                // sWhereClause.
                                m_oDataAccess.GenerateFilterClause(Field, ("WO." + sDBColumnName), ref sWhereClause);
                                SB_FilterInfo.Append(sWhereClause + " AND ");
                            }
                            sViewHasField = true;
                        }
                        break;
                }



            } //end of for loop

            #endregion


            #region BUILD FROM CLAUSE
            // The join text that follows refers to aliases ASeq, MS, Q, LI and WO, which none of
            // these joins introduce, so the query that receives the text has to define them.
            if (bViewHasAssemblyDBTableField)
            {
                WhereString.Append(" INNER JOIN dbo.Assemblies Assm WITH(NOLOCK) ON Assm.AssemblyID = ASeq.AssemblyID");
            }
            // Wraps the instruction joins in a subquery that returns matching AssemblyIDs, so the
            // outer query joins once on AssemblyID however many instruction filters there are.
            if (bViewHasAssemblyInstructFields)
            {
                SB_AssemblyInstructionJoinString.Append(" SELECT AInstr1.AssemblyID");
                SB_AssemblyInstructionJoinString.Append(" FROM dbo.AssemblyInstructions AInstr1 WITH(NOLOCK)");
                if (sAssemblyJoin != string.Empty)
                {
                    SB_AssemblyInstructionJoinString.Append(sAssemblyJoin);
                }
                // sAssemblyJoin2 always holds the first instruction condition here, because the
                // flag is only set by a filter that went through the AInstr1 branch.
                SB_AssemblyInstructionJoinString.Append(" WHERE" + sAssemblyJoin2);

                // With two filters, for example, the text reads SELECT AInstr1.AssemblyID FROM
                // AssemblyInstructions AInstr1 INNER JOIN ... AInstr2 ON (...) WHERE <first
                // condition>, aliased as AInstr.
                WhereString.Append(" INNER JOIN (" + SB_AssemblyInstructionJoinString.ToString() + ") AInstr ON AInstr.AssemblyID = ASeq.AssemblyID");
            }
            if (bViewHasBatchField)
            {
                WhereString.Append(" INNER JOIN dbo.Batches Batch WITH(NOLOCK) ON Batch.MasterScheduleID = MS.MasterScheduleID");
            }
            // The client join and the work order and shipping lookup joins go into FromString,
            // which is returned first; the remaining joins go into WhereString, returned third.
            if (bViewHasClientField)
            {
                FromString.Append(" INNER JOIN dbo.Clients C WITH(NOLOCK) ON C.ClientID = Q.ClientID");
            }
            // The work order join is added once when either lookup is filtered, and then only the
            // lookup tables that are needed.
            if (bViewHasShippingMethodField || bViewHasShippingZoneField)
            {
                FromString.Append(" INNER JOIN dbo.WorkOrders WO WITH(NOLOCK) ON WO.LineItemID = LI.LineItemID ");
                if (bViewHasShippingMethodField)
                {
                    FromString.Append(" INNER JOIN dbo.ShippingMethods ShippingMethod WITH(NOLOCK) ON ShippingMethod.ShippingMethodID = WO.ShippingMethodID");
                }
                if (bViewHasShippingZoneField)
                {
                    FromString.Append(" INNER JOIN dbo.ShippingZone ShippingZone WITH(NOLOCK) ON ShippingZone.ShippingZoneID = WO.ShippingZoneID");
                }
            }
            if (bViewHasMultiSelectAssemblyField)
            {
                WhereString.Append(" INNER JOIN dbo.Parts P ON P.ParentAssmID = ASeq.AssemblyID");
            }
            // Part instruction filters need PSeq as well, so the part sequence join is added for
            // either flag, before the instruction subquery that refers to PSeq.PartID.
            if (bViewHasPartSequenceField || bViewHasPartInstructFields)
            {
                WhereString.Append(" INNER JOIN dbo.PartSequences PSeq WITH(NOLOCK) ON PSeq.AssemblySequenceID = ASeq.AssemblySequenceID");
                if (bViewHasPartInstructFields)
                {
                    SB_PartInstructionsJoinString.Append(" SELECT PInstr1.PartID");
                    SB_PartInstructionsJoinString.Append(" FROM dbo.PartInstructions PInstr1 WITH(NOLOCK)");
                    if (sPartJoin != string.Empty)
                    {
                        SB_PartInstructionsJoinString.Append(sPartJoin);
                    }
                    // Builds the part subquery the same way as the assembly one, with the first
                    // part condition as its WHERE.
                    SB_PartInstructionsJoinString.Append(" WHERE" + sPartJoin2);

                    WhereString.Append(" INNER JOIN (" + SB_PartInstructionsJoinString.ToString() + ") PInstr ON PInstr.PartID = PSeq.PartID");

                }
            }
            // Shipment and internal shipment joins both reach Shipments through the work order
            // group, so the group join is added whenever any of the three is filtered.
            if (bViewHasWOGroupDBTableField
                || bViewHasShipmentField || bViewHasInternalShipmentField)
            {
                WhereString.Append(" INNER JOIN dbo.WorkOrderGroups WOG WITH(NOLOCK) ON WOG.WorkOrderGroupID = WO.WorkOrderGroupID");
                if (bViewHasShipmentField)
                {
                    WhereString.Append(" INNER JOIN dbo.Shipments Shp WITH(NOLOCK) ON Shp.ShipmentID = WOG.ShipmentID AND Shp.InternalShipmentStatus IS NULL");
                }
                if (bViewHasInternalShipmentField)
                {
                    WhereString.Append(" INNER JOIN dbo.Shipments IntShp WITH(NOLOCK) ON IntShp.ShipmentID = WOG.ShipmentID AND IntShp.InternalShipmentStatus IS NOT NULL");
                }
            }
            #endregion
            // Item order matters: GetBacklogData writes items 0 to 4 into fixed comma-separated
            // positions.
            FromWhereClauses.Add(FromString.ToString());
            FromWhereClauses.Add(sValueClause);
            FromWhereClauses.Add(WhereString.ToString());
            FromWhereClauses.Add(sWhereClause);
            //Used to print filter information onto the report
            if (sViewHasField)
            {
                // Removes the last 5-character " AND "; for example " 'Open' - Filter: a AND b AND
                // " becomes " 'Open' - Filter: a AND b".
                SB_FilterInfo.Remove(SB_FilterInfo.ToString().LastIndexOf(" AND "), 5);
            }
            else
            {
                // With no filtered field the text ends in " None", and the four SQL strings are
                // all empty.
                SB_FilterInfo.Append(" None");
            }
            FromWhereClauses.Add(SB_FilterInfo.ToString());
            return FromWhereClauses;
        }
        #endregion
        #region PRINT BACKLOGREPORT
        /// <summary>
        /// Works out the report cut-off: today when the chosen month and year are the current ones,
        /// otherwise the last day of the chosen month.
        /// </summary>
        private DateTime GetDate(int monthIndex, int year)
        {
            // monthIndex is zero-based, so it is compared with Month minus one; for example index
            // 4 matches a current month of 5.
            if (DateTime.Today.Month == monthIndex + 1 && DateTime.Today.Year == year)
            {
                return DateTime.Today;
            }
            // Builds M/d/yyyy text and parses it with the invariant culture; for example index 3
            // in a non-current year gives April 30, because DaysInMonth returns 30.
            return Convert.ToDateTime(Convert.ToString(monthIndex + 1)
                    + "/" + Convert.ToString(DateTime.DaysInMonth(year, monthIndex + 1))
                    + "/" + year, CultureInfo.InvariantCulture);
        }


        /// <summary>
        /// Runs the whole print flow: works out the cut-off date, fetches rows, writes the
        /// temporary XML, collects the Backlog report definitions, shows the report chooser, then
        /// deletes the XML. The wait cursor is always reset in finally.
        /// </summary>
        private void PrintBacklogReport()
        {
            this.Cursor = Cursors.WaitCursor;
            try
            {
                string xmlDefPath = string.Empty;
                // In a terminal session with the shared-folder option on, the file goes to the
                // terminal server database directory; otherwise it goes next to the running
                // assembly.
                if (m_oSchConfig.SharedAppFolderForTerminalServices && TerminalServer.IsTerminalSession())
                {
                    xmlDefPath = m_oAppObject.AppConfig.TerminalServerDatabaseDirectory + "\\BacklogReport.xml";
                }
                else
                {
                    string fullPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
                    // Cuts the path after its last backslash to get the assembly's folder and adds
                    // the fixed file name.
                    xmlDefPath = fullPath.Substring(0, fullPath.LastIndexOf("\\")) + "\\BacklogReport.xml";
                }
                List<BacklogData> backLogData = new List<BacklogData>();
                // cbxMonth's index lines up with BackLogMonth values, so it is passed as the
                // zero-based month.
                DateTime selectedDate = GetDate(cbxMonth.SelectedIndex, Convert.ToInt32(nudYear.Value));

                // Passing the date through M/d/yyyy text and the invariant culture keeps only its
                // date part.
                backLogData = GetBacklogData(Convert.ToDateTime(Convert.ToString(selectedDate.Month)
                                + "/" + Convert.ToString(selectedDate.Day) + "/"
                                + Convert.ToString(selectedDate.Year), CultureInfo.InvariantCulture));
                // Null means nothing was checked, and an empty list means no rows or a handled
                // error; in both cases no file is written and nothing is printed.
                if (backLogData != null && backLogData.Count != 0)
                {
                    GenerateBacklogXml(selectedDate, backLogData, xmlDefPath);

                    ArrayList reportAl;
                    ArrayList ReportsToPrint = new ArrayList();
                    bool DefaultReportFound = false;
                    bool pPrintsOnly = false;

                    //Get the new default active reports user has
                    reportAl = m_oDataAccess.GetAllScheduleDefaultActiveReports(m_oUser, SchedulerActiveReportTypes.Backlog);
                    // Default reports come first in ReportsToPrint, and the flag records whether
                    // one was found.
                    ReportsToPrint = ViewReporting.GetReportAndSubReports(reportAl, out DefaultReportFound, SchedulerActiveReportTypes.Backlog);


                    ////Get the reports user selected
                    reportAl = m_oDataAccess.GetAllScheduleActiveReports(true, m_oUser, SchedulerActiveReportTypes.Backlog);
                    // The user's selected reports are added after the defaults; pPrintsOnly is set
                    // by this second lookup.
                    ReportsToPrint.AddRange(ViewReporting.GetReportAndSubReports(reportAl, out pPrintsOnly, SchedulerActiveReportTypes.Backlog));

                    // The chooser opens only when at least one lookup reported a match; otherwise
                    // an error message points the user to the report setup.
                    if (DefaultReportFound || pPrintsOnly)
                    {
                        this.Cursor = Cursors.WaitCursor;
                        // The report logic reads the XML at DataSourcePath, and the chooser's
                        // print and view events are wired to the methods that use existing data
                        // instead of building it.
                        ReportingLogic RptLogic = new ReportingLogic(m_oDataAccess, null, m_oSchConfig, ReportsToPrint, null);
                        RptLogic.DataSourcePath = xmlDefPath;

                        ReportChooser RptChooser = new ReportChooser(ReportsToPrint);
                        RptChooser.PrintReports += new ReportChooser.OnPrintReportsHandler(RptLogic.PrintReportsWithoutCreatingData);
                        RptChooser.ViewReport += new ReportChooser.OnViewReportHandler(RptLogic.ViewReportWithoutCreatingData);
                        // The cursor goes back to normal before the modal chooser so the user is
                        // not left with a wait cursor while picking.
                        this.Cursor = Cursors.Default;
                        RptChooser.ShowDialog(this);
                        RptChooser.Close();
                        RptChooser.Dispose();
                    }
                    else
                    {
                        ZALDETIABox.Show("Could not find a Backlog report; check Setup->Reports to make sure that you have one defined.", "Error");
                    }

                    // The XML is deleted only after the chooser has closed, because its print and
                    // view handlers read the file.
                    if (File.Exists(xmlDefPath))
                    {
                        File.Delete(xmlDefPath);
                    }
                }

            }
            catch (Exception err)
            {
                ZALDETIA.Errorhandler.ErrorHandler ErrDlg = new ZALDETIA.Errorhandler.ErrorHandler(err);
                ErrDlg.ShowDialog();
                ErrDlg.Dispose();
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }

        }


        /// <summary>
        /// Writes the backlog rows as XML, expecting for each schedule the order Previous,
        /// MonthToDate, YearToDate and then the day rows. Previous opens a Schedule, YearToDate
        /// opens its Days, day rows fill it, and the next Previous or the end of data closes both.
        /// </summary>
        private void GenerateBacklogXml(DateTime selectedDate, List<BacklogData> backlogData, string Path)
        {
            // displayPrevious is true only before the first YearToDate row; after that, a Previous
            // row means an earlier schedule is still open and must be closed.
            bool displayPrevious = true;
            // displayCurrentMonthDays records whether the open schedule has written a real day
            // row; displayAnyDays marks that no day row has been written since Days opened.
            bool displayCurrentMonthDays = false;
            bool displayAnyDays = false;
            try
            {
                XmlTextWriter writer = new XmlTextWriter(Path, null);
                writer.Formatting = Formatting.Indented;

                writer.WriteStartElement("BacklogReport");
                writer.WriteStartElement("LastDateIncluded");
                writer.WriteString(selectedDate.ToShortDateString());
                writer.WriteEndElement();
                writer.WriteStartElement("Schedules");

                // Rows are written in the order GetBacklogData returns them; nothing here sorts or
                // groups them.
                foreach (BacklogData data in backlogData)
                {
                    if (data.InfoStatus.Equals(BacklogEnum.InfoStatus.Previous))
                    {
                        // Closes the previous schedule before a new one starts.
                        if (!displayPrevious)
                        {
                            // A schedule with no day rows gets a zeroed day "01", so every Days
                            // element has at least one Day.
                            if (!displayCurrentMonthDays)
                            {
                                writer.WriteStartElement("Day");
                                writer.WriteStartElement("Date");
                                writer.WriteString("01");
                                writer.WriteEndElement();
                                writer.WriteStartElement("SoldQty");
                                writer.WriteString("0");
                                writer.WriteEndElement();
                                writer.WriteStartElement("CompletedQty");
                                writer.WriteString("0");
                                writer.WriteEndElement();
                                writer.WriteStartElement("ScheduledQty");
                                writer.WriteString("0");
                                writer.WriteEndElement();
                                writer.WriteEndElement();
                            }
                            writer.WriteEndElement(); //end of Days
                            writer.WriteEndElement(); //end of Schedule
                        }


                        // Opens a Schedule element that stays open until the next Previous row or
                        // the end of the method.
                        writer.WriteStartElement("Schedule");

                        writer.WriteStartElement("ScheduleName");
                        writer.WriteString(data.ScheduleName);
                        writer.WriteEndElement();

                        writer.WriteStartElement("PriorSoldQty");
                        writer.WriteString(Convert.ToString(data.SoldQty));
                        writer.WriteEndElement();

                        writer.WriteStartElement("PriorCompletedQty");
                        writer.WriteString(Convert.ToString(data.CompletedQty));
                        writer.WriteEndElement();
                        // Reset for the new schedule, so its own day rows decide whether a
                        // placeholder is needed when it closes.
                        displayCurrentMonthDays = false;
                    }

                    else if (data.InfoStatus.Equals(BacklogEnum.InfoStatus.MonthToDate))
                    {
                        // The month-to-date and year-to-date totals are written as children of the
                        // open Schedule, next to the prior totals.
                        writer.WriteStartElement("MonthToDateSoldQty");
                        writer.WriteString(Convert.ToString(data.SoldQty));
                        writer.WriteEndElement();

                        writer.WriteStartElement("MonthToDateCompletedQty");
                        writer.WriteString(Convert.ToString(data.CompletedQty));
                        writer.WriteEndElement();
                    }

                    else if (data.InfoStatus.Equals(BacklogEnum.InfoStatus.YearToDate))
                    {
                        writer.WriteStartElement("YearToDateSoldQty");
                        writer.WriteString(Convert.ToString(data.SoldQty));
                        writer.WriteEndElement();

                        writer.WriteStartElement("YearToDateCompletedQty");
                        writer.WriteString(Convert.ToString(data.CompletedQty));
                        writer.WriteEndElement();
                        // Days is opened here and closed either when a Previous row starts the
                        // next schedule or after the loop.
                        writer.WriteStartElement("Days");
                        // From here on, a Previous row means a new schedule, so the open one is
                        // closed first.
                        displayPrevious = false;
                        displayAnyDays = true;
                    }
                    else
                    {
                        // Only the first day row after Days opens is checked for a missing first
                        // day.
                        if (displayAnyDays)
                        {
                            // When the first day row is not "01", a zeroed day "01" is written
                            // first; for example days "03" and "04" come out as 01, 03, 04.
                            if (data.Date.ToString() != "01")
                            {
                                writer.WriteStartElement("Day");
                                writer.WriteStartElement("Date");
                                writer.WriteString("01");
                                writer.WriteEndElement();
                                writer.WriteStartElement("SoldQty");
                                writer.WriteString("0");
                                writer.WriteEndElement();
                                writer.WriteStartElement("CompletedQty");
                                writer.WriteString("0");
                                writer.WriteEndElement();
                                writer.WriteStartElement("ScheduledQty");
                                writer.WriteString("0");
                                writer.WriteEndElement();
                                writer.WriteEndElement();
                            }
                            displayAnyDays = false;
                        }

                        // Covers rows with status Current or any unknown status: each one becomes
                        // a Day with its date and three quantities.
                        writer.WriteStartElement("Day");
                        writer.WriteStartElement("Date");
                        writer.WriteString(data.Date);
                        writer.WriteEndElement();

                        writer.WriteStartElement("SoldQty");
                        writer.WriteString(Convert.ToString(data.SoldQty));
                        writer.WriteEndElement();

                        writer.WriteStartElement("CompletedQty");
                        writer.WriteString(Convert.ToString(data.CompletedQty));
                        writer.WriteEndElement();
                        writer.WriteStartElement("ScheduledQty");
                        writer.WriteString(Convert.ToString(data.ScheduledQty));
                        writer.WriteEndElement();

                        writer.WriteEndElement();
                        // Marks that the open schedule has a real day, so no placeholder is
                        // written when it closes.
                        displayCurrentMonthDays = true;
                    }
                }

                // The last schedule is closed here the same way, with a placeholder day when it
                // had no day rows.
                if (!displayCurrentMonthDays)
                {
                    writer.WriteStartElement("Day");
                    writer.WriteStartElement("Date");
                    writer.WriteString("01");
                    writer.WriteEndElement();
                    writer.WriteStartElement("SoldQty");
                    writer.WriteString("0");
                    writer.WriteEndElement();
                    writer.WriteStartElement("CompletedQty");
                    writer.WriteString("0");
                    writer.WriteEndElement();
                    writer.WriteStartElement("ScheduledQty");
                    writer.WriteString("0");
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
                // These four closes match, in order, the Days, Schedule, Schedules and
                // BacklogReport elements opened earlier.
                writer.WriteEndElement(); //end of Days
                writer.WriteEndElement(); //end of Schedule
                writer.WriteEndElement(); //end of Schedules
                writer.WriteEndElement();

                writer.Flush();
                writer.Close();
                writer = null;
            }
            catch (Exception err)
            {
                ZALDETIA.Errorhandler.ErrorHandler ErrDlg = new ZALDETIA.Errorhandler.ErrorHandler(err);
                ErrDlg.ShowDialog();
                ErrDlg.Dispose();
            }
        }
        #endregion

        #region DATABASE FUNCTIONS
        /// <summary>
        /// Returns an already-open connection, and the caller is responsible for closing it; a
        /// failed open throws to the caller.
        /// </summary>
        protected SqlConnection GetFENMEROConn()
        {
            SqlConnection conn = new SqlConnection();

            conn.ConnectionString = m_oDataAccess.SchedulerConfiguration.FENMEROConnectionString;
            conn.Open();

            return conn;
        }


        /// <summary>
        /// Adds a typed parameter and then sets its value by looking it up by name, so each name
        /// may be added only once per command.
        /// </summary>
        private void AddParams(ref SqlCommand Command, string PropertyName, SqlDbType Type, object Value)
        {
            Command.Parameters.Add(PropertyName, Type);
            Command.Parameters[PropertyName].Value = Value;
        }


        /// <summary>
        /// Uses the configured timeout when the configuration exists, otherwise 600 seconds.
        /// </summary>
        private void SetCommandTimeout(ref SqlCommand oCommand)
        {
            if (m_oDataAccess.SchedulerConfiguration != null)
            {
                oCommand.CommandTimeout = m_oDataAccess.SchedulerConfiguration.CommandTimeOut;
            }
            else
            {
                oCommand.CommandTimeout = 600;
            }
        }
        #endregion



        /// <summary>
        /// Saves the set of checked schedules as the default selection and disables Save again,
        /// whether or not the save worked.
        /// </summary>
        private void btnSaveDefault_Click(object sender, System.EventArgs e)
        {
            SqlConnection conn = null;
            SqlCommand cmd = null;

            StringBuilder Divisions = new StringBuilder();

            // Builds a comma-separated ID list; for example checked schedules 5 and 7 give "5,7",
            // and with nothing checked the list is an empty string.
            if (clbSchedules.CheckedItems.Count > 0)
            {
                foreach (BacklogSchedule div in clbSchedules.CheckedItems)
                {
                    Divisions.Append(div.MSID + ",");
                }
                Divisions.Remove(Divisions.ToString().LastIndexOf(","), 1);
            }
            try
            {
                conn = GetFENMEROConn();

                cmd = new SqlCommand("SaveSelectedSchedulesForBacklog", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                AddParams(ref cmd, "@MSIDList", SqlDbType.VarChar, Divisions.ToString());
                SetCommandTimeout(ref cmd);
                cmd.ExecuteNonQuery();
            }
            catch (Exception err)
            {
                ZALDETIA.Errorhandler.ErrorHandler ErrDlg = new ZALDETIA.Errorhandler.ErrorHandler(err);
                ErrDlg.ShowDialog();
                ErrDlg.Dispose();
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
            btnSaveDefault.Enabled = false;
        }

        /// <summary>
        /// Fires before the check state actually changes; here it only enables Save, and does so
        /// only after the constructor has finished loading.
        /// </summary>
        private void clbSchedules_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
        {
            if (!m_isFirst)
                btnSaveDefault.Enabled = true;
        }

        /// <summary>
        /// PrintBacklogReport already catches its own errors, and this handler catches anything
        /// that still gets out.
        /// </summary>
        private void btnPrint_Click(object sender, System.EventArgs e)
        {
            try
            {
                PrintBacklogReport();

            }
            catch (Exception err)
            {
                ZALDETIA.Errorhandler.ErrorHandler ErrDlg = new ZALDETIA.Errorhandler.ErrorHandler(err);
                ErrDlg.ShowDialog();
                ErrDlg.Dispose();
            }
        }
        /// <summary>
        /// Close is also the form's CancelButton, so Esc goes through this handler too.
        /// </summary>
        private void btnClose_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Adds a view, picked in the view manager, to the selected schedule. It checks that
        /// schedule, rejects a view ID already attached, saves the preference, then appends the
        /// view to the in-memory list and the list view in the same order.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                // A schedule has to be selected, because the new view is attached to SelectedItem,
                // and the list view shows that schedule's views.
                if (clbSchedules.SelectedItem != null)
                {
                    FormManageViews ManageViews = new FormManageViews(m_oDataAccess, m_oAppObject, ViewTypes.RealTime, true);
                    if (ManageViews.ShowDialog() == DialogResult.OK)
                    {
                        if (ManageViews.SelectedViewObject != null)
                        {
                            // Checking the schedule raises ItemCheck, which enables Save.
                            clbSchedules.SetItemChecked(clbSchedules.SelectedIndex, true);
                            // Duplicates are detected by view ID among the schedule's current
                            // views.
                            if (!IsViewExist(ManageViews.SelectedViewObject.ID, ((BacklogSchedule)clbSchedules.SelectedItem).BacklogViews))
                            {
                                //Add View to backend
                                SaveViewPreference(((BacklogSchedule)clbSchedules.SelectedItem).MSID, ManageViews.SelectedViewObject.ID);
                                // The in-memory view is appended after the database save and at
                                // the same position as the new list view row, which keeps the two
                                // lists index-aligned.
                                BacklogView backlogView = new BacklogView();
                                backlogView.ViewID = Convert.ToInt32(ManageViews.SelectedViewObject.ID);
                                backlogView.ViewName = ManageViews.SelectedViewObject.Name;
                                backlogView.ViewDesc = ManageViews.SelectedViewObject.Description;
                                ((BacklogSchedule)clbSchedules.SelectedItem).BacklogViews.Add(backlogView);
                                //add View to gui
                                lvView.Items.Add(new ListViewItem(new string[] { ManageViews.SelectedViewObject.Name, ManageViews.SelectedViewObject.Description }));
                                // The row's Tag holds the view ID, which btnEdit_Click and
                                // btnRemove_Click read back.
                                lvView.Items[lvView.Items.Count - 1].Tag = ManageViews.SelectedViewObject.ID;
                            }
                            else
                            {
                                ZALDETIABox.Show("This View has already been added.", "Warning", MessageBoxButtons.OK);
                            }
                        }
                    }
                    ManageViews.Close();
                    ManageViews.Dispose();
                    ManageViews = null;
                }
                else
                {
                    ZALDETIABox.Show("Please select a schedule where the View is going to be added.", "Warning", MessageBoxButtons.OK);
                }
            }
            catch (Exception err)
            {
                ZALDETIA.Errorhandler.ErrorHandler ErrDlg = new ZALDETIA.Errorhandler.ErrorHandler(err);
                ErrDlg.ShowDialog();
                ErrDlg.Dispose();
            }
        }

        /// <summary>
        /// Opens the setup dialog for the single selected view, loaded fresh by the ID in the row's
        /// Tag.
        /// </summary>
        private void btnEdit_Click(object sender, EventArgs e)
        {
            try
            {
                if (lvView.SelectedItems.Count == 1)
                {
                    // Uses the Tag set in btnAdd_Click or clbSchedules_SelectedIndexChanged as the
                    // view ID.
                    IView oView = m_oDataAccess.GetViewByID(Convert.ToInt32((lvView.SelectedItems[0].Tag)));

                    FormSetupView dlg = new FormSetupView(oView, m_oDataAccess, m_oAppObject.User, false, ViewTypes.RealTime);
                    dlg.Text = "Edit View - " + oView.Name;
                    dlg.StartPosition = FormStartPosition.WindowsDefaultLocation;
                    dlg.ShowDialog(this);
                    dlg.Close();
                    dlg.Dispose();
                }
                else
                {
                    ZALDETIABox.Show("Please select a View to edit.", "Warning", MessageBoxButtons.OK);
                }
            }
            catch (Exception err)
            {
                ZALDETIA.Errorhandler.ErrorHandler ErrDlg = new ZALDETIA.Errorhandler.ErrorHandler(err);
                ErrDlg.ShowDialog();
                ErrDlg.Dispose();
            }

        }

        /// <summary>
        /// Detaches the selected view from the selected schedule in the database, in the in-memory
        /// list and in the list view, in that order.
        /// </summary>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            try
            {
                if (lvView.SelectedItems.Count == 1)
                {

                    // Checking the schedule also enables Save through ItemCheck.
                    clbSchedules.SetItemChecked(clbSchedules.SelectedIndex, true);
                    // Has to run before the list view row is removed: it reads the Tag from that
                    // row and the schedule from the checked list's selection.
                    DeleteViewPreference(Convert.ToInt32((lvView.SelectedItems[0].Tag)));
                    ((BacklogSchedule)clbSchedules.SelectedItem).BacklogViews.RemoveAt(lvView.SelectedIndices[0]);
                    // The in-memory view was removed at the same index just before, which is
                    // correct only while both lists are aligned.
                    lvView.SelectedItems[0].Remove();
                }
                else
                {
                    ZALDETIABox.Show("Please select a View to remove.", "Warning", MessageBoxButtons.OK);
                }
            }
            catch (Exception err)
            {
                ZALDETIA.Errorhandler.ErrorHandler ErrDlg = new ZALDETIA.Errorhandler.ErrorHandler(err);
                ErrDlg.ShowDialog();
                ErrDlg.Dispose();
            }

        }

        /// <summary>
        /// Linear search by view ID; an empty list returns false.
        /// </summary>
        bool IsViewExist(int AddedViewID, List<BacklogView> backlogViews)
        {
            foreach (BacklogView view in backlogViews)
            {
                if (view.ViewID == AddedViewID)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Rebuilds the view list for the newly selected schedule, in the order of its
        /// BacklogViews, so list view index i matches BacklogViews[i].
        /// </summary>
        private void clbSchedules_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                {
                    // Cleared first so views from the previous schedule do not remain.
                    lvView.Items.Clear();
                    BacklogSchedule bSchedule = new BacklogSchedule();
                    bSchedule = (BacklogSchedule)clbSchedules.SelectedItem;
                    int i = 0;
                    foreach (BacklogView view in bSchedule.BacklogViews)
                    {
                        lvView.Items.Add(new ListViewItem(new string[] { view.ViewName, view.ViewDesc }));
                        // Tagging by position works because the list was cleared above, so the row
                        // just added is at index i.
                        lvView.Items[i].Tag = view.ViewID;
                        i++;
                    }
                }
            }
            catch (Exception err)
            {
                ZALDETIA.Errorhandler.ErrorHandler ErrDlg = new ZALDETIA.Errorhandler.ErrorHandler(err);
                ErrDlg.ShowDialog();
                ErrDlg.Dispose();
            }
        }


    }
}
