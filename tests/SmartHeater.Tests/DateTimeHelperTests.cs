/*
 * Checks how DateTimeHelper bounds its periods. Calendar periods run from the local midnight that
 * opens them to the last tick before the next one, and weeks begin on the current culture's first
 * day. Rolling periods are computed in UTC.
 */
using System;
using System.Globalization;
using FenlaRo.SDK;
using Xunit;

namespace SmartHeater.Tests
{
    public class DateTimeHelperTests
    {
        [Fact]
        public void CalendarPeriods_FollowTheCultureAndMonthLength()
        {
            // CurrentCulture is set for the running thread, so the culture in use beforehand is
            // restored in finally, and later tests on that thread do not inherit en-GB or en-US.
            var culture = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("en-GB"); // weeks start on Monday
                var wednesday = new DateTime(2026, 12, 16, 10, 20, 0);
                var sunday = new DateTime(2026, 12, 20, 8, 0, 0);

                Assert.Equal(new DateTime(2026, 12, 16), DateTimeHelper.GetStartDateForPeriod(wednesday, DateTimePeriod.CurrentDay));
                Assert.Equal(new DateTime(2026, 12, 17).AddTicks(-1), DateTimeHelper.GetEndDateForPeriod(wednesday, DateTimePeriod.CurrentDay));
                // When weeks start on Monday, a Sunday belongs to the week that began on the
                // Monday six days earlier.
                Assert.Equal(new DateTime(2026, 12, 14), DateTimeHelper.GetStartDateForPeriod(sunday, DateTimePeriod.CurrentWeek));
                // A week ends one tick before the midnight of the following Monday, so its end is
                // the same whether the week is entered on Wednesday or on Sunday.
                Assert.Equal(new DateTime(2026, 12, 21).AddTicks(-1), DateTimeHelper.GetEndDateForPeriod(wednesday, DateTimePeriod.CurrentWeek));
                // The last day of a leap February still starts its month on the 1st.
                Assert.Equal(new DateTime(2028, 2, 1), DateTimeHelper.GetStartDateForPeriod(new DateTime(2028, 2, 29), DateTimePeriod.CurrentMonth));
                // A month ends one tick before the 1st of the next month, so this February counts
                // 29 days.
                Assert.Equal(new DateTime(2028, 3, 1).AddTicks(-1), DateTimeHelper.GetEndDateForPeriod(new DateTime(2028, 2, 10), DateTimePeriod.CurrentMonth));

                CultureInfo.CurrentCulture = new CultureInfo("en-US"); // weeks start on Sunday
                // In en-US the same Sunday starts a week of its own.
                Assert.Equal(new DateTime(2026, 12, 20), DateTimeHelper.GetStartDateForPeriod(sunday, DateTimePeriod.CurrentWeek));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void RollingPeriods_AreInUtcAroundTheRoundedHour()
        {
            var utc = new DateTime(2026, 12, 16, 10, 20, 0, DateTimeKind.Utc);

            // From 10:20 UTC, the start is 10:30 on the day before and the end is 11:30 on the
            // same day, so the window spans 25 hours and ends half past the next hour.
            Assert.Equal(new DateTime(2026, 12, 15, 10, 30, 0, DateTimeKind.Utc), DateTimeHelper.GetStartDateForPeriod(utc, DateTimePeriod.Last24Hour));
            Assert.Equal(new DateTime(2026, 12, 16, 11, 30, 0, DateTimeKind.Utc), DateTimeHelper.GetEndDateForPeriod(utc, DateTimePeriod.Last24Hour));
            // Last30Days starts exactly 30 days before the given time, with no rounding.
            Assert.Equal(utc.AddDays(-30), DateTimeHelper.GetStartDateForPeriod(utc, DateTimePeriod.Last30Days));
            // Its end is the current UTC time rather than the given one, so the check allows up to
            // a minute of difference.
            Assert.True((DateTime.UtcNow - DateTimeHelper.GetEndDateForPeriod(utc, DateTimePeriod.Last30Days)).Duration() < TimeSpan.FromMinutes(1));
        }
    }
}
