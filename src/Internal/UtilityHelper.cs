/*
 * Shared constant values of the scheduler.
 */
using System;
using System.Globalization;

namespace Syncfusion.Blazor.Schedule.Internal
{
    internal static class UtilityHelper
    {
        /// <summary>
        /// The smallest date, as invariant text.
        /// </summary>
        internal static readonly string SCHEDULE_DATE_MIN_VALUE = DateTime.MinValue.ToString(CultureInfo.InvariantCulture);
    }
}
