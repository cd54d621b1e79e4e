/*
 * A small progress dialog that a background job drives: the job sets the bar's range, value and
 * style and the label, then ends the dialog with OK or aborts it. The job reads Canceled to learn
 * whether the user pressed Cancel. The Invoke methods at the end run a delegate on the dialog's
 * own thread, which is where Windows Forms controls must be changed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// A progress dialog with a label, a progress bar and a cancel button; the work closes it when
    /// done, or aborts with a message.
    /// </summary>
    public class ZALDETIAThreadBox4 : Form, IASIProgressCallback4
    {
        private readonly Label lblMessage = new Label { Dock = DockStyle.Top, Height = 40, TextAlign = ContentAlignment.MiddleCenter };
        private readonly ProgressBar pbProgress = new ProgressBar { Dock = DockStyle.Top, Height = 20 };
        private readonly Button btnCancel = new Button { Text = "Cancel", Dock = DockStyle.Bottom };
        /// <summary>
        /// Set by the Cancel button and by AbortWorkWithOptionalMessage; nothing clears it again.
        /// </summary>
        private bool m_bCanceled;

        public ZALDETIAThreadBox4(string Message, string Caption)
        {
            this.Text = Caption;
            this.ClientSize = new Size(360, 95);
            this.ShowInTaskbar = false;
            lblMessage.Text = Message;
            // Sets the flag before closing, so a job checking Canceled after the dialog is gone
            // still sees it.
            btnCancel.Click += (s, e) => { m_bCanceled = true; this.DialogResult = DialogResult.Cancel; this.Close(); };
            this.Controls.Add(btnCancel);
            this.Controls.Add(pbProgress);
            // The control added last is docked first, so the label sits at the top with the bar
            // below it and the button at the bottom.
            this.Controls.Add(lblMessage);
        }

        public bool Canceled { get { return m_bCanceled; } }
        /// <summary>
        /// Unlike ZALDETIAThreadBox2, this does not wait for the dialog to be shown; it reports
        /// only whether the window handle exists yet.
        /// </summary>
        public bool UICreated { get { return this.IsHandleCreated; } }
        /// <summary>The dialog reports no exceptions itself; the work handles them.</summary>
        public bool HandlesExceptions { get { return false; } }
        public bool ProgressBarVisible { get { return pbProgress.Visible; } set { pbProgress.Visible = value; } }
        /// <summary>The marquee of the bar shows that work goes on.</summary>
        public bool AnimationVisible { get; set; }
        public bool CancelButtonVisible { get { return btnCancel.Visible; } set { btnCancel.Visible = value; } }

        public void InitializeByDelegateOnly() { }
        public void SetMin(int Min) { pbProgress.Minimum = Min; }
        public void SetMax(int Max) { pbProgress.Maximum = Max; }
        /// <summary>
        /// The value is clamped into the bar's range, since ProgressBar throws outside it. With
        /// Minimum 0 and Maximum 100, 150 becomes 100 and -5 becomes 0.
        /// </summary>
        public void SetCurrentValue(int Value) { pbProgress.Value = Math.Max(pbProgress.Minimum, Math.Min(pbProgress.Maximum, Value)); }
        public void CancelButtonEnable(bool Value) { btnCancel.Enabled = Value; }
        public void SetLabelValue(string Value) { lblMessage.Text = Value; }
        public void SetProgressBarStyle(ProgressBarStyle progressStyle) { pbProgress.Style = progressStyle; }

        public void TerminateByDelegateOnly()
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        public void TerminateWithoutDelegate()
        {
            // DialogResult is not set here; a dialog shown with ShowDialog and closed this way
            // reports Cancel.
            this.Close();
        }

        public void AbortWorkWithOptionalMessage(string Message)
        {
            // Marks the work canceled before any message, so Canceled is true however the abort
            // ends.
            m_bCanceled = true;
            if (!string.IsNullOrEmpty(Message))
            {
                // The dialog owns the message box, so the box stays above it; with a null or empty
                // message the dialog just closes.
                MessageBox.Show(this, Message, this.Text);
            }
            this.Close();
        }

        /// <summary>
        /// Both overloads forward to Control.Invoke, which runs the delegate on the dialog's thread
        /// and returns its result.
        /// </summary>
        public new object Invoke(Delegate method, params object[] args) { return base.Invoke(method, args); }
        public new object Invoke(Delegate method) { return base.Invoke(method); }
    }
}
