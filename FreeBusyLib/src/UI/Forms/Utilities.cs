/*
 * Formats and parses relative durations for display, and builds recurrence values for the
 * scheduling controls. FormatTimeSpan uses IsFormattable to pick the largest unit, from months
 * down to hours, whose amount is a whole, half or quarter number. ParseTimeSpan reads such text
 * back using the same 7-day week and 30-day month. The recurrence helpers are independent static
 * functions, and none of the members keeps any state.
 */
namespace FreeBusyLib.UI.Forms
{
	internal class Utilities
	{
		internal static string TimeFormatString
		{
			get
			{
				// Strips the seconds field from the culture's long time pattern. For "h:mm:ss tt"
				// the first replace turns ":ss" into "s", giving "h:mms tt", and the second
				// removes every remaining "s", giving "h:mm tt"; any literal s elsewhere in the
				// pattern is removed too.
				string format = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern;

				//remove seconds
				format = format.Replace(":s", string.Empty);
				format = format.Replace("s", string.Empty);

				return format;
			}
		}

		internal static int GetTotalNumberOfDaysInMonth(System.DateTime date)
		{
			System.Globalization.GregorianCalendar cal = new System.Globalization.GregorianCalendar();
			int numDaysInMonth = cal.GetDaysInMonth(date.Year, date.Month);
			return numDaysInMonth;
		}

		internal static string[] DaysOfWeek
		{
			get
			{
				return System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.DayNames;
			}
		}

		internal static string[] MonthsOfYear
		{
			get
			{
				string[] months = new string[12];
				string[] longMonthNames = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.MonthNames;
				for(int i=0; i < 12; i++)
				{
					months[i] = longMonthNames[i];
				}
			
				return months;
			}
		}

		internal static string FormatTimeSpan(System.TimeSpan timeSpan, bool encloseInParentheses)
		{
			// Only minutes keeps its sign; the larger units are absolute values, and weeks and
			// months are derived from days as fixed 7- and 30-day lengths.
			double minutes = timeSpan.TotalMinutes;
			double hours = System.Math.Abs(timeSpan.TotalHours);
			double days = System.Math.Abs(timeSpan.TotalDays);
			double weeks = System.Math.Abs(days/7);
			double months = System.Math.Abs(days/30);


			string text = string.Empty;

			if(minutes == 0)
			{
				text = "0 minutes";
			}

			string format = "f0";
			// Uses the first unit, from largest to smallest, whose amount is at least 1 and a
			// quarter multiple. For example, 45 days gives 1.5 months, and 14 days gives 2 weeks
			// because 0.47 months is below 1. 10 days stays 10 days because 1.43 weeks is not a
			// quarter multiple, and 90 minutes gives 1.5 hours.
			if(IsFormattable(months, out format))
			{
				text = months.ToString(format) + " month";
				if(months > 1)
					text += "s";
			}
			else if(IsFormattable(weeks, out format))
			{
				text = weeks.ToString(format) + " week";
				if(weeks > 1)
					text += "s";
			}
			else if(IsFormattable(days, out format))
			{
				text = days.ToString(format) + " day";
				if(days > 1)
					text += "s";
			}
			else if(IsFormattable(hours, out format))
			{
				text = hours.ToString(format) + " hour";
				if(hours > 1)
					text += "s";
			}
			else if(minutes != 0)
			{
				text = minutes.ToString("f0") + " minute";
				if(minutes > 1)
					text += "s";
			}

			if(encloseInParentheses)
			{
				text = "(" + text + ")";
			}

			return text;
		}

		/// <summary>
		/// Accepts values of at least 1 that are whole, half or quarter multiples, and sets the
		/// matching fixed-point format: f0 for 3, f1 for 2.5, f2 for 1.25. Anything else, such as
		/// 1.43, returns false so the caller tries a smaller unit.
		/// </summary>
		private static bool IsFormattable(double value, out string formatSpecifier)
		{
			formatSpecifier = "f0";

			bool isFormattable = false;

			if(value < 1)
			{
				return false;
			}
 			else if(value%1 == 0)
			{
				isFormattable = true;
				formatSpecifier = "f0";
			}
			else if(value%.5 == 0)
			{
				isFormattable = true;
				formatSpecifier = "f1";
			}
			else if((value%.25 == 0) || (value%.75 == 0))
			{
				isFormattable = true;
				formatSpecifier = "f2";
			}

			return isFormattable;
		}

