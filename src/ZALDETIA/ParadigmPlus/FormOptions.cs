/*
 * Builds a fixed-size dialog in code that edits a QuickBookOptions object through two text boxes
 * and five check boxes. The constructor lays out the controls and loads them from the options.
 * btnOK_Click copies the values back into that same object, trims the text, and closes with OK.
 * Cancel leaves the options object untouched.
 */
using System;
using System.Windows.Forms;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>
    /// The QuickBooks export options: the vendor, the default item, which documents to create and
    /// where line item names come from. OK writes the choices into the options it was given (the
    /// caller saves them).
    /// </summary>
    public class FormOptions : Form
    {
        /// <summary>
        /// The caller's options object, changed in place and only by btnOK_Click.
        /// </summary>
        private readonly QuickBookOptions m_oOptions;
        private readonly TextBox txtVendorID = new TextBox();
        private readonly TextBox txtItemName = new TextBox();
        private readonly CheckBox chkCreatePO = new CheckBox { Text = "Create purchase order", AutoSize = true };
        private readonly CheckBox chkCreateInvoice = new CheckBox { Text = "Create customer invoice", AutoSize = true };
        private readonly CheckBox chkCreateSalesOrder = new CheckBox { Text = "Create sales order", AutoSize = true };
        private readonly CheckBox chkUseProductCode = new CheckBox { Text = "Use the line item product code as item (configured lines)", AutoSize = true };
        private readonly CheckBox chkUseProductCodeNonConfig = new CheckBox { Text = "Use the line item product code as item (non-configured lines)", AutoSize = true };

        public FormOptions(string QBConnection, QuickBookOptions Options)
        {
            m_oOptions = Options;
            this.Text = "QuickBooks Export Options";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;

            TableLayoutPanel pnl = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Dock = DockStyle.Fill, Padding = new Padding(8) };
            txtVendorID.Width = 220;
            txtItemName.Width = 220;
            pnl.Controls.Add(new Label { Text = "Vendor ID", AutoSize = true, Anchor = AnchorStyles.Left });
            pnl.Controls.Add(txtVendorID);
            pnl.Controls.Add(new Label { Text = "Item name", AutoSize = true, Anchor = AnchorStyles.Left });
            pnl.Controls.Add(txtItemName);
            // Each check box spans both columns, so each one takes a row of its own under the two
            // text rows.
            foreach (CheckBox chk in new[] { chkCreatePO, chkCreateInvoice, chkCreateSalesOrder, chkUseProductCode, chkUseProductCodeNonConfig })
            {
                pnl.Controls.Add(chk);
                pnl.SetColumnSpan(chk, 2);
            }
            FlowLayoutPanel pnlButtons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Dock = DockStyle.Fill };
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            Button btnOK = new Button { Text = "OK" };
            btnOK.Click += new EventHandler(btnOK_Click);
            pnlButtons.Controls.AddRange(new Control[] { btnCancel, btnOK });
            pnl.Controls.Add(pnlButtons);
            pnl.SetColumnSpan(pnlButtons, 2);
            this.Controls.Add(pnl);
            this.AcceptButton = btnOK;
            this.CancelButton = btnCancel;

            // Controls are filled after the layout is built. Assigning null to a TextBox's Text
            // shows an empty box.
            txtVendorID.Text = Options.VendorID;
            txtItemName.Text = Options.ItemName;
            chkCreatePO.Checked = Options.CreatePO;
            chkCreateInvoice.Checked = Options.CreateInvoice;
            chkCreateSalesOrder.Checked = Options.CreateSalesOrder;
            chkUseProductCode.Checked = Options.UseLineItemProductCode;
            chkUseProductCodeNonConfig.Checked = Options.UseLineItemProductCodeForNonConfig;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Trimming stores " ABC " as "ABC". A box holding only spaces is stored as an empty
            // string.
            m_oOptions.VendorID = txtVendorID.Text.Trim();
            m_oOptions.ItemName = txtItemName.Text.Trim();
            m_oOptions.CreatePO = chkCreatePO.Checked;
            m_oOptions.CreateInvoice = chkCreateInvoice.Checked;
            m_oOptions.CreateSalesOrder = chkCreateSalesOrder.Checked;
            m_oOptions.UseLineItemProductCode = chkUseProductCode.Checked;
            m_oOptions.UseLineItemProductCodeForNonConfig = chkUseProductCodeNonConfig.Checked;
            // Closes the dialog with OK. The caller must still save the options, because this form
            // only changes the object in memory.
            this.DialogResult = DialogResult.OK;
        }
    }
}
