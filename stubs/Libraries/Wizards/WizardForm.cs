/*
 * Stand-in for the CYVETO wizard form framework, written from its callers. WizardForm is the
 * wizard window: a menu strip on top, the page host in the middle and a bottom panel holding the
 * version display, a footer logo and the Back, Next and Cancel buttons. A button raises the shown
 * page's event and, when a handler set TargetPage, shows that page. The buttons follow the shown
 * page's button states, also when a state changes while the page is shown.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FuelAdvance.Components.Windows.Wizards;

namespace CYVETO.Framework.WindowsUI.WizardForms
{
	/// <summary>
	/// A wizard page that knows the form hosting it. While a resizable page is shown the wizard
	/// window has a sizing border; any other page shows it with a fixed border.
	/// </summary>
	public class ContentWizardPage : WizardPage
	{
		private WizardForm wizardForm;
		private bool resizable;

		/// <summary>
		/// The designed size of a content page; the host docks the page, so its anchored
		/// controls follow the space the window gives it.
		/// </summary>
		public ContentWizardPage()
		{
			this.Size = new Size(632, 448);
		}

		[Browsable(false)]
		public WizardForm WizardForm
		{
			get { return wizardForm; }
			set { wizardForm = value; }
		}

		public bool Resizable
		{
			get { return resizable; }
			set { resizable = value; }
		}
	}

	/// <summary>
	/// The panel that shows one page at a time. Setting ActivePage swaps the page in, points the
	/// form's buttons at its states and raises its PageEntered event.
	/// </summary>
	public class WizardHost : Panel
	{
		private WizardPage activePage;

		public event EventHandler ActivePageChanged;

		public WizardPage ActivePage
		{
			get { return activePage; }
			set
			{
				if (value == null || value == activePage)
					return;
				this.SuspendLayout();
				if (activePage != null)
					this.Controls.Remove(activePage);
				activePage = value;
				ContentWizardPage contentPage = value as ContentWizardPage;
				value.Dock = DockStyle.Fill;
				if (contentPage != null)
				{
					contentPage.WizardForm = this.FindForm() as WizardForm;
					if (contentPage.WizardForm != null)
						contentPage.WizardForm.FormBorderStyle = contentPage.Resizable ? FormBorderStyle.Sizable : FormBorderStyle.FixedSingle;
				}
				this.Controls.Add(value);
				this.ResumeLayout(true);
				if (ActivePageChanged != null)
					ActivePageChanged(this, EventArgs.Empty);
				value.OnPageEntered(EventArgs.Empty);
			}
		}
	}

	/// <summary>
	/// Shows the product version in the wizard's bottom panel; ProductDownloadID names the
	/// product's download entry.
	/// </summary>
	public class VersionStatusControl : Label
	{
		private string productDownloadID = "";

		public VersionStatusControl()
		{
			this.Text = "Version " + Application.ProductVersion;
			this.TextAlign = ContentAlignment.MiddleLeft;
		}

		public string ProductDownloadID
		{
			get { return productDownloadID; }
			set { productDownloadID = value; }
		}
	}

	public class WizardForm : BaseForm
	{
		private readonly WizardHost wizardHost;
		private WizardPage buttonsPage;
		protected MenuStrip menuStrip1;
		protected ToolStripMenuItem FileToolStripMenuItem;
		protected ToolStripMenuItem CloseToolStripMenuItem;
		protected ToolStripMenuItem loginToolStripMenuItem;
		protected ToolStripMenuItem logoutToolStripMenuItem;
		protected ToolStripMenuItem ToolsToolStripMenuItem;
		protected ToolStripMenuItem OptionsToolStripMenuItem;
		protected ToolStripMenuItem RunUnitTestsToolStripMenuItem;
		protected ToolStripMenuItem HelpToolStripMenuItem;
		protected ToolStripMenuItem OnlineUserGuideToolStripMenuItem;
		protected ToolStripMenuItem CYVETOKnowledgeBaseToolStripMenuItem;
		protected ToolStripMenuItem MakeASuggestionToolStripMenuItem;
		protected ToolStripMenuItem ReportABugToolStripMenuItem;
		protected ToolStripMenuItem CheckForUpdatesToolStripMenuItem;
		protected ToolStripMenuItem ServiceStatusToolStripMenuItem;
		protected ToolStripMenuItem AboutCYVETOProductToolStripMenuItem;
		protected MainMenu mainMenu;
		protected MenuItem fileMenuItem;
		protected MenuItem toolsMenuItem;
		protected MenuItem helpMenuItem;
		protected MenuFunctionProvider menuFuncProvider;
		protected Panel bottomPanel;
		protected StatusBar ctlStatusBar;
		protected VersionStatusControl versionStatusCtrl;
		protected PictureBox footerLogo;
		protected Button backButton;
		protected Button nextButton;
		protected Button cancelButton;

		public WizardForm()
		{
			menuFuncProvider = new MenuFunctionProvider();
			fileMenuItem = new MenuItem("&File");
			toolsMenuItem = new MenuItem("&Tools");
			helpMenuItem = new MenuItem("&Help");
			mainMenu = new MainMenu(new MenuItem[] { fileMenuItem, toolsMenuItem, helpMenuItem });
			this.Menu = mainMenu;

			CloseToolStripMenuItem = new ToolStripMenuItem("&Close");
			loginToolStripMenuItem = new ToolStripMenuItem("&Login");
			logoutToolStripMenuItem = new ToolStripMenuItem("Log&out");
			FileToolStripMenuItem = new ToolStripMenuItem("&File", null, loginToolStripMenuItem, logoutToolStripMenuItem, new ToolStripSeparator(), CloseToolStripMenuItem);
			OptionsToolStripMenuItem = new ToolStripMenuItem("&Options...");
			RunUnitTestsToolStripMenuItem = new ToolStripMenuItem("&Run Unit Tests");
			ToolsToolStripMenuItem = new ToolStripMenuItem("&Tools", null, OptionsToolStripMenuItem, RunUnitTestsToolStripMenuItem);
			OnlineUserGuideToolStripMenuItem = new ToolStripMenuItem("Online &User Guide");
			CYVETOKnowledgeBaseToolStripMenuItem = new ToolStripMenuItem("CYVETO &Knowledge Base");
			MakeASuggestionToolStripMenuItem = new ToolStripMenuItem("Make a &Suggestion");
			ReportABugToolStripMenuItem = new ToolStripMenuItem("Report a &Bug");
			CheckForUpdatesToolStripMenuItem = new ToolStripMenuItem("Check for &Updates");
			ServiceStatusToolStripMenuItem = new ToolStripMenuItem("Service &Status");
			AboutCYVETOProductToolStripMenuItem = new ToolStripMenuItem("&About");
			HelpToolStripMenuItem = new ToolStripMenuItem("&Help", null, OnlineUserGuideToolStripMenuItem, CYVETOKnowledgeBaseToolStripMenuItem,
				MakeASuggestionToolStripMenuItem, ReportABugToolStripMenuItem, CheckForUpdatesToolStripMenuItem, ServiceStatusToolStripMenuItem,
				new ToolStripSeparator(), AboutCYVETOProductToolStripMenuItem);
			menuStrip1 = new MenuStrip();
			menuStrip1.Items.AddRange(new ToolStripItem[] { FileToolStripMenuItem, ToolsToolStripMenuItem, HelpToolStripMenuItem });
			menuStrip1.Visible = false;

			versionStatusCtrl = new VersionStatusControl();
			versionStatusCtrl.Location = new Point(8, 14);
			versionStatusCtrl.Size = new Size(150, 19);
			footerLogo = new PictureBox();
			footerLogo.Location = new Point(160, 10);
			footerLogo.Size = new Size(48, 28);
			backButton = CreateButton("backButton", "< &Back", 380);
			nextButton = CreateButton("nextButton", "&Next >", 461);
			cancelButton = CreateButton("cancelButton", "Cancel", 552);
			backButton.Click += new EventHandler(backButton_Click);
			nextButton.Click += new EventHandler(nextButton_Click);
			cancelButton.Click += new EventHandler(cancelButton_Click);

			// The window's designed client size; controls anchored to the bottom panel's right
			// edge are placed for this size.
			this.ClientSize = new Size(640, 494);
			bottomPanel = new Panel();
			bottomPanel.Size = new Size(640, 48);
			bottomPanel.Dock = DockStyle.Bottom;
			bottomPanel.Controls.AddRange(new Control[] { versionStatusCtrl, footerLogo, backButton, nextButton, cancelButton });
			ctlStatusBar = new StatusBar();
			ctlStatusBar.Dock = DockStyle.Bottom;

			wizardHost = new WizardHost();
			wizardHost.Dock = DockStyle.Fill;
			wizardHost.BackColor = Color.White;
			wizardHost.ActivePageChanged += new EventHandler(wizardHost_ActivePageChanged);

			this.Controls.Add(wizardHost);
			this.Controls.Add(bottomPanel);
			this.Controls.Add(ctlStatusBar);
			this.Controls.Add(menuStrip1);
			this.AcceptButton = nextButton;
		}

		private Button CreateButton(string name, string text, int left)
		{
			Button button = new Button();
			button.Name = name;
			button.Text = text;
			button.Size = new Size(75, 23);
			button.Location = new Point(left, 12);
			button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			return button;
		}

		[Browsable(false)]
		public WizardHost WizardHost
		{
			get { return wizardHost; }
		}

		public bool SmallFooterLogoVisible
		{
			get { return footerLogo.Visible; }
			set { footerLogo.Visible = value; }
		}

		public bool VersionPanelVisible
		{
			get { return versionStatusCtrl.Visible; }
			set { versionStatusCtrl.Visible = value; }
		}

		private void wizardHost_ActivePageChanged(object sender, EventArgs e)
		{
			if (buttonsPage != null)
			{
				buttonsPage.NextButtonState.Changed -= new EventHandler(buttonState_Changed);
				buttonsPage.BackButtonState.Changed -= new EventHandler(buttonState_Changed);
				buttonsPage.CancelButtonState.Changed -= new EventHandler(buttonState_Changed);
			}
			buttonsPage = wizardHost.ActivePage;
			buttonsPage.NextButtonState.Changed += new EventHandler(buttonState_Changed);
			buttonsPage.BackButtonState.Changed += new EventHandler(buttonState_Changed);
			buttonsPage.CancelButtonState.Changed += new EventHandler(buttonState_Changed);
			buttonState_Changed(this, EventArgs.Empty);
		}

		/// <summary>
		/// States may change on another thread (a page's background work); the buttons are then
		/// updated on the form's thread.
		/// </summary>
		private void buttonState_Changed(object sender, EventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new EventHandler(buttonState_Changed), sender, e);
				return;
			}
			if (buttonsPage == null)
				return;
			nextButton.Enabled = buttonsPage.NextButtonState.Enabled;
			backButton.Enabled = buttonsPage.BackButtonState.Enabled;
			cancelButton.Enabled = buttonsPage.CancelButtonState.Enabled;
		}

		private void nextButton_Click(object sender, EventArgs e)
		{
			WizardButtonClickedEventArgs args = new WizardButtonClickedEventArgs();
			wizardHost.ActivePage.OnNextClicked(args);
			if (args.TargetPage != null)
				wizardHost.ActivePage = args.TargetPage;
		}

		private void backButton_Click(object sender, EventArgs e)
		{
			WizardButtonClickedEventArgs args = new WizardButtonClickedEventArgs();
			wizardHost.ActivePage.OnBackClicked(args);
			if (args.TargetPage != null)
				wizardHost.ActivePage = args.TargetPage;
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			wizardHost.ActivePage.OnCancelClicked(new CancelEventArgs());
		}
	}
}
