/*
 * Stand-in for the CYVETO Windows UI framework's progress worker, written from its callers. A
 * worker is a task that a ProgressForm runs off the UI thread: Run does the work and returns true
 * on success, and reports its progress through OnProgressChanged, which raises ProgressChanged on
 * the worker's thread.
 */
using System;

namespace CYVETO.Framework.WindowsUI.Threading
{
	/// <summary>
	/// A progress report: a message for the user and how far the work is, 0 to 100 percent.
	/// </summary>
	public class ProgressChangedEventArgs : EventArgs
	{
		private readonly string message;
		private readonly int percent;

		public ProgressChangedEventArgs(string message, int percent)
		{
			this.message = message == null ? string.Empty : message;
			this.percent = percent;
		}

		public string Message
		{
			get { return message; }
		}

		public int Percent
		{
			get { return percent; }
		}
	}

	public abstract class ProgressWorker
	{
		private string description = string.Empty;

		/// <summary>
		/// Raised by OnProgressChanged, on the thread that runs Run.
		/// </summary>
		public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

		/// <summary>
		/// What the task does, shown as the heading of the progress form.
		/// </summary>
		public string Description
		{
			get { return description; }
			set { description = value == null ? string.Empty : value; }
		}

		/// <summary>
		/// Does the work; true means it succeeded.
		/// </summary>
		public abstract bool Run();

		protected virtual void OnProgressChanged(ProgressChangedEventArgs e)
		{
			EventHandler<ProgressChangedEventArgs> handler = ProgressChanged;
			if (handler != null)
				handler(this, e);
		}
	}
}
