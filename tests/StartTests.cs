/*
 * The start and the page routing (issue "build"): the window that Startup opens, and Next/Back
 * through every page as the handlers route them.
 */
using System.Windows.Forms;
using CYVETO.Diagnostics.Client;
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
				Assert.Equal(new[] { "&File", "&Tools", "&Help" }, new[] { wizard.MainMenuStrip.Items[0].Text, wizard.MainMenuStrip.Items[1].Text, wizard.MainMenuStrip.Items[2].Text });
				Assert.False(Ui.WizardButton(wizard, "backButton").Enabled);
				Assert.True(Ui.PumpUntil(() => Ui.WizardButton(wizard, "nextButton").Enabled));
			});
		}
	}
}
