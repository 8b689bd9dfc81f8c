/*
 * Walks the chosen directory trees looking for files whose names appear in a definitions XML,
 * matches each file's version against that file's Version entries, and builds an indented XML
 * report of the machine. GenerateReport drives the run. It counts directories two levels deep for
 * progress, then writes computer data and, on OS major versions below 6, MDAC data. It then
 * recurses through processDirectory into processFile, which appends or replaces Program nodes and
 * tallies a per-group DataTable. A final pass reparses the report and recomputes each Program's
 * alert from that tally. Unmatched versions are mailed and logged on a background thread. Cancel
 * is polled throughout, and when set GenerateReport returns an empty string.
 */
using System;
using System.Xml;
using System.IO;
using System.Configuration;
using System.Collections;
using System.Threading;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Text.RegularExpressions;
using System.Data;

using ADODB;
using CYVETO.Diagnostics.Client.CYVETOPublicFunction;
using CYVETO.Diagnostics.Client.HistoryReport;

namespace CYVETO.Diagnostics.Client
{
	public class Profiler
	{
		/// <summary>
		/// Report under construction; GenerateReport replaces it on every run.
		/// </summary>
		private XmlDocument xmlReport;
		/// <summary>
		/// Definitions document loaded from versionFilePath; it supplies filenameList, the search
		/// filters, and every File, Version and Exclude entry used for matching.
		/// </summary>
		private XmlDocument versions;
		private XmlDocument cyvetoVersions;
		private string versionFilePath;
		private string cyvetoVersionFilePath;

		/// <summary>
		/// Counts only newly appended Program nodes; a replacement of an existing node is not
		/// counted.
		/// </summary>
		private int filesRecognized;

		// Used for tracking overall progress
		private string currentDirectory;
		/// <summary>
		/// Directories found by countDirectory down to depth 2; together with
		/// highLevelDirectoriesProcessed it gives the progress fraction in updateUI.
		/// </summary>
		private int highLevelDirectoryCount;
		private int highLevelDirectoriesProcessed;

		// Used for tracking other things
		private int directoriesProcessed;
		/// <summary>
		/// Used both for the ReportDate element and for the TimeRunning value sent with each
		/// progress update.
		/// </summary>
		private DateTime timeStarted;

		// Allowing the calling assembly to interrupt this process
		private bool cancel;

		/// <summary>
		/// Upper-cased name attribute of every File element, so CheckFileList can compare names
		/// case-insensitively.
		/// </summary>
		private string[] filenameList;

		/// <summary>
		/// One row per Group (the primary key), holding how many distinct products of that group
		/// were found and whether one of them carried an alert of "Yes". It is created by the first
		/// recognised file and is not cleared between runs.
		/// </summary>
		private DataTable products;

		#region Urecognised File Report variables
		/// <summary>
		/// Filled by SendEmailReport and read by SendUnrecognized on its background thread for the
		/// web-service log; each unrecognised file overwrites them.
		/// </summary>
		public string urecLogFilePath;
		public string urecLogComments;
		public string urecLogFileVersion;
		public string urecLogProductVersion;
		public string urecLogProductName;
		public string urecLogFileDefinitionName;
		public string urecLogInternalName;
		public string urecLogVersionXmlAdd;
		public string urecLogSendUserName;
		public string urecLogSendComputerName;
		public DateTime urecLogSendDate;
		#endregion


		// Delegates and events for updating the UI through the calling assembly
		public delegate string GenerateReportDelegate(ArrayList directories);
		public delegate void UIStatusUpdateDelegate(ProfilerState state);

		// Private delegates for hooking into processing events
		private UIStatusUpdateDelegate uiStatusUpdate;

		#region RegEx
		private Regex groupRegex = new Regex("group=\"(\\w+)\"");
		#endregion

		/// <summary>
		/// Set by SendEmailReport and read by SendUnrecognized. mailFrom is only reassigned when a
		/// contact is set or the value is still empty, so a value from an earlier send carries
		/// over.
		/// </summary>
		public string mailSubject = "";
		public string mailBody = "";
		public string mailFrom = "";
		public string mailTo = "";
		public string mailCC = "";
		public string mailBCC = "";

		/// <summary>
		/// Fails fast with FileNotFoundException when the definitions file is missing. A malformed
		/// file makes the load inside LoadVersionsFile throw from here. The second path is only
		/// stored.
		/// </summary>
		public Profiler(string VersionFilePath, string CYVETOVersionFilePath)
		{
			
			if(!File.Exists(VersionFilePath))
			{
				throw new FileNotFoundException("The path specified for the version file was invalid or could not be found.", VersionFilePath);
			}
			versionFilePath = VersionFilePath;
			cyvetoVersionFilePath = CYVETOVersionFilePath;
			LoadVersionsFile();
		}

		

		/// <summary>
		/// Polled between directories and files. GenerateReport resets it to false when it starts,
		/// so it only takes effect if set while a run is in progress.
		/// </summary>
		public bool Cancel
		{
			get
			{
				return cancel;
			}
			set
			{
				this.cancel = value;
			}
		}

