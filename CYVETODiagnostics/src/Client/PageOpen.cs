/*
 * First content page of the scan wizard, where the user chooses between a fresh scan and reopening
 * the last saved report. On load it enables the last-report option only when that report file
 * exists in the user's application data folder. Next then either prepares the settings page or
 * builds a new report page in quick-scan mode. Back and Cancel defer to shared pages and routines
 * on Startup.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using FuelAdvance.Components.Windows.Wizards;
using CYVETO.Framework.WindowsUI.Threading;
using CYVETO.Framework.WindowsUI.WizardForms;
using CYVETO.Diagnostics.Client.HistoryReport;
using Microsoft.Win32;
using System.Xml.Schema;
using CYVETO.Diagnostics;

namespace CYVETO.Diagnostics.Client
{
	public class PageOpen : CYVETO.Framework.WindowsUI.WizardForms.ContentWizardPage
	{
		public System.Windows.Forms.RadioButton freshScan;
		private System.Windows.Forms.Label lblFreshScan;
		public System.Windows.Forms.RadioButton viewLastReport;
		internal System.Windows.Forms.Label viewLastReportText;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.PictureBox pictureBox1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public PageOpen()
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageOpen));
			this.freshScan = new System.Windows.Forms.RadioButton();
			this.viewLastReport = new System.Windows.Forms.RadioButton();
			this.lblFreshScan = new System.Windows.Forms.Label();
			this.viewLastReportText = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// freshScan
			// 
			this.freshScan.Checked = true;
			this.freshScan.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.freshScan.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.freshScan.Location = new System.Drawing.Point(56, 168);
			this.freshScan.Name = "freshScan";
			this.freshScan.Size = new System.Drawing.Size(528, 23);
			this.freshScan.TabIndex = 0;
			this.freshScan.TabStop = true;
			this.freshScan.Text = "&Perform fresh scan (recommended)";
			// 
			// viewLastReport
			// 
			this.viewLastReport.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.viewLastReport.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.viewLastReport.Location = new System.Drawing.Point(56, 232);
			this.viewLastReport.Name = "viewLastReport";
			this.viewLastReport.Size = new System.Drawing.Size(544, 23);
			this.viewLastReport.TabIndex = 1;
			this.viewLastReport.Text = "&Quick Scan on last report";
			// 
			// lblFreshScan
			// 
			this.lblFreshScan.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.lblFreshScan.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblFreshScan.Location = new System.Drawing.Point(72, 192);
			this.lblFreshScan.Name = "lblFreshScan";
			this.lblFreshScan.Size = new System.Drawing.Size(504, 32);
			this.lblFreshScan.TabIndex = 5;
			this.lblFreshScan.Text = "This will perform a fresh analysis of your system and is the recommended option i" +
				"f you are intending in working with current information.";
			// 
			// viewLastReportText
			// 
			this.viewLastReportText.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.viewLastReportText.Location = new System.Drawing.Point(72, 256);
			this.viewLastReportText.Name = "viewLastReportText";
			this.viewLastReportText.Size = new System.Drawing.Size(520, 16);
			this.viewLastReportText.TabIndex = 5;
			this.viewLastReportText.Text = "This will open an instance of the last report that you generated.";
			// 
			// label1
			// 
			this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(56, 120);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(232, 23);
			this.label1.TabIndex = 6;
			this.label1.Text = "Step 2 - Scan With Diagnostics";
			// 
			// label3
			// 
			this.label3.BackColor = System.Drawing.Color.Transparent;
			this.label3.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label3.Location = new System.Drawing.Point(168, 56);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(336, 23);
			this.label3.TabIndex = 11;
			this.label3.Text = "Please select the data you wish to review.";
			// 
			// label4
			// 
			this.label4.BackColor = System.Drawing.Color.Transparent;
			this.label4.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label4.Location = new System.Drawing.Point(168, 32);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(336, 23);
			this.label4.TabIndex = 10;
			this.label4.Text = "Refresh";
			// 
			// pictureBox1
			// 
			this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(24, 16);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(80, 64);
			this.pictureBox1.TabIndex = 9;
			this.pictureBox1.TabStop = false;
			// 
			// PageOpen
			// 
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.lblFreshScan);
			this.Controls.Add(this.freshScan);
			this.Controls.Add(this.viewLastReport);
			this.Controls.Add(this.viewLastReportText);
			this.Name = "PageOpen";
			this.NextClicked += new FuelAdvance.Components.Windows.Wizards.WizardButtonClickedEventHandler(this.PageOpen_NextClicked);
			this.Load += new System.EventHandler(this.PageOpen_Load);
			this.CancelClicked += new System.ComponentModel.CancelEventHandler(this.PageOpen_CancelClicked);
			this.BackClicked += new FuelAdvance.Components.Windows.Wizards.WizardButtonClickedEventHandler(this.PageOpen_BackClicked);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void PageOpen_Load(object sender, System.EventArgs e)
		{

			// The check runs only when the page loads, so a report file that appears afterwards is
			// not noticed until the page loads again.
			string lastReportFile = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\CYVETO\\CYVETO Diagnostics\\LastReport.xml";
			if (File.Exists(lastReportFile))
			{
				viewLastReport.Enabled = true;
				viewLastReportText.Enabled = true;
				viewLastReportText.Text = "This will open an instance of the last report that you generated.";
			}
			else
			{
				viewLastReport.Enabled = false;
				viewLastReportText.Enabled = false;
				viewLastReportText.Text = "You currently do not have any reports to display.";
			}
		}

		private void PageOpen_BackClicked(object sender, FuelAdvance.Components.Windows.Wizards.WizardButtonClickedEventArgs e)
		{
			e.TargetPage = Startup.pageUpdatePage;
		}
		private void PageOpen_CancelClicked(object sender, System.ComponentModel.CancelEventArgs e)
		{
			Startup.Cancel();
		}
		private void PageOpen_NextClicked(object sender, FuelAdvance.Components.Windows.Wizards.WizardButtonClickedEventArgs e)
		{
			if (this.freshScan.Checked)
			{
				// Settings values are reloaded on every Next, before that page becomes the target.
				Startup.pageSettings.LoadValues();
				e.TargetPage = Startup.pageSettings;
			}
			else if (viewLastReport.Checked)
			{
				// Each Next on this branch replaces the report page held on Startup with a new one
				// and runs QuickScan before navigation. IsQuickScanVisible is set only after the
				// page is already chosen as the target.
				Startup.pageReportPage = new PageReport();
				Startup.pageReportPage.QuickScan();
				
				e.TargetPage = Startup.pageReportPage;

				Startup.pageReportPage.IsQuickScanVisible = true;
			}
		}
	}
}
