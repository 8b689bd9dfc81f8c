/*
 * Test support for the program as a whole: a fresh data folder per test, the stand-in server on
 * the port of app.config, and the wizard started through Startup's own Run with a test body run
 * inside its message loop.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using CYVETO.Diagnostics.Client;

namespace CYVETO.Diagnostics.Tests
{
	public static class Wizard
	{
		private static CYVETO.ServiceStandIn.ServiceStandIn server;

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

		/// <summary>
		/// Runs Startup.Run (the program's start after Main's single-instance check) and, once
		/// the window is up, the body. A window the body leaves open is closed afterwards; the
		/// shown page is taken out first, so the shared pages live on for the next test.
		/// </summary>
		public static void Run(Action<IntermediateWizardForm> body)
		{
			Ui.Run(() =>
			{
				Exception failure = null;
				Timer start = new Timer();
				start.Interval = 100;
				start.Tick += (sender, e) =>
				{
					start.Stop();
					try { body(Startup.wizard); }
					catch (Exception ex) { failure = ex; }
					if (!Startup.wizard.IsDisposed)
					{
						Startup.wizard.WizardHost.Controls.Clear();
						Startup.wizard.Close();
					}
				};
				start.Start();
				typeof(Startup).GetMethod("Run", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
				if (failure != null)
					throw new Exception(failure.Message, failure);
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
	}
}
