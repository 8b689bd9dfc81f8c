/*
 * Stand-in for Edward Forgacs' edit balloon tooltip component, written from its callers. The
 * component shows a hint in a balloon pointing at a text box, as Windows shows for edit
 * controls. It uses a Windows Forms ToolTip in balloon style, so it is always supported. The
 * balloon goes away after a while, or as soon as the text box's text changes or it loses focus.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace EdwardForgacs.Components.WindowsUI
{
	public class EditBalloonToolTip : Component
	{
		private const int SHOW_MILLISECONDS = 10000;

		private readonly ToolTip balloon;
		private TextBox shownOn;

		public EditBalloonToolTip()
		{
			balloon = new ToolTip();
			balloon.IsBalloon = true;
			balloon.ShowAlways = true;
		}

		/// <summary>
		/// Whether balloon hints can be shown; the ToolTip balloon works everywhere.
		/// </summary>
		public bool IsSupported
		{
			get { return true; }
		}

		/// <summary>
		/// Shows text in a balloon pointing at the lower middle of textBox, replacing any balloon
		/// this component shows.
		/// </summary>
		public void SetToolTip(TextBox textBox, string text)
		{
			if (textBox == null)
				throw new ArgumentNullException("textBox");
			HideBalloon();
			shownOn = textBox;
			textBox.TextChanged += new EventHandler(textBox_Dismiss);
			textBox.Leave += new EventHandler(textBox_Dismiss);
			balloon.Show(text == null ? string.Empty : text, textBox, textBox.Width / 2, textBox.Height, SHOW_MILLISECONDS);
		}

		private void textBox_Dismiss(object sender, EventArgs e)
		{
			HideBalloon();
		}

		private void HideBalloon()
		{
			if (shownOn == null)
				return;
			TextBox textBox = shownOn;
			shownOn = null;
			textBox.TextChanged -= new EventHandler(textBox_Dismiss);
			textBox.Leave -= new EventHandler(textBox_Dismiss);
			if (!textBox.IsDisposed)
				balloon.Hide(textBox);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				HideBalloon();
				balloon.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
