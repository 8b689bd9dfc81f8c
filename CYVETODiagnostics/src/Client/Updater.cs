/*
 * Keeps the local version data current. UpdateVersionsXML asks the versions web service for its
 * Versions.xml and stores it when its data version is newer than the local one, reporting the
 * outcome and the data version through StatusUpdate. The static helpers read the data version of
 * the local and the shipped Versions.xml, read the usage and vote-name options of Settings.xml
 * and restore the default Settings.xml.
 */
using System;
using System.IO;
using System.Net;
using System.Web.Services.Protocols;
using System.Xml;
using CYVETO.Diagnostics.WS;

namespace CYVETO.Diagnostics.Client
{
	public enum UpdateStatus
	{
		Pass,
		Fail,
		/// <summary>
		/// No Internet connection; the local data was kept.
		/// </summary>
		Warning,
		/// <summary>
		/// The versions service answered with an error; the local data was kept.
		/// </summary>
		WarningWebService,
		Loading
	}

	public class Updater
	{
		/// <summary>
		/// message is the data version in force after the step, e.g. "12", or "Unknown".
		/// </summary>
		public delegate void StatusUpdateDelegate(UpdateStatus status, string message);
		public event StatusUpdateDelegate StatusUpdate;

		private const string UNKNOWN_VERSION = "Unknown";

		/// <summary>
		/// Reports Loading, then fetches the service's Versions.xml and writes it over the local
		/// file when its data version is newer (or there is no readable local file). Ends with Pass,
		/// Warning when the machine is offline, WarningWebService when the service returned an
		/// error, or Fail when the service could not be reached or sent unusable data; in all but
		/// Pass the local file is left as it was. A missing Settings.xml is given the default
		/// first, since the settings pages expect one once the data is in place.
		/// </summary>
		public void UpdateVersionsXML()
		{
			string localVersion = ReadDataVersionOrNull(Versions.FileName);
			OnStatusUpdate(UpdateStatus.Loading, localVersion == null ? UNKNOWN_VERSION : localVersion);

			if (!File.Exists(ClientCommon.SettingsFilePath))
			{
				try
				{
					setDefaultSetting();
				}
				catch (IOException)
				{
					// The settings pages report the missing file when they read it.
				}
				catch (UnauthorizedAccessException)
				{
				}
			}

			if (!CYVETO.Framework.Utilities.ProductUpdate.IsConnectedToInternet())
			{
				OnStatusUpdate(UpdateStatus.Warning, localVersion == null ? UNKNOWN_VERSION : localVersion);
				return;
			}

			UpdateStatus status;
			try
			{
				VersionsService service = new VersionsService();
				string versionsXml = service.GetVersionsXml();

				XmlDocument downloaded = new XmlDocument();
				downloaded.XmlResolver = null;
				downloaded.LoadXml(versionsXml);
				string downloadedVersion = ReadDataVersion(downloaded);

				if (localVersion == null || CompareDataVersions(downloadedVersion, localVersion) > 0)
				{
					Directory.CreateDirectory(ClientCommon.DataFolder);
					downloaded.Save(Versions.FileName);
					localVersion = downloadedVersion;
				}
				status = UpdateStatus.Pass;
			}
			catch (WebException)
			{
				status = UpdateStatus.Fail;
			}
			catch (SoapException)
			{
				status = UpdateStatus.WarningWebService;
			}
			catch (XmlException)
			{
				status = UpdateStatus.Fail;
			}
			catch (FormatException)
			{
				// Data version missing or not a number.
				status = UpdateStatus.Fail;
			}
			catch (InvalidOperationException)
			{
				// The server answered with something that is not a SOAP message.
				status = UpdateStatus.Fail;
			}
			catch (IOException)
			{
				status = UpdateStatus.Fail;
			}
			catch (UnauthorizedAccessException)
			{
				status = UpdateStatus.Fail;
			}
			OnStatusUpdate(status, localVersion == null ? UNKNOWN_VERSION : localVersion);
		}

		private void OnStatusUpdate(UpdateStatus status, string message)
		{
			StatusUpdateDelegate handler = StatusUpdate;
			if (handler != null)
			{
				handler(status, message);
			}
		}

