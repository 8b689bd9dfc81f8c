/*
 * Looks up a product ID for a product name in two XML catalogue files kept in the same directory.
 * Both paths derive from Versions.FileName. GetProductID tries the main version file first, where
 * names must match exactly, and then the second catalogue, where names match by substring.
 */
using System;
using System.Web.Services.Protocols;
using System.Xml;
using CYVETO.Diagnostics.Data;

namespace CYVETO.Diagnostics.Data {
	public sealed class DataOperation {

	private XmlDocument versions = null;
	private XmlDocument cyvetoVersions = null;
	
	public DataOperation() {
	}
		public string VersionFilePath
		{
			get
			{
				return Versions.FileName;
			}
		}

		public string CYVETOVersionFilePath
		{
			get
			{
				return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Versions.FileName), "CYVETOProductVersions.xml");
			}
		}

		public string GetProductID(string prodName)
		{
			if (System.IO.File.Exists(VersionFilePath))
			{
				versions = new XmlDocument();
				versions.Load(VersionFilePath);
				foreach (XmlNode fileGroup in versions.LastChild.ChildNodes)
				{
					for (int i = 0; i < fileGroup.ChildNodes.Count; i++)
					{
						if (prodName == fileGroup.ChildNodes[i].InnerText)
						{
							return fileGroup.ChildNodes[i].Attributes["productID"].InnerText;
						}
					}
				}
			}
			if (System.IO.File.Exists(CYVETOVersionFilePath))
			{
				cyvetoVersions = new XmlDocument();
				cyvetoVersions.Load(CYVETOVersionFilePath);
				foreach (XmlNode fileGroup in cyvetoVersions.LastChild.ChildNodes)
				{
					// Matching is by containment: a name such as "Foo Viewer 6.0" matches a group
					// whose first child reads "Foo Viewer", and the ID is then read from that
					// group's second child.
					if (prodName.Contains(fileGroup.ChildNodes[0].InnerText))
					{
						return fileGroup.ChildNodes[1].InnerText;
					}
				}
			}
			// An empty string is returned when neither file exists or nothing matched.
			return (string.Empty);
		}
	}
}
