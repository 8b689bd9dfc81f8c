/*
 * Vote dialog of the report page: the signed-in contact says whether a version of a program is
 * good or bad. Vote sends the choice to DiagnosticsWebService.BraroVanVote, refreshes
 * Startup.dsvotePercent and closes with DialogResult.Cancel, the result PageReport.ShowVoteForm
 * takes as "voted". Leaving without voting (the Cancel button, Escape or closing the window) gives
 * DialogResult.Abort instead. A failed call is reported in a message box and the dialog stays
 * open. The vote is recorded under the version as the report page looks vote figures up
 * (PageReport.ReturnVersion, e.g. 6.0.2900.5512 becomes 6.0.2900), so the agree percentage appears
 * on the voted row.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CYVETO.Framework.WindowsUI;
using CYVETO.Diagnostics;
using CYVETO.Diagnostics.Client;
using CYVETO.Diagnostics.Client.HistoryReport;

namespace BraroVanLib
{
	public class VoteForm : BaseForm
	{
		private int productID;
		private string version;
		/// <summary>
		/// Set once the service has taken the vote; only then may the form close with Cancel.
		/// </summary>
		private bool voted = false;

		private System.Windows.Forms.Label lblInfo;
		private System.Windows.Forms.Label lblSoftwareCaption;
		private System.Windows.Forms.Label lblSoftware;
		private System.Windows.Forms.Label lblVersionCaption;
		private System.Windows.Forms.Label lblVersion;
		private System.Windows.Forms.RadioButton rbGood;
		private System.Windows.Forms.RadioButton rbBad;
		private System.Windows.Forms.Label lblShowName;
		private System.Windows.Forms.Button btnVote;
		private System.Windows.Forms.Button btnCancel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public VoteForm(string software, int productID, string version)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.productID = productID;
			this.version = version;

			this.lblSoftware.Text = software;
			this.lblVersion.Text = version;
			this.lblShowName.Text = Startup.bolIsShowVoteName
				? "Your name will be shown with your vote (see Tools, Options)."
				: "Your vote will be anonymous (see Tools, Options).";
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblInfo = new System.Windows.Forms.Label();
			this.lblSoftwareCaption = new System.Windows.Forms.Label();
			this.lblSoftware = new System.Windows.Forms.Label();
			this.lblVersionCaption = new System.Windows.Forms.Label();
			this.lblVersion = new System.Windows.Forms.Label();
			this.rbGood = new System.Windows.Forms.RadioButton();
			this.rbBad = new System.Windows.Forms.RadioButton();
			this.lblShowName = new System.Windows.Forms.Label();
			this.btnVote = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblInfo
			// 
			this.lblInfo.Location = new System.Drawing.Point(16, 16);
			this.lblInfo.Name = "lblInfo";
			this.lblInfo.Size = new System.Drawing.Size(360, 32);
			this.lblInfo.TabIndex = 0;
			this.lblInfo.Text = "Tell other users whether this version works well for you.";
			// 
			// lblSoftwareCaption
			// 
			this.lblSoftwareCaption.Location = new System.Drawing.Point(16, 56);
			this.lblSoftwareCaption.Name = "lblSoftwareCaption";
			this.lblSoftwareCaption.Size = new System.Drawing.Size(72, 16);
			this.lblSoftwareCaption.TabIndex = 1;
			this.lblSoftwareCaption.Text = "Software:";
			// 
			// lblSoftware
			// 
			this.lblSoftware.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblSoftware.Location = new System.Drawing.Point(88, 56);
			this.lblSoftware.Name = "lblSoftware";
			this.lblSoftware.Size = new System.Drawing.Size(288, 32);
			this.lblSoftware.TabIndex = 2;
			// 
			// lblVersionCaption
			// 
			this.lblVersionCaption.Location = new System.Drawing.Point(16, 88);
			this.lblVersionCaption.Name = "lblVersionCaption";
			this.lblVersionCaption.Size = new System.Drawing.Size(72, 16);
			this.lblVersionCaption.TabIndex = 3;
			this.lblVersionCaption.Text = "Version:";
			// 
			// lblVersion
			// 
			this.lblVersion.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblVersion.Location = new System.Drawing.Point(88, 88);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size(288, 16);
			this.lblVersion.TabIndex = 4;
			// 
			// rbGood
			// 
			this.rbGood.Location = new System.Drawing.Point(16, 116);
			this.rbGood.Name = "rbGood";
			this.rbGood.Size = new System.Drawing.Size(360, 20);
			this.rbGood.TabIndex = 5;
			this.rbGood.Text = "&Good - this version works well";
			this.rbGood.CheckedChanged += new System.EventHandler(this.choice_CheckedChanged);
			// 
			// rbBad
			// 
			this.rbBad.Location = new System.Drawing.Point(16, 140);
			this.rbBad.Name = "rbBad";
			this.rbBad.Size = new System.Drawing.Size(360, 20);
			this.rbBad.TabIndex = 6;
			this.rbBad.Text = "&Bad - I have problems with this version";
			this.rbBad.CheckedChanged += new System.EventHandler(this.choice_CheckedChanged);
			// 
			// lblShowName
			// 
			this.lblShowName.Location = new System.Drawing.Point(16, 168);
			this.lblShowName.Name = "lblShowName";
			this.lblShowName.Size = new System.Drawing.Size(360, 16);
			this.lblShowName.TabIndex = 7;
			// 
			// btnVote
			// 
			this.btnVote.Enabled = false;
			this.btnVote.Location = new System.Drawing.Point(220, 196);
			this.btnVote.Name = "btnVote";
			this.btnVote.Size = new System.Drawing.Size(75, 23);
			this.btnVote.TabIndex = 8;
			this.btnVote.Text = "&Vote";
			this.btnVote.Click += new System.EventHandler(this.btnVote_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Abort;
			this.btnCancel.Location = new System.Drawing.Point(301, 196);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 9;
			this.btnCancel.Text = "Cancel";
			// 
			// VoteForm
			// 
			this.AcceptButton = this.btnVote;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(392, 234);
			this.Controls.Add(this.lblInfo);
			this.Controls.Add(this.lblSoftwareCaption);
			this.Controls.Add(this.lblSoftware);
			this.Controls.Add(this.lblVersionCaption);
			this.Controls.Add(this.lblVersion);
			this.Controls.Add(this.rbGood);
			this.Controls.Add(this.rbBad);
			this.Controls.Add(this.lblShowName);
			this.Controls.Add(this.btnVote);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "VoteForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Vote";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.VoteForm_FormClosing);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Vote is offered once good or bad has been chosen.
		/// </summary>
		private void choice_CheckedChanged(object sender, System.EventArgs e)
		{
			this.btnVote.Enabled = this.rbGood.Checked || this.rbBad.Checked;
		}

		private void btnVote_Click(object sender, System.EventArgs e)
		{
			if (!this.rbGood.Checked && !this.rbBad.Checked)
				return;

			bool accepted;
			Cursor oldCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				DiagnosticsWebService diagWS = new DiagnosticsWebService();
				accepted = diagWS.BraroVanVote(Startup.CYVETOContactID, this.productID, this.VoteVersion(),
					this.rbGood.Checked, Startup.bolIsShowVoteName);
			}
			catch (Exception ex)
			{
				Cursor.Current = oldCursor;
				MessageBox.Show("Your vote could not be sent because the CYVETO Web Service could not be reached. Please try again later.\n\n" + ex.Message,
					this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			if (!accepted)
			{
				Cursor.Current = oldCursor;
				MessageBox.Show("The CYVETO Web Service did not accept your vote. Please try again later.",
					this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			// The report page redraws the agree percentages from the refreshed data set.
			Startup.GetVotePercent();
			Cursor.Current = oldCursor;

			this.voted = true;
			this.DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// Closing the window without a vote would otherwise return Cancel, which the report page
		/// reads as voted. (Windows has set Cancel by now; Mono still has None and sets Cancel
		/// after the form has closed.)
		/// </summary>
		private void VoteForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			if (!this.voted && (this.DialogResult == DialogResult.Cancel || this.DialogResult == DialogResult.None))
				this.DialogResult = DialogResult.Abort;
		}

		/// <summary>
		/// The version shortened by the report page the way it matches vote figures;
		/// the version as given when the versions data cannot be read.
		/// </summary>
		private string VoteVersion()
		{
			try
			{
				return Startup.pageReportPage.ReturnVersion(this.version, this.productID.ToString());
			}
			catch (Exception)
			{
				return this.version;
			}
		}
	}
}