		/// <summary>
		/// Returns false and leaves the current definitions untouched when the file is missing.
		/// Otherwise it reloads the document and rebuilds filenameList. Every File element must
		/// carry a name attribute, or the loop throws NullReferenceException.
		/// </summary>
		public bool LoadVersionsFile()
		{
			if(!File.Exists(this.versionFilePath))
			{
				return false;
			}
			else
			{
				XmlNodeList elements;
				string[] tmplist;
				int count;
				this.versions = new XmlDocument();
				this.versions.Load(this.versionFilePath);

				elements = this.versions.GetElementsByTagName("File");
				tmplist = new string[elements.Count];
				count = 0;
				foreach(XmlNode node in elements)
				{
					tmplist[count++] = node.Attributes["name"].InnerText.ToUpper();
				}
				filenameList = new string[count];
				Array.Copy(tmplist, filenameList, count);

				return true;
			}
		}

		/// <summary>
		/// Runs one full scan and returns the indented report, or an empty string if cancelled.
		/// Progress is reported through updateUI at each stage.
		/// </summary>
		public string GenerateReport(System.Collections.ArrayList directories)
		{
			this.cancel = false;

			#region Initialize variables
			string result = string.Empty;
			this.xmlReport = new XmlDocument();
			this.products = null;
			this.filesRecognized = 0;
			this.highLevelDirectoryCount = 0;
			this.highLevelDirectoriesProcessed = 0;
			this.directoriesProcessed = 0;
			this.timeStarted = DateTime.Now;
			#endregion

			#region Initialize UI
			this.updateUI(0, "Preparing to scan...", 0);
			#endregion

			#region Count directories
			// Counting only fills highLevelDirectoryCount for the progress fraction. For example,
			// a root with 3 children and 6 grandchildren counts 10, because depth 2 is counted but
			// not expanded.
			this.highLevelDirectoryCount = 0;
			foreach(string directory in directories)
			{
				if(Directory.Exists(directory))
				{
					this.countDirectory(directory, 2);
				}
			}
			#endregion

			#region Generate XML
			this.updateUI(0, "Collecting system information...", 0);

			this.xmlReport.AppendChild(this.xmlReport.CreateXmlDeclaration("1.0", null, null));
			XmlNode rootNode = this.xmlReport.CreateElement("Environment");
			{
				#region Inventory Details
				XmlNode timestampNode = this.xmlReport.CreateNode(XmlNodeType.Element, "ReportDate", "");
				timestampNode.InnerText = this.timeStarted.ToString("yyyy-MM-dd HH:mm:ss");
				rootNode.AppendChild(timestampNode);
				{
					XmlNode DiagnosticsVersion = this.xmlReport.CreateNode(XmlNodeType.Element, "DiagnosticsVersion", "");
					DiagnosticsVersion.InnerText = Application.ProductVersion;
					rootNode.AppendChild(DiagnosticsVersion);
                    writeSystemData(this.xmlReport, rootNode);

					// MDAC data is only collected on OS major versions below 6; any failure there
					// is swallowed by writeMDACData.
					if(Environment.OSVersion.Version.Major < 6)
					{
						this.writeMDACData(this.xmlReport, rootNode);
					}

					#region Enumerate files
					this.updateUI(0, "Collecting program information...", 0);
					this.writeFilesData(this.xmlReport, rootNode, directories, 2);
					// Cancelling returns before the root element is added, so no partial report is
					// produced.
					if(this.cancel)
					{
						return string.Empty;
					}
					#endregion
					#endregion
					this.xmlReport.AppendChild(rootNode);

					// The report is serialised and reparsed, so the alert pass below edits a
					// separate document. The xmlReport field keeps the alerts as first written.
					result = this.FormatXml(this.xmlReport);

					XmlDocument xmlFormat = new XmlDocument();
					xmlFormat.LoadXml(result);
					string alertValue,lastProdDetectedVal;
					string groupFilter;
					int counter;
					DataRow[] foundRows;
					// Each Program must carry group, alert and latestVersion attributes. Programs
					// whose group has no tally row keep their alert unchanged.
					foreach(XmlNode xNode in xmlFormat.SelectNodes("//Program"))
					{
						groupFilter = "Group = '" + xNode.Attributes["group"].Value + "'";
						foundRows = products.Select(groupFilter);

						if(foundRows != null && foundRows.Length!=0)
						{
							if(int.TryParse(foundRows[0]["Counter"].ToString(), out counter))
							{
								// alertValue is the alert value written with the node;
								// lastProdDetectedVal is "Yes" once any file of the group was
								// flagged. The result is 3 for latest with several products and a
								// flagged one, and 2 for not latest with several products.
								// Otherwise it is 1 when both values are "No" (latest) or the
								// group flag is "No" (not latest), else 0. For example,
								// latestVersion "Yes", Counter 1, alert "No" and flag "No" gives
								// "1".
								alertValue = xNode.Attributes["alert"].Value;
								lastProdDetectedVal = (string)foundRows[0]["LastProdDetected"];

								//Check if not Latest Version and more than one product is detected
								if(xNode.Attributes["latestVersion"].Value.Equals("Yes"))
								{
									// Is Latest
									if(counter>1)
									{
										if(lastProdDetectedVal.Equals("Yes"))
										{
											xNode.Attributes["alert"].Value = "3";
										}
										else
										{
											if(alertValue.Equals("No") && lastProdDetectedVal.Equals("No"))
												xNode.Attributes["alert"].Value = "1";
											else
												xNode.Attributes["alert"].Value = "0";
										}
									}
									else
									{
										if(alertValue.Equals("No") && lastProdDetectedVal.Equals("No"))
											xNode.Attributes["alert"].Value = "1";
										else
											xNode.Attributes["alert"].Value = "0";
									}
								}
								else
								{
									//Not Latest
									if(counter>1)
									{
										xNode.Attributes["alert"].Value = "2";
									}
									else
									{
										if(lastProdDetectedVal.Equals("No"))
											xNode.Attributes["alert"].Value = "1";
										else
											xNode.Attributes["alert"].Value = "0";
									}
								}
							}
						}
					}

					result = this.FormatXml(xmlFormat);
					return result;
				}
				#endregion
			}
		}


