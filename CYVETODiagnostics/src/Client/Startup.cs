/*
 * Starts and runs the diagnostics wizard as a single instance. Main lowers the process priority,
 * hooks the global exception handlers and takes a named mutex. Run then fills the shared static
 * wizard pages, makes sure the settings file exists, starts background fetches of vote and
 * adoption data, reads auto-login details and enters the message loop. The static page and dataset
 * fields are shared state that other code reads. The web fetches write dsvotePercent and
 * dsAdoption from background threads. Data-version status from Updater may arrive on any thread
 * and is marshalled onto the welcome page's controls before it is shown.
 */
using System;
using System.IO;
using System.Xml;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;
using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.Win32;

using Microsoft.ApplicationBlocks.ExceptionManagement;
using CYVETO.Framework.WindowsUI;
using CYVETO.Diagnostics.Client;
using CYVETO.Diagnostics.Client.HistoryReport;

using Common;

namespace CYVETO.Diagnostics.Client
{
	/// <summary>
	/// Holds the wizard pages as static instances so every page and helper reaches the same
	/// objects; pageReportPage is the only page not created here.
	/// </summary>
	public class Startup
	{
		#region Variables

		public static bool bolSendUsageInfo = true;
		public static bool bolIsShowVoteName = true;

		public static PageWelcome pageWelcome = new PageWelcome();
		public static PageOpen pageOpen = new PageOpen();
		public static PageSettings pageSettings = new PageSettings();
		public static PageScanReady pageScanReady = new PageScanReady();
		public static PageScan pageScan = new PageScan();
		public static PageUpdate pageUpdatePage = new PageUpdate();
		public static PageHistory pageHistory = new PageHistory();
		public static PageReport pageReportPage;
		public static bool bolIsLoggedin = false;
		public static PageSubmit pageSubmitPage = new PageSubmit();
		public static PageFinish pageFinishPage = new PageFinish();
		/// <summary>
		/// Assigned in Run before IsLoggedIn is first set, and the IsLoggedIn setter dereferences
		/// it.
		/// </summary>
		public static IntermediateWizardForm wizard;

		/// <summary>
		/// -1 and an empty name mean no contact; GetAutoLoginStatus overwrites both from
		/// configuration only when auto-login is on.
		/// </summary>
		public static int CYVETOContactID = -1;
		public static string CYVETOContactName = "";
		/// <summary>
		/// GetVotePercent replaces this on a background thread. It sets the field to null first and
		/// leaves it null if the web call throws, so readers must allow null.
		/// </summary>
		public static System.Data.DataSet dsvotePercent = new DataSet();
		public static System.Data.DataSet dsAdoption = new DataSet();
		public static System.Collections.ArrayList alUpgrade = new System.Collections.ArrayList();

		/// <summary>
		/// Write-only: forwards the value to the wizard's AllowLogin, so it requires wizard to be
		/// assigned first.
		/// </summary>
		public static bool IsLoggedIn
		{
			set { wizard.AllowLogin = value; }
		}
		#endregion Variables

		#region Startup
		[STAThread()]
		public static void Main()
		{
            // The whole process runs at below-normal priority, so other applications keep
            // precedence for CPU time.
            Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.BelowNormal;
            
            // Both handlers are hooked before any form exists, so exceptions on the UI thread and
            // on other threads reach the exception manager.
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
			AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

			Application.DoEvents();
			Application.EnableVisualStyles();

			bool createdNewMutex = false;
			// Requests initial ownership of a named mutex. createdNewMutex is false when another
			// process already created it, and that marks a running instance.
			Mutex singleInstanceMutex = new Mutex(true,"BraroVanMutex",out createdNewMutex);
			if (!createdNewMutex) 
			{
				// Answering Yes carries on and runs this copy anyway; only No brings the other
				// copy forward and exits.
				DialogResult rslt = MessageBoxHelper.ShowQuestion
					(null, "Another instance of CYVETO Diagnostics is already running." 
					+ "\n\nWould you prefer to use this?", MessageBoxButtons.YesNo);
				if (rslt == DialogResult.No) 
				{
					WindowHelper windowHelper = new WindowHelper();
					windowHelper.EvaluateDesktopWindows();
					foreach (WindowEvaluation window in windowHelper.EvaluatedWindows) 
					{
						if (window.WindowTitle.Contains(Application.ProductName) && window.WindowTitle.Contains(new Version(Application.ProductVersion).ToString(2))) 
						{
							windowHelper.ActivateWindow(window.Handle);
						}
					}
					return;
				}
			}
			// Run blocks in Application.Run until the wizard closes, so the mutex is held for the
			// whole session.
			Run();
			//stop singleInstanceMutex being closed by GC
			GC.KeepAlive(singleInstanceMutex);
		}

