/*
 * Builds the status window from docked labels, two progress bars and a cancel button. Cancelling,
 * by button or by CancelAutoloader, only records a flag and a reason that other code reads through
 * Canceled and CancelType; nothing here stops a transfer. Each bar moves one step every Division
 * calls, counted from its latest Setup call. Percent, time left and rate are kept apart and
 * rebuilt into one detail line whenever any of them changes.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ZALDETIA.AutoloaderLib
{
    /// <summary>
    /// The autoloader's status window: the file being fetched with its progress, the total progress,
    /// percent, time left and rate, and a cancel button. A silent run never shows it; it still
    /// carries the cancel state.
    /// </summary>
    public class AutoloaderStatusForm : Form
    {
        private readonly Label lblStatus = new Label { Dock = DockStyle.Top, Height = 20 };
        private readonly Label lblFileName = new Label { Dock = DockStyle.Top, Height = 20 };
        private readonly ProgressBar pbFile = new ProgressBar { Dock = DockStyle.Top, Height = 20 };
        private readonly ProgressBar pbTotal = new ProgressBar { Dock = DockStyle.Top, Height = 20 };
        private readonly Label lblDetails = new Label { Dock = DockStyle.Top, Height = 20 };
        private readonly Button btnCancel = new Button { Dock = DockStyle.Bottom, Text = "Cancel" };
        private string m_sPercent = string.Empty, m_sTimeLeft = string.Empty, m_sRate = string.Empty;
        private int m_iFileCalls, m_iFileDivision = 1, m_iTotalCalls, m_iTotalDivision = 1;

        public AutoloaderStatusForm()
        {
            this.Text = "Autoloader";
            this.ClientSize = new Size(420, 150);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            // Docking is laid out from the last control in the collection, so from top to bottom
            // the window shows status, file name, file bar, total bar and details, with Cancel at
            // the bottom.
            this.Controls.AddRange(new Control[] { lblDetails, pbTotal, pbFile, lblFileName, lblStatus, btnCancel });
            btnCancel.Click += (s, e) => CancelAutoloader(AutoloaderBaseCampCancelType.UserCancel);
        }

        public bool Canceled { get; private set; }

        public AutoloaderBaseCampCancelType CancelType { get; private set; }

        public bool UICreated
        {
            // True only while the window has a handle and is not disposed; a window never shown
            // has no handle, so calls cannot be run on its thread.
            get { return this.IsHandleCreated && !this.IsDisposed; }
        }

        public void CancelAutoloader(AutoloaderBaseCampCancelType CancelType)
        {
            this.CancelType = CancelType;
            this.Canceled = true;
        }

        public void SetFileName(string FileName) { lblFileName.Text = FileName; }

        public void UpdateStatus(string Status) { lblStatus.Text = Status; }

        /// <summary>Moves the file bar one step every Division calls (see SetupProgressBar).</summary>
        public void UpdateProgressBar()
        {
            // The prefix increment counts this call first: with Division 4 the bar moves on calls
            // 4, 8, 12 and so on, and once Value reaches Maximum further calls change nothing.
            if (++m_iFileCalls % m_iFileDivision == 0 && pbFile.Value < pbFile.Maximum)
                pbFile.Value++;
        }

        public void UpdateTotalProgressBar()
        {
            if (++m_iTotalCalls % m_iTotalDivision == 0 && pbTotal.Value < pbTotal.Maximum)
                pbTotal.Value++;
        }

        public void SetupProgressBar(int Value, int Maximum, int Division)
        {
            // Maximum is set before Value so a Value up to the new Maximum is accepted; the call
            // count restarts, and a Division below 1 becomes 1, one step per call.
            pbFile.Maximum = Maximum;
            pbFile.Value = Value;
            m_iFileCalls = 0;
            m_iFileDivision = Division < 1 ? 1 : Division;
        }

        public void SetupTotalProgressBar(int Value, int Maximum, int Division)
        {
            pbTotal.Maximum = Maximum;
            pbTotal.Value = Value;
            m_iTotalCalls = 0;
            m_iTotalDivision = Division < 1 ? 1 : Division;
        }

        public void SetPercentCompleted(string Percent) { m_sPercent = Percent; ShowDetails(); }

        public void SetEstTimeLeft(string TimeLeft) { m_sTimeLeft = TimeLeft; ShowDetails(); }

        public void SetTransferRate(string Rate) { m_sRate = Rate; ShowDetails(); }

        public void EnableCancelBtn() { btnCancel.Enabled = true; }

        private void ShowDetails()
        {
            // For example, "50", "0:10" and "120" show as "50%   0:10   120 KB/s", so callers pass
            // bare values.
            lblDetails.Text = m_sPercent + "%   " + m_sTimeLeft + "   " + m_sRate + " KB/s";
        }
    }
}
