/*
 * Edits a view in a dialog. The constructor copies the view's fields and filters into m_lFields,
 * and the user edits those copies one field at a time in the lower field box. Selecting a row
 * loads its field into the box through ShowField. Each edit in the box is written straight back
 * into that field object by FieldChanged, which also redraws the row. OK writes the name,
 * description and edited fields into the view and saves it, while Cancel leaves the view's own
 * fields untouched.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZALDETIA.User;
using ZALDETIA.View;

namespace ZALDETIA.SchedulerNET
{
    /// <summary>
    /// Edits a view (a new one when NewView): its name, description and fields, each field with its
    /// column, table and filters. OK stores the view through the data access as a view of ViewType.
    /// </summary>
    public class FormSetupView : Form
    {
        private readonly IView m_oView;
        private readonly BaseDataAccess m_oDataAccess;
        private readonly clsUser m_oUser;
        private readonly ViewTypes m_eViewType;
        /// <summary>The fields being edited; they replace the view's fields on OK only.</summary>
        private readonly List<ViewField> m_lFields = new List<ViewField>();
        /// <summary>
        /// The field shown in the field box, which is the object the box's edits go into; null when
        /// no field is selected.
        /// </summary>
        private ViewField m_oField;
        /// <summary>
        /// True while ShowField fills the controls, so the change events that filling fires do not
        /// write back into a field.
        /// </summary>
        private bool m_bLoading;

        public FormSetupView(IView View, BaseDataAccess DataAccess, clsUser User, bool NewView, ViewTypes ViewType)
        {
            InitializeComponent();

            m_oView = View ?? new BaseView();
            m_oDataAccess = DataAccess;
            m_oUser = User;
            m_eViewType = ViewType;
            if (NewView)
                this.Text = "New View";

            foreach (ViewFieldDBTable eTable in Enum.GetValues(typeof(ViewFieldDBTable)))
                cboDBTable.Items.Add(eTable);
            cboOperator.SelectedIndex = 0;

            txtName.Text = m_oView.Name;
            txtDescription.Text = m_oView.Description;
            foreach (ViewField oField in m_oView.Fields)
            {
                // Each field and each of its filters is copied into new objects, so edits made in
                // the form reach the view's own field list only through OK.
                ViewField oCopy = new ViewField { BackendName = oField.BackendName, DBColumnName = oField.DBColumnName, DBTable = oField.DBTable };
                foreach (ViewFieldFilter oFilter in oField.Filters)
                    oCopy.Filters.Add(new ViewFieldFilter { Operator = oFilter.Operator, Value = oFilter.Value });
                AddFieldRow(oCopy);
            }
            // Selecting the first row fires SelectedIndexChanged, which shows that field. With no
            // rows, the box is cleared and disabled directly instead.
            if (lvFields.Items.Count > 0)
                lvFields.Items[0].Selected = true;
            else
                ShowField(null);
        }

        private void AddFieldRow(ViewField Field)
        {
            m_lFields.Add(Field);
            // Four empty cells, one per column (field, column, table, filters), so RefreshFieldRow
            // can set SubItems 0 to 3.
            ListViewItem oItem = new ListViewItem(new string[] { "", "", "", "" });
            oItem.Tag = Field;
            lvFields.Items.Add(oItem);
            RefreshFieldRow(oItem);
        }

        private static void RefreshFieldRow(ListViewItem Item)
        {
            ViewField oField = (ViewField)Item.Tag;
            string sFilters = "";
            foreach (ViewFieldFilter oFilter in oField.Filters)
                sFilters += (sFilters.Length > 0 ? " or" : "") + oFilter.ToString();
            Item.SubItems[0].Text = oField.BackendName;
            Item.SubItems[1].Text = oField.DBColumnName;
            Item.SubItems[2].Text = oField.DBTable.ToString();
            Item.SubItems[3].Text = sFilters;
        }

        /// <summary>Loads a field (none: null) into the field box.</summary>
        private void ShowField(ViewField Field)
        {
            m_bLoading = true;
            m_oField = Field;
            gbField.Enabled = Field != null;
            txtBackendName.Text = Field != null ? Field.BackendName : "";
            txtDBColumnName.Text = Field != null ? Field.DBColumnName : "";
            // The boxed enum selects the combo item equal to it; null clears the choice.
            cboDBTable.SelectedItem = Field != null ? (object)Field.DBTable : null;
            lvFilters.Items.Clear();
            if (Field != null)
            {
                foreach (ViewFieldFilter oFilter in Field.Filters)
                    lvFilters.Items.Add(new ListViewItem(new string[] { oFilter.Operator, oFilter.Value }) { Tag = oFilter });
            }
            m_bLoading = false;
        }

        private void FieldChanged()
        {
            // ShowField sets m_oField before filling the boxes. Without the m_bLoading check,
            // setting txtBackendName would therefore copy the new name, together with the previous
            // field's column text, into the newly shown field.
            if (m_bLoading || m_oField == null)
                return;
            m_oField.BackendName = txtBackendName.Text;
            m_oField.DBColumnName = txtDBColumnName.Text;
            // When no table is chosen, as on a new field, the field keeps its current DBTable.
            if (cboDBTable.SelectedItem != null)
                m_oField.DBTable = (ViewFieldDBTable)cboDBTable.SelectedItem;
            if (lvFields.SelectedItems.Count == 1)
                RefreshFieldRow(lvFields.SelectedItems[0]);
        }

        private void lvFields_SelectedIndexChanged(object sender, EventArgs e)
        {
            // MultiSelect is off, so the count is 0 or 1. The count is also 0 between one row
            // being deselected and another being selected, and that empties the box.
            ShowField(lvFields.SelectedItems.Count == 1 ? (ViewField)lvFields.SelectedItems[0].Tag : null);
        }

        private void txtBackendName_TextChanged(object sender, EventArgs e)
        {
            FieldChanged();
        }

        private void txtDBColumnName_TextChanged(object sender, EventArgs e)
        {
            FieldChanged();
        }

        private void cboDBTable_SelectedIndexChanged(object sender, EventArgs e)
        {
            FieldChanged();
        }

        private void btnAddField_Click(object sender, EventArgs e)
        {
            AddFieldRow(new ViewField());
            // Clearing the selection and then selecting the new last row fires
            // SelectedIndexChanged, which shows the new empty field for editing.
            lvFields.SelectedItems.Clear();
            lvFields.Items[lvFields.Items.Count - 1].Selected = true;
            txtBackendName.Focus();
        }

        private void btnRemoveField_Click(object sender, EventArgs e)
        {
            if (lvFields.SelectedItems.Count == 1)
            {
                // The field also leaves m_lFields, so OK does not save it.
                m_lFields.Remove((ViewField)lvFields.SelectedItems[0].Tag);
                lvFields.SelectedItems[0].Remove();
                ShowField(null);
            }
        }

        private void btnAddFilter_Click(object sender, EventArgs e)
        {
            if (m_oField == null)
                return;
            // The filter takes the operator and value text exactly as they stand. It goes into the
            // shown field object at once, not only on OK.
            ViewFieldFilter oFilter = new ViewFieldFilter { Operator = cboOperator.Text, Value = txtValue.Text };
            m_oField.Filters.Add(oFilter);
            lvFilters.Items.Add(new ListViewItem(new string[] { oFilter.Operator, oFilter.Value }) { Tag = oFilter });
            txtValue.Clear();
            // Redraws the field's row so that its Filters column includes the new filter.
            FieldChanged();
        }

        private void btnRemoveFilter_Click(object sender, EventArgs e)
        {
            if (m_oField == null)
                return;
            foreach (ListViewItem oItem in lvFilters.SelectedItems)
            {
                m_oField.Filters.Remove((ViewFieldFilter)oItem.Tag);
                oItem.Remove();
            }
            FieldChanged();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                m_oView.Name = txtName.Text;
                m_oView.Description = txtDescription.Text;
                // The view's field list is replaced by the edited copies, in list order, just
                // before saving.
                m_oView.Fields.Clear();
                m_oView.Fields.AddRange(m_lFields);
                m_oDataAccess.SaveView(m_oView, m_oUser, m_eViewType);
                // btnOK has no DialogResult of its own, so the dialog closes only once the save
                // succeeds. When the save throws, the error is shown and the form stays open with
                // the edits.
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception err)
            {
                ZALDETIA.Errorhandler.ErrorHandler ErrDlg = new ZALDETIA.Errorhandler.ErrorHandler(err);
                ErrDlg.ShowDialog();
                ErrDlg.Dispose();
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Builds the controls and wires the change and click events to the handlers above.
        /// btnCancel's DialogResult closes the form without saving.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblName = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.lblDescription = new System.Windows.Forms.Label();
            this.txtDescription = new System.Windows.Forms.TextBox();
            this.gbFields = new System.Windows.Forms.GroupBox();
            this.lvFields = new System.Windows.Forms.ListView();
            this.clhField = new System.Windows.Forms.ColumnHeader();
            this.clhColumn = new System.Windows.Forms.ColumnHeader();
            this.clhTable = new System.Windows.Forms.ColumnHeader();
            this.clhFilters = new System.Windows.Forms.ColumnHeader();
            this.btnAddField = new System.Windows.Forms.Button();
            this.btnRemoveField = new System.Windows.Forms.Button();
            this.gbField = new System.Windows.Forms.GroupBox();
            this.lblBackendName = new System.Windows.Forms.Label();
            this.txtBackendName = new System.Windows.Forms.TextBox();
            this.lblDBColumnName = new System.Windows.Forms.Label();
            this.txtDBColumnName = new System.Windows.Forms.TextBox();
            this.lblDBTable = new System.Windows.Forms.Label();
            this.cboDBTable = new System.Windows.Forms.ComboBox();
            this.lvFilters = new System.Windows.Forms.ListView();
            this.clhOperator = new System.Windows.Forms.ColumnHeader();
            this.clhValue = new System.Windows.Forms.ColumnHeader();
            this.cboOperator = new System.Windows.Forms.ComboBox();
            this.txtValue = new System.Windows.Forms.TextBox();
            this.btnAddFilter = new System.Windows.Forms.Button();
            this.btnRemoveFilter = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.gbFields.SuspendLayout();
            this.gbField.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Location = new System.Drawing.Point(12, 15);
            this.lblName.Name = "lblName";
            this.lblName.Text = "Name:";
            // 
            // txtName
            // 
            this.txtName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtName.Location = new System.Drawing.Point(96, 12);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(436, 20);
            this.txtName.TabIndex = 0;
            // 
            // lblDescription
            // 
            this.lblDescription.AutoSize = true;
            this.lblDescription.Location = new System.Drawing.Point(12, 41);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Text = "Description:";
            // 
            // txtDescription
            // 
            this.txtDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDescription.Location = new System.Drawing.Point(96, 38);
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.Size = new System.Drawing.Size(436, 20);
            this.txtDescription.TabIndex = 1;
            // 
            // gbFields
            // 
            this.gbFields.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.gbFields.Controls.Add(this.lvFields);
            this.gbFields.Controls.Add(this.btnAddField);
            this.gbFields.Controls.Add(this.btnRemoveField);
            this.gbFields.Location = new System.Drawing.Point(12, 66);
            this.gbFields.Name = "gbFields";
            this.gbFields.Size = new System.Drawing.Size(520, 170);
            this.gbFields.TabIndex = 2;
            this.gbFields.TabStop = false;
            this.gbFields.Text = "Fields";
            // 
            // lvFields
            // 
            this.lvFields.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lvFields.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.clhField,
            this.clhColumn,
            this.clhTable,
            this.clhFilters});
            this.lvFields.FullRowSelect = true;
            this.lvFields.HideSelection = false;
            this.lvFields.Location = new System.Drawing.Point(6, 19);
            this.lvFields.MultiSelect = false;
            this.lvFields.Name = "lvFields";
            this.lvFields.Size = new System.Drawing.Size(426, 145);
            this.lvFields.TabIndex = 0;
            this.lvFields.UseCompatibleStateImageBehavior = false;
            this.lvFields.View = System.Windows.Forms.View.Details;
            this.lvFields.SelectedIndexChanged += new System.EventHandler(this.lvFields_SelectedIndexChanged);
            // 
            // clhField
            // 
            this.clhField.Text = "Field";
            this.clhField.Width = 110;
            // 
            // clhColumn
            // 
            this.clhColumn.Text = "Column";
            this.clhColumn.Width = 90;
            // 
            // clhTable
            // 
            this.clhTable.Text = "Table";
            this.clhTable.Width = 90;
            // 
            // clhFilters
            // 
            this.clhFilters.Text = "Filters";
            this.clhFilters.Width = 130;
            // 
            // btnAddField
            // 
            this.btnAddField.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddField.Location = new System.Drawing.Point(438, 19);
            this.btnAddField.Name = "btnAddField";
            this.btnAddField.Size = new System.Drawing.Size(75, 23);
            this.btnAddField.TabIndex = 1;
            this.btnAddField.Text = "&Add";
            this.btnAddField.Click += new System.EventHandler(this.btnAddField_Click);
            // 
            // btnRemoveField
            // 
            this.btnRemoveField.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRemoveField.Location = new System.Drawing.Point(438, 48);
            this.btnRemoveField.Name = "btnRemoveField";
            this.btnRemoveField.Size = new System.Drawing.Size(75, 23);
            this.btnRemoveField.TabIndex = 2;
            this.btnRemoveField.Text = "&Remove";
            this.btnRemoveField.Click += new System.EventHandler(this.btnRemoveField_Click);
            // 
            // gbField
            // 
            this.gbField.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.gbField.Controls.Add(this.lblBackendName);
            this.gbField.Controls.Add(this.txtBackendName);
            this.gbField.Controls.Add(this.lblDBColumnName);
            this.gbField.Controls.Add(this.txtDBColumnName);
            this.gbField.Controls.Add(this.lblDBTable);
            this.gbField.Controls.Add(this.cboDBTable);
            this.gbField.Controls.Add(this.lvFilters);
            this.gbField.Controls.Add(this.cboOperator);
            this.gbField.Controls.Add(this.txtValue);
            this.gbField.Controls.Add(this.btnAddFilter);
            this.gbField.Controls.Add(this.btnRemoveFilter);
            this.gbField.Location = new System.Drawing.Point(12, 242);
            this.gbField.Name = "gbField";
            this.gbField.Size = new System.Drawing.Size(520, 180);
            this.gbField.TabIndex = 3;
            this.gbField.TabStop = false;
            this.gbField.Text = "Field";
            // 
            // lblBackendName
            // 
            this.lblBackendName.AutoSize = true;
            this.lblBackendName.Location = new System.Drawing.Point(6, 22);
            this.lblBackendName.Name = "lblBackendName";
            this.lblBackendName.Text = "Name:";
            // 
            // txtBackendName
            // 
            this.txtBackendName.Location = new System.Drawing.Point(84, 19);
            this.txtBackendName.Name = "txtBackendName";
            this.txtBackendName.Size = new System.Drawing.Size(150, 20);
            this.txtBackendName.TabIndex = 0;
            this.txtBackendName.TextChanged += new System.EventHandler(this.txtBackendName_TextChanged);
            // 
            // lblDBColumnName
            // 
            this.lblDBColumnName.AutoSize = true;
            this.lblDBColumnName.Location = new System.Drawing.Point(6, 48);
            this.lblDBColumnName.Name = "lblDBColumnName";
            this.lblDBColumnName.Text = "Column:";
            // 
            // txtDBColumnName
            // 
            this.txtDBColumnName.Location = new System.Drawing.Point(84, 45);
            this.txtDBColumnName.Name = "txtDBColumnName";
            this.txtDBColumnName.Size = new System.Drawing.Size(150, 20);
            this.txtDBColumnName.TabIndex = 1;
            this.txtDBColumnName.TextChanged += new System.EventHandler(this.txtDBColumnName_TextChanged);
            // 
            // lblDBTable
            // 
            this.lblDBTable.AutoSize = true;
            this.lblDBTable.Location = new System.Drawing.Point(6, 74);
            this.lblDBTable.Name = "lblDBTable";
            this.lblDBTable.Text = "Table:";
            // 
            // cboDBTable
            // 
            this.cboDBTable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboDBTable.Location = new System.Drawing.Point(84, 71);
            this.cboDBTable.Name = "cboDBTable";
            this.cboDBTable.Size = new System.Drawing.Size(150, 21);
            this.cboDBTable.TabIndex = 2;
            this.cboDBTable.SelectedIndexChanged += new System.EventHandler(this.cboDBTable_SelectedIndexChanged);
            // 
            // lvFilters
            // 
            this.lvFilters.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lvFilters.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.clhOperator,
            this.clhValue});
            this.lvFilters.FullRowSelect = true;
            this.lvFilters.HideSelection = false;
            this.lvFilters.Location = new System.Drawing.Point(246, 19);
            this.lvFilters.Name = "lvFilters";
            this.lvFilters.Size = new System.Drawing.Size(267, 118);
            this.lvFilters.TabIndex = 3;
            this.lvFilters.UseCompatibleStateImageBehavior = false;
            this.lvFilters.View = System.Windows.Forms.View.Details;
            // 
            // clhOperator
            // 
            this.clhOperator.Text = "Operator";
            this.clhOperator.Width = 70;
            // 
            // clhValue
            // 
            this.clhValue.Text = "Value";
            this.clhValue.Width = 170;
            // 
            // cboOperator
            // 
            this.cboOperator.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cboOperator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboOperator.Items.AddRange(new object[] {
            "=",
            "<>",
            "<",
            "<=",
            ">",
            ">=",
            "LIKE",
            "NOT LIKE"});
            this.cboOperator.Location = new System.Drawing.Point(246, 146);
            this.cboOperator.Name = "cboOperator";
            this.cboOperator.Size = new System.Drawing.Size(70, 21);
            this.cboOperator.TabIndex = 4;
            // 
            // txtValue
            // 
            this.txtValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtValue.Location = new System.Drawing.Point(322, 146);
            this.txtValue.Name = "txtValue";
            this.txtValue.Size = new System.Drawing.Size(70, 20);
            this.txtValue.TabIndex = 5;
            // 
            // btnAddFilter
            // 
            this.btnAddFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddFilter.Location = new System.Drawing.Point(398, 145);
            this.btnAddFilter.Name = "btnAddFilter";
            this.btnAddFilter.Size = new System.Drawing.Size(50, 23);
            this.btnAddFilter.TabIndex = 6;
            this.btnAddFilter.Text = "Add";
            this.btnAddFilter.Click += new System.EventHandler(this.btnAddFilter_Click);
            // 
            // btnRemoveFilter
            // 
            this.btnRemoveFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRemoveFilter.Location = new System.Drawing.Point(452, 145);
            this.btnRemoveFilter.Name = "btnRemoveFilter";
            this.btnRemoveFilter.Size = new System.Drawing.Size(61, 23);
            this.btnRemoveFilter.TabIndex = 7;
            this.btnRemoveFilter.Text = "Remove";
            this.btnRemoveFilter.Click += new System.EventHandler(this.btnRemoveFilter_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(376, 432);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(457, 432);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            // 
            // FormSetupView
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(544, 467);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.txtDescription);
            this.Controls.Add(this.gbFields);
            this.Controls.Add(this.gbField);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(560, 500);
            this.Name = "FormSetupView";
            this.ShowInTaskbar = false;
            this.Text = "View";
            this.gbFields.ResumeLayout(false);
            this.gbField.ResumeLayout(false);
            this.gbField.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.TextBox txtDescription;
        private System.Windows.Forms.GroupBox gbFields;
        /// <summary>
        /// Field rows, each holding its ViewField in Tag. Adding and removing rows keeps the row
        /// order the same as the order of m_lFields.
        /// </summary>
        private System.Windows.Forms.ListView lvFields;
        private System.Windows.Forms.ColumnHeader clhField;
        private System.Windows.Forms.ColumnHeader clhColumn;
        private System.Windows.Forms.ColumnHeader clhTable;
        private System.Windows.Forms.ColumnHeader clhFilters;
        private System.Windows.Forms.Button btnAddField;
        private System.Windows.Forms.Button btnRemoveField;
        private System.Windows.Forms.GroupBox gbField;
        private System.Windows.Forms.Label lblBackendName;
        private System.Windows.Forms.TextBox txtBackendName;
        private System.Windows.Forms.Label lblDBColumnName;
        private System.Windows.Forms.TextBox txtDBColumnName;
        private System.Windows.Forms.Label lblDBTable;
        private System.Windows.Forms.ComboBox cboDBTable;
        /// <summary>
        /// Filter rows of the shown field, each holding its ViewFieldFilter in Tag so that removal
        /// can find the object in the field's Filters.
        /// </summary>
        private System.Windows.Forms.ListView lvFilters;
        private System.Windows.Forms.ColumnHeader clhOperator;
        private System.Windows.Forms.ColumnHeader clhValue;
        private System.Windows.Forms.ComboBox cboOperator;
        private System.Windows.Forms.TextBox txtValue;
        private System.Windows.Forms.Button btnAddFilter;
        private System.Windows.Forms.Button btnRemoveFilter;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        #endregion
    }
}
