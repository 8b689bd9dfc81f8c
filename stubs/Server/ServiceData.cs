/*
 * Stand-in for the vendor's web service: what the service stores and works out. It keeps
 * contacts, uploaded reports, usage reports, votes and unrecognised-version log entries in
 * memory, one DataSet each, and saves each to its own XML file in the data folder after every
 * change (Contacts.xml, Reports.xml, UsageReports.xml, Votes.xml, UnrecognizedLog.xml); those
 * files are read back when the server starts. Adoption figures come from the Program elements
 * of the usage reports (the LastReport.xml format), one usage report per computer; agree
 * percentages come from the votes, one vote per contact for each product version. Sign-in is a
 * plain stand-in: any address with a name part before '@' and any non-empty password is
 * accepted, and each address keeps the contact id it was first given.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.IO;
using System.Xml;

namespace CYVETO.ServiceStandIn
{
	public class ServiceData
	{
		private const int FirstContactID = 100;

		private readonly string dataFolder;
		private readonly object sync = new object();

		private readonly DataSet contacts = new DataSet("Contacts");
		private readonly DataSet reports = new DataSet("Reports");
		private readonly DataSet usageReports = new DataSet("UsageReports");
		private readonly DataSet votes = new DataSet("Votes");
		private readonly DataSet unrecognizedLog = new DataSet("UnrecognizedLog");

		public ServiceData(string dataFolder)
		{
			this.dataFolder = dataFolder;
			Directory.CreateDirectory(dataFolder);

			AddTable(contacts, "Contact",
				"ContactID", typeof(int), "Email", typeof(string), "ContactName", typeof(string));
			AddTable(reports, "Report",
				"ContactID", typeof(int), "Computer", typeof(string), "Good", typeof(int), "Bad", typeof(int),
				"Unrecognized", typeof(int), "ReportXml", typeof(string), "ReportDate", typeof(DateTime));
			AddTable(usageReports, "UsageReport",
				"Computer", typeof(string), "ReportXml", typeof(string), "IsUsageReport", typeof(bool),
				"UploadDate", typeof(DateTime));
			AddTable(votes, "Vote",
				"ContactID", typeof(int), "ProductID", typeof(int), "VersionNumber", typeof(string),
				"Good", typeof(bool), "ShowName", typeof(bool), "VoteDate", typeof(DateTime));
			AddTable(unrecognizedLog, "LogEntry",
				"FilePath", typeof(string), "Comments", typeof(string), "FileVersion", typeof(string),
				"ProductVersion", typeof(string), "ProductName", typeof(string), "FileDefinitionName", typeof(string),
				"InternalName", typeof(string), "VersionXmlAdd", typeof(string), "SendUserName", typeof(string),
				"SendComputerName", typeof(string), "SendDate", typeof(DateTime), "ReceivedDate", typeof(DateTime));

			Load(contacts);
			Load(reports);
			Load(usageReports);
			Load(votes);
			Load(unrecognizedLog);
		}

		#region Calls
		/// <summary>
		/// Stores an uploaded report under the contact; contactId is the text of an id, -1 for
		/// nobody signed in.
		/// </summary>
		public bool NewReport(string contactId, string computer, string good, string bad, string unrec, string reportXml)
		{
			lock (sync)
			{
				DataRow row = reports.Tables[0].NewRow();
				row["ContactID"] = ParseCount(contactId, "contactId");
				row["Computer"] = computer == null ? "" : computer;
				row["Good"] = ParseCount(good, "good");
				row["Bad"] = ParseCount(bad, "bad");
				row["Unrecognized"] = ParseCount(unrec, "unrec");
				row["ReportXml"] = reportXml == null ? "" : reportXml;
				row["ReportDate"] = DateTime.Now;
				reports.Tables[0].Rows.Add(row);
				Save(reports);
				return true;
			}
		}

		/// <summary>
		/// Keeps the newest usage report of each computer: a later upload replaces the earlier one.
		/// </summary>
		public void UploadUsageReport(string computer, string reportXml, bool isUsageReport)
		{
			lock (sync)
			{
				string key = computer == null ? "" : computer;
				DataTable table = usageReports.Tables[0];
				for (int i = table.Rows.Count - 1; i >= 0; i--)
				{
					if (String.Compare((string)table.Rows[i]["Computer"], key, true, CultureInfo.InvariantCulture) == 0)
						table.Rows.RemoveAt(i);
				}
				DataRow row = table.NewRow();
				row["Computer"] = key;
				row["ReportXml"] = reportXml == null ? "" : reportXml;
				row["IsUsageReport"] = isUsageReport;
				row["UploadDate"] = DateTime.Now;
				table.Rows.Add(row);
				Save(usageReports);
			}
		}

		/// <summary>
		/// One row per product found in the usage reports: Count is the number of computers that
		/// have it, HealthCount the number of those whose every copy of it is at the latest
		/// version (latestVersion="Yes"). Programs without a product id are left out.
		/// </summary>
		public DataSet GetUsageReport()
		{
			DataSet result = new DataSet("UsageReport");
			DataTable table = AddTable(result, "Usage",
				"ProductID", typeof(string), "ProductName", typeof(string), "GroupID", typeof(string),
				"Count", typeof(int), "HealthCount", typeof(int));

			lock (sync)
			{
				SortedList products = new SortedList();
				foreach (DataRow upload in usageReports.Tables[0].Rows)
				{
					// productID -> whether every copy on this computer is the latest version
					Hashtable latestOnComputer = new Hashtable();
					foreach (XmlElement program in ReadPrograms((string)upload["ReportXml"]))
					{
						string productID = program.GetAttribute("productID").Trim();
						if (productID.Length == 0)
							continue;
						if (!products.ContainsKey(productID))
						{
							DataRow row = table.NewRow();
							row["ProductID"] = productID;
							row["ProductName"] = program.GetAttribute("productName");
							row["GroupID"] = program.GetAttribute("group");
							row["Count"] = 0;
							row["HealthCount"] = 0;
							products.Add(productID, row);
						}
						bool latest = program.GetAttribute("latestVersion") == "Yes";
						if (latestOnComputer.ContainsKey(productID))
							latestOnComputer[productID] = (bool)latestOnComputer[productID] && latest;
						else
							latestOnComputer[productID] = latest;
					}
					foreach (DictionaryEntry entry in latestOnComputer)
					{
						DataRow row = (DataRow)products[entry.Key];
						row["Count"] = (int)row["Count"] + 1;
						if ((bool)entry.Value)
							row["HealthCount"] = (int)row["HealthCount"] + 1;
					}
				}
				foreach (DataRow row in products.Values)
					table.Rows.Add(row);
			}
			result.AcceptChanges();
			return result;
		}

		/// <summary>
		/// One row per product version voted on: VoteCount votes, AgreePercent = 100 * good votes
		/// / all votes.
		/// </summary>
		public DataSet GetVoteAgreePercent()
		{
			DataSet result = new DataSet("VoteAgreePercent");
			DataTable table = AddTable(result, "VotePercent",
				"ProductID", typeof(int), "VersionNumber", typeof(string), "VoteCount", typeof(int),
				"AgreePercent", typeof(double));

			lock (sync)
			{
				SortedList totals = new SortedList(StringComparer.Ordinal);
				foreach (DataRow vote in votes.Tables[0].Rows)
				{
					string key = ((int)vote["ProductID"]).ToString("D10", CultureInfo.InvariantCulture) + "|" + (string)vote["VersionNumber"];
					int[] counts = (int[])totals[key];
					if (counts == null)
					{
						counts = new int[2];
						totals.Add(key, counts);
					}
					counts[0]++;
					if ((bool)vote["Good"])
						counts[1]++;
				}
				foreach (DictionaryEntry entry in totals)
				{
					string key = (string)entry.Key;
					int[] counts = (int[])entry.Value;
					DataRow row = table.NewRow();
					row["ProductID"] = Int32.Parse(key.Substring(0, key.IndexOf('|')), CultureInfo.InvariantCulture);
					row["VersionNumber"] = key.Substring(key.IndexOf('|') + 1);
					row["VoteCount"] = counts[0];
					row["AgreePercent"] = 100.0 * counts[1] / counts[0];
					table.Rows.Add(row);
				}
			}
			result.AcceptChanges();
			return result;
		}

		public void AddUnrecognizedVersionLog(string filePath, string comments, string fileVersion, string productVersion,
			string productName, string fileDefinitionName, string internalName, string versionXmlAdd,
			string sendUserName, string sendComputerName, DateTime sendDate)
		{
			lock (sync)
			{
				DataRow row = unrecognizedLog.Tables[0].NewRow();
				row["FilePath"] = filePath == null ? "" : filePath;
				row["Comments"] = comments == null ? "" : comments;
				row["FileVersion"] = fileVersion == null ? "" : fileVersion;
				row["ProductVersion"] = productVersion == null ? "" : productVersion;
				row["ProductName"] = productName == null ? "" : productName;
				row["FileDefinitionName"] = fileDefinitionName == null ? "" : fileDefinitionName;
				row["InternalName"] = internalName == null ? "" : internalName;
				row["VersionXmlAdd"] = versionXmlAdd == null ? "" : versionXmlAdd;
				row["SendUserName"] = sendUserName == null ? "" : sendUserName;
				row["SendComputerName"] = sendComputerName == null ? "" : sendComputerName;
				row["SendDate"] = sendDate;
				row["ReceivedDate"] = DateTime.Now;
				unrecognizedLog.Tables[0].Rows.Add(row);
				Save(unrecognizedLog);
			}
		}

		/// <summary>
		/// Returns the contact id of the address, creating the contact at its first sign-in, or -1
		/// when the address has no name part before '@' or the password is empty.
		/// </summary>
		public int Login(string email, string password)
		{
			string address = email == null ? "" : email.Trim();
			if (address.IndexOf('@') <= 0 || password == null || password.Length == 0)
				return -1;

			lock (sync)
			{
				DataTable table = contacts.Tables[0];
				int nextID = FirstContactID;
				foreach (DataRow row in table.Rows)
				{
					if (String.Compare((string)row["Email"], address, true, CultureInfo.InvariantCulture) == 0)
						return (int)row["ContactID"];
					nextID = Math.Max(nextID, (int)row["ContactID"] + 1);
				}
				DataRow contact = table.NewRow();
				contact["ContactID"] = nextID;
				contact["Email"] = address;
				contact["ContactName"] = address.Substring(0, address.IndexOf('@'));
				table.Rows.Add(contact);
				Save(contacts);
				return nextID;
			}
		}

		/// <summary>
		/// The name of the contact, or an empty string for an unknown id.
		/// </summary>
		public string GetContactName(int contactId)
		{
			lock (sync)
			{
				foreach (DataRow row in contacts.Tables[0].Rows)
				{
					if ((int)row["ContactID"] == contactId)
						return (string)row["ContactName"];
				}
				return "";
			}
		}

		/// <summary>
		/// The contact's uploaded reports, newest first.
		/// </summary>
		public DataSet GetReportHistory(int contactId)
		{
			DataSet result = new DataSet("ReportHistory");
			DataTable table = AddTable(result, "History",
				"ReportDate", typeof(DateTime), "Computer", typeof(string), "Good", typeof(int), "Bad", typeof(int),
				"Unrecognized", typeof(int));

			lock (sync)
			{
				DataRow[] rows = reports.Tables[0].Select("ContactID = " + contactId.ToString(CultureInfo.InvariantCulture), "ReportDate DESC");
				foreach (DataRow report in rows)
				{
					table.Rows.Add(new object[] { report["ReportDate"], report["Computer"], report["Good"], report["Bad"], report["Unrecognized"] });
				}
			}
			result.AcceptChanges();
			return result;
		}

		/// <summary>
		/// Records the vote; a contact's later vote on the same product version replaces the
		/// earlier one.
		/// </summary>
		public bool Vote(int contactId, int productId, string version, bool good, bool showName)
		{
			string versionNumber = version == null ? "" : version.Trim();
			lock (sync)
			{
				DataTable table = votes.Tables[0];
				for (int i = table.Rows.Count - 1; i >= 0; i--)
				{
					DataRow old = table.Rows[i];
					if ((int)old["ContactID"] == contactId && (int)old["ProductID"] == productId
						&& (string)old["VersionNumber"] == versionNumber)
						table.Rows.RemoveAt(i);
				}
				DataRow row = table.NewRow();
				row["ContactID"] = contactId;
				row["ProductID"] = productId;
				row["VersionNumber"] = versionNumber;
				row["Good"] = good;
				row["ShowName"] = showName;
				row["VoteDate"] = DateTime.Now;
				table.Rows.Add(row);
				Save(votes);
				return true;
			}
		}
		#endregion Calls

		#region Helpers
		/// <summary>
		/// Adds a table with the given (name, type) column pairs to the data set.
		/// </summary>
		private static DataTable AddTable(DataSet dataSet, string tableName, params object[] columns)
		{
			DataTable table = dataSet.Tables.Add(tableName);
			for (int i = 0; i < columns.Length; i += 2)
				table.Columns.Add((string)columns[i], (Type)columns[i + 1]);
			return table;
		}

		private static int ParseCount(string text, string name)
		{
			int value;
			if (text == null || !Int32.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
				throw new FormatException(name + " is not a whole number: " + text);
			return value;
		}

		/// <summary>
		/// The Program elements of a report; a report that does not parse has none.
		/// </summary>
		private static ArrayList ReadPrograms(string reportXml)
		{
			ArrayList programs = new ArrayList();
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			try
			{
				doc.LoadXml(reportXml);
			}
			catch (XmlException)
			{
				return programs;
			}
			foreach (XmlNode node in doc.GetElementsByTagName("Program"))
			{
				if (node is XmlElement)
					programs.Add(node);
			}
			return programs;
		}

		private string FileOf(DataSet dataSet)
		{
			return Path.Combine(dataFolder, dataSet.DataSetName + ".xml");
		}

		private void Load(DataSet dataSet)
		{
			string path = FileOf(dataSet);
			if (File.Exists(path))
			{
				dataSet.ReadXml(path, XmlReadMode.IgnoreSchema);
				dataSet.AcceptChanges();
			}
		}

		private void Save(DataSet dataSet)
		{
			dataSet.AcceptChanges();
			dataSet.WriteXml(FileOf(dataSet), XmlWriteMode.IgnoreSchema);
		}
		#endregion Helpers
	}
}
