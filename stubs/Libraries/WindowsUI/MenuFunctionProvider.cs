/*
 * Stand-in for the CYVETO Windows UI framework's menu function provider, written from its callers.
 * It records which standard function a menu item carries; MenuFunctions.None marks an item that
 * the form wires itself.
 */
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace CYVETO.Framework.WindowsUI
{
	public enum MenuFunctions
	{
		None
	}

	public class MenuFunctionProvider : Component
	{
		private readonly Hashtable functions = new Hashtable();

		public void SetMenuFunction(MenuItem item, MenuFunctions function)
		{
			functions[item] = function;
		}
	}
}
