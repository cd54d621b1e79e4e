/*
 * Lets the user pick a date type and an optional From/To range. It keeps the choices in one
 * dictionary keyed FromDate, ToDate and DateType, and publishes it on EventFromCustomToStdUIEvent
 * whenever a picker or the search type changes. Load subscribes to EventClearContentEvent to reset
 * the range. Module must be set before Load and before any edit, because every handler reads it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ZALDETIA.CustomUIFramework.Events;
using ZALDETIA.CustomUIFramework.Modularity;
using ZALDETIA.CustomUIFramework.Views;
using AlviLin;
using ResourceScheduling.CustomUI;

namespace GalvaBex.ResourceScheduling
{
	public class DateRangeControl : UserControl, IView
	{
		//Private member variables

		private System.String m_sName;
		/// <summary>
		/// The same instance is published on every change rather than a copy; an empty string marks
		/// a bound or type that is not set.
		/// </summary>
		private System.Collections.Generic.Dictionary<String, String> m_dDateRanges;

		private IContainer components;
		private GroupBox groupBox1;
		private Label lblShipDateFrom;
		private Label lblShipDateTo;
		private DateTimePicker dtpDateRangeFrom;
		private DateTimePicker dtpDateRangeTo;
		private Label label1;
		private ComboBox cboSearch;

		public DateRangeControl()
		{
			InitializeComponent();

			//Initialize Date Range Dictionary
			m_dDateRanges = new System.Collections.Generic.Dictionary<String, String>();
			m_dDateRanges.Add("FromDate", String.Empty);
			m_dDateRanges.Add("ToDate", String.Empty);
			m_dDateRanges.Add("DateType", String.Empty);

			//Populate Combo Box
			cboSearch.DisplayMember = "Key";
			cboSearch.ValueMember = "Value";
			foreach (var enumValue in ZALDETIA.CommonLibrary.EnumUIWrapper<AlviLin.DateRangeType>.GetValues(Strings.ResourceManager))
			{
				// The display text comes from ToString and the value from the enum's Value,
				// matching DisplayMember Key and ValueMember Value.
				var pair = new System.Collections.Generic.KeyValuePair<String, String>(enumValue.ToString(), enumValue.Value.ToString());
				cboSearch.Items.Add(pair);
			}

			//Insert empty enum value in case the user decides it doesn't cared about the date type 
			cboSearch.Items.Insert(0, new System.Collections.Generic.KeyValuePair<String, String>("", ""));
		}

		private void DateRangeControl_Load(object sender, System.EventArgs e)
		{
			Module.RegionEventAggregator.GetEvent<EventClearContentEvent>().Subscribe
			(
				delegate
				{
					//Clear the stored dates, set Selected Index to 0 and clear the Ship Date Checkboxes
					//when the Clear Content event is called
					m_dDateRanges["FromDate"] = String.Empty;
					m_dDateRanges["ToDate"] = String.Empty;
					// Index 0 is the blank entry inserted by the constructor; DateType is not
					// reset here but through cboSearch_SelectedIndexChanged when the selection
					// changes.
					cboSearch.SelectedIndex = 0;
					this.dtpDateRangeFrom.Checked = false;
					this.dtpDateRangeTo.Checked = false;
				}
			);
		}

		#region IView Members

		public IModule Module
		{
			get;
			set;
		}
		public System.String ViewName
		{
			get
			{
				if (!System.String.IsNullOrEmpty(m_sName))
					return m_sName;
				else
					return this.Name;
			}
			set
			{
				m_sName = value;
			}
		}

		#endregion

		#region UI Event Handlers

		private void dtpDateRangeFrom_ValueChanged(object sender, System.EventArgs e)
		{
			//Update From field Value
			if (this.dtpDateRangeTo.Value < this.dtpDateRangeFrom.Value)
			{
				//keep the "To" checked state
				bool toChecked = this.dtpDateRangeTo.Checked;
				// Keeps From no later than To: picking From as 10 March while To is 5 March moves
				// To to 10 March. Changing To's Value raises its own ValueChanged, so one edit can
				// publish twice.
				this.dtpDateRangeTo.Value = this.dtpDateRangeFrom.Value;
				this.dtpDateRangeTo.Checked = toChecked;
			}

			// An unchecked picker stores an empty string, leaving that end open; a checked one
			// stores the current culture's short date text.
			if (this.dtpDateRangeFrom.Checked)
				m_dDateRanges["FromDate"] = this.dtpDateRangeFrom.Value.ToShortDateString();
			else
				m_dDateRanges["FromDate"] = String.Empty;
			//Publish Event from Custom to Standard UI
			Module.RegionEventAggregator.GetEvent<EventFromCustomToStdUIEvent>().Publish(m_dDateRanges);
		}
		private void dtpDateRangeTo_ValueChanged(object sender, System.EventArgs e)
		{
			//Update To field value
			if (this.dtpDateRangeTo.Value < this.dtpDateRangeFrom.Value)
			{
				//keep the "From" checked state
				bool fromChecked = this.dtpDateRangeFrom.Checked;
				// A To earlier than From pulls From down to it, and From's checked state is
				// restored afterwards.
				this.dtpDateRangeFrom.Value = this.dtpDateRangeTo.Value;
				this.dtpDateRangeFrom.Checked = fromChecked;
			}

			if (this.dtpDateRangeTo.Checked)
				m_dDateRanges["ToDate"] = this.dtpDateRangeTo.Value.ToShortDateString();
			else
				m_dDateRanges["ToDate"] = String.Empty;
			//Publish Event from Custom to Standard UI
			Module.RegionEventAggregator.GetEvent<EventFromCustomToStdUIEvent>().Publish(m_dDateRanges);
		}
		private void cboSearch_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			//Update Date Type field value
			if (this.cboSearch.SelectedItem != null)
			{
				m_dDateRanges["DateType"] = ((System.Collections.Generic.KeyValuePair<String, String>)this.cboSearch.SelectedItem).Value;
				//Publish Event from Custom to Standard UI
				Module.RegionEventAggregator.GetEvent<EventFromCustomToStdUIEvent>().Publish(m_dDateRanges);
			}
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.cboSearch = new System.Windows.Forms.ComboBox();
			this.lblShipDateFrom = new System.Windows.Forms.Label();
			this.lblShipDateTo = new System.Windows.Forms.Label();
			this.dtpDateRangeFrom = new System.Windows.Forms.DateTimePicker();
			this.dtpDateRangeTo = new System.Windows.Forms.DateTimePicker();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.cboSearch);
			this.groupBox1.Controls.Add(this.lblShipDateFrom);
			this.groupBox1.Controls.Add(this.lblShipDateTo);
			this.groupBox1.Controls.Add(this.dtpDateRangeFrom);
			this.groupBox1.Controls.Add(this.dtpDateRangeTo);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox1.Location = new System.Drawing.Point(0, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(299, 110);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Date Range";
			// 
			// cboSearch
			// 
			this.cboSearch.AccessibleDescription = " ";
			this.cboSearch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cboSearch.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboSearch.FormattingEnabled = true;
			this.cboSearch.Location = new System.Drawing.Point(57, 18);
			this.cboSearch.Name = "cboSearch";
			this.cboSearch.Size = new System.Drawing.Size(235, 21);
			this.cboSearch.TabIndex = 1;
			this.cboSearch.SelectedIndexChanged += new System.EventHandler(this.cboSearch_SelectedIndexChanged);
			// 
			// lblShipDateFrom
			// 
			this.lblShipDateFrom.AutoSize = true;
			this.lblShipDateFrom.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblShipDateFrom.Location = new System.Drawing.Point(7, 49);
			this.lblShipDateFrom.Name = "lblShipDateFrom";
			this.lblShipDateFrom.Size = new System.Drawing.Size(33, 13);
			this.lblShipDateFrom.TabIndex = 4;
			this.lblShipDateFrom.Text = "From:";
			// 
			// lblShipDateTo
			// 
			this.lblShipDateTo.AutoSize = true;
			this.lblShipDateTo.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblShipDateTo.Location = new System.Drawing.Point(7, 75);
			this.lblShipDateTo.Name = "lblShipDateTo";
			this.lblShipDateTo.Size = new System.Drawing.Size(23, 13);
			this.lblShipDateTo.TabIndex = 6;
			this.lblShipDateTo.Text = "To:";
			// 
			// dtpDateRangeFrom
			// 
			this.dtpDateRangeFrom.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.dtpDateRangeFrom.Checked = false;
			this.dtpDateRangeFrom.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.dtpDateRangeFrom.Location = new System.Drawing.Point(57, 45);
			this.dtpDateRangeFrom.Name = "dtpDateRangeFrom";
			this.dtpDateRangeFrom.ShowCheckBox = true;
			this.dtpDateRangeFrom.Size = new System.Drawing.Size(235, 20);
			this.dtpDateRangeFrom.TabIndex = 2;
			this.dtpDateRangeFrom.ValueChanged += new System.EventHandler(this.dtpDateRangeFrom_ValueChanged);
			// 
			// dtpDateRangeTo
			// 
			this.dtpDateRangeTo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.dtpDateRangeTo.Checked = false;
			this.dtpDateRangeTo.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.dtpDateRangeTo.Location = new System.Drawing.Point(57, 71);
			this.dtpDateRangeTo.Name = "dtpDateRangeTo";
			this.dtpDateRangeTo.ShowCheckBox = true;
			this.dtpDateRangeTo.Size = new System.Drawing.Size(235, 20);
			this.dtpDateRangeTo.TabIndex = 3;
			this.dtpDateRangeTo.ValueChanged += new System.EventHandler(this.dtpDateRangeTo_ValueChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(7, 20);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(44, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Search:";
			// 
			// DateRangeControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBox1);
			this.Name = "DateRangeControl";
			this.Size = new System.Drawing.Size(299, 110);
			this.Load += new System.EventHandler(this.DateRangeControl_Load);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