		/// <summary>
		/// Data version (Executables/@version) of the local Versions.xml; throws when the file is
		/// missing or has none.
		/// </summary>
		public static string GetXMLVersion()
		{
			return ReadDataVersion(Versions.FileName);
		}

		/// <summary>
		/// Data version of the Versions.xml shipped beside the program, which a fresh copy would
		/// bring.
		/// </summary>
		public static string GetXMLCurrentVersion()
		{
			return ReadDataVersion(ClientCommon.ShippedFilePath("Versions.xml"));
		}

		/// <summary>
		/// Reads AutoSendInfo/@value and ShowNameOnVote/@value of Settings.xml into
		/// Startup.bolSendUsageInfo and Startup.bolIsShowVoteName. A missing or unreadable file,
		/// or a missing entry, leaves the current value.
		/// </summary>
		public static void SetSendInfo()
		{
			if (!File.Exists(ClientCommon.SettingsFilePath))
			{
				return;
			}
			XmlDocument settings = new XmlDocument();
			settings.XmlResolver = null;
			try
			{
				settings.Load(ClientCommon.SettingsFilePath);
			}
			catch (XmlException)
			{
				return;
			}
			catch (IOException)
			{
				return;
			}
			catch (UnauthorizedAccessException)
			{
				return;
			}
			XmlAttribute sendInfo = (XmlAttribute)settings.SelectSingleNode("/Settings/AutoSendInfo/@value");
			if (sendInfo != null)
			{
				Startup.bolSendUsageInfo = string.Equals(sendInfo.Value.Trim(), "true", StringComparison.OrdinalIgnoreCase);
			}
			XmlAttribute showName = (XmlAttribute)settings.SelectSingleNode("/Settings/ShowNameOnVote/@value");
			if (showName != null)
			{
				Startup.bolIsShowVoteName = string.Equals(showName.Value.Trim(), "true", StringComparison.OrdinalIgnoreCase);
			}
		}

		/// <summary>
		/// Replaces the user's Settings.xml with the default one shipped beside the program,
		/// creating the data folder when needed.
		/// </summary>
		public static void setDefaultSetting()
		{
			Directory.CreateDirectory(ClientCommon.DataFolder);
			File.Copy(ClientCommon.ShippedFilePath("Settings.xml"), ClientCommon.SettingsFilePath, true);
		}

		/// <summary>
		/// Compares two data versions numerically: "9" is older than "12", and dotted forms
		/// such as "1.10" compare part by part. Throws FormatException for other text.
		/// </summary>
		internal static int CompareDataVersions(string first, string second)
		{
			return ToVersion(first).CompareTo(ToVersion(second));
		}

		private static Version ToVersion(string dataVersion)
		{
			string text = dataVersion.Trim();
			if (text.IndexOf('.') < 0)
			{
				text = text + ".0";
			}
			try
			{
				return new Version(text);
			}
			catch (ArgumentException)
			{
				throw new FormatException("Not a data version: " + dataVersion);
			}
			catch (OverflowException)
			{
				throw new FormatException("Not a data version: " + dataVersion);
			}
		}

		private static string ReadDataVersion(string path)
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.Load(path);
			return ReadDataVersion(doc);
		}

		private static string ReadDataVersion(XmlDocument doc)
		{
			XmlElement root = doc.DocumentElement;
			if (root == null || root.LocalName != "Executables" || !root.HasAttribute("version"))
			{
				throw new FormatException("Versions data without Executables/@version.");
			}
			return root.GetAttribute("version");
		}

		/// <summary>
		/// Data version of the file at path, or null when it is missing, unreadable or has none.
		/// </summary>
		internal static string ReadDataVersionOrNull(string path)
		{
			if (!File.Exists(path))
			{
				return null;
			}
			try
			{
				string version = ReadDataVersion(path);
				ToVersion(version);
				return version;
			}
			catch (XmlException)
			{
				return null;
			}
			catch (FormatException)
			{
				return null;
			}
			catch (IOException)
			{
				return null;
			}
			catch (UnauthorizedAccessException)
			{
				return null;
			}
		}
	}
}
