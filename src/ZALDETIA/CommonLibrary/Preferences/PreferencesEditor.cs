/*
 * One control holds two pages docked in the same space, and ShowPage decides which one is visible.
 * The quote page is read and written through typed properties, whose setters clamp into each box's
 * range. The configurator page is built by LoadConfiguratorPreferences and read back through
 * ConfiguratorPreferences. Call Load first: before it runs, the getter returns an empty list. Load
 * keeps the given preferences that match no shown question, so the getter can return them
 * unchanged beside the answers from the page.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.CommonLibrary.Preferences
{
    /// <summary>
    /// The preference pages of the new-quote workflow, shared by the contact's preferences
    /// (FormContactPreferences) and the quote's (QuotePrefs). The quote page edits the markups,
    /// taxes, freight, labor, disclaimer and markup type; the configurator page gives an answer to
    /// each preference question of the catalogue's preference groups (none = no preference).
    /// </summary>
    public class PreferencesEditor : UserControl
    {
        /// <summary>
        /// This is the first item of every answer box. A row still showing it adds no preference
        /// when the answers are read back.
        /// </summary>
        private const string NO_ANSWER = "";

        /// <summary>One configurator question on the page, with the group and header it is under.</summary>
        private class QuestionRow
        {
            public PreferenceGroup Group;
            public clsPrefHeader Header;
            public clsPrefQuestion Question;
            public ComboBox Answers;
        }

        /// <summary>
        /// There is one entry per question row, in table order. LoadConfiguratorPreferences
        /// rebuilds the list and ConfiguratorPreferences reads it.
        /// </summary>
        private readonly List<QuestionRow> m_lRows = new List<QuestionRow>();
        /// <summary>
        /// This holds the given preferences that matched no shown question. It starts as a copy of
        /// Current, and each matched one is removed from it.
        /// </summary>
        private clsPreferencesList m_oOtherPreferences = new clsPreferencesList();

        private System.ComponentModel.IContainer components = null;
        private Panel pnlQuote;
        private GroupBox grpMarkup;
        private Label lblMarkupAmt;
        private NumericUpDown numMarkupAmt;
        private Label lblMarkupPct;
        private NumericUpDown numMarkupPct;
        private Label lblMarkupType;
        private ComboBox cboMarkupType;
        private GroupBox grpTaxes;
        private Label lblTax1;
        private NumericUpDown numTax1;
        private Label lblTax2;
        private NumericUpDown numTax2;
        private GroupBox grpFreight;
        private Label lblFreightAmt;
        private NumericUpDown numFreightAmt;
        private Label lblFreightPct;
        private NumericUpDown numFreightPct;
        private CheckBox chkFreightTaxable;
        private GroupBox grpLabor;
        private Label lblLaborAmt;
        private NumericUpDown numLaborAmt;
        private Label lblLaborPct;
        private NumericUpDown numLaborPct;
        private CheckBox chkLaborTaxable;
        private Label lblDisclaimer;
        private TextBox txtDisclaimer;
        private TableLayoutPanel tblQuestions;
        private Label lblNoQuestions;

        public PreferencesEditor()
        {
            InitializeComponent();
            // The items are the enum's names, which is why MarkupType parses the selected text
            // back into the enum. Index 0 selects the first name.
            cboMarkupType.Items.AddRange(Enum.GetNames(typeof(MarkupTypes)));
            cboMarkupType.SelectedIndex = 0;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Shows the quote page (QuotePage) or the configurator page. The taxes show when
        /// ShowTaxes, the markup amount and percent when ShowPricing.
        /// </summary>
        public void ShowPage(bool QuotePage, bool ShowTaxes, bool ShowPricing)
        {
            // Both panels are docked Fill, so only one of them is shown at a time.
            pnlQuote.Visible = QuotePage;
            tblQuestions.Visible = !QuotePage;
            grpTaxes.Visible = ShowTaxes;
            lblMarkupAmt.Visible = numMarkupAmt.Visible = lblMarkupPct.Visible = numMarkupPct.Visible = ShowPricing;
        }

        #region Quote page
        /// <summary>
        /// The boxes hold decimals. Getters cast them to float or double, and setters go through
        /// SetValue.
        /// </summary>
        public float MarkupAmt { get { return (float)numMarkupAmt.Value; } set { SetValue(numMarkupAmt, value); } }
        public float MarkupPct { get { return (float)numMarkupPct.Value; } set { SetValue(numMarkupPct, value); } }
        public double Tax1 { get { return (double)numTax1.Value; } set { SetValue(numTax1, value); } }
        public double Tax2 { get { return (double)numTax2.Value; } set { SetValue(numTax2, value); } }
        public float FreightAmt { get { return (float)numFreightAmt.Value; } set { SetValue(numFreightAmt, value); } }
        public float FreightPct { get { return (float)numFreightPct.Value; } set { SetValue(numFreightPct, value); } }
        public bool FreightTaxable { get { return chkFreightTaxable.Checked; } set { chkFreightTaxable.Checked = value; } }
        public float LaborAmt { get { return (float)numLaborAmt.Value; } set { SetValue(numLaborAmt, value); } }
        public float LaborPct { get { return (float)numLaborPct.Value; } set { SetValue(numLaborPct, value); } }
        public bool LaborTaxable { get { return chkLaborTaxable.Checked; } set { chkLaborTaxable.Checked = value; } }
        public string Disclaimer { get { return txtDisclaimer.Text; } set { txtDisclaimer.Text = value ?? string.Empty; } }

        public MarkupTypes MarkupType
        {
            get { return (MarkupTypes)Enum.Parse(typeof(MarkupTypes), (string)cboMarkupType.SelectedItem); }
            set { cboMarkupType.SelectedItem = value.ToString(); }
        }

        /// <summary>
        /// NumericUpDown.Value throws an ArgumentOutOfRangeException outside Minimum..Maximum, so
        /// the value is clamped first. For example, MarkupPct = -250 becomes -100 (its Minimum),
        /// and Tax1 = 120 becomes 100, the control's default Maximum.
        /// </summary>
        private static void SetValue(NumericUpDown Box, double Value)
        {
            Box.Value = Math.Min(Box.Maximum, Math.Max(Box.Minimum, (decimal)Value));
        }
        #endregion

        #region Configurator page
        /// <summary>
        /// Lists the visible questions of the groups (by group and header) with their answers; the
        /// answer chosen is the one of Current for the group and question, else the question's
        /// default answer.
        /// </summary>
        public void LoadConfiguratorPreferences(PreferenceGroupList Groups, clsPreferencesList Current)
        {
            // A null Current is treated as no preferences, and null Groups as no groups.
            Current = Current ?? new clsPreferencesList();
            // Rows, controls and RowCount are all reset, so a second call replaces the page
            // instead of appending below it.
            m_lRows.Clear();
            tblQuestions.SuspendLayout();
            tblQuestions.Controls.Clear();
            tblQuestions.RowStyles.Clear();
            tblQuestions.RowCount = 0;
            m_oOtherPreferences = new clsPreferencesList();
            m_oOtherPreferences.AddRange(Current);
            foreach (PreferenceGroup oGroup in Groups ?? new PreferenceGroupList())
            {
                AddHeading(oGroup.GroupName, true);
                foreach (clsPrefHeader oHeader in oGroup.Headers)
                {
                    AddHeading(oHeader.ToString(), false);
                    foreach (clsPrefQuestion oQuestion in oHeader.Questions)
                    {
                        // Hidden questions get no row. Their preferences stay in
                        // m_oOtherPreferences and come back unchanged.
                        if (!oQuestion.Visible)
                            continue;
                        // Find takes the first match only, so a duplicate preference for the same
                        // question stays in m_oOtherPreferences. With no match, Remove(null)
                        // removes nothing.
                        clsPreferences oCurrent = Current.Find(p => p.GroupNameMatches(oGroup.GroupName) && p.NameMatchesUntranslated(oQuestion.Name));
                        m_oOtherPreferences.Remove(oCurrent);
                        AddQuestion(oGroup, oHeader, oQuestion, oCurrent == null ? oQuestion.DefaultAnswer : oCurrent.AnswerName);
                    }
                }
            }
            // Headings of groups with no visible questions may already be in the table, and the
            // label then goes below them.
            if (m_lRows.Count == 0)
            {
                tblQuestions.Controls.Add(lblNoQuestions, 0, tblQuestions.RowCount++);
            }
            // ResumeLayout(true) lays out the rows added while layout was suspended.
            tblQuestions.ResumeLayout(true);
        }

        /// <summary>
        /// The preferences with the answers chosen on the configurator page (questions left without
        /// an answer have none), and those of questions not on the page as they were.
        /// </summary>
        public clsPreferencesList ConfiguratorPreferences
        {
            get
            {
                clsPreferencesList oList = new clsPreferencesList();
                // The preferences kept untouched come first, followed by the page's answers in row
                // order.
                oList.AddRange(m_oOtherPreferences);
                foreach (QuestionRow oRow in m_lRows)
                {
                    // The code reads Text, not SelectedItem, so a number typed into a Float
                    // question's box is read too.
                    string sAnswer = oRow.Answers.Text;
                    if (sAnswer == NO_ANSWER)
                        continue;
                    // An answer is matched by its display text or its name. Typed text with no
                    // matching answer is stored as both name and value: for example, "36.5" gives
                    // AnswerName "36.5" and AnswerValue "36.5".
                    clsPrefAnswer oAnswer = oRow.Question.Answers.Find(a => a.ToString() == sAnswer || a.Name == sAnswer);
                    oList.Add(new clsPreferences
                    {
                        GroupName = oRow.Group.GroupName,
                        BackendGroupName = oRow.Group.BackendName,
                        HeaderName = oRow.Header.Name,
                        BrandID = oRow.Group.BrandID,
                        Name = oRow.Question.Name,
                        AnswerName = oAnswer == null ? sAnswer : oAnswer.Name,
                        AnswerValue = oAnswer == null ? sAnswer : oAnswer.Value
                    });
                }
                return oList;
            }
        }

        /// <summary>
        /// A heading spans both columns. A group heading is bold with an 8-pixel top margin, and a
        /// header is italic and indented 12 pixels.
        /// </summary>
        private void AddHeading(string Text, bool Group)
        {
            Label lblHeading = new Label
            {
                Text = Text,
                AutoSize = true,
                Font = new Font(this.Font, Group ? FontStyle.Bold : FontStyle.Italic),
                Margin = new Padding(Group ? 3 : 12, Group ? 8 : 4, 3, 2)
            };
            tblQuestions.Controls.Add(lblHeading, 0, tblQuestions.RowCount);
            tblQuestions.SetColumnSpan(lblHeading, 2);
            tblQuestions.RowCount++;
        }

        /// <summary>A question's row: its name and its answers (typed in for a number question).</summary>
        private void AddQuestion(PreferenceGroup Group, clsPrefHeader Header, clsPrefQuestion Question, string Answer)
        {
            // Float questions get an editable box. Every other question gets a DropDownList, which
            // accepts only the listed items.
            ComboBox cboAnswers = new ComboBox
            {
                Name = "cbo" + Question.Name,
                DropDownStyle = Question.QuestionType == QuestionTypes.Float ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList,
                Width = 220
            };
            cboAnswers.Items.Add(NO_ANSWER);
            foreach (clsPrefAnswer oAnswer in Question.Answers)
            {
                // Hidden answers are not listed. A current answer that is hidden fails the
                // Contains check below, so the row shows no answer (or, for a Float question, the
                // typed text).
                if (oAnswer.Visible)
                    cboAnswers.Items.Add(oAnswer.ToString());
            }
            // Answer may be a stored AnswerName or the question's default answer, so both name and
            // display text are tried.
            clsPrefAnswer oSelected = string.IsNullOrEmpty(Answer) ? null : Question.Answers.Find(a => a.Name == Answer || a.ToString() == Answer);
            if (oSelected != null && cboAnswers.Items.Contains(oSelected.ToString()))
                cboAnswers.SelectedItem = oSelected.ToString();
            else if (Question.QuestionType == QuestionTypes.Float && !string.IsNullOrEmpty(Answer))
                cboAnswers.Text = Answer;
            else
                cboAnswers.SelectedIndex = 0;
            // The question's label goes in column 0 and its box in column 1 of the same row,
            // before RowCount moves on.
            Label lblQuestion = new Label { Text = Question.ToString(), AutoSize = true, Margin = new Padding(24, 6, 3, 3) };
            tblQuestions.Controls.Add(lblQuestion, 0, tblQuestions.RowCount);
            tblQuestions.Controls.Add(cboAnswers, 1, tblQuestions.RowCount);
            tblQuestions.RowCount++;
            // Rows are recorded in the same order as the table.
            m_lRows.Add(new QuestionRow { Group = Group, Header = Header, Question = Question, Answers = cboAnswers });
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// tblQuestions starts hidden, so the quote page shows until ShowPage is called. MarkupPct
        /// ranges from -100 to 1000. Boxes without a set Minimum or Maximum keep the control's
        /// default of 0 to 100.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlQuote = new System.Windows.Forms.Panel();
            this.grpMarkup = new System.Windows.Forms.GroupBox();
            this.lblMarkupAmt = new System.Windows.Forms.Label();
            this.numMarkupAmt = new System.Windows.Forms.NumericUpDown();
            this.lblMarkupPct = new System.Windows.Forms.Label();
            this.numMarkupPct = new System.Windows.Forms.NumericUpDown();
            this.lblMarkupType = new System.Windows.Forms.Label();
            this.cboMarkupType = new System.Windows.Forms.ComboBox();
            this.grpTaxes = new System.Windows.Forms.GroupBox();
            this.lblTax1 = new System.Windows.Forms.Label();
            this.numTax1 = new System.Windows.Forms.NumericUpDown();
            this.lblTax2 = new System.Windows.Forms.Label();
            this.numTax2 = new System.Windows.Forms.NumericUpDown();
            this.grpFreight = new System.Windows.Forms.GroupBox();
            this.lblFreightAmt = new System.Windows.Forms.Label();
            this.numFreightAmt = new System.Windows.Forms.NumericUpDown();
            this.lblFreightPct = new System.Windows.Forms.Label();
            this.numFreightPct = new System.Windows.Forms.NumericUpDown();
            this.chkFreightTaxable = new System.Windows.Forms.CheckBox();
            this.grpLabor = new System.Windows.Forms.GroupBox();
            this.lblLaborAmt = new System.Windows.Forms.Label();
            this.numLaborAmt = new System.Windows.Forms.NumericUpDown();
            this.lblLaborPct = new System.Windows.Forms.Label();
            this.numLaborPct = new System.Windows.Forms.NumericUpDown();
            this.chkLaborTaxable = new System.Windows.Forms.CheckBox();
            this.lblDisclaimer = new System.Windows.Forms.Label();
            this.txtDisclaimer = new System.Windows.Forms.TextBox();
            this.tblQuestions = new System.Windows.Forms.TableLayoutPanel();
            this.lblNoQuestions = new System.Windows.Forms.Label();
            this.pnlQuote.SuspendLayout();
            this.grpMarkup.SuspendLayout();
            this.grpTaxes.SuspendLayout();
            this.grpFreight.SuspendLayout();
            this.grpLabor.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlQuote
            // 
            this.pnlQuote.Controls.Add(this.grpMarkup);
            this.pnlQuote.Controls.Add(this.grpTaxes);
            this.pnlQuote.Controls.Add(this.grpFreight);
            this.pnlQuote.Controls.Add(this.grpLabor);
            this.pnlQuote.Controls.Add(this.lblDisclaimer);
            this.pnlQuote.Controls.Add(this.txtDisclaimer);
            this.pnlQuote.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlQuote.Name = "pnlQuote";
            // 
            // grpMarkup
            // 
            this.grpMarkup.Controls.Add(this.lblMarkupAmt);
            this.grpMarkup.Controls.Add(this.numMarkupAmt);
            this.grpMarkup.Controls.Add(this.lblMarkupPct);
            this.grpMarkup.Controls.Add(this.numMarkupPct);
            this.grpMarkup.Controls.Add(this.lblMarkupType);
            this.grpMarkup.Controls.Add(this.cboMarkupType);
            this.grpMarkup.Location = new System.Drawing.Point(8, 4);
            this.grpMarkup.Name = "grpMarkup";
            this.grpMarkup.Size = new System.Drawing.Size(208, 104);
            this.grpMarkup.Text = "Markup";
            // 
            // lblMarkupAmt
            // 
            this.lblMarkupAmt.AutoSize = true;
            this.lblMarkupAmt.Location = new System.Drawing.Point(8, 22);
            this.lblMarkupAmt.Name = "lblMarkupAmt";
            this.lblMarkupAmt.Text = "Amount:";
            // 
            // numMarkupAmt
            // 
            this.numMarkupAmt.DecimalPlaces = 2;
            this.numMarkupAmt.Location = new System.Drawing.Point(96, 20);
            this.numMarkupAmt.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
            this.numMarkupAmt.Name = "numMarkupAmt";
            this.numMarkupAmt.Size = new System.Drawing.Size(100, 20);
            // 
            // lblMarkupPct
            // 
            this.lblMarkupPct.AutoSize = true;
            this.lblMarkupPct.Location = new System.Drawing.Point(8, 48);
            this.lblMarkupPct.Name = "lblMarkupPct";
            this.lblMarkupPct.Text = "Percent:";
            // 
            // numMarkupPct
            // 
            this.numMarkupPct.DecimalPlaces = 2;
            this.numMarkupPct.Location = new System.Drawing.Point(96, 46);
            this.numMarkupPct.Minimum = new decimal(new int[] { 100, 0, 0, -2147483648 });
            this.numMarkupPct.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.numMarkupPct.Name = "numMarkupPct";
            this.numMarkupPct.Size = new System.Drawing.Size(100, 20);
            // 
            // lblMarkupType
            // 
            this.lblMarkupType.AutoSize = true;
            this.lblMarkupType.Location = new System.Drawing.Point(8, 74);
            this.lblMarkupType.Name = "lblMarkupType";
            this.lblMarkupType.Text = "Markup type:";
            // 
            // cboMarkupType
            // 
            this.cboMarkupType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboMarkupType.Location = new System.Drawing.Point(96, 72);
            this.cboMarkupType.Name = "cboMarkupType";
            this.cboMarkupType.Size = new System.Drawing.Size(100, 21);
            // 
            // grpTaxes
            // 
            this.grpTaxes.Controls.Add(this.lblTax1);
            this.grpTaxes.Controls.Add(this.numTax1);
            this.grpTaxes.Controls.Add(this.lblTax2);
            this.grpTaxes.Controls.Add(this.numTax2);
            this.grpTaxes.Location = new System.Drawing.Point(224, 4);
            this.grpTaxes.Name = "grpTaxes";
            this.grpTaxes.Size = new System.Drawing.Size(208, 104);
            this.grpTaxes.Text = "Taxes (%)";
            // 
            // lblTax1
            // 
            this.lblTax1.AutoSize = true;
            this.lblTax1.Location = new System.Drawing.Point(8, 22);
            this.lblTax1.Name = "lblTax1";
            this.lblTax1.Text = "Tax 1:";
            // 
            // numTax1
            // 
            this.numTax1.DecimalPlaces = 3;
            this.numTax1.Location = new System.Drawing.Point(96, 20);
            this.numTax1.Name = "numTax1";
            this.numTax1.Size = new System.Drawing.Size(100, 20);
            // 
            // lblTax2
            // 
            this.lblTax2.AutoSize = true;
            this.lblTax2.Location = new System.Drawing.Point(8, 48);
            this.lblTax2.Name = "lblTax2";
            this.lblTax2.Text = "Tax 2:";
            // 
            // numTax2
            // 
            this.numTax2.DecimalPlaces = 3;
            this.numTax2.Location = new System.Drawing.Point(96, 46);
            this.numTax2.Name = "numTax2";
            this.numTax2.Size = new System.Drawing.Size(100, 20);
            // 
            // grpFreight
            // 
            this.grpFreight.Controls.Add(this.lblFreightAmt);
            this.grpFreight.Controls.Add(this.numFreightAmt);
            this.grpFreight.Controls.Add(this.lblFreightPct);
            this.grpFreight.Controls.Add(this.numFreightPct);
            this.grpFreight.Controls.Add(this.chkFreightTaxable);
            this.grpFreight.Location = new System.Drawing.Point(8, 112);
            this.grpFreight.Name = "grpFreight";
            this.grpFreight.Size = new System.Drawing.Size(208, 100);
            this.grpFreight.Text = "Freight";
            // 
            // lblFreightAmt
            // 
            this.lblFreightAmt.AutoSize = true;
            this.lblFreightAmt.Location = new System.Drawing.Point(8, 22);
            this.lblFreightAmt.Name = "lblFreightAmt";
            this.lblFreightAmt.Text = "Amount:";
            // 
            // numFreightAmt
            // 
            this.numFreightAmt.DecimalPlaces = 2;
            this.numFreightAmt.Location = new System.Drawing.Point(96, 20);
            this.numFreightAmt.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
            this.numFreightAmt.Name = "numFreightAmt";
            this.numFreightAmt.Size = new System.Drawing.Size(100, 20);
            // 
            // lblFreightPct
            // 
            this.lblFreightPct.AutoSize = true;
            this.lblFreightPct.Location = new System.Drawing.Point(8, 48);
            this.lblFreightPct.Name = "lblFreightPct";
            this.lblFreightPct.Text = "Percent:";
            // 
            // numFreightPct
            // 
            this.numFreightPct.DecimalPlaces = 2;
            this.numFreightPct.Location = new System.Drawing.Point(96, 46);
            this.numFreightPct.Name = "numFreightPct";
            this.numFreightPct.Size = new System.Drawing.Size(100, 20);
            // 
            // chkFreightTaxable
            // 
            this.chkFreightTaxable.AutoSize = true;
            this.chkFreightTaxable.Location = new System.Drawing.Point(11, 72);
            this.chkFreightTaxable.Name = "chkFreightTaxable";
            this.chkFreightTaxable.Text = "Taxable";
            // 
            // grpLabor
            // 
            this.grpLabor.Controls.Add(this.lblLaborAmt);
            this.grpLabor.Controls.Add(this.numLaborAmt);
            this.grpLabor.Controls.Add(this.lblLaborPct);
            this.grpLabor.Controls.Add(this.numLaborPct);
            this.grpLabor.Controls.Add(this.chkLaborTaxable);
            this.grpLabor.Location = new System.Drawing.Point(224, 112);
            this.grpLabor.Name = "grpLabor";
            this.grpLabor.Size = new System.Drawing.Size(208, 100);
            this.grpLabor.Text = "Labor";
            // 
            // lblLaborAmt
            // 
            this.lblLaborAmt.AutoSize = true;
            this.lblLaborAmt.Location = new System.Drawing.Point(8, 22);
            this.lblLaborAmt.Name = "lblLaborAmt";
            this.lblLaborAmt.Text = "Amount:";
            // 
            // numLaborAmt
            // 
            this.numLaborAmt.DecimalPlaces = 2;
            this.numLaborAmt.Location = new System.Drawing.Point(96, 20);
            this.numLaborAmt.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
            this.numLaborAmt.Name = "numLaborAmt";
            this.numLaborAmt.Size = new System.Drawing.Size(100, 20);
            // 
            // lblLaborPct
            // 
            this.lblLaborPct.AutoSize = true;
            this.lblLaborPct.Location = new System.Drawing.Point(8, 48);
            this.lblLaborPct.Name = "lblLaborPct";
            this.lblLaborPct.Text = "Percent:";
            // 
            // numLaborPct
            // 
            this.numLaborPct.DecimalPlaces = 2;
            this.numLaborPct.Location = new System.Drawing.Point(96, 46);
            this.numLaborPct.Name = "numLaborPct";
            this.numLaborPct.Size = new System.Drawing.Size(100, 20);
            // 
            // chkLaborTaxable
            // 
            this.chkLaborTaxable.AutoSize = true;
            this.chkLaborTaxable.Location = new System.Drawing.Point(11, 72);
            this.chkLaborTaxable.Name = "chkLaborTaxable";
            this.chkLaborTaxable.Text = "Taxable";
            // 
            // lblDisclaimer
            // 
            this.lblDisclaimer.AutoSize = true;
            this.lblDisclaimer.Location = new System.Drawing.Point(8, 220);
            this.lblDisclaimer.Name = "lblDisclaimer";
            this.lblDisclaimer.Text = "Disclaimer:";
            // 
            // txtDisclaimer
            // 
            this.txtDisclaimer.Location = new System.Drawing.Point(8, 238);
            this.txtDisclaimer.Multiline = true;
            this.txtDisclaimer.Name = "txtDisclaimer";
            this.txtDisclaimer.Size = new System.Drawing.Size(424, 60);
            // 
            // tblQuestions
            // 
            this.tblQuestions.AutoScroll = true;
            this.tblQuestions.ColumnCount = 2;
            this.tblQuestions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblQuestions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tblQuestions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblQuestions.Name = "tblQuestions";
            this.tblQuestions.Visible = false;
            // 
            // lblNoQuestions
            // 
            this.lblNoQuestions.AutoSize = true;
            this.lblNoQuestions.Name = "lblNoQuestions";
            this.lblNoQuestions.Text = "The catalogue has no preferences.";
            // 
            // PreferencesEditor
            // 
            this.Controls.Add(this.pnlQuote);
            this.Controls.Add(this.tblQuestions);
            this.Name = "PreferencesEditor";
            this.Size = new System.Drawing.Size(440, 306);
            this.grpMarkup.ResumeLayout(false);
            this.grpMarkup.PerformLayout();
            this.grpTaxes.ResumeLayout(false);
            this.grpTaxes.PerformLayout();
            this.grpFreight.ResumeLayout(false);
            this.grpFreight.PerformLayout();
            this.grpLabor.ResumeLayout(false);
            this.grpLabor.PerformLayout();
            this.pnlQuote.ResumeLayout(false);
            this.pnlQuote.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
