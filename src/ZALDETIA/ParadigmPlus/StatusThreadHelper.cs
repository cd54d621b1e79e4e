/*
 * Runs a progress dialog on its own UI thread so that long work on another thread can report
 * progress through the callback interface. The constructor starts that thread and blocks until the
 * dialog's window handle exists, so the dialog field is set by the time the constructor returns.
 * The callback members check whether the dialog is null or disposed, marshal onto the dialog
 * thread with Invoke, and then forward to the dialog. When the dialog is gone, the methods do
 * nothing, and the properties report cancelled, exceptions handled and UI not created.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus
{
    public class StatusThreadHelper : IASIProgressCallback4
    {
        private string m_sFormTitle = String.Empty;
        private Thread oQuoteOpenProgressDialogThread;
        private clsApplicationObject m_AppObject;
        private ZALDETIAThreadBox4 oQuoteOpenProgressDialog;
        /// <summary>
        /// Starts unsignaled; the dialog thread sets it once the form's handle exists, and it is
        /// never reset, so it releases only the single wait in the constructor.
        /// </summary>
        private readonly ManualResetEvent m_oDialogReady = new ManualResetEvent(false);

        /// <summary>
        /// Pass in the title of the progress dialog box.
        /// </summary>
        public StatusThreadHelper(clsApplicationObject AppObject, string FormTitle)
        {
            this.m_AppObject = AppObject;
            this.m_sFormTitle = FormTitle;
            // A dedicated thread owns the form and its message loop, so the dialog stays
            // responsive while the creating thread is busy.
            this.oQuoteOpenProgressDialogThread = new Thread(new ThreadStart(this.QuoteOpenProgressDialogThread));
            this.oQuoteOpenProgressDialogThread.Name = "StatusThread";
            // The dialog thread takes the caller's formatting culture as its UI culture, so
            // resource strings on the dialog resolve in that culture.
            this.oQuoteOpenProgressDialogThread.CurrentUICulture = CultureInfo.CurrentCulture;
            this.oQuoteOpenProgressDialogThread.Start();
            // Blocks until the dialog thread signals, which happens when the form's handle is
            // created, normally during Application.Run.
            this.m_oDialogReady.WaitOne();
        }

        private void QuoteOpenProgressDialogThread()
        {
            this.oQuoteOpenProgressDialog = new ZALDETIAThreadBox4(string.Empty, this.m_sFormTitle);
            // The handler is attached before the IsHandleCreated check. A handle created during
            // construction raises no later event, so the check below covers that case.
            this.oQuoteOpenProgressDialog.HandleCreated += (s, e) => this.m_oDialogReady.Set();
            if (this.oQuoteOpenProgressDialog.IsHandleCreated)
            {
                this.m_oDialogReady.Set();
            }

            this.oQuoteOpenProgressDialog.SetProgressBarStyle(ProgressBarStyle.Marquee);
            this.oQuoteOpenProgressDialog.CancelButtonEnable(false);

            this.oQuoteOpenProgressDialog.TopMost = true;
            this.oQuoteOpenProgressDialog.StartPosition = FormStartPosition.CenterScreen;
            this.oQuoteOpenProgressDialog.ProgressBarVisible = true;
            this.oQuoteOpenProgressDialog.AnimationVisible = true;
            this.oQuoteOpenProgressDialog.CancelButtonVisible = false;
            this.oQuoteOpenProgressDialog.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.oQuoteOpenProgressDialog.MaximizeBox = false;

            this.oQuoteOpenProgressDialog.SetProgressBarStyle(ProgressBarStyle.Marquee);
            // Sets the default label from a resource format string filled with the configured
            // singular quote name; the translation text below replaces it when it is non-empty.
            this.oQuoteOpenProgressDialog.SetLabelValue(string.Format(BraberenQuoteControlsResources.Strings.LoadingQuoteDetails, m_AppObject.AppConfig.SystemNameRetailQuoteSingular));

            if (!String.IsNullOrEmpty(m_AppObject.TranslationConfig.InitializingQuoteDetails))
            {
                this.oQuoteOpenProgressDialog.SetLabelValue(m_AppObject.TranslationConfig.InitializingQuoteDetails);
            }
            
            // Shows the form and pumps messages on this thread until the form closes; the thread
            // then ends.
            Application.Run(new ApplicationContext(this.oQuoteOpenProgressDialog));
        }

        #region "ZALDETIAProgressCallback4 Members"

        /// <summary>
        /// Reports true once the dialog is gone, so a caller polling for cancellation stops instead
        /// of waiting on a window that no longer exists.
        /// </summary>
        public bool Canceled
        {
            get
            {
                if (this.oQuoteOpenProgressDialog == null || this.oQuoteOpenProgressDialog.IsDisposed)
                {
                    return true;
                }
                return this.oQuoteOpenProgressDialog.Canceled;
            }
        }

        public bool UICreated
        {
            get
            {
                if (this.oQuoteOpenProgressDialog == null || this.oQuoteOpenProgressDialog.IsDisposed)
                {
                    return false;
                }
                return this.oQuoteOpenProgressDialog.UICreated;
            }
        }

        /// <summary>
        /// Like Canceled, this defaults to true when the dialog is null or disposed.
        /// </summary>
        public bool HandlesExceptions
        {
            get
            {
                if (this.oQuoteOpenProgressDialog == null || this.oQuoteOpenProgressDialog.IsDisposed)
                {
                    return true;
                }
                return this.oQuoteOpenProgressDialog.HandlesExceptions;
            }
        }

        public void InitializeByDelegateOnly()
        {
        }

        public void SetMin(int Min)
        {
            if (this.oQuoteOpenProgressDialog == null || this.oQuoteOpenProgressDialog.IsDisposed)
            {
                return;
            }
            if (this.oQuoteOpenProgressDialog.InvokeRequired)
            {
                // Invoke blocks the calling thread until the dialog thread has run SetMin. For
                // SetMin(5) from a worker, the re-entrant call sees InvokeRequired false and
                // passes 5 on to the dialog.
                this.oQuoteOpenProgressDialog.Invoke(new MethodInvoker(() =>
                {
                    this.SetMin(Min);
                }));
                return;
            }
            // The form is built before Application.Run creates its handle; this pumps messages
            // every 50 ms until the handle exists, and the bar value is
            // never set on a form without a window.
            while (!this.oQuoteOpenProgressDialog.IsHandleCreated)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }

            this.oQuoteOpenProgressDialog.SetMin(Min);
        }

        public void SetMax(int Max)
        {
            if (this.oQuoteOpenProgressDialog == null || this.oQuoteOpenProgressDialog.IsDisposed)
            {
                return;
            }
            if (this.oQuoteOpenProgressDialog.InvokeRequired)
            {
                this.oQuoteOpenProgressDialog.Invoke(new MethodInvoker(() =>
                {
                    this.SetMax(Max);
                }));
                return;
            }
            // Same 50 ms handle wait as in SetMin; it runs only on the dialog thread, after the
            // Invoke hop.
            while (!this.oQuoteOpenProgressDialog.IsHandleCreated)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }

            this.oQuoteOpenProgressDialog.SetMax(Max);
        }

        public void SetCurrentValue(int Value)
        {
            if (this.oQuoteOpenProgressDialog == null || this.oQuoteOpenProgressDialog.IsDisposed)
            {
                return;
            }
            if (this.oQuoteOpenProgressDialog.InvokeRequired)
            {
                this.oQuoteOpenProgressDialog.Invoke(new MethodInvoker(() =>
                {
                    this.SetCurrentValue(Value);
                }));
                return;
            }
            while (!this.oQuoteOpenProgressDialog.IsHandleCreated)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }

            // The value is passed to the dialog unchanged; the setter does no range check against
            // SetMin or SetMax.
            this.oQuoteOpenProgressDialog.SetCurrentValue(Value);
        }

        public void TerminateByDelegateOnly()
        {
            if (this.oQuoteOpenProgressDialog == null || this.oQuoteOpenProgressDialog.IsDisposed)
            {
                return;
            }
            if (this.oQuoteOpenProgressDialog.InvokeRequired)
            {
                // Runs synchronously on the dialog thread, so this call returns only after the
                // dialog has handled the termination.
                this.oQuoteOpenProgressDialog.Invoke(new MethodInvoker(() =>
                {
                    this.TerminateByDelegateOnly();
                }));
                return;
            }

            while (!this.oQuoteOpenProgressDialog.IsHandleCreated)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }

            this.oQuoteOpenProgressDialog.TerminateByDelegateOnly();
        }

        /// <summary>
        /// Gives callers direct access to the dialog thread. It returns null without running the
        /// delegate when the dialog is null or disposed, so a null result may mean either that.
        /// </summary>
        public object Invoke(Delegate method, params object[] args)
        {
            if (this.oQuoteOpenProgressDialog == null || this.oQuoteOpenProgressDialog.IsDisposed)
            {
                return null;
            }
            // Control.Invoke blocks until the delegate finishes on the dialog thread and returns
            // its result.
            return this.oQuoteOpenProgressDialog.Invoke(method, args);
        }

        public object Invoke(Delegate method)
        {
            if (this.oQuoteOpenProgressDialog == null || this.oQuoteOpenProgressDialog.IsDisposed)
            {
                return null;
            }
            return this.oQuoteOpenProgressDialog.Invoke(method);
        }

        public void CancelButtonEnable(bool Value)
        {
            if (this.oQuoteOpenProgressDialog == null || this.oQuoteOpenProgressDialog.IsDisposed)
            {
                return;
            }
            if (this.oQuoteOpenProgressDialog.InvokeRequired)
            {
                this.oQuoteOpenProgressDialog.Invoke(new MethodInvoker(() =>
                {
                    this.CancelButtonEnable(Value);
                }));
                return;
            }
            while (!this.oQuoteOpenProgressDialog.IsHandleCreated)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }

            this.oQuoteOpenProgressDialog.CancelButtonEnable(Value);
        }

        public void SetLabelValue(string Value)
        {
            if (this.oQuoteOpenProgressDialog == null || this.oQuoteOpenProgressDialog.IsDisposed)
            {
                return;
            }
            if (this.oQuoteOpenProgressDialog.InvokeRequired)
            {
                this.oQuoteOpenProgressDialog.Invoke(new MethodInvoker(() =>
                {
                    this.SetLabelValue(Value);
                }));
                return;
            }
            while (!this.oQuoteOpenProgressDialog.IsHandleCreated)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }

            this.oQuoteOpenProgressDialog.SetLabelValue(Value);
        }

        public void AbortWorkWithOptionalMessage(string Message)
        {
            if (this.oQuoteOpenProgressDialog == null || this.oQuoteOpenProgressDialog.IsDisposed)
            {
                return;
            }

            if (this.oQuoteOpenProgressDialog.InvokeRequired)
            {
                this.oQuoteOpenProgressDialog.Invoke(new MethodInvoker(() =>
                {
                    this.AbortWorkWithOptionalMessage(Message);
                }));
                // After the synchronous hop, the calling thread pumps its own message queue once
                // before returning.
                Application.DoEvents();
                return;
            }
            while (!this.oQuoteOpenProgressDialog.IsHandleCreated)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }

            this.oQuoteOpenProgressDialog.AbortWorkWithOptionalMessage(Message);
        }

        public void TerminateWithoutDelegate()
        {
            if (this.oQuoteOpenProgressDialog == null || this.oQuoteOpenProgressDialog.IsDisposed)
            {
                return;
            }
            // Marshalling happens only while the dialog thread is alive. Otherwise the call falls
            // through and runs on the current thread.
            if (this.oQuoteOpenProgressDialog.InvokeRequired && this.oQuoteOpenProgressDialogThread.IsAlive)
            {
                // BeginInvoke queues the call without waiting, so the caller can return before the
                // dialog has terminated.
                this.oQuoteOpenProgressDialog.BeginInvoke(new MethodInvoker(() =>
                {
                    this.TerminateWithoutDelegate();
                }));
                Application.DoEvents();
                return;
            }
            while (!this.oQuoteOpenProgressDialog.IsHandleCreated)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }

            this.oQuoteOpenProgressDialog.TerminateWithoutDelegate();
        }

        /// <summary>
        /// Like the other setters, this switches threads first and waits for the handle, so the
        /// style is applied on the thread that owns the form.
        /// </summary>
        public void SetProgressBarStyle(System.Windows.Forms.ProgressBarStyle progressStyle)
        {
            if (this.oQuoteOpenProgressDialog == null || this.oQuoteOpenProgressDialog.IsDisposed)
            {
                return;
            }
            if (this.oQuoteOpenProgressDialog.InvokeRequired)
            {
                this.oQuoteOpenProgressDialog.Invoke(new MethodInvoker(() =>
                {
                    this.SetProgressBarStyle(progressStyle);
                }));
                return;
            }
            while (!this.oQuoteOpenProgressDialog.IsHandleCreated)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }

            this.oQuoteOpenProgressDialog.SetProgressBarStyle(progressStyle);
        }
        #endregion
    }
}
