/*
 * Sign-in dialog for the diagnostics web service. The user gives an e-mail address and password
 * and may ask to be logged in automatically at the next start. OK checks that both are filled,
 * signs in through DiagnosticsWebService.BraroVanLogin and fetches the contact's name; on success
 * it stores the contact on Startup and in the configuration (where Startup.GetAutoLoginStatus
 * reads it back at the next start) and closes with DialogResult.OK. Missing entries, a refused
 * sign-in or an unreachable service are reported in a message box and the dialog stays open.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CYVETO.Framework.WindowsUI;
using CYVETO.Diagnostics.Client.HistoryReport;
using Common;

namespace CYVETO.Diagnostics.Client
{
	public class LoginForm : BaseForm
	{
		private System.Windows.Forms.Label lblInfo;
		private System.Windows.Forms.Label lblEmail;
		private System.Windows.Forms.TextBox txtEmail;
		private System.Windows.Forms.Label lblPassword;
		private System.Windows.Forms.TextBox txtPassword;
		private System.Windows.Forms.CheckBox chkAutoLogin;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Opens with "log me in automatically" ticked, for a lasting sign-in from the history page,
		/// the menu or a vote.
		/// </summary>
		public LoginForm() : this(true)
		{
		}

		/// <summary>
		/// autoLogin is the starting state of the "log me in automatically" box; the report upload
		/// passes false, signing in for that upload unless the user ticks it.
		/// </summary>
		public LoginForm(bool autoLogin)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.chkAutoLogin.Checked = autoLogin;
			// The address of the last sign-in is offered again; null when none was saved.
			string lastEmail = Configuration.LoginEmail;
			if (lastEmail != null)
			{
				this.txtEmail.Text = lastEmail;
				this.ActiveControl = this.txtPassword;
			}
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
			this.lblEmail = new System.Windows.Forms.Label();
			this.txtEmail = new System.Windows.Forms.TextBox();
			this.lblPassword = new System.Windows.Forms.Label();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.chkAutoLogin = new System.Windows.Forms.CheckBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblInfo
			// 
			this.lblInfo.Location = new System.Drawing.Point(16, 16);
			this.lblInfo.Name = "lblInfo";
			this.lblInfo.Size = new System.Drawing.Size(328, 32);
			this.lblInfo.TabIndex = 0;
			this.lblInfo.Text = "Log in with the e-mail address and password of your CYVETO account to upload reports and vote.";
			// 
			// lblEmail
			// 
			this.lblEmail.Location = new System.Drawing.Point(16, 59);
			this.lblEmail.Name = "lblEmail";
			this.lblEmail.Size = new System.Drawing.Size(88, 16);
			this.lblEmail.TabIndex = 1;
			this.lblEmail.Text = "&E-mail:";
			// 
			// txtEmail
			// 
			this.txtEmail.Location = new System.Drawing.Point(104, 56);
			this.txtEmail.Name = "txtEmail";
			this.txtEmail.Size = new System.Drawing.Size(240, 21);
			this.txtEmail.TabIndex = 2;
			// 
			// lblPassword
			// 
			this.lblPassword.Location = new System.Drawing.Point(16, 91);
			this.lblPassword.Name = "lblPassword";
			this.lblPassword.Size = new System.Drawing.Size(88, 16);
			this.lblPassword.TabIndex = 3;
			this.lblPassword.Text = "&Password:";
			// 
			// txtPassword
			// 
			this.txtPassword.Location = new System.Drawing.Point(104, 88);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new System.Drawing.Size(240, 21);
			this.txtPassword.TabIndex = 4;
			// 
			// chkAutoLogin
			// 
			this.chkAutoLogin.Location = new System.Drawing.Point(104, 120);
			this.chkAutoLogin.Name = "chkAutoLogin";
			this.chkAutoLogin.Size = new System.Drawing.Size(240, 20);
			this.chkAutoLogin.TabIndex = 5;
			this.chkAutoLogin.Text = "&Log me in automatically next time";
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(188, 156);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 6;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(269, 156);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 7;
			this.btnCancel.Text = "Cancel";
			// 
			// LoginForm
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(360, 194);
			this.Controls.Add(this.lblInfo);
			this.Controls.Add(this.lblEmail);
			this.Controls.Add(this.txtEmail);
			this.Controls.Add(this.lblPassword);
			this.Controls.Add(this.txtPassword);
			this.Controls.Add(this.chkAutoLogin);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LoginForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "CYVETO Login";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Signs in and closes with OK, or tells the user why not and stays open.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			string email = this.txtEmail.Text.Trim();
			string password = this.txtPassword.Text;
			if (email.Length == 0 || password.Length == 0)
			{
				MessageBox.Show("Please enter your e-mail address and your password.", this.Text,
					MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				if (email.Length == 0)
					this.txtEmail.Focus();
				else
					this.txtPassword.Focus();
				return;
			}

			int contactID;
			string contactName;
			Cursor oldCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				DiagnosticsWebService diagWS = new DiagnosticsWebService();
				contactID = diagWS.BraroVanLogin(email, password);
				contactName = contactID > 0 ? diagWS.BraroVanGetContactName(contactID) : "";
			}
			catch (Exception ex)
			{
				Cursor.Current = oldCursor;
				MessageBox.Show("The CYVETO Web Service could not be reached, so you could not be logged in. Please try again later.\n\n" + ex.Message,
					this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			Cursor.Current = oldCursor;

			if (contactID <= 0)
			{
				MessageBox.Show("The e-mail address or password is not correct.", this.Text,
					MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				this.txtPassword.SelectAll();
				this.txtPassword.Focus();
				return;
			}
			// An account without a name on the service is shown by its address.
			if (contactName == null || contactName.Length == 0)
				contactName = email;

			Startup.CYVETOContactID = contactID;
			Startup.CYVETOContactName = contactName;

			Configuration.LoginEmail = email;
			Configuration.ContactID = contactID.ToString();
			Configuration.ContactName = contactName;
			Configuration.IsAutoLogin = this.chkAutoLogin.Checked ? "true" : "false";

			// IsLoggedIn writes through to the wizard's menu, which does not exist before Run.
			if (Startup.wizard != null)
				Startup.IsLoggedIn = true;

			this.DialogResult = DialogResult.OK;
		}
	}
}
