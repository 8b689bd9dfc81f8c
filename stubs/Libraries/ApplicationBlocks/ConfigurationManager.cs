/*
 * Stand-in for the Configuration Management Application Block, written from its callers.
 * Items[key] reads and writes the add entries of configuration/FileSettings/appSettings in the
 * Settings.config file that Startup.CheckConfigFile creates. Its folder is the appSettings value
 * "SettingsConfigPath" of the program's app.config, relative to the roaming application data
 * folder, the same value that ClientCommon.SettingsConfigPath reads.
 */
using System;
using System.IO;
using System.Xml;

namespace Microsoft.ApplicationBlocks.ConfigurationManagement
{
	public static class ConfigurationManager
	{
		public static readonly ItemCollection Items = new ItemCollection();

		private static string FilePath
		{
			get
			{
				return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
					System.Configuration.ConfigurationManager.AppSettings["SettingsConfigPath"]) + "Settings.config";
			}
		}

		public class ItemCollection
		{
			private const string SECTION = "/configuration/FileSettings/appSettings";

			public object this[string key]
			{
				get
				{
					if (!File.Exists(FilePath))
						return null;
					XmlDocument doc = new XmlDocument();
					doc.Load(FilePath);
					XmlElement entry = (XmlElement)doc.SelectSingleNode(SECTION + "/add[@key='" + key + "']");
					return entry == null ? null : entry.GetAttribute("value");
				}
				set
				{
					XmlDocument doc = new XmlDocument();
					if (File.Exists(FilePath))
						doc.Load(FilePath);
					else
						doc.LoadXml("<configuration><FileSettings><appSettings/></FileSettings></configuration>");
					XmlNode section = doc.SelectSingleNode(SECTION);
					XmlElement entry = (XmlElement)section.SelectSingleNode("add[@key='" + key + "']");
					if (entry == null)
					{
						entry = doc.CreateElement("add");
						entry.SetAttribute("key", key);
						section.AppendChild(entry);
					}
					entry.SetAttribute("value", value == null ? "" : value.ToString());
					Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
					doc.Save(FilePath);
				}
			}
		}
	}
}
