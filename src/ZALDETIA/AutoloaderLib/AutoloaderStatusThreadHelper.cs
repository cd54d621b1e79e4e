/*
 * Binds each update method of one status window to a delegate once, in the constructor, so the
 * download thread can pass those delegates with their arguments to be run on the window's thread.
 * The delegates are kept as plain Delegate, so arguments are only checked when a delegate is
 * invoked: the two setup delegates take Value, Maximum and Division as three ints, and the text
 * delegates take one string.
 */
using System;

namespace ZALDETIA.AutoloaderLib
{
    /// <summary>
    /// The autoloader's status window with the delegates of its updates, which the download thread
    /// runs on the window's thread (Autoloader.RunDelegateOnThreadedUI).
    /// </summary>
    public class AutoloaderStatusThreadHelper
    {
        public AutoloaderStatusThreadHelper(AutoloaderStatusForm ThreadedUI)
        {
            this.oThreadedUI = ThreadedUI;
            // The bar maxima start at 1000 each, the AutoloaderStatus defaults.
            this.oTStatus = new AutoloaderStatus();
            this.oDSetFileName = new Action<string>(ThreadedUI.SetFileName);
            this.oDUpdateStatus = new Action<string>(ThreadedUI.UpdateStatus);
            this.oDUpdateProgressBar = new Action(ThreadedUI.UpdateProgressBar);
            this.oDUpdateTotalProgressBar = new Action(ThreadedUI.UpdateTotalProgressBar);
            this.oDSetupSetupProgressBar = new Action<int, int, int>(ThreadedUI.SetupProgressBar);
            this.oDSetupSetupTotalProgressBar = new Action<int, int, int>(ThreadedUI.SetupTotalProgressBar);
            this.oDSetPercentCompleted = new Action<string>(ThreadedUI.SetPercentCompleted);
            this.oDSetEstTimeLeft = new Action<string>(ThreadedUI.SetEstTimeLeft);
            this.oDSetTransferRate = new Action<string>(ThreadedUI.SetTransferRate);
            this.oDEnableCancelBtn = new Action(ThreadedUI.EnableCancelBtn);
            // Lets the download thread record a cancel the same way the window's Cancel button
            // does, but with a reason of its choosing.
            this.oDCancelAutoloader = new Action<AutoloaderBaseCampCancelType>(ThreadedUI.CancelAutoloader);
        }

        public AutoloaderStatusForm oThreadedUI { get; private set; }

        public AutoloaderStatus oTStatus { get; private set; }

        public Delegate oDSetFileName { get; private set; }
        public Delegate oDUpdateStatus { get; private set; }
        public Delegate oDUpdateProgressBar { get; private set; }
        public Delegate oDUpdateTotalProgressBar { get; private set; }
        public Delegate oDSetupSetupProgressBar { get; private set; }
        public Delegate oDSetupSetupTotalProgressBar { get; private set; }
        public Delegate oDSetPercentCompleted { get; private set; }
        public Delegate oDSetEstTimeLeft { get; private set; }
        public Delegate oDSetTransferRate { get; private set; }
        public Delegate oDEnableCancelBtn { get; private set; }
        public Delegate oDCancelAutoloader { get; private set; }
    }
}
