/*
 * Stand-in for the CYVETO Windows UI framework's message box helper, written from its callers.
 * ShowQuestion asks the user a question in a message box titled with the product name.
 */
using System.Windows.Forms;

namespace CYVETO.Framework.WindowsUI
{
	public static class MessageBoxHelper
	{
		/// <summary>
		/// Shows text with the question icon and the given buttons, titled Application.ProductName,
		/// and returns the button the user chose. owner may be null.
		/// </summary>
		public static DialogResult ShowQuestion(IWin32Window owner, string text, MessageBoxButtons buttons)
		{
			return MessageBox.Show(owner, text, Application.ProductName, buttons, MessageBoxIcon.Question);
		}
	}
}
