/*
 * Returns midnight of the latest startOfWeek day on or before dt. For example, a Sunday with
 * Monday as the start steps back six days.
 */
using System;

namespace Analytics.Amplitude.Tools
{
    public static class DateTimeExtensions
    {
        public static DateTime StartOfWeek(this DateTime dt, DayOfWeek startOfWeek)
        {
            var diff = (7 + (dt.DayOfWeek - startOfWeek)) % 7;
            return dt.AddDays(-1 * diff).Date;
        }
    }
}
