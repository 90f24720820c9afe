/*
 * Checks the time helpers: hours turned into a DateTime counted from DateTime.MinValue, and
 * rounding of dates and hour counts to a second, minute, hour or day. At each unit a half rounds
 * up.
 */
using System;
using System.Globalization;
using Xunit;

namespace PL.Symeza.Tests
{
    public class DateTests
    {
        [Fact]
        public void HoursBecomeDates_AndRound()
        {
            // 1.5 hours becomes 1 hour 30 minutes into the first day of year 1.
            Assert.Equal(new DateTime(1, 1, 1, 1, 30, 0), Extensions.HourToDateTime(1.5));
            Assert.Equal(new DateTime(2026, 5, 1, 10, 30, 0), new DateTime(2026, 5, 1, 10, 29, 30).RoundDateTime(Extensions.RoundTo.Minute));
            Assert.Equal(1.0, Extensions.RoundHours(1.4, Extensions.RoundTo.Hour));
        }

        [Theory]
        [InlineData(Extensions.RoundTo.Second, "10:20:30.499", "10:20:30")]
        [InlineData(Extensions.RoundTo.Second, "10:20:30.5", "10:20:31")]
        [InlineData(Extensions.RoundTo.Minute, "10:20:29.999", "10:20:00")]
        [InlineData(Extensions.RoundTo.Minute, "10:20:30", "10:21:00")]
        [InlineData(Extensions.RoundTo.Hour, "10:29:59", "10:00:00")]
        [InlineData(Extensions.RoundTo.Hour, "10:30:00", "11:00:00")]
        [InlineData(Extensions.RoundTo.Day, "11:59:59", "00:00:00")]
        [InlineData(Extensions.RoundTo.Day, "12:00:00", "1.00:00:00")]
        public void EachUnit_RoundsItsHalfUp(Extensions.RoundTo unit, string time, string expected)
        {
            DateTime day = new DateTime(2026, 5, 1);
            // Each case is added to a fixed day. Rounding to Day at 12:00 moves into the next day,
            // which TimeSpan writes as 1.00:00:00.
            DateTime rounded = day.Add(TimeSpan.Parse(time, CultureInfo.InvariantCulture)).RoundDateTime(unit);
            Assert.Equal(day.Add(TimeSpan.Parse(expected, CultureInfo.InvariantCulture)), rounded);
        }

        [Fact]
        public void HoursAtOrBelowZero_StayAsTheyAre()
        {
            // Zero and negative hours both give DateTime.MinValue, and RoundHours hands a negative
            // count back unchanged.
            Assert.Equal(DateTime.MinValue, Extensions.HourToDateTime(0.0));
            Assert.Equal(DateTime.MinValue, Extensions.HourToDateTime(-2.0));
            Assert.Equal(-2.0, Extensions.RoundHours(-2.0, Extensions.RoundTo.Day));
        }
    }
}
