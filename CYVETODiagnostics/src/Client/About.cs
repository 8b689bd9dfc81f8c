/*
 * About box opened from the Help menu: the product name and the full version of the running
 * program, closed with OK.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace CYVETO.Diagnostics.Client
{
	/// <summary>
	/// Shows the product name and the full version of the assembly holding this class in a fixed
	/// dialog; OK is both the accept and the cancel button, so Enter, Esc and OK all close it with
	/// DialogResult.OK.
	/// </summary>
	public class About : CYVETO.Framework.WindowsUI.BaseForm
	{
		internal System.Windows.Forms.Label lblProductName;
		internal System.Windows.Forms.Label lblVersion;
		private System.Windows.Forms.Button btnOK;

		public About()
		{
			// Must come first, because the labels filled below exist only once InitializeComponent
			// has created them.
			InitializeComponent();
			this.Text = "About " + Application.ProductName;
			this.lblProductName.Text = Application.ProductName;
			// Version.ToString() gives all four parts, unlike the two-part version in
			// ClientCommon's message box titles.
			this.lblVersion.Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
		}

		private void InitializeComponent()
		{
			this.lblProductName = new System.Windows.Forms.Label();
			this.lblVersion = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblProductName
			// 
			this.lblProductName.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblProductName.Location = new System.Drawing.Point(16, 16);
			this.lblProductName.Name = "lblProductName";
			this.lblProductName.Size = new System.Drawing.Size(288, 23);
			this.lblProductName.TabIndex = 0;
			// 
			// lblVersion
			// 
			this.lblVersion.Location = new System.Drawing.Point(16, 48);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size(288, 23);
			this.lblVersion.TabIndex = 1;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOK.Location = new System.Drawing.Point(229, 88);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "OK";
			// 
			// About
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnOK;
			this.ClientSize = new System.Drawing.Size(320, 124);
			this.Controls.Add(this.lblProductName);
			this.Controls.Add(this.lblVersion);
			this.Controls.Add(this.btnOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "About";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);

		}
	}
}
