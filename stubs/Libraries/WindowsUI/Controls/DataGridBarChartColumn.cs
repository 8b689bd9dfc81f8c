/*
 * Stand-in for the CYVETO Windows UI framework's bar chart grid column, written from its callers.
 * Each cell holds a fraction from 0 to 1 and draws it as a horizontal bar filled with a gradient
 * from FillFromColor to FillToColor and outlined in BorderColor, with the value formatted by the
 * cell style's Format (such as "P0", so 0.25 reads "25 %") written over it in the style's
 * ForeColor, centred. An empty or DBNull value draws only the background. The cells are not
 * editable.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;

namespace CYVETO.Framework.WindowsUI.Controls
{
	public class DataGridBarChartColumn : DataGridViewColumn
	{
		private Color borderColor = Color.Gray;
		private Color fillFromColor = Color.LightSteelBlue;
		private Color fillToColor = Color.SteelBlue;

		public DataGridBarChartColumn()
			: base(new DataGridBarChartCell())
		{
		}

		/// <summary>
		/// Colour of the bar's outline.
		/// </summary>
		public Color BorderColor
		{
			get { return borderColor; }
			set { borderColor = value; InvalidateOwnColumn(); }
		}

		/// <summary>
		/// Colour at the left end of the bar's gradient.
		/// </summary>
		public Color FillFromColor
		{
			get { return fillFromColor; }
			set { fillFromColor = value; InvalidateOwnColumn(); }
		}

		/// <summary>
		/// Colour at the right end of the bar's gradient.
		/// </summary>
		public Color FillToColor
		{
			get { return fillToColor; }
			set { fillToColor = value; InvalidateOwnColumn(); }
		}

		/// <summary>
		/// Copies the bar colours too; the grid clones columns, for instance when it shares them.
		/// </summary>
		public override object Clone()
		{
			DataGridBarChartColumn column = (DataGridBarChartColumn)base.Clone();
			column.borderColor = borderColor;
			column.fillFromColor = fillFromColor;
			column.fillToColor = fillToColor;
			return column;
		}

		private void InvalidateOwnColumn()
		{
			if (this.DataGridView != null && this.Index >= 0)
				this.DataGridView.InvalidateColumn(this.Index);
		}
	}

	/// <summary>
	/// A cell of a DataGridBarChartColumn: paints its 0..1 value as a bar with the value as text.
	/// </summary>
	public class DataGridBarChartCell : DataGridViewCell
	{
		private const int BAR_INSET = 3;

		public override Type ValueType
		{
			get { return base.ValueType != null ? base.ValueType : typeof(double); }
			set { base.ValueType = value; }
		}

		public override Type FormattedValueType
		{
			get { return typeof(string); }
		}

		/// <summary>
		/// No editing control: the bar is display only.
		/// </summary>
		public override Type EditType
		{
			get { return null; }
		}

		/// <summary>
		/// The cell's value as a fraction, or NaN when it is empty.
		/// </summary>
		internal static double ToFraction(object value)
		{
			if (value == null || value == DBNull.Value)
				return double.NaN;
			return Convert.ToDouble(value, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The value's text: the number formatted with the style's Format and FormatProvider,
		/// empty for no value.
		/// </summary>
		internal static string FormatFraction(double fraction, DataGridViewCellStyle cellStyle)
		{
			if (double.IsNaN(fraction))
				return string.Empty;
			IFormatProvider provider = cellStyle != null && cellStyle.FormatProvider != null
				? cellStyle.FormatProvider : CultureInfo.CurrentCulture;
			string format = cellStyle != null ? cellStyle.Format : null;
			return string.IsNullOrEmpty(format) ? fraction.ToString(provider) : fraction.ToString(format, provider);
		}

		protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle,
			TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
		{
			return FormatFraction(ToFraction(value), cellStyle);
		}

		protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
			DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
			DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle,
			DataGridViewPaintParts paintParts)
		{
			bool selected = (cellState & DataGridViewElementStates.Selected) != 0;

			if ((paintParts & DataGridViewPaintParts.Background) != 0)
			{
				Color back = selected && (paintParts & DataGridViewPaintParts.SelectionBackground) != 0
					? cellStyle.SelectionBackColor : cellStyle.BackColor;
				using (SolidBrush backBrush = new SolidBrush(back))
				{
					graphics.FillRectangle(backBrush, cellBounds);
				}
			}
			if ((paintParts & DataGridViewPaintParts.Border) != 0)
				PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);

			if ((paintParts & DataGridViewPaintParts.ContentForeground) == 0)
				return;
			double fraction = ToFraction(value);
			if (double.IsNaN(fraction))
				return;

			DataGridBarChartColumn column = this.OwningColumn as DataGridBarChartColumn;
			Color borderColor = column != null ? column.BorderColor : Color.Gray;
			Color fromColor = column != null ? column.FillFromColor : Color.LightSteelBlue;
			Color toColor = column != null ? column.FillToColor : Color.SteelBlue;

			Rectangle inner = BorderWidths(advancedBorderStyle);
			Rectangle area = new Rectangle(cellBounds.Left + inner.Left + BAR_INSET, cellBounds.Top + inner.Top + BAR_INSET,
				cellBounds.Width - inner.Left - inner.Width - 2 * BAR_INSET,
				cellBounds.Height - inner.Top - inner.Height - 2 * BAR_INSET);
			if (area.Width <= 1 || area.Height <= 1)
				return;

			double clamped = Math.Max(0.0, Math.Min(1.0, fraction));
			int barWidth = (int)Math.Round(area.Width * clamped);
			if (barWidth > 0)
			{
				Rectangle bar = new Rectangle(area.Left, area.Top, barWidth, area.Height);
				// The gradient spans the whole area, so a short bar shows only its start colour.
				using (LinearGradientBrush fill = new LinearGradientBrush(
					new Rectangle(area.Left, area.Top, area.Width, area.Height), fromColor, toColor, LinearGradientMode.Horizontal))
				{
					graphics.FillRectangle(fill, bar);
				}
				using (Pen border = new Pen(borderColor))
				{
					graphics.DrawRectangle(border, bar.Left, bar.Top, bar.Width - 1, bar.Height - 1);
				}
			}

			string text = FormatFraction(fraction, cellStyle);
			if (text.Length > 0)
			{
				Color textColor = selected ? cellStyle.SelectionForeColor : cellStyle.ForeColor;
				TextRenderer.DrawText(graphics, text, cellStyle.Font, area, textColor, TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix | TextFormatFlags.EndEllipsis
					| TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);
			}
		}
	}
}
