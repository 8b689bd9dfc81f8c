/*
 * Implements the wizard page that either skips the scan report or emails it to support. On Next it
 * checks the sender address, saves it, shows a wait page, builds a message from the shared Context
 * values (sender, recipients, subject, active report) and sends it with SmtpClient.Send. If sending
 * fails, it retries on a second host; it routes to the finish page once a host took the mail, and
 * otherwise stays on this page with the failure shown. Back and Cancel
 * hand control to Startup. Load prefills the address from configuration when Startup holds a
 * contact id other than -1 or 0. Navigation is chosen by setting TargetPage on the wizard event
 * arguments.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CYVETO.Framework.WindowsUI.WizardForms;
using FuelAdvance.Components.Windows.Wizards;
using EdwardForgacs.Components.WindowsUI;
using System.Web.Services.Protocols;
using System.Net.Mail;
using System.Reflection;
using System.Xml.Serialization;
using System.Net.Mime;
using System.Text.RegularExpressions;

namespace CYVETO.Diagnostics.Client
{
  /// <summary>
  /// Wizard page whose handlers, wired up in InitializeComponent, choose the next page by setting
  /// TargetPage on the event arguments; the Next handler also does the sending.
  /// </summary>
  public class PageSubmit : ContentWizardPage
  {
    private Label lblInfo;
    private Label lblNoReport;
    /// <summary>
    /// Public so other code can read or set the choice; after a successful send the Next handler
    /// checks sendNone, so a later Next skips sending.
    /// </summary>
    public RadioButton sendNone;
    /// <summary>
    /// Checked by default, so the page opens with sending selected and the address panel enabled.
    /// </summary>
    public RadioButton sendCYVETO;
    private Label lblSendReport;
    private Panel sendCYVETOSettings;
    private Label lblReportAlreadySubmitted;
    private PictureBox pictureBox2;
    private Panel sendCYVETOSubmitted;
    /// <summary>
    /// Status panels that start hidden; only PageSubmit_NextClicked changes their visibility, and
    /// it shows at most one of them at a time.
    /// </summary>
    internal Panel sendCYVETOSent;
    private PictureBox pictureBox3;
    private Label lblReportSubmitted;
    internal Panel sendCYVETOFail;
    private Label lblReportError;
    private PictureBox pictureBox4;
    private LinkLabel privacyPolicy;
    private PictureBox documentationIcon;
    private Label label3;
    private Label label4;
    private PictureBox pictureBox1;
    private ErrorProvider mErrorProvider;
    private EditBalloonToolTip ctlEditBalloonToolTip;
    private System.ComponentModel.IContainer components;
    /// <summary>
    /// Internal because the Next handler reads the address through the Startup.pageSubmitPage
    /// instance rather than through this field directly.
    /// </summary>
    internal TextBox sendCYVETOFrom;
    private Label lblEmail;

    public static bool mailSent = false;

    public PageSubmit()
    {
      InitializeComponent();
    }

    #region Dispose

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion

    #region Windows Form Designer generated code

    /// <summary>
    /// Builds the controls and hooks up the Load, Cancel, Back and Next wizard events plus the
    /// radio button's CheckedChanged; the handlers below depend on this wiring.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageSubmit));
      this.lblInfo = new System.Windows.Forms.Label();
      this.lblNoReport = new System.Windows.Forms.Label();
      this.sendNone = new System.Windows.Forms.RadioButton();
      this.sendCYVETOSettings = new System.Windows.Forms.Panel();
      this.sendCYVETOSent = new System.Windows.Forms.Panel();
      this.sendCYVETOFail = new System.Windows.Forms.Panel();
      this.lblReportSubmitted = new System.Windows.Forms.Label();
      this.lblReportError = new System.Windows.Forms.Label();
      this.pictureBox4 = new System.Windows.Forms.PictureBox();
      this.pictureBox3 = new System.Windows.Forms.PictureBox();
      this.lblSendReport = new System.Windows.Forms.Label();
      this.sendCYVETOSubmitted = new System.Windows.Forms.Panel();
      this.sendCYVETO = new System.Windows.Forms.RadioButton();
      this.lblReportAlreadySubmitted = new System.Windows.Forms.Label();
      this.pictureBox2 = new System.Windows.Forms.PictureBox();
      this.privacyPolicy = new System.Windows.Forms.LinkLabel();
      this.documentationIcon = new System.Windows.Forms.PictureBox();
      this.label3 = new System.Windows.Forms.Label();
      this.label4 = new System.Windows.Forms.Label();
      this.pictureBox1 = new System.Windows.Forms.PictureBox();
      this.mErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
      this.ctlEditBalloonToolTip = new EdwardForgacs.Components.WindowsUI.EditBalloonToolTip();
      this.sendCYVETOFrom = new System.Windows.Forms.TextBox();
      this.lblEmail = new System.Windows.Forms.Label();
      this.sendCYVETOSettings.SuspendLayout();
      this.sendCYVETOSent.SuspendLayout();
      this.sendCYVETOFail.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.documentationIcon)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.mErrorProvider)).BeginInit();
      this.SuspendLayout();
      // 
      // lblInfo
      // 
      this.lblInfo.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lblInfo.Location = new System.Drawing.Point(29, 108);
      this.lblInfo.Name = "lblInfo";
      this.lblInfo.Size = new System.Drawing.Size(536, 64);
      this.lblInfo.TabIndex = 1;
      this.lblInfo.Text = resources.GetString("lblInfo.Text");
      // 
      // lblNoReport
      // 
      this.lblNoReport.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lblNoReport.Location = new System.Drawing.Point(48, 209);
      this.lblNoReport.Name = "lblNoReport";
      this.lblNoReport.Size = new System.Drawing.Size(552, 32);
      this.lblNoReport.TabIndex = 4;
      this.lblNoReport.Text = "Choose this option if you are only interested in profiling your system for softwa" +
          "re updates.";
      // 
      // sendNone
      // 
      this.sendNone.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.sendNone.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
      this.sendNone.Location = new System.Drawing.Point(32, 185);
      this.sendNone.Name = "sendNone";
      this.sendNone.Size = new System.Drawing.Size(568, 23);
      this.sendNone.TabIndex = 3;
      this.sendNone.Text = "&Do not send the report";
      // 
      // sendCYVETOSettings
      // 
      this.sendCYVETOSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.sendCYVETOSettings.Controls.Add(this.sendCYVETOFrom);
      this.sendCYVETOSettings.Controls.Add(this.lblEmail);
      this.sendCYVETOSettings.Controls.Add(this.sendCYVETOSent);
      this.sendCYVETOSettings.Controls.Add(this.lblSendReport);
      this.sendCYVETOSettings.Location = new System.Drawing.Point(48, 261);
      this.sendCYVETOSettings.Name = "sendCYVETOSettings";
      this.sendCYVETOSettings.Size = new System.Drawing.Size(544, 101);
      this.sendCYVETOSettings.TabIndex = 6;
      // 
      // sendCYVETOSent
      // 
      this.sendCYVETOSettings.Controls.Add(this.sendCYVETOFail);
      this.sendCYVETOSent.Controls.Add(this.pictureBox3);
      this.sendCYVETOSent.Location = new System.Drawing.Point(88, 62);
      this.sendCYVETOSent.Name = "sendCYVETOSent";
      this.sendCYVETOSent.Size = new System.Drawing.Size(240, 32);
      this.sendCYVETOSent.TabIndex = 0;
      this.sendCYVETOSent.Visible = false;
      // 
      // sendCYVETOFail
      // 
      this.sendCYVETOSent.Controls.Add(this.lblReportSubmitted);
      this.sendCYVETOFail.Controls.Add(this.lblReportError);
      this.sendCYVETOFail.Controls.Add(this.pictureBox4);
      this.sendCYVETOFail.Location = new System.Drawing.Point(88, 69);
      this.sendCYVETOFail.Name = "sendCYVETOFail";
      this.sendCYVETOFail.Size = new System.Drawing.Size(240, 32);
      this.sendCYVETOFail.TabIndex = 4;
      this.sendCYVETOFail.Visible = false;
      // 
      // lblReportSubmitted
      // 
      this.lblReportSubmitted.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lblReportSubmitted.ForeColor = System.Drawing.Color.Green;
      this.lblReportSubmitted.Location = new System.Drawing.Point(30, 8);
      this.lblReportSubmitted.Name = "lblReportSubmitted";
      this.lblReportSubmitted.Size = new System.Drawing.Size(199, 14);
      this.lblReportSubmitted.TabIndex = 0;
      this.lblReportSubmitted.Text = "The report has been submitted";
      // 
      // lblReportError
      // 
      this.lblReportError.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lblReportError.ForeColor = System.Drawing.Color.Red;
      this.lblReportError.Location = new System.Drawing.Point(30, 8);
      this.lblReportError.Name = "lblReportError";
      this.lblReportError.Size = new System.Drawing.Size(199, 14);
      this.lblReportError.TabIndex = 0;
      this.lblReportError.Text = "The report submission failed";
      // 
      // pictureBox4
      // 
      this.pictureBox4.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox4.Image")));
      this.pictureBox4.Location = new System.Drawing.Point(8, 8);
      this.pictureBox4.Name = "pictureBox4";
      this.pictureBox4.Size = new System.Drawing.Size(16, 16);
      this.pictureBox4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
      this.pictureBox4.TabIndex = 106;
      this.pictureBox4.TabStop = false;
      // 
      // pictureBox3
      // 
      this.pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
      this.pictureBox3.Location = new System.Drawing.Point(8, 8);
      this.pictureBox3.Name = "pictureBox3";
      this.pictureBox3.Size = new System.Drawing.Size(16, 16);
      this.pictureBox3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
      this.pictureBox3.TabIndex = 106;
      this.pictureBox3.TabStop = false;
      // 
      // lblSendReport
      // 
      this.lblSendReport.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lblSendReport.Location = new System.Drawing.Point(8, 8);
      this.lblSendReport.Name = "lblSendReport";
      this.lblSendReport.Size = new System.Drawing.Size(528, 32);
      this.lblSendReport.TabIndex = 1;
      this.lblSendReport.Text = "Choose this option if you are encountering a problem with an CYVETO product and woul" +
          "d like assistance, or have been advised to run this utility.";
      // 
      // sendCYVETOSubmitted
      // 
      this.sendCYVETOSubmitted.Location = new System.Drawing.Point(0, 0);
      this.sendCYVETOSubmitted.Name = "sendCYVETOSubmitted";
      this.sendCYVETOSubmitted.Size = new System.Drawing.Size(200, 100);
      this.sendCYVETOSubmitted.TabIndex = 0;
      // 
      // sendCYVETO
      // 
      this.sendCYVETO.Checked = true;
      this.sendCYVETO.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.sendCYVETO.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
      this.sendCYVETO.Location = new System.Drawing.Point(32, 237);
      this.sendCYVETO.Name = "sendCYVETO";
      this.sendCYVETO.Size = new System.Drawing.Size(568, 24);
      this.sendCYVETO.TabIndex = 5;
      this.sendCYVETO.TabStop = true;
      this.sendCYVETO.Text = "&Send the report to CYVETO";
      this.sendCYVETO.CheckedChanged += new System.EventHandler(this.sendCYVETO_CheckedChanged);
      // 
      // lblReportAlreadySubmitted
      // 
      this.lblReportAlreadySubmitted.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lblReportAlreadySubmitted.ForeColor = System.Drawing.Color.Green;
      this.lblReportAlreadySubmitted.Location = new System.Drawing.Point(32, 8);
      this.lblReportAlreadySubmitted.Name = "lblReportAlreadySubmitted";
      this.lblReportAlreadySubmitted.Size = new System.Drawing.Size(256, 16);
      this.lblReportAlreadySubmitted.TabIndex = 108;
      this.lblReportAlreadySubmitted.Text = "The report has already been submitted";
      // 
      // pictureBox2
      // 
      this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
      this.pictureBox2.Location = new System.Drawing.Point(8, 8);
      this.pictureBox2.Name = "pictureBox2";
      this.pictureBox2.Size = new System.Drawing.Size(16, 16);
      this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
      this.pictureBox2.TabIndex = 109;
      this.pictureBox2.TabStop = false;
      // 
      // privacyPolicy
      // 
      this.privacyPolicy.Location = new System.Drawing.Point(476, 189);
      this.privacyPolicy.Name = "privacyPolicy";
      this.privacyPolicy.Size = new System.Drawing.Size(116, 16);
      this.privacyPolicy.TabIndex = 2;
      this.privacyPolicy.TabStop = true;
      this.privacyPolicy.Text = "View privacy policy";
      this.privacyPolicy.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.privacyPolicy_LinkClicked);
      // 
      // documentationIcon
      // 
      this.documentationIcon.Image = ((System.Drawing.Image)(resources.GetObject("documentationIcon.Image")));
      this.documentationIcon.Location = new System.Drawing.Point(452, 189);
      this.documentationIcon.Name = "documentationIcon";
      this.documentationIcon.Size = new System.Drawing.Size(16, 16);
      this.documentationIcon.TabIndex = 106;
      this.documentationIcon.TabStop = false;
      // 
      // label3
      // 
      this.label3.BackColor = System.Drawing.Color.Transparent;
      this.label3.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.label3.Location = new System.Drawing.Point(168, 56);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(336, 23);
      this.label3.TabIndex = 109;
      this.label3.Text = "Submit the results of your scan to CYVETO.";
      // 
      // label4
      // 
      this.label4.BackColor = System.Drawing.Color.Transparent;
      this.label4.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.label4.Location = new System.Drawing.Point(168, 32);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(336, 23);
      this.label4.TabIndex = 108;
      this.label4.Text = "Submit Report";
      // 
      // pictureBox1
      // 
      this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
      this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
      this.pictureBox1.Location = new System.Drawing.Point(24, 16);
      this.pictureBox1.Name = "pictureBox1";
      this.pictureBox1.Size = new System.Drawing.Size(80, 64);
      this.pictureBox1.TabIndex = 107;
      this.pictureBox1.TabStop = false;
      // 
      // mErrorProvider
      // 
      this.mErrorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
      this.mErrorProvider.ContainerControl = this;
      // 
      // sendCYVETOFrom
      // 
      this.sendCYVETOFrom.Location = new System.Drawing.Point(75, 40);
      this.sendCYVETOFrom.Name = "sendCYVETOFrom";
      this.sendCYVETOFrom.Size = new System.Drawing.Size(449, 21);
      this.sendCYVETOFrom.TabIndex = 3;
      // 
      // lblEmail
      // 
      this.lblEmail.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lblEmail.Location = new System.Drawing.Point(8, 40);
      this.lblEmail.Name = "lblEmail";
      this.lblEmail.Size = new System.Drawing.Size(61, 16);
      this.lblEmail.TabIndex = 2;
      this.lblEmail.Text = "Your Email:";
      // 
      // PageSubmit
      // 
      this.Controls.Add(this.label3);
      this.Controls.Add(this.label4);
      this.Controls.Add(this.pictureBox1);
      this.Controls.Add(this.privacyPolicy);
      this.Controls.Add(this.documentationIcon);
      this.Controls.Add(this.lblNoReport);
      this.Controls.Add(this.sendNone);
      this.Controls.Add(this.sendCYVETOSettings);
      this.Controls.Add(this.sendCYVETO);
      this.Controls.Add(this.lblInfo);
      this.Name = "PageSubmit";
      this.Load += new System.EventHandler(this.PageSubmit_Load);
      this.CancelClicked += new System.ComponentModel.CancelEventHandler(this.PageSubmit_CancelClicked);
      this.BackClicked += new FuelAdvance.Components.Windows.Wizards.WizardButtonClickedEventHandler(this.PageSubmit_BackClicked);
      this.NextClicked += new FuelAdvance.Components.Windows.Wizards.WizardButtonClickedEventHandler(this.PageSubmit_NextClicked);
      this.sendCYVETOSettings.ResumeLayout(false);
      this.sendCYVETOSettings.PerformLayout();
      this.sendCYVETOSent.ResumeLayout(false);
      this.sendCYVETOSent.PerformLayout();
      this.sendCYVETOFail.ResumeLayout(false);
      this.sendCYVETOFail.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.documentationIcon)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.mErrorProvider)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// Clears any leftover address error, and enables the address panel only while the send option
    /// is checked.
    /// </summary>
    private void sendCYVETO_CheckedChanged(object sender, EventArgs e)
    {
      mErrorProvider.SetError(sendCYVETOFrom, "");
      sendCYVETOSettings.Enabled = sendCYVETO.Checked;
    }

    /// <summary>
    /// Opens the policy page with whatever program the shell associates with the address.
    /// </summary>
    private void privacyPolicy_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      System.Diagnostics.Process.Start("http://www.vendor.example/company/privacy.aspx");
    }

    private void PageSubmit_BackClicked(object sender, WizardButtonClickedEventArgs e)
    {
      mErrorProvider.SetError(sendCYVETOFrom, "");
      // Setting TargetPage decides which page the wizard shows next.
      e.TargetPage = Startup.pageReportPage;
    }

    private void PageSubmit_CancelClicked(object sender, CancelEventArgs e)
    {
      // Startup decides how cancelling proceeds; this handler leaves the cancel arguments
      // unchanged.
      Startup.Cancel();
    }

    private void PageSubmit_NextClicked(object sender, WizardButtonClickedEventArgs e)
    {
      // Clears any error icon left by an earlier attempt, so only the current check can show one.
      mErrorProvider.SetError(sendCYVETOFrom, "");
      // When the user chose not to send, the else branch hides both status panels and goes
      // straight to the finish page.
      if (sendCYVETO.Checked)
      {
        // IsInputInvalid returns false when the address passes, so this block runs only for a valid
        // address.
        if (!IsInputInvalid())
        {
          // Reads the text box of the Startup page instance, not necessarily this one, and stores
          // it in the shared Context for the message and for the saved settings.
          Context.emailFrom = Startup.pageSubmitPage.sendCYVETOFrom.Text;
          // The address is saved before any send is tried, so it is kept even when both hosts
          // fail.
          Startup.pageSettings.SaveEmailAddress();

          // display the wait page
          WizardForm.WizardHost.ActivePage = new pageSubmitPageAction();

          // Port 25 is the standard SMTP port; the same client is reused for the second host, with
          // only Host changed.
          SmtpClient client = new SmtpClient();
          client.Host = "mail.vendor.example";
          client.Port = 25;
          
          System.Net.Mail.MailAddress from = new System.Net.Mail.MailAddress(Context.emailFrom);
          System.Net.Mail.MailAddress to = new System.Net.Mail.MailAddress(Context.emailTo);
          System.Net.Mail.MailMessage message = new System.Net.Mail.MailMessage(from, to);
          // Appends the local date and time so each submission gets a distinct subject.
          message.Subject = Context.emailSubject + " " + DateTime.Now.ToString();

          string scannerVersion = string.Format("{0}.{1}",
             Assembly.GetExecutingAssembly().GetName().Version.Major.ToString(),
             Assembly.GetExecutingAssembly().GetName().Version.Minor.ToString());

          // The report text comes first, then three line breaks and a signature line carrying the
          // version built above.
          message.Body = string.Format("{0}\r\n\r\n\r\nCreated with CYVETO Diagnostics {1}\r\nwww.vendor.example\r\n", Context.activeReport, scannerVersion);

          // An empty string means no CC. MailAddressCollection.Add parses its argument, so a
          // comma-separated value adds several recipients.
          if (Context.emailCC != "")
          {
            message.CC.Add(Context.emailCC);
          }

          if (Context.emailBCC != "")
          {
            message.Bcc.Add(Context.emailBCC);
          }

          // Hides the failure panel from a previous attempt before this one starts.
          sendCYVETOFail.Visible = false;
          try
          {
            client.Send(message);
            sendCYVETOSent.Visible = true;
            // Switching to the do-not-send option makes a later Next go straight to the finish
            // page instead of sending again.
            sendNone.Checked = true;
            e.TargetPage = Startup.pageFinishPage;
          }

          catch
          {
            try
            {
              // Reached only if sending through the first host fails; the same message is sent
              // through the second host.
              client.Host = "mailrelay.example";
              client.Send(message);
              sendCYVETOSent.Visible = true;
              sendNone.Checked = true;
              e.TargetPage = Startup.pageFinishPage;
            }
            catch
            {
              sendCYVETOFail.Visible = true;
              sendCYVETOSent.Visible = false;
              // Keeps the user on this page with the failure panel set visible.
              e.TargetPage = Startup.pageSubmitPage;
            }
          }
          // Both catch blocks swallow their exceptions, so this point is reached after success and
          // after double failure alike.
          message.Dispose();
          client.Dispose();
        }
      }
      else
      {
        sendCYVETOSent.Visible = false;
        sendCYVETOFail.Visible = false;
        e.TargetPage = Startup.pageFinishPage;
      }
    }

    private bool IsInputInvalid()
    {
      // Requires word characters, dots or hyphens before the @, then dotted labels or a bracketed
      // three-part numeric prefix, ending in 2–4 letters or 1–3 digits.
      if (Regex.IsMatch(sendCYVETOFrom.Text, @"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$"))
      {
        mErrorProvider.SetError(sendCYVETOFrom, "");
        return false;
      }
      // The error icon stays beside the text box until the next Back, Next or option change clears
      // it.
      mErrorProvider.SetError(sendCYVETOFrom, "Please enter a valid email address before submitting your report.");

      // Show help if available (in Windows XP and up). Else, use message boxes.
      if (ctlEditBalloonToolTip.IsSupported)
      {
        ctlEditBalloonToolTip.SetToolTip(sendCYVETOFrom, "Please enter a valid email address before submitting your report.");
      }
      else
      {
        MessageBox.Show("Please enter a valid email address before submitting your report.",
            Application.ProductName + " " + new Version(Application.ProductVersion).ToString(2),
              MessageBoxButtons.OK, MessageBoxIcon.Information);
      }
      return true;
    }

    private void PageSubmit_Load(object sender, EventArgs e)
    {
      // The values -1 and 0 both mean no contact is known, so in those cases the box keeps
      // whatever text it already has.
      if (Startup.CYVETOContactID != -1 && Startup.CYVETOContactID != 0)
      {
        sendCYVETOFrom.Text = Common.Configuration.LoginEmail;
      }
    }
  }

}
