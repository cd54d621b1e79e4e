using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// A waiting dialog without progress lines; the worker closes it by setting DialogResult
    /// (marshalled to the dialog's thread).
    /// </summary>
    public class ZALDETIAThreadBox5 : Form
    {
        public delegate void NoParameterDelegate();

        private readonly Label lblMessage;
        private readonly ManualResetEvent m_evShown = new ManualResetEvent(false);

        public ZALDETIAThreadBox5(string Message, string Caption)
        {
            this.Text = Caption;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ControlBox = false;
            this.ClientSize = new Size(320, 80);
            lblMessage = new Label { Text = Message, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
            this.Controls.Add(lblMessage);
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

        /// <summary>Starts the wait: a new line after the message (as ZALDETIAThreadBox2 does).</summary>
        public void InitializeByDelegateOnly()
        {
            lblMessage.Text += Environment.NewLine;
        }

        /// <summary>Closes the dialog with OK (the work is done).</summary>
        public void TerminateByDelegateOnly()
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        public new DialogResult DialogResult
        {
            get { return base.DialogResult; }
            set
            {
                if (this.InvokeRequired)
                    this.Invoke(new MethodInvoker(() => base.DialogResult = value));
                else
                    base.DialogResult = value;
            }
        }
    }
}
