/*
 * Stand-in for the CYVETO Windows UI framework's base form, written from its callers: the common
 * look of the product's windows (font and start position). Under Mono a closed form also lets go
 * of the message boxes shown over it (see OnFormClosed).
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

		/// <summary>
		/// Mono keeps every message box shown over a dialog among its owned forms, and finalizing
		/// the dialog later would lay out its controls on the finalizer thread, which fails once
		/// the fonts are gone at exit. The boxes are let go when the form closes.
		/// </summary>
		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			foreach (Form owned in this.OwnedForms)
				this.RemoveOwnedForm(owned);
			base.OnFormClosed(e);
		}
	}
}
