/*
 * Holds plain settable values for one file due for upgrade: old and new product IDs, product name,
 * version and update URL.
 */
namespace CYVETO.Diagnostics
{
    class ProfilerFileToBeUpgraded
    {
	private string m_oldProdID = null; 
	private string m_prodID = null; 
	private string m_prodName = null; 
	private string m_prodVersion = null; 
	private string m_updateURL = null;

	public string OldProductID
	{
		get
		{
			// The ID, name and version getters turn an unset or null value into an empty string,
			// while UpdateURL returns null as stored.
			if ( m_oldProdID == null ) return string.Empty;
			return m_oldProdID;
		}
		set
		{
			m_oldProdID = value;
		}
	}

	public string ProductID
	{
		get
		{
			if ( m_prodID == null )
				return string.Empty;
			return m_prodID;
		}
		set
		{
			m_prodID = value;
		}
	}
	public string ProductName
	{
		get
		{
			if ( m_prodName == null )
				return string.Empty;
			return m_prodName;
		}
		set
		{
			m_prodName = value;
		}
	}

	public string ProductVersion
	{
		get
		{
			if ( m_prodVersion == null )
				return string.Empty;
			return m_prodVersion;
		}
		set
		{
			m_prodVersion = value;
		}
	}

	public string UpdateURL
	{
		get
		{
			return m_updateURL;
		}
		set
		{
			m_updateURL = value;
		}
	}
    }
}
