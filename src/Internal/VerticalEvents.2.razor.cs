/*
 * Builds, for each visible column of a vertical (time-scale) scheduler view, the list of
 * appointments to show, and renders those lists as table cells holding VerticalEvents children.
 * CallStateHasChanged is the entry point: it stores the columns, cell attributes, wrapper class
 * and a virtual-scrolling column offset, then picks the all-day path or the timed path by wrapper
 * class and asks for a re-render. Both paths first group events by resource through
 * FilterResCollections, which also refills the shared resColor map. They then filter each column's
 * events to that column's date and assign stacking positions: all-day rows through
 * GetOverlapIndex, and timed positions through SetSpan, SetMinimumEventDuration and
 * SetAppointmentPostionAndMaxPosition. BuildRenderTree reads only the stored EventCollection, so
 * nothing appears until CallStateHasChanged has run, and nothing appears after ClearAppointments.
 */
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Internal;
using Syncfusion.Blazor.Schedule.Internal;
using Syncfusion.Blazor.Themes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Internal class usage
    /// </summary>
    /// <typeparam name="TValue">Tvalue</typeparam>
    public class VerticalEventTable<TValue> : ComponentBase
    {
        /// <summary>
        /// Attribute dictionaries for each cell. The day branch indexes them by startIndex plus the
        /// processed column; the all-day branch indexes them by the absolute column.
        /// </summary>
        private List<Dictionary<string, object>> attributes = new List<Dictionary<string, object>>();

        /// <summary>
        /// Chooses both the filtering path and the render branch. Only "e-day-wrapper" and
        /// "e-all-day-appointment-wrapper" produce any markup.
        /// </summary>
        private string className { get; set; } = string.Empty;

        /// <summary>
        /// Contains the cascading parameter
        /// </summary>
        [CascadingParameter]
        private SfSchedule<TValue> Parent { get; set; }

        /// <summary>
        /// Holds one inner list per entry of colLevels, in the same order. Null or empty means
        /// BuildRenderTree emits nothing.
        /// </summary>
        private List<List<AppointmentData<TValue>>>? EventCollection;

        /// <summary>
        /// Columns handled by the current pass, copied from the levels argument. Every
        /// position-based lookup in the filters follows this order.
        /// </summary>
        private List<CellData> colLevels;

        /// <summary>
        /// Maps a group index to that resource's color, or to null when the resource has no events.
        /// It is rebuilt by FilterResCollections and set to null when no resources are rendered.
        /// </summary>
        private Dictionary<int, string> resColor;

        /// <summary>
        /// Offset of the first processed column among all columns. It is nonzero only with virtual
        /// scrolling on a non-adaptive grouped view. For example, with startIndex 3 and four
        /// columns, the day branch uses attributes 3 to 6.
        /// </summary>
        private int startIndex;

        /// <summary>
        /// Last row of the active view's column levels. The all-day branch emits a cell for every
        /// entry, including columns outside the processed window.
        /// </summary>
        private List<CellData> allDayCollevels;

        /// <summary>
        /// Method to clear the appointments
        /// </summary>
        internal void ClearAppointments()
        {
            // Nulling the collection makes the first check in BuildRenderTree fail. This call does
            // not request a render itself.
            this.EventCollection = null;
        }

        /// <summary>
        /// Method to call state has changed
        /// </summary>
        /// <param name="eventCollection"></param>
        /// <param name="cellAttributes"></param>
        /// <param name="eventWrapperClass"></param>
        /// <param name="levels"></param>
        /// <returns>Task.</returns>
        internal async Task CallStateHasChanged(List<AppointmentData<TValue>> eventCollection, List<Dictionary<string, object>> cellAttributes, string eventWrapperClass, List<CellData> levels)
        {
            // Resetting to an empty list first means any render that runs during the await below
            // sees no events and draws nothing.
            EventCollection = new List<List<AppointmentData<TValue>>>();
            // The all-day branch needs every column of the last header row, not just the processed
            // window.
            this.allDayCollevels = this.Parent.ActiveView.colLevels[this.Parent.ActiveView.colLevels.Count - 1];
            this.colLevels = new List<CellData>(levels);
            // Shallow copies, so the caller's later changes to its own lists do not alter what
            // this pass renders.
            this.attributes = new List<Dictionary<string, object>>(cellAttributes);
            this.className = eventWrapperClass;
            // startIndex is 0 unless virtual scrolling is on, the view is not group-adaptive and
            // grouping resources are configured. In that case it takes the resource base's start
            // index.
            this.startIndex = (this.Parent.ActiveViewOptions.AllowVirtualScrolling && !this.Parent.UIStateValues.IsGroupAdaptive && this.Parent.ActiveViewOptions.Group.Resources != null && this.Parent.ActiveViewOptions.Group.Resources.Length > 0) ? this.Parent.ResourceBase.StartIndex : 0;
            // FilterCollection reads className, colLevels and startIndex-independent state set
            // above, so those assignments must come first.
            this.EventCollection = await this.FilterCollection(eventCollection);
            foreach (var item in EventCollection)
            {
                // Each column list passes through UpdateEventKey before rendering, because
                // BuildRenderTree keys every child component by eventData.Key.
                this.Parent.EventBase.UpdateEventKey(item);
            }

            // InvokeAsync runs StateHasChanged on the renderer's dispatcher, so the caller does
            // not have to be on it.
            await this.InvokeAsync(this.StateHasChanged);
        }

        private async Task<List<List<AppointmentData<TValue>>>> FilterCollection(List<AppointmentData<TValue>> eventCollection)
        {
            List<List<AppointmentData<TValue>>> data = new List<List<AppointmentData<TValue>>>();
            // Only the all-day wrapper class takes the all-day path; every other class goes
            // through the timed path.
            if (className == "e-all-day-appointment-wrapper")
            {
                data = await FilterDayCollection(eventCollection);
            }
            else
            {
                data = await FilterEventCollection(eventCollection);
            }

            return data;
        }

        private async Task<List<List<AppointmentData<TValue>>>> FilterDayCollection(List<AppointmentData<TValue>> eventCollection)
        {
            List<List<AppointmentData<TValue>>> dayAppointmentCollection = new List<List<AppointmentData<TValue>>>();

            // When grouping by date with resources, multi-day events are first split into one
            // piece per day by SplitEventByDay, so each date/resource column can receive its own
            // piece.
            if (Parent.ActiveViewOptions.Group.Resources != null && Parent.ActiveViewOptions.Group.Resources.Length > 0 && this.Parent.ActiveViewOptions.Group.ByDate && this.Parent.ResourceCollection.Count > 0)
            {
                var splitedEventCollection = new List<AppointmentData<TValue>>();
                foreach (AppointmentData<TValue> eventData in eventCollection)
                {
                    splitedEventCollection.AddRange(this.Parent.EventBase.SplitEventByDay(eventData));
                }

                eventCollection = splitedEventCollection;
            }

            List<AppointmentData<TValue>> dayEvents = new List<AppointmentData<TValue>>();
            List<AppointmentData<TValue>> renderedEvents = new List<AppointmentData<TValue>>();
            // Dates follow colLevels one to one. Each column must carry a Date value, since .Value
            // is read unconditionally.
            List<DateTime> dates = new List<DateTime>(this.colLevels.Select(x => x.Date.Value).ToList());
            List<CellData> resources = this.getRenderedResource();
            // In adaptive grouping with a last resource level, the single shown resource's
            // RenderDates are used; otherwise the column dates are used.
            List<DateTime> renderedDate = this.Parent.EventBase.GetRenderDateCollection((this.Parent.UIStateValues.IsGroupAdaptive && this.Parent.ResourceBase != null && this.Parent.ResourceBase.LastResourceLevel != null && this.Parent.ResourceBase.LastResourceLevel.Count > 0) ? resources.First().RenderDates : dates);
            // Sorting by date and time lets earlier events claim lower rows in GetOverlapIndex.
            eventCollection = this.Parent.EventBase.SortByDateTime(eventCollection);
            Dictionary<int, List<AppointmentData<TValue>>> normalEventCollection = this.FilterResCollections(eventCollection, resources);
            // If grouping is configured but no last resource level exists, no cells are resolvable
            // and an empty result is returned, so nothing renders.
            if (this.Parent.ActiveViewOptions.Group.Resources != null && this.Parent.ActiveViewOptions.Group.Resources.Length > 0 && this.Parent.ResourceCollection.Count > 0 && (this.Parent.ResourceBase?.LastResourceLevel == null || this.Parent.ResourceBase.LastResourceLevel.Count == 0))
            {
                return dayAppointmentCollection;
            }

            // Per group index, the unique ids already placed in an earlier column. When not
            // grouping by date, this keeps a multi-day event from appearing again in later columns
            // of the same resource.
            Dictionary<int, List<string>> unionEvents = new Dictionary<int, List<string>>();
            // For a grouped, non-adaptive view, each column uses the render dates of its own
            // resource instead of the shared list.
            bool isResourceWithoutDate = (this.Parent.ActiveViewOptions.Group.Resources != null && this.Parent.ActiveViewOptions.Group.Resources.Length > 0) && this.Parent.ResourceBase?.LastResourceLevel != null && this.Parent.ResourceBase.LastResourceLevel.Count > 0 && !this.Parent.UIStateValues.IsGroupAdaptive;
            for (int i = 0; i < this.colLevels.Count; i++)
            {
                int index = 0;
                // Adaptive mode uses the single current group index; otherwise the column's
                // GroupIndex is used, falling back to 0 when it is null.
                index = this.Parent.UIStateValues.IsGroupAdaptive ? this.Parent.UIStateValues.GroupIndex : this.colLevels[i].GroupIndex ?? index;

                // The window runs from 00:00 of the column's date to one tick before the next
                // midnight, so an event touching any part of that day is included.
                dayEvents = await this.Parent.EventBase.FilterEvents(dates[i].Date, dates[i].Date.AddDays(1).AddTicks(-1), normalEventCollection[index]);
                string resColor = (this.resColor != null && this.resColor.ContainsKey(index)) ? this.resColor[index] : null;
                if (!unionEvents.ContainsKey(index))
                {
                    unionEvents[index] = new List<string>();
                }

                List<DateTime> renderedDates = isResourceWithoutDate ? this.Parent.EventBase.GetRenderDateCollection(resources.Find(x => x.GroupIndex == index).RenderDates) : renderedDate;
                renderedDate = renderedDates;
                List<AppointmentData<TValue>> rendEvents = new List<AppointmentData<TValue>>();
                foreach (AppointmentData<TValue> eventItem in dayEvents)
                {
                    if (unionEvents.ContainsKey(index))
                    {
                        if (unionEvents[index].Contains(eventItem.UniqueId.ToString()) && !this.Parent.ActiveViewOptions.Group.ByDate)
                        {
                            continue;
                        }
                    }

                    // Clone so per-column changes to index, color and times never touch the shared
                    // source event.
                    AppointmentData<TValue> localData = eventItem.Clone() as AppointmentData<TValue>;
                    localData.GroupIndex = index;
                    localData.Color = resColor ?? this.Parent.ResourceColor(localData);
                    localData.ClassNames = new List<string>() { "e-appointment e-all-day-appointment" };
                    // SplitEvent clips the event to the rendered dates and the column's work days.
                    // An empty result means no visible part, and the event is skipped.
                    List<AppointmentData<TValue>> collections = this.Parent.EventBase.SplitEvent(localData, renderedDate, this.colLevels[i].WorkDays, false);
                    if (collections.Count > 0)
                    {
                        AppointmentData<TValue> processedData = collections.First();
                        // Sets processedData.Index to the row chosen from the rows already taken
                        // by events of the same group that cover this column's midnight.
                        GetOverlapIndex(processedData, dates[i].Date, renderedEvents, localData.GroupIndex);
                        localData.OverlapIndex = localData.Index = processedData.Index;
                        localData.Count = processedData.Count;
                        localData.StartTime = processedData.StartTime;
                        localData.EndTime = processedData.EndTime;
                        // Top and bottom span flags are copied only when not grouping by date.
                        if (!this.Parent.ActiveViewOptions.Group.ByDate)
                        {
                            localData.IsTopSpan = processedData.IsTopSpan;
                            localData.IsBottomSpan = processedData.IsBottomSpan;
                        }

                        // Rows 0 to 2 are visible. From the fourth overlapping event (Index 3)
                        // onward, the event gets the more-event and hide classes.
                        if (localData.Index > 2)
                        {
                            localData.ClassNames.Add("e-more-event e-appointment-hide");
                        }

                        this.Parent.EventBase.SetAppointmentClass(localData);
                        // The processed piece, with its clipped times and row, is what later
                        // columns check in GetOverlapIndex.
                        renderedEvents.Add(processedData);
                        unionEvents[index].Add((localData.UniqueId.ToString()));
                        rendEvents.Add(localData);
                    }
                }

                if (rendEvents.Any())
                {
                    // Only the last event of each column is flagged IsMoreIndicator. Its Index is
                    // also passed to each child as LastIndex during rendering.
                    rendEvents.Last().IsMoreIndicator = true;
                }

                // A list is added for every column, even an empty one, so EventCollection stays
                // aligned with colLevels.
                dayAppointmentCollection.Add(rendEvents);
            }

            return dayAppointmentCollection;
        }

        /// <summary>
        /// Collects the Index of every rendered event in the same group whose range covers
        /// SlotDate, inclusive at both ends. GetSmallestMissingNumber then picks the record's row
        /// from those indices. With no covering events the row stays 0.
        /// </summary>
        private void GetOverlapIndex(AppointmentData<TValue> record, DateTime SlotDate, List<AppointmentData<TValue>> renderedData, int resource)
        {
            List<int> indices = new List<int>();
            record.Index = 0;
            foreach (AppointmentData<TValue> eventItem in renderedData)
            {
                if ((eventItem.GroupIndex == resource) && (eventItem.StartTime <= SlotDate) && (eventItem.EndTime >= SlotDate))
                {
                    indices.Add(eventItem.Index);
                }
            }

            if (indices.Any())
            {
                record.Index = EventBase<TValue>.GetSmallestMissingNumber(indices.ToArray());
            }
        }

        private async Task<List<List<AppointmentData<TValue>>>> FilterEventCollection(List<AppointmentData<TValue>> eventCollection)
        {
            List<List<AppointmentData<TValue>>> data = new List<List<AppointmentData<TValue>>>();
            List<AppointmentData<TValue>> dayEvents = new List<AppointmentData<TValue>>();
            List<DateTime> renderDates = this.colLevels.Select(x => x.Date.Value).ToList();
            // Called before SetSpan and SetMinimumEventDuration, which read
            // EventBase.ScheduleStart, ScheduleEnd and Minute.
            this.Parent.EventBase.SetScheduleHour();
            List<CellData> resources = getRenderedResource();
            Dictionary<int, List<AppointmentData<TValue>>> normalEventCollection = this.FilterResCollections(eventCollection, resources);
            // Same early exit as the all-day path: grouping is configured but there is no last
            // resource level, so an empty result is returned.
            if (this.Parent.ActiveViewOptions.Group.Resources != null && this.Parent.ActiveViewOptions.Group.Resources.Length > 0 && this.Parent.ResourceCollection.Count > 0 && (this.Parent.ResourceBase.LastResourceLevel == null || this.Parent.ResourceBase.LastResourceLevel.Count == 0))
            {
                return data;
            }

            for (int i = 0; i < this.colLevels.Count; i++)
            {
                int index = 0;
                index = this.Parent.UIStateValues.IsGroupAdaptive ? this.Parent.UIStateValues.GroupIndex : this.colLevels[i].GroupIndex ?? index;
                dayEvents = await this.Parent.EventBase.FilterEvents(renderDates[i].Date, renderDates[i].Date.AddDays(1).AddTicks(-1), normalEventCollection[index]);
                string resColor = (this.resColor != null && this.resColor.ContainsKey(index)) ? this.resColor[index] : null;
                // Clips each event to the column's schedule hours and drops events with no visible
                // part.
                dayEvents = this.SetSpan(dayEvents, renderDates[i].Date, index, resColor);
                // Assigns each event a horizontal position (Index) and a shared width
                // (MaxPositions) among the events it overlaps.
                SetAppointmentPostionAndMaxPosition(dayEvents);
                if (this.Parent.BlockProcessed.Any() && dayEvents.Any())
                {
                    // OrderBy is stable and false sorts before true, so block events move to the
                    // front while the others keep their order.
                    dayEvents = dayEvents.OrderBy(x => x.IsBlock == false).ToList();
                }

                data.Add(dayEvents);
            }

            return data;
        }

        private List<AppointmentData<TValue>> SetSpan(List<AppointmentData<TValue>> events, DateTime currentDate, int groupIndex, string color = null)
        {
            // currentDate is clamped into the scheduler's MinDate to MaxDate range before the
            // visible window is built.
            if (this.Parent.MinDate > currentDate)
            {
                currentDate = this.Parent.MinDate;
            }

            if (currentDate > this.Parent.MaxDate)
            {
                currentDate = this.Parent.MaxDate;
            }

            List<AppointmentData<TValue>> result = new List<AppointmentData<TValue>>();
            // The visible window runs from ScheduleStart to ScheduleEnd plus Minute minutes. For
            // example, with 08:00, 17:00 and 0, an event from 07:00 to 09:00 becomes 08:00 to
            // 09:00 with IsTopSpan set.
            var sTime = currentDate.Date.Add(this.Parent.EventBase.ScheduleStart);
            var eTime = currentDate.Date.Add(this.Parent.EventBase.ScheduleEnd).AddMinutes(this.Parent.EventBase.Minute);
            foreach (AppointmentData<TValue> app in events)
            {
                var data = app.Clone() as AppointmentData<TValue>;
                var stime = data?.StartTime;
                var etime = data?.EndTime;
                if (stime < sTime && data != null)
                {
                    data.StartTime = sTime;
                    data.IsTopSpan = true;
                }

                if (etime > eTime && data != null)
                {
                    data.EndTime = eTime;
                    data.IsBottomSpan = true;
                }

                // flag is a strict overlap with the window after clipping, so an event ending
                // exactly at sTime is rejected.
                var flag = data.EndTime > sTime && data.StartTime < eTime;
                // This lets a zero-length event sitting at the window start through, which the
                // strict flag check would reject.
                var isEventOneHour = sTime <= data.StartTime && stime >= sTime && etime < eTime && data.StartTime == data.EndTime;
                if (data.StartTime <= data.EndTime && (flag || isEventOneHour))
                {
                    data.GroupIndex = groupIndex;
                    // Block events keep their own color; other events take the resource color, or
                    // ResourceColor when none is mapped.
                    if (!data.IsBlock)
                    {
                        data.Color = color ?? this.Parent.ResourceColor(data);
                    }

                    this.Parent.EventBase.SetAppointmentClass(data);
                    this.SetMinimumEventDuration(data);
                    result.Add(data);
                }
            }

            return result;
        }

        private void SetMinimumEventDuration(AppointmentData<TValue> data)
        {
            // A span-clipped start is measured from that day's schedule start, and a span-clipped
            // end from the schedule end plus Minute.
            DateTime startTime = !data.IsTopSpan ? data.StartTime : data.StartTime.Date.Add(this.Parent.EventBase.ScheduleStart);
            DateTime endTime = !data.IsBottomSpan ? data.EndTime : startTime.Date.Add(this.Parent.EventBase.ScheduleEnd).AddMinutes(this.Parent.EventBase.Minute);
            // Short events are stretched to the minimum. For example, with a minimum of 30, 10:00
            // to 10:10 becomes 10:00 to 10:30. If stretching passes the schedule end (17:00,
            // Minute 0), 16:50 to 16:55 is shifted back to 16:30 to 17:00.
            if ((endTime - startTime).TotalMinutes < this.Parent.EventSettings.MinimumEventDuration)
            {
                endTime = startTime.AddMinutes(this.Parent.EventSettings.MinimumEventDuration);
                if (endTime > startTime.Date.Add(this.Parent.EventBase.ScheduleEnd).AddMinutes(this.Parent.EventBase.Minute))
                {
                    startTime = startTime.Date.Add(this.Parent.EventBase.ScheduleEnd).AddMinutes(this.Parent.EventBase.Minute).AddMinutes(-this.Parent.EventSettings.MinimumEventDuration);
                    endTime = startTime.Date.Add(this.Parent.EventBase.ScheduleEnd).AddMinutes(this.Parent.EventBase.Minute);
                }
            }

            data.StartTime = startTime;
            data.EndTime = endTime;
        }

        private void SetAppointmentPostionAndMaxPosition(List<AppointmentData<TValue>> events)
        {
            var eventCollection = events;
            Dictionary<int, List<AppointmentData<TValue>>> lastEvent = new Dictionary<int, List<AppointmentData<TValue>>>();
            List<AppointmentData<TValue>> processedBlockEvents = new List<AppointmentData<TValue>>();
            // The number of positions each event tries. It grows so the next event can probe one
            // slot past the widest group seen so far.
            int maxPosition = 1;
            foreach (var currentApp in eventCollection)
            {
                // -1 marks an event that has not been placed yet.
                currentApp.Index = -1;

                var step = currentApp;
                List<AppointmentData<TValue>> lookupTableValue = null;
                var current = currentApp;
                // A block event takes position 0 with full width and is not added to
                // processedBlockEvents, so it never pushes other events aside.
                if (current.IsBlock)
                {
                    current.MaxPositions = 1;
                    current.Index = current.OverlapIndex = 0;
                    continue;
                }

                // Each position is probed against earlier placed events. On the first
                // intersection, the overlap group (an entry of lastEvent) holding that event is
                // found, or a new empty group is created.
                for (int position = 0; position < maxPosition; position++)
                {
                    bool isPositionExist = false;
                    for (int j = 0; j < processedBlockEvents.Count; j++)
                    {
                        var app = processedBlockEvents[j];
                        if (app.Index == position && this.IsIntersectingAppointmentInDayView(step, app))
                        {
                            isPositionExist = true;
                            if (lookupTableValue == null)
                            {
                                foreach (var eventValue in lastEvent.Keys)
                                {
                                    if (lastEvent[eventValue].Contains(app))
                                    {
                                        lookupTableValue = lastEvent[eventValue];
                                        break;
                                    }
                                }

                                if (lookupTableValue != null)
                                {
                                    break;
                                }

                                lookupTableValue = new List<AppointmentData<TValue>>();
                                lastEvent.Add(lastEvent.Keys.Count, lookupTableValue);
                                break;
                            }
                        }
                    }

                    // The lowest position with no intersecting event wins. Later free positions
                    // leave the assignment unchanged.
                    if (!isPositionExist && current.Index == -1)
                    {
                        current.Index = current.OverlapIndex = position;
                    }
                }

                processedBlockEvents.Add(current);
                // If every probed position was taken, the event goes to position maxApp, the
                // group's current width (or 0), and the whole group widens to maxApp + 1.
                if (current.Index == -1)
                {
                    int maxApp = 0;
                    if (lookupTableValue == null)
                    {
                        lookupTableValue = new List<AppointmentData<TValue>>();
                        lastEvent.Add(lastEvent.Keys.Count, lookupTableValue);
                    }
                    else if (lookupTableValue.Count > 0)
                    {
                        maxApp = lookupTableValue.Max(appview => appview.MaxPositions);
                    }

                    lookupTableValue.Add(current);
                    for (var i = 0; i < lookupTableValue.Count; i++)
                    {
                        lookupTableValue[i].MaxPositions = maxApp + 1;
                    }

                    current.Index = current.OverlapIndex = maxApp;
                    if (maxPosition <= maxApp)
                    {
                        maxPosition = maxApp + 1;
                    }
                }
                else
                {
                    // The event fits an existing position, and the group width stays the largest
                    // MaxPositions in it. For example, with width 2 and the event placed at
                    // position 2, the width grows to 3. A lone event keeps width 1.
                    int maxTmp = 1;
                    if (lookupTableValue == null)
                    {
                        lookupTableValue = new List<AppointmentData<TValue>>();
                        lastEvent.Add(lastEvent.Keys.Count, lookupTableValue);
                    }
                    else if (lookupTableValue.Count > 0)
                    {
                        maxTmp = lookupTableValue.Max(appview => appview.MaxPositions);
                        if (current.Index == maxTmp)
                        {
                            maxTmp++;
                        }
                    }

                    lookupTableValue.Add(current);
                    for (var i = 0; i < lookupTableValue.Count; i++)
                    {
                        lookupTableValue[i].MaxPositions = maxTmp;
                    }

                    // Worked example: A 9:00–10:00 gets 0; B 9:30–10:30 hits A at 0 and takes 1,
                    // so the group {A,B} gets width 2; C 10:30–11:00 hits neither and takes 0 in a
                    // new group with width 1.
                    if (maxPosition <= maxTmp)
                    {
                        maxPosition = maxTmp + 1;
                    }
                }

                // Cleared so the next event starts its own group search.
                lookupTableValue = null;
            }

            lastEvent.Clear();
        }

        private bool IsIntersectingAppointmentInDayView(AppointmentData<TValue> currentApp, AppointmentData<TValue> appointment)
        {
            // Two pieces with the same UniqueId, including an event compared with itself, never
            // count as overlapping.
            if (currentApp.UniqueId.Equals(appointment.UniqueId))
            {
                return false;
            }

            // Overlap means one of these: a start strictly inside the other, an end strictly
            // inside it, the event fully enclosing the other, or a shared start or end. Ranges
            // that only touch, with one ending as the other starts, do not overlap.
            if (currentApp.StartTime < appointment.EndTime && currentApp.StartTime > appointment.StartTime)
            {
                return true;
            }

            if (currentApp.EndTime > appointment.StartTime && currentApp.EndTime < appointment.EndTime)
            {
                return true;
            }

            if (currentApp.EndTime > appointment.EndTime && currentApp.StartTime < appointment.StartTime)
            {
                return true;
            }

            if (currentApp.StartTime.Equals(appointment.StartTime) || currentApp.EndTime.Equals(appointment.EndTime))
            {
                return true;
            }

            return false;
        }

        private Dictionary<int, List<AppointmentData<TValue>>> FilterResCollections(List<AppointmentData<TValue>> collections, List<CellData> resources)
        {
            Dictionary<int, List<AppointmentData<TValue>>> eventList = new Dictionary<int, List<AppointmentData<TValue>>>();
            // With rendered resources, there is one entry per resource GroupIndex, and a repeated
            // GroupIndex makes Dictionary.Add throw. Without them, all events sit under key 0 and
            // resColor becomes null.
            if (resources.Count > 0)
            {
                this.resColor = new Dictionary<int, string>();
                foreach (CellData res in resources)
                {
                    List<AppointmentData<TValue>> eventCollection = this.Parent.EventBase.FilterResourceEvents(res, collections);
                    int groupIndex = (int)res.GroupIndex;
                    if (eventCollection.Any())
                    {
                        // The first matching event is stamped with the group index before
                        // ResourceColor is asked for the resource color. The stamp stays on that
                        // event in the returned list.
                        AppointmentData<TValue> eventData = eventCollection.First();
                        eventData.GroupIndex = groupIndex;
                        this.resColor.Add((int)res.GroupIndex, this.Parent.ResourceColor(eventData));
                    }
                    else
                    {
                        this.resColor.Add(groupIndex, null);
                    }

                    eventList.Add(groupIndex, eventCollection);
                }
            }
            else
            {
                this.resColor = null;
                eventList.Add(0, collections);
            }

            return eventList;
        }

        private List<CellData> getRenderedResource()
        {
            List<CellData> renderedResource = new List<CellData>();
            // The result is empty when no grouping resources are configured or no last resource
            // level exists.
            if (this.Parent.ActiveViewOptions.Group.Resources != null && this.Parent.ActiveViewOptions.Group.Resources.Length > 0 && this.Parent.ResourceCollection.Count > 0)
            {
                if (this.Parent.ResourceBase.LastResourceLevel?.Count > 0)
                {
                    // Adaptive mode yields only the resource at the current GroupIndex. Otherwise
                    // the resource base's RenderedResource list itself is returned.
                    if (this.Parent.UIStateValues.IsGroupAdaptive)
                    {
                        renderedResource.Add(this.Parent.ResourceBase.LastResourceLevel[this.Parent.UIStateValues.GroupIndex]);
                    }
                    else
                    {
                        renderedResource = this.Parent.ResourceBase.RenderedResource;
                    }
                }
            }

            return renderedResource;
        }

        /// <summary>
        /// Method to render the appointments into the table
        /// <param name="__builder">The render tree drawing class.</param>
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Rendering also requires the time scale to be enabled; otherwise no cells are
            // emitted.
            if (this.EventCollection != null && this.EventCollection.Any() && this.Parent.ActiveViewOptions.TimeScale.Enable)
            {
                if (className == "e-day-wrapper")
                {
                    // One cell per processed column. The wrapper id uses the absolute column
                    // number; for example, with startIndex 3, column 0 gets
                    // "e-appointment-wrapper-3".
                    for (int d = 0; d < this.colLevels.Count; d++)
                    {
                    __builder.OpenElement(0, "td");
                    __builder.AddAttribute(1, "class", className);
                    __builder.AddMultipleAttributes(2, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<IEnumerable<KeyValuePair<string, object>>>(this.attributes[this.startIndex + (d)]));

                    __builder.OpenElement(3, "div");
                    __builder.AddAttribute(4, "id", "e-appointment-wrapper-" + (this.startIndex + (d)).ToString());
                    __builder.AddAttribute(5, "class", "e-appointment-wrapper");

                        // Each child is keyed by eventData.Key, so Blazor can match component
                        // instances across re-renders.
                        foreach (var eventData in this.EventCollection[d])
                        {
                            __builder.OpenComponent<Syncfusion.Blazor.Schedule.Internal.VerticalEvents<TValue>>(6);
                            __builder.AddComponentParameter(7, "Data", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(eventData));
                            __builder.AddComponentParameter(8, "ClassName", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(className));
                            __builder.SetKey(eventData.Key);
                            __builder.CloseComponent();
                        }

                    __builder.CloseElement();
                    __builder.CloseElement();
                    }
                }
                else if (className == "e-all-day-appointment-wrapper")
                {
                    // Every column of the last header row gets a cell, but only columns inside the
                    // processed window get events. For example, with startIndex 3 and four
                    // columns, cells 3 to 6 read EventCollection[0] to EventCollection[3].
                    for (int d = 0; d < this.allDayCollevels.Count; d++)
                    {
                        __builder.OpenElement(9, "td");
                        __builder.AddAttribute(10, "class", className);
                        __builder.AddMultipleAttributes(11, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<IEnumerable<KeyValuePair<string, object>>>(this.attributes[d]));
                        if (this.startIndex <= d && (this.startIndex + this.colLevels.Count - 1) >= d)
                        {
                            foreach (var eventData in this.EventCollection[d - this.startIndex])
                            {
                                __builder.OpenComponent<Syncfusion.Blazor.Schedule.Internal.VerticalEvents<TValue>>(12);
                                __builder.AddComponentParameter(13, "Data", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(eventData));
                                __builder.AddComponentParameter(14, "ClassName", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(this.className));
                                __builder.AddComponentParameter(15, "LastIndex", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(this.EventCollection[d - this.startIndex].Last().Index));
                                __builder.SetKey(eventData.Key);
                                __builder.CloseComponent();
                            }
                        }

                        __builder.CloseElement();
                    }
                }
            }
        }
    }
}
