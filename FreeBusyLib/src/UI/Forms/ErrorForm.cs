/*
 * The message box for errors found by the background worker (the data concurrency error). It is
 * created and shown from the worker thread, so ShowDialog hands the dialog to the thread of the
 * program's first open form and waits there for the user, while the worker waits for it to close.
 */
using System;
using System.Windows.Forms;

namespace FreeBusyLib.UI.Forms
{
	/// <summary>
	/// A MessageForm that may be shown from any thread.
	/// </summary>
	public class ErrorForm : MessageForm
	{
		private delegate DialogResult ShowDialogInvoker();

		public ErrorForm(string message) : base(message)
		{
		}

		/// <summary>
		/// Shows the dialog on the UI thread: when the first open form belongs to another thread,
		/// the call is marshalled to it through Invoke; otherwise it is shown here.
		/// </summary>
		public new DialogResult ShowDialog()
		{
			Form mainForm = Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null;
			if (mainForm != null && mainForm.InvokeRequired)
			{
				return (DialogResult)mainForm.Invoke(new ShowDialogInvoker(base.ShowDialog));
			}
			return base.ShowDialog();
		}
	}
}
