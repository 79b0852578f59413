/*
 * Builds a date that carries the time of day of another date.
 */
using System;

namespace Syncfusion.Blazor.Schedule.Internal
{
    internal static class SchedulerDateUtil
    {
        /// <summary>
        /// Returns the day of <paramref name="date"/> at the time of day of <paramref name="time"/>, or of the date itself.
        /// </summary>
        internal static DateTime NewDateWithTime(DateTime date, DateTime? time = null)
        {
            return date.Date.Add((time ?? date).TimeOfDay);
        }
    }
}
