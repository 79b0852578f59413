/*
 * Static helpers for the Scheduler. They cover upserts into dictionaries and lists, and three
 * settable lists of property names that split changes into those that re-fetch events and those
 * that only re-render the layout. They also handle date arithmetic (epoch milliseconds, week and
 * month bounds, work day and work hour tests, min/max ranges), map a view to a CSS class, clone
 * data and compare values for equality. The methods hold no state of their own and can be called
 * in any order.
 */
namespace Syncfusion.Blazor.Schedule.Internal
{
    using System;
    using System.Collections.Generic;
    using System.Dynamic;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Text.Json;

    /// <summary>
    /// A static class for utility functions in Scheduler.
    /// </summary>
    public static class ScheduleUtils
    {
        /// <summary>
        /// Defines a constant value representing the number of milliseconds in one day.
        /// </summary>
        public const int MSPERDAY = 86400000;

        /// <summary>
        /// Updates the value of an existing key or adds the key with the value.
        /// </summary>
        internal static void AddOrUpdateItem(IDictionary<string, object> dict, string key, object propertyValue)
        {
            // Without the key check, Add throws when the key already exists; with it, an existing
            // entry is overwritten and a missing one is added.
            if (dict.ContainsKey(key))
            {
                dict[key] = propertyValue;
            }
            else
            {
                dict.Add(key, propertyValue);
            }
        }

        /// <summary>
        /// A Function to add field list.
        /// </summary>
        internal static int IndexOf<T>(this IEnumerable<T> collection, T item)
        {
            // The whole sequence is copied into a new list on every call, so the search costs a
            // full enumeration plus a linear scan. It uses the default equality and returns -1
            // when the item is absent.
            return collection.ToList().IndexOf(item);
        }

        /// <summary>
        /// The value is appended only when an ordinal-equal string is not already present, which
        /// keeps the list free of duplicates.
        /// </summary>
        internal static void AddOrSkip(List<string> listValue, string propertyValue)
        {
            if (listValue.IndexOf(propertyValue) == -1)
            {
                listValue.Add(propertyValue);
            }
        }

        /// <summary>
        /// Required properties for refreshes the Scheduler.
        /// </summary>
        internal static List<string> RequireRefreshProps { get; set; } = new()
        {
            "StartHour",
            "ShowWeekend",
            "WorkDays",
            "EndHour",
            "WorkHours",
            "Readonly",
            "HeaderRows",
            "ShowWeekNumber",
            "FirstDayOfWeek",
            "FirstMonthOfYear",
            "CurrentView",
            "SelectedDate",
            "Group",
            "Views",
            "TimeScale",
            "Resources",
            "EnableAutoRowHeight",
            "MinDate",
            "MaxDate",
            "MonthsCount",
            "DateFormat",
            "AllowDragAndDrop",
            "AllowResizing",
        };

        /// <summary>
        /// Properties whose change needs the events to be fetched again.
        /// </summary>
        internal static List<string> DataRefreshRequireProps { get; set; } = new()
        {
            "CurrentView",
            "SelectedDate",
            "Views",
            "Group",
            "Resources",
            "ShowWeekend",
            "WorkDays",
            "FirstDayOfWeek",
            "FirstMonthOfYear",
            "MinDate",
            "MaxDate",
            "MonthsCount",
        };

        /// <summary>
        /// Properties whose change needs only the layout to be rendered again.
        /// </summary>
        internal static List<string> LayoutRefreshRequireProps { get; set; } = new()
        {
            "StartHour",
            "EndHour",
            "WorkHours",
            "Readonly",
            "HeaderRows",
            "ShowWeekNumber",
            "TimeScale",
            "EnableAutoRowHeight",
            "DateFormat",
            "AllowDragAndDrop",
            "AllowResizing",
        };

        /// <summary>
        /// The fields are re-stamped as UTC, so the input's Kind is ignored and no offset
        /// conversion happens. Milliseconds below one second are dropped. For example, 1970-01-02
        /// 00:00:00.500 gives 86400000, equal to MSPERDAY.
        /// </summary>
        internal static double GetMilliSeconds(DateTime date)
        {
            return (new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, date.Second, DateTimeKind.Utc) -
                new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
        }

        internal static bool IsWorkDay(DateTime date, int[] workDays)
        {
            // DayOfWeek runs from Sunday as 0 to Saturday as 6. With workDays {1,2,3,4,5},
            // Saturday (6) and Sunday (0) are not work days.
            return Array.IndexOf(workDays, (int)date.DayOfWeek) >= 0;
        }

        /// <summary>
        /// Retrieves the CSS class name associated with the specified view type.
        /// </summary>
        /// <param name="viewName">The view type ( <see cref="Syncfusion.Blazor.Schedule.View"/>) for which to retrieve the CSS class name.</param>
        /// <returns>
        /// A string representing the CSS class name corresponding to the specified view type.
        /// Returns an empty string if the view type is not recognized.
        /// </returns>
        public static string GetViewClass(View viewName)
        {
            // Any View value without a case below falls through and returns this empty string.
            string viewClass = string.Empty;
            switch (viewName)
            {
                case View.Day:
                    viewClass = "e-day-view";
                    break;
                case View.Week:
                    viewClass = "e-week-view";
                    break;
                case View.WorkWeek:
                    viewClass = "e-work-week-view";
                    break;
                case View.Month:
                    viewClass = "e-month-view";
                    break;
                case View.MonthAgenda:
                    viewClass = "e-month-agenda-view";
                    break;
                case View.TimelineDay:
                    viewClass = "e-timeline-day-view";
                    break;
                case View.TimelineWorkWeek:
                    viewClass = "e-timeline-work-week-view";
                    break;
                case View.TimelineWeek:
                    viewClass = "e-timeline-week-view";
                    break;
            }

            return viewClass;
        }

