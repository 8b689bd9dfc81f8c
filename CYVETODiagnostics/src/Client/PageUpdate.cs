/*
 * Step 1 of the scan wizard: shows the data version of the local version data and lets the user
 * check the versions web service for newer data. The check runs Updater.UpdateVersionsXML on a
 * background worker and shows its outcome; Back, Next and the check button wait for it. Next goes
 * on to the opening page, Back returns to the history page and Cancel offers to exit.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using FuelAdvance.Components.Windows.Wizards;
using CYVETO.Framework.WindowsUI;

namespace CYVETO.Diagnostics.Client
{
	public class PageUpdate : CYVETO.Framework.WindowsUI.WizardForms.ContentWizardPage
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label lblInfo;
		internal System.Windows.Forms.Label lblDataVersion;
		internal System.Windows.Forms.Button btnCheck;
		private System.Windows.Forms.PictureBox statusPictureBox;
		internal System.Windows.Forms.Label lblStatus;
		private System.ComponentModel.BackgroundWorker bgwCheck;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public PageUpdate()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.label1 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.lblInfo = new System.Windows.Forms.Label();
			this.lblDataVersion = new System.Windows.Forms.Label();
			this.btnCheck = new System.Windows.Forms.Button();
			this.statusPictureBox = new System.Windows.Forms.PictureBox();
			this.lblStatus = new System.Windows.Forms.Label();
			this.bgwCheck = new System.ComponentModel.BackgroundWorker();
			((System.ComponentModel.ISupportInitialize)(this.statusPictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(56, 120);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(232, 23);
			this.label1.TabIndex = 0;
			this.label1.Text = "Step 1 - Update Data";
			// 
			// label3
			// 
			this.label3.BackColor = System.Drawing.Color.Transparent;
			this.label3.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label3.Location = new System.Drawing.Point(168, 56);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(400, 23);
			this.label3.TabIndex = 11;
			this.label3.Text = "Make sure Diagnostics knows the latest software versions.";
			// 
			// label4
			// 
			this.label4.BackColor = System.Drawing.Color.Transparent;
			this.label4.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label4.Location = new System.Drawing.Point(168, 32);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(336, 23);
			this.label4.TabIndex = 10;
			this.label4.Text = "Update Data";
			// 
			// lblInfo
			// 
			this.lblInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblInfo.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblInfo.Location = new System.Drawing.Point(72, 152);
			this.lblInfo.Name = "lblInfo";
			this.lblInfo.Size = new System.Drawing.Size(504, 32);
			this.lblInfo.TabIndex = 1;
			this.lblInfo.Text = "Diagnostics compares your programs with its version data. Check for new data before" +
				" you scan, then click Next.";
			// 
			// lblDataVersion
			// 
			this.lblDataVersion.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblDataVersion.Location = new System.Drawing.Point(72, 200);
			this.lblDataVersion.Name = "lblDataVersion";
			this.lblDataVersion.Size = new System.Drawing.Size(248, 23);
			this.lblDataVersion.TabIndex = 2;
			this.lblDataVersion.Text = "Data Version: Unknown";
			// 
			// btnCheck
			// 
			this.btnCheck.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCheck.Location = new System.Drawing.Point(328, 196);
			this.btnCheck.Name = "btnCheck";
			this.btnCheck.Size = new System.Drawing.Size(136, 23);
			this.btnCheck.TabIndex = 3;
			this.btnCheck.Text = "&Check for new data";
			this.btnCheck.Click += new System.EventHandler(this.btnCheck_Click);
			// 
			// statusPictureBox
			// 
			this.statusPictureBox.BackColor = System.Drawing.Color.Transparent;
			this.statusPictureBox.Location = new System.Drawing.Point(72, 236);
			this.statusPictureBox.Name = "statusPictureBox";
			this.statusPictureBox.Size = new System.Drawing.Size(16, 16);
			this.statusPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.statusPictureBox.TabIndex = 4;
			this.statusPictureBox.TabStop = false;
			// 
			// lblStatus
			// 
			this.lblStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblStatus.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblStatus.Location = new System.Drawing.Point(96, 236);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(480, 32);
			this.lblStatus.TabIndex = 5;
			this.lblStatus.Text = "";
			// 
			// bgwCheck
			// 
			this.bgwCheck.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgwCheck_DoWork);
			this.bgwCheck.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgwCheck_RunWorkerCompleted);
			// 
			// PageUpdate
			// 
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.lblInfo);
			this.Controls.Add(this.lblDataVersion);
			this.Controls.Add(this.btnCheck);
			this.Controls.Add(this.statusPictureBox);
			this.Controls.Add(this.lblStatus);
			this.Name = "PageUpdate";
			this.Size = new System.Drawing.Size(632, 424);
			this.NextClicked += new FuelAdvance.Components.Windows.Wizards.WizardButtonClickedEventHandler(this.PageUpdate_NextClicked);
			this.BackClicked += new FuelAdvance.Components.Windows.Wizards.WizardButtonClickedEventHandler(this.PageUpdate_BackClicked);
			this.CancelClicked += new System.ComponentModel.CancelEventHandler(this.PageUpdate_CancelClicked);
			this.PageEntered += new System.EventHandler(this.PageUpdate_PageEntered);
			((System.ComponentModel.ISupportInitialize)(this.statusPictureBox)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Outcome of one check, handed from the worker thread to the completion handler.
		/// </summary>
		private class CheckResult
		{
			/// <summary>
			/// A Status still at Loading when the worker ends falls to the default branch of the
			/// completion switch and is shown as an error.
			/// </summary>
			public UpdateStatus Status = UpdateStatus.Loading;
			public string Message = "";
			/// <summary>
			/// Compared with the final Message to tell a fresh download from unchanged data.
			/// </summary>
			public string VersionBefore;

			/// <summary>
			/// Runs on the worker thread for each report. Later reports overwrite earlier ones, so
			/// after UpdateVersionsXML returns, this holds the last status and the data version
			/// then in force.
			/// </summary>
			public void updater_StatusUpdate(UpdateStatus status, string message)
			{
				this.Status = status;
				this.Message = message;
			}
		}

		/// <summary>
		/// The label is not refreshed while a check runs, because the worker may be rewriting the
		/// version file; the completion handler refreshes it instead.
		/// </summary>
		private void PageUpdate_PageEntered(object sender, System.EventArgs e)
		{
			// The welcome page may have refreshed the data since this page was last shown.
			if (!this.bgwCheck.IsBusy)
			{
				ShowDataVersion(Updater.ReadDataVersionOrNull(Versions.FileName));
			}
		}

		private void ShowDataVersion(string version)
		{
			this.lblDataVersion.Text = "Data Version: " + (version == null ? "Unknown" : version);
		}

		/// <summary>
		/// Only one check runs at a time: a second click while the worker is busy does nothing.
		/// Without the IsBusy test, RunWorkerAsync would throw.
		/// </summary>
		private void btnCheck_Click(object sender, System.EventArgs e)
		{
			if (this.bgwCheck.IsBusy)
			{
				return;
			}
			SetChecking(true);
			this.lblStatus.Text = "Checking for new version data...";
			this.statusPictureBox.Image = null;
			// The data version before the check is read here, on the UI thread, and handed to the
			// worker. It is null when there is no readable file.
			this.bgwCheck.RunWorkerAsync(Updater.ReadDataVersionOrNull(Versions.FileName));
		}

		/// <summary>
		/// Keeps the user on the page while a check writes the data: the check button, Back and
		/// Next are off until it ends.
		/// </summary>
		private void SetChecking(bool checking)
		{
			this.btnCheck.Enabled = !checking;
			this.NextButtonState.Enabled = !checking;
			this.BackButtonState.Enabled = !checking;
		}

		private void bgwCheck_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			// Runs on a pool thread; the updater's reports are only collected here and shown
			// when the worker has completed.
			CheckResult result = new CheckResult();
			result.VersionBefore = (string)e.Argument;
			Updater updater = new Updater();
			// A new Updater is made for each run, so its reports land only in this run's result.
			updater.StatusUpdate += new Updater.StatusUpdateDelegate(result.updater_StatusUpdate);
			updater.UpdateVersionsXML();
			e.Result = result;
		}

		private void bgwCheck_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
		{
			// Falls back to the UI thread when the event arrives on another thread, since the
			// labels and buttons may only be touched there.
			if (InvokeRequired)
			{
				Invoke(new RunWorkerCompletedEventHandler(bgwCheck_RunWorkerCompleted), sender, e);
				return;
			}
			// Re-enabled before any outcome is shown, so the error path also frees Back, Next and
			// the check button.
			SetChecking(false);
			// Error holds an exception that escaped DoWork. Reading e.Result in that case would
			// throw, hence the early return.
			if (e.Error != null)
			{
				this.lblStatus.Text = "The version data could not be checked: " + e.Error.Message;
				this.statusPictureBox.Image = StatusImage("fail.png");
				return;
			}

			CheckResult result = (CheckResult)e.Result;
			ShowDataVersion(Updater.ReadDataVersionOrNull(Versions.FileName));
			switch (result.Status)
			{
				case UpdateStatus.Pass:
					// Example: VersionBefore "11" and Message "12" reports a download. A null
					// VersionBefore with "12" reports a download too. "12" and "12" means up to
					// date.
					if (result.VersionBefore != result.Message)
						this.lblStatus.Text = "New version data was downloaded (Data Version " + result.Message + ").";
					else
						this.lblStatus.Text = "Your version data is up to date.";
					this.statusPictureBox.Image = StatusImage("pass.png");
					break;
				case UpdateStatus.Warning:
					this.lblStatus.Text = "No Internet connection, version data was not updated.";
					this.statusPictureBox.Image = StatusImage("warning.png");
					break;
				case UpdateStatus.WarningWebService:
					this.lblStatus.Text = "The CYVETO Web Service is unavailable, version data was not updated.";
					this.statusPictureBox.Image = StatusImage("warning.png");
					break;
				// Covers Fail and a status left at Loading.
				default:
					this.lblStatus.Text = "Error loading version data. Please try again later.";
					this.statusPictureBox.Image = StatusImage("fail.png");
					break;
			}
		}

		/// <summary>
		/// One of the status images (pass.png, fail.png, warning.png) held by the framework
		/// assembly.
		/// </summary>
		private static Image StatusImage(string name)
		{
			// The image comes from the framework assembly's embedded resources, named by this
			// prefix plus the file name.
			return Image.FromStream(Assembly.GetAssembly(typeof(BaseForm)).GetManifestResourceStream("CYVETO.Framework.WindowsUI.Images." + name));
		}

		private void PageUpdate_NextClicked(object sender, FuelAdvance.Components.Windows.Wizards.WizardButtonClickedEventArgs e)
		{
			// Next always goes to the opening page, whatever the check's outcome.
			e.TargetPage = Startup.pageOpen;
		}

		private void PageUpdate_BackClicked(object sender, FuelAdvance.Components.Windows.Wizards.WizardButtonClickedEventArgs e)
		{
			e.TargetPage = Startup.pageHistory;
		}

		private void PageUpdate_CancelClicked(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Exit handling is left to Startup.Cancel; the event's Cancel flag is not set here.
			Startup.Cancel();
		}
	}
}
