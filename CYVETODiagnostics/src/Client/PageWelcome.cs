/*
 * Holds Next disabled on the welcome page until the local data-version file has been checked or
 * refreshed. On load, and again when the data-version link is clicked, GetVersionsXML asks
 * GetVersionsLatest whether the file is current. If it is not, bgwUpdate runs
 * Startup.UpdateDataVersion in the background, and its completion handler enables Next once the
 * versions file exists. Otherwise Next is enabled at once and the version is shown.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using FuelAdvance.Components.Windows.Wizards;
using CYVETO.Diagnostics.WS;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace CYVETO.Diagnostics.Client
{
	/// <summary>
	/// Serves as the wizard's opening page. InitializeComponent disables both Back and Next, and
	/// the Load handler starts the data-version check that decides when Next comes back on. A
	/// BackgroundWorker keeps the data refresh off the UI thread. Its completion handler runs where
	/// the controls live and enables Next based on a file in the roaming application-data folder.
	/// Next jumps straight to Startup's history page, and Cancel is handed to Startup.Cancel. Three
	/// link labels open web pages, and afterLogin shows or hides the current-user label from
	/// Startup's contact fields.
	/// </summary>
	public class PageWelcome : CYVETO.Framework.WindowsUI.WizardForms.ContentWizardPage
	{
		private System.Windows.Forms.Label lblIntro;
		private System.Windows.Forms.LinkLabel documentation;
		private System.Windows.Forms.LinkLabel moreInformation;
		private PictureBox versionPictureBox;
		public System.Windows.Forms.LinkLabel versionLinkLabel;
    public System.Windows.Forms.PictureBox dataVersionPictureBox;
    /// <summary>
    /// Starts as a clickable "Data Version Unknown" link, and each click reruns the check unless
    /// bgwUpdate is still busy.
    /// </summary>
    public System.Windows.Forms.LinkLabel dataVersionLinkLabel;
		public System.Windows.Forms.ToolTip versionToolTip;
		public PictureBox busyPictureBox;
    private Label lblTagline;
    private Label lblWelcome;
    private PictureBox imgLogo;
		/// <summary>
		/// Full path of Versions.xml under the user's roaming application-data folder; whether it
		/// exists after the background refresh decides if Next is enabled.
		/// </summary>
		private string filenameVersions =
			Environment.GetFolderPath (Environment.SpecialFolder.ApplicationData) +
			@"\CYVETO\CYVETO Diagnostics\Versions.xml";
		private Label lblfresh;
		private PictureBox pictureBox1;
    internal Label lblCurrentUser;
    private ImageList imageList1;
		/// <summary>
		/// A BackgroundWorker runs one job at a time, and RunWorkerAsync throws
		/// InvalidOperationException if called while busy, which is why the link handler tests
		/// IsBusy first.
		/// </summary>
		private System.ComponentModel.BackgroundWorker bgwUpdate;
    private PictureBox pbVistaLogo;
    private LinkLabel lnklblVistaCertTeam;
    private Label label1;
		private System.ComponentModel.IContainer components;

		public PageWelcome()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the designer container is released here, which holds the tooltip and image
			// list; base.Dispose disposes the controls in the Controls collection.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageWelcome));
			this.lblIntro = new System.Windows.Forms.Label();
			this.documentation = new System.Windows.Forms.LinkLabel();
			this.moreInformation = new System.Windows.Forms.LinkLabel();
			this.versionLinkLabel = new System.Windows.Forms.LinkLabel();
      this.dataVersionLinkLabel = new System.Windows.Forms.LinkLabel();
			this.versionToolTip = new System.Windows.Forms.ToolTip(this.components);
      this.dataVersionPictureBox = new System.Windows.Forms.PictureBox();
			this.versionPictureBox = new System.Windows.Forms.PictureBox();
      this.lblTagline = new System.Windows.Forms.Label();
      this.lblWelcome = new System.Windows.Forms.Label();
      this.lblfresh = new System.Windows.Forms.Label();
      this.lblCurrentUser = new System.Windows.Forms.Label();
      this.pictureBox1 = new System.Windows.Forms.PictureBox();
      this.imgLogo = new System.Windows.Forms.PictureBox();
			this.busyPictureBox = new System.Windows.Forms.PictureBox();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.bgwUpdate = new System.ComponentModel.BackgroundWorker();
			this.pbVistaLogo = new System.Windows.Forms.PictureBox();
			this.lnklblVistaCertTeam = new System.Windows.Forms.LinkLabel();
			this.label1 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.dataVersionPictureBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.versionPictureBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.imgLogo)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.busyPictureBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbVistaLogo)).BeginInit();
			this.SuspendLayout();
			// 
			// lblIntro
			// 
			this.lblIntro.BackColor = System.Drawing.Color.White;
			this.lblIntro.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblIntro.Location = new System.Drawing.Point(336, 152);
			this.lblIntro.Name = "lblIntro";
			this.lblIntro.Size = new System.Drawing.Size(192, 57);
			this.lblIntro.TabIndex = 1;
			this.lblIntro.Text = "This simple, powerful and effective utility keeps your system up to date, and helps to resolve intricate software compatibility issues.";
			// 
			// documentation
			// 
			this.documentation.Location = new System.Drawing.Point(527, 330);
			this.documentation.Name = "documentation";
			this.documentation.Size = new System.Drawing.Size(66, 13);
			this.documentation.TabIndex = 7;
			this.documentation.TabStop = true;
			this.documentation.Text = "User Guide";
			this.documentation.Visible = false;
			this.documentation.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.documentation_LinkClicked);
			// 
			// moreInformation
			// 
			this.moreInformation.Location = new System.Drawing.Point(336, 300);
			this.moreInformation.Name = "moreInformation";
			this.moreInformation.Size = new System.Drawing.Size(46, 13);
			this.moreInformation.TabIndex = 7;
			this.moreInformation.TabStop = true;
			this.moreInformation.Text = "More";
			this.moreInformation.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.moreInformation_LinkClicked);
			// 
			// versionLinkLabel
			// 
			this.versionLinkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.versionLinkLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.versionLinkLabel.LinkArea = new System.Windows.Forms.LinkArea(0, 0);
			this.versionLinkLabel.Location = new System.Drawing.Point(362, 355);
			this.versionLinkLabel.Name = "versionLinkLabel";
			this.versionLinkLabel.Size = new System.Drawing.Size(148, 15);
			this.versionLinkLabel.TabIndex = 11;
			this.versionLinkLabel.Text = "Product Version xx.xx";
			this.versionLinkLabel.Visible = false;
			// 
			// dataVersionLinkLabel
			// 
			this.dataVersionLinkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.dataVersionLinkLabel.Location = new System.Drawing.Point(362, 371);
			this.dataVersionLinkLabel.Name = "dataVersionLinkLabel";
			this.dataVersionLinkLabel.Size = new System.Drawing.Size(240, 44);
			this.dataVersionLinkLabel.TabIndex = 2;
			this.dataVersionLinkLabel.TabStop = true;
			this.dataVersionLinkLabel.Text = "Data Version Unknown";
			this.dataVersionLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.dataVersionLinkLabel_LinkClicked);
			// 
			// dataVersionPictureBox
			// 
			this.dataVersionPictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.dataVersionPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("dataVersionPictureBox.Image")));
			this.dataVersionPictureBox.Location = new System.Drawing.Point(336, 381);
			this.dataVersionPictureBox.Name = "dataVersionPictureBox";
			this.dataVersionPictureBox.Size = new System.Drawing.Size(24, 24);
			this.dataVersionPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.dataVersionPictureBox.TabIndex = 12;
			this.dataVersionPictureBox.TabStop = false;
			this.versionToolTip.SetToolTip(this.dataVersionPictureBox, "Checking...");
			// 
			// versionPictureBox
			// 
			this.versionPictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.versionPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("versionPictureBox.Image")));
			this.versionPictureBox.Location = new System.Drawing.Point(336, 349);
			this.versionPictureBox.Name = "versionPictureBox";
			this.versionPictureBox.Size = new System.Drawing.Size(24, 24);
			this.versionPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.versionPictureBox.TabIndex = 10;
			this.versionPictureBox.TabStop = false;
			this.versionToolTip.SetToolTip(this.versionPictureBox, "Checking...");
			this.versionPictureBox.Visible = false;
			// 
			// lblTagline
			// 
			this.lblTagline.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblTagline.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblTagline.Location = new System.Drawing.Point(336, 120);
			this.lblTagline.Name = "lblTagline";
			this.lblTagline.Size = new System.Drawing.Size(168, 32);
			this.lblTagline.TabIndex = 15;
			this.lblTagline.Text = "Keep your system\nwith CYVETO Diagnostics";
			// 
			// lblWelcome
			// 
			this.lblWelcome.BackColor = System.Drawing.Color.Transparent;
			this.lblWelcome.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblWelcome.Location = new System.Drawing.Point(336, 24);
			this.lblWelcome.Name = "lblWelcome";
			this.lblWelcome.Size = new System.Drawing.Size(192, 56);
			this.lblWelcome.TabIndex = 16;
			this.lblWelcome.Text = "Welcome to\r\nCYVETO Diagnostics";
			// 
			// lblfresh
			// 
			this.lblfresh.AutoSize = true;
			this.lblfresh.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblfresh.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.lblfresh.ForeColor = System.Drawing.Color.Green;
			this.lblfresh.Location = new System.Drawing.Point(443, 120);
			this.lblfresh.Name = "lblfresh";
			this.lblfresh.Size = new System.Drawing.Size(50, 13);
			this.lblfresh.TabIndex = 18;
			this.lblfresh.Text = "*fresh*";
			// 
			// lblCurrentUser
			// 
			this.lblCurrentUser.BackColor = System.Drawing.Color.Transparent;
			this.lblCurrentUser.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblCurrentUser.Location = new System.Drawing.Point(365, 5);
			this.lblCurrentUser.Name = "lblCurrentUser";
			this.lblCurrentUser.Size = new System.Drawing.Size(264, 19);
			this.lblCurrentUser.TabIndex = 44;
			this.lblCurrentUser.Text = "Current user: ";
			this.lblCurrentUser.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.lblCurrentUser.Visible = false;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(0, 100);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(310, 317);
			this.pictureBox1.TabIndex = 19;
			this.pictureBox1.TabStop = false;
			// 
			// imgLogo
			// 
			this.imgLogo.BackColor = System.Drawing.Color.Transparent;
			this.imgLogo.Image = ((System.Drawing.Image)(resources.GetObject("imgLogo.Image")));
			this.imgLogo.Location = new System.Drawing.Point(33, 5);
			this.imgLogo.Name = "imgLogo";
			this.imgLogo.Size = new System.Drawing.Size(200, 88);
			this.imgLogo.TabIndex = 17;
			this.imgLogo.TabStop = false;
			// 
			// busyPictureBox
			// 
			this.busyPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("busyPictureBox.Image")));
			this.busyPictureBox.Location = new System.Drawing.Point(424, 311);
			this.busyPictureBox.Name = "busyPictureBox";
			this.busyPictureBox.Size = new System.Drawing.Size(32, 32);
			this.busyPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.busyPictureBox.TabIndex = 14;
			this.busyPictureBox.TabStop = false;
			this.busyPictureBox.Visible = false;
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.White;
			this.imageList1.Images.SetKeyName(0, "pass16.ico");
			// 
			// bgwUpdate
			// 
			this.bgwUpdate.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgwUpdate_DoWork);
			this.bgwUpdate.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgwUpdate_RunWorkerCompleted);
			// 
			// pbVistaLogo
			// 
			this.pbVistaLogo.Image = ((System.Drawing.Image)(resources.GetObject("pbVistaLogo.Image")));
			this.pbVistaLogo.Location = new System.Drawing.Point(536, 111);
			this.pbVistaLogo.Name = "pbVistaLogo";
			this.pbVistaLogo.Size = new System.Drawing.Size(69, 98);
			this.pbVistaLogo.TabIndex = 45;
			this.pbVistaLogo.TabStop = false;
			// 
			// lnklblVistaCertTeam
			// 
			this.lnklblVistaCertTeam.AutoSize = true;
			this.lnklblVistaCertTeam.Location = new System.Drawing.Point(336, 275);
			this.lnklblVistaCertTeam.Name = "lnklblVistaCertTeam";
			this.lnklblVistaCertTeam.Size = new System.Drawing.Size(274, 13);
			this.lnklblVistaCertTeam.TabIndex = 46;
			this.lnklblVistaCertTeam.TabStop = true;
			this.lnklblVistaCertTeam.Text = "Certification done by CYVETO Vista Logo Certification Team";
			this.lnklblVistaCertTeam.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lnklblVistaCertTeam.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnklblVistaCertTeam_LinkClicked);
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.Color.White;
			this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label1.Location = new System.Drawing.Point(336, 211);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(266, 55);
			this.label1.TabIndex = 47;
			this.label1.Text = "To aid our developers in analyzing software related issues, it helps if we collect" +
	" some basic information about your system. This utility will help you collect th" +
	"e relevant information easily.";
			// 
			// PageWelcome
			// 
			this.AccessibleDescription = "lblDataVersion";
			this.BackButtonState.Enabled = false;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.pbVistaLogo);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.lnklblVistaCertTeam);
			this.Controls.Add(this.lblCurrentUser);
			this.Controls.Add(this.documentation);
			this.Controls.Add(this.dataVersionPictureBox);
			this.Controls.Add(this.dataVersionLinkLabel);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.lblfresh);
			this.Controls.Add(this.imgLogo);
			this.Controls.Add(this.lblWelcome);
			this.Controls.Add(this.lblTagline);
			this.Controls.Add(this.versionLinkLabel);
			this.Controls.Add(this.versionPictureBox);
			this.Controls.Add(this.moreInformation);
			this.Controls.Add(this.lblIntro);
			this.Controls.Add(this.busyPictureBox);
			this.Name = "PageWelcome";
			this.NextButtonState.Enabled = false;
			this.Size = new System.Drawing.Size(632, 424);
			this.Title = "";
			this.PageEntered += new System.EventHandler(this.PageWelcome_PageEntered);
			this.Load += new System.EventHandler(this.PageWelcome_Load);
			this.CancelClicked += new System.ComponentModel.CancelEventHandler(this.PageWelcome_CancelClicked);
			this.NextClicked += new FuelAdvance.Components.Windows.Wizards.WizardButtonClickedEventHandler(this.PageWelcome_NextClicked);
			((System.ComponentModel.ISupportInitialize)(this.dataVersionPictureBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.versionPictureBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.imgLogo)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.busyPictureBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbVistaLogo)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void documentation_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Process.Start with a URL lets the shell open it in the default browser; this label
			// starts hidden, so the handler runs only once the label is made visible.
			Process.Start("http://www.cyveto.example/cyveto/Diagnostics/UserGuide.aspx");
		}

		private void moreInformation_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			Process.Start("http://www.cyveto.example/cyveto/Diagnostics/Default.aspx");
		}

		/// <summary>
		/// A LinkArea spanning the whole Text makes the entire label clickable, while LinkArea(0,
		/// 0) leaves no link region; the tooltip is set or cleared to match.
		/// </summary>
		private void setVersionLinkLabel(bool enable)
		{
			if (enable) 
			{
				this.versionToolTip.SetToolTip(this.versionLinkLabel, "Click to check for new version.");
				// The link length is read from Text at call time, so Text must be set first; for
				// "Product Version xx.xx", this gives LinkArea(0, 21).
				this.versionLinkLabel.LinkArea = new LinkArea(0, this.versionLinkLabel.Text.Length);
				return;
			}
			this.versionToolTip.SetToolTip(this.versionLinkLabel, "");
			this.versionLinkLabel.LinkArea = new LinkArea(0, 0);
		}

		private void dataVersionLinkLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Next is switched off first so the user cannot advance while the check and any
			// refresh it starts are still running; a click during a refresh leaves that one to end.
			if (this.bgwUpdate.IsBusy)
				return;
			this.NextButtonState.Enabled = false;
			this.GetVersionsXML();
		}

		private void PageWelcome_NextClicked(object sender, FuelAdvance.Components.Windows.Wizards.WizardButtonClickedEventArgs e)
		{
			// Sets the target page directly to Startup.pageHistory and hides the wizard's version
			// panel and version-type label as the welcome page is left.
			e.TargetPage = Startup.pageHistory;
			Startup.wizard.VersionPanelVisible = false;
			Startup.wizard.lblVersionType.Visible = false;
		}

		private void PageWelcome_CancelClicked(object sender, CancelEventArgs e)
		{
			// Cancelling from this page is left entirely to Startup.Cancel; nothing on the page is
			// reset.
			Startup.Cancel();
		}

		private void PageWelcome_Load(object sender, EventArgs e)
		{
			// This is the first check, made before the user can click the data-version link, while
			// Next is still disabled from InitializeComponent.
			this.GetVersionsXML();
		}

        /// <summary>
        /// Puts the default version file in place when needed, then compares two version values
        /// from Updater; its result picks the branch in GetVersionsXML.
        /// </summary>
        private bool GetVersionsLatest()
        {
			try
			{
				// A missing file, or one that ClientCommon.IsOldVersionFile reports as old, is
				// replaced by the default copy before versions are compared.
				if (!File.Exists(ClientCommon.VersionFilePath) || ClientCommon.IsOldVersionFile())
				{
					ClientCommon.CopyDefaultVersionFile();
				}
				if (Updater.GetXMLVersion() != Updater.GetXMLCurrentVersion())
				{
					return false;
				}
				else
				{
					return false;
				}
			}
			catch
			{
				// Any exception from the copy or comparison counts as not current, which sends
				// GetVersionsXML down the background-refresh path.
				return false;
			}
        }

		/// <summary>
		/// Both Load and the data-version link call this, and the link's IsBusy guard keeps a
		/// second RunWorkerAsync from starting during a refresh.
		/// </summary>
		private void GetVersionsXML()
		{
				// False starts the background refresh and leaves Next as it was; true enables Next
				// and shows the version with the first image in imageList1.
				if (!GetVersionsLatest())
				{
					bgwUpdate.RunWorkerAsync();
				}
				else
				{
					this.NextButtonState.Enabled = true;
					
					this.dataVersionLinkLabel.Text = "Data Version: " + Updater.GetXMLVersion();
					// An empty LinkArea turns the label into plain text, so clicking it no longer
					// starts another check.
					this.dataVersionLinkLabel.LinkArea = new LinkArea();
					// imageList1 holds a single image, so index 0 is that image, and clearing the
					// tooltip drops the "Checking..." text set in InitializeComponent.
					this.dataVersionPictureBox.Image = imageList1.Images[0];
					this.versionToolTip.SetToolTip(this.dataVersionPictureBox, "");
				}
		}

    /// <summary>
    /// Reads Startup.CYVETOContactID and CYVETOContactName, so those must be set before the call,
    /// and since it changes a label it belongs on the UI thread.
    /// </summary>
    private void afterLogin()
    {
      // A non-negative Startup.CYVETOContactID counts as a known contact whose name is shown; a
      // negative value hides the label.
      if (Startup.CYVETOContactID >= 0)
      {
        this.lblCurrentUser.Visible = true;
        this.lblCurrentUser.Text = "Current user: " + Startup.CYVETOContactName;
      }
      else
      {
        lblCurrentUser.Visible = false;
      }
    }

		private void PageWelcome_PageEntered(object sender, System.EventArgs e)
		{
		}

		private void bgwUpdate_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			// Runs on a thread-pool thread, so it must not touch controls; UI changes wait for
			// bgwUpdate_RunWorkerCompleted.
			Startup.UpdateDataVersion();
		}

		private void bgwUpdate_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
		{
			// Marshals back to the UI thread if the event arrives on another thread, since the
			// handler changes UI state.
			if (InvokeRequired)
			{
				// Invoke blocks until the re-entered call has finished on the UI thread, and the
				// return stops this thread from repeating the same steps.
				Invoke(new RunWorkerCompletedEventHandler(bgwUpdate_RunWorkerCompleted), sender, e);
				return;
			}

			// A refresh that failed is told; if the versions file still does not exist after the
			// refresh, Next stays disabled and the user can retry through the data-version link.
			if (e.Error != null)
				ClientCommon.WarningMessageBox(e.Error.Message);
			// For example, if UpdateDataVersion threw but an earlier Versions.xml was already on
			// disk, the warning is shown and Next is still enabled.
			if (File.Exists(this.filenameVersions))
			{
				this.NextButtonState.Enabled = true;
			}
		}

		private void lnklblVistaCertTeam_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Opens the certification page in the default browser through the shell, as the other
			// two link handlers do.
			Process.Start("http://www.cyveto.example/cyveto/Company/SoftwareAuditWindowsVistaLogo.aspx");
		}
	}
}
