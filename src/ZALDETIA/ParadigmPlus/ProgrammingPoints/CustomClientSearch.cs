using System;
using System.Drawing;
using System.Windows.Forms;

using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// A customer's own client search for a new quote: the programming point fills in the result
    /// and the client it picked.
    /// </summary>
    public class CustomClientSearch
    {
        public CustomClientSearch(clsApplicationObject AppObject, clsQuotation Quote, Icon FormIcon)
        {
            this.AppObject = AppObject;
            this.Quote = Quote;
            this.FormIcon = FormIcon;
            this.EResult = DialogResult.Cancel;
        }

        public clsApplicationObject AppObject { get; private set; }
        public clsQuotation Quote { get; private set; }
        public Icon FormIcon { get; private set; }
        public DialogResult EResult { get; set; }
        public Guid ClientID { get; set; }
        public string IntegrationID { get; set; }
    }
}