		private static void Run()
		{
			//Runs wizard with all pages
			Thread.CurrentThread.Name = "UI Thread";

			#region Set wizard properties

			pageWelcome.versionLinkLabel.Text = "Product Version " + new Regex( @"^\d+\.\d+" ).Match(Application.ProductVersion).Value;
			// Placeholder until updater_StatusUpdate replaces it with the reported data version.
			pageWelcome.dataVersionLinkLabel.Text = "Data Version Unknown";

			// Check for settings.config file and create one if it doesn't exist
			CheckConfigFile();

			// CheckConfigFile has already run, so the settings file exists by the time
			// Configuration.IsAutoLogin is read below.
			wizard = new IntermediateWizardForm();

			wizard.Icon = new Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream("CYVETO.Diagnostics.Client.Images.CYVETO.ico"));
			
			// set title to CYVETO Diagnostics, plus major and minor version
			wizard.Text = String.Format("CYVETO Diagnostics {0}.{1}", 
				Assembly.GetExecutingAssembly().GetName().Version.Major.ToString(),
				Assembly.GetExecutingAssembly().GetName().Version.Minor.ToString());

			// IsLoggedIn writes through wizard, so this must follow the form's creation.
			IsLoggedIn = Convert.ToBoolean(Configuration.IsAutoLogin);

			wizard.WizardHost.ActivePage = pageWelcome;

			// The minimum size equals the start size, so the window can grow but never shrink
			// below 638 by 500.
			wizard.Size = new Size(638, 500);
			wizard.MinimumSize = wizard.Size;
			wizard.ControlBox = true;
			wizard.MinimizeBox = true;
			
			wizard.StartPosition = FormStartPosition.CenterScreen;
			wizard.SmallFooterLogoVisible = false;
			#endregion Set wizard properties

			#region Initialization
			
			// BeginInvoke runs BeginGetVotePercent on a pool thread, and EndInvoke waits only until it
			// has started its own thread. The fetch therefore continues while the wizard opens,
			// and dsvotePercent may still be the initial empty DataSet, null or the result when
			// pages read it.
			StartGetVotePercent startGetVotePercent = new StartGetVotePercent( BeginGetVotePercent );
			IAsyncResult resultVotePercent = startGetVotePercent.BeginInvoke(null,null);
			startGetVotePercent.EndInvoke(resultVotePercent);

			// Same pattern for adoption data; the two fetches run concurrently with each other and
			// with the UI.
			StartGetAdoption startGetAdoption = new StartGetAdoption( BeginGetAdoption );
			IAsyncResult resultAdoption = startGetAdoption.BeginInvoke(null,null);
			startGetAdoption.EndInvoke(resultAdoption);

			Updater.SetSendInfo();

			// Loads the contact ID and name only when auto-login is enabled.
			GetAutoLoginStatus();
			#endregion Initialization

			// Blocks until the wizard closes; the Activate and DoEvents calls after it run only
			// then.
			Application.Run(wizard);
			wizard.Activate();
			Application.DoEvents();

		}

		public delegate void StartGetAdoption();
		public delegate void StartGetVotePercent();
		private static void BeginGetAdoption()
		{
			Thread thread = new Thread(new ThreadStart(GetAdoption));
			// Background threads do not keep the process alive, so a slow web call cannot hold the
			// process open after the wizard exits.
			thread.IsBackground = true;
			thread.Start();

		}

