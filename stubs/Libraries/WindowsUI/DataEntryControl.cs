/*
 * Stand-in for the CYVETO Windows UI framework's data entry bar, written from its callers. The bar
 * sits at the bottom of a dialog and holds the OK, Cancel and Apply buttons, right-aligned,
 * RightMargin pixels from its right edge. OK raises OKClicked and then closes the dialog with
 * DialogResult.OK; Cancel raises CancelClicked and sets DialogResult.Cancel. The buttons named by
 * AcceptButton and CancelButton become the form's accept (Enter) and cancel (Esc) buttons once the
 * bar is on a form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CYVETO.Framework.WindowsUI
{
	/// <summary>
	/// The buttons of a DataEntryControl, for its AcceptButton and CancelButton properties.
	/// </summary>
	public enum DataEntryButtons
	{
		None,
		OK,
		Cancel,
		Apply
	}

	public class DataEntryControl : UserControl
	{
		private const int BUTTON_GAP = 6;

		private readonly Button okButton;
		private readonly Button cancelButton;
		private readonly Button applyButton;
		private DataEntryButtons acceptButton = DataEntryButtons.OK;
		private DataEntryButtons cancelButtonRole = DataEntryButtons.Cancel;
		private int rightMargin = 12;
		private bool okVisible = true;
		private bool cancelVisible = true;
		private bool applyVisible = true;

		/// <summary>
		/// Raised when OK is pressed, before the form is closed with DialogResult.OK.
		/// </summary>
		public event EventHandler OKClicked;

		/// <summary>
		/// Raised when Cancel is pressed; the form's DialogResult is then set to Cancel.
		/// </summary>
		public event EventHandler CancelClicked;

		public DataEntryControl()
		{
			okButton = CreateButton("okButton", "OK");
			cancelButton = CreateButton("cancelButton", "Cancel");
			applyButton = CreateButton("applyButton", "&Apply");
			okButton.Click += new EventHandler(okButton_Click);
			cancelButton.Click += new EventHandler(cancelButton_Click);
			this.Controls.Add(okButton);
			this.Controls.Add(cancelButton);
			this.Controls.Add(applyButton);
			this.Size = new Size(400, 44);
			LayoutButtons();
		}

		#region Properties

		[DefaultValue(DataEntryButtons.OK)]
		public DataEntryButtons AcceptButton
		{
			get { return acceptButton; }
			set { acceptButton = value; ApplyFormButtons(); }
		}

		[DefaultValue(DataEntryButtons.Cancel)]
		public DataEntryButtons CancelButton
		{
			get { return cancelButtonRole; }
			set { cancelButtonRole = value; ApplyFormButtons(); }
		}

		public bool OKButtonEnabled
		{
			get { return okButton.Enabled; }
			set { okButton.Enabled = value; }
		}

		public string OKButtonText
		{
			get { return okButton.Text; }
			set { okButton.Text = value; }
		}

		public bool OKButtonVisible
		{
			get { return okVisible; }
			set { okVisible = value; okButton.Visible = value; LayoutButtons(); }
		}

		public bool CancelButtonEnabled
		{
			get { return cancelButton.Enabled; }
			set { cancelButton.Enabled = value; }
		}

		public string CancelButtonText
		{
			get { return cancelButton.Text; }
			set { cancelButton.Text = value; }
		}

		public bool CancelButtonVisible
		{
			get { return cancelVisible; }
			set { cancelVisible = value; cancelButton.Visible = value; LayoutButtons(); }
		}

		public bool ApplyButtonEnabled
		{
			get { return applyButton.Enabled; }
			set { applyButton.Enabled = value; }
		}

		public bool ApplyButtonVisible
		{
			get { return applyVisible; }
			set { applyVisible = value; applyButton.Visible = value; LayoutButtons(); }
		}

		/// <summary>
		/// Distance in pixels between the rightmost visible button and the bar's right edge
		/// (inside its Padding).
		/// </summary>
		[DefaultValue(12)]
		public int RightMargin
		{
			get { return rightMargin; }
			set { rightMargin = Math.Max(0, value); LayoutButtons(); }
		}

		#endregion

		#region Layout and painting

		private static Button CreateButton(string name, string text)
		{
			Button button = new Button();
			button.Name = name;
			button.Text = text;
			button.Size = new Size(75, 23);
			button.UseVisualStyleBackColor = true;
			return button;
		}

		/// <summary>
		/// Places the visible buttons from right to left (Apply, Cancel, OK), centred vertically.
		/// </summary>
		private void LayoutButtons()
		{
			if (okButton == null || cancelButton == null || applyButton == null)
				return;
			Rectangle area = this.DisplayRectangle;
			int x = area.Right - rightMargin;
			Button[] order = new Button[] { applyButton, cancelButton, okButton };
			foreach (Button button in order)
			{
				if (!IsButtonShown(button))
					continue;
				x -= button.Width;
				button.Location = new Point(x, area.Top + Math.Max(0, (area.Height - button.Height) / 2));
				x -= BUTTON_GAP;
			}
		}

		/// <summary>
		/// The Visible value set on the button through this bar; Control.Visible itself reads
		/// false while the bar or its form is still hidden.
		/// </summary>
		private bool IsButtonShown(Button button)
		{
			if (button == okButton)
				return okVisible;
			if (button == cancelButton)
				return cancelVisible;
			return applyVisible;
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			LayoutButtons();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// A separating line along the top edge, as dialogs draw above their button row.
			using (Pen dark = new Pen(SystemColors.ControlDark))
			using (Pen light = new Pen(SystemColors.ControlLightLight))
			{
				e.Graphics.DrawLine(dark, 0, 0, this.Width, 0);
				e.Graphics.DrawLine(light, 0, 1, this.Width, 1);
			}
		}

		#endregion

		#region Form buttons

		private Button ButtonFor(DataEntryButtons role)
		{
			switch (role)
			{
				case DataEntryButtons.OK:
					return okButton;
				case DataEntryButtons.Cancel:
					return cancelButton;
				case DataEntryButtons.Apply:
					return applyButton;
				default:
					return null;
			}
		}

		/// <summary>
		/// Makes the chosen buttons the hosting form's AcceptButton and CancelButton. Runs again
		/// whenever the bar is placed on a form, because the designer sets the roles before the bar
		/// is added to its form.
		/// </summary>
		private void ApplyFormButtons()
		{
			Form form = this.FindForm();
			if (form == null)
				return;
			Button accept = ButtonFor(acceptButton);
			Button cancel = ButtonFor(cancelButtonRole);
			if (accept != null)
				form.AcceptButton = accept;
			else if (IsOwnButton(form.AcceptButton))
				form.AcceptButton = null;
			if (cancel != null)
			{
				form.CancelButton = cancel;
				// The form's Cancel button would close the dialog by itself; the bar closes it
				// after raising CancelClicked instead.
				cancel.DialogResult = DialogResult.None;
			}
			else if (IsOwnButton(form.CancelButton))
				form.CancelButton = null;
		}

		private bool IsOwnButton(IButtonControl button)
		{
			return button == okButton || button == cancelButton || button == applyButton;
		}

		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);
			ApplyFormButtons();
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			ApplyFormButtons();
		}

		#endregion

		#region Button clicks

		private void okButton_Click(object sender, EventArgs e)
		{
			if (OKClicked != null)
				OKClicked(this, EventArgs.Empty);
			Form form = this.FindForm();
			if (form == null || form.IsDisposed)
				return;
			// Setting DialogResult ends a modal dialog; a modeless form is closed explicitly.
			form.DialogResult = DialogResult.OK;
			if (!form.Modal)
				form.Close();
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			if (CancelClicked != null)
				CancelClicked(this, EventArgs.Empty);
			Form form = this.FindForm();
			if (form != null && !form.IsDisposed)
				form.DialogResult = DialogResult.Cancel;
		}

		#endregion
	}
}