		/// <summary>
		/// Writes the document indented into memory and reads it back as a string. The flush and
		/// the reset of Position are needed, or the reader would see nothing.
		/// </summary>
		public string FormatXml(XmlDocument document)
		{
			MemoryStream stream = new MemoryStream();
			StreamWriter writer = new StreamWriter(stream);

			XmlTextWriter formattedXmlWriter = new XmlTextWriter(writer);
			formattedXmlWriter.Formatting = Formatting.Indented;

			document.WriteTo(formattedXmlWriter);
			formattedXmlWriter.Flush();
			stream.Position = 0;

			StreamReader reader = new StreamReader(stream);
			return reader.ReadToEnd();
		}

		public string ReturnVersion(string version, string prodID)
		{
			string vs = this.VersionString(version, prodID);
			try
			{
				if (prodID=="108" || prodID=="110" || prodID=="111" || prodID=="113" || prodID=="114" || prodID=="115" || prodID=="117" || prodID=="118")
				{
					vs = vs.Substring(0,vs.IndexOf(".",vs.IndexOf(".")+1));
				}
				else if (prodID=="84" || prodID=="85" || prodID=="51")
				{
					vs = Common.VersionHelper.GetVersion(3,vs);
				}
				else
				{
					vs = vs.Substring(0,vs.IndexOf(".",vs.IndexOf(".",vs.IndexOf(".")+1)+1));
					vs = vs.Substring(0,vs.IndexOf(".",vs.IndexOf(".",vs.IndexOf(".")+1)+1));
				}
			}
			catch
			{
				vs = vs.ToString();
			}
			return vs;
		}

		#region private methods
		/// <summary>
		/// Writes the machine name and the first address DNS returns for the host name; a DNS
		/// failure propagates out of GenerateReport.
		/// </summary>
		private void writeSystemData(XmlDocument report, XmlNode parentNode)
		{
			XmlNode nameNode = report.CreateElement("Name");
			nameNode.InnerText = System.Environment.MachineName;

			string ip = Dns.GetHostByName(Dns.GetHostName()).AddressList[0].ToString();
			XmlNode ipNode = report.CreateElement("IP");
			ipNode.InnerText = ip;

			XmlNode computerNode = report.CreateElement("Computer");
			computerNode.AppendChild(nameNode);
			computerNode.AppendChild(ipNode);

			parentNode.AppendChild(computerNode);
		}

		private void writeOSData(XmlDocument report, XmlNode parentNode)
		{
			XmlNode osNode = report.CreateElement("OS");
			osNode.InnerText = Environment.OSVersion.ToString().Replace(Environment.OSVersion.Version.ToString(), "") ;

			parentNode.AppendChild(osNode);
		}

		/// <summary>
		/// Swallows every exception, so a missing or broken ADODB registration just leaves out the
		/// MDAC element.
		/// </summary>
		private void writeMDACData(XmlDocument report, XmlNode parentNode)
		{
			try
			{
				this.writeMDACDataUnsafe(report, parentNode);
			}
			catch{}
		}
		/// <summary>
		/// The MDAC version is read from a fresh ADODB Connection's Version property.
		/// </summary>
		private void writeMDACDataUnsafe(XmlDocument report, XmlNode parentNode)
		{
			#region MDAC
			string mdacVer = string.Empty;
			ADODB.Connection conn = new ADODB.Connection();
			mdacVer = conn.Version;
		
			XmlNode mdacNode = report.CreateElement("MDAC");
			mdacNode.InnerText = mdacVer;
			#endregion

			parentNode.AppendChild(mdacNode);
		}
		
	
		/// <summary>
		/// Collects every Program node under one Executables element, which is only attached to the
		/// root after all directories are walked or the walk is cancelled.
		/// </summary>
		private void writeFilesData(XmlDocument report, XmlNode parentNode, ArrayList directories, int maxHighLevelDepth)
		{
			XmlNode filesNode = report.CreateElement("Executables");
			ArrayList filters = Versions.Filters(this.versions);
			foreach(string directory in directories)
			{
				processDirectory(directory, filters, report, filesNode, maxHighLevelDepth);
				
				if(cancel)
				{
					break;
				}
			}
			parentNode.AppendChild(filesNode);
		}

