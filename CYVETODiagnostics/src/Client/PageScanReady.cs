/*
 * Last page before scanning: it shows the scan settings in a read-only, resizable text box; Back
 * reloads and returns to Startup.pageSettings, and Next starts the scan straight away.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using FuelAdvance.Components.Windows.Wizards;

namespace CYVETO.Diagnostics.Client
{
	public class PageScanReady : CYVETO.Framework.WindowsUI.WizardForms.ContentWizardPage
	{
		internal System.Windows.Forms.TextBox settingsSummary;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.PictureBox pictureBox1;
    private Label lblInfo;

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageScanReady));
			this.lblInfo = new System.Windows.Forms.Label();
			this.settingsSummary = new System.Windows.Forms.TextBox();
      this.label3 = new System.Windows.Forms.Label();
      this.label4 = new System.Windows.Forms.Label();
      this.pictureBox1 = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// lblInfo
			// 
			this.lblInfo.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblInfo.Location = new System.Drawing.Point(40, 128);
			this.lblInfo.Name = "lblInfo";
			this.lblInfo.Size = new System.Drawing.Size(536, 40);
			this.lblInfo.TabIndex = 66;
			this.lblInfo.Text = "The wizard is now ready to begin scanning your computer. The scan may take severa" +
				"l minutes to complete.\r\n\r\nTo begin, click next.";
			// 
			// settingsSummary
			// 
			this.settingsSummary.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.settingsSummary.Location = new System.Drawing.Point(40, 192);
			this.settingsSummary.Multiline = true;
			this.settingsSummary.Name = "settingsSummary";
			this.settingsSummary.ReadOnly = true;
			this.settingsSummary.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.settingsSummary.Size = new System.Drawing.Size(552, 240);
			this.settingsSummary.TabIndex = 67;
			this.settingsSummary.Text = "Folders:\\r\\n\\tC:\\Program Files\\\\r\\n\\tC:\\Windows\\Microsoft.NET\\\\r\\n" +
				"\\tC:\\Windows\\System32\\\\r\\n\r\nFiles:\r\n\t*.dll\r\n\t*.exe";
			// 
			// label3
			// 
			this.label3.BackColor = System.Drawing.Color.Transparent;
			this.label3.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label3.Location = new System.Drawing.Point(168, 56);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(336, 23);
			this.label3.TabIndex = 70;
			this.label3.Text = "Please review your scan settings.";
			// 
			// label4
			// 
			this.label4.BackColor = System.Drawing.Color.Transparent;
			this.label4.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label4.Location = new System.Drawing.Point(168, 32);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(336, 23);
			this.label4.TabIndex = 69;
			this.label4.Text = "Ready to Scan";
			// 
			// pictureBox1
			// 
			this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(24, 16);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(80, 64);
			this.pictureBox1.TabIndex = 68;
			this.pictureBox1.TabStop = false;
			// 
			// PageScanReady
			// 
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.settingsSummary);
			this.Controls.Add(this.lblInfo);
			this.Name = "PageScanReady";
			this.CancelClicked += new System.ComponentModel.CancelEventHandler(this.PageScanReady_CancelClicked);
			this.BackClicked += new FuelAdvance.Components.Windows.Wizards.WizardButtonClickedEventHandler(this.PageScanReady_BackClicked);
			this.NextClicked += new FuelAdvance.Components.Windows.Wizards.WizardButtonClickedEventHandler(this.PageScanReady_NextClicked);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}


    public PageScanReady()
		{
      InitializeComponent();
		}

    private void PageScanReady_CancelClicked(object sender, System.ComponentModel.CancelEventArgs e)
    {
      Startup.Cancel();
    }

    private void PageScanReady_BackClicked(object sender, FuelAdvance.Components.Windows.Wizards.WizardButtonClickedEventArgs e)
    {
      e.TargetPage = Startup.pageSettings;
      Startup.pageSettings.LoadValues();
    }
    
    private void PageScanReady_NextClicked(object sender, FuelAdvance.Components.Windows.Wizards.WizardButtonClickedEventArgs e)
    {
      // A new PageScan is built on every Next, so a repeated visit gets a fresh page; its Next is
      // disabled before btnStart_Click starts the scan with null sender and arguments.
      Startup.pageScan = new PageScan();
      e.TargetPage = Startup.pageScan;
			Startup.pageScan.NextButtonState.Enabled = false;
			Startup.pageScan.btnStart_Click(null, null);
    }

	}
}