		/// <summary>
		/// Reads text such as "2 weeks" or "1.5 months" back into a TimeSpan, with a 365-day year
		/// added. It returns false, leaving timeSpan at zero, for null input, for text naming no
		/// known unit, or when the remaining number cannot be converted. Output that FormatTimeSpan
		/// put in parentheses fails, because the brackets stay in the number.
		/// </summary>
		internal static bool ParseTimeSpan(string value, out System.TimeSpan timeSpan)
		{
			timeSpan = System.TimeSpan.Zero;

			if(value == null)
				return false;

			if(value.IndexOf("minute") > -1 ||
				value.IndexOf("hour") > -1 ||
				value.IndexOf("day") > -1 ||
				value.IndexOf("week") > -1 ||
				value.IndexOf("month") > -1 ||
				value.IndexOf("year") > -1)
			{
				string doubleToParse = value;

				bool minute = false;
				bool hour = false;
				bool day = false;
				bool week = false;
				bool month = false;
				bool year = false;

				if(value.IndexOf("minute") > -1)
				{
					doubleToParse = doubleToParse.Replace("minute", string.Empty);
					minute = true;
				}
				else if(value.IndexOf("hour") > -1)
				{
					doubleToParse = doubleToParse.Replace("hour", string.Empty);
					hour = true;
				}
				else if(value.IndexOf("day") > -1)
				{
					doubleToParse = doubleToParse.Replace("day", string.Empty);
					day = true;
				}
				else if(value.IndexOf("week") > -1)
				{
					doubleToParse = doubleToParse.Replace("week", string.Empty);
					week = true;
				}
				else if(value.IndexOf("month") > -1)
				{
					doubleToParse = doubleToParse.Replace("month", string.Empty);
					month = true;
				}
				else if(value.IndexOf("year") > -1)
				{
					doubleToParse = doubleToParse.Replace("year", string.Empty);
					year = true;
				}

				// Removes the plural s and all spaces, so "2 weeks" becomes "2 s" once the unit is
				// removed, and then "2".
				doubleToParse = doubleToParse.Replace("s", string.Empty);
				doubleToParse = doubleToParse.Replace(" ", string.Empty);

				try
				{
					double d = System.Convert.ToDouble(doubleToParse);

					if(minute)
						timeSpan = System.TimeSpan.FromMinutes(d);
					else if(hour)
						timeSpan = System.TimeSpan.FromHours(d);
					else if(day)
						timeSpan = System.TimeSpan.FromDays(d);
					else if(week)
						timeSpan = System.TimeSpan.FromDays(d*7);
					else if(month)
						timeSpan = System.TimeSpan.FromDays(d*30);
					else if(year)
						timeSpan = System.TimeSpan.FromDays(d*365);

					return true;
				}
				catch
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Maps the weekday to a single bit by its position, 2 raised to the DayOfWeek value:
		/// Sunday (0) gives 1, Monday gives 2 and Saturday (6) gives 64.
		/// </summary>
		internal static Infragistics.Win.UltraWinSchedule.RecurrencePatternDaysOfWeek GetRecurrencePatternDaysOfWeekFromDayOfWeek(System.DayOfWeek dayOfWeek)
		{
			int day = (int)dayOfWeek;
			int dayValue = (int)System.Math.Pow(2, day);
			return (Infragistics.Win.UltraWinSchedule.RecurrencePatternDaysOfWeek)dayValue;
		}

		internal static Infragistics.Win.UltraWinSchedule.RecurrencePatternOccurrenceOfDayInMonth GetOccurrenceOfDayInMonth(System.DateTime date)
		{
			System.DateTime dt = new System.DateTime(date.Year, date.Month, 1, 0, 0, 0);
			int x;

			// Walks forward from the first of the month to the first day with the same weekday,
			// which always lies within the first seven days.
			for(x=1;x<=7;x++)
			{
				if(dt.DayOfWeek == date.DayOfWeek)
					break;

				dt = dt.AddDays(1);
			}

			// Compares the date with that first match and with the matches 7, 14 and 21 days
			// later. With the first match on day 1, day 22 gives Fourth and day 29 gives Last;
			// with the first match on day 7, day 28 gives Fourth.
			if(dt.Date == date.Date)
			{
				return Infragistics.Win.UltraWinSchedule.RecurrencePatternOccurrenceOfDayInMonth.First;
			}
			else if(dt.Date.AddDays(7).Month != date.Month)
			{
				return Infragistics.Win.UltraWinSchedule.RecurrencePatternOccurrenceOfDayInMonth.Last;
			}
			else if(dt.Date.AddDays(7).Date == date.Date)
			{
				return Infragistics.Win.UltraWinSchedule.RecurrencePatternOccurrenceOfDayInMonth.Second;
			}
			else if(dt.Date.AddDays(14).Month != date.Month)
			{
				return Infragistics.Win.UltraWinSchedule.RecurrencePatternOccurrenceOfDayInMonth.Last;
			}
			else if(dt.Date.AddDays(14).Date == date.Date)
			{
				return Infragistics.Win.UltraWinSchedule.RecurrencePatternOccurrenceOfDayInMonth.Third;
			}
			else if(dt.Date.AddDays(21).Month != date.Month)
			{
				return Infragistics.Win.UltraWinSchedule.RecurrencePatternOccurrenceOfDayInMonth.Last;
			}
			else if(dt.Date.AddDays(21).Date == date.Date)
			{
				return Infragistics.Win.UltraWinSchedule.RecurrencePatternOccurrenceOfDayInMonth.Fourth;
			}
			else
			{
				return Infragistics.Win.UltraWinSchedule.RecurrencePatternOccurrenceOfDayInMonth.Last;
			}
		}

		/// <summary>
		/// Returns the smallest gap in days between the selected weekdays, counting the wrap into
		/// the next week. For example, Monday and Friday sit at positions 1, 5, 8 and 12 in the
		/// doubled array, which gives gaps of 4, 3 and 4, so the result is 3 days.
		/// </summary>
		internal static System.TimeSpan GetShortestDurationFromDaysOfWeek(Infragistics.Win.UltraWinSchedule.RecurrencePatternDaysOfWeek daysOfWeek)
		{
			bool[] days = new bool[14];

			for(int i=0; i<14; i++)
			{
				days[i] = false;
			}

			for(int i=0; i<7; i++)
			{
				int dayValue = (int)System.Math.Pow(2, i);
				days[i] = ((int)daysOfWeek & dayValue) == dayValue;
			}

			// Copies the first week into the second so that a gap running past Saturday, such as
			// Friday to Monday, gets measured.
			for(int i=7; i<14; i++)
			{
				days[i] = days[i-7];
			}

			int prevDaySelected = -1;
			// Stays 7 when only one day is selected, since its copy lies 7 positions later, and
			// also when no day is selected.
			int shortestDistance = 7;

			for(int i=0; i<14; i++)
			{
				if(days[i])
				{
					if(days[i] && prevDaySelected == -1)
					{
						prevDaySelected = i;
					}
					else if(days[i] && prevDaySelected >= 0)
					{
						int distFromPrev = i-prevDaySelected;
						shortestDistance = System.Math.Min(shortestDistance, distFromPrev);
						prevDaySelected = i;
					}
				}
			}

			return new System.TimeSpan(shortestDistance, 0, 0, 0);
		}

		/// <summary>
		/// Two nulls count as equal and a single null as unequal; otherwise every occurrence,
		/// pattern and range property must match.
		/// </summary>
		internal static bool AreRecurrencesEqual(Infragistics.Win.UltraWinSchedule.AppointmentRecurrence recurrence1, Infragistics.Win.UltraWinSchedule.AppointmentRecurrence recurrence2)
		{
			if((recurrence1 == null) && (recurrence2 == null))
				return true;
			if((recurrence1 == null) && (recurrence2 != null))
				return false;
			if((recurrence2 == null) && (recurrence1 != null))
				return false;
			return (recurrence1.OccurrenceStartTime == recurrence2.OccurrenceStartTime) &&
			(recurrence1.OccurrenceDuration == recurrence2.OccurrenceDuration) &&
			(recurrence1.PatternDayOfMonth == recurrence2.PatternDayOfMonth) &&
			(recurrence1.PatternDaysOfWeek == recurrence2.PatternDaysOfWeek) &&
			(recurrence1.PatternFrequency == recurrence2.PatternFrequency) &&
			(recurrence1.PatternInterval == recurrence2.PatternInterval) &&
			(recurrence1.PatternMonthOfYear == recurrence2.PatternMonthOfYear) &&
			(recurrence1.PatternOccurrenceOfDayInMonth == recurrence2.PatternOccurrenceOfDayInMonth) &&
			(recurrence1.PatternType == recurrence2.PatternType) &&
			(recurrence1.RangeEndDate == recurrence2.RangeEndDate) &&
			(recurrence1.RangeLimit == recurrence2.RangeLimit) &&
			(recurrence1.RangeMaxOccurrences == recurrence2.RangeMaxOccurrences) &&
			(recurrence1.RangeStartDate == recurrence2.RangeStartDate);
		}
	}
}