        internal static void SetValue<T>(T typeParam, string fieldName, object fromObj)
        {
            fromObj.SetValue(fieldName, typeParam, false, null);
        }

        internal static void SetValue(object typeParam, string fieldName, object fromObj)
        {
            fromObj.SetValue(fieldName, typeParam, false, null);
        }

        internal static bool IsMinMaxDate(DateTime date, DateTime minDate, DateTime maxDate)
        {
            // The lower bound is inclusive and keeps minDate's time of day. The upper bound uses
            // only maxDate's date plus one day. If maxDate is 10:30 on some day, 23:59 that day is
            // inside the range, but midnight of the next day is not.
            return date >= minDate && date < maxDate.Date.AddDays(1);
        }

        /// <summary>
        /// Retrieves the Hours and Minutes.
        /// </summary>
        /// <param name="startEndTime">The displayed start and end time. e.g. 10:00.</param>
        internal static DateTime GetStartEndTime(string startEndTime)
        {
            // The result is based on today's local midnight, so a null or unparsable input returns
            // midnight today.
            DateTime time = DateTime.Now.Date;
            if (startEndTime != null)
            {
                char[] separator = new[] { ':', ' ' };
                string[] timeDetails = startEndTime.Split(separator);
                // Only exactly two parts are accepted. "10:00" gives today at 10:00, but "10:00
                // AM" splits into three parts and returns midnight. A non-numeric part makes
                // Convert.ToInt32 throw.
                if (timeDetails.Length == 2)
                {
                    time = time.AddHours(Convert.ToInt32(timeDetails[0], CultureInfo.InvariantCulture)).
                        AddMinutes(Convert.ToInt32(timeDetails[1], CultureInfo.InvariantCulture));
                }
            }

            return time;
        }

        internal static T CloneData<T>(T data)
        {
            // The clone is produced by CloneUtils using the static type T, not the runtime type of
            // data.
            return (T)CloneUtils.Clone(data, typeof(T));
        }

        internal static List<T> Clone<T>(List<T> collection)
        {
            // Each item is cloned into a new list. A null collection makes Select throw.
            return collection.Select(item => CloneData(item)).ToList();
        }

        internal static DateTime ResetTime(DateTime date)
        {
            return date.Date;
        }

        internal static DateTime GetWeekFirstDate(DateTime date, double firstDayOfWeek)
        {
            // C# remainder keeps the dividend's sign, so for days 0 to 6 the offset is always
            // between -6 and 0 and never moves forward. For a Wednesday (3) with firstDayOfWeek 1,
            // (1-3-7)%7 = -2, which gives the Monday before. When the days already match, the
            // offset is 0.
            firstDayOfWeek = ((firstDayOfWeek - (int)date.DayOfWeek) + -7) % 7;
            return date.AddDays(firstDayOfWeek);
        }

        internal static DateTime FirstDateOfMonth(DateTime date)
        {
            // The time is discarded and the result has DateTimeKind.Unspecified.
            return new DateTime(date.Year, date.Month, 1);
        }

        internal static DateTime LastDateOfMonth(DateTime date)
        {
            // Going to the first of the next month and stepping back one day handles every month
            // length. February of a leap year gives the 29th.
            return new DateTime(date.Year, date.Month, 1).AddMonths(1).AddDays(-1);
        }

        internal static bool Equals<T>(T oldData, T newData)
        {
            // If either argument is null the result is false, even when both are null.
            if (oldData != null && newData != null)
            {
                if (newData is ExpandoObject || newData is DynamicObject)
                {
                    // Dynamic objects use the default comparer. This is reference equality unless
                    // the type overrides Equals, so two separate expando objects with the same
                    // members are not equal.
                    return EqualityComparer<T>.Default.Equals(oldData, newData);
                }
                else
                {
                    // Other values are serialized to JSON and compared ordinally, so objects with
                    // equal serialized content count as equal even when they are different
                    // instances.
                    return JsonSerializer.Serialize(oldData).Equals(JsonSerializer.Serialize(newData), StringComparison.Ordinal);
                }
            }

            return false;
        }

        internal static bool IsWorkHour(TimeSpan date, TimeSpan start, TimeSpan end, bool isWorkDay)
        {
            // The start is inclusive and the end exclusive. With 09:00 to 18:00, 17:59 is a work
            // hour and 18:00 is not. A non-work day is never a work hour.
            if (date < start || date >= end || !isWorkDay)
            {
                return false;
            }

            return true;
        }

        internal static CellData GetItemFromIndex(List<List<CellData>> collection, int rowIndex, int colIndex)
        {
            // Both indexes are bounds-checked against the outer list and the selected row. A null
            // collection, a null row or an out-of-range index yields null instead of an exception.
            if (collection != null && rowIndex >= 0 && rowIndex < collection.Count)
            {
                var row = collection[rowIndex];
                if (row != null && colIndex >= 0 && colIndex < row.Count)
                {
                    return row[colIndex];
                }
            }

            return null;
        }

        internal static bool IsResourceAvailable(object data)
        {
            bool result = false;
            // A boxed long 0 does not equal the int 0, so 0L needs its own check. Zero values of
            // other numeric types, such as a short 0, return false.
            if (data == null || data.Equals(0) || data.Equals(Guid.Empty) || data.Equals(0L))
            {
                result = true;
            }

            return result;
        }
    }
}