		/// <summary>
		/// Counts this directory before checking depth, so the deepest counted level is maxDepth.
		/// Only access-denied errors are ignored; other IO errors propagate.
		/// </summary>
		private void countDirectory(string directory, int depth, int maxDepth)
		{
			highLevelDirectoryCount++;
			updateUI(0, "Preparing to scan... (" + this.highLevelDirectoryCount.ToString() + " directories found)", 0);

			if(depth >= maxDepth)
			{
				return;
			}
			string[] directories;
			
			try
			{
				directories = Directory.GetDirectories(directory);
			}
			catch(UnauthorizedAccessException)
			{
				return;
			}

			foreach(string directoryChild in directories)
			{
				this.countDirectory(directoryChild, depth + 1, maxDepth);
				if(this.cancel)
				{
					return;
				}
			}
		}

		private void countDirectory(string directory, int maxDepth)
		{
			this.countDirectory(directory, 0, maxDepth);
		}
		/// <summary>
		/// Cheap name pre-check before the costlier version read in processFile; a linear scan over
		/// filenameList.
		/// </summary>
		private bool CheckFileList(string childFile)
		{
			// search through the array to see if the file is in the list
			// this is done to speed things up
			// returns true if file is in list
			// 	false if otherwise
			bool result = false;

			string fileName = System.IO.Path.GetFileName(childFile).ToUpper(); // extract the filename from the full path
			foreach(string listedName in filenameList)
				if(listedName == fileName)
				{
					result = true;
					break;
				}
			
			return result;
		}		

		/// <summary>
		/// Order per directory: progress update, skip rules, all subdirectories recursively, then
		/// this directory's own files. Skipped or unreadable directories still count as processed
		/// for progress.
		/// </summary>
		private void processDirectory(string directory, ArrayList filters, XmlDocument report, XmlNode parentNode, int depth, int maxHighLevelDepth)
		{
			this.currentDirectory = directory;
			this.directoriesProcessed++;
			if(depth <= maxHighLevelDepth)
			{
					this.highLevelDirectoriesProcessed++;
			}
			this.updateUI();

			// Prepare dir string
			string dir = directory + "\\";

			// some special cases.....Microsoft dll caching
			// don't do a DLL cache directory
			if(dir.ToLower().IndexOf("system32\\dllcache\\")>0)
				return;


			// Filter out undesired folders
			string settingsFile = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\CYVETO\\CYVETO Diagnostics\\Settings.xml";
			// The settings file is reread for every directory. Each active Location that exists on
			// disk is reduced to its text after the first backslash, so "C:\Temp\Old" skips any
			// path containing "Temp\Old\" on any drive; a Location with no backslash, such as
			// "/tmp/old", is matched whole, also at the start of the path.
			if(System.IO.File.Exists(settingsFile))
			{
				AppSettingsReader reader = new AppSettingsReader();
				XmlDocument settingsDocument = new XmlDocument();
				settingsDocument.Load(settingsFile);
				foreach(XmlNode node in settingsDocument.LastChild.ChildNodes)
				{
					switch(node.Name)
					{
						case "SkipLocations":
						{
							string[] folders;
							int folderCount;
							
							folders = new string[node.ChildNodes.Count];
							folderCount=0;
							foreach(XmlNode node2 in node.ChildNodes)
							{
								if(node2.Name == "Location")
								{
									if(node2.Attributes["active"].Value == "true")
									{
										if(Directory.Exists(node2.InnerText))
										{
											folders[folderCount] = node2.InnerText.Substring(node2.InnerText.IndexOf("\\")+1);
											folderCount++;
										}
									}
								}
							}
							for(int i=0; i<folderCount; i++)
							{
								if((dir.ToLower().IndexOf(folders[i].ToLower() + "\\")>=0))
								{
									return;
								}
							}
						}
							break;
					}
				}
			}
			
			string[] directories = null;
			try
			{
				// Both a code-access demand failure and an OS access failure end processing of
				// this directory and its files quietly.
				FileIOPermission p = new FileIOPermission(FileIOPermissionAccess.Read, directory);
				p.Demand();

				directories = Directory.GetDirectories(directory);
			}
			catch(System.Security.SecurityException)
			{
				// Access was denied, continue on
				return;
			}
			catch(System.UnauthorizedAccessException)
			{
				// Access was denied, continue on
				return;
			}
			catch(System.IO.DirectoryNotFoundException)
			{
				// Continue on
				return;
			}

			foreach(string directoryChild in directories)
			{
				if(cancel)
				{
					break;
				}
				this.processDirectory(directoryChild, filters, report, parentNode, depth + 1, maxHighLevelDepth);
			}
			if(cancel)//if client choose to cancel ,then return .  
			{
				return;
			}


			// Each filter pattern from the definitions lists files separately. A file matching two
			// patterns is processed once per pattern, and the later pass finds its existing
			// Program node.
			foreach(string filter in filters)
			{
					string[] files = Directory.GetFiles(directory, filter);
					foreach(string childFile in files)
					{
						if(cancel)
						{
							//check if the user want to cancel ,then break from loop.
							break;
						}
						else
						{
							if(CheckFileList(childFile))
							{
								// Only NullReferenceException and FormatException are absorbed, so
								// one malformed definition or version skips just that file; other
								// exceptions end the scan.
								try
								{
									this.processFile(childFile, report, parentNode);
								}
								catch(NullReferenceException)
								{
								}
								catch(FormatException)
								{
								}
							}
						}
					}
				if(cancel)
				{
					//check if the user want to cancel ,then break from loop.
					break;
				}
			}
		}

