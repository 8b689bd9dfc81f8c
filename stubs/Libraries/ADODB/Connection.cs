/*
 * Stand-in for the ADODB (MDAC) COM library's Connection class, written from its callers. The
 * program only asks a new Connection for its Version, to report the data-access components the
 * machine has. There is no MDAC here, so this plain stand-in reports the data-access library this
 * process really runs with: the major and minor version of the System.Data assembly.
 */
using System.Data;

namespace ADODB
{
	public class Connection
	{
		public string Version
		{
			get { return typeof(DataSet).Assembly.GetName().Version.ToString(2); }
		}
	}
}
