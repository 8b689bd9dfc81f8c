/*
 * Describes one scanned program file and turns it into a Program element of an XML report. Setting
 * PathName derives an upper-cased file name. Version, product name and other details are read
 * lazily from the file's version resource, which is fetched once per object and then cached.
 * Product, group, latest-version and alert values are set from outside, and fields with the
 * MayBeNull suffix reach the report only when they are set. LatestProd links a second instance
 * whose ID, name, version and update fill the latest-product attributes.
 */
using System;
using System.IO;
using System.Xml;
using CYVETO.Diagnostics;

namespace CYVETO.Diagnostics {
	class ProfilerFile {

	/// <summary>
	/// These static counters are shared by all instances and never reset in this class; they tally
	/// how many objects were built and how many version resources were read.
	/// </summary>
	public static int FileVersionInfoObjectCreatedCount = 0;
	public static int ProfilerFileCreatedCount = 0;

	private string m_fileName = null; 
	private string m_group = null; 
	private string m_pathName = null; 
	private string m_friendlyName = null; 
	private string m_latestVersion = null; 
	private string m_alert = null; 
	private string m_update = null; 
	private string m_unrecognized = null;
	private System.Diagnostics.FileVersionInfo m_fileVersionInfo = null;
	private string m_localVersionForReport = null; 
	private string m_localVersionWebService = null; 
	private string m_prodID = null; 
	private string m_prodName = null; 
	private ProfilerFile m_latestProd = null;
	
	public ProfilerFile() {
		ProfilerFileCreatedCount ++;
	}
	/// <summary>
	/// Chains to the parameterless constructor so the created counter is bumped exactly once for
	/// this overload too.
	/// </summary>
	public ProfilerFile( string pathName ) : this()
	{
		PathName = pathName;
	}
	
	public string FileName {
		get {
			if ( m_fileName == null )
				return string.Empty;

			return m_fileName;
		}
	}
	
	public string Group {
		get {
			if ( this.m_group == null )
				return string.Empty;
			return this.m_group;
		}
		set { this.m_group = value; }
	}

	public string PathName {
		get {
			if ( m_pathName == null )
				return string.Empty;

			return m_pathName;
		}
		set { 
			m_pathName = value;

			/// Determine name of file from the path
			m_fileName = value.ToUpper();
			// Keeps only the text after the last directory separator, so "C:\Dir\App.exe" gives
			// FileName "APP.EXE"; a path with no separator stays whole and is only upper-cased.
			while ( m_fileName.IndexOf(Path.DirectorySeparatorChar) != -1 )
				m_fileName = m_fileName.Substring( m_fileName.IndexOf(Path.DirectorySeparatorChar)+1 );
		}
	}
	
	/// <summary>
	/// The MayBeNull properties keep null as it is rather than mapping it to empty, because
	/// toXmlNode uses null to leave their attributes out.
	/// </summary>
	public string FriendlyName_MayBeNull {
		get { return this.m_friendlyName; }
		set { this.m_friendlyName = value; }
	}
	
	public string LatestVersion_MayBeNull {
		get { return this.m_latestVersion; }
		set { this.m_latestVersion = value; }
	}

	public string Alert_MayBeNull {
		get { return this.m_alert; }
		set { this.m_alert = value; }
	}

	public string Update_MayBeNull {
		get { return this.m_update; }
		set { this.m_update = value; }
	}
	
	public string unrecognized_MayBeNull {
		get { return this.m_unrecognized; }
		set { this.m_unrecognized = value; }
	}

	//Helpers
	
	private System.Diagnostics.FileVersionInfo FileVersionInfoObject
	{
		get
		{
			if ( m_fileVersionInfo == null )
			{
				// With no path set, null is returned and nothing is cached, so assigning PathName
				// later still allows a lookup.
				if ( m_pathName == null )
					return null;

				///Create FileVersionInfo object one time
				m_fileVersionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo ( m_pathName );
				FileVersionInfoObjectCreatedCount ++;
			}
			
			///return the FileVersionInfo object
			return m_fileVersionInfo;
		}
	}
	
