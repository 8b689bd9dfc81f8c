/*
 * Stand-in for the CYVETO utilities' time span formatter, written from its callers. Turns an
 * elapsed time into short readable text: "45 sec", "3 min 05 sec", "2 hr 03 min 05 sec"; days
 * count as hours. A negative span is shown by its length.
 */
using System;
using System.Globalization;

namespace CYVETO.Framework.Utilities
{
	public static class TimeSpanFormatter
	{
		public static string ToCYVETOTimeSpanFormat(TimeSpan timeSpan)
		{
			TimeSpan length = timeSpan.Duration();
			long hours = (long)Math.Floor(length.TotalHours);
			int minutes = length.Minutes;
			int seconds = length.Seconds;
			CultureInfo culture = CultureInfo.CurrentCulture;
			if (hours > 0)
				return string.Format(culture, "{0} hr {1:00} min {2:00} sec", hours, minutes, seconds);
			if (minutes > 0)
				return string.Format(culture, "{0} min {1:00} sec", minutes, seconds);
			return string.Format(culture, "{0} sec", seconds);
		}
	}
}
