/*
 * Shows an OpenFileDialog on its own STA thread and blocks the caller until the dialog closes,
 * then returns the result.
 */
using System.Threading;
using System.Windows.Forms;

namespace ZALDETIA.DealerIntegration.Framework
{
	public class Invoker
	{
		public OpenFileDialog InvokeDialog;

		private Thread m_oInvokeThread;
		private DialogResult m_oInvokeResult;

		public Invoker()
		{
			InvokeDialog = new OpenFileDialog();
			m_oInvokeThread = new Thread(new ThreadStart(InvokeMethod));
			// Windows Forms dialogs need a single-threaded apartment, and the state must be set
			// before Start.
			m_oInvokeThread.SetApartmentState(ApartmentState.STA);
			m_oInvokeResult = DialogResult.None;
		}

		public DialogResult Invoke()
		{
			m_oInvokeThread.Start();
			m_oInvokeThread.Join();
			return m_oInvokeResult;
		}

		private void InvokeMethod()
		{
			m_oInvokeResult = InvokeDialog.ShowDialog();
		}
	}
}
