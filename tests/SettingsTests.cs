/*
 * Data version, scan settings, Options dialog and stored settings: the welcome and update checks,
 * the scan settings and ready pages, Options, Settings.config, product lookups on the shipped data.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Common;
using CYVETO.Diagnostics.Client;
using CYVETO.Diagnostics.Data;
using Xunit;

namespace CYVETO.Diagnostics.Tests
{
	/// <summary>
	/// Each test starts from a fresh machine. Most go through Start, which fixes the data version
	/// the server offers before the program runs.
	/// </summary>
	public class SettingsTests
	{
		private static string SettingsXml { get { return Path.Combine(Wizard.DataFolder, "Settings.xml"); } }

		private static string ServerVersions(int version)
		{
			// The shipped data is version 1, and only its version attribute changes. For example,
			// 9 gives version="9", so the server offers newer, equal or older data.
			return File.ReadAllText(Wizard.ShippedFile("Versions.xml")).Replace("version=\"1\"", "version=\"" + version + "\"");
		}

		// A clean machine, the server serving data version N (or none), the program; the body runs
		// once the new welcome page's data-version check is over.
		private static void Start(int? serverVersion, Action<IntermediateWizardForm> body)
		{
			Wizard.FreshMachine();
			// A null version means no server at all.
			if (serverVersion.HasValue)
				Wizard.StartServer(ServerVersions(serverVersion.Value));
			else
				Wizard.StopServer();
			Wizard.Run(wizard =>
			{
				Assert.True(Ui.PumpUntil(() => Ui.WizardButton(wizard, "nextButton").Enabled));
				body(wizard);
			});
		}

		// The failed check's advice: "try again" when the service is down, "check" when offline.
		private static string RetryTip
		{
			// The tip the page shows depends on the real connection, so the expected text is
			// chosen the same way when the test runs.
			get { return CYVETO.Framework.Utilities.ProductUpdate.IsConnectedToInternet() ? "Click to try again." : "Click to check for new version."; }
		}

		private static void OnClick(Control control)
		{
			// OnClick is protected. Invoking it raises Click, which on a CheckBox also steps its
			// state, as a user click would.
			typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty });
		}

		private static void ShowSettingsPage(Form wizard)
		{
			// The wizard jumps straight to the Open page. Next from there leads to the scan
			// settings page, as the callers then assert.
			Startup.wizard.WizardHost.ActivePage = Startup.pageOpen;
			Wizard.Next(wizard);
		}

		[Fact]
		public void WelcomeCopiesTheDataAndTakesTheServersNewerVersion()
		{
			// The server offers 9 against the shipped 1, so the welcome check downloads the newer
			// data.
			Start(9, wizard =>
			{
				PageWelcome page = Startup.pageWelcome;
				Assert.Equal("Data Version 9", page.dataVersionLinkLabel.Text);
				Assert.Equal("Latest version information is available.", page.versionToolTip.GetToolTip(page.dataVersionPictureBox));
				// A link area of length 0 leaves nothing to click once the data is current.
				Assert.Equal(0, page.dataVersionLinkLabel.LinkArea.Length);
				Assert.Equal("9", Updater.GetXMLVersion());
				// The data file and settings are copied into the empty data folder on the first
				// start.
				Assert.True(File.Exists(Path.Combine(Wizard.DataFolder, "CYVETOProductVersions.xml")));
				Assert.True(File.Exists(SettingsXml));
			});
		}

		[Fact]
		public void WelcomeWithoutServerOffersARetryThatSucceedsLater()
		{
			Start(null, wizard =>
			{
				PageWelcome page = Startup.pageWelcome;
				Assert.Equal(RetryTip, page.versionToolTip.GetToolTip(page.dataVersionLinkLabel));
				Assert.Equal("Data Version 1", page.dataVersionLinkLabel.Text);

				// The status images are set on the UI thread: set from the worker, Mono at times
				// failed to paint the label (a red cross).
				bool offThread = false;
				// This records whether any repaint request for the status image came while the
				// page needed Invoke, that is, from another thread.
				page.dataVersionPictureBox.Invalidated += (sender, e) => offThread |= page.InvokeRequired;
				// The server now offers version 3, so the retry has something to fetch.
				Wizard.StartServer(ServerVersions(3));
				// OnLinkClicked is protected. It is invoked directly with the label's first link,
				// as a click would.
				MethodInfo click = typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic);
				click.Invoke(page.dataVersionLinkLabel, new object[] { new LinkLabelLinkClickedEventArgs(page.dataVersionLinkLabel.Links[0]) });
				// A second click while that check runs leaves it to end.
				click.Invoke(page.dataVersionLinkLabel, new object[] { new LinkLabelLinkClickedEventArgs(page.dataVersionLinkLabel.Links[0]) });
				Assert.True(Ui.PumpUntil(() => page.dataVersionLinkLabel.Text == "Data Version 3" && Ui.WizardButton(wizard, "nextButton").Enabled));
				Assert.Equal("Latest version information is available.", page.versionToolTip.GetToolTip(page.dataVersionPictureBox));
				Assert.False(offThread);
			});
		}

		[Fact]
		public void UpdateStepShowsTheVersionAndChecksOnDemand()
		{
			Start(1, wizard =>
			{
				// Two Next clicks go Welcome, History, Update.
				Wizard.Next(wizard);
				Wizard.Next(wizard);
				PageUpdate page = Startup.pageUpdatePage;
				Assert.Same(page, wizard.WizardHost.ActivePage);
				Assert.Equal("Data Version: 1", page.lblDataVersion.Text);

				Wizard.StartServer(ServerVersions(4));
				page.btnCheck.PerformClick();
				// The test waits until the check has finished (the button is enabled again) and
				// reports new data, with the label now showing 4.
				Assert.True(Ui.PumpUntil(() => page.btnCheck.Enabled && page.lblStatus.Text.StartsWith("New version data")));
				Assert.Equal("Data Version: 4", page.lblDataVersion.Text);

				// With the server stopped, either status message may appear depending on the
				// connection, and the version stays at 4.
				Wizard.StopServer();
				page.btnCheck.PerformClick();
				Assert.True(Ui.PumpUntil(() => page.btnCheck.Enabled && !page.lblStatus.Text.StartsWith("Checking")));
				Assert.Contains(page.lblStatus.Text, new[] { "Error loading version data. Please try again later.", "No Internet connection, version data was not updated." });
				Assert.Equal("Data Version: 4", page.lblDataVersion.Text);
			});
		}

		[Fact]
		public void DataUpdateReplacesTheLocalFileOnlyWithANewerDataVersion()
		{
			Wizard.FreshMachine();
			ClientCommon.CopyDefaultVersionFile();
			// The local data is set to version 10 before any update runs.
			string local = ServerVersions(10);
			File.WriteAllText(Versions.FileName, local);
			// Equal (10) and older (9) server data must each leave the local file unchanged,
			// character for character.
			foreach (int older in new[] { 10, 9 })
			{
				Wizard.StartServer(ServerVersions(older));
				new Updater().UpdateVersionsXML();
				Assert.Equal(local, File.ReadAllText(Versions.FileName));
			}
			// Only newer data, 11 here, replaces the local file.
			Wizard.StartServer(ServerVersions(11));
			new Updater().UpdateVersionsXML();
			Assert.Equal("11", Updater.GetXMLVersion());
		}

		[Theory]
		[InlineData(null, "The Settings.XML can't be found.")]
		[InlineData("<Settings><Email>", "The Settings.XML can't be parsed.")]
		public void ScanSettingsRestoreAnUnusableSettingsXmlAndLoadIt(string content, string message)
		{
			Start(1, wizard =>
			{
				// A null case deletes Settings.xml, while the other case writes XML that cannot be
				// parsed.
				if (content == null)
					File.Delete(SettingsXml);
				else
					File.WriteAllText(SettingsXml, content);
				using (Answer answer = new Answer(DialogResult.OK))
				{
					ShowSettingsPage(wizard);
					// A single message names the problem and is followed by the restore notice.
					Assert.Equal(message + "\nThe default settings will be restored.", Assert.Single(answer.Messages));
				}
				Assert.Same(Startup.pageSettings, wizard.WizardHost.ActivePage);
				Assert.True(Startup.pageSettings.useDefaultSettings.Checked);
				// The file is back to the shipped copy, and the page shows default mode.
				Assert.Equal(File.ReadAllText(Wizard.ShippedFile("Settings.xml")), File.ReadAllText(SettingsXml));
			});
		}

		[Fact]
		public void CustomFoldersRuleNextAndAddRemoveTellWhatIsWrong()
		{
			Start(1, wizard =>
			{
				string folder = Directory.CreateDirectory(Path.Combine(Wizard.DataFolder, "scan")).FullName;
				ShowSettingsPage(wizard);
				PageSettings page = Startup.pageSettings;
				Button next = Ui.WizardButton(wizard, "nextButton");
				// Custom mode with no folders enables the panel but disables Next until a folder
				// is checked.
				page.useCustomSettings.Checked = true;
				Assert.True(Ui.Field<Panel>(page, "locationsSettingsPanel").Enabled);
				Assert.False(next.Enabled);

				TextBox box = Ui.Field<TextBox>(page, "txtLocationEdit");
				box.Text = folder;
				// Adding an existing folder checks it, empties the box and enables Next.
				Ui.Click(page, "btnLocationAdd");
				Assert.Equal(new object[] { folder }, page.locations.CheckedItems.Cast<object>().ToArray());
				Assert.Equal("", box.Text);
				Assert.True(next.Enabled);

				using (Answer answer = new Answer(DialogResult.OK))
				{
					// A missing folder and a Remove with nothing selected each show one message.
					// Remove is forced enabled so that its click reaches the no-selection message.
					box.Text = folder + "-missing";
					Ui.Click(page, "btnLocationAdd");
					Ui.Field<Button>(page, "btnLocationRemove").Enabled = true;
					page.locations.ClearSelected();
					Ui.Click(page, "btnLocationRemove");
					Assert.Equal(2, answer.Messages.Count);
					Assert.StartsWith("The directory you have entered could not be found", answer.Messages[0]);
					Assert.Equal("Please select a directory from the list and try again.", answer.Messages[1]);
				}
				// Neither failed step changed the list, so only the first folder remains.
				Assert.Equal(1, page.locations.Items.Count);

				// Switching back to default mode disables the panel and re-enables Next without
				// any folder.
				page.useDefaultSettings.Checked = true;
				Assert.False(Ui.Field<Panel>(page, "locationsSettingsPanel").Enabled);
				Assert.True(next.Enabled);
			});
		}

		[Fact]
		public void NextSavesTheFoldersAndSummarisesThemOnTheReadyPage()
		{
			Start(1, wizard =>
			{
				string folder = Directory.CreateDirectory(Path.Combine(Wizard.DataFolder, "scan")).FullName;
				string skip = Directory.CreateDirectory(Path.Combine(Wizard.DataFolder, "skip")).FullName;
				// Settings.xml is set to custom mode with one ticked and one unticked search
				// folder, plus one active and one inactive skip folder.
				string xml = File.ReadAllText(SettingsXml).Replace("<DefaultScanMode value=\"true\" />", "<DefaultScanMode value=\"false\" />")
					.Replace("<CustomSearchLocations>", "<CustomSearchLocations><Location active=\"true\">" + folder + "</Location><Location active=\"false\">" + folder + "-unticked</Location>")
					.Replace("<SkipLocations>", "<SkipLocations><Location active=\"true\" description=\"\">" + skip + "</Location><Location active=\"false\" description=\"\">" + folder + "</Location>");
				File.WriteAllText(SettingsXml, xml);
				ShowSettingsPage(wizard);
				PageSettings page = Startup.pageSettings;
				Assert.True(page.useCustomSettings.Checked);
				Assert.Equal(2, page.locations.Items.Count);
				Wizard.Next(wizard);

				Assert.Same(Startup.pageScanReady, wizard.WizardHost.ActivePage);
				// The summary lists only the ticked search folder and the active skip folder,
				// followed by the file types.
				Assert.Equal("Folders:\r\n\t" + folder + "\r\n\r\nSkip Folders:\r\n\t" + skip + "\r\n\r\nFiles:\r\n\t*.exe\r\n\t*.dll\r\n\t*.mde",
					Startup.pageScanReady.settingsSummary.Text);
				XmlDocument saved = new XmlDocument();
				saved.Load(SettingsXml);
				// Next saved custom mode and both search folders with their ticks.
				Assert.Equal("false", saved.SelectSingleNode("/Settings/DefaultScanMode/@value").Value);
				Assert.Equal(new[] { "true:" + folder, "false:" + folder + "-unticked" },
					saved.SelectNodes("/Settings/CustomSearchLocations/Location").Cast<XmlElement>().Select(l => l.GetAttribute("active") + ":" + l.InnerText).ToArray());

				// Back on the ready page reloads the settings; Back in custom mode saves them.
				Wizard.Back(wizard);
				// Coming back from the ready page reloads both folders from the file.
				Assert.Equal(2, page.locations.Items.Count);
				// Unticking the first folder and going Back in custom mode writes the change to
				// the file.
				page.locations.SetItemChecked(0, false);
				Wizard.Back(wizard);
				Assert.Same(Startup.pageOpen, wizard.WizardHost.ActivePage);
				saved.Load(SettingsXml);
				Assert.Equal("false", saved.SelectSingleNode("/Settings/CustomSearchLocations/Location/@active").Value);
			});
		}

		[Fact]
		public void OptionsFromToolsMenuWriteSettingsAndTheStartupFlags()
		{
			Start(1, wizard =>
			{
				string folder = Directory.CreateDirectory(Path.Combine(Wizard.DataFolder, "skip")).FullName;
				// shown captures the dialog's opening state once. The callback ignores other forms
				// and any later call.
				string shown = null;
				using (new Answer(dialog =>
				{
					OptionsForm options = dialog as OptionsForm;
					if (options == null || shown != null)
						return;
					// This records the row count and the all-box state, e.g. "2 Checked" for the
					// two shipped skip folders, both enabled.
					shown = options.dt.Rows.Count + " " + Ui.Field<CheckBox>(options, "enableAll").CheckState;
					options.mainTabControl.SelectedIndex = 1;
					Ui.Field<TextBox>(options, "txtLocationEdit").Text = folder;
					Ui.Click(options, "btnLocationAdd");
					Ui.Field<CheckBox>(options, "chkUsageLog").Checked = false;
					Ui.Field<CheckBox>(options, "chkShowName").Checked = false;
					// OK saves the settings file and sets the startup flags.
					Ui.Click(options.dataEntryControl1, "okButton");
				}))
				{
					Wizard.ClickMenu(wizard, "&Tools", "&Options...");
				}
				Assert.Equal("2 Checked", shown);
				Assert.False(Startup.bolSendUsageInfo);
				Assert.False(Startup.bolIsShowVoteName);
				XmlDocument saved = new XmlDocument();
				saved.Load(SettingsXml);
				Assert.Equal("false", saved.SelectSingleNode("/Settings/AutoSendInfo/@value").Value);
				Assert.Equal("false", saved.SelectSingleNode("/Settings/ShowNameOnVote/@value").Value);
				// The added folder is the third skip Location, after the two shipped ones.
				XmlElement added = (XmlElement)saved.SelectNodes("/Settings/SkipLocations/Location")[2];
				Assert.Equal(folder, added.InnerText);
				Assert.Equal("true", added.GetAttribute("active"));

				// Read again on the next start.
				Startup.bolSendUsageInfo = true;
				// SetSendInfo reads the flag back from the saved file, overriding the true set
				// just above.
				Updater.SetSendInfo();
				Assert.False(Startup.bolSendUsageInfo);
			});
		}

		[Fact]
		public void SkipFoldersButtonOpensTheSecondTabAndCancelKeepsTheFile()
		{
			Start(1, wizard =>
			{
				ShowSettingsPage(wizard);
				string before = File.ReadAllText(SettingsXml);
				// tab holds the tab the dialog opened on. The callback then changes rows and boxes
				// and cancels.
				int tab = -1;
				using (new Answer(dialog =>
				{
					OptionsForm options = dialog as OptionsForm;
					if (options == null || tab >= 0)
						return;
					tab = options.mainTabControl.SelectedIndex;
					Ui.Field<CheckBox>(options, "chkUsageLog").Checked = false;
					options.dt.Rows.Clear();
					Ui.Click(options.dataEntryControl1, "cancelButton");
				}))
				{
					Ui.Click(Startup.pageSettings, "btnSkipFolders");
				}
				Assert.Equal(1, tab);
				// Cancel leaves the file unchanged despite the cleared rows and the unticked box.
				Assert.Equal(before, File.ReadAllText(SettingsXml));
			});
		}

		[Fact]
		public void OptionsAllBoxFollowsAndSetsTheRowsAndResetRestoresTheDefaults()
		{
			Start(1, wizard =>
			{
				string folder = Directory.CreateDirectory(Path.Combine(Wizard.DataFolder, "skip")).FullName;
				// The dialog is opened directly rather than from the menu, and it is closed at the
				// end.
				OptionsForm options = new OptionsForm();
				options.Show();
				options.mainTabControl.SelectedIndex = 1;
				CheckBox all = Ui.Field<CheckBox>(options, "enableAll");
				Func<string> rows = () => string.Join(",", options.dt.Rows.Cast<System.Data.DataRow>().Select(row => row["enabled"].ToString()));
				Assert.Equal(CheckState.Checked, all.CheckState);
				// Clicking the checked box clears every row.
				OnClick(all);
				Assert.Equal(CheckState.Unchecked, all.CheckState);
				Assert.Equal("False,False", rows());
				// A click on the cleared box steps it to Checked on .NET (to Indeterminate on Mono).
				all.CheckState = CheckState.Checked;
				Assert.Equal("True,True", rows());
				// This click goes from Checked to Unchecked, so both rows read False before the
				// add.
				OnClick(all);

				// The new folder is added enabled, so the rows disagree and the box shows
				// Indeterminate.
				Ui.Field<TextBox>(options, "txtLocationEdit").Text = folder;
				Ui.Click(options, "btnLocationAdd");
				Assert.Equal("False,False,True", rows());
				Assert.Equal(CheckState.Indeterminate, all.CheckState);

				CheckBox chkShowName = Ui.Field<CheckBox>(options, "chkShowName");
				chkShowName.Checked = false;
				// Answering No to the reset prompt leaves the unticked name box as it was.
				using (Answer answer = new Answer(DialogResult.No))
				{
					Ui.Click(options, "btnReset");
					Assert.StartsWith("This operation will use the default settings", Assert.Single(answer.Messages));
				}
				Assert.False(chkShowName.Checked);

				// An extra inactive skip folder is written to the file, so a reset has something
				// to remove.
				File.WriteAllText(SettingsXml, File.ReadAllText(SettingsXml).Replace("<SkipLocations>",
					"<SkipLocations><Location active=\"false\" description=\"\">" + folder + "</Location>"));
				// Answering Yes restores the shipped settings file, the two enabled rows, the
				// all-box and the name box.
				using (new Answer(DialogResult.Yes))
					Ui.Click(options, "btnReset");
				Assert.Equal(File.ReadAllText(Wizard.ShippedFile("Settings.xml")), File.ReadAllText(SettingsXml));
				Assert.Equal("True,True", rows());
				Assert.Equal(CheckState.Checked, all.CheckState);
				Assert.True(chkShowName.Checked);
				options.Close();
			});
		}

		[Fact]
		public void ConfigurationValuesOutliveARestart()
		{
			Wizard.FreshMachine();
			Wizard.StopServer();
			// The values are stored during one run while the server is down.
			Wizard.Run(wizard =>
			{
				Configuration.LoginEmail = "ann@example.org";
				Configuration.ContactID = "42";
				Configuration.ContactName = "Ann";
				Configuration.IsAutoLogin = "true";
				Configuration.UpgradeUrl = "http://upgrade.example/{0}/{1}";
			});
			// The id is cleared in memory, so the second run can only get it from the stored
			// configuration.
			Ui.Run(() => Startup.CYVETOContactID = -1);
			Wizard.Run(wizard =>
			{
				Assert.Equal(42, Startup.CYVETOContactID);
				Assert.Equal("Ann", Startup.CYVETOContactName);
				Assert.Equal("ann@example.org", Configuration.LoginEmail);
				Assert.Equal("http://upgrade.example/{0}/{1}", Configuration.UpgradeUrl);
			});
			// A fresh machine again keeps these stored values out of later tests.
			Wizard.FreshMachine();
		}

		[Theory]
		[InlineData("CYVETO Viewer 5.1", "31")]
		[InlineData("CYVETO Viewer 7.0", "31")]
		[InlineData("Unknown Tool 1.0", "")]
		public void ProductIdsAndFiltersComeFromTheShippedData(string name, string id)
		{
			Wizard.FreshMachine();
			ClientCommon.CopyDefaultVersionFile();
			// Both lookups agree: any Viewer name maps to product 31, and the unknown name gets no
			// id.
			Assert.Equal(id, Versions.GetProductID(name));
			Assert.Equal(id, new DataOperation().GetProductID(name));
		}
	}
}
