/*
 * Blocks the caller with a modal message box while a worker thread runs; once the box is shown, a
 * background watcher starts the worker if needed, joins it, then closes the box.
 */
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// Shows a message while a thread runs, and closes when the thread ends.
    /// </summary>
    public static class ASITBox
    {
        public static void Show(Thread Work, string Message, string Caption)
        {
            using (Form frm = new Form { Text = Caption, ClientSize = new Size(320, 70), FormBorderStyle = FormBorderStyle.FixedDialog, ControlBox = false, StartPosition = FormStartPosition.CenterScreen, ShowInTaskbar = false })
            {
                frm.Controls.Add(new Label { Text = Message, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
                frm.Shown += (s, e) =>
                {
                    Thread oWatcher = new Thread(() =>
                    {
                        // Only an unstarted thread is started; a thread that is already running is
                        // just waited for.
                        if (Work.ThreadState == ThreadState.Unstarted)
                            Work.Start();
                        Work.Join();
                        // Close is posted to the form's thread with BeginInvoke because the
                        // watcher runs on another thread.
                        frm.BeginInvoke(new MethodInvoker(frm.Close));
                    });
                    oWatcher.IsBackground = true;
                    oWatcher.Start();
                };
                frm.ShowDialog();
            }
        }
    }
}
