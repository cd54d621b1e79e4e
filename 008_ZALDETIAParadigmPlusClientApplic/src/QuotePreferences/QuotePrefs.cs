using System.Drawing;
using System.Windows.Forms;

using ZALDETIA.ApplicationConfiguration;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Preferences;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.LocalDataAccess;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;
using ZALDETIA.User;

namespace ZALDETIA.QuotePreferences
{
    /// <summary>
    /// A quote's preferences: the markup type on the first page; Next (Yes) goes on to the
    /// configurator and pricing table page of the configurator given.
    /// </summary>
    public class QuotePrefs : Form
    {
        private readonly clsQuotation m_oQuote;
        private readonly ComboBox cboMarkupType = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };

        public QuotePrefs(clsDataAccess LocalDataAccess, ConfiguratorStruct Configurator, PreferenceTypes PreferenceType, clsQuotation Quote, clsUser User,
            bool ReadOnly, bool GlobalChanges, bool EnableGCCustomerTaxes, bool UseProductGroupDates, bool ShowPricingTab,
            clsApplicationConfiguration AppConfig, clsApplicationObject AppObject, AProgrammingPoints ProgrammingPoints, bool QuotePage, bool ConfiguratorPage)
        {
            m_oQuote = Quote;
            this.StartPosition = FormStartPosition.CenterParent;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ClientSize = new Size(360, 120);
            if (QuotePage)
            {
                this.Controls.Add(new Label { Text = "Markup type:", Location = new Point(10, 13), AutoSize = true });
                cboMarkupType.SetBounds(120, 10, 220, 21);
                cboMarkupType.Items.AddRange(System.Enum.GetNames(typeof(MarkupTypes)));
                cboMarkupType.SelectedItem = Quote.MarkupType.ToString();
                this.Controls.Add(cboMarkupType);
            }
            else
            {
                this.Controls.Add(new Label { Text = "Configurator: " + Configurator.ConfiguratorName + " (PK " + Configurator.PKVersion + ")", Location = new Point(10, 13), AutoSize = true });
            }
            FlowLayoutPanel pnl = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 38, FlowDirection = FlowDirection.RightToLeft };
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            Button btnOK = new Button { Text = "OK" };
            btnOK.Click += (s, e) => Accept(DialogResult.OK);
            pnl.Controls.Add(btnCancel);
            pnl.Controls.Add(btnOK);
            if (QuotePage)
            {
                Button btnNext = new Button { Text = "Next >" };
                btnNext.Click += (s, e) => Accept(DialogResult.Yes);
                pnl.Controls.Add(btnNext);
            }
            this.Controls.Add(pnl);
            this.AcceptButton = btnOK;
            this.CancelButton = btnCancel;
        }

        private void Accept(DialogResult Result)
        {
            if (cboMarkupType.SelectedItem != null)
                m_oQuote.SetMarkupType((MarkupTypes)System.Enum.Parse(typeof(MarkupTypes), (string)cboMarkupType.SelectedItem));
            this.DialogResult = Result;
        }
    }
}
