// Missing type written from its callers (the customer programming points PeldaRo, part 041: the order check's warnings).
using System.Drawing;
using System.Windows.Forms;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;

namespace PeldaRo
{
    /// <summary>
    /// Lists the problems the order check found. Ignore orders anyway; Cancel goes back to the quote.
    /// </summary>
    public class FormMTNOrderValidationErrors : Form
    {
        /// <summary>
        /// Builds the whole dialog at once: messages is enumerated a single time, in order, giving
        /// one row per error.
        /// </summary>
        public FormMTNOrderValidationErrors(QuoteHeaderErrorList messages, clsApplicationObject appObject)
        {
            Text = Strings.OrderValidation;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(480, 260);
            MinimizeBox = false;
            // The icon is set only when both the application object and its configuration exist;
            // otherwise the form keeps its default icon.
            if (appObject != null && appObject.AppConfig != null)
                Icon = appObject.AppConfig.ApplicationIconActual;

            ListView lvErrors = new ListView { View = View.Details, FullRowSelect = true, HeaderStyle = ColumnHeaderStyle.Nonclickable };
            // The list fills the client area with 10-pixel margins and leaves the strip below y
            // 215 for the buttons. Its anchors make it grow with the form.
            lvErrors.SetBounds(10, 10, 460, 205);
            lvErrors.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lvErrors.Columns.Add("Type", 80);
            lvErrors.Columns.Add("Message", 370);
            foreach (QuoteHeaderError oError in messages)
            {
                lvErrors.Items.Add(new ListViewItem(new[] { oError.ErrorType.ToString(), oError.ErrorMessage }));
            }

            // Both buttons only set DialogResult, which closes the modal form; the caller acts on
            // that result. Escape gives Cancel through CancelButton.
            Button btnIgnore = new Button { Text = "Ignore", DialogResult = DialogResult.Ignore, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            btnIgnore.SetBounds(314, 227, 75, 23);
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            btnCancel.SetBounds(395, 227, 75, 23);
            Controls.AddRange(new Control[] { lvErrors, btnIgnore, btnCancel });
            CancelButton = btnCancel;
        }
    }
}
