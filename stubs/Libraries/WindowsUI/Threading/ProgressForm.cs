/*
 * Stand-in for the CYVETO Windows UI framework's progress form, written from its callers. The
 * form runs its Task's Run on a background thread and shows the task's Description, its latest
 * progress message and a progress bar. With AutoStart the task starts as soon as the form is
 * shown; otherwise the Start button starts it. When Run returns, DialogResult becomes OK for true
 * and Abort for false or an exception; with AutoClose the form then closes, otherwise it shows the
 * outcome and its button closes it. An exception from Run counts as failure; with
 * AllowBubbleExceptions on, the form also closes and hands the exception to the UI thread's
 * exception handling (Application.OnThreadException, where an exception thrown by a UI event
 * handler goes; a throw inside a BeginInvoke callback would be swallowed by Mono). Cancel (allowed by
 * CancelEnabled) closes the form with DialogResult.Cancel and ignores the rest of the task's
 * reports; the task itself cannot be stopped and finishes in the background.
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
		private readonly Button actionButton;

		private ProgressWorker task;
		private bool autoStart = true;
		private bool autoClose = true;
		private bool allowBubbleExceptions;
		private bool cancelEnabled = true;

		private bool running;
		private bool finished;
		private bool abandoned;
		private DialogResult outcome = DialogResult.None;

		public ProgressForm()
		{
			this.Text = Application.ProductName;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.ClientSize = new Size(380, 130);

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

			actionButton = new Button();
			actionButton.Name = "actionButton";
			actionButton.SetBounds(293, 95, 75, 23);
			actionButton.UseVisualStyleBackColor = true;
			actionButton.Click += new EventHandler(actionButton_Click);

			this.Controls.Add(descriptionLabel);
			this.Controls.Add(messageLabel);
			this.Controls.Add(progressBar);
			this.Controls.Add(actionButton);
			UpdateButton();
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
				if (running)
					throw new InvalidOperationException("The task cannot be replaced while it runs.");
				task = value;
				descriptionLabel.Text = task == null ? string.Empty : task.Description;
				UpdateButton();
			}
		}

		/// <summary>
		/// Start the task as soon as the form is shown.
		/// </summary>
		[DefaultValue(true)]
		public bool AutoStart
		{
			get { return autoStart; }
			set { autoStart = value; UpdateButton(); }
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
		/// Hand an exception from the task to the UI thread's exception handling as well as failing.
		/// </summary>
		[DefaultValue(false)]
		public bool AllowBubbleExceptions
		{
			get { return allowBubbleExceptions; }
			set { allowBubbleExceptions = value; }
		}

		/// <summary>
		/// Whether the user may cancel (button or window close) while the task runs.
		/// </summary>
		[DefaultValue(true)]
		public bool CancelEnabled
		{
			get { return cancelEnabled; }
			set { cancelEnabled = value; UpdateButton(); }
		}

		#endregion

		#region Running the task

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			if (autoStart)
				StartTask();
		}

		private void StartTask()
		{
			if (running || finished || task == null)
				return;
			running = true;
			descriptionLabel.Text = task.Description;
			messageLabel.Text = string.Empty;
			progressBar.Value = 0;
			UpdateButton();
			task.ProgressChanged += new EventHandler<ProgressChangedEventArgs>(task_ProgressChanged);
			Thread worker = new Thread(new ThreadStart(RunTask));
			worker.Name = "ProgressForm task";
			worker.IsBackground = true;
			worker.Start();
		}

		/// <summary>
		/// Runs on the worker thread and hands the outcome to the UI thread.
		/// </summary>
		private void RunTask()
		{
			bool succeeded = false;
			Exception error = null;
			try
			{
				succeeded = task.Run();
			}
			catch (Exception ex)
			{
				error = ex;
			}
			task.ProgressChanged -= new EventHandler<ProgressChangedEventArgs>(task_ProgressChanged);
			PostToForm(delegate { TaskFinished(succeeded, error); });
		}

		private void task_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			PostToForm(delegate { ShowProgress(e); });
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

		private void ShowProgress(ProgressChangedEventArgs e)
		{
			if (abandoned || finished)
				return;
			messageLabel.Text = e.Message;
			progressBar.Value = Math.Max(progressBar.Minimum, Math.Min(progressBar.Maximum, e.Percent));
		}

		private void TaskFinished(bool succeeded, Exception error)
		{
			running = false;
			finished = true;
			if (abandoned)
				return;
			outcome = succeeded && error == null ? DialogResult.OK : DialogResult.Abort;
			if (outcome == DialogResult.OK)
			{
				progressBar.Value = progressBar.Maximum;
				messageLabel.Text = "Completed.";
			}
			else
			{
				messageLabel.Text = error == null ? "Failed." : "Failed: " + error.Message;
			}
			UpdateButton();
			if (autoClose || (error != null && allowBubbleExceptions))
				CloseWith(outcome);
			if (error != null && allowBubbleExceptions)
				Application.OnThreadException(error);
		}

		private void CloseWith(DialogResult result)
		{
			// Setting DialogResult ends a modal form; a modeless one is closed explicitly.
			this.DialogResult = result;
			if (!this.Modal)
				this.Close();
		}

		#endregion

		#region Button and closing

		/// <summary>
		/// Before the run the button starts the task (without AutoStart), during it cancels, and
		/// after it closes the form with the outcome.
		/// </summary>
		private void UpdateButton()
		{
			if (finished)
			{
				actionButton.Text = "Close";
				actionButton.Enabled = true;
			}
			else if (running || autoStart)
			{
				actionButton.Text = "Cancel";
				actionButton.Enabled = cancelEnabled;
			}
			else
			{
				actionButton.Text = "Start";
				actionButton.Enabled = task != null;
			}
		}

		private void actionButton_Click(object sender, EventArgs e)
		{
			if (finished)
				CloseWith(outcome);
			else if (running || autoStart)
				CloseWith(DialogResult.Cancel);
			else
				StartTask();
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);
			if (e.Cancel || finished)
				return;
			if (running && !cancelEnabled && e.CloseReason == CloseReason.UserClosing)
			{
				e.Cancel = true;
				return;
			}
			// Closed before the task ended: its remaining reports and outcome are ignored.
			abandoned = true;
			if (this.DialogResult == DialogResult.None)
				this.DialogResult = DialogResult.Cancel;
		}

		#endregion
	}
}
