/*
 * Locates the local version reference files under the user's application data folder and reads
 * them on demand. Filters turns the File entries of a versions document into wildcard patterns for
 * the scan. GetProductID maps a version string to a product ID, searching the main versions file
 * first and the internal product list second.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using System.Collections;

namespace CYVETO.Diagnostics
{
	public sealed class Versions
	{
		private static string _ApplicationDirectory = null;

		private Versions()
		{
		}

		private static string ApplicationDirectory
		{
			get
			{
				if (_ApplicationDirectory == null)
				{
					_ApplicationDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)
					                        + @"\CYVETO\CYVETO Diagnostics";
				}
				return _ApplicationDirectory;
			}
		}

		public static string FileName
		{
			get
			{
				return Path.Combine(ApplicationDirectory, "Versions.xml");
			}
		}

		/// <summary>
		/// Contains executables from CYVETOProducts
		/// </summary>
		public static string InternalFileName
		{
			get
			{
				return Path.Combine(ApplicationDirectory, "CYVETOProductVersions.xml");
			}
		}

		public static XmlDocument CreateXml(string path)
		{
			XmlDocument xdo = new XmlDocument();
			xdo.Load(path);
			return xdo;
		}

		/// <summary>
		/// Each read loads the file again from disk, so callers get a fresh document, and a missing
		/// file throws at this point.
		/// </summary>
		public static XmlDocument XmlDocumentObject
		{
			get { return CreateXml(FileName); }
		}

		public static XmlDocument InternalXmlDocumentObject
		{
			get { return CreateXml(InternalFileName); }
		}

		public static ArrayList Filters(XmlDocument doc)
		{
			ArrayList arr = new ArrayList();
			foreach (XmlNode child in doc.LastChild.ChildNodes)
			{
				if (child.Name != "File") continue;
				string file = child.Attributes["name"].InnerText;
				
				// The greedy .* leaves only the text after the last dot in the group, so
				// App.Setup.EXE becomes *.exe. Names without a dot yield no pattern.
				Regex rx = new Regex(@"^.*\.(.+)$");
				Match match = rx.Match(file);
				if (match.Success)
				{
					string filter = "*." + match.Groups[1].Value.ToLower();
					if (!arr.Contains(filter))
					{
						arr.Add(filter);
					}
				}
			}
			arr.Add("*.mde");
			return arr;
		}

		private static string XPathLiteral(string value)
		{
			value = value ?? string.Empty;
			// Picks a quote character the value does not contain. A value holding both kinds, such
			// as a'b"c, becomes concat('a',"'",'b"c').
			if (value.IndexOf('\'') < 0) return "'" + value + "'";
			if (value.IndexOf('"') < 0) return "\"" + value + "\"";
			return "concat('" + value.Replace("'", "',\"'\",'") + "')";
		}

		public static string GetProductID(string prodName)
		{
			XmlDocument xdo = Versions.XmlDocumentObject;
			XmlNamespaceManager xns = new XmlNamespaceManager(xdo.NameTable);
			xns.AddNamespace("cyveto","http://www.cyveto.com.au/cyveto/diagnostics/namespaces/Versions.xsd");
			string xpath = string.Format("cyveto:Executables/cyveto:File/cyveto:Version[.={0}]/@productID"
				,XPathLiteral(prodName));
			XmlNode node = xdo.SelectSingleNode(xpath,xns);
			if (node != null)
			{
				return node.Value;
			}
			else
			{
				XmlDocument xdoInternal = Versions.InternalXmlDocumentObject;
                foreach (XmlNode child in xdoInternal.LastChild.ChildNodes)
                {
                    // The fallback is a substring match in document order, so the first entry
                    // whose first child text occurs anywhere in prodName wins.
                    if (prodName.Contains(child.ChildNodes[0].InnerText))
					{
						//the productID is in the 5th element value of the node
						return child.ChildNodes[4].InnerText;
					}
                }
			}
			return string.Empty;
		}
	}
}
