/*
 * Submit by e-mail, the finish page, the menus and error publishing. The mail hosts are
 * the vendor's and are not reachable from the tests, so a send ends on the failure panel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using CYVETO.Diagnostics.Client;
using FuelAdvance.Components.Windows.Wizards;
using Xunit;

namespace CYVETO.Diagnostics.Tests
{
	public class SubmitMenuTests : IDisposable
	{
		private const string Hint = "Please enter a valid email address before submitting your report.";
		/// <summary>
		/// Leaves a welcome page never shown for the next test, as at a program start.
		/// </summary>
		public void Dispose()
		{
			Ui.Run(() => Startup.pageWelcome = new PageWelcome());
		}

		[Fact]
		public void SendingChecksTheAddressSavesItAndShowsTheSendingPageThenTheFailure()
		{
			Start();
			Wizard.Run(wizard =>
			{
				Context.activeReport = "<Environment />";
				ShowSubmit(wizard, true, "abc");
				List<WizardPage> shown = Record(wizard);
				using (Answer answer = new Answer(DialogResult.OK))
				{
					Wizard.Next(wizard);
					Assert.Empty(answer.Messages);
				}
				Assert.Empty(shown);
				Assert.Equal(Hint, Ui.Field<ErrorProvider>(Startup.pageSubmitPage, "mErrorProvider").GetError(Startup.pageSubmitPage.sendCYVETOFrom));
				Assert.Equal("", SavedFrom());

				Startup.pageSubmitPage.sendCYVETOFrom.Text = "tester@example.com";
				using (Answer answer = new Answer(DialogResult.OK))
				{
					Wizard.Next(wizard);
					Assert.Empty(answer.Messages);
				}
				Assert.Equal(2, shown.Count);
				Assert.IsType<pageSubmitPageAction>(shown[0]);
				Assert.Same(Startup.pageSubmitPage, shown[1]);
				Assert.Equal("tester@example.com", SavedFrom());
				Assert.Equal("tester@example.com", Context.emailFrom);
				// Neither host took the mail: the failure shows, and a later Next sends again.
				Assert.True(Startup.pageSubmitPage.sendCYVETOFail.Visible);
				Assert.False(Startup.pageSubmitPage.sendCYVETOSent.Visible);
				Assert.False(Startup.pageSubmitPage.sendNone.Checked);
			});
		}

		[Fact]
		public void NoInternetAtTheDataCheckTurnsSendingOff()
		{
			Start();
			Wizard.Run(wizard =>
			{
				ShowSubmit(wizard, true, "tester@example.com");
				typeof(Startup).GetMethod("updater_StatusUpdate", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { UpdateStatus.Warning, "1" });
				Assert.True(Startup.pageSubmitPage.sendNone.Checked);
				Assert.False(Startup.pageSubmitPage.sendCYVETO.Enabled);
			});
			Ui.Run(() => Startup.pageSubmitPage = new PageSubmit());
		}

		[Fact]
		public void TheSignedInContactsLoginAddressIsPrefilled()
		{
			Start();
			Wizard.Run(wizard =>
			{
				// A new page, as at a program start: its Load reads the contact when first shown.
				Startup.pageSubmitPage = new PageSubmit();
				ShowSubmit(wizard, true, null);
				Ui.Pump(200);
				Assert.Equal("", Startup.pageSubmitPage.sendCYVETOFrom.Text);

				using (new Answer(SignIn))
					Wizard.ClickMenu(wizard, "&File", "&Login");
				Startup.pageSubmitPage = new PageSubmit();
				ShowSubmit(wizard, true, null);
				Assert.True(Ui.PumpUntil(() => Startup.pageSubmitPage.sendCYVETOFrom.Text == "member@example.com"));
			});
		}

		[Fact]
		public void FinishGoesBackToSubmitOrEndsTheProgram()
		{
			Start();
			// The page keeps the label it replaced: a new one, as at a program start.
			Ui.Run(() => Startup.pageFinishPage = new PageFinish());
			Wizard.Run(wizard =>
			{
				Button next = Ui.WizardButton(wizard, "nextButton");
				ShowSubmit(wizard, false, null);
				Wizard.Next(wizard);
				Assert.Equal("&Finish", next.Text);
				Wizard.Back(wizard);
				Assert.Same(Startup.pageSubmitPage, wizard.WizardHost.ActivePage);
				Assert.Equal("&Next >", next.Text);
				Wizard.Next(wizard);
				// Not Wizard.Next: its DoEvents would take the quit message of Application.Exit.
				next.PerformClick();
				Assert.True(wizard.IsDisposed);
			});
			// Application.Exit disposed the shown page.
			Ui.Run(() => Startup.pageFinishPage = new PageFinish());
		}

		[Fact]
		public void MenusShowAboutAndCloseAsksFirst()
		{
			Start();
			Wizard.Run(wizard =>
			{
				List<string> about = new List<string>();
				using (new Answer(form => { About box = form as About; if (box != null) { about.Add(box.lblProductName.Text); about.Add(box.lblVersion.Text); } form.DialogResult = DialogResult.OK; }))
					Wizard.ClickMenu(wizard, "&Help", "&About CYVETO Diagnostics");
				Assert.Equal(new[] { "CYVETO Diagnostics", "Version 2.0.0.0" }, about);

				using (Answer no = new Answer(DialogResult.No))
				{
					Wizard.ClickMenu(wizard, "&File", "&Close");
					Assert.Equal(new[] { "Are you sure you want to exit CYVETO Diagnostics?" }, no.Messages);
				}
				Assert.False(wizard.IsDisposed);
			});
		}

		/// <summary>
		/// The handlers Main hooks: a fault in a window message and one on another thread are
		/// published to Exceptions.log and stderr, and the wizard goes on; socket errors are not
		/// published.
		/// </summary>
		[Fact]
		public void ErrorsReachingTheHandlersArePublishedAndTheWizardGoesOn()
		{
			Start();
			UnhandledExceptionEventHandler onDomain = (UnhandledExceptionEventHandler)Delegate.CreateDelegate(typeof(UnhandledExceptionEventHandler),
				typeof(Startup).GetMethod("CurrentDomain_UnhandledException", BindingFlags.NonPublic | BindingFlags.Static));
			StringWriter stderr = new StringWriter();
			TextWriter oldError = Console.Error;
			Console.SetError(stderr);
			try
			{
				Wizard.Run(wizard =>
				{
					PaintFault(wizard, new InvalidOperationException("paint fault"));
					PaintFault(wizard, new SocketException());
					Ui.Pump(200);
					Assert.True(wizard.Visible);
					Assert.Same(Startup.pageWelcome, wizard.WizardHost.ActivePage);

					Thread worker = new Thread(() =>
					{
						onDomain(AppDomain.CurrentDomain, new UnhandledExceptionEventArgs(new ApplicationException("worker fault"), true));
						onDomain(AppDomain.CurrentDomain, new UnhandledExceptionEventArgs(new SocketException(), true));
					});
					worker.Start();
					worker.Join();
					// The handler's ExitThread posts a quit message (under Mono to this thread's
					// loop, where the runtime would end the process anyway): take it here.
					Ui.Pump(200);
				});
			}
			finally
			{
				Console.SetError(oldError);
			}
			string log = File.ReadAllText(Path.Combine(Wizard.DataFolder, "Exceptions.log"));
			Assert.Contains("Thread exception", log);
			Assert.Contains("Message: paint fault", log);
			Assert.Contains("Unhandled exception (terminating)", log);
			Assert.Contains("Message: worker fault", log);
			Assert.DoesNotContain("SocketException", log);
			Assert.Contains("Message: paint fault", stderr.ToString());
			Assert.Contains("Message: worker fault", stderr.ToString());
		}

		/// <summary>
		/// Paints a control whose painting throws: the window message carries the exception to
		/// Application.ThreadException.
		/// </summary>
		private static void PaintFault(Form wizard, Exception fault)
		{
			Panel faulty = new Panel();
			faulty.Size = new System.Drawing.Size(10, 10);
			faulty.Paint += (sender, e) => { throw fault; };
			wizard.Controls.Add(faulty);
			faulty.Invalidate();
			faulty.Update();
			faulty.Dispose();
		}

		/// <summary>
		/// A fresh machine and the server. The welcome page is made anew, as at a program start:
		/// its first showing writes the data files (Settings.xml too).
		/// </summary>
		private static void Start()
		{
			Wizard.FreshMachine();
			Wizard.StartServer();
			Ui.Run(() => Startup.pageWelcome = new PageWelcome());
		}

		/// <summary>
		/// Shows the submit page once the start has written the default Settings.xml.
		/// </summary>
		private static void ShowSubmit(IntermediateWizardForm wizard, bool send, string address)
		{
			Assert.True(Ui.PumpUntil(() => File.Exists(Path.Combine(Wizard.DataFolder, "Settings.xml"))));
			wizard.WizardHost.ActivePage = Startup.pageSubmitPage;
			if (send)
				Startup.pageSubmitPage.sendCYVETO.Checked = true;
			else
				Startup.pageSubmitPage.sendNone.Checked = true;
			if (address != null)
				Startup.pageSubmitPage.sendCYVETOFrom.Text = address;
		}

		private static List<WizardPage> Record(IntermediateWizardForm wizard)
		{
			List<WizardPage> shown = new List<WizardPage>();
			wizard.WizardHost.ActivePageChanged += (sender, e) => shown.Add(wizard.WizardHost.ActivePage);
			return shown;
		}

		private static string SavedFrom()
		{
			XmlDocument settings = new XmlDocument();
			settings.Load(Path.Combine(Wizard.DataFolder, "Settings.xml"));
			return settings.SelectSingleNode("/Settings/Email/From").InnerText;
		}

		private static void SignIn(Form form)
		{
			if (!(form is LoginForm))
			{
				form.DialogResult = DialogResult.OK;
				return;
			}
			Ui.Field<TextBox>(form, "txtEmail").Text = "member@example.com";
			Ui.Field<TextBox>(form, "txtPassword").Text = "secret";
			Ui.Click(form, "btnOK");
		}
	}
}
