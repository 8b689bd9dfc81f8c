/*
 * The web service: sign-in, the History page, the report upload, votes,
 * adoption and the usage log, each through the program's pages and Startup against the stand-in
 * server started in the test, and the server-down and refused sign-in paths (the unrecognised-
 * version log is tested with the scan in ScanReportTests). The report page is opened by the Open page's quick scan of a LastReport.xml
 * written here: CYVETO Diagnostics 2.0 (latest) and CYVETO Viewer 5.0 (not latest).
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using BraroVanLib;
using Common;
using CYVETO.Diagnostics.Client;
using CYVETO.Diagnostics.Client.HistoryReport;
using Xunit;

namespace CYVETO.Diagnostics.Tests
{
	/// <summary>
	/// Each test starts with Start, which resets the machine, the static upload state and the
	/// server. xUnit disposes the instance after each test, and Dispose then restores the Open page
	/// choice and the usage flag.
	/// </summary>
	public class ServiceTests : IDisposable
	{
		private const string Viewer = "CYVETO Viewer 5.0";

		/// <summary>
		/// The pages are shared with the other tests: the Open page goes back to a fresh scan and
		/// the usage information to its default.
		/// </summary>
		public void Dispose()
		{
			// OpenReport leaves viewLastReport checked and one theory turns usage sending off.
			// Both are put back here so that tests sharing these static pages start from a fresh
			// scan with sending on.
			Ui.Run(() =>
			{
				Startup.pageOpen.freshScan.Checked = true;
				Startup.bolSendUsageInfo = true;
			});
		}

		[Fact]
		public void MenuLoginSignsInIsKeptForTheNextStartAndLogoutSwapsBack()
		{
			Start();
			int id = 0;
			// In the first run, the menu login signs in, and the History page then shows the
			// signed-in name.
			Wizard.Run(wizard =>
			{
				using (new Answer(form => Respond(form, "alice@example.com")))
					Menu(wizard, "loginToolStripMenuItem").PerformClick();
				// The id is kept so the second run can show that the same contact comes back from
				// the stored configuration.
				id = Startup.CYVETOContactID;
				Assert.True(id > 0);
				Assert.Equal("alice", Startup.CYVETOContactName);
				Assert.False(Menu(wizard, "loginToolStripMenuItem").Enabled);
				Assert.True(Menu(wizard, "logoutToolStripMenuItem").Enabled);
				// Next is only enabled once the welcome page's data check is over, so the test
				// waits before leaving the welcome page.
				Assert.True(Ui.PumpUntil(() => Ui.WizardButton(wizard, "nextButton").Enabled));
				Wizard.Next(wizard);
				Assert.Equal("Current user: alice", Ui.Field<Label>(Startup.pageHistory, "lblCurrentUser").Text);
			});
			// The statics are cleared between runs. The second run can then only show the contact
			// by reading it back from Configuration, not from memory.
			Ui.Run(() => { Startup.CYVETOContactID = -1; Startup.CYVETOContactName = ""; });
			Wizard.Run(wizard =>
			{
				Assert.Equal(id, Startup.CYVETOContactID);
				Assert.Equal("alice", Startup.CYVETOContactName);
				Assert.False(Menu(wizard, "loginToolStripMenuItem").Enabled);
				Menu(wizard, "logoutToolStripMenuItem").PerformClick();
				Assert.Equal(-1, Startup.CYVETOContactID);
				Assert.Equal("", Startup.CYVETOContactName);
				Assert.True(Menu(wizard, "loginToolStripMenuItem").Enabled);
				Assert.False(Menu(wizard, "logoutToolStripMenuItem").Enabled);
			});
			// After logout, the stored auto-login flag reads "false".
			Assert.Equal("false", Configuration.IsAutoLogin);
		}

		[Fact]
		public void SignedInReportIsUploadedOnceOnLoadAndTheHistoryPageReloadsIt()
		{
			Start();
			WriteLastReport();
			Wizard.Run(wizard =>
			{
				Assert.True(Ui.PumpUntil(() => Ui.WizardButton(wizard, "nextButton").Enabled));
				Wizard.Next(wizard);
				// Here the History page's own button opens the login, not the menu.
				using (new Answer(form => Respond(form, "carol@example.com")))
					Ui.Click(Startup.pageHistory, "btnLogin");
				Assert.Equal("Current user: carol", Ui.Field<Label>(Startup.pageHistory, "lblCurrentUser").Text);
				// Nothing has been uploaded for this contact yet, so the history grid starts
				// empty.
				Assert.Equal(0, HistoryGrid().Rows.Count);

				PageReport page = OpenReport(wizard);
				// The user signed in before the report loaded, so the upload runs on its own and
				// the button is hidden.
				Assert.False(Ui.Field<Button>(page, "btn_UploadReport").Visible);
				// The upload finishes in the background, so the test waits for the server's
				// history row. Its counts follow WriteLastReport: the "Yes" entry counts as good
				// and the "No" entry as bad.
				Assert.True(Ui.PumpUntil(() => History().Rows.Count == 1));
				DataRow report = History().Rows[0];
				Assert.Equal(new object[] { 1, 1, 0 }, new object[] { report["Good"], report["Bad"], report["Unrecognized"] });

				// The test goes Back to Open, then Next to the report again, then back three pages
				// to History. Reloading the report must not upload a second time, so the grid and
				// the server each still hold one row.
				Wizard.Back(wizard);
				Wizard.Next(wizard);
				Wizard.Back(wizard);
				Wizard.Back(wizard);
				Wizard.Back(wizard);
				Assert.Same(Startup.pageHistory, wizard.WizardHost.ActivePage);
				Assert.Equal(1, HistoryGrid().Rows.Count);
				Assert.Equal(1, History().Rows.Count);
			});
		}

		[Fact]
		public void UploadReportAsksForLoginThenStoresTheCountsAndDisablesTheButton()
		{
			Start();
			WriteLastReport();
			Wizard.Run(wizard =>
			{
				// The user is not signed in, so the upload button is shown and enabled.
				Button upload = Ui.Field<Button>(OpenReport(wizard), "btn_UploadReport");
				Assert.True(upload.Visible && upload.Enabled);
				// Clicking upload opens the login dialog, and Respond answers it along with any
				// message box that follows.
				using (new Answer(form => Respond(form, "bob@example.com")))
					upload.PerformClick();
				Assert.Equal("bob", Startup.CYVETOContactName);
				// A finished upload disables the button. contactidold reads "-1" here, while the
				// server-gone test checks that a failed upload does not.
				Assert.False(upload.Enabled);
				Assert.Equal("-1", PageHistory.contactidold);
				DataRow report = History().Rows[0];
				Assert.Equal(new object[] { 1, 1, 0 }, new object[] { report["Good"], report["Bad"], report["Unrecognized"] });
			});
		}

		[Fact]
		public void VoteAfterLoginIsRecordedAndTheBarShowsTheServersAgreePercent()
		{
			Start();
			WriteLastReport();
			// One earlier vote for product 31, version "5.0.0", is placed before the program
			// starts. The final row shows 2 votes at 50.0, so that earlier vote counts as not good
			// once the user votes good.
			new DiagnosticsWebService().BraroVanVote(7, 31, "5.0.0", false, true);
			Wizard.Run(wizard =>
			{
				DataGridView grid = Ui.Field<DataGridView>(OpenReport(wizard), "reportGrid");
				DataGridViewRow row = Row(grid, Viewer);
				// The Vote cell only reads "Vote" once the vote data has reached the grid.
				Assert.True(Ui.PumpUntil(() => "Vote".Equals(row.Cells["Vote"].Value)));
				// OnCellClick is protected, so it is invoked by reflection with the Vote column
				// and the row index, raising CellClick as a user click would.
				using (new Answer(form => Respond(form, "dave@example.com")))
					typeof(DataGridView).GetMethod("OnCellClick", BindingFlags.NonPublic | BindingFlags.Instance)
						.Invoke(grid, new object[] { new DataGridViewCellEventArgs(grid.Columns["Vote"].Index, row.Index) });
				Assert.Equal("dave", Startup.CYVETOContactName);
				Assert.Equal("Voted", row.Cells["Vote"].Value);
				// The bar holds a fraction: the server's 50 percent shows as 0.5.
				Assert.True(Ui.PumpUntil(() => 0.5.Equals(row.Cells["VotePercentBar"].Value)));
				Assert.StartsWith("50 of 100 have voted \"good\"", row.Cells["VotePercentBar"].ToolTipText);
			});
			// The server's aggregate row lists the product, version, vote count and agree percent.
			DataRow agree = new DiagnosticsWebService().BraroVanGetVoteAgreePercent().Tables[0].Rows[0];
			Assert.Equal(new object[] { 31, "5.0.0", 2, 50.0 }, agree.ItemArray);
		}

		[Fact]
		public void ReportLoadSendsTheUsageReportAndTheAdoptionColumnsShowTheServersCounts()
		{
			Start();
			WriteLastReport();
			DiagnosticsWebService service = new DiagnosticsWebService();
			// Two earlier usage reports from other machines list Viewer 5.1 for product 31, one
			// marked latest and one not. This gives the "1 of 2" adoption figure.
			service.BraroVanUploadUsageReport("A", UsageReport("Yes"), true);
			service.BraroVanUploadUsageReport("B", UsageReport("No"), true);
			Wizard.Run(wizard =>
			{
				// Adoption and vote percentages are fetched at start, so the test waits for both
				// sets before reading the grid.
				Assert.True(Ui.PumpUntil(() => Startup.dsAdoption != null && Startup.dsvotePercent != null));
				DataGridViewRow row = Row(Ui.Field<DataGridView>(OpenReport(wizard), "reportGrid"), Viewer);
				// One of the two earlier reports has the latest installed, so both adoption cells
				// hold 1/2 = 0.5.
				Assert.True(Ui.PumpUntil(() => 0.5.Equals(row.Cells["Adoption"].Value)));
				Assert.StartsWith("1 of 2 have installed", row.Cells["Adoption"].ToolTipText);
				Assert.Equal(0.5, row.Cells["AdoptionAll"].Value);
				// Loading the report also sends this machine's usage report, which raises product
				// 31's count from 2 to 3.
				Assert.True(Ui.PumpUntil(() => service.BraroVanGetUsageReport().Tables[0].Select("ProductID = '31'")[0]["Count"].Equals(3)));
				// dsAdoption was loaded at start, so GetAdoption is called again to pick up the
				// new counts.
				Startup.GetAdoption();
				DataTable adoption = Startup.dsAdoption.Tables[0];
				// Product 31 shows Count 3 and HealthCount 1: only the earlier "Yes" report counts
				// as healthy, because report "B" and this machine's Viewer entry are both "No".
				// Product 20 shows 1 and 1 from this machine's Diagnostics entry alone.
				Assert.Equal(new object[] { 3, 1 }, new object[] { adoption.Select("ProductID = '31'")[0]["Count"], adoption.Select("ProductID = '31'")[0]["HealthCount"] });
				Assert.Equal(new object[] { 1, 1 }, new object[] { adoption.Select("ProductID = '20'")[0]["Count"], adoption.Select("ProductID = '20'")[0]["HealthCount"] });
			});
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void LoadingTheReportRecordsAUsageRowOnlyWhenSendingUsageInfoIsOn(bool send)
		{
			Start();
			WriteLastReport();
			// Settings.xml is rewritten from the shipped copy with AutoSendInfo set to the case's
			// value, before the program starts and reads it.
			File.WriteAllText(Path.Combine(Wizard.DataFolder, "Settings.xml"), File.ReadAllText(Wizard.ShippedFile("Settings.xml"))
				.Replace("<AutoSendInfo value=\"true\"", "<AutoSendInfo value=\"" + (send ? "true" : "false") + "\""));
			string log = Path.Combine(Wizard.DataFolder, "UsageLog.xml");
			Wizard.Run(wizard =>
			{
				OpenReport(wizard);
				// The test waits long when the log is expected and only briefly when its absence
				// is checked. The outcome is asserted after the run.
				Ui.PumpUntil(() => File.Exists(log), send ? 15000 : 2000);
			});
			Assert.Equal(send, File.Exists(log));
			if (!send)
				return;
			XmlDocument doc = new XmlDocument();
			doc.Load(log);
			// The log entry carries the program's version and a user name that ends in a backslash
			// and the current user.
			XmlNode row = doc.SelectSingleNode("/UsageLog/BraroVan");
			Assert.Equal(Application.ProductVersion, row["Version"].InnerText);
			Assert.EndsWith("\\" + Environment.UserName, row["UserName"].InnerText);
		}

		[Fact]
		public void WithTheServerDownTheHistoryAndReportPagesStillLoad()
		{
			Start();
			WriteLastReport();
			// With the server stopped and a contact stored with auto-login on, the start signs in
			// from configuration alone.
			Wizard.StopServer();
			Configuration.ContactID = "100";
			Configuration.ContactName = "alice";
			Configuration.IsAutoLogin = "true";
			Wizard.Run(wizard =>
			{
				Assert.True(Ui.PumpUntil(() => Ui.WizardButton(wizard, "nextButton").Enabled));
				Wizard.Next(wizard);
				Assert.Equal("Current user: alice", Ui.Field<Label>(Startup.pageHistory, "lblCurrentUser").Text);
				// Instead of failing, the History page says the service is unavailable.
				Assert.Contains("unavailable", Ui.Field<Label>(Startup.pageHistory, "lblMessage").Text);
				PageReport page = OpenReport(wizard);
				// The Good and Bad counts come from the local report alone.
				Assert.Equal("1 Good", Ui.Field<Label>(page, "lblGood").Text.Trim());
				Assert.Equal("1 Bad", Ui.Field<Label>(page, "lblBad").Text.Trim());
				// Adoption could not be fetched, so it stays null, as Start left it.
				Assert.Null(Startup.dsAdoption);
			});
		}

		[Fact]
		public void UploadWithTheServerGoneEndsWithoutOkAndKeepsTheButtonEnabled()
		{
			Start();
			WriteLastReport();
			Wizard.Run(wizard =>
			{
				Button upload = Ui.Field<Button>(OpenReport(wizard), "btn_UploadReport");
				using (new Answer(form => Respond(form, "erin@example.com")))
				{
					// The test signs in first and then stops the server, so only the upload meets
					// the missing service. Respond closes the message boxes that follow.
					Menu(wizard, "loginToolStripMenuItem").PerformClick();
					Wizard.StopServer();
					upload.PerformClick();
				}
				Assert.True(Startup.CYVETOContactID > 0);
				// The failed upload leaves the button enabled for another try and does not set
				// contactidold back to "-1".
				Assert.True(upload.Enabled);
				Assert.NotEqual("-1", PageHistory.contactidold);
			});
		}

		[Theory]
		[InlineData("", "Please enter your e-mail address and your password.")]
		[InlineData("nobody", "The e-mail address or password is not correct.")]
		public void LoginIsRefusedWithAMessageAndSignsNobodyIn(string email, string message)
		{
			Start();
			Ui.Run(() =>
			{
				// The login form is shown here without the wizard, so the configuration check is
				// run first.
				Startup.CheckConfigFile();
				using (LoginForm login = new LoginForm())
				using (Answer answer = new Answer(DialogResult.OK))
				{
					login.Show();
					Ui.Field<TextBox>(login, "txtEmail").Text = email;
					Ui.Field<TextBox>(login, "txtPassword").Text = "secret";
					Ui.Click(login, "btnOK");
					// There is exactly one message, and the dialog result is not OK, so the login
					// does not complete.
					Assert.Equal(new[] { message }, answer.Messages.ToArray());
					Assert.NotEqual(DialogResult.OK, login.DialogResult);
				}
				// -1 is the id the logout test shows for nobody signed in.
				Assert.Equal(-1, Startup.CYVETOContactID);
			});
		}

		/// <summary>
		/// A fresh machine and process: no data, nobody signed in, no upload yet, the server up.
		/// </summary>
		private static void Start()
		{
			Wizard.FreshMachine();
			// Startup.Run fetches these anew; the last run's figures are not this one's.
			Ui.Run(() => { Startup.dsAdoption = null; Startup.dsvotePercent = null; });
			// uploadfinish is a private static on PageReport that lasts for the whole test
			// process. It is cleared so that an earlier test's finished upload does not carry into
			// this one.
			typeof(PageReport).GetField("uploadfinish", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
			// "-1" is the value the upload tests compare contactidold against.
			PageHistory.contactidold = "-1";
			Wizard.StartServer();
		}

		/// <summary>
		/// The data folder as an earlier run and scan left it: the versions data and the report.
		/// </summary>
		private static void WriteLastReport()
		{
			// The versions data is copied into place before the report is read.
			ClientCommon.CopyDefaultVersionFile();
			// The report has two entries. Diagnostics 2.0 (product 20, latest "Yes") yields the
			// good count, and Viewer 5.0 (product 31, latest "No") yields the bad count.
			File.WriteAllText(Path.Combine(Wizard.DataFolder, "LastReport.xml"), "<?xml version=\"1.0\"?><Environment><Executables>"
				+ Program("CYVETODIAGNOSTICS.EXE", "CYVETODiagnostics.exe", "2.0.0.0", "20", "CYVETO Diagnostics", "7", "Yes")
				+ Program("CVVIEWER.EXE", "Common.dll", "5.0.0.0", "31", "CYVETO Viewer", "12", "No")
				+ "</Executables></Environment>");
		}

		private static string Program(string file, string shipped, string version, string productID, string product, string group, string latest)
		{
			return String.Format("<Program file=\"{0}\" path=\"{1}\" localVersion=\"{2}\" localName=\"{4}\" productID=\"{3}\" productName=\"{4}\" group=\"{5}\" "
				+ "friendlyName=\"{4} {6}\" latestVersion=\"{7}\" alert=\"0\" update=\"http://www.vendor.example/\" />",
				file, Wizard.ShippedFile(shipped), version, productID, product, group, version.Substring(0, 3), latest);
		}

		private static string UsageReport(string latest)
		{
			// The report has one Viewer 5.1 entry for product 31, and its latestVersion flag is
			// the argument.
			return "<Environment><Executables>" + Program("CVVIEWER.EXE", "x.exe", "5.1.0.0", "31", "CYVETO Viewer", "12", latest) + "</Executables></Environment>";
		}

		/// <summary>
		/// Welcome → History → Update → Open, "Quick Scan on last report", Next.
		/// </summary>
		private static PageReport OpenReport(IntermediateWizardForm wizard)
		{
			Assert.True(Ui.PumpUntil(() => Ui.WizardButton(wizard, "nextButton").Enabled));
			// At most three Next clicks reach the Open page, and the loop stops as soon as that
			// page is active.
			for (int i = 0; i < 3 && wizard.WizardHost.ActivePage != Startup.pageOpen; i++)
				Wizard.Next(wizard);
			// This picks the quick scan of LastReport.xml instead of a fresh scan. Dispose sets it
			// back.
			Startup.pageOpen.viewLastReport.Checked = true;
			Wizard.Next(wizard);
			Assert.IsType<PageReport>(wizard.WizardHost.ActivePage);
			return Startup.pageReportPage;
		}

		/// <summary>
		/// Signs in at the login dialog, votes "good" at the vote dialog and closes message boxes;
		/// the upload's progress form closes itself.
		/// </summary>
		private static void Respond(Form form, string email)
		{
			// Respond is called for every form Answer sees. Forms other than the login, the vote
			// dialog and message boxes are left untouched.
			if (form is LoginForm)
			{
				Ui.Field<TextBox>(form, "txtEmail").Text = email;
				Ui.Field<TextBox>(form, "txtPassword").Text = "secret";
				Ui.Click(form, "btnOK");
			}
			else if (form is VoteForm)
			{
				Ui.Field<RadioButton>(form, "rbGood").Checked = true;
				Ui.Click(form, "btnVote");
			}
			else if (form.GetType().Name == "MessageBoxForm")
				form.DialogResult = DialogResult.OK;
		}

		private static ToolStripMenuItem Menu(Form wizard, string name)
		{
			return Ui.Field<ToolStripMenuItem>(wizard, name);
		}

		private static DataGridView HistoryGrid()
		{
			return Ui.Field<DataGridView>(Startup.pageHistory, "historyGrid");
		}

		/// <summary>
		/// The signed-in contact's reports as the server holds them.
		/// </summary>
		private static DataTable History()
		{
			return new DiagnosticsWebService().BraroVanGetReportHistory(Startup.CYVETOContactID).Tables[0];
		}

		private static DataGridViewRow Row(DataGridView grid, string software)
		{
			// Rows are matched by the YourSoftware cell, which shows the friendlyName. A missing
			// row throws, so the calling test stops with the software's name.
			foreach (DataGridViewRow row in grid.Rows)
			{
				if (software.Equals(row.Cells["YourSoftware"].Value))
					return row;
			}
			throw new Exception("No row for " + software);
		}
	}
}
