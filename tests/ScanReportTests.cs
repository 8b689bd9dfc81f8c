/*
 * Scan, report page and quick scan: a scan from the ready page over custom folders of program files
 * built here with a version resource, Stop, the report page (rows, counts, status, sort, filters,
 * copy, upgrade link, Back), the quick scan from the Open and report pages, an unrecognised version
 * logged through the service, and the Profiler's rules for matching files and alert codes.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using CYVETO.Diagnostics.Client;
using CYVETO.Framework.WindowsUI;
using Microsoft.CSharp;
using Xunit;

namespace CYVETO.Diagnostics.Tests
{
	/// <summary>
	/// Tests drive the real wizard and Profiler against folders of small programs compiled at run
	/// time, each carrying a file version and product name in its version resource. Put compiles
	/// each version and product pair once into a shared folder and copies it wherever a test needs
	/// it. Machine resets the data folder and edits Settings.xml so a scan follows the given
	/// folders. Program and Report compose report XML by hand; ShowReport saves it as the last
	/// report and moves the wizard to the report page. Grid, Column and Raise read the grid or fire
	/// its protected handlers by reflection, while Scan runs the Profiler outside the wizard and
	/// keys each Program element by path.
	/// </summary>
	public class ScanReportTests
	{
		/// <summary>
		/// Cache of compiled programs shared by every test in the class, created once under the
		/// temp path when the class is first used.
		/// </summary>
		private static readonly string built = NewFolder();

		/// <summary>
		/// Each call creates and returns a new, empty folder; the GUID in its name keeps runs and
		/// tests apart.
		/// </summary>
		private static string NewFolder()
		{
			return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "cyveto-scan-" + Guid.NewGuid().ToString("N"))).FullName;
		}

		// A program at folder/relative whose version resource holds the version and product.
		private static string Put(string folder, string relative, string version, string product)
		{
			string program = Path.Combine(built, version + product + ".exe");
			if (!File.Exists(program))
			{
				CompilerParameters parameters = new CompilerParameters();
				parameters.GenerateExecutable = true;
				parameters.OutputAssembly = program;
				// The two assembly attributes become the file version and product name of the
				// version resource; any compiler error fails the test here.
				Assert.Empty(new CSharpCodeProvider().CompileAssemblyFromSource(parameters, "[assembly: System.Reflection.AssemblyFileVersion(\"" + version
					+ "\")][assembly: System.Reflection.AssemblyProduct(\"" + product + "\")] class P { static void Main() {} }").Errors);
			}
			// relative may span several folders with forward slashes, e.g. "b/c/CVViewer.exe", and
			// the missing folders are created first.
			string path = Path.Combine(folder, relative);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			// Overwriting lets a test put a different version at an existing path, as the quick
			// scan test does after saving its report.
			File.Copy(program, path, true);
			return path;
		}

		// A fresh data folder with the shipped data and Settings.xml in custom mode over the folders.
		private static void Machine(params string[] folders)
		{
			// The order matters: a fresh data folder, then the shipped versions file and default
			// settings, and only then the edits below.
			Wizard.FreshMachine();
			ClientCommon.CopyDefaultVersionFile();
			Updater.setDefaultSetting();
			XmlDocument settings = new XmlDocument();
			settings.Load(ClientCommon.SettingsFilePath);
			// A DefaultScanMode of false selects the custom locations, so only the folders added
			// below are searched; called with no folders, the list is left as written by the
			// default settings.
			settings.SelectSingleNode("/Settings/DefaultScanMode/@value").Value = "false";
			foreach (string folder in folders)
			{
				XmlElement location = settings.CreateElement("Location");
				location.SetAttribute("active", "true");
				location.InnerText = folder;
				settings.SelectSingleNode("/Settings/CustomSearchLocations").AppendChild(location);
			}
			settings.Save(ClientCommon.SettingsFilePath);
		}

		/// <summary>
		/// Tests check both whether this file exists and what it holds.
		/// </summary>
		private static string LastReport
		{
			get { return Path.Combine(Wizard.DataFolder, "LastReport.xml"); }
		}

		/// <summary>
		/// ToDictionary throws on a repeated path, so a report that lists one file twice fails the
		/// test at this point.
		/// </summary>
		private static Dictionary<string, XmlElement> Programs(string xml)
		{
			XmlDocument report = new XmlDocument();
			report.LoadXml(xml);
			return report.SelectNodes("//Program").Cast<XmlElement>().ToDictionary(p => p.GetAttribute("path"));
		}

		private static Dictionary<string, XmlElement> Scan(string folder)
		{
			// A new Profiler over the current versions files scans a single folder.
			return Programs(new Profiler(Versions.FileName, Versions.InternalFileName).GenerateReport(new ArrayList { folder }));
		}

		private static string Program(string path, string name, string id, string version, string latest, string alert)
		{
			// The file attribute is the upper-cased file name, e.g. "/apps/old.exe" gives
			// "OLD.EXE"; the id fills productID, group and the end of the update link, and a
			// latest value of "Unrecognized" adds unrecognized="true".
			return string.Format("<Program file=\"{0}\" path=\"{1}\" localVersion=\"{2}\" localName=\"\" productID=\"{3}\" productName=\"\" group=\"{3}\" friendlyName=\"{4}\" "
				+ "latestVersion=\"{5}\" alert=\"{6}\" update=\"http://update.example/{3}\" {7}/>", Path.GetFileName(path).ToUpper(), path, version, id, name,
				latest, alert, latest == "Unrecognized" ? "unrecognized=\"true\"" : "");
		}

		private static string Report(params string[] programs)
		{
			// A caller may pass a raw fragment that closes Executables and opens a new one, which
			// is how the OS-section case is built.
			return "<?xml version=\"1.0\"?>\n<Environment><Executables>" + string.Concat(programs) + "</Executables></Environment>";
		}

		// Saves the report as the last one and opens the report page through the scan page's Next;
		// the page is whole once it has shown the service's adoption and vote figures.
		private static PageReport ShowReport(Form wizard, params string[] programs)
		{
			// The report is written to the file and to Context.activeReport in one step, so both
			// hold the same text.
			File.WriteAllText(LastReport, Context.activeReport = Report(programs));
			Startup.wizard.WizardHost.ActivePage = Startup.pageScan;
			// Next is enabled on the scan page so Wizard.Next can leave it; the report page then
			// runs its vote timer, which the pump below waits out.
			Startup.pageScan.NextButtonState.Enabled = true;
			Wizard.Next(wizard);
			PageReport page = Startup.pageReportPage;
			Assert.Same(page, Startup.wizard.WizardHost.ActivePage);
			Assert.True(Ui.PumpUntil(() => !page.TmrGetVotePercent.Enabled));
			return page;
		}

		private static void ToReadyPage(IntermediateWizardForm wizard)
		{
			// Takes the wizard from the Open page through the settings page to the ready page.
			Startup.pageOpen.freshScan.Checked = true;
			wizard.WizardHost.ActivePage = Startup.pageOpen;
			Wizard.Next(wizard);
			// Custom settings chosen as a user does, so that Next follows the ticked folders.
			Startup.pageSettings.useDefaultSettings.Checked = true;
			Startup.pageSettings.useCustomSettings.Checked = true;
			Wizard.Next(wizard);
			Assert.Same(Startup.pageScanReady, wizard.WizardHost.ActivePage);
		}

		private static DataGridView Grid(PageReport page)
		{
			return Ui.Field<DataGridView>(page, "reportGrid");
		}

		private static string[] Column(PageReport page, string name)
		{
			// Cells are read in display order, so the arrays reflect sorting and filtering order;
			// a null value becomes an empty string through Convert.ToString.
			return Grid(page).Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells[name].Value)).ToArray();
		}

		private static void Raise(DataGridView grid, string method, EventArgs e)
		{
			// Calls a protected DataGridView handler such as OnColumnHeaderMouseClick by
			// reflection, in place of real mouse input.
			typeof(DataGridView).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { e });
		}

		[Fact]
		public void ScanFromTheReadyPageSavesTheReportAndShowsIt()
		{
			string apps = NewFolder();
			string diagnostics = Put(apps, "a/CYVETODiagnostics.exe", "2.0.0.0", "CYVETO Diagnostics");
			string viewer = Put(apps, "b/c/CVViewer.exe", "5.0.0.0", "CYVETO Viewer");
			Machine(apps);
			Wizard.StartServer();
			// With no waiting time set, the settings file is still looked for once.
			CYVETO.Diagnostics.Client.Properties.Settings.Default["VersionsFileWaitingTime"] = 0;
			Wizard.Run(wizard =>
			{
				List<string> titles = new List<string>();
				bool startUsableWhileWaiting = false;
				// Every title is recorded, and the flag notes whether Start was enabled while the
				// title showed "0% " progress.
				wizard.TextChanged += (sender, e) =>
				{
					titles.Add(wizard.Text);
					startUsableWhileWaiting |= wizard.Text.StartsWith("0% ") && Ui.Field<Button>(Startup.pageScan, "btnStart").Enabled;
				};
				ToReadyPage(wizard);
				Wizard.Next(wizard);
				Assert.True(Ui.PumpUntil(() => wizard.WizardHost.ActivePage is PageReport));
				// The waiting time is set to 3 before any assert runs, so a failing assert does
				// not leave it at 0.
				CYVETO.Diagnostics.Client.Properties.Settings.Default["VersionsFileWaitingTime"] = 3;

				Assert.False(startUsableWhileWaiting);

				Assert.Contains(titles, t => t.Contains("% completed - "));
				Assert.DoesNotContain("%", wizard.Text);
				// The pattern accepts either 1 or 2 recognised files.
				Assert.Matches("^[12] files Recognized$", Ui.Field<Label>(Startup.pageScan, "lblStatusFiles").Text);
				// The in-memory report and the saved file must both list exactly the two programs,
				// compared in path order.
				Assert.Equal(new[] { diagnostics, viewer }, Programs(Context.activeReport).Keys.OrderBy(p => p));
				Assert.Equal(new[] { diagnostics, viewer }, Programs(File.ReadAllText(LastReport)).Keys.OrderBy(p => p));
				Assert.Equal(2, Column(Startup.pageReportPage, "YourSoftware").Length);
			});
		}

		[Fact]
		public void StopCancelsTheScanAndSavesNothing()
		{
			string tree = NewFolder();
			// Builds 8×8×8×8 = 4096 leaf folders, e.g. i = 100 gives 0/1/4/4, so the scan runs
			// long enough for Stop to come mid-scan.
			for (int i = 0; i < 4096; i++)
				Directory.CreateDirectory(Path.Combine(tree, "" + i / 512, "" + i / 64 % 8, "" + i / 8 % 8, "" + i % 8));
			Machine(tree);
			Wizard.StartServer();
			Wizard.Run(wizard =>
			{
				ToReadyPage(wizard);
				bool stopped = false;
				// Stop is clicked the first time a progress title appears; stopped then stays
				// true.
				wizard.TextChanged += (sender, e) =>
				{
					if (!stopped && wizard.Text.Contains("% completed - "))
						Ui.Click(Startup.pageScan, "btnStop");
					stopped |= wizard.Text.Contains("% completed - ");
				};
				Ui.WizardButton(wizard, "nextButton").PerformClick();
				// Waits for the stop and the cleared folder label, then pumps 300 ms more so a
				// late save would already show.
				Assert.True(Ui.PumpUntil(() => stopped && Ui.Field<Label>(Startup.pageScan, "statusFolder").Text == ""));
				Ui.Pump(300);

				// A stopped scan saves no report, stays on the scan page with Next disabled, and
				// lets Start be used again.
				Assert.False(File.Exists(LastReport));
				Assert.Same(Startup.pageScan, wizard.WizardHost.ActivePage);
				Assert.False(Ui.WizardButton(wizard, "nextButton").Enabled);
				Assert.True(Ui.Field<Button>(Startup.pageScan, "btnStart").Enabled);
			});
		}

		[Fact]
		public void ReportPageShowsEachProgramWithCountsAndStatusSortsAndFilters()
		{
			Machine();
			Wizard.StartServer();
			Wizard.Run(wizard =>
			{
				PageReport page = ShowReport(wizard,
					Program("/apps/good.exe", "Good App 2.0", "20", "2.0.0.0", "Yes", "0"),
					Program("/apps/old.exe", "Old App 1.0", "21", "1.0.0.0", "No", "2"),
					Program("/apps/odd.exe", "Odd App", "", "3.0.0.0", "Unrecognized", "0"),
					Program("/apps/other.exe", "Another App", "31", "5.1.0.0", "Yes", "3"));
				DataGridView grid = Grid(page);

				// The grid order differs from the report order: the "No" row first, then the two
				// "Yes" rows, then the unrecognised one; the Icon and Alert columns follow the
				// same rows.
				Assert.Equal(new[] { "Old App 1.0", "Another App", "Good App 2.0", "Odd App" }, Column(page, "YourSoftware"));
				Assert.Equal(new[] { "1", "2", "2", "3" }, Column(page, "Icon"));
				Assert.Equal(new[] { "2", "3", "0", "0" }, Column(page, "Alert"));
				// Two "Yes" rows count as good, the one "No" row as bad, and the one
				// "Unrecognized" row is counted on the link label.
				Assert.Equal("      2 Good", Ui.Field<Label>(page, "lblGood").Text);
				Assert.Equal("      1 Bad", Ui.Field<Label>(page, "lblBad").Text);
				Assert.Equal("      1 Unrecognized (submitted)", Ui.Field<LinkLabel>(page, "linkLabel1").Text);
				Assert.StartsWith("Your system needs freshening up", Ui.Field<StatusControl>(page, "scMessage").StatusMessage);

				MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);
				// A click on the header of column 0 reverses the Icon order; a click on column 3
				// sorts by software name, and RowNumber is renumbered 1 to 4 afterwards.
				Raise(grid, "OnColumnHeaderMouseClick", new DataGridViewCellMouseEventArgs(0, -1, 0, 0, click));
				Assert.Equal(new[] { "3", "2", "2", "1" }, Column(page, "Icon"));
				Raise(grid, "OnColumnHeaderMouseClick", new DataGridViewCellMouseEventArgs(3, -1, 0, 0, click));
				Assert.Equal(new[] { "Another App", "Good App 2.0", "Odd App", "Old App 1.0" }, Column(page, "YourSoftware"));
				Assert.Equal(new[] { "1", "2", "3", "4" }, Column(page, "RowNumber"));

				// The designer hides this box; hiding good rows works while a problem row is current.
				grid.CurrentCell = grid.Rows[3].Cells["YourSoftware"];
				// After the name sort, row 3 is Old App 1.0; hiding good rows leaves Odd App and
				// Old App visible, so the unrecognised row counts as a problem row too.
				Ui.Field<CheckBox>(page, "chkShowProblem").Checked = true;
				Assert.Equal(new[] { false, false, true, true }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Visible));
				Ui.Field<CheckBox>(page, "chkShowProblem").Checked = false;
				Assert.All(grid.Rows.Cast<DataGridViewRow>(), r => Assert.True(r.Visible));
				Ui.Field<CheckBox>(page, "chkShowOtherColumns").Checked = true;
				Assert.True(grid.Columns["YourVersion"].Visible && grid.Columns["Location"].Visible);

				// A right click on the header with no row selected opens the menu.
				grid.ClearSelection();
				ContextMenu menu = Ui.Field<ContextMenu>(page, "reportGridContextMenu");
				bool shown = false;
				// A 300 ms timer hides the menu through ContextMenu's non-public Hide, so the
				// popup opened inside OnMouseUp closes and the call returns.
				System.Windows.Forms.Timer close = new System.Windows.Forms.Timer { Interval = 300 };
				close.Tick += (sender, e) => { close.Stop(); typeof(ContextMenu).GetMethod("Hide", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(menu, null); };
				menu.Popup += (sender, e) => { shown = true; close.Start(); };
				// A right button release at (40, 5), on the column header row.
				Raise(grid, "OnMouseUp", new MouseEventArgs(MouseButtons.Right, 1, 40, 5, 0));
				Assert.True(shown);

				// A current kernel32 row with no bad row before a good one heads the list.
				page = ShowReport(wizard, Program("/apps/good.exe", "Good App 2.0", "20", "2.0.0.0", "Yes", "0"),
					Program(@"C:\Windows\System32\kernel32.dll", "Microsoft Windows Vista", "40", "6.0.6001", "Yes", "0"));
				Assert.Equal(new[] { "Microsoft Windows Vista", "Good App 2.0" }, Column(page, "YourSoftware"));

				// An OS section of an older report is one more row.
				page = ShowReport(wizard, Program("/apps/good.exe", "Good App 2.0", "20", "2.0.0.0", "Yes", "0"), "</Executables><OS>Windows XP</OS><Executables>");
				Assert.Equal(new[] { "Windows XP", "Good App 2.0" }, Column(page, "YourSoftware"));
			});
		}

		[Fact]
		public void ReportPageCopiesRowsShowsTheUpgradeLinkAndGoesBack()
		{
			Machine();
			Wizard.StartServer();
			Wizard.Run(wizard =>
			{
				PageReport page = ShowReport(wizard,
					Program("/apps/good.exe", "Good App 2.0", "20", "2.0.0.0", "Yes", "0"),
					Program("/apps/old.exe", "Old App 1.0", "21", "1.0.0.4", "No", "0"));
				DataGridView grid = Grid(page);
				// The test expects the link built from product ID "21" and "1.0.0", the first
				// three parts of the local version 1.0.0.4.
				string upgrade = string.Format(Common.Configuration.UpgradeUrl, "21", "1.0.0");

				grid.ClearSelection();
				// Row 0 is Old App 1.0, since the "No" row is listed first; the copy gives one
				// block per selected row with tab-separated labels and values.
				grid.Rows[0].Selected = true;
				Ui.Field<MenuItem>(page, "copyMenuItem").PerformClick();
				Assert.Equal("Row 1:\nSoftware:\tOld App 1.0\nYour Version:\t1.0.0.4\nLatest Version:\tNo\nUpdate URL:\t" + upgrade + "\nLocation:\t/apps/old.exe\n",
					Clipboard.GetText());

				// Entering the Next cell sets its tooltip, which begins with the upgrade link.
				Raise(grid, "OnCellMouseEnter", new DataGridViewCellEventArgs(grid.Columns["Next"].Index, 0));
				Assert.StartsWith(upgrade + "\nYou should not have to manually use Google", grid.Rows[0].Cells["Next"].ToolTipText);

				// viewLastReport is ticked before Back, and freshScan is ticked again afterwards
				// because the Open page is a shared Startup field.
				Startup.pageOpen.viewLastReport.Checked = true;
				Wizard.Back(wizard);
				Assert.Same(Startup.pageOpen, wizard.WizardHost.ActivePage);
				Startup.pageOpen.freshScan.Checked = true;
			});
		}

		[Fact]
		public void QuickScanFromTheOpenPageAndTheReportPageRechecksTheFiles()
		{
			string apps = NewFolder();
			string diagnostics = Put(apps, "a/CYVETODiagnostics.exe", "1.0.0.0", "CYVETO Diagnostics");
			string viewer = Put(apps, "b/CVViewer.exe", "5.1.0.0", "CYVETO Viewer");
			string older = Put(apps, "c/CVViewer.exe", "5.0.0.0", "CYVETO Viewer");
			string framework = Put(apps, "d/Cyveto.Framework.dll", "2.0.0.0", "CYVETO Framework");
			string odd = Put(apps, "e/Odd.exe", "3.0.0.0", "Odd App");
			Machine(apps);
			File.WriteAllText(LastReport, Report(Program(diagnostics, "CYVETO Diagnostics 1.0", "20", "1.0.0.0", "No", "0"),
				Program(viewer, "CYVETO Viewer 5.1", "31", "5.1.0.0", "Yes", "1"), Program(older, "CYVETO Viewer 5.0", "31", "5.0.0.0", "No", "2"),
				Program(framework, "CYVETO Framework 2.0", "21", "2.0.0.0", "Yes", "0"), Program(odd, "Odd App", "99", "3.0.0.0", "Unrecognized", "0")));
			Put(apps, "a/CYVETODiagnostics.exe", "2.0.0.0", "CYVETO Diagnostics");
			File.Delete(framework);
			Wizard.StartServer();
			Wizard.Run(wizard =>
			{
				wizard.WizardHost.ActivePage = Startup.pageOpen;
				Startup.pageOpen.viewLastReport.Checked = true;
				Wizard.Next(wizard);
				Startup.pageOpen.freshScan.Checked = true;
				PageReport page = Startup.pageReportPage;
				Assert.Same(page, wizard.WizardHost.ActivePage);

				Dictionary<string, XmlElement> programs = Programs(File.ReadAllText(LastReport));
				Assert.Equal(new[] { diagnostics, viewer, odd }, programs.Keys.OrderBy(p => p));
				Assert.Equal("2.0.0", programs[diagnostics].GetAttribute("localVersion"));
				Assert.Equal("5.1.0.0", programs[viewer].GetAttribute("localVersion"));
				Assert.Equal(3, Column(page, "YourSoftware").Length);
				Assert.Equal("      1 Unrecognized (submitted)", Ui.Field<LinkLabel>(page, "linkLabel1").Text);
				Assert.True(Ui.Field<Button>(page, "btn_QuickScan").Visible);

				// With the viewer and Odd.exe deleted, the quick scan keeps only Diagnostics;
				// Answer replies OK to the message box and records its text.
				File.Delete(viewer);
				File.Delete(odd);
				using (Answer answer = new Answer(DialogResult.OK))
				{
					Ui.Click(page, "btn_QuickScan");
					Assert.Equal(new[] { "Quick scan completed!" }, answer.Messages);
				}
				Assert.Equal(new[] { diagnostics }, Programs(File.ReadAllText(LastReport)).Keys);
				Assert.Equal(new[] { "CYVETO Diagnostics 1.0" }, Column(page, "YourSoftware"));
				Assert.Equal("      0 Unrecognized (submitted)", Ui.Field<LinkLabel>(page, "linkLabel1").Text);
				Assert.StartsWith("WOW all green ticks!", Ui.Field<StatusControl>(page, "scMessage").StatusMessage);
			});
		}

		[Fact]
		public void UnknownVersionIsReportedUnrecognisedAndLoggedThroughTheService()
		{
			string apps = NewFolder();
			string framework = Put(apps, "fw/Cyveto.Framework.dll", "3.0.0.0", "CYVETO Framework");
			string viewer = Put(apps, "vw/CVViewer.exe", "5.7.3.0", "CYVETO Viewer");
			Machine();
			// The log is a file in the folder returned by StartServer.
			string log = Path.Combine(Wizard.StartServer(), "UnrecognizedLog.xml");

			XmlElement program = Scan(apps)[framework];
			Assert.Equal("Unrecognized", program.GetAttribute("latestVersion"));
			Assert.Equal("true", program.GetAttribute("unrecognized"));
			Assert.Equal("8", program.GetAttribute("group"));
			// The mail host named in the code is not reachable here; each file is logged all the
			// same, with its own values.
			for (int i = 0; i < 150 && !(File.Exists(log) && File.ReadAllText(log).Contains("<FilePath>" + viewer + "</FilePath>")
				&& File.ReadAllText(log).Contains("<FilePath>" + framework + "</FilePath>")); i++)
				Thread.Sleep(100);
			XmlDocument logged = new XmlDocument();
			logged.Load(log);
			Assert.Equal(new[] { framework + "=CYVETO Framework", viewer + "=CYVETO Viewer" }, logged.DocumentElement.ChildNodes.Cast<XmlElement>()
				.Select(entry => entry["FilePath"].InnerText + "=" + entry["ProductName"].InnerText).OrderBy(t => t));

			// A service that fails to log the file leaves it unlogged and the program running.
			File.Delete(log);
			// A folder at the log path makes the service's write fail, so the call gets a
			// soap:Server fault whose text begins "Server was unable to process request".
			Directory.CreateDirectory(log);
			StringWriter output = new StringWriter();
			TextWriter oldOutput = Console.Out;
			// Output is wrapped with TextWriter.Synchronized, since the fault text may be written
			// from a thread other than the test's.
			Console.SetOut(TextWriter.Synchronized(output));
			try
			{
				Assert.Contains(framework, Scan(apps).Keys);
				for (int i = 0; i < 150 && !output.ToString().Contains("Server was unable to process request"); i++)
					Thread.Sleep(100);
			}
			finally
			{
				// Console output is restored even when the scan or the wait throws.
				Console.SetOut(oldOutput);
			}
			Assert.Contains("Server was unable to process request", output.ToString());
		}

		private static string Version(string name, string id, string latest)
		{
			// The id fills productID and group, and the inner text is id then name, e.g.
			// Version("2.0", "7", "Yes") gives "7 2.0", the friendlyName asserted below.
			return string.Format("<Version name=\"{0}\" productID=\"{1}\" latestVersion=\"{2}\" latestProduct=\"Yes\" productName=\"P\" group=\"{1}\" update=\"u\">{1} {0}</Version>",
				name, id, latest);
		}

		[Fact]
		public void ScanMatchesByVersionOrWriteTimeLeavesExcludedFilesOutAndKeepsTheHigherDuplicate()
		{
			string apps = NewFolder();
			Put(apps, "a/Tool.exe", "1.0.0.0", "Tool");
			string newer = Put(apps, "b/Tool.exe", "2.0.0.0", "Tool");
			Put(apps, "c/Gone.exe", "1.0.0.0", "Gone Beta");
			string old = Put(apps, "d/Old.exe", "1.0.0.0", "Old");
			string plain = Path.Combine(apps, "Plain.dll");
			File.WriteAllText(plain, "no version resource");
			// Plain.dll has no version resource; its write time 2001-02-03 04:05:06 UTC is what
			// the "2001-02-03" entry matches, and localVersion becomes "2001-02-03T04:05:06".
			File.SetLastWriteTimeUtc(plain, new DateTime(2001, 2, 3, 4, 5, 6, DateTimeKind.Utc));
			Machine();
			File.WriteAllText(Versions.FileName, "<Executables version=\"1\"><File name=\"TOOL.EXE\">" + Version("2.0", "7", "Yes") + Version("1.0", "7", "No")
				+ "</File><File name=\"GONE.EXE\">" + Version("1.0", "8", "Yes") + "<Exclude name=\"1.0\" productName=\"Beta\" pathContains=\"\" /></File>"
				+ "<File name=\"PLAIN.DLL\">" + Version("2001-02-03", "9", "Yes") + "</File>"
				// The newer product's entry has no update link.
				+ "<File name=\"OLD.EXE\">" + Version("1.0", "5", "No").Replace("latestProduct=\"Yes\"", "latestProduct=\"No\"")
				+ Version("2.0", "6", "Yes").Replace(" update=\"u\"", "") + "</File></Executables>");

			Dictionary<string, XmlElement> programs = Scan(apps);
			// Gone.exe is left out by its Exclude entry for a "Beta" product, and the 1.0 Tool.exe
			// gives way to the 2.0 copy of the same file name.
			Assert.Equal(new[] { newer, old, plain }, programs.Keys.OrderBy(p => p));
			Assert.Equal("7 2.0", programs[newer].GetAttribute("friendlyName"));
			Assert.Equal("2001-02-03T04:05:06", programs[plain].GetAttribute("localVersion"));
			Assert.Equal("9", programs[plain].GetAttribute("productID"));
		}

		[Fact]
		public void ScanLeavesOutTheFilesUnderAnActiveSkipFolder()
		{
			string apps = NewFolder();
			string viewer = Put(apps, "a/CVViewer.exe", "5.1.0.0", "CYVETO Viewer");
			Put(apps, "skip/b/CYVETODiagnostics.exe", "2.0.0.0", "CYVETO Diagnostics");
			string framework = Put(apps, "off/Cyveto.Framework.dll", "2.0.0.0", "CYVETO Framework");
			Machine();
			// Two skip folders are inserted: "skip" active and "off" inactive, so only the files
			// under "skip" are left out.
			File.WriteAllText(ClientCommon.SettingsFilePath, File.ReadAllText(ClientCommon.SettingsFilePath).Replace("<SkipLocations>", "<SkipLocations>"
				+ "<Location active=\"true\" description=\"\">" + Path.Combine(apps, "skip") + "</Location><Location active=\"false\" description=\"\">" + Path.Combine(apps, "off") + "</Location>"));

			Assert.Equal(new[] { viewer, framework }, Scan(apps).Keys.OrderBy(p => p));
		}

		[Theory]
		[InlineData("x/CYVETODiagnostics.exe=2.0.0.0", "20=0")]
		[InlineData("x/CYVETODiagnostics.exe=1.0.0.0", "20=0")]
		[InlineData("x/CVViewer.exe=5.1.0.0", "31=1")]
		[InlineData("x/CVViewer.exe=5.0.0.0", "31=1")]
		[InlineData("x/CVViewer.exe=5.0.0.0 y/CVViewer.exe=6.0.0.0", "31=2 32=3")]
		public void AlertCodeFollowsTheLatestFlagsAndTheProductsFoundInTheGroup(string files, string alerts)
		{
			string apps = NewFolder();
			// Each entry is "path=version"; every program gets the same product name "CYVETO".
			foreach (string file in files.Split(' '))
				Put(apps, file.Split('=')[0], file.Split('=')[1], "CYVETO");
			Machine();

			Profiler profiler = new Profiler(Versions.FileName, Versions.InternalFileName);
			// The alerts become "productID=alert" strings sorted and joined by spaces, e.g. "31=2
			// 32=3" for two viewers.
			Func<string, string> alertsOf = xml => string.Join(" ", Programs(xml).Values.Select(p => p.GetAttribute("productID") + "=" + p.GetAttribute("alert")).OrderBy(a => a));
			Assert.Equal(alerts, alertsOf(profiler.GenerateReport(new ArrayList { apps })));
			// A second report of the same profiler counts the group anew.
			Assert.Equal(alerts, alertsOf(profiler.GenerateReport(new ArrayList { apps })));
		}
	}
}
