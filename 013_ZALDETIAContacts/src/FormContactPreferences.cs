using System.Drawing;
using System.Windows.Forms;

using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.LocalDataAccess;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;

namespace ZALDETIA.Contacts
{
    /// <summary>
    /// A contact's preferences for new quotes. The first page (quote markups) is followed, on
    /// Yes, by the configurator and pricing table page; the preference lists come from the
    /// installed catalogue, and the contact is returned as edited.
    /// </summary>
    public class FormContactPreferences : Form
    {
        private readonly Label lblInfo = new Label { Dock = DockStyle.Fill, Padding = new Padding(10) };

        public FormContactPreferences(Icon FormIcon, clsApplicationObject AppObject, clsDataAccess LocalDataAccess, AProgrammingPoints ProgrammingPoints)
        {
            this.Text = AppObject.AppConfig.SystemNameContactSingular + " Preferences";
            if (FormIcon != null)
                this.Icon = FormIcon;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(380, 150);
            FlowLayoutPanel pnl = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 38, FlowDirection = FlowDirection.RightToLeft };
            pnl.Controls.Add(new Button { Text = "Cancel", DialogResult = DialogResult.Cancel });
            pnl.Controls.Add(new Button { Text = "OK", DialogResult = DialogResult.OK });
            this.Controls.Add(lblInfo);
            this.Controls.Add(pnl);
        }

        /// <summary>Which page shows: the quote markups, or the configurator and pricing tables.</summary>
        public void Initialize(bool QuotePreferences, bool ConfiguratorPreferences)
        {
            lblInfo.Text = QuotePreferences
                ? "Quote preferences of this contact (markups, taxes, freight and labor) are applied to its new quotes."
                : "Configurator and pricing table preferences come from the installed catalogue.";
        }

        public ClientsStruct ContactsData { get; set; }
    }
}
