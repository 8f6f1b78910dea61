/*
 * Checks the Unix-time and date-text helpers on one fixed instant, and the countdown helpers on
 * deadlines made by adding offsets to the current local time.
 */
using System;
using Xunit;
using ZenriTo;

namespace Tests.Utilities
{
    public class TimeTests
    {
        static DateTime Now() { return DateTime.UtcNow.ToLocalTime(); }

        [Fact]
        public void UnixSecondsOfDatesAndTextsOfUnixSeconds()
        {
            var date = new DateTime(2020, 1, 2, 3, 4, 5);
            // 1577934245 is 2020-01-02 03:04:05 in UTC: 18263 days of 86400 seconds, plus 11045
            // seconds.
            Assert.Equal(1577934245, DateTimeUtility.GetUnixTimeStamp(date));
            Assert.Equal(1577934245, DateTimeUtility.GetUnixTimeStamp("2020-01-02 03:04:05"));
            // The helper's stamp is read first, so it can only equal the later reading or trail it
            // by up to two seconds.
            Assert.InRange(DateTimeUtility.GetUnixTimeStampNow() - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), -2, 0);
            Assert.Equal("2020-01-02 03:04:05", DateTimeUtility.GetDateTimeString(1577934245));
            Assert.Equal("2020-01-02", DateTimeUtility.GetDateString(1577934245));
            Assert.Equal("03:04:05", DateTimeUtility.GetTimeString(1577934245));
        }

        // Deadlines are now + the offset; the extra half second keeps the text stable while the test runs.
        [Theory]
        [InlineData(2 * 86400 + 3 * 3600 + 0.5, "あと3日")]
        [InlineData(3 * 3600 + 20 * 60 + 30.5, "あと3時間21分")]
        [InlineData(59 * 60 + 30.5, "あと1時間0分")]
        [InlineData(5 * 60 + 30.5, "あと6分")]
        [InlineData(30.5, "あと30秒")]
        [InlineData(-10, "終了")]
        public void RemainingTimeTextToADeadline(double seconds, string expected)
        {
            Assert.Equal(expected, TimerUtility.GetRemainDayOrTime(Now().AddSeconds(seconds)));
        }

        [Fact]
        public void RemainingTimeInAFormatAsASpanAndFromAServerTime()
        {
            // 3723.5 seconds is 1 h 2 min 3 s plus the half second; a passed deadline is expected
            // to show all zeros.
            Assert.Equal("01:02:03", TimerUtility.GetRemainTimeByFormat("HH:mm:ss", Now().AddSeconds(3723.5)));
            Assert.Equal("00:00:00", TimerUtility.GetRemainTimeByFormat("HH:mm:ss", Now().AddSeconds(-10)));
            Assert.InRange(TimerUtility.GetRemainTimeSpan(Now().AddHours(1)).TotalSeconds, 3598, 3600);
            // 01:30:15 is 5415 seconds; the lower bound allows for time spent between the two
            // clock readings.
            Assert.InRange((TimerUtility.GetLimitDateTime("01:30:15") - Now()).TotalSeconds, 5413, 5415);
        }

        [Theory]
        [InlineData(75.25f, "01.15.25")]
        [InlineData(3725.5f, "1.02.05.50")]
        [InlineData(86400 + 184f, "24.03.04.00")]
        public void StopwatchTextOfFrameSeconds(float seconds, string expected)
        {
            // Expected text is hours (only when nonzero, never folded into days), minutes, seconds
            // and hundredths: 3725.5 gives 1, 02, 05, 50.
            Assert.Equal(expected, TimerUtility.ConvertTimeSpanToString(TimerUtility.GetTimeSpanFromSeconds(seconds)));
        }
    }
}
