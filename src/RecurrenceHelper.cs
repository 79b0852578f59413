using System;
using System.Collections.ObjectModel;
using Syncfusion.Blazor.Internal;
using Syncfusion.Blazor.Schedule.Internal;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Provides access to the basic methods of recurrence rule.
    /// </summary>
    public static class RecurrenceHelper
    {
        /// <summary>
        /// Returns the collection of occurrence dates of a recurring event for the specified range of period.
        /// </summary>
        public static ObservableCollection<DateTime> GetRecurrenceDateTimeCollection(string recurrenceRule, string excludedDates,int firstDayOfWeek, DateTime recurrenceStartDate, DateTime? recurrenceEndDate, DateTime? dateRangeStart, DateTime? dateRangeEnd, int? maximumCount)
        {
            if (recurrenceRule == null)
            {
                throw new ArgumentNullException(nameof(recurrenceRule));
            }
            Recurrence globalize = new Recurrence();
            return globalize.GetRecurrenceDates(recurrenceRule, excludedDates, firstDayOfWeek, recurrenceStartDate, recurrenceEndDate, dateRangeStart, dateRangeEnd, maximumCount);
        }
        /// <summary>
        /// Returns the built recurrence summary string for the corresponding recurrence rule.
        /// </summary>
        /// <param name="recurrenceRule">Specifies the recurrence rule string.</param>
        /// <param name="localizer">Specifies the component localization.</param>
        public static string GetRuleSummary(string recurrenceRule, ISyncfusionStringLocalizer localizer)
        {
            return new Recurrence().GetRuleSummary(recurrenceRule, localizer);
        }
    }
}