	public string LocalVersion {
		get {
		
		
			// A value given through the setter takes precedence over anything read from the file;
			// otherwise the file version is used, and then the write time.
			if ( m_localVersionForReport != null )
				return m_localVersionForReport;
		
			if ( FileVersionInfoObject == null )
				return string.Empty;

			///Return the version number of this file, most files have a version number - its useful that we know this for later.
			string FileVersion = string.Empty;
				
			if (FileVersionInfoObject.FileVersion != null)
			{
				FileVersion = FileVersionInfoObject.FileVersion;
			}

			// An empty FileVersion string is treated like a missing one and falls through to the
			// file time.
			if ( FileVersion.Length > 0 )
			{
				return FileVersion;
			}

			
			///If there is no version number, return the file time.
			try
			{
				FileInfo fileInfo = new FileInfo(this.PathName);
                DateTime dateTime = fileInfo.LastWriteTimeUtc;
                // The "s" pattern yields yyyy-MM-ddTHH:mm:ss of the UTC write time, with no zone
                // suffix.
                return dateTime.ToString("s");
			}
			///Exceptions that may occur from above try block - do not know why we have to catch them, but its ok.
			catch (System.IO.PathTooLongException)
			{
				return string.Empty;
			}
			catch ( System.ArgumentOutOfRangeException )
			{
				return string.Empty;
			}

		}
		set { this.m_localVersionForReport = value; }
	}
	
	/// <summary>
	/// Holds a version supplied from outside the file; when it is non-null, toXmlNode prefers it
	/// over LocalVersion for the localVersion attribute.
	/// </summary>
	public string LocalVersionWebService_MayBeNull {
		get { return this.m_localVersionWebService; }
		set { this.m_localVersionWebService = value; }
	}
	
	public string LocalName {
		get {
			if ( FileVersionInfoObject == null )
				return string.Empty;

			// A version resource without a product name gives an empty string rather than null.
			if (FileVersionInfoObject.ProductName != null)
			{
				return FileVersionInfoObject.ProductName;
			}
			
			return string.Empty;
		}
	}

	public string Comments {
		get {
			if ( FileVersionInfoObject == null )
				return string.Empty;

			// Unlike LocalName, these getters pass through whatever the version resource holds,
			// checking only the no-path case.
			return FileVersionInfoObject.Comments;
		}
	}

	public string ProductVersion {
		get {
			if ( FileVersionInfoObject == null )
				return string.Empty;

			return FileVersionInfoObject.ProductVersion;
		}
	}

	public string OriginalFilename {
		get {
			if ( FileVersionInfoObject == null )
				return string.Empty;

			return FileVersionInfoObject.OriginalFilename;
		}
	}
	
	public string InternalName {
		get {
			if ( FileVersionInfoObject == null )
				return string.Empty;

			return FileVersionInfoObject.InternalName;
		}
	}

	public string ProductID {
		get {
			if ( m_prodID == null )
				return string.Empty;
			return m_prodID;
		}
		set {
			m_prodID = value;
		}
	}
	
	public string ProductName {
		get {
			if ( m_prodName == null )
				return string.Empty;
			return m_prodName;
		}
		set {
			m_prodName = value;
		}
	}
	
	
	public ProfilerFile LatestProd
	{
		get 
		{
			return m_latestProd;
		}
		set{
			m_latestProd = value;
		}
	}
	