		private static void BeginGetVotePercent()
		{
			Thread thread = new Thread(new ThreadStart(GetVotePercent));
			thread.IsBackground = true;
			thread.Start();

		}


		/// <summary>
		/// Reads the last saved report from the user's roaming application data folder and uploads
		/// it with a machine/domain identifier, e.g. "PC01/CORP". A missing file or a failed call
		/// is ignored silently.
		/// </summary>
		public static void UploadUsageReport()
		{
			
			HistoryReport.DiagnosticsWebService diagWS = new HistoryReport.DiagnosticsWebService();
			string appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			string usageReportXMLPath = appDataPath + @"\CYVETO\CYVETO Diagnostics\LastReport.xml";

			try
			{
				StreamReader sr = new StreamReader(usageReportXMLPath);
				string usageReportXml = sr.ReadToEnd();
				sr.Close();
				diagWS.BraroVanUploadUsageReport(Environment.MachineName + "/" + Environment.UserDomainName,usageReportXml,true);
			}
			catch {}
		}

		public static void GetAdoption ()
		{
			// Cleared first so that a failed call leaves null rather than earlier data.
			dsAdoption = null;
			HistoryReport.DiagnosticsWebService diagWS = new HistoryReport.DiagnosticsWebService();
			try
			{
				dsAdoption = diagWS.BraroVanGetUsageReport();
			}
			catch {}
		}

		public static void GetVotePercent()
		{
			dsvotePercent = null;
			HistoryReport.DiagnosticsWebService diagWS = new HistoryReport.DiagnosticsWebService();
			try
			{
				dsvotePercent = diagWS.BraroVanGetVoteAgreePercent();
			}
			catch{}
		}

		/// <summary>
		/// updater_StatusUpdate handles each StatusUpdate event, and its helpers marshal the label
		/// updates onto the label's thread when needed.
		/// </summary>
		public static void UpdateDataVersion()
		{
			Updater updater = new Updater();
			updater.StatusUpdate += new CYVETO.Diagnostics.Client.Updater.StatusUpdateDelegate(updater_StatusUpdate);
			updater.UpdateVersionsXML();
		}


		/// <summary>
		/// Both values are read from configuration and converted; a non-numeric ContactID makes
		/// Convert.ToInt32 throw FormatException.
		/// </summary>
		public static void GetAutoLoginStatus(){
			
			bool isAutoLogin = Convert.ToBoolean(Configuration.IsAutoLogin);
			if ( isAutoLogin )
			{
				CYVETOContactID = Convert.ToInt32(Configuration.ContactID);
				CYVETOContactName = Configuration.ContactName.ToString();
			}
		}
		#endregion Startup

