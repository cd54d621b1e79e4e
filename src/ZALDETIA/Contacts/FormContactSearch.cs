/*
 * Runs a modal search over the local contacts. Search lists each match as a row whose Tag holds
 * the contact's ID, and it runs once when the form loads and again on each Find or Enter.
 * SelectContact, reached by Select or a double-click, copies the ID into ContactID and closes with
 * OK. New and Cancel close through their own DialogResult values without touching ContactID.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.Contacts
{
    /// <summary>
    /// Finds a contact in the local database. Select returns OK with the contact's ID; New
    /// returns No (a contact is to be entered); Cancel ends the search.
    /// </summary>
    public class FormContactSearch : Form
    {
        private readonly clsApplicationObject m_oAppObject;
        private readonly TextBox txtSearch = new TextBox { Name = "txtSearch" };
        /// <summary>
        /// Only one row can be selected at a time. HideSelection is off, so the chosen row stays
        /// highlighted when focus moves to the buttons.
        /// </summary>
        private readonly ListView lvContacts = new ListView { Name = "lvContacts", View = System.Windows.Forms.View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false };

        public FormContactSearch(Icon FormIcon, clsApplicationObject AppObject, bool NewQuoteWorkflow)
        {
            m_oAppObject = AppObject;
            this.Text = "Find " + AppObject.AppConfig.SystemNameContactSingular;
            if (FormIcon != null)
                this.Icon = FormIcon;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(520, 340);
            this.MinimizeBox = false;
            Label lbl = new Label { Text = "Name, city or phone:", Location = new Point(10, 13), AutoSize = true };
            txtSearch.SetBounds(140, 10, 260, 20);
            Button btnFind = new Button { Text = "Find" };
            btnFind.SetBounds(410, 8, 100, 25);
            btnFind.Click += (s, e) => Search();
            lvContacts.SetBounds(10, 40, 500, 250);
            lvContacts.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lvContacts.Columns.Add("Name", 200);
            lvContacts.Columns.Add("City", 140);
            lvContacts.Columns.Add("Phone", 140);
            lvContacts.DoubleClick += (s, e) => SelectContact();
            Button btnSelect = new Button { Text = "Select", Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            btnSelect.SetBounds(200, 300, 100, 28);
            btnSelect.Click += (s, e) => SelectContact();
            // A button's DialogResult closes the modal form by itself, so New needs no click
            // handler.
            Button btnNew = new Button { Text = "New " + AppObject.AppConfig.SystemNameContactSingular + "...", DialogResult = DialogResult.No, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            btnNew.SetBounds(305, 300, 100, 28);
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            btnCancel.SetBounds(410, 300, 100, 28);
            this.Controls.AddRange(new Control[] { lbl, txtSearch, btnFind, lvContacts, btnSelect, btnNew, btnCancel });
            // Enter runs Find rather than Select, so a typed search is not taken as a choice.
            this.AcceptButton = btnFind;
            this.CancelButton = btnCancel;
            // The first search runs with the box still empty, so the list is filled before the
            // user types.
            this.Load += (s, e) => Search();
        }

        /// <summary>The contact selected; empty when none was.</summary>
        public Guid ContactID { get; private set; }

        /// <summary>Lists the contacts matching the search text.</summary>
        public void Search()
        {
            lvContacts.Items.Clear();
            // Surrounding spaces are trimmed, so "  Smith " searches for "Smith".
            foreach (ClientsStruct c in m_oAppObject.LocalDataAccess.FindContacts(txtSearch.Text.Trim()))
            {
                ListViewItem item = new ListViewItem(new[] { c.Name, c.City, c.Phone });
                // SelectContact reads this ID back from the Tag, so every row must carry a Guid.
                item.Tag = c.ClientID;
                lvContacts.Items.Add(item);
            }
            // Selecting the first match lets Select work at once, without clicking a row.
            if (lvContacts.Items.Count > 0)
                lvContacts.Items[0].Selected = true;
        }

        private void SelectContact()
        {
            // With no row selected the click does nothing: the dialog stays open and ContactID
            // keeps its value.
            if (lvContacts.SelectedItems.Count == 0)
            {
                return;
            }
            this.ContactID = (Guid)lvContacts.SelectedItems[0].Tag;
            // Setting DialogResult closes the modal form and returns OK to the caller.
            this.DialogResult = DialogResult.OK;
        }
    }
}
