using System;
using System.Windows.Forms;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// A progress display with a bar, a label and an optional cancel button, driven from the
    /// thread doing the work.
    /// </summary>
    public interface IASIProgressCallback4 : IASIProgressCallback2
    {
        bool UICreated { get; }
        bool HandlesExceptions { get; }
        void InitializeByDelegateOnly();
        void SetMin(int Min);
        void SetMax(int Max);
        void SetCurrentValue(int Value);
        void TerminateByDelegateOnly();
        object Invoke(Delegate method, params object[] args);
        object Invoke(Delegate method);
        void CancelButtonEnable(bool Value);
        void SetLabelValue(string Value);
        void AbortWorkWithOptionalMessage(string Message);
        void TerminateWithoutDelegate();
        void SetProgressBarStyle(ProgressBarStyle progressStyle);
    }
}