		#region Status Display
		/// <summary>
		/// Sets the label text first, then the tooltips and link area, so the link area is measured
		/// on the new text. Warning, meaning no Internet, also forces the submit page to send
		/// nothing and disables its online send option. Any unlisted status shows the busy image as
		/// a loading state.
		/// </summary>
		private static void updater_StatusUpdate(UpdateStatus status, string message)
		{
			// The images and the submit page's options below are controls too, so the whole
			// status is handled on the label's thread.
			if (pageWelcome.dataVersionLinkLabel.InvokeRequired)
			{
				pageWelcome.dataVersionLinkLabel.Invoke(new Updater.StatusUpdateDelegate(updater_StatusUpdate), new object[] { status, message });
				return;
			}
			SetLinkLabelText("Data Version " + message);
			switch (status)
			{
				case UpdateStatus.Pass:
					SetUpdateStatus("Latest version information is available.", "Latest version information is available.", false);
					pageWelcome.dataVersionPictureBox.Image = Image.FromStream(Assembly.GetAssembly(typeof(BaseForm)).GetManifestResourceStream("CYVETO.Framework.WindowsUI.Images.pass.png"));
					break;
				case UpdateStatus.Fail:
					SetUpdateStatus("Click to try again.", "Error loading Version Data.", true);
					pageWelcome.dataVersionPictureBox.Image = Image.FromStream(Assembly.GetAssembly(typeof(BaseForm)).GetManifestResourceStream("CYVETO.Framework.WindowsUI.Images.fail.png"));
					break;
				case UpdateStatus.Warning:
					SetUpdateStatus("Click to check for new version.", "No Internet connection, version data was not updated.", true);
					pageWelcome.dataVersionPictureBox.Image = Image.FromStream(Assembly.GetAssembly(typeof(BaseForm)).GetManifestResourceStream("CYVETO.Framework.WindowsUI.Images.warning.png"));
					Startup.pageSubmitPage.sendNone.Checked = true;
					Startup.pageSubmitPage.sendCYVETO.Enabled = false;
					break;
				case UpdateStatus.WarningWebService:
					SetUpdateStatus("Some CYVETO Product information may be unavailable or out of date as the CYVETO Web Service is unavailable.", "Some CYVETO Product information may be unavailable or out of date as the CYVETO Web Service is unavailable.", true);
					pageWelcome.dataVersionPictureBox.Image = Image.FromStream(Assembly.GetAssembly(typeof(BaseForm)).GetManifestResourceStream("CYVETO.Framework.WindowsUI.Images.warning.png"));
					break;

				default:
					SetUpdateStatus("", "Loading data version information.", false);
					pageWelcome.dataVersionPictureBox.Image = pageWelcome.busyPictureBox.Image;
					break;
			}
		}

		delegate void SetLinkLabelTextCallback(string text);
		/// <summary>
		/// Calls itself back through Invoke when on another thread, so the Text assignment always
		/// runs on the thread that created the label.
		/// </summary>
		private static void SetLinkLabelText(string text)
		{
			// InvokeRequired required compares the thread ID of the
			// calling thread to the thread ID of the creating thread.
			// If these threads are different, it returns true.
			if (pageWelcome.dataVersionLinkLabel.InvokeRequired)
			{	
				SetLinkLabelTextCallback d = new SetLinkLabelTextCallback(SetLinkLabelText);
				pageWelcome.dataVersionLinkLabel.Invoke(d, new object[] { text });
			}
			else
				pageWelcome.dataVersionLinkLabel.Text = text;
		}

		delegate void SetUpdateStatusCallback(string linkLabelToolTipText, string pictureBoxToolTipText, bool enableLinkLabel);
		/// <summary>
		/// Same marshalling pattern. enableLinkLabel makes the whole text clickable, e.g. "Data
		/// Version 1.4" gives LinkArea(0, 16), while false gives an empty area so the label reads
		/// as plain text.
		/// </summary>
		private static void SetUpdateStatus(string linkLabelToolTipText, string pictureBoxToolTipText, bool enableLinkLabel)
		{
			if (pageWelcome.dataVersionLinkLabel.InvokeRequired)
			{
				SetUpdateStatusCallback d = new SetUpdateStatusCallback(SetUpdateStatus);
				pageWelcome.dataVersionLinkLabel.Invoke(d, new object[] { linkLabelToolTipText, pictureBoxToolTipText, enableLinkLabel });
			}
			else
			{
				pageWelcome.versionToolTip.SetToolTip(pageWelcome.dataVersionLinkLabel, linkLabelToolTipText);
				pageWelcome.versionToolTip.SetToolTip(pageWelcome.dataVersionPictureBox, pictureBoxToolTipText);
				if (enableLinkLabel)
					pageWelcome.dataVersionLinkLabel.LinkArea = new LinkArea(0, pageWelcome.dataVersionLinkLabel.Text.Length);
				else
					pageWelcome.dataVersionLinkLabel.LinkArea = new LinkArea(0, 0);
			}	
		}
		#endregion Status Display

