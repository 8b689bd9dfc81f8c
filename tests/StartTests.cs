/*
 * The start and the page routing: the window that Startup opens, and Next/Back
 * through every page as the handlers route them.
 */
using System.IO;
using System.Windows.Forms;
using CYVETO.Diagnostics.Client;
using FuelAdvance.Components.Windows.Wizards;
using Xunit;

namespace CYVETO.Diagnostics.Tests
{
	public class StartTests
	{
		[Fact]
		public void StartOpensTheWelcomePageInTheTitledWindow()
		{
			Wizard.FreshMachine();
			Wizard.StartServer();
			Wizard.Run(wizard =>
			{
				Assert.Equal("CYVETO Diagnostics 2.0", wizard.Text);
				Assert.Same(Startup.pageWelcome, wizard.WizardHost.ActivePage);
				Assert.True(wizard.MainMenuStrip.Visible);
				Assert.False(Ui.WizardButton(wizard, "backButton").Enabled);
				// Next may not be enabled at once, so events are pumped until it is; after the
				// default 15 seconds PumpUntil returns false and the assert fails.
				Assert.True(Ui.PumpUntil(() => Ui.WizardButton(wizard, "nextButton").Enabled));
			});
		}

		[Fact]
		public void NextAndBackWalkThePagesAsTheirHandlersRouteThem()
		{
			Wizard.FreshMachine();
			Wizard.StartServer();
			// This folder later becomes the only checked scan location, holding a copy of the
			// shipped executable.
			string folder = Path.Combine(Path.GetTempPath(), "cyveto-walk");
			Directory.CreateDirectory(folder);
			File.Copy(Wizard.ShippedFile("CYVETODiagnostics.exe"), Path.Combine(folder, "CYVETODiagnostics.exe"), true);
			Wizard.Run(wizard =>
			{
				Assert.True(Ui.PumpUntil(() => Ui.WizardButton(wizard, "nextButton").Enabled));
				WizardPage[] forward = { Startup.pageHistory, Startup.pageUpdatePage, Startup.pageOpen, Startup.pageSettings };
				foreach (WizardPage page in forward)
				{
					Wizard.Next(wizard);
					Assert.Same(page, wizard.WizardHost.ActivePage);
				}
				Startup.pageSettings.locations.Items.Clear();
				Startup.pageSettings.locations.Items.Add(folder, true);
				Startup.pageSettings.useDefaultSettings.Checked = true;
				Startup.pageSettings.useCustomSettings.Checked = true;
				Wizard.Next(wizard);
				Assert.Same(Startup.pageScanReady, wizard.WizardHost.ActivePage);
				Wizard.Next(wizard);
				// The scan page comes between ScanReady and the report, so the test waits until a
				// PageReport is active.
				Assert.True(Ui.PumpUntil(() => wizard.WizardHost.ActivePage is PageReport));
				Assert.Same(Startup.pageReportPage, wizard.WizardHost.ActivePage);
				// With sendNone checked, Next on the submit page goes straight to the finish page
				// instead of sending.
				Startup.pageSubmitPage.sendNone.Checked = true;
				Wizard.Next(wizard);
				Assert.Same(Startup.pageSubmitPage, wizard.WizardHost.ActivePage);
				Wizard.Next(wizard);
				Assert.Same(Startup.pageFinishPage, wizard.WizardHost.ActivePage);

				// Back retraces every page, pageScan included, ending on the welcome page.
				WizardPage[] back = { Startup.pageSubmitPage, Startup.pageReportPage, Startup.pageScan, Startup.pageScanReady,
					Startup.pageSettings, Startup.pageOpen, Startup.pageUpdatePage, Startup.pageHistory, Startup.pageWelcome };
				foreach (WizardPage page in back)
				{
					// Back may stay disabled for a while; a timeout here is caught by the page
					// assert below.
					Ui.PumpUntil(() => Ui.WizardButton(wizard, "backButton").Enabled);
					Wizard.Back(wizard);
					Assert.Same(page, wizard.WizardHost.ActivePage);
				}
			});
		}

		[Fact]
		public void CancelAsksAndYesEndsTheProgram()
		{
			Wizard.FreshMachine();
			Wizard.StartServer();
			// Declared outside the body so its messages can be checked after the window has ended.
			Answer answer = null;
			Wizard.Run(wizard =>
			{
				using (answer = new Answer(DialogResult.Yes))
				{
					Ui.WizardButton(wizard, "cancelButton").PerformClick();
					Assert.True(wizard.IsDisposed || !wizard.Visible);
				}
			});
			Assert.Equal(new[] { "Are you sure you want to exit CYVETO Diagnostics?" }, answer.Messages);
			// Ending the program may dispose the shown welcome page, so a new one is built on the
			// UI thread for later tests.
			Ui.Run(() => Startup.pageWelcome = new PageWelcome());
		}
	}
}
