/*
 * Paths and message boxes shared by the client pages. It names the user's Settings.xml, the
 * folder of Settings.config and the local Versions.xml, compares and refreshes the local version
 * data from the copies shipped beside the program, and shows the warning, question and retry
 * boxes with which the pages report problems with Settings.xml.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace CYVETO.Diagnostics.Client
{
	public class ClientCommon
	{
		/// <summary>
		/// A save routine that HandleAccessXmlDeny runs again when the user chooses Retry.
		/// </summary>
		public delegate void SaveValues();

		/// <summary>
		/// Format for save failures; {0} is the reason, e.g. "Can't be found".
		/// </summary>
		public const string SaveXmlExceptionTip = "Your settings could not be saved: Settings.xml {0}.";

		private const string VERSIONS_FILE = "Versions.xml";
		private const string PRODUCT_VERSIONS_FILE = "CYVETOProductVersions.xml";

		private ClientCommon()
		{
		}

		/// <summary>
		/// The program's folder under the roaming application data folder, written the way the
		/// pages write it.
		/// </summary>
		internal static string DataFolder
		{
			get
			{
				return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\CYVETO\CYVETO Diagnostics";
			}
		}

		public static string SettingsFilePath
		{
			get { return DataFolder + @"\Settings.xml"; }
		}

		/// <summary>
		/// Folder of Settings.config, ending with a separator: the appSettings value
		/// SettingsConfigPath of app.config, relative to the roaming application data folder.
		/// </summary>
		public static string SettingsConfigPath
		{
			get
			{
				return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
					System.Configuration.ConfigurationManager.AppSettings["SettingsConfigPath"]);
			}
		}

		public static string VersionFilePath
		{
			get { return Versions.FileName; }
		}

		/// <summary>
		/// Copy of a data file that the program ships beside its executable.
		/// </summary>
		internal static string ShippedFilePath(string fileName)
		{
			return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
		}

		/// <summary>
		/// True when the local Versions.xml holds an older data version than the one shipped with
		/// the program, or cannot be read at all, so the shipped copy should replace it.
		/// </summary>
		public static bool IsOldVersionFile()
		{
			string localVersion = Updater.ReadDataVersionOrNull(Versions.FileName);
			if (localVersion == null)
			{
				return true;
			}
			return Updater.CompareDataVersions(localVersion, Updater.GetXMLCurrentVersion()) < 0;
		}

		/// <summary>
		/// Puts the shipped Versions.xml and CYVETOProductVersions.xml into the data folder,
		/// creating the folder, and overwrites any copies there.
		/// </summary>
		public static void CopyDefaultVersionFile()
		{
			Directory.CreateDirectory(DataFolder);
			File.Copy(ShippedFilePath(VERSIONS_FILE), Versions.FileName, true);
			File.Copy(ShippedFilePath(PRODUCT_VERSIONS_FILE), Versions.InternalFileName, true);
		}

		private static string MessageBoxTitle
		{
			get { return Application.ProductName + " " + new Version(Application.ProductVersion).ToString(2); }
		}

		public static void WarningMessageBox(string text)
		{
			MessageBox.Show(text, MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		public static DialogResult ConfirmMessageBox(string text)
		{
			return MessageBox.Show(text, MessageBoxTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
		}

		/// <summary>
		/// Tells the user that Settings.xml is unusable and puts the default file in its place, so
		/// that the caller can read it again straight away.
		/// </summary>
		public static void HandleSettingsXmlException(string message)
		{
			WarningMessageBox(message + "\nThe default settings will be restored.");
			Updater.setDefaultSetting();
		}

		/// <summary>
		/// Tells the user that Settings.xml cannot be written and runs retry when the user chooses
		/// Retry; a retry that fails again comes back here, until the user cancels.
		/// </summary>
		public static void HandleAccessXmlDeny(SaveValues retry)
		{
			DialogResult answer = MessageBox.Show(
				"Your settings could not be saved because Settings.xml can't be written:\n" + SettingsFilePath
				+ "\n\nPlease change the permission of the file and click Retry.",
				MessageBoxTitle, MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning);
			if (answer == DialogResult.Retry)
			{
				retry();
			}
		}
	}
}
