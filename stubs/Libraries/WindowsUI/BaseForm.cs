/*
 * Stand-in for the CYVETO Windows UI framework's base form, written from its callers: the common
 * look of the product's windows (font and start position).
 */
using System.Drawing;
using System.Windows.Forms;

namespace CYVETO.Framework.WindowsUI
{
	public class BaseForm : Form
	{
		public BaseForm()
		{
			this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.StartPosition = FormStartPosition.CenterParent;
		}
	}
}
