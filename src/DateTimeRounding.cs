/*
 * Rounds DateTime values to the nearest second, minute, hour or day, and converts counts of hours
 * since DateTime.MinValue to dates and back, so hour counts can be rounded too. RoundHoursTo
 * rounds through Extensions.RoundDateTime, not through RoundDateTimeTo here.
 */
using System;
using PL.Symeza;

internal static class DateTimeRounding
{
    /// <summary>
    /// Truncates to the chosen unit, then adds one unit when the next-smaller field is at least
    /// half of it. For example, 10:29:30 to Minute gives 10:30:00, while 10:29:29.900 to Hour gives
    /// 10:00:00, because only the minutes are checked. Any other RoundTo value returns
    /// default(DateTime). The result's Kind is Unspecified.
    /// </summary>
    public static DateTime RoundDateTimeTo(this DateTime dateTime, Extensions.RoundTo roundTo)
    {
        DateTime result = default(DateTime);
        switch (roundTo)
        {
            case Extensions.RoundTo.Second:
                result = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second);
                if (dateTime.Millisecond >= 500)
                {
                    result = result.AddSeconds(1.0);
                }
                break;
            case Extensions.RoundTo.Minute:
                result = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, 0);
                if (dateTime.Second >= 30)
                {
                    result = result.AddMinutes(1.0);
                }
                break;
            case Extensions.RoundTo.Hour:
                result = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, 0, 0);
                if (dateTime.Minute >= 30)
                {
                    result = result.AddHours(1.0);
                }
                break;
            case Extensions.RoundTo.Day:
                result = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, 0, 0, 0);
                if (dateTime.Hour >= 12)
                {
                    result = result.AddDays(1.0);
                }
                break;
        }
        return result;
    }

    public static double RoundHoursTo(double hours, Extensions.RoundTo roundTo)
    {
        if (hours <= 0.0)
        {
            return hours;
        }
        // For example, 1.6 hours is 01:36:00, which rounds to 02:00 for Hour and comes back as
        // 2.0. Zero and negative hours are returned unchanged.
        return Extensions.HourToDateTime(hours).RoundDateTime(roundTo).Subtract(DateTime.MinValue).TotalHours;
    }

    public static DateTime ConvertHoursToDateTime(double hours)
    {
        if (hours <= 0.0)
        {
            return DateTime.MinValue;
        }
        // The long cast drops fractions of a second. For example, 1.5 hours gives 5400 seconds,
        // which is 0001-01-01 01:30:00.
        return new DateTime((long)(hours * 60.0 * 60.0) * TimeSpan.TicksPerSecond);
    }
}
