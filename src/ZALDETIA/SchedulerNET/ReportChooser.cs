/*
 * Shows a dialog listing the given reports in a checked list, all ticked at start, with buttons to
 * print the ticked ones or view the highlighted one. The buttons only raise PrintReports or
 * ViewReport, so subscribers do the printing or preview, and Close just ends the dialog with
 * Cancel.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.SchedulerNET
{
    /// <summary>
    /// Lets the user tick the reports to print, or preview the selected one.
    /// </summary>
    public class ReportChooser : Form
    {
        public delegate void OnPrintReportsHandler(ArrayList Reports);
        public delegate void OnViewReportHandler(ActiveReport Report);

        public event OnPrintReportsHandler PrintReports;
        public event OnViewReportHandler ViewReport;

        /// <summary>
        /// Items show their Name property, and CheckOnClick toggles a tick with one click rather
        /// than two.
        /// </summary>
        private readonly CheckedListBox clbReports = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, DisplayMember = "Name" };

        public ReportChooser(ArrayList Reports)
        {
            Text = "Reports";
            Width = 360;
            Height = 300;
            FlowLayoutPanel pnlButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            Button btnClose = new Button { Text = "&Close", DialogResult = DialogResult.Cancel };
            Button btnView = new Button { Text = "&View" };
            Button btnPrint = new Button { Text = "&Print" };
            btnPrint.Click += new EventHandler(btnPrint_Click);
            btnView.Click += new EventHandler(btnView_Click);
            // With right-to-left flow, Close sits at the right edge, then View, then Print.
            pnlButtons.Controls.AddRange(new Control[] { btnClose, btnView, btnPrint });
            Controls.Add(clbReports);
            Controls.Add(pnlButtons);
            CancelButton = btnClose;
            foreach (object oReport in Reports)
                clbReports.Items.Add(oReport, true);
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            // Raised only with a listener and at least one tick, and the ticked items are copied
            // in list order.
            if (PrintReports != null && clbReports.CheckedItems.Count > 0)
                PrintReports(new ArrayList(clbReports.CheckedItems));
        }

        private void btnView_Click(object sender, EventArgs e)
        {
            // View takes the highlighted item, ticked or not, and an item that is not an
            // ActiveReport gives null and is ignored.
            ActiveReport oReport = clbReports.SelectedItem as ActiveReport;
            if (ViewReport != null && oReport != null)
                ViewReport(oReport);
        }
    }
}