		#region Unhandled Exception resolution
		private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			// Socket exceptions return early, skipping both reporting and ExitThread. Any other
			// exception goes to the exception manager, and then the message loop on the current
			// thread is ended.
			if (e.ExceptionObject is System.Net.Sockets.SocketException ) // SocketException was always arising when closing the application after a cancel operation.
				return;
			ExceptionManager.UnhandledExceptionHandler(sender , e );
			Application.ExitThread();
		}

		private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
		{
			if (e.Exception is System.Net.Sockets.SocketException ) // SocketException was always arising when closing the application after a cancel operation.
				return;
			// Unlike the domain handler, this one does not exit, so the application keeps running
			// after the report.
			ExceptionManager.ThreadExceptionHandler(sender , e );
		}
		#endregion Unhandled Exception resolution

		#region Kill all threads
		public static void KillAllThreads()
		{
			ProcessThreadCollection processThreads = Process.GetCurrentProcess().Threads;

			foreach (Thread threadToKill in processThreads)
			{
				threadToKill.Abort();
			}
		}
		#endregion Kill all threads

		#region Cancel button onclick

		/// <summary>
		/// Only Yes exits. Application.Exit closes all forms and ends the message loop, so control
		/// returns after Application.Run in Run.
		/// </summary>
		public static void Cancel()
		{
			string messageBoxText = String.Format("Are you sure you want to exit {0}?", Application.ProductName);
			string messageBoxTitle = Application.ProductName + " " + new Version(Application.ProductVersion).ToString(2);
			DialogResult response = MessageBox.Show(messageBoxText,messageBoxTitle,MessageBoxButtons.YesNo,MessageBoxIcon.Exclamation);
			if (response == DialogResult.Yes) 
			{
				Application.Exit();
			}
		}
		#endregion Cancel button onclick

		#region Check settings in local XML
		/// <summary>
		/// Creates the folder and a default file only when the file is missing; an existing file is
		/// never modified or validated. SettingsConfigPath must end with a path separator, because
		/// the file name is appended directly.
		/// </summary>
		public static void CheckConfigFile()
		{
			string SettingsConfigFile = ClientCommon.SettingsConfigPath + "Settings.config";

			// Check for configuration file
			if(!File.Exists(SettingsConfigFile))
			{
				// Check for the ConfigurationFile folder
				if(!Directory.Exists(ClientCommon.SettingsConfigPath))
				{
					Directory.CreateDirectory(ClientCommon.SettingsConfigPath);
				}

				// Builds configuration, then FileSettings, then appSettings holding add entries:
				// empty login email and contact name, auto-login false and contact ID -1. These
				// match the no-contact defaults of the static fields.
				XmlDocument doc = new XmlDocument();

				XmlElement topLevelEntry = doc.CreateElement("configuration");
				doc.AppendChild(topLevelEntry);

				XmlElement sectionEntry = doc.CreateElement("FileSettings");
				topLevelEntry.AppendChild(sectionEntry);

				XmlElement appSettingsEntry = doc.CreateElement("appSettings");
				sectionEntry.AppendChild(appSettingsEntry);

				appSettingsEntry.AppendChild(CreateEntry(doc, "LoginEmail", ""));
				appSettingsEntry.AppendChild(CreateEntry(doc, "ContactName", ""));
				appSettingsEntry.AppendChild(CreateEntry(doc, "IsAutoLogin", "false"));
				appSettingsEntry.AppendChild(CreateEntry(doc, "ContactID", "-1"));

				// Save new configuration file
				doc.Save(SettingsConfigFile);
			}
		}

		/// <summary>
		/// Returns an add element carrying key and value attributes, e.g. key ContactID with value
		/// -1. The element is not attached to the document, so the caller must append it.
		/// </summary>
		private static XmlElement CreateEntry(XmlDocument doc, string name, string value)
		{
			XmlElement ele = doc.CreateElement("add");
			XmlAttribute key = doc.CreateAttribute("key");
			key.InnerText = name;

			XmlAttribute val = doc.CreateAttribute("value");
			val.InnerText = value;
			
			ele.Attributes.Append(key);
			ele.Attributes.Append(val);

			return ele;
		}
		#endregion Check settings in local XML
	}
}
