/*
 * History page of the wizard, shown after the welcome page. It shows who is signed in to the
 * diagnostics web service, offers Login and Logoff (the wizard's File menu uses the same two
 * handlers) and lists the reports the signed-in contact has uploaded, newest first, from
 * DiagnosticsWebService.BraroVanGetReportHistory. The static contactidold names the contact whose
 * history is on the page; entering the page reloads it only when the signed-in contact differs,
 * and setting it to "-1" (as the report upload does) forces a reload. When the service cannot be
 * reached the page still opens and says the history is unavailable. Next goes to the update page,
 * Back to the welcome page, Cancel asks to exit.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using FuelAdvance.Components.Windows.Wizards;
using CYVETO.Framework.WindowsUI.WizardForms;
using CYVETO.Diagnostics.Client.HistoryReport;
using Common;

namespace CYVETO.Diagnostics.Client
{
	public class PageHistory : CYVETO.Framework.WindowsUI.WizardForms.ContentWizardPage
	{
		/// <summary>
		/// Contact id, as text, whose history the grid holds; "-1" when none is loaded.
		/// </summary>
		public static string contactidold = "-1";

		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label lblCurrentUser;
		private System.Windows.Forms.Button btnLogin;
		private System.Windows.Forms.Button btnLogoff;
		private System.Windows.Forms.Label lblMessage;
		private System.Windows.Forms.DataGridView historyGrid;
		private System.Windows.Forms.DataGridViewTextBoxColumn ReportDate;
		private System.Windows.Forms.DataGridViewTextBoxColumn Computer;
		private System.Windows.Forms.DataGridViewTextBoxColumn Good;
		private System.Windows.Forms.DataGridViewTextBoxColumn Bad;
		private System.Windows.Forms.DataGridViewTextBoxColumn Unrecognized;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Reads nothing from Startup: this page is built while Startup's static fields are still
		/// being set, so the signed-in contact is shown when the page is entered.
		/// </summary>
		public PageHistory()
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
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.lblCurrentUser = new System.Windows.Forms.Label();
			this.btnLogin = new System.Windows.Forms.Button();
			this.btnLogoff = new System.Windows.Forms.Button();
			this.lblMessage = new System.Windows.Forms.Label();
			this.historyGrid = new System.Windows.Forms.DataGridView();
			this.ReportDate = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Computer = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Good = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Bad = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Unrecognized = new System.Windows.Forms.DataGridViewTextBoxColumn();
			((System.ComponentModel.ISupportInitialize)(this.historyGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// label3
			// 
			this.label3.BackColor = System.Drawing.Color.Transparent;
			this.label3.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label3.Location = new System.Drawing.Point(168, 56);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(336, 23);
			this.label3.TabIndex = 11;
			this.label3.Text = "The reports you have uploaded to CYVETO.";
			// 
			// label4
			// 
			this.label4.BackColor = System.Drawing.Color.Transparent;
			this.label4.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label4.Location = new System.Drawing.Point(168, 32);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(336, 23);
			this.label4.TabIndex = 10;
			this.label4.Text = "History";
			// 
			// lblCurrentUser
			// 
			this.lblCurrentUser.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblCurrentUser.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblCurrentUser.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblCurrentUser.Location = new System.Drawing.Point(56, 112);
			this.lblCurrentUser.Name = "lblCurrentUser";
			this.lblCurrentUser.Size = new System.Drawing.Size(440, 23);
			this.lblCurrentUser.TabIndex = 0;
			this.lblCurrentUser.Text = "Not logged in";
			// 
			// btnLogin
			// 
			this.btnLogin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnLogin.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnLogin.Location = new System.Drawing.Point(504, 108);
			this.btnLogin.Name = "btnLogin";
			this.btnLogin.Size = new System.Drawing.Size(80, 23);
			this.btnLogin.TabIndex = 1;
			this.btnLogin.Text = "&Login";
			this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
			// 
			// btnLogoff
			// 
			this.btnLogoff.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnLogoff.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnLogoff.Location = new System.Drawing.Point(504, 108);
			this.btnLogoff.Name = "btnLogoff";
			this.btnLogoff.Size = new System.Drawing.Size(80, 23);
			this.btnLogoff.TabIndex = 2;
			this.btnLogoff.Text = "Log&off";
			this.btnLogoff.Visible = false;
			this.btnLogoff.Click += new System.EventHandler(this.btnLogoff_Click);
			// 
			// lblMessage
			// 
			this.lblMessage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblMessage.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblMessage.Location = new System.Drawing.Point(56, 144);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(528, 32);
			this.lblMessage.TabIndex = 3;
			this.lblMessage.Text = "Log in to see the reports you have uploaded.";
			// 
			// historyGrid
			// 
			this.historyGrid.AllowUserToAddRows = false;
			this.historyGrid.AllowUserToDeleteRows = false;
			this.historyGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.historyGrid.AutoGenerateColumns = false;
			this.historyGrid.BackgroundColor = System.Drawing.SystemColors.Window;
			this.historyGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.historyGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.ReportDate,
			this.Computer,
			this.Good,
			this.Bad,
			this.Unrecognized});
			this.historyGrid.Location = new System.Drawing.Point(56, 176);
			this.historyGrid.MultiSelect = false;
			this.historyGrid.Name = "historyGrid";
			this.historyGrid.ReadOnly = true;
			this.historyGrid.RowHeadersVisible = false;
			this.historyGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.historyGrid.Size = new System.Drawing.Size(528, 168);
			this.historyGrid.TabIndex = 4;
			// 
			// ReportDate
			// 
			this.ReportDate.DataPropertyName = "ReportDate";
			this.ReportDate.DefaultCellStyle.Format = "g";
			this.ReportDate.HeaderText = "Date";
			this.ReportDate.Name = "ReportDate";
			this.ReportDate.ReadOnly = true;
			this.ReportDate.Width = 130;
			// 
			// Computer
			// 
			this.Computer.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.Computer.DataPropertyName = "Computer";
			this.Computer.HeaderText = "Computer";
			this.Computer.Name = "Computer";
			this.Computer.ReadOnly = true;
			// 
			// Good
			// 
			this.Good.DataPropertyName = "Good";
			this.Good.HeaderText = "Good";
			this.Good.Name = "Good";
			this.Good.ReadOnly = true;
			this.Good.Width = 70;
			// 
			// Bad
			// 
			this.Bad.DataPropertyName = "Bad";
			this.Bad.HeaderText = "Bad";
			this.Bad.Name = "Bad";
			this.Bad.ReadOnly = true;
			this.Bad.Width = 70;
			// 
			// Unrecognized
			// 
			this.Unrecognized.DataPropertyName = "Unrecognized";
			this.Unrecognized.HeaderText = "Unrecognized";
			this.Unrecognized.Name = "Unrecognized";
			this.Unrecognized.ReadOnly = true;
			this.Unrecognized.Width = 90;
			// 
			// PageHistory
			// 
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.lblCurrentUser);
			this.Controls.Add(this.btnLogin);
			this.Controls.Add(this.btnLogoff);
			this.Controls.Add(this.lblMessage);
			this.Controls.Add(this.historyGrid);
			this.Name = "PageHistory";
			this.Size = new System.Drawing.Size(632, 368);
			this.Title = "History";
			this.NextClicked += new FuelAdvance.Components.Windows.Wizards.WizardButtonClickedEventHandler(this.PageHistory_NextClicked);
			this.BackClicked += new FuelAdvance.Components.Windows.Wizards.WizardButtonClickedEventHandler(this.PageHistory_BackClicked);
			this.CancelClicked += new System.ComponentModel.CancelEventHandler(this.PageHistory_CancelClicked);
			this.PageEntered += new System.EventHandler(this.PageHistory_PageEntered);
			((System.ComponentModel.ISupportInitialize)(this.historyGrid)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The user line and buttons always follow Startup; the history is fetched again only for
		/// another contact or after contactidold was reset to "-1".
		/// </summary>
		private void PageHistory_PageEntered(object sender, System.EventArgs e)
		{
			ShowUser();
			if (Startup.CYVETOContactID.ToString() != contactidold)
			{
				LoadHistory();
			}
		}

		/// <summary>
		/// Opens the sign-in dialog; after a sign-in the page shows the new contact and its
		/// history. Also the wizard's File, Login menu item.
		/// </summary>
		public void btnLogin_Click(object sender, System.EventArgs e)
		{
			DialogResult result;
			using (LoginForm frmLogin = new LoginForm())
			{
				result = frmLogin.ShowDialog();
			}
			if (result == DialogResult.OK)
			{
				ShowUser();
				LoadHistory();
			}
		}

		/// <summary>
		/// Forgets the contact here and in the configuration, so the next start is not signed in
		/// either. Also the wizard's File, Logout menu item.
		/// </summary>
		public void btnLogoff_Click(object sender, System.EventArgs e)
		{
			Startup.CYVETOContactID = -1;
			Startup.CYVETOContactName = "";

			Configuration.IsAutoLogin = "false";
			Configuration.ContactID = "-1";
			Configuration.ContactName = "";

			if (Startup.wizard != null)
				Startup.IsLoggedIn = false;

			ShowUser();
			LoadHistory();
		}

		/// <summary>
		/// Shows the signed-in contact, and Logoff in place of Login while someone is signed in.
		/// </summary>
		private void ShowUser()
		{
			bool loggedIn = Startup.CYVETOContactID > 0;
			if (loggedIn)
				this.lblCurrentUser.Text = "Current user: " + Startup.CYVETOContactName;
			else
				this.lblCurrentUser.Text = "Not logged in";
			this.btnLogin.Visible = !loggedIn;
			this.btnLogoff.Visible = loggedIn;
		}

		/// <summary>
		/// Fills the grid with the signed-in contact's reports, or empties it when nobody is signed
		/// in. A failed call leaves contactidold at "-1", so the next visit tries again.
		/// </summary>
		private void LoadHistory()
		{
			this.historyGrid.DataSource = null;
			contactidold = "-1";

			if (Startup.CYVETOContactID <= 0)
			{
				this.lblMessage.Text = "Log in to see the reports you have uploaded.";
				contactidold = Startup.CYVETOContactID.ToString();
				return;
			}

			DataSet history;
			Cursor oldCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				DiagnosticsWebService diagWS = new DiagnosticsWebService();
				history = diagWS.BraroVanGetReportHistory(Startup.CYVETOContactID);
			}
			catch (Exception)
			{
				this.lblMessage.Text = "Your report history is unavailable at the moment because the CYVETO Web Service could not be reached.";
				return;
			}
			finally
			{
				Cursor.Current = oldCursor;
			}

			if (history == null || history.Tables.Count == 0 || history.Tables[0].Rows.Count == 0)
			{
				this.lblMessage.Text = "You have not uploaded any reports yet. Use Upload Report on the results page to add one.";
			}
			else
			{
				this.historyGrid.DataSource = history.Tables[0];
				this.lblMessage.Text = String.Format("{0} uploaded report{1}, newest first.",
					history.Tables[0].Rows.Count, history.Tables[0].Rows.Count == 1 ? "" : "s");
			}
			contactidold = Startup.CYVETOContactID.ToString();
		}

		private void PageHistory_NextClicked(object sender, FuelAdvance.Components.Windows.Wizards.WizardButtonClickedEventArgs e)
		{
			e.TargetPage = Startup.pageUpdatePage;
		}

		private void PageHistory_BackClicked(object sender, FuelAdvance.Components.Windows.Wizards.WizardButtonClickedEventArgs e)
		{
			e.TargetPage = Startup.pageWelcome;
		}

		private void PageHistory_CancelClicked(object sender, System.ComponentModel.CancelEventArgs e)
		{
			Startup.Cancel();
		}
	}
}
