/*
 * Public rounding helpers for DateTime values and for hour counts measured from DateTime.MinValue.
 * HourToDateTime and RoundHours forward to DateTimeRounding, whose RoundHoursTo calls back into
 * RoundDateTime here, so this RoundDateTime's rule governs both paths.
 */
using System;
using System.Reflection;

namespace PL.Symeza
{
	[Obfuscation(Feature = "renaming", ApplyToMembers = true)]
	public static class Extensions
	{
        /// <summary>
        /// Each member picks the unit to truncate to. Whether to round up is decided by the
        /// next-smaller field alone.
        /// </summary>
        public enum RoundTo
        {
            Second,
            Minute,
            Hour,
            Day
        };

        /// <summary>
        /// oblicza datę z liczby godzin liczonych od daty 0001-01-01 00:00:00
        /// </summary>
        /// <param name="hour"></param>
        public static DateTime HourToDateTime(double hour)
        {
            // Zero or negative hours give DateTime.MinValue, and fractions of a second are
            // dropped.
            return DateTimeRounding.ConvertHoursToDateTime(hour);
        }

        /// <summary>
        /// round date
        /// </summary>
        /// <param name="dateTime"></param>
        /// <param name="rt"></param>
        public static DateTime RoundDateTime(this DateTime dateTime, RoundTo rt)
        {
            // This stays default(DateTime), which equals MinValue, when rt is not one of the four
            // named values, for example a cast integer.
            DateTime d = default(DateTime);
            switch (rt)
            {
                case RoundTo.Second:
                    d = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second);
                    if (dateTime.Millisecond >= 500)
                    {
                        d = d.AddSeconds(1d);
                    }
                    break;
                case RoundTo.Minute:
                    d = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, 0);
                    if (dateTime.Second >= 30)
                    {
                        d = d.AddMinutes(1d);
                    }
                    break;
                case RoundTo.Hour:
                    d = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, 0, 0);
                    if (dateTime.Minute >= 30)
                    {
                        d = d.AddHours(1d);
                    }
                    break;
                case RoundTo.Day:
                    d = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, 0, 0, 0);
                    // For example, 12:00 rounds to the next day's midnight and 11:59:59 to the
                    // same day's. On 9999-12-31, AddDays throws ArgumentOutOfRangeException.
                    if (dateTime.Hour >= 12)
                    {
                        d = d.AddDays(1d);
                    }
                    break;
            }
            return d;
        }

        /// <summary>
        /// round hour
        /// </summary>
        /// <param name="hours"></param>
        /// <param name="rt"></param>
        public static double RoundHours(double hours, RoundTo rt)
        {
            // For example, 2.5 hours to Hour is 02:30, which rounds up, so 3.0 is returned.
            return DateTimeRounding.RoundHoursTo(hours, rt);
        }
    }
}
