/*
 * Test support for the program as a whole: a fresh data folder per test, the stand-in server on
 * the port of app.config, and the wizard started through Startup's own Run with a test body run
 * inside its message loop.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CYVETO.Diagnostics.Client;

namespace CYVETO.Diagnostics.Tests
{
	public static class Wizard
	{
		private static CYVETO.ServiceStandIn.ServiceStandIn server;

		/// <summary>
		/// Under Mono the first SOAP call installs System.Web's configuration system, which in a
		/// test AppDomain reads none of its appSettings: have it installed now, then put the
		/// AppDomain's own back.
		/// </summary>
		static Wizard()
		{
			FieldInfo system = typeof(System.Configuration.ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
			object own = system.GetValue(null);
			System.Web.Configuration.WebConfigurationManager.GetSection("system.web/webServices");
			system.SetValue(null, own);

			// Mono's settings provider finds no application settings in a test AppDomain, so the
			// program's built-in defaults (port 8765) would win: take the values of app.config.
			System.Configuration.ClientSettingsSection config = (System.Configuration.ClientSettingsSection)System.Configuration.ConfigurationManager.GetSection("applicationSettings/CYVETO.Diagnostics.Client.Properties.Settings");
			CYVETO.Diagnostics.Client.Properties.Settings settings = CYVETO.Diagnostics.Client.Properties.Settings.Default;
			foreach (System.Configuration.SettingElement setting in config.Settings)
				settings[setting.Name] = Convert.ChangeType(setting.Value.ValueXml.InnerText, settings.Properties[setting.Name].PropertyType);
		}

		public static string DataFolder
		{
			get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CYVETO", "CYVETO Diagnostics"); }
		}

		public static string ShippedFile(string name)
		{
			return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
		}

		/// <summary>
		/// Empties the data folder and the signed-in contact, as on a machine that never ran the
		/// program.
		/// </summary>
		public static void FreshMachine()
		{
			if (Directory.Exists(DataFolder))
				Directory.Delete(DataFolder, true);
			// Startup's first use builds the pages, so it happens on the UI thread.
			Ui.Run(() =>
			{
				Startup.CYVETOContactID = -1;
				Startup.CYVETOContactName = "";
				// A welcome page not yet shown, so that its start check (data files, Settings.xml)
				// runs again when the wizard opens.
				Startup.pageWelcome = new PageWelcome();
			});
		}

		/// <summary>
		/// Starts the stand-in server serving the given Versions.xml (the shipped one by default),
		/// with an empty store.
		/// </summary>
		public static string StartServer(string versionsXml = null)
		{
			StopServer();
			string folder = Path.Combine(Path.GetTempPath(), "cyveto-server-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			string versions = Path.Combine(folder, "Versions.xml");
			File.WriteAllText(versions, versionsXml ?? File.ReadAllText(ShippedFile("Versions.xml")));
			server = new CYVETO.ServiceStandIn.ServiceStandIn(new Uri(CYVETO.Diagnostics.Client.Properties.Settings.Default.DiagnosticsWebServiceUrl).Port, versions, folder);
			server.Start();
			return folder;
		}

		public static void StopServer()
		{
			if (server != null)
				server.Dispose();
			server = null;
		}

		private static bool threadExceptionHandled;

		/// <summary>
		/// Runs Startup.Run (the program's start after Main's single-instance check) and, once
		/// the window is up, the body. A window the body leaves open is closed afterwards; the
		/// shown page is taken out first, so the shared pages live on for the next test.
		/// </summary>
		public static void Run(Action<IntermediateWizardForm> body)
		{
			Ui.Run(() =>
			{
				// As Main does before Run: an error in the message loop is published and the wizard
				// goes on (with no handler, Mono exits the loop and disposes the shown page).
				if (!threadExceptionHandled)
				{
					Application.ThreadException += (ThreadExceptionEventHandler)Delegate.CreateDelegate(typeof(ThreadExceptionEventHandler),
						typeof(Startup).GetMethod("Application_ThreadException", BindingFlags.NonPublic | BindingFlags.Static));
					threadExceptionHandled = true;
				}
				Exception failure = null;
				bool ran = false;
				System.Windows.Forms.Timer start = new System.Windows.Forms.Timer();
				start.Interval = 100;
				start.Tick += (sender, e) =>
				{
					start.Stop();
					ran = true;
					try { body(Startup.wizard); }
					catch (Exception ex) { failure = ex; }
					if (!Startup.wizard.IsDisposed && Startup.wizard.Visible)
					{
						// The welcome page's data check marshals onto this thread: let it end first.
						// (Not after Application.Exit: pumping then would swallow its quit message.)
						Ui.PumpUntil(() => !Ui.Field<System.ComponentModel.BackgroundWorker>(Startup.pageWelcome, "bgwUpdate").IsBusy);
						Startup.wizard.WizardHost.Controls.Clear();
						Startup.wizard.Close();
					}
				};
				start.Start();
				// Run names its thread, which Mono allows once a thread: clear the mark it left.
				object inner = typeof(Thread).GetField("internal_thread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Thread.CurrentThread);
				inner.GetType().GetField("flags", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(inner, IntPtr.Zero);
				typeof(Startup).GetMethod("Run", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
				// A loop that ended before the body ran must not run it in the next test's loop.
				start.Stop();
				if (failure != null)
					throw new Exception(failure.Message, failure);
				if (!ran)
					throw new Exception("The wizard closed before the test ran.");
			});
		}

		public static void Next(Form wizard)
		{
			Ui.WizardButton(wizard, "nextButton").PerformClick();
			Application.DoEvents();
		}

		public static void Back(Form wizard)
		{
			Ui.WizardButton(wizard, "backButton").PerformClick();
			Application.DoEvents();
		}

		public static void ClickMenu(Form wizard, string menu, string item)
		{
			foreach (ToolStripMenuItem top in wizard.MainMenuStrip.Items)
				if (top.Text == menu)
					foreach (ToolStripItem entry in top.DropDownItems)
						if (entry.Text == item)
						{
							entry.PerformClick();
							return;
						}
			throw new ArgumentException("no menu item " + menu + " > " + item);
		}
	}
}
