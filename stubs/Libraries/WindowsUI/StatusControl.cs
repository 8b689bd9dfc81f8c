/*
 * Stand-in for the CYVETO Windows UI framework's status control, written from its callers. The
 * control shows a status icon (the pass, warning or fail image embedded in this assembly as
 * CYVETO.Framework.WindowsUI.Images.*.png), the StatusMessage text beside it and an optional
 * button on the right. The icon's size is the largest of the three sizes named by StatusIconSize
 * that fits the control's height; StatusIconAlign and ButtonAlign place the icon and the button
 * at the top, centre or bottom. ForceToSuccess shows the success look whatever State says.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace CYVETO.Framework.WindowsUI
{
	/// <summary>
	/// Vertical placement of a part of a control.
	/// </summary>
	public enum VerticalAlignment
	{
		Top,
		Center,
		Bottom
	}

	/// <summary>
	/// What a StatusControl reports; each state has its own icon.
	/// </summary>
	public enum StatusControlStates
	{
		Success,
		Warning,
		Error
	}

	public class StatusControl : UserControl
	{
		/// <summary>
		/// Icon size sets: the control uses the largest of the three pixel sizes that fits its height.
		/// </summary>
		public enum StatusIconSizes
		{
			Medium_16_32_48,
			Large_32_40_64
		}

		private const int SPACING = 6;
		private const string IMAGE_RESOURCE_PREFIX = "CYVETO.Framework.WindowsUI.Images.";

		private static readonly Dictionary<string, Image> images = new Dictionary<string, Image>();

		private readonly Button actionButton;
		private StatusControlStates state = StatusControlStates.Success;
		private string statusMessage = string.Empty;
		private VerticalAlignment buttonAlign = VerticalAlignment.Center;
		private VerticalAlignment statusIconAlign = VerticalAlignment.Center;
		private StatusIconSizes statusIconSize = StatusIconSizes.Medium_16_32_48;
		private bool forceToSuccess;

		public StatusControl()
		{
			this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
				| ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
			actionButton = new Button();
			actionButton.Name = "actionButton";
			actionButton.Size = new Size(75, 23);
			actionButton.UseVisualStyleBackColor = true;
			actionButton.Visible = false;
			// The button stands for the whole control: a click on it is the control's Click.
			actionButton.Click += new EventHandler(actionButton_Click);
			this.Controls.Add(actionButton);
			this.Size = new Size(300, 54);
		}

		#region Properties

		[DefaultValue(StatusControlStates.Success)]
		public StatusControlStates State
		{
			get { return state; }
			set { state = value; Invalidate(); }
		}

		[DefaultValue("")]
		public string StatusMessage
		{
			get { return statusMessage; }
			set { statusMessage = value == null ? string.Empty : value; Invalidate(); }
		}

		/// <summary>
		/// When true the control shows the success icon whatever State is set to.
		/// </summary>
		[DefaultValue(false)]
		public bool ForceToSuccess
		{
			get { return forceToSuccess; }
			set { forceToSuccess = value; Invalidate(); }
		}

		[DefaultValue(VerticalAlignment.Center)]
		public VerticalAlignment ButtonAlign
		{
			get { return buttonAlign; }
			set { buttonAlign = value; PerformLayout(); Invalidate(); }
		}

		[DefaultValue(VerticalAlignment.Center)]
		public VerticalAlignment StatusIconAlign
		{
			get { return statusIconAlign; }
			set { statusIconAlign = value; Invalidate(); }
		}

		[DefaultValue(StatusIconSizes.Medium_16_32_48)]
		public StatusIconSizes StatusIconSize
		{
			get { return statusIconSize; }
			set { statusIconSize = value; PerformLayout(); Invalidate(); }
		}

		/// <summary>
		/// Text of the button on the right; the button is shown while the text is not empty.
		/// </summary>
		[DefaultValue("")]
		public string ButtonText
		{
			get { return actionButton.Text; }
			set
			{
				actionButton.Text = value == null ? string.Empty : value;
				actionButton.Visible = actionButton.Text.Length > 0;
				PerformLayout();
				Invalidate();
			}
		}

		[DefaultValue(true)]
		public bool ButtonEnabled
		{
			get { return actionButton.Enabled; }
			set { actionButton.Enabled = value; }
		}

		/// <summary>
		/// The state the control shows: Success when ForceToSuccess is on, else State.
		/// </summary>
		private StatusControlStates ShownState
		{
			get { return forceToSuccess ? StatusControlStates.Success : state; }
		}

		#endregion

		#region Images

		/// <summary>
		/// The embedded image for a state, read once; null when the assembly does not hold it.
		/// </summary>
		private static Image GetStateImage(StatusControlStates shownState)
		{
			string name;
			switch (shownState)
			{
				case StatusControlStates.Success:
					name = "pass.png";
					break;
				case StatusControlStates.Warning:
					name = "warning.png";
					break;
				default:
					name = "fail.png";
					break;
			}
			lock (images)
			{
				Image image;
				if (!images.TryGetValue(name, out image))
				{
					Stream stream = typeof(StatusControl).Assembly.GetManifestResourceStream(IMAGE_RESOURCE_PREFIX + name);
					if (stream != null)
					{
						using (stream)
						using (Image loaded = Image.FromStream(stream))
						{
							// A copy, so the image does not depend on the closed stream.
							image = new Bitmap(loaded);
						}
					}
					images[name] = image;
				}
				return image;
			}
		}

		/// <summary>
		/// The largest size of the chosen set that fits the control's inner height, or the
		/// smallest of the set when none fits.
		/// </summary>
		private int GetIconPixels()
		{
			int[] sizes = statusIconSize == StatusIconSizes.Large_32_40_64
				? new int[] { 32, 40, 64 }
				: new int[] { 16, 32, 48 };
			int available = this.DisplayRectangle.Height;
			int chosen = sizes[0];
			foreach (int size in sizes)
			{
				if (size <= available)
					chosen = size;
			}
			return chosen;
		}

		private static int AlignedTop(VerticalAlignment align, Rectangle area, int height)
		{
			switch (align)
			{
				case VerticalAlignment.Top:
					return area.Top;
				case VerticalAlignment.Bottom:
					return area.Bottom - height;
				default:
					return area.Top + (area.Height - height) / 2;
			}
		}

		#endregion

		#region Layout and painting

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			Rectangle area = this.DisplayRectangle;
			actionButton.Location = new Point(area.Right - actionButton.Width,
				AlignedTop(buttonAlign, area, actionButton.Height));
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Rectangle area = this.DisplayRectangle;
			int iconPixels = GetIconPixels();
			Rectangle iconBounds = new Rectangle(area.Left, AlignedTop(statusIconAlign, area, iconPixels), iconPixels, iconPixels);
			Image image = GetStateImage(ShownState);
			if (image != null)
			{
				e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
				e.Graphics.DrawImage(image, iconBounds);
			}

			int textLeft = iconBounds.Right + SPACING;
			int textRight = actionButton.Visible ? actionButton.Left - SPACING : area.Right;
			if (textRight <= textLeft || statusMessage.Length == 0)
				return;
			Rectangle textArea = new Rectangle(textLeft, area.Top, textRight - textLeft, area.Height);
			TextFormatFlags flags = TextFormatFlags.WordBreak | TextFormatFlags.NoPrefix | TextFormatFlags.Left;
			Size textSize = TextRenderer.MeasureText(e.Graphics, statusMessage, this.Font,
				new Size(textArea.Width, int.MaxValue), flags);
			int textHeight = Math.Min(textSize.Height, textArea.Height);
			// The message follows the icon's alignment so the two line up.
			Rectangle textBounds = new Rectangle(textArea.Left, AlignedTop(statusIconAlign, textArea, textHeight),
				textArea.Width, textHeight);
			TextRenderer.DrawText(e.Graphics, statusMessage, this.Font, textBounds, this.ForeColor,
				flags | TextFormatFlags.EndEllipsis);
		}

		private void actionButton_Click(object sender, EventArgs e)
		{
			this.OnClick(e);
		}

		#endregion
	}
}
