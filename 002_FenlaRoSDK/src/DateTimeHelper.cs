/*
 * Computes the first and last instants of calendar periods (day, week, month) and rolling periods
 * (last 24 hours, last 30 days) around a given moment. Both public methods switch on the same
 * periods and repeat the week arithmetic, so a change to one must be mirrored in the other.
 * Calendar periods keep the input's Kind, while rolling ones convert to UTC and snap the 24-hour
 * bounds to hours via RoundToHour.
 */
using System;
using System.Globalization;

namespace FenlaRo.SDK
{
    /// <summary>
    /// Helper class to be used with date and time
    /// </summary>
    public static class DateTimeHelper
    {
        /// <summary>
        /// Get start of DateTime for difference <see cref="DateTimePeriod"/>
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        public static DateTime GetStartDateForPeriod(DateTime dt, DateTimePeriod period)
        {
            int delta;

            switch (period)
            {
                case DateTimePeriod.CurrentDay:
                    return dt.Date;
                case DateTimePeriod.CurrentWeek:
                    // Days back to the culture's first weekday, e.g. Wednesday (3) with Monday (1)
                    // first gives 2; negatives wrap, so Sunday gives -1, then 6.
                    delta = (int)dt.DayOfWeek - (int)CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
                    if (delta < 0) { delta += 7; }
                    dt = dt.AddDays(-1 * delta);
                    return dt.Date;
                case DateTimePeriod.CurrentMonth:
                    dt = dt.Date;
                    dt = dt.AddDays(-1 * dt.Date.Day); // last day of prev. month
                    return dt.AddDays(1);              // start of this month
                case DateTimePeriod.Last24Hour:
                    // E.g. 10:40 UTC floors to 10:00, so the start is 10:30 the day before; with
                    // the end at 11:30 the window spans 25 hours.
                    return RoundToHour(dt.ToUniversalTime(), false).AddHours(-23).AddMinutes(-30);
                case DateTimePeriod.Last30Days:
                    return dt.ToUniversalTime().AddDays(-30);
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Get end of DateTime for difference <see cref="DateTimePeriod"/>
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        public static DateTime GetEndDateForPeriod(DateTime dt, DateTimePeriod period)
        {
            int delta;

            switch (period)
            {
                case DateTimePeriod.CurrentDay:
                    dt = dt.Date;
                    dt = dt.AddDays(1);
                    // Next midnight minus one tick is the day's last instant, so callers can
                    // compare inclusively.
                    return dt.AddTicks(-1);
                case DateTimePeriod.CurrentWeek:
                    delta = (int)dt.DayOfWeek - (int)CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
                    if (delta < 0) { delta += 7; }
                    dt = dt.AddDays(-1 * delta);
                    dt = dt.Date;
                    dt = dt.AddDays(7);
                    return dt.AddTicks(-1);
                case DateTimePeriod.CurrentMonth:
                    dt = dt.Date;
                    // E.g. 15 March plus (31 - 15) days is 31 March, then 1 April minus one tick.
                    dt = dt.AddDays(DateTime.DaysInMonth(dt.Date.Year, dt.Date.Month) - dt.Date.Day);
                    dt = dt.AddDays(1);
                    return dt.AddTicks(-1);
                case DateTimePeriod.Last24Hour:
                    // Half an hour past the next whole hour, so the current time lies inside.
                    return RoundToHour(dt.ToUniversalTime(), true).AddMinutes(+30);
                case DateTimePeriod.Last30Days:
                    // Ignores dt, so this end is the call time whatever dt holds.
                    return DateTime.UtcNow;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Without forceUp this always floors to the hour; with forceUp it always moves to the next
        /// hour, even from an exact hour. 18000000000 ticks is 30 minutes.
        /// </summary>
        private static DateTime RoundToHour(DateTime dt, bool forceUp = false)
        {
            var ticks = dt.Ticks;

            if (forceUp && dt.Minute < 30)
            {
                ticks = dt.Ticks + 18000000000;
            }
            else if (!forceUp && dt.Minute >= 30)
            {
                ticks = dt.Ticks - 18000000000;
            }

            // Adds half an hour before truncating: forceUp at 10:20 reaches 11:20, giving 11:00;
            // plain 10:40 drops to 10:10, reaches 10:40, giving 10:00.
            ticks += 18000000000;

            return new DateTime(ticks - ticks % TimeSpan.TicksPerHour, dt.Kind);
        }
    }
}
