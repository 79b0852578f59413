/*
 * Turns the schedule's raw items into renderable appointments and answers questions about them.
 * Data comes from the data manager for the rendered date range, or is reused from memory.
 * NonGenericConversion wraps each item in an AppointmentData with time-zone, buffer and all-day
 * adjustments. ProcessData then expands recurring series, separates blocks and, when overlap is
 * disallowed, thins conflicts, storing the results on the parent's EventProcessed and
 * BlockProcessed lists. Those lists feed range and resource filtering, the overlap, buffer and
 * block checks, splitting into day or week pieces, and per-date stacking with "more" markers.
 * SetScheduleHour must run before SplitEvent so clipping uses current visible hours, and
 * IsOverlapRange relies on the snapshot ProcessData takes when overlap is disallowed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Data;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Manages core event handling and data management for the Schedule component.
    /// Handles all-day constraints, overlap detection, recurring event validation, and event processing.
    /// </summary>
    /// <typeparam name="T">Represents the event data type.</typeparam>
    /// <remarks>
    /// Initializes a new instance of the <see cref="EventBase{T}"/> class.
    /// </remarks>
    /// <param name="parent">Reference to the parent component.</param>
    public class EventBase<T>(SfSchedule<T> parent)
    {
        /// <summary>
        /// Set by SplitEvent on each call and read later by CloneEventObject through
        /// ProcessSplitEvent and SplitResEvents. Pieces from a time-slot split are clipped to the
        /// visible hours, while other splits keep whole days.
        /// </summary>
        private bool isTimeSlots;
        /// <summary>
        /// Snapshot of the filtered appointments, taken in ProcessData only when the view disallows
        /// overlap and before conflicting items are removed. IsOverlapRange compares candidates
        /// against this list, so such a ProcessData run must come first.
        /// </summary>
        private List<AppointmentData<T>> processedData;

        /// <summary>
        /// Every setting, field mapping, data list and view this class reads or writes goes through
        /// this reference. Construction fails at once with ArgumentNullException when it is null.
        /// </summary>
        private SfSchedule<T> Parent { get; set; } = parent ?? throw new ArgumentNullException(nameof(parent));

        /// <summary>
        /// Time of day when the visible hours begin, set from the view's StartHour by
        /// SetScheduleHour. Adding it to a date gives that day's first visible moment.
        /// </summary>
        internal TimeSpan ScheduleStart { get; set; }

        /// <summary>
        /// Time of day when the visible hours end. For an EndHour of "24:00" it holds 23:59 and
        /// Minute supplies the last minute, because a time of day stops short of 24:00.
        /// </summary>
        internal TimeSpan ScheduleEnd { get; set; }

        /// <summary>
        /// Either 1 or 0. It is 1 only when EndHour is "24:00", so that date + ScheduleEnd + Minute
        /// lands exactly on the next midnight; every other end hour gives 0.
        /// </summary>
        internal int Minute { get; set; }

        #region Method - Splice
        /// <summary>
        /// Takes and returns the splice of Schedule properties
        /// </summary>
        /// <param name="source">DateTime object.</param>
        /// <param name="start">start value.</param>
        /// <param name="size">Size of the schedule.</param>
        private static List<DateTime> Splice(List<DateTime> source, int start, int size)
        {
            // The items are copied before they are removed, so the returned list keeps their
            // order. Example with 12 dates and size 7: the first call returns 7 and leaves 5. The
            // next call finds Count 5 < 7, so it clears the list and returns those 5.
            List<DateTime> target = [.. source.Skip(start).Take(size)];
            if (source.Count >= size)
            {
                source.RemoveRange(start, size);
            }
            else
            {
                source.Clear();
            }

            return target;
        }
        #endregion

        #region Method - Date in Range
        /// <summary>
        /// Validates if the date is within the start and end;
        /// </summary>
        /// <param name="date">Date value</param>
        /// <param name="start">Schedule start value</param>
        /// <param name="end">Schedule end value</param>
        private static bool DateInRange(DateTime date, DateTime start, DateTime end)
        {
            // Both ends are inclusive, so a date equal to start or end counts as inside.
            return start <= date && date <= end;
        }
        #endregion

        #region Method - CloneEventObject
        /// <summary>
        /// Clones the event object
        /// </summary>
        /// <param name="eventData">Represents the event data.</param>
        /// <param name="start">DateTime value.</param>
        /// <param name="end">DateTime value.</param>
        /// <param name="count">Represents the maximum count of the evnet data.</param>
        /// <param name="isLeft">Boolean to represent left side.</param>
        /// <param name="isRight">Boolean to represent right side.</param>
        private AppointmentData<T> CloneEventObject(AppointmentData<T> eventData, DateTime start, DateTime end, int count, bool isLeft, bool isRight)
        {
            // Each piece starts as a clone of the whole event. Only Count, the times and the span
            // flags are set afterwards, so every other field is whatever Clone produced.
            AppointmentData<T> data = eventData.Clone() as AppointmentData<T>;

            data.Count = count;
            // Time-slot views clip the piece to the visible hours of its first and last day.
            // Example with hours 08:00–18:00 and an event Mon 10:00 to Tue 20:00 split over
            // Mon–Tue: fromTime is Mon 08:00 and toTime is Tue 18:00. The start stays Mon 10:00,
            // the end is cut to Tue 18:00, and IsBottomSpan is true because the event runs past
            // toTime.
            if (isTimeSlots)
            {
                DateTime fromTime = start.Add(ScheduleStart);
                DateTime toTime = end.Add(ScheduleEnd).AddMinutes(Minute);

                data.StartTime = GetStartTime(data, eventData.StartTime, fromTime);
                data.EndTime = GetEndTime(data, eventData.EndTime, toTime);
                // Top span marks a piece that does not show the event's real beginning. That is
                // the case when the split cut it on the left, when the event started before the
                // first visible hour, or when it starts at or past the end-hour boundary computed
                // here.
                data.IsTopSpan = isLeft || eventData.StartTime < fromTime || eventData.StartTime >= (Minute != 0 ? eventData.StartTime.Date.Add(ScheduleEnd).AddDays(1).AddMinutes(-Minute) : eventData.StartTime.Date.Add(ScheduleEnd));
                // Bottom span marks a piece that does not show the real end. That is the case when
                // the piece is cut on the right or the event ends after the last visible moment.
                // It is also the case when the event ends at a non-midnight time no later than the
                // start hour of its end day, for example 06:00 when the day starts at 08:00.
                data.IsBottomSpan = isRight || eventData.EndTime > toTime || (eventData.EndTime != eventData.EndTime.Date && eventData.EndTime <= eventData.EndTime.Date.Add(ScheduleStart));
            }
            else
            {
                // Day-based views keep whole dates for the piece, and the span flags come only
                // from the split itself.
                data.StartTime = start;
                data.EndTime = end;
                data.IsTopSpan = isLeft;
                data.IsBottomSpan = isRight;
            }

            return data;
        }
        #endregion

        #region private methods - GetStartTime
        /// <summary>
        /// Gets start time of an event.
        /// </summary>
        /// <param name="eventData">Event object.</param>
        /// <param name="actualStartTime">DateTime value</param>
        /// <param name="startTime">DateTime value.</param>
        private DateTime GetStartTime(AppointmentData<T> eventData, DateTime actualStartTime, DateTime startTime)
        {
            // Last visible moment of the clipped day: 18:00 for an EndHour of 18:00, or the
            // following midnight when EndHour is "24:00".
            DateTime scheduleEndTime = startTime.Date.Add(ScheduleEnd).AddMinutes(Minute);
            // The clipped start is at or after the real start, so the event began before or at the
            // first visible hour and the piece starts at that hour.
            if (startTime >= actualStartTime)
            {
                return startTime;
            }
            else if (scheduleEndTime <= actualStartTime)
            {
                // The event starts at or after the day's visible end, so nothing of it shows on
                // that day. The piece moves to the next rendered date and Count drops by one.
                // Example with hours 08:00–18:00 and a start of Mon 19:00: the boundary Mon 18:00
                // ≤ 19:00, so if Tue is rendered the piece starts Tue 08:00 and spans one day
                // fewer.
                for (int i = 1; i <= Parent.ActiveView.RenderDates.Count; i++)
                {
                    DateTime nextDay = startTime.AddDays(i);
                    if (Parent.ActiveView.RenderDates.IndexOf(nextDay.Date) != -1)
                    {
                        eventData.Count -= 1;
                        return nextDay;
                    }
                }

                // When no later rendered date exists, the piece falls back to midnight of the
                // clipped day.
                return startTime.Date;
            }

            // The start lies inside the visible hours, so the real start is kept.
            return actualStartTime;
        }
        #endregion

        #region private methods - GetEndTime
        /// <summary>
        /// Gets the end time of an event
        /// </summary>
        /// <param name="eventData">Represents the event data.</param>
        /// <param name="actualEndTime">DateTime value</param>
        /// <param name="endTime">DateTime value.</param>
        private DateTime GetEndTime(AppointmentData<T> eventData, DateTime actualEndTime, DateTime endTime)
        {
            // Visible start of the day the event ends on, for example Tue 08:00 for an end on Tue.
            DateTime scheduleStartTime = actualEndTime.Date.Add(ScheduleStart);
            // The visible end is at or before the real end, so the piece is clipped to the visible
            // end.
            if (endTime <= actualEndTime)
            {
                return endTime;
            }
            else if (eventData.ActualStartTime != actualEndTime && scheduleStartTime >= actualEndTime)
            {
                // This applies only to timed events whose end falls at or before the visible start
                // of the end day and differs from their start. Example with hours 08:00–18:00 and
                // an event Mon 10:00 to Tue 06:00: Tue 08:00 ≥ Tue 06:00, so if Tue is rendered
                // the piece ends Mon 18:00. Count also drops by one, because 06:00 is not
                // midnight.
                if (eventData.IsAllDay.HasValue && !eventData.IsAllDay.Value)
                {
                    for (int i = 1; i <= Parent.ActiveView.RenderDates.Count; i++)
                    {
                        DateTime previousDay = scheduleStartTime.AddDays(-i);
                        if (Parent.ActiveView.RenderDates.IndexOf(scheduleStartTime.Date) != -1)
                        {
                            eventData.Count = actualEndTime.Hour != 0 || actualEndTime.Minute != 0 ? eventData.Count - 1 : eventData.Count;
                            return previousDay.Date.Add(ScheduleEnd);
                        }
                    }

                    // When the end day is not rendered, the piece ends at that day's visible start
                    // hour.
                    return scheduleStartTime;
                }
            }

            // The end lies inside the visible hours, or none of the clipping rules apply, so the
            // real end is kept.
            return actualEndTime;
        }
        #endregion

        #region Method - SetScheduleHour
        /// <summary>
        /// Following method helps to set the schedule start and end hour.
        /// </summary>
        internal void SetScheduleHour()
        {
            // Hours are parsed with the invariant culture, so StartHour and EndHour must be time
            // strings such as "08:00". Only the time of day is kept.
            DateTime scheduleStartHour = Convert.ToDateTime(Parent.ActiveViewOptions.StartHour, CultureInfo.InvariantCulture);
            ScheduleStart = scheduleStartHour.TimeOfDay;
            // "24:00" is stored as 23:59 plus Minute 1, because a time of day stops short of
            // 24:00.
            if (Parent.ActiveViewOptions.EndHour == "24:00")
            {
                // Midnight minus one minute has a time of day of 23:59; the date part is
                // discarded.
                DateTime scheduleEndHour = DateTime.Now.Date.AddMinutes(-1);
                ScheduleEnd = scheduleEndHour.TimeOfDay;
                Minute = 1;
            }
            else
            {
                scheduleStartHour = Convert.ToDateTime(Parent.ActiveViewOptions.EndHour, CultureInfo.InvariantCulture);
                ScheduleEnd = scheduleStartHour.TimeOfDay;
                Minute = 0;
            }
        }
        #endregion
        #region DataManager
        /// <summary>
        /// Refreshes the DataManager used within the schedule control.
        /// </summary>
        /// <returns>Task.</returns>
        public async Task RefreshDataManager()
        {
            // IsPreventDataFetch is a one-shot flag and is cleared here. When in-memory event or
            // block lists exist, they are merged and rendered without querying the data manager.
            // When both lists are null, the method falls through to a normal fetch.
            if (Parent.UIStateValues.IsPreventDataFetch)
            {
                Parent.UIStateValues.IsPreventDataFetch = false;
                if (Parent.EventsData != null || Parent.BlockData != null)
                {
                    List<T> eventsData = [];
                    if (Parent.EventsData != null)
                    {
                        eventsData.AddRange(Parent.EventsData);
                    }

                    if (Parent.BlockData != null)
                    {
                        eventsData.AddRange(Parent.BlockData);
                    }

                    // On this in-memory path the popup's day list is emptied, whereas the fetch
                    // path below refreshes the popup instead.
                    Parent.MoreEventPopupRef?.CurrentDayEvents?.Clear();
                    await DataManagerSuccess(eventsData).ConfigureAwait(true);
                    return;
                }
            }

            try
            {
                // The spinner is shown before the fetch. Only the failure path below hides it
                // here.
                await Parent.ShowSpinnerAsync().ConfigureAwait(true);

                // The query covers every rendered date, from the first date to midnight after the
                // last. A Sun–Sat week asks for Sun 00:00 up to the following Sun 00:00. With no
                // rendered dates, FirstOrDefault gives DateTime.MinValue.
                DateTime startDate = Parent.ActiveView.RenderDates.FirstOrDefault();
                DateTime endDate = Parent.ActiveView.RenderDates.LastOrDefault().AddDays(1);

                object result = await Parent.EventSettings.DataManager.ExecuteQuery<T>(GenerateQuery(startDate, endDate)).ConfigureAwait(true);

                // The component may be disposed while the query is awaited; in that case the
                // result is dropped.
                if (Parent.IsDestroyed)
                {
                    return;
                }

                // A null result becomes an empty list, so rendering still runs and clears earlier
                // items. Any other result must be a sequence of objects castable to T.
                IEnumerable<T> resultData = result == null ? new List<T>() : ((IEnumerable<object>)result).Cast<T>();
                await DataManagerSuccess(resultData).ConfigureAwait(true);

                // An open more-events popup is refreshed so its list reflects the newly loaded
                // data.
                if (Parent.MoreEventPopupRef?.CurrentDayEvents?.Count > 0)
                {
                    await Parent.MoreEventPopupRef.RefreshMoreEventPopup().ConfigureAwait(true);
                }
            }
            catch (Exception ex)
            {
                // Ignore the changes if control destroyes before fetching result from API.
                if (Parent.IsDestroyed)
                {
                    // Failures after disposal are swallowed without notifying anyone.
                    return;
                }

                // For a live component the spinner is hidden and OnActionFailure is raised. The
                // exception is then rethrown with its original stack, so the caller still sees the
                // error.
                await Parent.HideSpinnerAsync().ConfigureAwait(true);
                await DataManagerFailure(ex).ConfigureAwait(true);
                throw;
            }
        }
        #endregion

        #region Query
        /// <summary>
        /// Generate Query for scheduler.
        /// </summary>
        /// <param name="start">DateTime value.</param>
        /// <param name="end">DateTime value.</param>
        internal Query GenerateQuery(DateTime start, DateTime end)
        {
            // Starts from the configured query's Clone(), or from a new Query when none is set.
            // Every parameter and filter below is added to that instance.
            Query query = Parent.EventSettings.Query?.Clone() ?? new Query();
            // Lazy loading with virtual scrolling under resource grouping sends, for each resource
            // level, the ids of the rows currently rendered as a parameter named after that
            // level's field.
            if (Parent.ActiveViewOptions != null && Parent.ActiveViewOptions.EnableLazyLoading && Parent.ActiveViewOptions.AllowVirtualScrolling
                && Parent.ActiveViewOptions.Group.Resources?.Length > 0)
            {
                // One set per resource level removes repeated ids. Rendered rows with GroupOrder
                // ["1","3"] and ["1","4"] yield "1" for level 0, and "3" and "4" joined by a comma
                // for level 1.
                HashSet<string>[] renderedResourceOrders = new HashSet<string>[Parent.ResourceBase.ResourceCollection.Count];
                for (int i = 0; i < Parent.ResourceBase.ResourceCollection.Count; i++)
                {
                    renderedResourceOrders[i] = [];
                }

                for (int k = 0; k < Parent.ResourceBase.RenderedResource.Count; k++)
                {
                    // Gather the resource order for  all rendered hierarchy levels
                    for (int i = 0; i < Parent.ResourceBase.ResourceCollection.Count; i++)
                    {
                        string resource = Parent.ResourceBase.RenderedResource[k].GroupOrder.ElementAtOrDefault(i);
                        // Rows shallower than a level have no entry at that position and add
                        // nothing for it.
                        if (!string.IsNullOrEmpty(resource))
                        {
                            renderedResourceOrders[i].Add(resource);
                        }
                    }
                }

                for (int j = 0; j < Parent.ResourceBase.ResourceCollection.Count; j++)
                {
                    query.AddParams(Parent.ResourceBase.ResourceCollection[j].Field, string.Join(",", renderedResourceOrders[j]));
                }
            }

            // With a schedule time zone, both range boundaries move from that zone to the
            // machine's local zone. The Unspecified copy drops sub-second parts and lets
            // ConvertTime accept an explicit source zone. The original Kind is restored on the
            // result.
            if (!string.IsNullOrEmpty(Parent.Timezone) && Parent.TimezoneInfo != null)
            {
                DateTimeKind kind = start.Kind;
                DateTime utcStart = new(start.Year, start.Month, start.Day, start.Hour, start.Minute, start.Second, DateTimeKind.Unspecified);
                DateTime utcEnd = new(end.Year, end.Month, end.Day, end.Hour, end.Minute, end.Second, DateTimeKind.Unspecified);
                start = new DateTime(TimeZoneInfo.ConvertTime(utcStart, Parent.TimezoneInfo, TimeZoneInfo.Local).Ticks, kind);
                end = new DateTime(TimeZoneInfo.ConvertTime(utcEnd, Parent.TimezoneInfo, TimeZoneInfo.Local).Ticks, kind);
            }

            // With filters included, the range is sent as a where-clause on the mapped start and
            // end fields instead of as StartDate/EndDate parameters.
            if (Parent.EventSettings.IncludeFiltersInQuery)
            {
                EventFieldsMapping eventFields = Parent.EventFields;
                // Activator.CreateInstance<T>() needs a public parameterless constructor. The
                // instance is used only to look up the recurrence-rule property by name.
                T actualDataType = Activator.CreateInstance<T>();
                // Three conditions are joined with And: start ≥ range start, end ≥ range start and
                // start < range end. Then, through Or, a second pair is added: start ≤ range start
                // and end > range start.
                WhereFilter filter = new WhereFilter() { Field = eventFields.StartTime, Operator = Operator.GreaterThanOrEquals.ToString().ToLower(CultureInfo.InvariantCulture), value = start }
                                    .And(new WhereFilter() { Field = eventFields.EndTime, Operator = Operator.GreaterThanOrEquals.ToString().ToLower(CultureInfo.InvariantCulture), value = start })
                                    .And(new WhereFilter() { Field = eventFields.StartTime, Operator = Operator.LessThan.ToString().ToLower(CultureInfo.InvariantCulture), value = end })
                                    .Or(new WhereFilter() { Field = eventFields.StartTime, Operator = Operator.LessThanOrEquals.ToString().ToLower(CultureInfo.InvariantCulture), value = start }
                                    .And(new WhereFilter() { Field = eventFields.EndTime, Operator = Operator.GreaterThan.ToString().ToLower(CultureInfo.InvariantCulture), value = start }));

                WhereFilter recurringFilter = null;
                // When T has a property named by the recurrence-rule mapping, a condition on that
                // field is joined with Or to the range filter. Otherwise the range filter is used
                // alone.
                if (actualDataType != null && actualDataType.GetType().GetProperty(eventFields.RecurrenceRule) != null)
                {
                    recurringFilter = new WhereFilter { Field = eventFields.RecurrenceRule, Operator = Operator.NotEqual.ToString().ToLower(CultureInfo.InvariantCulture), value = null }
                    .And(new WhereFilter { Field = eventFields.RecurrenceRule, Operator = Operator.NotEqual.ToString().ToLower(CultureInfo.InvariantCulture), value = string.Empty });
                }

                WhereFilter filterQuery = recurringFilter != null ? filter.Or(recurringFilter) : filter;
                return query.Where(filterQuery);
            }
            else
            {
                // Without filters the range travels as StartDate and EndDate parameters, formatted
                // as UTC with milliseconds and a trailing Z. ToUniversalTime treats an Unspecified
                // value as local time.
                query.AddParams("StartDate", start.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture));
                query.AddParams("EndDate", end.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture));
                return query;
            }
        }
        #endregion

        #region Event Implementation
        /// <summary>
        /// The order matters. DataBinding sees the raw result first as a materialized list, then
        /// the active view renders it, and DataBound fires only after that rendering has been
        /// awaited.
        /// </summary>
        private async Task DataManagerSuccess(IEnumerable<T> result)
        {
            if (Parent.Delegates != null && Parent.Delegates.DataBinding.HasDelegate)
            {
                await Parent.Delegates.DataBinding.InvokeAsync(new DataBindingEventArgs<T>() { Result = result.ToList() }).ConfigureAwait(true);
            }

            if (Parent.ActiveView != null)
            {
                // The sequence is handed over as IEnumerable<object>. For a reference-type T the
                // covariant conversion keeps the same sequence.
                await Parent.ActiveView.DataReady(result as IEnumerable<object>)
                                    .ConfigureAwait(true);
            }

            if (Parent.Delegates != null && Parent.Delegates.DataBound.HasDelegate)
            {
                await Parent.Delegates.DataBound.InvokeAsync(new DataBoundEventArgs<T>()).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// This only notifies listeners; rethrowing is left to RefreshDataManager.
        /// </summary>
        private async Task DataManagerFailure(Exception exception)
        {
            if (Parent.Delegates != null && Parent.Delegates.OnActionFailure.HasDelegate)
            {
                await Parent.Delegates.OnActionFailure.InvokeAsync(new ActionEventArgs<T>() { Error = exception }).ConfigureAwait(true);
            }
        }
        #endregion

        #region Method - NonGenericConversion
        /// <summary>
        /// Processes events from raw data source and prepares them for scheduler rendering.
        /// </summary>
        /// <param name="eventsData">Raw data source events as generic items.</param>
        /// <param name="isPreventActualDataUpdate">Flag to prevent updates to original data source.</param>
        /// <param name="isPreventConversion">Flag to prevent timezone conversion on event objects.</param>
        /// <returns>List of converted appointments.</returns>
        /// <remarks>
        /// Events whose start time is later than their end time are skipped.
        /// All-day events are aligned to whole days.
        /// </remarks>
        internal List<AppointmentData<T>> NonGenericConversion(IEnumerable<T> eventsData, bool isPreventActualDataUpdate = false, bool isPreventConversion = false)
        {
            // Every raw item passes through here once per call. Items whose raw start is after
            // their raw end are dropped before any conversion, so they never reach rendering or
            // the checks.
            EventFieldsMapping fieldMapping = Parent.EventFields;
            List<AppointmentData<T>> eventCollection = [];

            foreach (T eventData in eventsData)
            {
                // time zone conversion
                string startTimezone = Convert.ToString(Parent.GetValue(fieldMapping.StartTimezone, eventData), CultureInfo.InvariantCulture);
                string endTimezone = Convert.ToString(Parent.GetValue(fieldMapping.EndTimezone, eventData), CultureInfo.InvariantCulture);
                // When IsAllDay is set, time-zone conversion is bypassed and the item is later
                // snapped to whole days. A null value converts to false.
                bool isAllDay = Convert.ToBoolean(Parent.GetValue(fieldMapping.IsAllDay, eventData), CultureInfo.InvariantCulture);

                // parsing start time and end time
                DateTime processStartTime = Convert.ToDateTime(Parent.GetValue(fieldMapping.StartTime, eventData), CultureInfo.InvariantCulture);
                // Times are read with Convert.ToDateTime and the invariant culture, so string
                // values must use invariant formatting. A null value becomes DateTime.MinValue.
                DateTime processEndTime = Convert.ToDateTime(Parent.GetValue(fieldMapping.EndTime, eventData), CultureInfo.InvariantCulture);

                // prevent block events with invalid time
                if (processStartTime <= processEndTime)
                {
                    // The start converts with its own zone first and the end zone as fallback; the
                    // end does the reverse. An item with only one zone set therefore still
                    // converts both times. ActualAppointment holds ScheduleUtils.CloneData of the
                    // item, and the later SetValue calls write into that object.
                    AppointmentData<T> data = new()
                    {
                        Subject = Convert.ToString(Parent.GetValue(fieldMapping.Subject, eventData), CultureInfo.InvariantCulture),
                        Location = Convert.ToString(Parent.GetValue(fieldMapping.Location, eventData), CultureInfo.InvariantCulture),
                        StartTime = isPreventConversion ? processStartTime : ConvertTimeToAppointmentTimezone(processStartTime, startTimezone, endTimezone, false, isAllDay),
                        EndTime = isPreventConversion ? processEndTime : ConvertTimeToAppointmentTimezone(processEndTime, endTimezone, startTimezone, false, isAllDay),
                        IsBlock = Convert.ToBoolean(Parent.GetValue(fieldMapping.IsBlock, eventData), CultureInfo.InvariantCulture),
                        IsReadonly = Convert.ToBoolean(Parent.GetValue(fieldMapping.IsReadonly, eventData), CultureInfo.InvariantCulture),
                        IsAllDay = isAllDay,
                        RecurrenceRule = Convert.ToString(Parent.GetValue(fieldMapping.RecurrenceRule, eventData), CultureInfo.InvariantCulture),
                        ActualAppointment = ScheduleUtils.CloneData(eventData),
                        BufferBefore = Parent.EventSettings.EnableBuffer ? NormalizeBufferValue(Parent.GetValue(fieldMapping.BufferBefore, eventData)) : 0,
                        BufferAfter = Parent.EventSettings.EnableBuffer ? NormalizeBufferValue(Parent.GetValue(fieldMapping.BufferAfter, eventData)) : 0
                    };

                    // Conversion can shift the two ends by different offsets when they use
                    // separate zones. In that case the end is pulled up to the start rather than
                    // left before it.
                    if (data.StartTime > data.EndTime)
                    {
                        data.EndTime = data.StartTime;
                    }

                    // Normalized buffer minutes are written back to the raw copy.
                    // FindOverlappingData reads BufferBefore and BufferAfter from the raw item and
                    // unboxes them as int, so they must hold clean ints.
                    if (Parent.EventSettings.EnableBuffer)
                    {
                        ScheduleUtils.SetValue(data.BufferBefore, Parent.EventFields.BufferBefore, data.ActualAppointment);
                        ScheduleUtils.SetValue(data.BufferAfter, Parent.EventFields.BufferAfter, data.ActualAppointment);
                    }

                    // Actual times are captured after conversion but before the all-day snap.
                    // Overlap and buffer checks therefore use the real converted times, while
                    // display uses whole days.
                    data.ActualStartTime = data.StartTime;
                    data.ActualEndTime = data.EndTime;

                    // Unless prevented, the converted times are also written into the raw copy, so
                    // raw-field readers see the same times as the wrapper.
                    if (!isPreventActualDataUpdate && data.ActualAppointment != null)
                    {
                        ScheduleUtils.SetValue(data.StartTime, Parent.EventFields.StartTime, data.ActualAppointment);
                        ScheduleUtils.SetValue(data.EndTime, Parent.EventFields.EndTime, data.ActualAppointment);
                    }

                    // All-day snap examples: raw Mon 09:00 to Wed 10:00 becomes Mon 00:00 to Thu
                    // 00:00, and raw Mon 00:00 to Mon 00:00 becomes Mon to Tue 00:00. Raw Mon
                    // 00:00 to Wed 00:00 keeps its Wed 00:00 end, because the dates differ and the
                    // end has no time of day.
                    if (isAllDay)
                    {
                        data.StartTime = data.StartTime.Date;

                        // Set missing end date for full-day events
                        if (processStartTime.Date.Equals(processEndTime.Date) || processEndTime.Date < processEndTime)
                        {
                            data.EndTime = data.EndTime.Date.AddDays(1);
                        }
                    }

                    eventCollection.Add(data);
                }
            }

            return eventCollection;
        }
        #endregion

        #region Method - ProcessData
        /// <summary>
        /// Method to process the events
        /// </summary>
        /// <param name="events">Represents the list of appointment datas.</param>
        internal async Task<List<AppointmentData<T>>> ProcessData(List<AppointmentData<T>> events)
        {
            // The view range runs from the first rendered date to the last tick of the last
            // rendered date.
            DateTime viewStart = Parent.ActiveView.RenderDates.FirstOrDefault();
            DateTime viewEnd = Parent.ActiveView.RenderDates.LastOrDefault().AddDays(1).AddTicks(-1);

            List<AppointmentData<T>> eventsData = [];
            // EventProcessed is reset here and reassigned below, so anything reading it in between
            // sees an empty list.
            Parent.EventProcessed = [];
            List<AppointmentData<T>> blockData = [];

            for (int i = 0; i < events.Count; i++)
            {
                AppointmentData<T> data = events[i];
                if (string.IsNullOrEmpty(data.RecurrenceRule))
                {
                    // Empty rules become null, so the series test below treats an empty string and
                    // null alike.
                    data.RecurrenceRule = null;
                }

                object recurID = Parent.GetValue(Parent.EventFields.RecurrenceID, data.ActualAppointment);
                // Only a series master is expanded: it has a rule, and its RecurrenceID is null or
                // 0. Edited occurrences carry a RecurrenceID and are processed as single items.
                // Each expanded occurrence gets its UniqueId in CloneRecurrenceAppointment.
                if ((data.RecurrenceRule != null) && ((recurID == null) || (int.TryParse(recurID.ToString(), out int intValue) && intValue == 0)))
                {
                    GetRecurrenceAppointments(data, viewStart, viewEnd).ForEach(occurrence => ProcessAppointments(occurrence, eventsData, blockData));
                }
                else
                {
                    // Non-recurring items get a fresh UniqueId on every run, so identity by
                    // UniqueId holds only within one processing pass.
                    data.UniqueId = Guid.NewGuid();
                    ProcessAppointments(data, eventsData, blockData);
                }
            }

            // Only appointments are range-filtered and sorted here; blocks keep every occurrence
            // found.
            Parent.EventProcessed = [.. await FilterEvents(viewStart, viewEnd, eventsData).ConfigureAwait(true)];

            // With overlap disallowed, items are walked in sorted order. An item that conflicts
            // with one already kept is dropped, unless it qualifies to replace that item.
            if (!Parent.ActiveViewOptions.AllowOverlap)
            {
                // This snapshot is taken before thinning and is used later by IsOverlapRange.
                processedData = Parent.EventProcessed;
                List<AppointmentData<T>> overlapEvents = [];
                bool isResourceGroup = Parent.ResourceBase.ResourceCollection?.Count > 0 && Parent.ActiveViewOptions.Group.Resources?.Length > 0;
                AppointmentData<T> actualData = new();
                bool useBufferRange = IsBufferOverlapEnabled();

                foreach (AppointmentData<T> item in Parent.EventProcessed)
                {
                    // Finds the first kept item that overlaps. Time views with buffers enabled use
                    // buffer-extended ranges.
                    actualData = FindOverlappingData(item.ActualAppointment, overlapEvents, item, useBufferRange);

                    if (actualData == null)
                    {
                        overlapEvents.Add(item);
                        continue;
                    }

                    // Replacement happens only when no SortBy field is set. The newcomer replaces
                    // the kept item when it is all-day, or when it starts at the same moment and
                    // lasts longer. Example: kept A 09:00–10:00 is replaced by B 09:00–11:00, and
                    // then C 09:30–10:00, which overlaps B, is dropped. With SortBy set, the first
                    // kept item always wins.
                    if (string.IsNullOrEmpty(Parent.EventSettings.SortBy))
                    {
                        TimeSpan itemDuration = useBufferRange
                            ? (GetEffectiveEnd(item) - GetEffectiveStart(item))
                            : (item.ActualEndTime - item.ActualStartTime);
                        TimeSpan actualDuration = useBufferRange
                            ? (GetEffectiveEnd(actualData) - GetEffectiveStart(actualData))
                            : (actualData.ActualEndTime - actualData.ActualStartTime);
                        DateTime itemEffectiveStart = useBufferRange ? GetEffectiveStart(item) : item.ActualStartTime;
                        DateTime actualEffectiveStart = useBufferRange ? GetEffectiveStart(actualData) : actualData.ActualStartTime;

                        if ((itemDuration > actualDuration && itemEffectiveStart.Equals(actualEffectiveStart))
                            || item.IsAllDay.GetValueOrDefault())
                        {
                            overlapEvents.Remove(actualData);
                            overlapEvents.Add(item);
                        }
                    }
                }

                // The thinned list becomes the set of appointments to render.
                Parent.EventProcessed = overlapEvents;
            }

            Parent.BlockProcessed = blockData;

            // Resource ids are stamped on both events and blocks for the later per-resource
            // filtering.
            SetGroupOrder([.. Parent.EventProcessed.Concat(Parent.BlockProcessed)]);
            // Returns every non-block item built in this pass, before range filtering and
            // thinning. The filtered results live on the parent.
            return eventsData;
        }
        #endregion

        #region Method - FindOverlappingData
        /// <summary>
        /// Method to find the overlapping data
        /// </summary>
        /// <param name="eventData">Represents the event data.</param>
        /// <param name="eventList">Represents the event list of appointments.</param>
        /// <param name="outerEventdata">Represents the appointment data.</param>
        internal AppointmentData<T> FindOverlappingData(T eventData, List<AppointmentData<T>> eventList, AppointmentData<T> outerEventdata = null, bool useBufferRange = false)
        {
            // Grouping counts only when resources are defined and the view groups by them. A
            // conflict then also requires the same value in the deepest resource field.
            bool isResourceGroup = Parent.ResourceBase.ResourceCollection?.Count > 0 && Parent.ActiveViewOptions.Group.Resources?.Length > 0;
            string uniqueElement = string.Empty;
            if (outerEventdata != null)
            {
                // The Id is unboxed as int, so the mapped Id must be an int here. An Id of 0
                // switches matching to the wrapper's UniqueId and its StartTime/EndTime.
                uniqueElement = (int)Parent.GetValue(Parent.EventFields.Id, outerEventdata.ActualAppointment) == 0 ? outerEventdata.UniqueId.ToString() : "";
            }

            // Otherwise the times come from the raw item. NonGenericConversion has already
            // rewritten those to converted times, unless that update was prevented.
            DateTime startTime = (DateTime)Parent.GetValue(Parent.EventFields.StartTime, eventData);
            DateTime endTime = (DateTime)Parent.GetValue(Parent.EventFields.EndTime, eventData);

            if (!isResourceGroup)
            {
                // All comparisons use strict < and >, so items that only touch do not conflict.
                // One ending at 10:00 and another starting at 10:00 both pass.
                if (!string.IsNullOrEmpty(uniqueElement))
                {
                    // Buffer example: A 09:00–10:00 with BufferAfter 15 conflicts with B
                    // 10:10–11:00, because A's effective end of 10:15 is after B's 10:10 start.
                    if (useBufferRange)
                    {
                        AppointmentData<T> outerBuffer = outerEventdata;
                        return eventList.Find(x => GetEffectiveStart(outerBuffer) < GetEffectiveEnd(x)
                            && GetEffectiveEnd(outerBuffer) > GetEffectiveStart(x)
                            && outerEventdata.UniqueId.ToString() != x.UniqueId.ToString());
                    }

                    return eventList.Find(x => outerEventdata.StartTime < x.EndTime && outerEventdata.EndTime > x.StartTime && outerEventdata.UniqueId.ToString() != x.UniqueId.ToString());
                }
                else
                {
                    if (useBufferRange)
                    {
                        // Buffers come from the raw item and are unboxed as int. With buffers
                        // enabled, NonGenericConversion wrote normalized ints there.
                        int bufferBefore = (int)Parent.GetValue(Parent.EventFields.BufferBefore, eventData);
                        int bufferAfter = (int)Parent.GetValue(Parent.EventFields.BufferAfter, eventData);
                        DateTime effectiveStart = startTime.AddMinutes(-bufferBefore);
                        DateTime effectiveEnd = endTime.AddMinutes(bufferAfter);

                        return eventList.Find(x => effectiveStart < GetEffectiveEnd(x)
                            && effectiveEnd > GetEffectiveStart(x)
                            && !((int)Parent.GetValue(Parent.EventFields.Id, x.ActualAppointment) == (int)Parent.GetValue(Parent.EventFields.Id, eventData)));
                    }

                    // Items with the same Id never conflict. Cloned occurrences keep the master's
                    // Id, so occurrences of one series are not compared with each other.
                    return eventList.Find(x => startTime < x.ActualEndTime && endTime > x.ActualStartTime && !((int)Parent.GetValue(Parent.EventFields.Id, x.ActualAppointment) == (int)Parent.GetValue(Parent.EventFields.Id, eventData)));
                }
            }
            else
            {
                // Same four cases as above, but each match must also have the same value as the
                // candidate in the deepest resource field.
                if (!string.IsNullOrEmpty(uniqueElement))
                {
                    if (useBufferRange)
                    {
                        AppointmentData<T> outerBuffer = outerEventdata;
                        return eventList.Find(x => GetEffectiveStart(outerBuffer) < GetEffectiveEnd(x)
                            && GetEffectiveEnd(outerBuffer) > GetEffectiveStart(x)
                            && outerEventdata.UniqueId.ToString() != x.UniqueId.ToString()
                            && Parent.GetObject(Parent.ResourceBase.ResourceCollection.LastOrDefault().Field, x.ActualAppointment).Equals(Parent.GetObject(Parent.ResourceBase.ResourceCollection.LastOrDefault().Field, eventData)));
                    }

                    return eventList.Find(x => outerEventdata.StartTime < x.EndTime && outerEventdata.EndTime > x.StartTime && outerEventdata.UniqueId.ToString() != x.UniqueId.ToString() && Parent.GetObject(Parent.ResourceBase.ResourceCollection.LastOrDefault().Field, x.ActualAppointment).Equals(Parent.GetObject(Parent.ResourceBase.ResourceCollection.LastOrDefault().Field, eventData)));
                }
                else
                {
                    if (useBufferRange)
                    {
                        int bufferBefore = (int)Parent.GetValue(Parent.EventFields.BufferBefore, eventData);
                        int bufferAfter = (int)Parent.GetValue(Parent.EventFields.BufferAfter, eventData);
                        DateTime effectiveStart = startTime.AddMinutes(-bufferBefore);
                        DateTime effectiveEnd = endTime.AddMinutes(bufferAfter);

                        return eventList.Find(x => effectiveStart < GetEffectiveEnd(x)
                            && effectiveEnd > GetEffectiveStart(x)
                            && (int)Parent.GetValue(Parent.EventFields.Id, x.ActualAppointment) != (int)Parent.GetValue(Parent.EventFields.Id, eventData)
                            && Parent.GetObject(Parent.ResourceBase.ResourceCollection.LastOrDefault().Field, x.ActualAppointment).Equals(Parent.GetObject(Parent.ResourceBase.ResourceCollection.LastOrDefault().Field, eventData)));
                    }

                    return eventList.Find(x => startTime < x.ActualEndTime && endTime > x.ActualStartTime && (int)Parent.GetValue(Parent.EventFields.Id, x.ActualAppointment) != (int)Parent.GetValue(Parent.EventFields.Id, eventData) && Parent.GetObject(Parent.ResourceBase.ResourceCollection.LastOrDefault().Field, x.ActualAppointment).Equals(Parent.GetObject(Parent.ResourceBase.ResourceCollection.LastOrDefault().Field, eventData)));
                }
            }
        }
        #endregion

        #region Method - IsBufferOverlapRange
        /// <summary>
        /// Checks if an event range has buffer overlap conflicts with other events (async version)
        /// </summary>
        /// <param name="eventsData">Represents the event collection.</param>
        /// <param name="currentAction">Represents the current action.</param>
        internal async Task<bool> IsBufferOverlapRange(List<T> eventsData, CurrentAction? currentAction = default)
        {
            // Without buffers on a time-based view there is nothing buffer-specific to check.
            if (!IsBufferOverlapEnabled())
            {
                return false;
            }

            List<AppointmentData<T>> data = NonGenericConversion(eventsData);
            List<AppointmentData<T>> dataCol = [];
            bool isTimelineBufferAlert = false;
            bool isResourceGroup = Parent.ResourceBase.ResourceCollection?.Count > 0 && Parent.ActiveViewOptions.Group.Resources?.Length > 0;
            AppointmentData<T> actualData = new();
            bool useBufferRange = IsBufferOverlapEnabled();

            foreach (AppointmentData<T> item in data)
            {
                // Handle recurring events
                if (!string.IsNullOrEmpty(item.RecurrenceRule) &&
                    !(item.RecurrenceID.HasValue && item.RecurrenceID != (int)Parent.GetValue(Parent.EventFields.Id, item.ActualAppointment)) &&
                    (Parent.GetValue(Parent.EventFields.RecurrenceID, item.ActualAppointment) == null ||
                    currentAction == CurrentAction.EditSeries))
                {
                    // Series masters, and any item when the whole series is being edited, are
                    // expanded into every occurrence their rule yields, with no range. An
                    // occurrence whose RecurrenceID differs from its own Id is checked alone.
                    dataCol = GetRecurrenceAppointments(item);
                }
                else
                {
                    dataCol.Add(item);
                }

                foreach (AppointmentData<T> data1 in dataCol)
                {
                    // Calculate effective time range
                    DateTime candidateStart = GetEffectiveStart(data1);
                    // The effective range widens the candidate by its buffers. For example,
                    // 10:00–11:00 with 15 minutes on each side becomes 09:45–11:15.
                    DateTime candidateEnd = GetEffectiveEnd(data1);

                    List<AppointmentData<T>> overlaps;

                    if (!isResourceGroup)
                    {
                        // No-resource grouping: use buffer-aware check across events
                        overlaps = [.. Parent.EventProcessed.Where(x => candidateStart < GetEffectiveEnd(x) && candidateEnd > GetEffectiveStart(x) && !((int)Parent.GetValue(Parent.EventFields.Id, x.ActualAppointment) == (int)Parent.GetValue(Parent.EventFields.Id, data1.ActualAppointment)))];
                    }
                    else
                    {
                        // Resource grouping: use buffer-aware check but also match resources
                        overlaps = [.. Parent.EventProcessed.Where(x => candidateStart < GetEffectiveEnd(x) && candidateEnd > GetEffectiveStart(x) && (int)Parent.GetValue(Parent.EventFields.Id, x.ActualAppointment) != (int)Parent.GetValue(Parent.EventFields.Id, data1.ActualAppointment) && Parent.GetObject(Parent.ResourceBase.ResourceCollection.LastOrDefault().Field, x.ActualAppointment).Equals(Parent.GetObject(Parent.ResourceBase.ResourceCollection.LastOrDefault().Field, data1)))];
                    }

                    // If overlaps are determined by explicit buffer metadata, flag and exit. Otherwise, also fall back to core overlap detection for robustness.
                    if (overlaps != null && overlaps.Count > 0)
                    {
                        // The first conflict with a rendered appointment of another Id stops the
                        // inner loop, and the flag then stops the outer loop.
                        isTimelineBufferAlert = true;
                        break;
                    }

                    // Fallback: also consider default overlap detection which may account for other edge cases
                    if (FindOverlappingData(data1.ActualAppointment, Parent.EventProcessed, null, useBufferRange) != null)
                    {
                        // A second test through FindOverlappingData with buffer ranges. It does
                        // not break the inner loop, but the flag still ends the outer loop after
                        // the current item.
                        isTimelineBufferAlert = true;
                    }
                }

                if (isTimelineBufferAlert)
                {
                    break;
                }
            }

            return isTimelineBufferAlert;
        }
        #endregion

        #region Method - IsOverlapRange
        /// <summary>
        /// Checks if an event range overlaps with other events (async version)
        /// </summary>
        /// <param name="eventsData">Represents the event collection.</param>
        /// <param name="currentAction">Represents the current action.</param>
        internal async Task<bool> IsOverlapRange(List<T> eventsData, CurrentAction? currentAction = default)
        {
            // Candidates are converted and expanded as in IsBufferOverlapRange, but the ranges
            // here ignore buffers.
            List<AppointmentData<T>> data = NonGenericConversion(eventsData);
            List<AppointmentData<T>> dataCol = [];
            List<T> overlapDataCol = [];
            List<T> overlapData = [];
            AppointmentData<T> actualData = new();
            bool isOverlapAlert = false;
            bool isResourceGroup = Parent.ResourceBase.ResourceCollection?.Count > 0 && Parent.ActiveViewOptions.Group.Resources?.Length > 0;

            foreach (AppointmentData<T> item in data)
            {
                // Handle recurring events
                if (!string.IsNullOrEmpty(item.RecurrenceRule) &&
                    !(item.RecurrenceID.HasValue && item.RecurrenceID != (int)Parent.GetValue(Parent.EventFields.Id, item.ActualAppointment)) &&
                    (Parent.GetValue(Parent.EventFields.RecurrenceID, item.ActualAppointment) == null ||
                    currentAction == CurrentAction.EditSeries))
                {
                    dataCol = GetRecurrenceAppointments(item);
                }
                else
                {
                    dataCol.Add(item);
                }

                foreach (AppointmentData<T> data1 in dataCol)
                {
                    if (!isResourceGroup)
                    {
                        // Collects raw items from the pre-thinning snapshot that overlap the
                        // candidate, excluding its own Id.
                        overlapDataCol = [.. processedData.Where(x => data1.StartTime < x.ActualEndTime && data1.EndTime > x.ActualStartTime && !((int)Parent.GetValue(Parent.EventFields.Id, x.ActualAppointment) == (int)Parent.GetValue(Parent.EventFields.Id, data1.ActualAppointment))).Select(x => x.ActualAppointment)];
                    }
                    else
                    {
                        overlapDataCol = [.. processedData.Where(x => data1.StartTime < x.ActualEndTime && data1.EndTime > x.ActualStartTime && (int)Parent.GetValue(Parent.EventFields.Id, x.ActualAppointment) != (int)Parent.GetValue(Parent.EventFields.Id, data1.ActualAppointment) && Parent.GetObject(Parent.ResourceBase.ResourceCollection.LastOrDefault().Field, x.ActualAppointment).Equals(Parent.GetObject(Parent.ResourceBase.ResourceCollection.LastOrDefault().Field, data1))).Select(x => x.ActualAppointment)];
                    }

                    if (overlapDataCol != null)
                    {
                        // The dataCol array created overlaps, we need to update and to the overlapped array.
                        overlapData.AddRange(overlapDataCol);
                    }

                    // The alert itself is decided against the rendered EventProcessed list, not
                    // against the snapshot.
                    if (FindOverlappingData(data1.ActualAppointment, Parent.EventProcessed) != null)
                    {
                        isOverlapAlert = true;
                    }
                }

                // Parent.overlapAppointments receives the list accumulated across all candidates
                // processed so far.
                Parent.overlapAppointments = overlapData;
            }

            return isOverlapAlert;
        }
        #endregion

        #region Method - ShowOverlapAlert
        /// <summary>
        /// Method to show the overlap alert popup
        /// </summary>
        internal async Task ShowOverlapAlert()
        {
            // The window type must be set before CallStateHasChanged so the re-render shows the
            // overlap message. The spinner is hidden afterwards.
            Parent.AlertWindowRef.WindowType = "OverlapAlert";
            Parent.AlertWindowRef.CallStateHasChanged();
            await Parent.HideSpinnerAsync().ConfigureAwait(true);
        }
        #endregion

        #region Method - ProcessAppointments
        /// <summary>
        /// Method to process the appointments
        /// </summary>
        /// <param name="data">Represents the list of objects</param>
        /// <param name="eventsData">Represents the evnets data.</param>
        /// <param name="blockData">Represents the block data.</param>
        private static void ProcessAppointments(AppointmentData<T> data, List<AppointmentData<T>> eventsData, List<AppointmentData<T>> blockData)
        {
            // Blocks go to the block list with the block class. Others go to the event list with
            // the appointment class, plus the read-only class when they are marked read-only.
            if (data.IsBlock)
            {
                ScheduleUtils.AddOrSkip(data.ClassNames, "e-block-appointment");
                blockData.Add(data);
            }
            else
            {
                ScheduleUtils.AddOrSkip(data.ClassNames, "e-appointment");
                if (data.IsReadonly)
                {
                    ScheduleUtils.AddOrSkip(data.ClassNames, "e-read-only");
                }

                eventsData.Add(data);
            }
        }
        #endregion

        #region Method - FilterSplittedEvents
        /// <summary>
        /// Method to filter the splitted events
        /// </summary>
        /// <param name="startDate">Represents the start date.</param>
        /// <param name="endDate">Represents the end date.</param>
        /// <param name="appointments">Represents the list of appointment datas.</param>
        /// <param name="resourceTdData">Represents the resource data.</param>
        internal List<AppointmentData<T>> FilterSplittedEvents(DateTime startDate, DateTime? endDate = null, List<AppointmentData<T>> appointments = null, CellData resourceTdData = null)
        {
            // Unlike FilterEvents, this keeps only items lying wholly inside the window: start ≥
            // startDate, start < endDate and end ≤ endDate. A piece crossing either boundary is
            // excluded.
            appointments ??= Parent.EventProcessed;

            List<AppointmentData<T>> data = appointments.Where(x => x.StartTime >= startDate && x.StartTime < endDate && x.EndTime <= endDate).ToList();

            if (resourceTdData != null)
            {
                // Resource matching here goes through FilterResourceEvents, that is, by group
                // order rather than by raw field values.
                data = FilterResourceEvents(resourceTdData, data);
            }

            data = SortBy(data);
            return data;
        }
        #endregion

        #region Method - FilterEvents
        /// <summary>
        /// Asynchronous method to filter the events
        /// </summary>
        /// <param name="startDate">Represents the start date.</param>
        /// <param name="endDate">Represents the end date.</param>
        /// <param name="appointments">Represents the list of appointment datas.</param>
        /// <param name="resourceTdData">Represents the resource data.</param>
        internal async Task<List<AppointmentData<T>>> FilterEvents(DateTime startDate, DateTime? endDate = null, List<AppointmentData<T>> appointments = null, CellData resourceTdData = null)
        {
            appointments ??= Parent.EventProcessed;
            List<AppointmentData<T>> data;
            // Timeline day and week views with buffers and a time scale use inclusive bounds or
            // the buffer-extended range. An item whose buffer reaches into the window therefore
            // counts as present. A missing end means no upper bound.
            if ((Parent.EventSettings.EnableBuffer && Parent.ActiveViewOptions.TimeScale.Enable) &&
                (Parent.CurrentView == View.TimelineDay || Parent.CurrentView == View.TimelineWeek || Parent.CurrentView == View.TimelineWorkWeek))
            {
                DateTime endDateValue = endDate ?? DateTime.MaxValue;
                data = [.. appointments.Where(x => (x.StartTime <= endDateValue && x.EndTime >= startDate)
                                || (GetEffectiveStart(x) < endDateValue && GetEffectiveEnd(x) > startDate))];
            }
            else
            {
                // Other views keep items that start inside [startDate, endDate) or are already
                // running at startDate. For a Mon 00:00–Tue 00:00 window, Sun 22:00–Mon 01:00 is
                // kept, but Sun 20:00–Mon 00:00 is not, because it ends exactly at the window
                // start.
                data = [.. appointments.Where(x => (x.StartTime >= startDate && x.EndTime >= startDate && x.StartTime < endDate) || (x.StartTime <= startDate && x.EndTime > startDate))];
            }

            // Resource filtering applies only when a cell is given and the view groups by
            // resources.
            if (resourceTdData != null && Parent.ActiveViewOptions.Group.Resources?.Length > 0)
            {
                data = FilterEventsByResource(resourceTdData, data);
            }

            // No asynchronous work happens here; awaiting the completed task only keeps the method
            // async.
            await Task.CompletedTask.ConfigureAwait(true);
            data = SortBy(data);
            return data;
        }
        #endregion

        #region Method - FilterEventsByResource
        /// <summary>
        /// Method to filter the events by resource
        /// </summary>
        /// <param name="resourceTdData">represents the resource data.</param>
        /// <param name="appointments">represents the list of appointmnets.</param>
        internal List<AppointmentData<T>> FilterEventsByResource(CellData resourceTdData, List<AppointmentData<T>> appointments)
        {
            // Maps each resource field to the cell's id at that level. Fields OwnerId and RoomId
            // with a cell GroupOrder of ["2","5"] give OwnerId→"2" and RoomId→"5".
            Dictionary<string, object> resourceCollection = [];
            List<Resource> resources = Parent.ResourceBase.ResourceCollection;
            for (int i = 0; i < resources.Count; i++)
            {
                // Levels beyond the cell's group order yield null and are skipped, so they impose
                // no condition.
                string resourceIndex = resourceTdData.GroupOrder.Count <= i ? null : resourceTdData.GroupOrder[i];

                // while scroll, groupOrder still holds old data but resource collection holds updated data. so resourcIndex is null need to return.
                if (resourceIndex == null)
                {
                    continue;
                }

                // Add or update the dictionary entry for the resource field and its index.
                ScheduleUtils.AddOrUpdateItem(resourceCollection, resources[i].Field, resourceIndex);
            }

            List<string> event_keys = [.. resourceCollection.Keys];
            List<AppointmentData<T>> result = [];
            // An appointment is kept only when every mapped field matches, compared by string
            // form. With the mapping above, OwnerId = int[] {1,2} with RoomId = 5 matches, while
            // OwnerId = 3 does not.
            for (int a = 0; a < appointments.Count; a++)
            {
                List<bool> resourceResult = [];

                for (int j = 0; j < event_keys.Count; j++)
                {
                    object values = Parent.GetValue(event_keys[j], appointments[a].ActualAppointment);
                    if (values is Array)
                    {
                        List<string> valueList = [];
                        Array arr = (Array)values;
                        for (int q = 0; q < arr.Length; q++)
                        {
                            // Elements for which ScheduleUtils.IsResourceAvailable returns true
                            // are recorded as null instead of their text. An array matches when
                            // any element's text equals the cell's id.
                            if (ScheduleUtils.IsResourceAvailable(arr.GetValue(q)))
                            {
                                valueList.Add(null);
                            }
                            else
                            {
                                valueList.Add(arr.GetValue(q)?.ToString());
                            }
                        }

                        resourceResult.Add(valueList.Contains(resourceCollection[event_keys[j]]?.ToString()));
                    }
                    else
                    {
                        if (resourceCollection[event_keys[j]] == null && ScheduleUtils.IsResourceAvailable(values))
                        {
                            resourceResult.Add(true);
                        }
                        else
                        {
                            // A scalar matches when its text equals the cell's id; a null value
                            // compares as null.
                            if ((values != null ? values.ToString() : null) == resourceCollection[event_keys[j]]?.ToString())
                            {
                                resourceResult.Add(true);
                            }
                            else
                            {
                                resourceResult.Add(false);
                            }
                        }
                    }
                }

                if (!resourceResult.Contains(false))
                {
                    result.Add(appointments[a]);
                }
            }

            return result;
        }
        #endregion

        #region Method - SetGroupOrder
        /// <summary>
        /// Method to set the group order to the appointments
        /// </summary>
        /// <param name="appointments"></param>
        internal void SetGroupOrder(List<AppointmentData<T>> appointments)
        {
            // Runs only under resource grouping. Each item gets one ResourceIds entry per resource
            // level, in level order.
            if (Parent.ResourceBase.ResourceCollection?.Count > 0 && Parent.ActiveViewOptions.Group.Resources?.Length > 0)
            {
                for (int i = 0; i < appointments.Count; i++)
                {
                    appointments[i].ResourceIds = [];
                    for (int j = 0; j < Parent.ResourceBase.ResourceCollection.Count; j++)
                    {
                        object values = Parent.GetValue(Parent.ResourceBase.ResourceCollection[j].Field, appointments[i].ActualAppointment);
                        // With group editing the raw value is kept, possibly an array of ids, for
                        // FilterGroupedAppointments. Otherwise values are flattened to text for
                        // exact sequence matching, with null used when
                        // ScheduleUtils.IsResourceAvailable returns true.
                        if (Parent.ActiveViewOptions.Group.AllowGroupEdit)
                        {
                            appointments[i].ResourceIds.Add(values);
                        }
                        else
                        {
                            if (ScheduleUtils.IsResourceAvailable(values))
                            {
                                values = null;
                            }

                            appointments[i].ResourceIds.Add(values != null ? values?.ToString() : null);
                        }
                    }
                }
            }
        }
        #endregion

        #region Method - FilterResourceEvents
        /// <summary>
        /// Method to filter the resource events
        /// </summary>
        /// <param name="resData">Represents the resource data.</param>
        /// <param name="appointments">Represents the list of appointment datas.</param>
        /// <param name="resGroupOrder">Represents the group order</param>
        internal List<AppointmentData<T>> FilterResourceEvents(CellData resData, List<AppointmentData<T>> appointments, List<object> resGroupOrder = null)
        {
            List<AppointmentData<T>> resEvents = [];
            // Uses the supplied group order, or asks ResourceBase for the cell's.
            List<object> resIDs = resGroupOrder ?? Parent.ResourceBase.GetGroupOrder(resData);
            if (Parent.ActiveViewOptions.Group.AllowGroupEdit)
            {
                resEvents = FilterGroupedAppointments(resIDs, appointments);
            }
            else
            {
                // Without group editing, an item belongs to the cell only when its ResourceIds
                // equal the cell's ids element by element using Equals. Both sequences must
                // therefore hold the same types in the same level order.
                resEvents = [.. appointments.FindAll(x => x.ResourceIds.SequenceEqual(resIDs))];
            }

            return resEvents;
        }
        #endregion

        #region Method - FilterGroupedAppointments
        /// <summary>
        /// Method to filter the grouped appointments
        /// </summary>
        /// <param name="resGroupOrder">Represents the group order</param>
        /// <param name="appointments">Represents the list of appointment datas.</param>
        internal List<AppointmentData<T>> FilterGroupedAppointments(List<object> resGroupOrder, List<AppointmentData<T>> appointments)
        {
            List<AppointmentData<T>> filterResources = [];
            // Returns an empty list when group editing is off. ResourceIds must have at least as
            // many entries as resGroupOrder, which SetGroupOrder provides.
            if (Parent.ActiveViewOptions != null && Parent.ActiveViewOptions.Group.AllowGroupEdit)
            {
                for (int i = 0; i < appointments.Count; i++)
                {
                    List<bool> resourceResult = [];
                    for (int j = 0; j < resGroupOrder.Count; j++)
                    {
                        List<string> valueList = [];
                        object values = appointments[i].ResourceIds[j];
                        // An array matches a level when any element's text equals the id; a scalar
                        // must equal it as text. Example: ResourceIds [int[] {1,2}, 5] matches a
                        // group order of ["2","5"].
                        if (values is Array)
                        {
                            Array arr = (Array)values;
                            for (int p = 0; p < arr.Length; p++)
                            {
                                if (ScheduleUtils.IsResourceAvailable(arr.GetValue(p)))
                                {
                                    valueList.Add(null);
                                }
                                else
                                {
                                    valueList.Add(arr.GetValue(p)?.ToString());
                                }
                            }

                            resourceResult.Add(valueList.Contains(resGroupOrder[j]?.ToString()));
                        }
                        else
                        {
                            resourceResult.Add((values != null ? values.ToString() : null) == resGroupOrder[j]?.ToString());
                        }
                    }

                    if (!resourceResult.Contains(false))
                    {
                        filterResources.Add(appointments[i]);
                    }
                }
            }

            return filterResources;
        }
        #endregion

        #region Method - To Filter the events by their sortOrder
        /// <summary>
        /// Method to filter the events by their sortOrder
        /// </summary>
        /// <param name="events">Represents the list of appointment datas</param>
        internal List<AppointmentData<T>> SortBy(List<AppointmentData<T>> events)
        {
            // With SortBy set, items are ordered by that raw field using the default comparer, so
            // its values must be mutually comparable. Otherwise they are ordered by start time.
            // OrderBy is stable, so ties keep their incoming order.
            if (!string.IsNullOrEmpty(Parent.EventSettings.SortBy))
            {
                return [.. events.OrderBy(x => Parent.GetValue(Parent.EventSettings.SortBy, x.ActualAppointment))];
            }

            return [.. events.OrderBy(x => x.StartTime)];
        }
        #endregion

        #region ConvertTimeToAppointmentTimezone
        /// <summary>
        ///  Convert datetime to schedule timezone
        /// </summary>
        /// <param name="date">Date value.</param>
        /// <param name="startTimezone">Property of appointment start time.</param>
        /// <param name="endTimezone">Property of appointment end time.</param>
        /// <param name="isReverse">isReverse value.</param>
        /// <param name="isAllDay">isAllDay value.</param>
        public DateTime ConvertTimeToAppointmentTimezone(DateTime date, string startTimezone, string endTimezone, bool isReverse = false, bool isAllDay = false)
        {
            // All-day items are never shifted, so they stay on their calendar dates.
            if (isAllDay)
            {
                return date;
            }

            // An item's own zone takes precedence over the schedule zone.
            if (!string.IsNullOrEmpty(startTimezone) || !string.IsNullOrEmpty(endTimezone))
            {
                IJSInProcessRuntime interopReference = Parent.JSRuntime as IJSInProcessRuntime;
                DateTimeKind kind = date.Kind;
                // Rebuilding as Unspecified drops milliseconds and lets ConvertTime take explicit
                // source and target zones. The original Kind is restored on return. For example,
                // 10:00:30.500 Local becomes 10:00:30 and comes back as Local.
                DateTime dateValue = new(date.Year, date.Month, date.Day, date.Hour, date.Minute, date.Second, DateTimeKind.Unspecified);
                startTimezone = !string.IsNullOrEmpty(startTimezone) ? startTimezone : endTimezone;
                // With an in-process JS runtime the stored zone id is used as given. Otherwise it
                // is first mapped through TimezoneHelper.TimezoneInfoToOlsonTimezone.
                string olsonTimeZoneId = interopReference != null ? startTimezone : TimezoneHelper.TimezoneInfoToOlsonTimezone(startTimezone);
                // When the zone cannot be mapped, the time is unchanged apart from the sub-second
                // truncation.
                if (string.IsNullOrEmpty(olsonTimeZoneId))
                {
                    return new DateTime(dateValue.Ticks, kind);
                }

                TimeZoneInfo timeZoneInfo = SfSchedule<T>.GetTimezoneInfo(olsonTimeZoneId);
                // If the mapped id is unknown, the lookup falls back to the original zone name.
                timeZoneInfo ??= SfSchedule<T>.GetTimezoneInfo(startTimezone);
                if (Parent.TimezoneInfo != null && timeZoneInfo != null)
                {
                    // A forward call converts from the event's zone to the schedule zone, and
                    // isReverse goes back. Nothing is converted without a schedule zone.
                    dateValue = isReverse ? TimeZoneInfo.ConvertTime(dateValue, Parent.TimezoneInfo, timeZoneInfo) : TimeZoneInfo.ConvertTime(dateValue, timeZoneInfo, Parent.TimezoneInfo);
                }

                return new DateTime(dateValue.Ticks, kind);
            }
            else if (!string.IsNullOrEmpty(Parent.Timezone))
            {
                // Only the schedule zone is set. Forward conversion treats the Unspecified value
                // as local time and moves it into the schedule zone. Reverse conversion moves it
                // from the schedule zone back to local time.
                DateTimeKind kind = date.Kind;
                DateTime dateValue = new(date.Year, date.Month, date.Day, date.Hour, date.Minute, date.Second, DateTimeKind.Unspecified);
                if (Parent.TimezoneInfo != null)
                {
                    dateValue = isReverse ? TimeZoneInfo.ConvertTime(dateValue, Parent.TimezoneInfo, TimeZoneInfo.Local) : TimeZoneInfo.ConvertTime(dateValue, Parent.TimezoneInfo);
                }

                return new DateTime(dateValue.Ticks, kind);
            }

            // With no zones at all, the date is returned untouched, sub-seconds included.
            return date;
        }
        #endregion

        #region Method - GetRecurrenceAppointments
        /// <summary>
        /// Method to get the recurrence appointments
        /// </summary>
        /// <param name="eventData">Represents the event data.</param>
        /// <param name="start">Represents the start date.</param>
        /// <param name="end">Represents the end date.</param>
        internal List<AppointmentData<T>> GetRecurrenceAppointments(AppointmentData<T> eventData, DateTime? start = default, DateTime? end = default)
        {
            List<AppointmentData<T>> data = [];
            // The master's exception string is passed to Recurrence.GetRecurrenceDates along with
            // the rule, the first day of the week, the master's times and the optional range.
            string exceptionDateString = Convert.ToString(Parent.GetValue(Parent.EventFields.RecurrenceException, eventData.ActualAppointment), CultureInfo.InvariantCulture);
            foreach (DateTime recursiveDate in new Recurrence().GetRecurrenceDates(eventData.RecurrenceRule, exceptionDateString, Parent.FirstDayOfWeek, eventData.StartTime, eventData.EndTime, start, end))
            {
                AppointmentData<T> cloneRecurrenceAppointment = CloneRecurrenceAppointment(eventData, recursiveDate);
                // With a range, an occurrence is kept when it starts before the range end and
                // either starts at or ends after the range start. For a range beginning Mon 00:00,
                // an occurrence Sun 23:00–Mon 01:00 is kept.
                if ((start != null || end != null) && (!(cloneRecurrenceAppointment.StartTime >= start || cloneRecurrenceAppointment.EndTime > start) || !(cloneRecurrenceAppointment.StartTime < end)))
                {
                    continue;
                }

                data.Add(cloneRecurrenceAppointment);
            }

            return data;
        }
        #endregion

        #region CloneRecurrenceAppointment
        /// <summary>
        /// Clone the recurrence appointment and process it accordingly
        /// </summary>
        /// <param name="appointment">Represents the appointment data.</param>
        /// <param name="recursiveDate">Recursive date value.</param>
        internal AppointmentData<T> CloneRecurrenceAppointment(AppointmentData<T> appointment, DateTime recursiveDate)
        {
            // The master's duration, for example 1h30 for 09:00–10:30, is applied to every
            // occurrence.
            TimeSpan utcDifference = appointment.EndTime - appointment.StartTime;
            // The edits below go to the object returned by ScheduleUtils.CloneData.
            T appointmentData = ScheduleUtils.CloneData(appointment.ActualAppointment);
            AppointmentData<T> cloneApp = appointment.Clone() as AppointmentData<T>;
            object id = Parent.GetValue(Parent.EventFields.Id, appointmentData);
            DateTime startTime = Convert.ToDateTime(Parent.GetValue(Parent.EventFields.StartTime, appointmentData), CultureInfo.InvariantCulture);
            // The raw start takes the occurrence's date and the master's raw time of day and Kind.
            // A master at 09:00 with an occurrence on Wed gives Wed 09:00, ending Wed 10:30.
            ScheduleUtils.SetValue(
                new DateTime(
                    recursiveDate.Year,
                    recursiveDate.Month,
                    recursiveDate.Day,
                    startTime.Hour,
                    startTime.Minute,
                    startTime.Second, startTime.Kind), Parent.EventFields.StartTime, appointmentData);

            ScheduleUtils.SetValue(Convert.ToDateTime(Parent.GetValue(Parent.EventFields.StartTime, appointmentData)).Add(utcDifference), Parent.EventFields.EndTime, appointmentData);
            // RecurrenceID points to the master's Id, and the Id itself stays the master's. The
            // exception list and FollowingID are cleared on the occurrence.
            ScheduleUtils.SetValue(id, Parent.EventFields.RecurrenceID, appointmentData);
            ScheduleUtils.SetValue<string>(null, Parent.EventFields.RecurrenceException, appointmentData);
            ScheduleUtils.SetValue(appointment.RecurrenceRule, Parent.EventFields.RecurrenceRule, appointmentData);
            ScheduleUtils.SetValue<string>(null, Parent.EventFields.FollowingID, appointmentData);

            if (cloneApp != null)
            {
                // Each occurrence gets a fresh UniqueId. The wrapper's display and actual times
                // become the occurrence date, plus the duration for the end.
                cloneApp.UniqueId = Guid.NewGuid();
                cloneApp.StartTime = recursiveDate;
                cloneApp.EndTime = recursiveDate.Add(utcDifference);
                cloneApp.ActualStartTime = recursiveDate;
                cloneApp.ActualEndTime = recursiveDate.Add(utcDifference);
            }

            // When T has a Guid property with a non-empty value, that value replaces the fresh
            // UniqueId, so all occurrences of that master share it. The value is unboxed as Guid.
            if (Parent.GetValue("Guid", appointmentData) != null
                && (Guid)Parent.GetValue("Guid", appointmentData) != Guid.Empty && cloneApp != null)
            {
                cloneApp.UniqueId = Guid.Parse(Convert.ToString(Parent.GetValue("Guid", appointmentData), null));
            }

            if (cloneApp != null)
            {
                cloneApp.ActualAppointment = appointmentData;
            }

            return cloneApp;
        }
        #endregion
        #region GetMaxEventId
        /// <summary>
        /// Method to get the maxEventId
        /// </summary>
        /// <param name="i">Represents the integer count.</param>        
        internal object GetMaxEventId(int i = 0)
        {
            object id = new();
            // Both lists must be non-null, because ids are taken across events and blocks
            // together.
            List<T> mergedEvents = [.. Parent.EventsData.Concat(Parent.BlockData)];
            T firstObject = mergedEvents.FirstOrDefault();
            // The Id type comes from T's property. When T has no such property, it comes from the
            // first item's value, and with no items either, Guid is assumed.
            Type propType = typeof(T).GetProperty(Parent.EventFields.Id)?.PropertyType;

            if (firstObject != null && propType == null)
            {
                propType = Parent.GetValue(Parent.EventFields.Id, firstObject)?.GetType();
            }
            else if (propType == null)
            {
                propType = typeof(Guid);
            }

            if (propType == typeof(int) || propType == typeof(int?))
            {
                // Numeric ids continue from the largest existing one, with i offsetting a batch.
                // Ids 3 and 7 with i = 2 give 10; an empty store gives 1 + i.
                id = firstObject == null ? 1 + i : (int)mergedEvents.Max(d => Parent.GetValue(Parent.EventFields.Id, d)) + 1 + i;
            }
            else if (propType == typeof(string))
            {
                // String ids get a new Guid string, so i does not affect them.
                id = Guid.NewGuid().ToString();
            }
            else if (propType == typeof(Guid) || propType == typeof(Guid?))
            {
                id = Guid.NewGuid();
            }
            else if (propType == typeof(long) || propType == typeof(long?))
            {
                id = firstObject == null ? 1 + i : (long)mergedEvents.Max(d => Parent.GetValue(Parent.EventFields.Id, d)) + 1 + i;
            }

            // Any other id type receives a plain new object.
            return id;
        }
        #endregion

        #region IsBlockRange
        /// <summary>
        /// Validate is block range.
        /// </summary>
        /// <param name="datas">Represents the list of event data.</param>        
        internal async Task<bool> IsBlockRange(List<T> datas)
        {
            // Each candidate is expanded like in the overlap checks, although the raw RecurrenceID
            // and the edit action are not consulted here. It is then tested against the processed
            // blocks within its own time range.
            List<AppointmentData<T>> data = NonGenericConversion(datas);
            bool isBlockAlert = false;
            EventFieldsMapping field = Parent.EventFields;
            List<AppointmentData<T>> dataCol = [];
            foreach (AppointmentData<T> item in data)
            {
                if (!string.IsNullOrEmpty(item.RecurrenceRule) && !(item.RecurrenceID.HasValue && item.RecurrenceID != (int)Parent.GetValue(field.Id, item.ActualAppointment)))
                {
                    dataCol = GetRecurrenceAppointments(item);
                }
                else
                {
                    dataCol.Add(item);
                }

                foreach (AppointmentData<T> blockData in dataCol)
                {
                    CellData resData = new();
                    // With group editing, the deepest resource field may hold several ids. Arrays
                    // of int, string, Guid or long are checked id by id through IsGroupBlockRange;
                    // other value types leave the flag as it was.
                    if (Parent.ActiveViewOptions.Group.AllowGroupEdit)
                    {
                        string grpId = Parent.ResourceCollection.LastOrDefault().Field;
                        object currentGroupId = Parent.GetValue(grpId, blockData.ActualAppointment);
                        if (currentGroupId is int[])
                        {
                            int[] currentId = (int[])currentGroupId;
                            isBlockAlert = await IsGroupBlockRange(currentId, blockData).ConfigureAwait(true);
                        }
                        else if (currentGroupId is string[])
                        {
                            string[] currentId = (string[])currentGroupId;
                            isBlockAlert = await IsGroupBlockRange(currentId, blockData).ConfigureAwait(true);
                        }
                        else if (currentGroupId is Guid[])
                        {
                            Guid[] currentId = (Guid[])currentGroupId;
                            isBlockAlert = await IsGroupBlockRange(currentId, blockData).ConfigureAwait(true);
                        }
                        else if (currentGroupId is long[])
                        {
                            long[] currentId = (long[])currentGroupId;
                            isBlockAlert = await IsGroupBlockRange(currentId, blockData).ConfigureAwait(true);
                        }

                        if (isBlockAlert)
                        {
                            break;
                        }

                        continue;
                    }

                    // Under grouping, the candidate's resource cell is located so that only that
                    // cell's blocks count.
                    if (Parent.ActiveViewOptions.Group.Resources?.Length > 0)
                    {
                        int grpIndex = GetGroupIndexFromEvent(blockData.ActualAppointment);
                        resData = Parent.ResourceBase.LastResourceLevel[grpIndex];
                    }

                    // A block counts when it intersects the candidate under FilterEvents' rules.
                    // For example, a block 12:00–13:00 hits a candidate 12:30–14:00.
                    if ((await FilterEvents(blockData.StartTime, blockData.EndTime, Parent.BlockProcessed, resData).ConfigureAwait(true)).Count > 0)
                    {
                        isBlockAlert = true;
                        break;
                    }
                }
            }

            return isBlockAlert;
        }
        #endregion
        #region private method - IsGroupBlockRange
        /// <summary>
        /// Validate is group block range.
        /// </summary>
        /// <param name="currentId">Current resource Id.</param>
        /// <param name="data">Appointmentdata.</param>
        internal async Task<bool> IsGroupBlockRange<TId>(TId[] currentId, AppointmentData<T> data)
        {
            bool isBlockAlert = false;
            T eventData = data.ActualAppointment;
            for (int j = 0; j < currentId.Length; j++)
            {
                // Each id maps to a resource cell through GetGroupIndexFromEvent, with the raw
                // item supplying the other levels. The first cell holding a block in the range
                // ends the search.
                int grpId = GetGroupIndexFromEvent(currentId[j], eventData);
                CellData resData = new();
                resData = Parent.ResourceBase.LastResourceLevel[grpId];
                if ((await FilterEvents(data.StartTime, data.EndTime, Parent.BlockProcessed, resData).ConfigureAwait(true)).Count > 0)
                {
                    isBlockAlert = true;
                    break;
                }
            }

            return isBlockAlert;
        }
        #endregion
        #region GetGroupIndexFromEvent
        /// <summary>
        /// Get the group index from the event.
        /// </summary>
        /// <param name="data">Data value.</param>
        /// <param name="eventData">Event data.</param>
        internal int GetGroupIndexFromEvent(object data, object eventData = null)
        {
            // Walks resource levels from the deepest upward and picks the deepest level where
            // ScheduleUtils.IsResourceAvailable returns false for the item's value. It defaults to
            // the deepest level.
            Resource resource = Parent.ResourceBase.ResourceCollection.LastOrDefault();
            for (int i = Parent.ResourceBase.ResourceCollection.Count - 1; i >= 0; i--)
            {
                if (!ScheduleUtils.IsResourceAvailable(Parent.GetObject(Parent.ResourceBase.ResourceCollection[i].Field, eventData ?? data)))
                {
                    resource = Parent.ResourceBase.ResourceCollection[i];
                    break;
                }
            }

            int groupIndex = Parent.ResourceBase.ResourceCollection.IndexOf(resource);

            // A raw T supplies its own value at that level; any other argument is already the id
            // to look up.
            object resourceValue = data.GetType() == typeof(T) ? Parent.GetObject(Parent.ResourceBase.ResourceCollection[groupIndex].Field, data) : data;
            return Parent.ActiveView.GetGroupIndex(resourceValue, groupIndex, resource);
        }
        #endregion
        #region Method - GetProcessedEvents
        /// <summary>
        /// Method to get the processed events
        /// </summary>
        /// <param name="eventCollection"></param>
        internal List<T> GetProcessedEvents(List<T> eventCollection)
        {
            List<AppointmentData<T>> eventsData = [];
            List<AppointmentData<T>> data = NonGenericConversion(eventCollection);
            DateTime viewStart = Parent.ActiveView.RenderDates.FirstOrDefault();
            DateTime viewEnd = Parent.ActiveView.RenderDates.LastOrDefault().AddDays(1).AddTicks(-1);
            foreach (AppointmentData<T> app in data)
            {
                // Only masters whose wrapper has no RecurrenceID are expanded, and only within the
                // rendered range. Everything else passes through as is.
                if (!string.IsNullOrEmpty(app.RecurrenceRule) && !app.RecurrenceID.HasValue)
                {
                    eventsData = [.. eventsData, .. GetRecurrenceAppointments(app, viewStart, viewEnd)];
                }
                else
                {
                    eventsData.Add(app);
                }
            }

            // Returns the raw items; occurrence copies carry their own times.
            return [.. eventsData.Select(x => x.ActualAppointment)];
        }
        #endregion
        #region Method - GetEvents
        /// <summary>
        /// To get the available events between the given startDate and endDate
        /// </summary>
        /// <param name="startDate">Represents the start date.</param>
        /// <param name="endDate">Represents the end date.</param>
        /// <param name="includeOccurrences">Represents whether to add the occurrences for the recurrence events.</param>
        public async Task<List<T>> GetEvents(DateTime? startDate = null, DateTime? endDate = null, bool? includeOccurrences = null)
        {
            List<T> eventCollection;
            // Occurrences are included only when requested; otherwise series masters are returned
            // as stored.
            if (includeOccurrences.HasValue && includeOccurrences.Value)
            {
                eventCollection = GetProcessedEvents(Parent.EventsData);
            }
            else
            {
                eventCollection = Parent.EventsData;
            }

            eventCollection = await FilterEventsByRange(eventCollection, startDate, endDate).ConfigureAwait(true);
            return eventCollection;
        }
        #endregion
        #region Method - FilterEventsByRange
        /// <summary>
        /// This method filters the event collection based on the specified start and end dates.
        /// </summary>
        /// <param name="eventCollection">The list of events to filter.</param>
        /// <param name="startDate">Represents the start date.</param>
        /// <param name="endDate">Represents the end date.</param>
        internal async Task<List<T>> FilterEventsByRange(List<T> eventCollection, DateTime? startDate = null, DateTime? endDate = null)
        {
            List<AppointmentData<T>> data = [];
            List<AppointmentData<T>> appData = NonGenericConversion(eventCollection);
            // Both bounds use FilterEvents' rules. A start alone keeps items starting at or after
            // it, an end alone keeps items ending at or before it, and neither keeps everything.
            if (startDate.HasValue && endDate.HasValue)
            {
                data = await FilterEvents((DateTime)startDate, endDate, appData).ConfigureAwait(true);
            }
            else if (startDate.HasValue && !endDate.HasValue)
            {
                data = appData.FindAll(x => x.StartTime >= startDate);
            }
            else if (!startDate.HasValue && endDate.HasValue)
            {
                data = appData.FindAll(x => x.EndTime <= endDate);
            }
            else
            {
                data = appData;
            }

            // The final order is always by start time, overriding any SortBy ordering applied in
            // FilterEvents.
            return [.. data.OrderBy(x => x.StartTime).Select(x => x.ActualAppointment)];
        }
        #endregion
        #region ProcessAgendaEvents
        /// <summary>
        /// Processes and splits event data into multiple AppointmentData objects based on the defined event format.
        /// </summary>
        /// <param name="events">A list of AppointmentData<T> objects representing the events to process.</param>
        internal List<AppointmentData<T>> ProcessAgendaEvents(List<AppointmentData<T>> events)
        {
            List<AppointmentData<T>> eventsData = [];
            // Works on a copy of the list. A split into several pieces contributes all of them.
            // Otherwise the original item is kept when its start lies within MinDate..MaxDate, so
            // a split that left only one valid piece is replaced by the whole item.
            foreach (AppointmentData<T> data in events.ToList())
            {
                List<AppointmentData<T>> splitData = SplitEventByDay(data);
                if (splitData.Count > 1)
                {
                    eventsData = [.. eventsData, .. splitData];
                }
                else if (IsValidDate(data.StartTime))
                {
                    eventsData.Add(data);
                }
            }

            return eventsData;
        }

        /// <summary>
        /// Method to split the event based on single day
        /// </summary>
        /// <param name="eventData">represents the event data.</param>
        internal List<AppointmentData<T>> SplitEventByDay(AppointmentData<T> eventData)
        {
            List<AppointmentData<T>> ranges = [];
            DateTime start = eventData.StartTime;
            DateTime end = eventData.EndTime;
            // Only items crossing midnight are split. Others are returned as they are when their
            // start is within bounds, and dropped otherwise.
            if (start.Date < end.Date)
            {
                DateTime startDate = start;
                DateTime endDate = start.Date.AddDays(1);

                // When the event ends at midnight, keep its end; otherwise count the partial last day as well
                DateTime endTime = (end.TimeOfDay - TimeSpan.FromTicks(0)) == TimeSpan.Zero ? end : end.AddDays(1);

                int index = 1;

                // Examples: Mon 10:00–Wed 15:00 gives endTime Thu 15:00 and count 3, while Mon
                // 10:00–Wed 00:00 gives count 2.
                int count = (int)Math.Ceiling((endTime.Date - start.Date).TotalDays);

                // Trace for Mon 10:00–Wed 15:00: pieces Mon 10:00–Tue 00:00 (Index 1), Tue
                // 00:00–Wed 00:00 (Index 2) and Wed 00:00–Wed 15:00 (Index 3). The next end, Thu
                // 00:00, passes the event end and stops the loop.
                while (endDate <= end)
                {
                    // Pieces before MinDate or after MaxDate are skipped but still use up an
                    // index, so Index and Count stay relative to the whole event.
                    if (IsValidDate(startDate))
                    {
                        AppointmentData<T> data = eventData.Clone() as AppointmentData<T>;
                        if (data != null)
                        {
                            data.StartTime = startDate;
                            data.EndTime = endDate;
                            data.Index = index;
                            data.Count = count;
                            data.IsBottomSpan = true;
                            data.IsTopSpan = true;
                            ranges.Add(data);
                        }
                    }

                    startDate = endDate;

                    // On the final day, when the event ends at a non-midnight time, the last piece
                    // ends at that time instead of the next midnight.
                    if (DateTime.Equals(startDate.Date, end.Date) && !DateTime.Equals(endDate, end))
                    {
                        endDate = endDate.Date.Add(end.TimeOfDay);
                    }
                    else
                    {
                        endDate = startDate.Date.AddDays(1);
                    }

                    index++;
                }

                // Inner pieces span both ways; the first loses its upward span and the last its
                // downward span.
                if (ranges.Count > 0)
                {
                    ranges[0].IsTopSpan = false;
                    ranges[ranges.Count - 1].IsBottomSpan = false;
                }
            }
            else if (IsValidDate(eventData.StartTime))
            {
                ranges.Add(eventData);
            }

            return ranges;
        }

        /// <summary>
        /// Method to check whether the date is valid or not
        /// </summary>
        /// <param name="date">Specifies the date need to be validate.</param>
        internal bool IsValidDate(DateTime date)
        {
            // Inclusive on both ends, comparing only the date part of the argument.
            return date.Date >= Parent.MinDate && date.Date <= Parent.MaxDate;
        }
        #endregion
        #region FilterAppointments
        /// <summary>
        /// Method to filter the appointments
        /// </summary>
        /// <param name="splittedEvents">Represents the list of splitted events.</param>
        /// <param name="dates">Represents the list of rendered dates.</param>
        /// <param name="isYearView">Represents whether the active view is year.</param>
        internal List<AppointmentData<T>> FilterAppointments(List<AppointmentData<T>> splittedEvents, List<DateTime> dates, bool isYearView = false)
        {
            Dictionary<int, int> eventsDictionary = [];
            Dictionary<int, int> UpdatedEvents = [];
            List<AppointmentData<T>> appEvents = [];
            List<AppointmentData<T>> data = [];
            // The per-date cap is 1 when max height is paired with the indicator, and the view's
            // MaxEventsPerRow otherwise.
            int maxEvents = Parent.EventSettings.EnableMaxHeight && Parent.EventSettings.EnableIndicator ? 1 : Parent.ActiveViewOptions.MaxEventsPerRow;
            // Stacking slots are recomputed only when rows grow automatically or more than one
            // item fits per date.
            bool applyDataIndex = Parent.EnableAutoRowHeight || maxEvents > 1;
            // Max height without the indicator keeps only items that neither touch nor overlap a
            // kept item, and adds no "more" marker for the rest.
            bool appMaximumRows = Parent.EventSettings.EnableMaxHeight && !Parent.EventSettings.EnableIndicator;
            bool excludeBlockIcon = Parent.ActiveViewOptions?.HeaderRows != null && Parent.ActiveViewOptions.HeaderRows.Count > 0 &&
                    !(Parent.ActiveViewOptions.HeaderRows.Last().Option == HeaderRowType.Hour || Parent.ActiveViewOptions.HeaderRows.Last().Option == HeaderRowType.Date);
            foreach (AppointmentData<T> item in splittedEvents)
            {
                // Items are placed by their start date. Those not starting on a rendered date, or
                // ending before they start, are ignored.
                int i = dates.IndexOf(item.StartTime.Date);
                if (item.StartTime <= item.EndTime && i != -1)
                {
                    // Auto row height and block items bypass the cap and go to the final branch.
                    if (!Parent.EnableAutoRowHeight && !item.IsBlock)
                    {
                        if (appMaximumRows)
                        {
                            bool useBufferRange = IsBufferOverlapEnabled();
                            DateTime itemEffectiveStart = useBufferRange ? GetEffectiveStart(item) : item.StartTime;
                            DateTime itemEffectiveEnd = useBufferRange ? GetEffectiveEnd(item) : item.EndTime;

                            // The comparison is inclusive, so items that only touch still count as
                            // colliding here.
                            if (data.Find(x =>
                            {
                                DateTime candidateStart = useBufferRange ? GetEffectiveStart(x) : x.StartTime;
                                DateTime candidateEnd = useBufferRange ? GetEffectiveEnd(x) : x.EndTime;
                                return candidateStart <= itemEffectiveEnd && itemEffectiveStart <= candidateEnd;
                            }) == null)
                            {
                                data.Add(item);
                                SetAppointmentClass(item);
                                appEvents.Add(item);
                            }
                        }
                        else
                        {
                            // Do not add app with maxheight while allow overlap is false
                            int eventCount;
                            // While the start date is under the cap, the item is taken and counted
                            // on every rendered date it covers.
                            if (!eventsDictionary.TryGetValue(i, out eventCount) || eventCount < maxEvents)
                            {
                                // apps start before the current date
                                UpdateEventsDictionary(eventsDictionary, item, dates, i, item.EndTime.Date.AddDays(1));

                                // update the Index of the app based on its startDate
                                SetDataIndex(data, item.StartTime.Date, item, applyDataIndex);

                                // data has app that is rendered in cells
                                data.Add(item);

                                // The class and label are applied only to items that are actually
                                // emitted.
                                SetAppointmentClass(item);

                                // appEvents has app that has to be rendered
                                appEvents.Add(item);
                            }
                            else if (eventsDictionary.ContainsKey(i)) // if current date has maxEvents
                            {
                                // The start date is full, so the loop walks every rendered date
                                // the item covers. One "more" marker is created per date the first
                                // time, and its Count is raised afterwards. With a cap of 2 and
                                // four items on Mon, the third creates Mon's marker with Count 1
                                // and the fourth raises it to 2.
                                do
                                {
                                    AppointmentData<T> moreApp = new();

                                    if (UpdatedEvents.TryAdd(i, 1))
                                    {
                                        moreApp.ActualAppointment = item.ActualAppointment;
                                        moreApp.IsBlock = item.IsBlock;
                                        moreApp.IsBlockIcon = item.IsBlockIcon;
                                        moreApp.IsReadonly = item.IsReadonly;
                                        moreApp.IsAllDay = item.IsAllDay;
                                        moreApp.Index = i;
                                        moreApp.StartTime = dates[i];
                                        // The marker covers one day, or in year view the rest of
                                        // the month through its last day.
                                        moreApp.EndTime = isYearView == false ? dates[i].AddDays(1) : ScheduleUtils.LastDateOfMonth(dates[i]).AddDays(1);
                                        moreApp.Count = 1;
                                        moreApp.GroupIndex = item.GroupIndex;
                                        moreApp.IsMoreIndicator = true;
                                        if (Parent.CurrentView == View.TimelineYear)
                                        {
                                            // Markers keep Index equal to their date position,
                                            // which the later lookup by x.Index == i relies on. In
                                            // timeline year view SetDataIndex sets only their
                                            // OverlapIndex.
                                            SetDataIndex(data, moreApp.StartTime.Date, moreApp, true);
                                        }

                                        appEvents.Add(moreApp);
                                    }
                                    else
                                    {
                                        AppointmentData<T> eventObj = appEvents.Find(x => x.Index == i && x.IsMoreIndicator);
                                        if (eventObj != null)
                                        {
                                            eventObj.Count++;
                                        }
                                    }
                                }
                                while (++i < dates.Count && dates[i] < item.EndTime.Date.AddDays(1));
                            }
                            else
                            {
                                // update the Index of the app based on its startDate
                                SetDataIndex(data, item.StartTime.Date, item, true);
                                SetAppointmentClass(item);
                                appEvents.Add(item);
                            }
                        }
                    }
                    else
                    {
                        // Block icons are dropped when excludeBlockIcon is set. Everything else is
                        // counted, stacked against all emitted items and emitted.
                        if (item.IsBlockIcon && excludeBlockIcon)
                        {
                            continue;
                        }

                        UpdateEventsDictionary(eventsDictionary, item, dates, i, item.EndTime.Date.AddDays(1));
                        SetDataIndex(appEvents, item.StartTime.Date, item, applyDataIndex);
                        SetAppointmentClass(item);
                        appEvents.Add(item);
                    }
                }
            }

            return appEvents;
        }
        /// <summary>
        /// Method to update the events dictionary
        /// </summary>
        /// <param name="dictionary">Represents the dictionary.</param>
        /// <param name="data">Represents the appointment data.</param>
        /// <param name="dates">Represents the list of dates.</param>
        /// <param name="dateIndex">Represents the date index.</param>
        /// <param name="endTime">Represents the end time</param>
        internal static void UpdateEventsDictionary(Dictionary<int, int> dictionary, AppointmentData<T> data, List<DateTime> dates, int dateIndex, DateTime endTime)
        {
            // Raises the count of every rendered date from dateIndex up to endTime, leaving
            // data.Index at the count seen on the last covered date. Example: Mon holds 1 item and
            // Tue none; an item over Mon–Tue sets Mon to 2 and Tue to 1, and ends with Index 0.
            for (; dateIndex < dates.Count && dates[dateIndex] < endTime; dateIndex++)
            {
                int eventsCount;
                if (!dictionary.TryGetValue(dateIndex, out eventsCount))
                {
                    // first time this date is added in the dictionary
                    eventsCount = 0;
                    dictionary.Add(dateIndex, eventsCount);
                }

                data.Index = eventsCount;
                dictionary[dateIndex] = ++eventsCount;
            }
        }

        /// <summary>
        /// Method to set the data index
        /// </summary>
        /// <param name="data"></param>
        /// <param name="startTimeForEvent"></param>
        /// <param name="item"></param>
        /// <param name="changeDataIndex"></param>
        private static void SetDataIndex(List<AppointmentData<T>> data, DateTime startTimeForEvent, AppointmentData<T> item, bool changeDataIndex)
        {
            if (!changeDataIndex)
            {
                return;
            }

            // Collects the Index of every item covering the given date (ends inclusive) and places
            // the new item in the lowest free slot. With indexes 0 and 2 taken, the item gets 1.
            List<int> indexCollection = [];
            foreach (AppointmentData<T> appData in data)
            {
                if (appData.StartTime <= startTimeForEvent && appData.EndTime >= startTimeForEvent)
                {
                    indexCollection.Add(appData.Index);
                }
            }

            if (indexCollection.Count != 0)
            {
                item.OverlapIndex = GetSmallestMissingNumber([.. indexCollection]);
                // Markers get only OverlapIndex, so their Index stays the date position.
                if (!item.IsMoreIndicator)
                {
                    item.Index = item.OverlapIndex;
                }
            }
        }

        /// <summary>
        /// Method to set the appointment class
        /// </summary>
        /// <param name="item">Represents the appointment data.</param>
        internal void SetAppointmentClass(AppointmentData<T> item)
        {
            // Sets the accessible label and appends the per-item CSS class from the mapped field
            // when one is present.
            item.Label = Parent.GetAnnouncementString(item);
            string propertyClass = Convert.ToString(Parent.GetValue(Parent.EventFields.CssClass, item.ActualAppointment), CultureInfo.InvariantCulture);
            if (!string.IsNullOrEmpty(propertyClass))
            {
                ScheduleUtils.AddOrSkip(item.ClassNames, propertyClass);
            }
        }
        #endregion

        #region SplintEvents
        /// <summary>
        /// Method to get the slot dates.
        /// </summary>
        /// <param name="workDays">Represents the work days.</param>
        /// <param name="dateRender">Represents the list of dates.</param>        
        private List<List<DateTime>> GetSlotDates(int[] workDays, List<DateTime> dateRender)
        {
            List<List<DateTime>> slotArray = [];
            List<DateTime> cDateRender = [.. dateRender];
            // A row holds 7 dates when weekends are shown, otherwise one per work day. 35 month
            // dates give five rows of 7; with 5 work days, 25 dates give five rows of 5.
            int amountZero = Parent.ActiveViewOptions.ShowWeekend ? 7 : workDays.Length;
            while (cDateRender.Count > 0)
            {
                slotArray.Add(Splice(cDateRender, 0, amountZero));
            }

            return slotArray;
        }

        /// <summary>
        /// Method to split the events by dates
        /// </summary>
        /// <param name="eventData">Represents the event data.</param>
        /// <param name="dateRender">Represents the list of dates.</param>
        /// <param name="workDays">Represents the work days based on the view.</param>
        /// <param name="TimeSlots">Represents whether to consider the time slots.</param>
        internal List<AppointmentData<T>> SplitEvent(AppointmentData<T> eventData, List<DateTime> dateRender, int[] workDays = null, bool TimeSlots = false)
        {
            // This must be set before any cloning below, because CloneEventObject reads the flag.
            isTimeSlots = TimeSlots;
            DateTime originalStart = eventData.StartTime.Date;
            DateTime originalEnd = eventData.EndTime.Date;
            // A midnight end makes the previous day the last one covered, but never earlier than
            // the start day. Mon 10:00–Wed 00:00 covers Mon–Tue, while Mon 00:00–Mon 00:00 stays
            // on Mon.
            if (eventData.EndTime.TimeOfDay.TotalMilliseconds <= 0)
            {
                DateTime fallBackEnd = eventData.EndTime.Date.AddDays(-1);
                originalEnd = originalStart > fallBackEnd ? originalStart : fallBackEnd;
            }

            List<AppointmentData<T>> ranges = [];
            if (!DateTime.Equals(originalStart, originalEnd))
            {
                ProcessSplitEvent(originalStart, originalEnd, workDays, ranges, eventData, dateRender);
            }
            else
            {
                // Single-day case. Under by-date grouping that hides non-working days, a day
                // outside workDays yields nothing; otherwise one piece with Count 1 is produced.
                // workDays uses DayOfWeek numbers, with Sunday as 0.
                if (Parent.ActiveViewOptions.Group.ByDate && Parent.ActiveViewOptions.Group.HideNonWorkingDays && workDays != null)
                {
                    if (!workDays.Contains((int)originalStart.Date.DayOfWeek))
                    {
                        return ranges;
                    }
                }

                ranges.Add(CloneEventObject(eventData, originalStart, originalEnd, 1, false, false));
            }

            return ranges;
        }

        /// <summary>
        /// Method to process the split events
        /// </summary>
        /// <param name="start">DateTime start value.</param>
        /// <param name="end">DateTime end value.</param>
        /// <param name="workDays">Represents the list of work days.</param>
        /// <param name="ranges">Represents the list of ranges.</param>
        /// <param name="eventData">Represents the appointment data.</param>
        /// <param name="dateRender">Represents the list of dates.</param>
        private void ProcessSplitEvent(DateTime start, DateTime end, int[] workDays, List<AppointmentData<T>> ranges, AppointmentData<T> eventData, List<DateTime> dateRender)
        {
            DateTime originStart = start;
            DateTime originEnd = end;

            List<List<DateTime>> slotArray = [];
            // Month view splits the rendered dates into week rows; other views treat all rendered
            // dates as a single row.
            if (Parent.CurrentView == View.Month)
            {
                slotArray = GetSlotDates(workDays, dateRender);
            }
            else
            {
                slotArray.Add(dateRender);
            }

            // Start and end are clamped to the rendered dates, while originStart and originEnd
            // keep the true days for the span flags.
            if (dateRender?.Count > 0)
            {
                if (start < dateRender.First())
                {
                    start = dateRender.First();
                }

                if (end > dateRender[dateRender.Count - 1])
                {
                    end = dateRender[dateRender.Count - 1];
                }
            }

            DateTime cloneStart = start;
            // In week-like views each row is trimmed to MinDate..MaxDate by GetRenderedDates; an
            // empty result leaves the row unchanged.
            bool isWeekView = Parent.CurrentView == View.WorkWeek || Parent.CurrentView == View.TimelineWorkWeek || Parent.ActiveViewOptions.Group?.ByDate == true || Parent.ActiveViewOptions.ShowWeekend;
            // barGroup applies without by-date grouping, with weekends shown and outside work-week
            // views, and yields one bar per row. Otherwise SplitResEvents handles each row.
            bool barGroup = Parent.ActiveViewOptions.Group?.ByDate != true && Parent.ActiveViewOptions.ShowWeekend && Parent.CurrentView != View.WorkWeek
            && Parent.CurrentView != View.TimelineWorkWeek;

            for (int index = 0; index < slotArray.Count; index++)
            {
                List<DateTime> slot = new(slotArray[index]);
                if (isWeekView)
                {
                    List<DateTime> tempSlot = new(slot);
                    List<DateTime> renderedDate = GetRenderedDates(tempSlot);
                    if (renderedDate?.Count > 0)
                    {
                        slot = [.. renderedDate];
                    }
                }

                DateTime firstSlotDate = slot.First();
                // When a row begins inside the event, that row's piece starts at the row's first
                // date.
                cloneStart = cloneStart <= firstSlotDate && end >= firstSlotDate ? firstSlotDate : cloneStart;
                // Stops once the rows have moved past the event.
                if (cloneStart > end || firstSlotDate > end)
                {
                    break;
                }

                if (barGroup)
                {
                    // Example with month rows Sun–Sat and an event Wed to the next Tue. Row 1
                    // gives Wed–Sat with Count 4 and a right span. Row 2 gives Sun–Tue with Count
                    // 3 and a left span, and the loop stops because the end was found. Positions
                    // come from IndexOf, so dates must match exactly, as midnight values do.
                    int startIndex = slot.IndexOf(cloneStart);
                    if (startIndex != -1)
                    {
                        int endIndex = slot.IndexOf(end);
                        bool isEndDate = endIndex != -1;
                        endIndex = isEndDate ? endIndex : slot.Count - 1;

                        // Clone the event
                        int amountZero = endIndex - startIndex + 1;
                        bool left = slot[startIndex] != originStart;
                        bool right = slot[endIndex] != originEnd;
                        ranges.Add(CloneEventObject(eventData, slot[startIndex], slot[endIndex], amountZero, left, right));
                        if (isEndDate)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    SplitResEvents(originStart, originEnd, cloneStart, slot, ranges, eventData, workDays);
                }
            }
        }
        /// <summary>
        /// Method to split the resource events
        /// </summary>
        /// <param name="orgStart">Start value.</param>
        /// <param name="orgEnd">End value</param>
        /// <param name="cloneStart">Represents the clone start date value.</param>
        /// <param name="slot">List of date max integer values.</param>
        /// <param name="ranges">Represents the list of ranges.</param>
        /// <param name="eventData">Represents the appointment data.</param>       
        /// <param name="workDays">Represents the workdays.</param>
        private void SplitResEvents(DateTime orgStart, DateTime orgEnd, DateTime cloneStart, List<DateTime> slot, List<AppointmentData<T>> ranges, AppointmentData<T> eventData, int[] workDays)
        {
            // Acts only when the running start lies inside the row, and then takes the row's dates
            // that fall within the true event days, inclusive.
            if (slot?.Count > 0 && DateInRange(cloneStart, slot.First(), slot[slot.Count - 1]))
            {
                List<DateTime> currentSlotDates = [];
                for (int j = 0; j < slot.Count; j++)
                {
                    if (DateInRange(slot[j], orgStart, orgEnd))
                    {
                        currentSlotDates.Add(slot[j]);
                    }
                }

                if (currentSlotDates.Count > 0)
                {
                    // Without by-date grouping these dates become one piece. With it, each date
                    // becomes its own one-day piece, and hidden non-working days are left out.
                    if (Parent.ActiveViewOptions.Group == null || !Parent.ActiveViewOptions.Group.ByDate)
                    {
                        bool left = currentSlotDates.First() != orgStart;
                        bool right = currentSlotDates[currentSlotDates.Count - 1] != orgEnd;
                        ranges.Add(CloneEventObject(eventData, currentSlotDates.First(), currentSlotDates[currentSlotDates.Count - 1], currentSlotDates.Count, left, right));
                    }
                    else
                    {
                        foreach (DateTime date in currentSlotDates)
                        {
                            if ((Parent.ActiveViewOptions.Group.HideNonWorkingDays && workDays != null) && !workDays.Contains((int)date.Date.DayOfWeek))
                            {
                                continue;
                            }

                            bool left = date != orgStart;
                            bool right = date != orgEnd;
                            ranges.Add(CloneEventObject(eventData, date, date, 1, left, right));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Get the render the dates.
        /// </summary>
        /// <param name="dateRender">DateTime value.</param>
        internal List<DateTime> GetRenderDateCollection(List<DateTime> dateRender)
        {
            List<DateTime> renderDates = [];
            for (int i = 0; i < dateRender.Count; i++)
            {
                // Keeps rendered dates within MinDate..MaxDate, both inclusive, in their original
                // order.
                int minDateResult = DateTime.Compare(Parent.MinDate, dateRender[i]);
                int maxDateResult = DateTime.Compare(dateRender[i], Parent.MaxDate);
                if (minDateResult <= 0 && maxDateResult <= 0)
                {
                    renderDates.Add(dateRender[i]);
                }
            }

            return renderDates;
        }

        /// <summary>
        /// Method to get the rendered dates.
        /// </summary>
        /// <param name="dateRender">DateTime value.</param>
        private List<DateTime> GetRenderedDates(List<DateTime> dateRender)
        {
            int firstDate = 0;
            int lastDate = dateRender.Count;
            List<DateTime> dateCollection = [];
            // Only a row that starts before MinDate and ends after MaxDate is trimmed, to the
            // positions where those two dates appear. In every other case the result is empty and
            // callers keep the original row.
            if (dateRender?.Count > 0 && dateRender.First() < Parent.MinDate && dateRender[dateRender.Count - 1] > Parent.MaxDate)
            {
                for (int i = 0; i < dateRender.Count; i++)
                {
                    if (DateTime.Equals(dateRender[i], Parent.MinDate))
                    {
                        firstDate = i;
                    }

                    if (DateTime.Equals(dateRender[i], Parent.MaxDate))
                    {
                        lastDate = i;
                    }
                }

                dateCollection = dateRender.FindAll(date => date >= dateRender[firstDate] && date <= dateRender[lastDate]);
            }

            return dateCollection;
        }
        #endregion

        #region GetSmallestMissingNumber
        /// <summary>
        /// Method to get the smallest missing number
        /// </summary>
        /// <param name="array">Represents the list of integer array</param>        
        internal static int GetSmallestMissingNumber(int[] array)
        {
            // The array must be non-empty, because Max throws on an empty sequence; SetDataIndex
            // calls this only with at least one index.
            int max_element = array.Max();

            // Examples: {0,1,3} gives 2 and {1} gives 0. {0,1,2} has no gap below its maximum, so
            // 3 is returned.
            for (int i = 0; i < max_element; i++)
            {
                if (Array.IndexOf(array, i) == -1)
                {
                    return i;
                }
            }

            return max_element + 1;
        }
        #endregion

        #region Method - GetOccurrencesById
        /// <summary>
        /// Gets all occurrences for a specific parent event.
        /// </summary>
        /// <param name="id">The ID of the parent event.</param>
        /// <returns>A list of all occurrences of the event.</returns>
        public List<T> GetOccurrencesById(object id)
        {
            // Ids are compared by string form, so 5 and "5" match. Expansion has no range, so
            // every date the rule yields is returned as a raw occurrence.
            List<T> eventsData = [.. Parent.EventsData.FindAll(data => Parent.GetValue(Parent.EventFields.Id, data).ToString() == id.ToString())];
            List<AppointmentData<T>> data = NonGenericConversion(eventsData);
            List<T> eventCollections = [];
            foreach (AppointmentData<T> item in data)
            {
                if (!string.IsNullOrEmpty(item.RecurrenceRule))
                {
                    foreach (AppointmentData<T> obj in GetRecurrenceAppointments(item))
                    {
                        eventCollections.Add(obj.ActualAppointment);
                    }
                }
            }

            return eventCollections;
        }
        #endregion
        #region Method - GetDeletedOccurrences
        /// <summary>
        /// Retrieves deleted occurrences for a recurring event.
        /// </summary>
        /// <param name="recurrenceData">The parent event ID or event object.</param>
        /// <returns>A list of deleted occurrences.</returns>
        public List<T> GetDeletedOccurrences(object recurrenceData)
        {
            List<T> exceptionEvents = [];
            // Accepts either a raw item, which is copied, or an id compared with Equals, in which
            // case the id's type must match the stored one.
            T recurrenceEvent = recurrenceData is T
                ? ScheduleUtils.CloneData((T)recurrenceData)
                : Parent.EventsData.FirstOrDefault(data => Parent.GetValue(Parent.EventFields.Id, data).Equals(recurrenceData));

            if (recurrenceEvent == null)
            {
                return exceptionEvents;
            }

            object parentId = Parent.GetValue(Parent.EventFields.Id, recurrenceEvent);
            // The exception field is a comma-separated list of date tokens in the pattern parsed
            // below.
            string excludeDateString = Parent.GetValue(Parent.EventFields.RecurrenceException, recurrenceEvent)?.ToString();
            if (!string.IsNullOrEmpty(excludeDateString))
            {
                string[] val = excludeDateString.Split(',');
                for (int i = 0; i < val.Length; i++)
                {
                    // A token yields a placeholder only when no stored item both points to this
                    // master through RecurrenceID and carries that token as its exception value.
                    if (Parent.EventsData.FindAll(data => Parent.GetValue(Parent.EventFields.RecurrenceID, data)?.ToString() == parentId.ToString() && (Parent.GetValue(Parent.EventFields.RecurrenceException, data)?.ToString()).Equals(val[i], StringComparison.Ordinal)).ToList().Count == 0)
                    {
                        // Parse val[i] as DateTime
                        DateTime excludedDate = DateTime.ParseExact(val[i], "yyyyMMddTHHmmssZ", CultureInfo.CurrentCulture);

                        // Create a new event based on parent event
                        T eventData = ScheduleUtils.CloneData(recurrenceEvent);

                        // The placeholder is linked to the master, keeps the token as its
                        // exception value and has FollowingID cleared.
                        ScheduleUtils.SetValue(parentId, Parent.EventFields.RecurrenceID, eventData);
                        ScheduleUtils.SetValue<object>(null, Parent.EventFields.FollowingID, eventData);
                        ScheduleUtils.SetValue(val[i], Parent.EventFields.RecurrenceException, eventData);

                        // Adjust start and end times
                        DateTime startDateTime = excludedDate;
                        // The end equals the excluded start plus the master's duration, so a
                        // 45-minute master gives a 45-minute placeholder.
                        DateTime endDateTime = excludedDate.AddMilliseconds((Convert.ToDateTime(Parent.GetValue(Parent.EventFields.EndTime, recurrenceEvent), CultureInfo.InvariantCulture) - Convert.ToDateTime(Parent.GetValue(Parent.EventFields.StartTime, recurrenceEvent), CultureInfo.InvariantCulture)).TotalMilliseconds);

                        ScheduleUtils.SetValue(startDateTime, Parent.EventFields.StartTime, eventData);
                        ScheduleUtils.SetValue(endDateTime, Parent.EventFields.EndTime, eventData);

                        // Add to the result list
                        exceptionEvents.Add(eventData);
                    }
                }
            }

            return exceptionEvents;
        }
        #endregion

        #region Method - GetOccurrencesByRange
        /// <summary>
        /// Retrieves occurrences of recurring events within a specified time range.
        /// </summary>
        /// <param name="startTime">Start date for the range.</param>
        /// <param name="endTime">End date for the range.</param>
        /// <returns>A list of occurrences within the specified range.</returns>
        public List<T> GetOccurrencesByRange(DateTime startTime, DateTime endTime)
        {
            List<T> eventCollections = [];
            List<AppointmentData<T>> eventsData = [];
            // Only items with a non-empty rule are expanded, each over its full rule with no range
            // limit.
            List<T> eventObj = Parent.EventsData.FindAll(data => !string.IsNullOrEmpty(Parent.GetValue(Parent.EventFields.RecurrenceRule, data)?.ToString()));
            foreach (AppointmentData<T> data in NonGenericConversion(eventObj))
            {
                if (!string.IsNullOrEmpty(data.RecurrenceRule))
                {
                    eventsData = [.. eventsData, .. GetRecurrenceAppointments(data)];
                }
            }

            // Overlap is strict on both sides, so an occurrence ending exactly at startTime is
            // excluded. Cloning copies the master's Id into RecurrenceID, so the last test keeps
            // occurrences whose master Id is non-null.
            eventsData = eventsData.FindAll(data => data.StartTime < endTime && startTime < data.EndTime && !string.IsNullOrEmpty(Parent.GetValue(Parent.EventFields.RecurrenceID, data.ActualAppointment)?.ToString()));
            foreach (AppointmentData<T> val in eventsData)
            {
                eventCollections.Add(val.ActualAppointment);
            }

            return eventCollections;
        }
        #endregion
        #region Method - sortByDateTime
        /// <summary>
        /// Sorts events by start date and timespan
        /// </summary>
        /// <param name="events">Event collection to sort.</param>        
        public List<AppointmentData<T>> SortByDateTime(List<AppointmentData<T>> events)
        {
            // Parameter validation
            ArgumentNullException.ThrowIfNull(events, nameof(events));

            // Multi-criteria sorting: Primary by StartTime, Secondary by duration
            return [.. events
                .OrderBy(x => x.StartTime)
                .ThenByDescending(x => x.EndTime.Ticks - x.StartTime.Ticks)];
        }
        #endregion

        #region ProcessedBlockEvents

        /// <summary>
        /// Rebuilds each date's block list in start order, with longer blocks first on ties. Where
        /// blocks are drawn as icons, multi-day timed blocks are cut into an icon for a partial
        /// first day, an icon for a partial last day and a plain middle part.
        /// </summary>
        internal List<List<AppointmentData<T>>> ProcessedBlockEvents(List<List<AppointmentData<T>>> blockEvents)
        {
            // Icons overwrite the first CSS class, so ClassNames must already hold an entry;
            // ProcessAppointments adds the block class. Other blocks are reset to the block class
            // alone.
            void SetBlockDataClass(AppointmentData<T> data)
            {
                if (data.IsBlockIcon)
                {
                    data.ClassNames[0] = "e-icons e-block-indicator";
                }
                else
                {
                    data.ClassNames = ["e-block-appointment"];
                }
            }

            List<List<AppointmentData<T>>> result = [];
            // isTime is true for Month, TimelineMonth and views without a time scale. For other
            // time-scale views it is true only when the last header row is not the hour row.
            bool isTime = Parent.ActiveViewOptions.TimeScale.Enable && Parent.CurrentView != View.TimelineMonth && Parent.CurrentView != View.Month ? (Parent.ActiveViewOptions?.HeaderRows != null && Parent.ActiveViewOptions.HeaderRows?.Count > 0
                   && Parent.ActiveViewOptions.HeaderRows[Parent.ActiveViewOptions.HeaderRows.Count - 1].Option != HeaderRowType.Hour) : true;

            foreach (List<AppointmentData<T>> cDate in blockEvents)
            {
                List<AppointmentData<T>> events = [];
                List<AppointmentData<T>> appointmentList = SortByDateTime(cDate);
                foreach (AppointmentData<T> data in appointmentList)
                {
                    if (isTime && data.IsAllDay.HasValue && !data.IsAllDay.Value)
                    {
                        AppointmentData<T> firstClone = data.Clone() as AppointmentData<T>;
                        // A timed block that starts and ends on the same date becomes a single
                        // icon.
                        bool isSameDate = object.Equals(firstClone?.StartTime.Date, firstClone?.EndTime.Date);
                        if (firstClone != null)
                        {
                            firstClone.IsBlockIcon = isSameDate;
                        }

                        // Example: a block Mon 14:00–Wed 10:00 yields an icon Mon 14:00–Tue 00:00,
                        // an icon Wed 00:00–10:00 and a plain part Tue 00:00–Wed 00:00.
                        if (!isSameDate && firstClone != null && firstClone.StartTime.TimeOfDay.TotalMilliseconds > 0)
                        {
                            AppointmentData<T> secondClone = data.Clone() as AppointmentData<T>;
                            if (secondClone != null)
                            {
                                secondClone.EndTime = secondClone.StartTime.Date.AddDays(1);
                                secondClone.IsBlockIcon = true;
                                firstClone.StartTime = secondClone.EndTime;
                            }

                            // An icon with the same start already in the list is not added again,
                            // so overlapping blocks show one icon per start.
                            if (events.Find(data => data.StartTime == secondClone?.StartTime && data.IsBlockIcon) == null)
                            {
                                SetBlockDataClass(secondClone);
                                events.Add(secondClone);
                            }
                        }

                        // Recomputed because the head cut may have moved the start onto the end's
                        // date.
                        isSameDate = object.Equals(firstClone?.StartTime.Date, firstClone?.EndTime.Date);
                        if (!isSameDate && firstClone != null && firstClone.EndTime.TimeOfDay.TotalMilliseconds > 0)
                        {
                            AppointmentData<T> secondClone = data.Clone() as AppointmentData<T>;
                            if (secondClone != null)
                            {
                                secondClone.StartTime = secondClone.EndTime.Date;
                                secondClone.IsBlockIcon = true;
                                firstClone.EndTime = secondClone.StartTime;
                            }

                            if (events.Find(data => data.StartTime == secondClone?.StartTime && data.IsBlockIcon) == null && secondClone != null)
                            {
                                SetBlockDataClass(secondClone);
                                events.Add(secondClone);
                            }
                        }

                        SetBlockDataClass(firstClone);
                        events.Add(firstClone);
                    }
                    else
                    {
                        SetBlockDataClass(data);
                        events.Add(data);
                    }
                }

                result.Add(events);
            }

            return result;
        }
        #endregion

        #region Method - IsSlotAvailable
        /// <summary>
        /// Checks whether the scheduler has available slots between the given time period.
        /// </summary>
        /// <param name="startTime">StartTime of the slot.</param>
        /// <param name="endTime">EndTime of the slot.</param>
        /// <param name="groupIndex">groupIndex value.</param>
        /// <param name="eventId">Event ID value.</param>
        public async Task<bool> IsSlotAvailable(DateTime startTime, DateTime? endTime = null, int? groupIndex = null, object eventId = null)
        {
            // Only rendered appointments are checked, not blocks, using FilterEvents' rules for
            // the given range.
            List<AppointmentData<T>> data = await FilterEvents(startTime, endTime).ConfigureAwait(true);
            if (Parent.ResourceBase?.LastResourceLevel?.Count > 0 && data.Count > 0 && groupIndex != null)
            {
                // The cell is found by GroupIndex among the rendered resources, or in the last
                // resource level when none are rendered.
                List<CellData> resource = Parent.ResourceBase.RenderedResource ?? Parent.ResourceBase.LastResourceLevel;
                data = (FilterEventsByResource(resource.FirstOrDefault(r => r.GroupIndex == groupIndex), data)).ToList();
            }

            if (data.Count > 0 && eventId != null)
            {
                // The given event's own Id is removed using the id's Equals, so an item does not
                // count against itself.
                data = data.FindAll(x => !eventId.Equals(Parent.GetValue(Parent.EventFields.Id, x.ActualAppointment)));
            }

            // The slot is available only when nothing remains.
            return data.Count == 0 ? true : false;
        }
        #endregion
        /// <summary>
        /// True whenever the raw item has an Id that differs from its RecurrenceID, including when
        /// RecurrenceID is null. False when the Id is null or equals RecurrenceID.
        /// </summary>
        internal bool IsRecurrenceEdit(AppointmentData<T> eventData)
        {
            object id = Parent.GetValue(Parent.EventFields.Id, eventData.ActualAppointment);
            return id != null && !id.Equals(Parent.GetValue(Parent.EventFields.RecurrenceID, eventData.ActualAppointment));
        }
        /// <summary>
        /// Replaces both parent lists and sorts each raw item by its IsBlock field; a missing or
        /// null value counts as not blocked.
        /// </summary>
        internal void SetEventsData(IEnumerable<T> resultData)
        {
            Parent.EventsData = [];
            Parent.BlockData = [];
            foreach (T data in resultData)
            {
                if (Convert.ToBoolean(Parent.GetValue(Parent.EventFields.IsBlock, data), CultureInfo.InvariantCulture))
                {
                    Parent.BlockData.Add(data);
                }
                else
                {
                    Parent.EventsData.Add(data);
                }
            }
        }
        #region UpdateEventKeyForCollection
        /// <summary>
        /// Method to update the event key with suitable value
        /// </summary>
        /// <param name="eventCollection">Represents the dictionary collection.</param>
        internal void UpdateEventKeyForCollection(Dictionary<int, List<AppointmentData<T>>> eventCollection)
        {
            // Applies UpdateEventKey to every list in the map.
            foreach (KeyValuePair<int, List<AppointmentData<T>>> pair in eventCollection)
            {
                UpdateEventKey(pair.Value);
            }
        }
        #endregion
        #region UpdateEventKey
        /// <summary>
        /// Method to update the event key with suitable value
        /// </summary>
        /// <param name="eventCollection">Represents the list of datas.</param>
        internal void UpdateEventKey(List<AppointmentData<T>> eventCollection)
        {
            foreach (AppointmentData<T> data in eventCollection)
            {
                // The key joins the Id (or a new Guid when it is null), the group index, the
                // overlap index and the start time formatted with the current culture. Id 12 in
                // group 0 at overlap 1 gives "12_0_1_" followed by the start text, so pieces
                // differing in any part get different keys.
                object id = Parent.GetValue(Parent.EventFields.Id, data.ActualAppointment) ?? Guid.NewGuid();
                data.Key = $"{id}_{data.GroupIndex}_{data.OverlapIndex}_{data.StartTime}";
            }
        }
        #endregion
        #region Method - NormalizeBufferValue
        /// <summary>
        /// Normalizes any raw buffer value into a safe non-negative integer number of minutes.
        ///
        /// Accepted input types:
        ///   - Integer (already in minutes)
        ///   - Long (64-bit integer values)
        ///   - Double/Float/Decimal (JS-serialized numbers, e.g. 15.0 -> 15)
        ///   - String (from URLAdaptor query strings, e.g. "30" -> 30)
        ///
        /// Returns 0 for null, non-numeric, negative, or unparseable values.
        /// </summary>
        internal int NormalizeBufferValue(object rawValue)
        {
            // Disabled buffers always give 0, whatever the input.
            if (Parent?.EventSettings == null || !Parent.EventSettings.EnableBuffer)
            {
                return 0;
            }

            if (rawValue == null)
            {
                return 0;
            }

            // Already an int -- the common fast path.
            if (rawValue is int i)
            {
                return i < 0 ? 0 : i;
            }

            // Long -- from int64 fields.
            if (rawValue is long lng)
            {
                // Example: 5,000,000,000 becomes int.MaxValue, and -3 becomes 0.
                return lng < 0 ? 0 : (int)Math.Min(lng, int.MaxValue);
            }

            // Double/Float/Decimal -- JS sends all numbers as doubles over SignalR,
            // so a value the user typed as 15 arrives here as 15.0.
            if (rawValue is double || rawValue is float || rawValue is decimal)
            {
                double d = Convert.ToDouble(rawValue, CultureInfo.InvariantCulture);
                // Truncation is toward zero, so 12.9 gives 12 and 0.4 gives 0.
                return d < 0 ? 0 : (int)Math.Truncate(d);
            }

            // Bool -- reject explicitly. Parsing true/false as a minute count is
            // semantically wrong and could silently produce garbage.
            if (rawValue is bool)
            {
                return 0;
            }

            // DateTime -- also not a valid minute count.
            if (rawValue is DateTime)
            {
                return 0;
            }

            // String -- from URLAdaptor query strings after camelCase->PascalCase
            // property binding. Accepts integer strings only; locale decimal
            // separator ( commas) is intentionally rejected to avoid ambiguity.
            if (rawValue is string s)
            {
                if (string.IsNullOrWhiteSpace(s))
                {
                    return 0;
                }

                // Use NumberStyles.Integer with invariant culture -- rejects commas,
                // spaces, decimal points, signs beyond optional leading '-'.
                if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int sInt))
                {
                    // Examples: "45" gives 45 and "-5" gives 0, while "1.5" fails to parse and
                    // also gives 0.
                    return sInt < 0 ? 0 : sInt;
                }

                // Not parseable -- assume 0.
                return 0;
            }

            // Unknown type -- reject silently.
            return 0;
        }
        #endregion

        #region IsBufferOverlapEnabled
        /// <summary>
        /// Checks whether buffer-aware overlap detection applies to the current view.
        /// </summary>
        internal bool IsBufferOverlapEnabled()
        {
            if (Parent?.EventSettings == null || !Parent.EventSettings.EnableBuffer)
            {
                return false;
            }

            // Buffer overlap is only meaningful on time-based views. Month and Agenda
            // render events differently (day-level vs list) and do not support
            // time-axis collision detection.
            View currentView = Parent.CurrentView;
            // Both conditions are required. With the time scale off, even Day and Week return
            // false.
            if (Parent.ActiveViewOptions.TimeScale.Enable)
            {
                // TimelineMonth, Month use day-level rendering; they are excluded.
                if (currentView == View.TimelineDay || currentView == View.TimelineWeek || currentView == View.TimelineWorkWeek || currentView == View.Day || currentView == View.Week || currentView == View.WorkWeek)
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

        #region GetEffectiveStart / GetEffectiveEnd
        /// <summary>
        /// Returns the effective start time of an event, moved back by BufferBefore minutes.
        /// When buffer overlap is disabled or BufferBefore is zero, returns the actual event start.
        /// </summary>
        /// <param name="data">The appointment data.</param>
        internal DateTime GetEffectiveStart(AppointmentData<T> data)
        {
            // A null item reaches back to DateTime.MinValue, so every range overlaps it at the
            // start side.
            if (data == null)
            {
                return DateTime.MinValue;
            }

            // Works from the actual start, which is converted but not snapped to whole days.
            if (!IsBufferOverlapEnabled() || data.BufferBefore <= 0)
            {
                return data.ActualStartTime;
            }

            // For example, 10:00 with BufferBefore 15 gives 09:45.
            return data.ActualStartTime.AddMinutes(-data.BufferBefore);
        }

        /// <summary>
        /// Returns the effective end time of an event, extended by BufferAfter minutes.
        /// When buffer overlap is disabled or BufferAfter is zero, returns the actual event end.
        /// </summary>
        /// <param name="data">The appointment data.</param>
        internal DateTime GetEffectiveEnd(AppointmentData<T> data)
        {
            // A null item reaches forward to DateTime.MaxValue.
            if (data == null)
            {
                return DateTime.MaxValue;
            }

            if (!IsBufferOverlapEnabled() || data.BufferAfter <= 0)
            {
                return data.ActualEndTime;
            }

            // For example, 11:00 with BufferAfter 10 gives 11:10.
            return data.ActualEndTime.AddMinutes(data.BufferAfter);
        }
        #endregion
    }
}
