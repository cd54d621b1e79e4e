/*
 * Builds a fixed dialog with one labelled text box per entry of FIELDS and edits a contact's
 * shipping fields. Setting ContactsData fills each box from the shipping value, or from the main
 * value when the shipping one is null. Save and New Quote both go through Accept, which requires a
 * name, writes every box back into the Ship fields, and closes with OK. CreateNewQuote tells which
 * button was used, and CreateContactChecked reports the box that only the new-quote workflow
 * shows.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.LocalDataAccess;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;
using ZALDETIA.User;

namespace ZALDETIA.Contacts
{
    /// <summary>
    /// Enters or edits a contact: name, address, phone and e-mail. In the new quote workflow the
    /// contact is the quote's shipping contact, saved as a contact only when Create Contact is
    /// ticked.
    /// </summary>
    public class frmContacts : Form
    {
        /// <summary>
        /// The position of each label here is also the index of its text box in ContactsData and
        /// Accept, so reordering this list changes which contact field each box shows and saves.
        /// </summary>
        private static readonly string[] FIELDS = { "Name", "Address", "Address 2", "City", "State", "Zip", "Country", "Phone", "Mobile phone", "Fax", "E-mail" };
        private readonly TextBox[] m_txtFields = new TextBox[FIELDS.Length];
        private readonly CheckBox chkCreateContact = new CheckBox { AutoSize = true };
        private readonly Button btnSave = new Button { Text = "Save" };
        private readonly Button btnNewQuote = new Button { Text = "New Quote", Visible = false };
        private readonly Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
        private ClientsStruct m_oContact;

        public frmContacts(Icon FormIcon, clsDataAccess LocalDataAccess, clsUser User, bool DiscountCodesVisible, bool UseCustomerListPriceCodes,
            string ContactSingular, clsApplicationObject AppObject, AProgrammingPoints ProgrammingPoints)
            : this(FormIcon, LocalDataAccess, User, DiscountCodesVisible, UseCustomerListPriceCodes, ContactSingular, AppObject, ProgrammingPoints, false)
        {
        }

        /// <param name="NewQuoteWorkflow">Shows Create Contact: the contact is for a new quote.</param>
        public frmContacts(Icon FormIcon, clsDataAccess LocalDataAccess, clsUser User, bool DiscountCodesVisible, bool UseCustomerListPriceCodes,
            string ContactSingular, clsApplicationObject AppObject, AProgrammingPoints ProgrammingPoints, bool NewQuoteWorkflow)
        {
            string sContact = string.IsNullOrEmpty(ContactSingular) ? AppObject.AppConfig.SystemNameContactSingular : ContactSingular;
            this.Text = sContact;
            if (FormIcon != null)
                this.Icon = FormIcon;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            // Each row is 26 pixels tall. With 11 fields, y ends at 10 + 11 × 26 = 296, which
            // places the check box there and the buttons 30 pixels lower at 326.
            int y = 10;
            for (int i = 0; i < FIELDS.Length; i++)
            {
                this.Controls.Add(new Label { Text = FIELDS[i] + ":", Location = new Point(10, y + 3), AutoSize = true });
                // Spaces and hyphens are dropped from the control name, so "Address 2" becomes
                // txtAddress2 and "E-mail" becomes txtEmail.
                m_txtFields[i] = new TextBox { Name = "txt" + FIELDS[i].Replace(" ", string.Empty).Replace("-", string.Empty) };
                m_txtFields[i].SetBounds(110, y, 260, 20);
                this.Controls.Add(m_txtFields[i]);
                y += 26;
            }
            chkCreateContact.Text = "Create " + sContact;
            chkCreateContact.Location = new Point(110, y);
            // Outside the new-quote workflow the box is both hidden and unchecked, so
            // CreateContactChecked then reports false.
            chkCreateContact.Visible = NewQuoteWorkflow;
            chkCreateContact.Checked = NewQuoteWorkflow;
            this.Controls.Add(chkCreateContact);
            y += 30;
            btnNewQuote.SetBounds(110, y, 80, 25);
            btnSave.SetBounds(200, y, 80, 25);
            btnCancel.SetBounds(290, y, 80, 25);
            // Both buttons run the same checks and field copy and differ only in the
            // CreateNewQuote flag.
            btnSave.Click += (s, e) => Accept(false);
            btnNewQuote.Click += (s, e) => Accept(true);
            this.Controls.AddRange(new Control[] { btnNewQuote, btnSave, btnCancel });
            this.AcceptButton = btnSave;
            this.CancelButton = btnCancel;
            // The height leaves 35 pixels under the buttons; with 11 fields that is 326 + 35 =
            // 361.
            this.ClientSize = new Size(385, y + 35);
        }

        /// <summary>The contact shown; after OK, the contact as entered (shipping fields).</summary>
        public ClientsStruct ContactsData
        {
            get { return m_oContact; }
            set
            {
                m_oContact = value;
                // The ?? operator falls back only on null: an empty shipping field stays empty and
                // does not show the main value. The order of the values must follow FIELDS.
                string[] values = { value.ShipName ?? value.Name, value.ShipAddr1 ?? value.Addr1, value.ShipAddr2 ?? value.Addr2, value.ShipCity ?? value.City, value.ShipState ?? value.State,
                    value.ShipZip ?? value.Zip, value.ShipCountry ?? value.Country, value.ShipPhone ?? value.Phone, value.ShipMobilePhone ?? value.MobilePhone, value.ShipFax ?? value.Fax, value.ShipEmail ?? value.Email };
                for (int i = 0; i < values.Length; i++)
                    m_txtFields[i].Text = values[i] ?? string.Empty;
            }
        }

        public bool CreateContactChecked { get { return chkCreateContact.Checked; } }
        public bool CreateNewQuote { get; private set; }
        public string SaveButtonName { get { return btnSave.Text; } set { btnSave.Text = value; } }
        public int SaveButtonWidth { get { return btnSave.Width; } set { btnSave.Width = value; } }
        public bool ShowSaveButton { get { return btnSave.Visible; } set { btnSave.Visible = value; } }
        public bool ShowNewQuoteButton { get { return btnNewQuote.Visible; } set { btnNewQuote.Visible = value; } }

        private void Accept(bool NewQuote)
        {
            // A name made only of spaces counts as blank. The message keeps the dialog open and
            // leaves the contact unchanged.
            if (m_txtFields[0].Text.Trim().Length == 0)
            {
                MessageBox.Show(this, "Enter a name.", this.Text);
                return;
            }
            ClientsStruct c = m_oContact;
            // Only the name is trimmed; the other fields are stored exactly as typed. The main,
            // non-shipping fields are never written here.
            c.ShipName = m_txtFields[0].Text.Trim();
            c.ShipAddr1 = m_txtFields[1].Text;
            c.ShipAddr2 = m_txtFields[2].Text;
            c.ShipCity = m_txtFields[3].Text;
            c.ShipState = m_txtFields[4].Text;
            c.ShipZip = m_txtFields[5].Text;
            c.ShipCountry = m_txtFields[6].Text;
            c.ShipPhone = m_txtFields[7].Text;
            c.ShipMobilePhone = m_txtFields[8].Text;
            c.ShipFax = m_txtFields[9].Text;
            c.ShipEmail = m_txtFields[10].Text;
            m_oContact = c;
            // The flag is set before DialogResult, which closes the form, so the caller reads it
            // after the dialog returns.
            this.CreateNewQuote = NewQuote;
            this.DialogResult = DialogResult.OK;
        }
    }
}
