/*
 * Stand-in for the CYVETO Windows UI framework's progress form, written from its callers. The
 * form runs its Task's Run on a background thread and shows the task's Description, its latest
 * progress message and a progress bar. With AutoStart the task starts as soon as the form is
 * shown. When Run returns, DialogResult becomes OK for true and Abort for false or an exception,
 * which closes the form when AutoClose is on. Without CancelEnabled the user cannot close the form
 * while the task runs.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace CYVETO.Framework.WindowsUI.Threading
{
	public class ProgressForm : Form
	{
		private readonly Label descriptionLabel;
		private readonly Label messageLabel;
		private readonly ProgressBar progressBar;

		private ProgressWorker task;
		private bool autoStart = true;
		private bool autoClose = true;
		private bool allowBubbleExceptions;
		private bool cancelEnabled = true;
		private bool finished;

		public ProgressForm()
		{
			this.Text = Application.ProductName;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.ClientSize = new Size(380, 95);

			descriptionLabel = new Label();
			descriptionLabel.Name = "descriptionLabel";
			descriptionLabel.Font = new Font(this.Font, FontStyle.Bold);
			descriptionLabel.AutoEllipsis = true;
			descriptionLabel.SetBounds(12, 12, 356, 18);

			messageLabel = new Label();
			messageLabel.Name = "messageLabel";
			messageLabel.AutoEllipsis = true;
			messageLabel.SetBounds(12, 36, 356, 18);

			progressBar = new ProgressBar();
			progressBar.Name = "progressBar";
			progressBar.Minimum = 0;
			progressBar.Maximum = 100;
			progressBar.SetBounds(12, 60, 356, 20);

			this.Controls.Add(descriptionLabel);
			this.Controls.Add(messageLabel);
			this.Controls.Add(progressBar);
		}

		#region Properties

		/// <summary>
		/// The work to run; its Description heads the form.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ProgressWorker Task
		{
			get { return task; }
			set
			{
				task = value;
				descriptionLabel.Text = task == null ? string.Empty : task.Description;
			}
		}

		/// <summary>
		/// Start the task as soon as the form is shown.
		/// </summary>
		[DefaultValue(true)]
		public bool AutoStart
		{
			get { return autoStart; }
			set { autoStart = value; }
		}

		/// <summary>
		/// Close the form as soon as the task has finished.
		/// </summary>
		[DefaultValue(true)]
		public bool AutoClose
		{
			get { return autoClose; }
			set { autoClose = value; }
		}

		/// <summary>
		/// An exception from the task counts as failure; this form hands it on nowhere else.
		/// </summary>
		[DefaultValue(false)]
		public bool AllowBubbleExceptions
		{
			get { return allowBubbleExceptions; }
			set { allowBubbleExceptions = value; }
		}

		/// <summary>
		/// Whether the user may close the form while the task runs.
		/// </summary>
		[DefaultValue(true)]
		public bool CancelEnabled
		{
			get { return cancelEnabled; }
			set { cancelEnabled = value; }
		}

		#endregion

		#region Running the task

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			if (autoStart && task != null)
			{
				task.ProgressChanged += new EventHandler<ProgressChangedEventArgs>(task_ProgressChanged);
				Thread worker = new Thread(new ThreadStart(RunTask));
				worker.Name = "ProgressForm task";
				worker.IsBackground = true;
				worker.Start();
			}
		}

		/// <summary>
		/// Runs on the worker thread and hands the outcome to the UI thread.
		/// </summary>
		private void RunTask()
		{
			bool succeeded = false;
			try
			{
				succeeded = task.Run();
			}
			catch (Exception)
			{
				// A failed task ends with Abort, like one whose Run returns false.
			}
			task.ProgressChanged -= new EventHandler<ProgressChangedEventArgs>(task_ProgressChanged);
			PostToForm(delegate { TaskFinished(succeeded); });
		}

		private void task_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			PostToForm(delegate
			{
				messageLabel.Text = e.Message;
				progressBar.Value = Math.Max(progressBar.Minimum, Math.Min(progressBar.Maximum, e.Percent));
			});
		}

		/// <summary>
		/// Queues work for the UI thread; dropped once the form is gone.
		/// </summary>
		private void PostToForm(MethodInvoker work)
		{
			try
			{
				if (!this.IsDisposed && this.IsHandleCreated)
					this.BeginInvoke(work);
			}
			catch (InvalidOperationException)
			{
				// The window was destroyed between the check and the call; nothing to show.
			}
		}

		private void TaskFinished(bool succeeded)
		{
			finished = true;
			if (autoClose)
			{
				// Setting DialogResult ends a modal form; a modeless one is closed explicitly.
				this.DialogResult = succeeded ? DialogResult.OK : DialogResult.Abort;
				if (!this.Modal)
					this.Close();
			}
		}

		#endregion

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);
			if (!finished && !cancelEnabled && e.CloseReason == CloseReason.UserClosing)
				e.Cancel = true;
		}
	}
}