	public System.Xml.XmlNode toXmlNode( System.Xml.XmlDocument report )
	{
		/*
		<Program 
			file="ACROTRAY.EXE" 
			path="C:\Program Files\Adobe\Photoshop Album\Adobe Reader 6.0\AcroTray.exe" 
			localVersion="05.00.0000
			localName="AcroTray ActiveX
			productID="IMLMILALJMLDMLNLLMLALALI" 
			productName="Adobe Photoshop Album" 
			group="SUPPORTED" 

			latestVersion="05.07.0021" 
			friendlyName="Thisismyfriendlyname"
			alert="alertmsg" 
			update="..."
			unrecognized="true"

			latestProductID="KSG324798279873" 
			latestProductName="Adobe Reader" 
			latestProductVersion="5.0" 
			latestProductUpdate="..." 
		/>
		*/
		
		XmlNode FileNode = report.CreateElement("Program");
		
		// The element is created in the report's document but not attached, so the caller must
		// append it; attributes appear in the order they are appended.
		XmlAttribute attr1 = report.CreateAttribute("file");
		attr1.Value = this.FileName;
		FileNode.Attributes.Append ( attr1 );
		
		XmlAttribute attr2 = report.CreateAttribute("path");
		attr2.Value = this.PathName;
		FileNode.Attributes.Append ( attr2 );
		
		XmlAttribute attr3 = report.CreateAttribute("localVersion");
		// The web-service version wins when set; otherwise LocalVersion applies its override,
		// file-version and file-time fallbacks.
		attr3.Value = (this.LocalVersionWebService_MayBeNull != null ? this.LocalVersionWebService_MayBeNull : this.LocalVersion);
		FileNode.Attributes.Append ( attr3 );
		
		XmlAttribute attr4 = report.CreateAttribute("localName");
		attr4.Value = this.LocalName;
		FileNode.Attributes.Append ( attr4 );
		
		XmlAttribute attr5 = report.CreateAttribute("productID");
		attr5.Value = this.ProductID;
		FileNode.Attributes.Append ( attr5 );
		
		XmlAttribute attr6 = report.CreateAttribute("productName");
		attr6.Value = this.ProductName;
		FileNode.Attributes.Append ( attr6 );
		
		XmlAttribute attr7 = report.CreateAttribute("group");
		attr7.Value = this.Group;
		FileNode.Attributes.Append ( attr7 );
		
		// From here on, attributes are optional and written only for non-null values; an empty
		// string still produces an empty attribute.
		if ( this.FriendlyName_MayBeNull != null )
		{
			XmlAttribute attr10 = report.CreateAttribute("friendlyName");
			attr10.Value = this.FriendlyName_MayBeNull;
			FileNode.Attributes.Append ( attr10 );
		}
		
		if ( this.LatestVersion_MayBeNull != null )
		{
			XmlAttribute attr = report.CreateAttribute("latestVersion");
			attr.Value = this.LatestVersion_MayBeNull;
			FileNode.Attributes.Append ( attr );
		}
		
		if ( this.Alert_MayBeNull != null )
		{
			XmlAttribute attr = report.CreateAttribute("alert");
			attr.Value = this.Alert_MayBeNull;
			FileNode.Attributes.Append ( attr ); 
		}
		
		if ( this.Update_MayBeNull != null )
		{
			XmlAttribute attr = report.CreateAttribute("update");
			attr.Value = this.Update_MayBeNull;
			FileNode.Attributes.Append ( attr );
		}
		
		if ( this.unrecognized_MayBeNull != null)
		{
			XmlAttribute attr8 = report.CreateAttribute("unrecognized");
			attr8.Value = this.unrecognized_MayBeNull; 
			FileNode.Attributes.Append ( attr8 );
		}

		// The latest-product attributes come from the linked instance; if it has no path and no
		// set version, latestProductVersion is an empty string.
		if ( LatestProd != null )
		{
			XmlAttribute attr_LatestProdID = report.CreateAttribute("latestProductID");
			attr_LatestProdID.Value = LatestProd.ProductID;
			FileNode.Attributes.Append ( attr_LatestProdID );
			
			XmlAttribute attr_LatestProdName = report.CreateAttribute("latestProductName");
			attr_LatestProdName.Value = LatestProd.ProductName;
			FileNode.Attributes.Append ( attr_LatestProdName );
			
			XmlAttribute attr_LatestVersion = report.CreateAttribute("latestProductVersion");
			attr_LatestVersion.Value = LatestProd.LocalVersion;
			FileNode.Attributes.Append ( attr_LatestVersion );
			
			XmlAttribute attr_LatestUpdate = report.CreateAttribute("latestProductUpdate");
			attr_LatestUpdate.Value = LatestProd.Update_MayBeNull;
			FileNode.Attributes.Append ( attr_LatestUpdate );
		}
		return FileNode;
	}
	}
}
