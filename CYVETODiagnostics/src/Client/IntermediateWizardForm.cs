/*
 * Main wizard window, extending the shared WizardForm with this product's menu actions and a
 * version label. The constructor wires each menu item to a handler that does one of four things:
 * opens a dialog, opens a web page or mail client through the shell, ends the application through
 * Startup.Cancel, or forwards login and logout to the history page's buttons. Title changes may
 * come from other threads and are marshalled onto the UI thread. The login menu state is driven
 * from outside through AllowLogin.
 */
using System;
using CYVETO.Framework.WindowsUI.WizardForms;
using System.Windows.Forms;
using System.Diagnostics;

namespace CYVETO.Diagnostics.Client
{
    public partial class IntermediateWizardForm : WizardForm
    {
        public delegate void SetTextCallback(string text);

        private void SetText(string text)
        {
            // InvokeRequired required compares the thread ID of the calling thread to the thread 
            // ID of the creating thread. If these threads are different, it returns true.
            if (this.InvokeRequired)
            {
                SetTextCallback callback = new SetTextCallback(SetText);
                // Invoke blocks the caller until the UI thread has run SetText again, where
                // InvokeRequired is false and the title is set directly.
                this.Invoke(callback, new object[] { text });
            }
            else
            {
                this.Text = text;
            }
        }

        /// <summary>
        /// Write-only, so background code can set the window title without touching the control
        /// itself.
        /// </summary>
        public string SetTitle
        {set{SetText(value);}}
        public bool AllowLogin
        {
            set
            {
                // The two items are always opposite: passing true disables Login and enables
                // Logout, and passing false does the reverse.
                this.loginToolStripMenuItem.Enabled = !value;
                this.logoutToolStripMenuItem.Enabled = value;
            }
        }
        public IntermediateWizardForm()
        {
            InitializeComponent();

            this.menuStrip1.Visible = true;
            this.CloseToolStripMenuItem.Click += new EventHandler(menuFuncProvider_CloseRequest);
            this.OptionsToolStripMenuItem.Click += new EventHandler(menuFuncProvider_OptionsRequest);
            this.AboutCYVETOProductToolStripMenuItem.Text = "&About CYVETO Diagnostics";
            this.AboutCYVETOProductToolStripMenuItem.Click += new EventHandler(menuFuncProvider_AboutRequest);
            this.MakeASuggestionToolStripMenuItem.Click += new EventHandler(menuFuncProvider_SuggestionRequest);
            this.ReportABugToolStripMenuItem.Click += new EventHandler(menuFuncProvider_BugRequest);
            this.CYVETOKnowledgeBaseToolStripMenuItem.Click += new EventHandler(menuFuncProvider_KnowledgeBaseRequest);
            this.CheckForUpdatesToolStripMenuItem.Click += new EventHandler(CheckForUpdatesToolStripMenuItem_Click);
            this.ServiceStatusToolStripMenuItem.Click += new EventHandler(menuFuncProvider_CYVETOServiceStatus);
            this.loginToolStripMenuItem.Click += new EventHandler(loginToolStripMenuItem_Click);
            this.logoutToolStripMenuItem.Click += new EventHandler(logoutToolStripMenuItem_Click);
            this.OnlineUserGuideToolStripMenuItem.Click += new EventHandler(OnlineUserGuideToolStripMenuItem_Click);

            // SetVersionType also turns the label red as a side effect, before its returned text
            // is assigned.
            this.lblVersionType.Text = SetVersionType();
        }

        void OnlineUserGuideToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Process.Start("http://www.vendor.example/Diagnostics/UserGuide.aspx");
        }

        void logoutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Login and logout reuse the history page's button handlers, so Startup.pageHistory
            // must already exist when these items are clicked.
            Startup.pageHistory.btnLogoff_Click(sender, e);
        }

        void loginToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Startup.pageHistory.btnLogin_Click(sender, e);
        }

        private string SetVersionType()
        {
            this.lblVersionType.ForeColor = System.Drawing.Color.Red;
            return "(Not ClickOnce Version)";
        }

        void CheckForUpdatesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Process.Start(@"http://www.vendor.example/Download/ProdBasket.aspx?ID=15");
        }

        private void menuFuncProvider_OptionsRequest(object sender, EventArgs e)
        {
            // Shown modally, so the wizard is blocked until the options dialog closes.
            OptionsForm options = new OptionsForm();
            options.ShowDialog();
            options.Dispose();
        }

        private void menuFuncProvider_KnowledgeBaseRequest(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("http://www.vendor.example/KB/KBResult.aspx?searchOn=Products&searchFor=CYVETO%20Diagnostics");
        }

        private static void menuFuncProvider_CloseRequest(object sender, EventArgs e)
        {
            Startup.Cancel();
        }

        private static void menuFuncProvider_AboutRequest(object sender, EventArgs e)
        {
            About aboutbox = new About();
            aboutbox.ShowDialog();
            aboutbox.Dispose();
        }

        private static void menuFuncProvider_UserGuideRequest(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("http://www.vendor.example/diagnostics/UserGuide.aspx");
        }

        private static void menuFuncProvider_BugRequest(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("http://www.vendor.example/Standards/Support/BugReportOrEnhancement.aspx");
        }

        private static void menuFuncProvider_SuggestionRequest(object sender, EventArgs e)
        {
            string strSuggestion = string.Format("Suggestion: {0}", Application.ProductName + " " + new Version(Application.ProductVersion).ToString(2));
            System.Diagnostics.Process.Start("mailto:Info@vendor.example?subject=" + strSuggestion);
        }

        private static void menuFuncProvider_CYVETOServiceStatus(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("http://www.vendor.example/zsValidate/ServiceStatus/Diagnostics.aspx");
        }

        private void IntermediateWizardForm_Load(object sender, EventArgs e)
        {
            // Load runs after the constructor, so this replaces the download ID set in
            // InitializeComponent.
            this.versionStatusCtrl.ProductDownloadID = "15";
            this.RunUnitTestsToolStripMenuItem.Visible = false;
        }

        private void IntermediateWizardForm_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        private void IntermediateWizardForm_FormClosing(object sender, FormClosingEventArgs e)
        {
        }
    }
}
