using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// A progress dialog shown while work runs on another thread: the work adds status lines and
    /// closes the dialog through the delegates; Cancel marks it canceled. Messages can be shown
    /// above the dialog's owner after it closed.
    /// </summary>
    public class ZALDETIAThreadBox2 : Form, IASIProgressCallback2
    {
        public delegate void UpdateStatusMessageDelegate(string Message);
        public delegate void NoParameterDelegate();

        private readonly TextBox txtStatus;
        private readonly Button btnCancel;
        private readonly ManualResetEvent m_evShown = new ManualResetEvent(false);
        private volatile bool m_bCanceled;

        public ZALDETIAThreadBox2(string Message, string Caption)
        {
            this.Text = Caption;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;
            this.ClientSize = new Size(400, 200);
            txtStatus = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill, Text = Message };
            btnCancel = new Button { Text = "Cancel", Dock = DockStyle.Bottom };
            btnCancel.Click += (s, e) => { m_bCanceled = true; this.DialogResult = DialogResult.Cancel; };
            this.Controls.Add(txtStatus);
            this.Controls.Add(btnCancel);
            this.Shown += (s, e) => m_evShown.Set();
        }

        /// <summary>
        /// True once the dialog is on screen; a worker asking before that waits for it (at most
        /// half a minute), so a fast worker's close request is not lost.
        /// </summary>
        public bool UICreated
        {
            get
            {
                m_evShown.WaitOne(TimeSpan.FromSeconds(30));
                return this.IsHandleCreated && !this.IsDisposed;
            }
        }

        public bool Canceled
        {
            get { return m_bCanceled; }
        }

        public void ResizeForm(Size NewSize)
        {
            this.ClientSize = NewSize;
        }

        public void InitializeByDelegateOnly()
        {
            txtStatus.AppendText(Environment.NewLine);
        }

        public void SetTextByDelegateOnly(string Message)
        {
            txtStatus.AppendText(Environment.NewLine + Message);
        }

        /// <summary>Closes the dialog with OK (the work is done).</summary>
        public void TerminateByDelegateOnly()
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>Shows a message box over the given window.</summary>
        public void ShowMessageAboveMe(IWin32Window Owner, string Message, string Caption)
        {
            MessageBox.Show(Owner, Message, Caption);
        }
    }
}