		/// <summary>
		/// Entry point for a root: missing roots are skipped silently, and the recursion starts at
		/// depth 0.
		/// </summary>
		private void processDirectory(string directory, ArrayList filters, XmlDocument report, XmlNode parentNode, int maxHighLevelDepth)
		{
			if(!Directory.Exists(directory))
			{
				return;
			}
			this.processDirectory(directory, filters, report, parentNode, 0, maxHighLevelDepth);
		}

		/// <summary>
		/// Reads the version attribute of the first Executables element in the shared definitions
		/// object; it throws when that element or attribute is absent.
		/// </summary>
		private string GetXMLVersion()
		{
			XmlDocument xmlDoc = Versions.XmlDocumentObject;
			XmlNodeList elemList = xmlDoc.GetElementsByTagName("Executables");
			return elemList[0].Attributes["version"].InnerText;
		}

		/// <summary>
		/// Keeps only major and minor as a decimal, parsed with invariant culture. For example,
		/// "6,1,7601" becomes "6.1.7601" and then 6.1. A string without a separator throws
		/// IndexOutOfRangeException.
		/// </summary>
		public static decimal GetVersionAsDecimal(string versionString)
		{
			versionString = versionString.Replace(",",".");
			string[] subs = versionString.Split('.');
			return decimal.Parse(subs[0] + "." + subs[1], System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Removes every space and turns commas into dots. For example, "6, 0, 2900, 2180" becomes
		/// "6.0.2900.2180".
		/// </summary>
		private string VersionString(string vs, string strProductID)
		{
			string vString;
			vs = vs.Replace(" ", ""); //trim
			vString = vs.Trim().Replace(",", ".");
			int spaceIndex = vString.IndexOf(" ");
			if(spaceIndex > 0)
				vString = vString.Substring(0, spaceIndex);
			return vString;
		}

		/// <summary>
		/// Walks Version entries in document order and returns on the first one whose name is a
		/// string prefix of the cleaned local version. Separately, any entry whose name before the
		/// first dot prefixes the local version sets ProductID, even when the full match fails, so
		/// an unrecognised file can keep such an ID. For example, local "6.0.2900" matches name
		/// "6.0", while name "6.1" only sets ProductID.
		/// </summary>
		private bool FindVersionEntry(XmlNode fileNode, ProfilerFile file)
		{
			foreach(XmlNode entryNode in fileNode.ChildNodes)
			{
				if(entryNode.Name == "Version")
				{
					// Matching only lines that contain a name attribute
					// This prevents old product entries from being matched
					string SearchProductID;
					SearchProductID = entryNode.Attributes["productID"].InnerText;
					string sLocVer = file.LocalVersion.Replace(",",".").Replace(" ", "");
					string sName = entryNode.Attributes["name"].InnerText.Replace(",",".");
					string sNameIndexed = "";
					if(sName.IndexOf(".") > 0)
						sNameIndexed = sName.Substring(0,sName.IndexOf("."));
					else
						sNameIndexed = sName;

					if(sLocVer.StartsWith(sNameIndexed))
						file.ProductID = SearchProductID;

					if(VersionString(file.LocalVersion, SearchProductID).StartsWith(VersionString(entryNode.Attributes["name"].InnerText, SearchProductID)))
					{
						file.FriendlyName_MayBeNull = entryNode.InnerText;
						file.LatestVersion_MayBeNull = VersionString(entryNode.Attributes["latestVersion"].InnerText, SearchProductID);
						file.Alert_MayBeNull = entryNode.Attributes["latestProduct"].InnerText;
						file.ProductID = SearchProductID;
						file.ProductName = entryNode.Attributes["productName"].Value;
						file.Group = entryNode.Attributes["group"].InnerText;
						if(entryNode.Attributes["update"] != null)
							file.Update_MayBeNull = entryNode.Attributes["update"].InnerText;
						else
							file.Update_MayBeNull = "";
						// For a version that is not the latest product, the first Version entry
						// marked latestProduct "Yes" is copied into LatestProd, so the report can
						// point to it.
						if(file.Alert_MayBeNull == "No")
						{
							ProfilerFile tmpFile = new ProfilerFile();
							foreach(XmlNode tmpNode in fileNode.ChildNodes)
							{
								if(tmpNode.Name == "Version" && tmpNode.Attributes["latestProduct"].InnerText== "Yes")
								{
									tmpFile.ProductID = tmpNode.Attributes["productID"].InnerText;
									tmpFile.ProductName = tmpNode.Attributes["productName"].Value;
									tmpFile.Alert_MayBeNull = tmpNode.Attributes["latestProduct"].InnerText;
									tmpFile.FriendlyName_MayBeNull = tmpNode.InnerText;
									tmpFile.Update_MayBeNull = tmpNode.Attributes["update"] != null ? tmpNode.Attributes["update"].InnerText : "";
									tmpFile.LocalVersion = tmpNode.Attributes["name"].InnerText.Replace(",",".");
									break;
								}
							}
							file.LatestProd = tmpFile;
						}
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// An Exclude entry needs name, productName and pathContains attributes. It excludes the
		/// file when the version starts with a non-empty name and the product name contains
		/// productName, or when the path contains a non-empty pathContains. For example, name "5.0"
		/// with productName "Beta" excludes version "5.0.1" of a product named "... Beta".
		/// </summary>
		private bool CheckIgnore(XmlNode fileNode, ProfilerFile file)
		{
			foreach(XmlNode tmpNode in fileNode.ChildNodes)
			{
				if(tmpNode.Name == "Exclude")
				{
					string tmpName;
					string tmpProductName;
					string tmpPathContains;
					tmpName = tmpNode.Attributes["name"].InnerText;
					tmpProductName = tmpNode.Attributes["productName"].InnerText;
					tmpPathContains = tmpNode.Attributes["pathContains"].InnerText;
					if(tmpName !="" && VersionString(file.LocalVersion, "").StartsWith(tmpName) && file.LocalName.IndexOf(tmpProductName) != -1)
						return true;
					else if(file.PathName.IndexOf(tmpPathContains) != -1 && tmpPathContains != "")
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns whether a usable, non-excluded File entry exists and reports through
		/// versionFound whether one of its versions matched. Files with neither a product name nor
		/// a version skip every entry and so are left out of the report. Several File entries with
		/// the same name are tried in turn until one matches.
		/// </summary>
		private bool SearchFileEntry(XmlNodeList objXmlNodeList, ProfilerFile file, out bool versionFound)
		{
			bool foundFileEntry = false;
			versionFound = false;

			foreach(XmlNode fileNode in objXmlNodeList)
			{
				if(fileNode.Name == "File" && fileNode.Attributes["name"].InnerText.ToUpper() == file.FileName)
				{
					if(file.LocalName.Length == 0 && file.LocalVersion.Length == 0)
					{
						continue;
					}
					// check if the file being searched for has to be ignored
					if (this.CheckIgnore(fileNode, file))
					{
						return false;
					}
					else // otherwise check continue to search for the exe
					{
						foundFileEntry = true;
						if(FindVersionEntry(fileNode, file) == true)
						{
							versionFound = true;
							return foundFileEntry;
						}
					}
				}
			}
			return foundFileEntry;
		}

		#region Unrecognized files send
		/// <summary>
		/// Only runs when an internet connection is detected, and returns false otherwise or when
		/// preparing the message throws. A missing UnrecAddy or DevAddy setting throws here and
		/// yields false.
		/// </summary>
		private bool SendEmailReport(ProfilerFile file)
		{
			if(CYVETO.Framework.Utilities.ProductUpdate.IsConnectedToInternet())
			{
				string newXmlVersion = string.Empty;
				try
				{
					newXmlVersion = this.GetXMLVersion();
				}
				catch
				{
					newXmlVersion = this.GetXMLVersion();
					newXmlVersion += ". Downloaded update was malformed, reverted to previous version.";
				}
				try
				{
					this.mailSubject = string.Format("Unrecognized file version - File: {0}  Version: {1}", file.OriginalFilename, file.LocalVersion);
					string diagVersion = string.Format("{0}.{1}", Assembly.GetExecutingAssembly().GetName().Version.Major.ToString(), Assembly.GetExecutingAssembly().GetName().Version.Minor.ToString());
					this.mailBody = string.Format("Filename:\t{0}\r\nComments:\t{1}\r\nFile Version:\t{2}\r\nProduct Version:\t{3}\r\nProduct Name:\t{4}\r\nOriginal Filename:\t{5}\r\nInternal Name:\t{6}\r\nXML File Version: \t{7}\r\n\r\nUnrecognized version report: http://www.vendor.example/Diagnostics/unrecognized.aspx?date={9} \r\n\r\nCreated with CYVETO Diagnostics\r\n\r\n\r\nwww.vendor.example\r\n", file.PathName, file.Comments, file.LocalVersion, file.ProductVersion, file.LocalName, file.OriginalFilename, file.InternalName, newXmlVersion, diagVersion, DateTime.Now.ToString("yyyy-MM-dd"));

					urecLogComments = file.Comments;
					urecLogFileDefinitionName = file.FileName;
					urecLogFilePath = file.PathName;
					urecLogFileVersion = file.LocalVersion;
					urecLogInternalName = file.InternalName;
					urecLogProductName = file.LocalName;
					urecLogProductVersion = file.ProductVersion;
					urecLogSendComputerName = Environment.MachineName + "/" + Environment.UserDomainName;
					urecLogSendDate = DateTime.Now;
					urecLogSendUserName = Startup.CYVETOContactName;
					urecLogVersionXmlAdd = newXmlVersion;

					if(Startup.CYVETOContactID != -1 && Startup.CYVETOContactID != 0)
					{
						this.mailFrom = Common.Configuration.LoginEmail;
					}
					if(this.mailFrom == string.Empty)
					{
						this.mailFrom = "diagnostics@vendor.example";
					}
					AppSettingsReader reg = new AppSettingsReader();
					mailTo = (string)reg.GetValue("UnrecAddy",typeof(System.String));
					mailCC = (string)reg.GetValue("DevAddy",typeof(System.String));

					// EndInvoke only waits for SendNow, which starts a new thread and returns. A
					// true result therefore means the send was started, not that the mail or log
					// succeeded.
					StartSend send = new StartSend(this.SendNow);
					IAsyncResult result = send.BeginInvoke(null, null);

					send.EndInvoke(result);

					return true;
				}
				catch(Exception ex)
				{
					Console.WriteLine(ex.Message);
					return false;
				}
			}	
			return false;
		}

		#region Async Unrecognized files send
		public static string mailStatus = "";

		public delegate void StartSend();

		/// <summary>
		/// Sends the mail first and then writes the web-service log. A mail the host does not take
		/// is left unsent and the log is still written, and an unreachable or failing service leaves the
		/// file unlogged: an exception leaving this thread would end the program.
		/// </summary>
		private void SendUnrecognized()
		{
			try
			{
				PublicFunction pf = new PublicFunction();
				try
				{
					pf.SendMailWithCC(this.mailSubject, this.mailBody, this.mailFrom, this.mailTo, this.mailCC, this.mailBCC, false, null, "mail.vendor.example");
				}
				catch(System.Net.Mail.SmtpException ex)
				{
					Console.WriteLine(ex.Message);
				}

				// Log unrecognized file
				DiagnosticsWebService ws = new DiagnosticsWebService();
				ws.AddUnrecognizedVersionLog(urecLogFilePath, urecLogComments, urecLogFileVersion, urecLogProductVersion, urecLogProductName, urecLogFileDefinitionName, urecLogInternalName, urecLogVersionXmlAdd, urecLogSendUserName, urecLogSendComputerName, urecLogSendDate );

			}
			catch(System.Net.WebException ex)
			{
				Console.WriteLine(ex.Message);
			}
			catch(System.Web.Services.Protocols.SoapException se)
			{
				Console.WriteLine(se.Message);
			}
		}
		private void SendNow()
		{
			// The thread sends from a copy, so the next file's values can't replace this file's.
			new Thread(new ThreadStart(((Profiler)this.MemberwiseClone()).SendUnrecognized)).Start();
		}
		#endregion

		/// <summary>
		/// Case-insensitive lookup of the group of the first Version under the matching File entry.
		/// It returns an empty string when there is no such entry or Version.
		/// </summary>
		private string GetGroupIDByFileName(string fileName)
		{
			XmlNodeList fileList = this.versions.GetElementsByTagName("File");
			foreach(XmlNode fileNode in fileList)
			{
				if(String.Compare(fileNode.Attributes["name"].Value, fileName, true) == 0)
				{
					foreach(XmlNode versionNode in fileNode.ChildNodes)
					{
						if(versionNode.Name == "Version")
						{
							return versionNode.Attributes["group"].Value;
						}
					}

				}
			}

			return String.Empty;
		}
		#endregion
		#endregion

		/// <summary>
		/// Reads the file's version data, normalises it, and matches it against the definitions. It
		/// then either adds a Program node and updates the group tally, or replaces an existing
		/// node for the same productID when this file's version is not lower.
		/// </summary>
		public void processFile(string filepath, XmlDocument report, XmlNode parentNode)
		{
			if(cancel)
			{
				return;
			}
			// Pull the localVersion from the exe
			ProfilerFile file = new ProfilerFile(filepath);
			
			if(file.FileName == "BRAROVAN.EXE")
				return;


			// Defined Version Strings
			if(file.FileName == "EDITPLUS.EXE")
			{
				file.LocalVersion = VersionString(file.LocalVersion.Replace(" ", ""), "");
			}
			else if(file.FileName == "DEVENV.EXE")
			{
				file.LocalVersion = VersionString(file.LocalVersion, "51");
			}
			else if(file.FileName == "CRMOBJECTMODEL.DLL")
			{
				file.LocalVersion = VersionString(file.LocalVersion, "128");
			}
			else if(file.FileName == "IEPRO.DLL")
			{
				file.LocalVersion = VersionString(file.LocalVersion.Replace(" ", "").Replace(",","."), "");
			}
			else
			{
				file.LocalVersion = VersionString(file.LocalVersion, "");
			}

			// Search through the XML and match up the version
			bool versionFound = false;
			// File entries are expected directly under the last child of the definitions document,
			// which is its root element.
			bool fileFound = this.SearchFileEntry(this.versions.LastChild.ChildNodes, file, out versionFound);
			if(!fileFound)
			{
				return;
			}
			// An unrecognised version is still reported, flagged with alert "Yes" and latest
			// version "Unrecognized", and a report is sent for each such file found.
			if(fileFound && !versionFound)
			{
				file.LatestVersion_MayBeNull = "Unrecognized";
				file.Alert_MayBeNull = "Yes";
				file.FriendlyName_MayBeNull = file.LocalName;
				file.Update_MayBeNull = "";
				file.unrecognized_MayBeNull = "true";
				SendEmailReport(file);
			}
			string groupID;
			// Unrecognised files have no group from a Version match, so the group of the file
			// name's first Version entry is used.
			if(file.Group == string.Empty)
			{
				groupID = GetGroupIDByFileName(file.FileName);
				file.Group = groupID;
			}
			else
			{
				groupID = file.Group;
			}
			// Retrieve the node for this productID
			// Store the data rows in memory.
			XmlNode productNode = parentNode.SelectSingleNode("//Program[@productID='" + file.ProductID + "']");

			if(productNode == null)
			{
				// The tally only changes when no Program exists yet for this productID, so Counter
				// counts distinct productIDs per group. For example, product IDs 10 and 11 in one
				// group give Counter 2, while a second file with ID 10 leaves it at 1.
				if(this.products!=null)
				{
					// More than one file of same product
					if(this.products.Rows.Contains(groupID))
					{
						// Product ID already exist, increaz counter
						DataRow[] foundrow = this.products.Select("Group = '" + groupID + "'");
						int val = (int)foundrow[0]["Counter"];
						val++;
						foundrow[0]["Counter"] = val;
					
						// The group flag only ever moves from "No" to "Yes"; once any later
						// product in the group has alert "Yes", it stays set.
						if(!foundrow[0]["LastProdDetected"].Equals("Yes") && file.Alert_MayBeNull.Equals("Yes"))
							foundrow[0]["LastProdDetected"] = "Yes";
					}
					else
					{
						// Wasn't Find Add
						DataRow tablerow;
						tablerow = this.products.NewRow();
						// Initialize the columns of newly added row.
						tablerow["FileName"]=file.FileName;
						tablerow["Counter"]=1;
						tablerow["LastProdDetected"] = file.Alert_MayBeNull;
						tablerow["Group"] = groupID;
						// Add row to table
						this.products.Rows.Add(tablerow);
					}
				}
				else
				{

					// Create DataTable if don`t exists
					this.products = new DataTable();
					// Add columns to DataTable
					// Add FileName
					DataColumn fileNameColumn = new DataColumn("FileName");
					fileNameColumn.DataType=System.Type.GetType("System.String");
					// Add counter
					DataColumn counter = new DataColumn("Counter");
					counter.DataType = System.Type.GetType("System.Int32");
					// Add LastProdDetected
					DataColumn lastProdDetected = new DataColumn("LastProdDetected");
					lastProdDetected.DataType = System.Type.GetType("System.String");
					// Add Group
					DataColumn groupCol = new DataColumn("Group");
					groupCol.DataType = System.Type.GetType("System.String");

					products.Columns.Add(fileNameColumn);
					products.Columns.Add(counter);
					products.Columns.Add(lastProdDetected);
					products.Columns.Add(groupCol);
					DataColumn[] columnsPrimaryKey = new DataColumn[1];
					columnsPrimaryKey[0] = products.Columns["Group"];
					products.PrimaryKey = columnsPrimaryKey;

					// Insert new row
					DataRow tablerow;
					tablerow = this.products.NewRow();
					// Initialize the columns of newly added row.
					tablerow["FileName"]=file.FileName;
					tablerow["Counter"]=1;
					tablerow["LastProdDetected"] = file.Alert_MayBeNull;
					tablerow["Group"] = groupID;
					// Add row to table
					this.products.Rows.Add(tablerow);
				}
				parentNode.AppendChild(file.toXmlNode(report));
				this.filesRecognized++;
			}
			else
			{
				// Display the greater of the two files in the report
				// Parse the version string and then convert it to a version object
				try
				{
					// Compares up to four leading numeric parts. For example, an existing
					// "6.0.2900" is replaced by "6.0.3790.1", and an equal version also replaces
					// it. A single-part version makes the Version constructor throw, and the
					// existing node is kept.
					Regex versionRegex = new Regex("^\\d+(\\.\\d+){0,3}");
					Version domVersion = new Version(versionRegex.Match(productNode.Attributes["localVersion"].Value).ToString());
					Version fileVersion = new Version(versionRegex.Match(file.LocalVersion).ToString());
					if(fileVersion >= domVersion)
					{
						parentNode.ReplaceChild(file.toXmlNode(report), productNode);
					}
				}
				catch(FormatException){}
				catch(OverflowException){}
				catch(ArgumentException){}
			}
		}

		#region UIStatusUpdate Event, invokeation and methods
		/// <summary>
		/// Add and remove are synchronised on the instance, so handlers can be attached from
		/// another thread while a scan runs.
		/// </summary>
		public event UIStatusUpdateDelegate UIStatusUpdate
		{
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add
			{
				this.uiStatusUpdate += value;
			}
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove
			{
				this.uiStatusUpdate -= value;
			}
		}

		/// <summary>
		/// FractionComplete runs from 0 to 1. For example, 5 of 20
		/// directories gives 0.25, and it stays 0 until countDirectory has found something.
		/// </summary>
		private void updateUI()
		{
			if(this.uiStatusUpdate != null)
			{
				ProfilerState state;
				state.FractionComplete = ((this.highLevelDirectoryCount != 0) ? ((decimal)this.highLevelDirectoriesProcessed / (decimal)this.highLevelDirectoryCount) : 0);
				state.CurrentDirectory = this.currentDirectory;
				state.FilesRecognized = this.filesRecognized;
				state.TimeRunning = DateTime.Now.Subtract(this.timeStarted);

				this.uiStatusUpdate(state);
			}
		}

		/// <summary>
		/// Sends explicit values for the preparation stages, before any directory counts or file
		/// totals mean anything.
		/// </summary>
		private void updateUI(decimal fractionComplete, string currentDirectory, int filesRecognized)
		{
			if(this.uiStatusUpdate != null)
			{
				ProfilerState state;
				state.FractionComplete = fractionComplete;
				state.CurrentDirectory = currentDirectory;
				state.FilesRecognized = filesRecognized;
				state.TimeRunning = DateTime.Now.Subtract(this.timeStarted);

				this.uiStatusUpdate(state);
			}
		}
		#endregion

	}
}
