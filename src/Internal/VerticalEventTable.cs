/*
 * Lays out one row of appointment cells for a day or week time grid: either the all-day row or the
 * timed day columns, chosen by the wrapper class passed in. The parent schedule calls
 * CallStateHasChanged with the events, cell attributes, wrapper class and column levels; it stores
 * them, splits the events by resource group and column date, positions them, and then triggers a
 * render. For timed columns, SetSpan clips each event to the visible hours,
 * SetAppointmentPostionAndMaxPosition assigns side-by-side columns, and
 * FilterEventsByOverlapGroups caps the stack and adds "more" indicators. For the all-day row,
 * GetOverlapIndex assigns rows, and rows past the third are marked hidden. BuildRenderTree then
 * emits one table cell per column, with a VerticalEvents component for each entry.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using System.Runtime.InteropServices;
using Syncfusion.Blazor.Core.Internal;
using System.Text.Json;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Represents the table in which an appointment will be rendered. It is used internally.
    /// </summary>
    /// <typeparam name="TValue">Accepts the user-defined model class type for binding values of each appointments.</typeparam>
    public class VerticalEventTable<TValue> : ComponentBase
    {
        /// <summary>
        /// Schedule that owns this table; it supplies the view options, resource state and colour
        /// lookup, and the shared EventBase used by every filtering step.
        /// </summary>
        [CascadingParameter] private Syncfusion.Blazor.Schedule.SfSchedule<TValue> Parent { get; set; }
        /// <summary>
        /// One inner list per rendered column, in colLevels order; it stays null until
        /// CallStateHasChanged runs and is reset to null by ClearAppointments, and BuildRenderTree
        /// draws nothing while it is null or empty.
        /// </summary>
        private List<List<AppointmentData<TValue>>> EventCollection = null; 
        /// <summary>
        /// Per-cell attribute dictionaries; timed cells read entry startIndex + i and all-day cells
        /// read entry i, so the list must cover every column of the full level.
        /// </summary>
        private List<Dictionary<string, object>> attributes = new List<Dictionary<string, object>>();
        /// <summary>
        /// Selects the layout path: "e-all-day-appointment-wrapper" runs the all-day filter and
        /// cell loop, and "e-day-wrapper" runs the timed ones; any other value is filtered as timed
        /// but renders nothing.
        /// </summary>
        private string className { get; set; } = string.Empty;
        /// <summary>
        /// Columns being filled; each entry's Date gives the day to filter and its GroupIndex gives
        /// the resource group.
        /// </summary>
        private List<CellData> colLevels;
        /// <summary>
        /// Colour per resource group index, filled by FilterResCollections; it is null when no
        /// resources are grouped, and each event then takes ResourceColor individually.
        /// </summary>
        private Dictionary<int, string> resColor = null;
        /// <summary>
        /// Offset of the first rendered column within the full column level; it is nonzero only
        /// under virtual scrolling with grouped resources outside the adaptive layout.
        /// </summary>
        private int startIndex;
        /// <summary>
        /// Full last column level of the active view; the all-day row renders one cell for every
        /// entry, even those outside the virtual-scroll window.
        /// </summary>
        private List<CellData> allDayCollevels;

        /// <summary>
        /// True only when buffers are enabled, the time scale is on and the view is Day, Week or
        /// WorkWeek; every overlap test and clipping step then widens events by BufferBefore and
        /// BufferAfter minutes, with negative buffers counted as zero.
        /// </summary>
        private bool UseBufferAwareVerticalOverlap
        {
            get
            {
                return Parent?.EventSettings?.EnableBuffer == true
                    && Parent?.ActiveViewOptions?.TimeScale?.Enable == true
                    && (Parent.CurrentView == View.Day || Parent.CurrentView == View.Week || Parent.CurrentView == View.WorkWeek);
            }
        }
        /// <summary>
        /// Dropping the collection makes the next render produce no cells.
        /// </summary>
        internal void ClearAppointments()
        {
            EventCollection = null;
        }

        /// <summary>
        /// Entry point from the parent. The fields must be set before filtering because
        /// FilterCollection branches on className and iterates colLevels, and keys must be assigned
        /// before rendering because BuildRenderTree keys components by data.Key.
        /// </summary>
        internal async Task CallStateHasChanged(List<AppointmentData<TValue>> eventCollection, List<Dictionary<string, object>> cellAttributes, string eventWrapperClass, List<CellData> levels)
        {
            // Starts empty, so a render that happens while filtering is awaited finds no entries
            // and outputs nothing.
            EventCollection = new List<List<AppointmentData<TValue>>>();
            allDayCollevels = Parent.ActiveView.colLevels[Parent.ActiveView.colLevels.Count - 1];
            colLevels = new List<CellData>(levels);
            attributes = new List<Dictionary<string, object>>(cellAttributes);
            className = eventWrapperClass;
            // Example: with virtual scrolling, non-adaptive grouping and ResourceBase.StartIndex
            // 4, timed cells use attributes from index 4 and wrapper ids from
            // e-appointment-wrapper-4 onward.
            startIndex = (Parent.ActiveViewOptions.AllowVirtualScrolling && !Parent.UIStateValues.IsGroupAdaptive && (Parent.ActiveViewOptions.Group.Resources != null && Parent.ActiveViewOptions.Group.Resources.Length != 0)) ? Parent.ResourceBase.StartIndex : 0;
            EventCollection = await FilterCollection(eventCollection);
            // Keys are assigned per column after filtering, since the clones and more indicators
            // are only created during filtering.
            foreach (var events in EventCollection)
            {
                Parent.EventBase.UpdateEventKey(events);
            }
            // InvokeAsync keeps the re-render on the component's dispatcher.
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Branches on the wrapper class set just before in CallStateHasChanged; both branches
        /// return one list per column of colLevels, or an empty list when grouping is configured
        /// but no resource level exists.
        /// </summary>
        private async Task<List<List<AppointmentData<TValue>>>> FilterCollection(List<AppointmentData<TValue>> eventCollection)
        {
            List<List<AppointmentData<TValue>>> returnValue = new List<List<AppointmentData<TValue>>>();
            if (className == "e-all-day-appointment-wrapper")
            {
                returnValue = await this.FilterDayCollection(eventCollection);
            }
            else
            {
                returnValue = await this.FilterEventCollection(eventCollection);
            }

            return returnValue;
        }

        /// <summary>
        /// Builds the all-day row. For each column it takes the events of that column's day and
        /// group and skips those already placed in an earlier column of the same group. It splits
        /// each remaining event against the render dates and work days, gives it a row through
        /// GetOverlapIndex, and marks the last entry per column as the more-indicator holder.
        /// </summary>
        private async Task<List<List<AppointmentData<TValue>>>> FilterDayCollection(List<AppointmentData<TValue>> eventCollection)
        {
            var isGroupByDate = Parent.ActiveViewOptions.Group.Resources != null &&
                Parent.ActiveViewOptions.Group.Resources.Length != 0 &&
                Parent.ActiveViewOptions.Group.ByDate &&
                Parent.ResourceCollection.Count > 0;
            // When grouping by date, each resource column stands alone per day, so multi-day
            // events are first cut into per-day pieces.
            if (isGroupByDate)
            {
                var splitEvents = new List<AppointmentData<TValue>>();
                foreach (var eventData in eventCollection)
                {
                    splitEvents.AddRange(Parent.EventBase.SplitEventByDay(eventData));
                }
                eventCollection = splitEvents;
            }
            var filteredEvents = new List<List<AppointmentData<TValue>>>();
            var events = new List<AppointmentData<TValue>>();
            var renderedEvents = new List<AppointmentData<TValue>>();
            var renderDates = colLevels.Select(x => x.Date.Value).ToList();
            var resources = getRenderedResource();
            // The adaptive layout takes its render dates from its single resource; otherwise the
            // column dates are used, and they may be replaced per column below.
            var eventRenderDates = Parent.EventBase.GetRenderDateCollection(Parent.UIStateValues.IsGroupAdaptive && (Parent.ResourceBase != null && Parent.ResourceBase.LastResourceLevel?.Count > 0) ? resources.First().RenderDates : renderDates);
            eventCollection = Parent.EventBase.SortByDateTime(eventCollection);
            var normalEventCollection = FilterResCollections(eventCollection, resources);
            // Grouping is configured but no resource cells exist yet, so an empty result is
            // returned and nothing renders.
            if (Parent.ActiveViewOptions.Group.Resources != null && Parent.ActiveViewOptions.Group.Resources.Length != 0 && Parent.ResourceCollection.Count > 0)
            {
                if (Parent.ResourceBase?.LastResourceLevel == null || Parent.ResourceBase.LastResourceLevel.Count == 0)
                {
                    return filteredEvents;
                }
            }
            int index = 0;
            Dictionary<int, List<string>> uniqueEvents = new Dictionary<int, List<string>>();
            // When true, each column uses the render dates of the resource whose GroupIndex
            // matches the column's group.
            bool isResourceNotRendered = Parent.ActiveViewOptions.Group.Resources != null && Parent.ActiveViewOptions.Group.Resources.Length != 0 && Parent.ResourceBase?.LastResourceLevel?.Count > 0 && !Parent.UIStateValues.IsGroupAdaptive;
           
            for (int i = 0; i < colLevels.Count; i++)
            {
                index = 0;
                // Adaptive grouping shows one resource at a time, so every column uses the current
                // group index; otherwise a column with no group index falls back to group 0.
                if (Parent.UIStateValues.IsGroupAdaptive)
                {
                    index = Parent.UIStateValues.GroupIndex;
                }
                else if (colLevels[i].GroupIndex != null)
                {
                    index = colLevels[i].GroupIndex.HasValue ? colLevels[i].GroupIndex.Value : 0;
                }
                // The window runs from midnight to one tick before the next midnight, covering the
                // whole day.
                events = await Parent.EventBase.FilterEvents(renderDates[i].Date, renderDates[i].Date.AddDays(1).AddTicks(-1), normalEventCollection[index]);
                string color = resColor != null && resColor.ContainsKey(index) ? resColor[index] : null;
                if (!uniqueEvents.ContainsKey(index))
                    uniqueEvents[index] = new List<string>();
                var renderDate = isResourceNotRendered ? Parent.EventBase.GetRenderDateCollection(resources.Find(x => x.GroupIndex == index).RenderDates) : eventRenderDates;
                // The chosen dates are kept for the SplitEvent call below and for later columns.
                eventRenderDates = renderDate;
                var eventCollections = new List<AppointmentData<TValue>>();
                foreach (var eventData in events)
                {
                    // An event spanning several days is placed once per group, in its first
                    // column; grouping by date bypasses this check, since each day's piece is
                    // placed separately.
                    if (uniqueEvents.ContainsKey(index) && uniqueEvents[index].Contains(eventData.UniqueId.ToString()) && !Parent.ActiveViewOptions.Group.ByDate)
                    {
                        continue;
                    }
                    // Works on a clone, so the shared event data keeps its original times and
                    // classes.
                    var clone = eventData.Clone() as AppointmentData<TValue>;
                    clone.GroupIndex = index;
                    clone.Color = color ?? Parent.ResourceColor(clone);
                    clone.ClassNames = new List<string> { "e-appointment e-all-day-appointment" };
                    // Only the first piece returned by SplitEvent is used; its times and span
                    // flags are copied onto the clone below.
                    List<AppointmentData<TValue>> splitPieces = Parent.EventBase.SplitEvent(clone, eventRenderDates, colLevels[i].WorkDays, false);
                    if (splitPieces.Count != 0)
                    {
                        AppointmentData<TValue> splittedData = splitPieces.First();
                        // Assigns the row index onto the split piece by comparing it against
                        // pieces already placed in the same group that cover this column's date.
                        GetOverlapIndex(splittedData, renderDates[i].Date, renderedEvents, clone.GroupIndex);
                        clone.OverlapIndex = clone.Index = splittedData.Index;
                        clone.Count = splittedData.Count;
                        clone.StartTime = splittedData.StartTime;
                        clone.EndTime = splittedData.EndTime;
                        if (!Parent.ActiveViewOptions.Group.ByDate)
                        {
                            clone.IsTopSpan = splittedData.IsTopSpan;
                            clone.IsBottomSpan = splittedData.IsBottomSpan;
                        }
                        // Rows 0 to 2 stay visible; from the fourth row on, the entry gets the
                        // hidden more-event classes. For example, four all-day events on one day
                        // get rows 0, 1, 2 and 3, and only the last is hidden.
                        if (clone.Index > 2)
                        {
                            clone.ClassNames.Add("e-more-event e-appointment-hide");
                        }
                        Parent.EventBase.SetAppointmentClass(clone);
                        // The split piece, not the clone, is recorded, so later columns test
                        // overlap against its clipped range.
                        renderedEvents.Add(splittedData);
                        uniqueEvents[index].Add(clone.UniqueId.ToString());
                        eventCollections.Add(clone);
                    }
                }
                // Flags the last entry of each column whatever its row; BuildRenderTree passes
                // that entry's Index as LastIndex.
                if (eventCollections.Any())
                {
                    eventCollections.Last().IsMoreIndicator = true;
                }
                filteredEvents.Add(eventCollections);
            }
            return filteredEvents;
        }

        /// <summary>
        /// Collects the row indexes of already placed pieces of the same group whose range includes
        /// SlotDate, inclusive at both ends, and takes the row from GetSmallestMissingNumber over
        /// them; with none found, the row stays 0.
        /// </summary>
        private void GetOverlapIndex(AppointmentData<TValue> record, DateTime SlotDate, List<AppointmentData<TValue>> renderedData, int resource)
        {
            List<int> records = new List<int>();
            record.Index = 0;
            foreach (var rendered in renderedData)
            {
                if (rendered.GroupIndex == resource && (rendered.StartTime <= SlotDate && rendered.EndTime >= SlotDate))
                {
                    records.Add(rendered.Index);
                }
            }
            if (records.Any())
            {
                record.Index = EventBase<TValue>.GetSmallestMissingNumber(records.ToArray());
            }
        }

        /// <summary>
        /// Builds the timed columns. For each column it filters that day's events for the group,
        /// clips them to the visible hours and assigns side-by-side positions, then caps the stack
        /// when MaxEventStack is nonzero.
        /// </summary>
        private async Task<List<List<AppointmentData<TValue>>>> FilterEventCollection(List<AppointmentData<TValue>> eventCollection)
        {
            List<List<AppointmentData<TValue>>> data = new List<List<AppointmentData<TValue>>>();
            List<AppointmentData<TValue>> blocks = new List<AppointmentData<TValue>>();
            List<DateTime> renderDates = colLevels.Select(x => x.Date.Value).ToList();
            // Runs before SetSpan and SetMinimumEventDuration, which read ScheduleStart,
            // ScheduleEnd and Minute from EventBase.
            Parent.EventBase.SetScheduleHour();
            var resources = getRenderedResource();
            Dictionary<int, List<AppointmentData<TValue>>> normalEventCollection = FilterResCollections(eventCollection, resources);
            if (Parent.ActiveViewOptions.Group.Resources != null && Parent.ActiveViewOptions.Group.Resources.Length != 0 && Parent.ResourceCollection.Count > 0)
            {
                if (Parent.ResourceBase.LastResourceLevel == null || Parent.ResourceBase.LastResourceLevel.Count == 0)
                {
                    return data;
                }
            }
            for (var i = 0; i < colLevels.Count; i++)
            {
                var index = 0;
                if (Parent.UIStateValues.IsGroupAdaptive)
                {
                    index = Parent.UIStateValues.GroupIndex;
                }
                else
                {
                    index = colLevels[i].GroupIndex.HasValue ? colLevels[i].GroupIndex.Value : index;
                }
                blocks = await Parent.EventBase.FilterEvents(renderDates[i].Date, renderDates[i].Date.AddDays(1).AddTicks(-1), normalEventCollection[index]);
                string color = resColor != null && resColor.ContainsKey(index) ? resColor[index] : null;
                blocks = SetSpan(blocks, renderDates[i].Date, index, color);
                SetAppointmentPostionAndMaxPosition(blocks);
                // Zero means no cap: every positioned event is kept and no more indicator is made.
                var maxEventStack = Parent.ActiveViewOptions.MaxEventStack;
                if (maxEventStack == 0)
                {
                    if (Parent.BlockProcessed.Any() && blocks.Any())
                    {
                        // OrderBy is stable and false sorts before true, so blocks move to the
                        // front while the other entries keep their order.
                        blocks = blocks.OrderBy(x => !x.IsBlock).ToList();
                    }
                    data.Add(blocks);
                }
                else
                {
                    var filteredEvents = FilterEventsByOverlapGroups(blocks, maxEventStack, index);
                    if (Parent.BlockProcessed.Any() && filteredEvents.Any())
                    {
                        filteredEvents = filteredEvents.OrderBy(x => !x.IsBlock).ToList();
                    }
                    data.Add(filteredEvents);
                }
            }
            return data;
        }

        /// <summary>
        /// Caps how many mutually overlapping events stay visible. Blocks are always kept. For each
        /// event's overlap group, candidates are taken in column order and shown while fewer than
        /// maxEventStack already-shown events collide with them; the rest are replaced by one more
        /// indicator per group.
        /// </summary>
        private List<AppointmentData<TValue>> FilterEventsByOverlapGroups(List<AppointmentData<TValue>> eventList, int maxEventStack, int groupIndex)
        {
            var useBufferRange = UseBufferAwareVerticalOverlap;
            var eventOverlapGroups = new List<List<AppointmentData<TValue>>>();
            foreach (var currentEvent in eventList)
            {
                // EventsOverlap returns true for disjoint ranges, so negating it selects colliding
                // events; the list ends up holding every event whose range meets currentEvent.
                var overlapList = new List<AppointmentData<TValue>>() { currentEvent };
                var nonOverlappingList = new List<AppointmentData<TValue>>();
                foreach (var comparedEvent in eventList)
                {
                    if (overlapList.Any(e => !EventsOverlap(comparedEvent, e, useBufferRange)))
                    {
                        nonOverlappingList.Add(comparedEvent);
                    }
                }
                eventOverlapGroups.Add(nonOverlappingList);
            }

            var visibleEvents = new List<AppointmentData<TValue>>();
            var filteredEvents = new List<AppointmentData<TValue>>();
            var visibleEventIdSet = new HashSet<Guid>();
            var hiddenEventIdSet = new HashSet<Guid>();
            // The query is deferred, so the Contains check sees ids added in the loop below, and a
            // block repeated under one UniqueId is added only once.
            var blocks = eventList.Where(e => e.IsBlock && !visibleEventIdSet.Contains(e.UniqueId));

            foreach (var block in blocks)
            {
                visibleEvents.Add(block);
                visibleEventIdSet.Add(block.UniqueId);
            }

            foreach (var overlap in eventOverlapGroups)
            {
                foreach (var candidate in overlap.OrderBy(e => e.Index).ToList())
                {
                    // Lists the shown non-block events that collide with the candidate. Example
                    // with a cap of 2 and three mutually overlapping events at columns 0, 1 and 2:
                    // the first meets 0 shown events and the second meets 1, so both are shown;
                    // the third meets 2 and is hidden.
                    var overlapWithFiltered = filteredEvents.Where(e => !EventsOverlap(candidate, e, useBufferRange)).ToList();
                    // An event already shown or hidden by an earlier group is never reconsidered,
                    // so each hidden event feeds exactly one indicator.
                    if (!visibleEventIdSet.Contains(candidate.UniqueId) && !hiddenEventIdSet.Contains(candidate.UniqueId) && overlapWithFiltered.Count < maxEventStack)
                    {
                        visibleEvents.Add(candidate);
                        filteredEvents.Add(candidate);
                        visibleEventIdSet.Add(candidate.UniqueId);
                    }
                }

                // Events of this group that are neither shown nor already hidden are gathered into
                // a single indicator.
                var hidden = overlap.Where(e => !visibleEventIdSet.Contains(e.UniqueId) && !hiddenEventIdSet.Contains(e.UniqueId)).ToList();
                if (hidden.Any())
                {
                    var min = hidden.Min(e => e.StartTime);
                    var max = hidden.Max(e => e.EndTime);
                    // With buffers, the indicator range widens by the smallest BufferBefore and
                    // the smallest BufferAfter among the hidden events, with negative values
                    // clamped to zero.
                    if (useBufferRange)
                    {
                        min = min.AddMinutes(-Math.Max(0, hidden.Min(e => e.BufferBefore)));
                        max = max.AddMinutes(Math.Max(0, hidden.Min(e => e.BufferAfter)));
                    }
                    // The indicator carries a fresh id, the group index and the hidden count, and
                    // spans from the earliest hidden start to the latest hidden end.
                    var moreIndicator = new AppointmentData<TValue>
                    {
                        UniqueId = Guid.NewGuid(),
                        IsBlock = false,
                        IsReadonly = false,
                        IsAllDay = false,
                        StartTime = min,
                        EndTime = max,
                        GroupIndex = groupIndex,
                        IsMoreIndicator = true,
                        Count = hidden.Count
                    };
                    visibleEvents.Add(moreIndicator);
                    visibleEventIdSet.Add(moreIndicator.UniqueId);
                    foreach (var eventData in hidden)
                    {
                        // Every hidden event of this group gets the same class, built from the
                        // indicator's start minute, which links them to it.
                        string hiddenEventClass = $"e-hidden-more-event_{min:yyyyMMddHHmm}";
                        eventData.ClassNames.Add(hiddenEventClass);
                        hiddenEventIdSet.Add(eventData.UniqueId);
                    }
                }
            }

            // Positions are recomputed over the shown events only, so the survivors spread across
            // the freed columns; the objects are shared, so the returned list sees the new
            // indexes.
            var result = visibleEvents.Where(e => !e.IsMoreIndicator).ToList();
            SetAppointmentPostionAndMaxPosition(result);
            return visibleEvents;
        }

        /// <summary>
        /// Returns true when the two ranges do not meet; touching ends count as apart. With
        /// buffers, each range is widened first: A at 09:00–10:00 with a 15-minute after-buffer
        /// ends at 10:15, so against B starting at 10:00 the result is false.
        /// </summary>
        private bool EventsOverlap(AppointmentData<TValue> a, AppointmentData<TValue> b, bool useBufferRange)
        {
            if (useBufferRange)
            {
                var aStart = a.StartTime.AddMinutes(-Math.Max(0, a.BufferBefore));
                var aEnd = a.EndTime.AddMinutes(Math.Max(0, a.BufferAfter));
                var bStart = b.StartTime.AddMinutes(-Math.Max(0, b.BufferBefore));
                var bEnd = b.EndTime.AddMinutes(Math.Max(0, b.BufferAfter));
                return aStart >= bEnd || aEnd <= bStart;
            }

            return a.StartTime >= b.EndTime || a.EndTime <= b.StartTime;
        }

        /// <summary>
        /// Clones each event of one column and keeps those visible in the day's hour window, which
        /// runs from ScheduleStart to ScheduleEnd plus Minute minutes. Clipped edges set IsTopSpan
        /// or IsBottomSpan, and the buffer flags record whether each buffer fits in the window.
        /// </summary>
        private List<AppointmentData<TValue>> SetSpan(List<AppointmentData<TValue>> events, DateTime currentDate, int groupIndex, string color = null)
        {
            // The column date is clamped into the schedule's MinDate and MaxDate before the window
            // is built.
            if (Parent.MinDate > currentDate)
            {
                currentDate = Parent.MinDate;
            }
            if (currentDate > Parent.MaxDate)
            {
                currentDate = Parent.MaxDate;
            }
            List<AppointmentData<TValue>> collection = new List<AppointmentData<TValue>>();
            // Example: ScheduleStart 08:00, ScheduleEnd 17:00 and Minute 30 give a window of 08:00
            // to 17:30 on that day.
            DateTime startTime = currentDate.Date.Add(Parent.EventBase.ScheduleStart);
            DateTime endtime = currentDate.Date.Add(Parent.EventBase.ScheduleEnd).AddMinutes(Parent.EventBase.Minute);
            var useBufferRange = UseBufferAwareVerticalOverlap;
            foreach (AppointmentData<TValue> data in events)
            {
                AppointmentData<TValue> eventdata = data.Clone() as AppointmentData<TValue>;
                var originalStart = eventdata?.StartTime;
                var originalEnd = eventdata?.EndTime;
                var actualStart = eventdata != null ? eventdata.ActualStartTime : DateTime.MinValue;
                var actualEnd = eventdata != null ? eventdata.ActualEndTime : DateTime.MinValue;
                // Buffer ranges are measured from the actual start and end, not from the already
                // split times.
                var renderStart = useBufferRange && eventdata != null ? actualStart.AddMinutes(-Math.Max(0, eventdata.BufferBefore)) : eventdata.StartTime;
                var renderEnd = useBufferRange && eventdata != null ? actualEnd.AddMinutes(Math.Max(0, eventdata.BufferAfter)) : eventdata.EndTime;
                // A buffer is drawn only if it is positive and its widened edge stays inside the
                // window.
                eventdata.CanRenderBufferBefore = useBufferRange && eventdata.BufferBefore > 0 && renderStart >= startTime;
                eventdata.CanRenderBufferAfter = useBufferRange && eventdata.BufferAfter > 0 && renderEnd <= endtime;
                if (originalStart < startTime && eventdata != null)
                {
                    eventdata.StartTime = startTime;
                    eventdata.IsTopSpan = true;
                }
                if (originalEnd > endtime && eventdata != null)
                {
                    eventdata.EndTime = endtime;
                    eventdata.IsBottomSpan = true;
                }
                // An event is kept if it meets the window, if it is a zero-length event at or
                // after the window start and before its end, or if only its buffered range meets
                // the window; the check below also rejects events whose clipped start has passed
                // their end.
                bool isNormalEvent = eventdata.EndTime > startTime && eventdata.StartTime < endtime;
                bool isZeroDurationEventOnDateBoundary = (startTime <= eventdata.StartTime && originalStart >= startTime) && (originalEnd < endtime) && eventdata.StartTime == eventdata.EndTime;
                bool isBufferRangeEvents = useBufferRange && renderStart < endtime && renderEnd > startTime && (eventdata.BufferBefore + eventdata.BufferAfter) > 0;
                if ((eventdata.StartTime <= eventdata.EndTime) && (isNormalEvent || isZeroDurationEventOnDateBoundary || isBufferRangeEvents))
                {
                    eventdata.GroupIndex = groupIndex;
                    // Blocks keep their own colour; other events take the group colour, or the
                    // per-event resource colour when there is none.
                    if (!eventdata.IsBlock)
                    {
                        eventdata.Color = color ?? Parent.ResourceColor(eventdata);
                    }
                    Parent.EventBase.SetAppointmentClass(eventdata);
                    SetMinimumEventDuration(eventdata);
                    collection.Add(eventdata);
                }
            }
            return collection;
        }
        /// <summary>
        /// Resets clipped edges to the window and stretches short events to MinimumEventDuration
        /// minutes without passing the window end. A top-spanned event restarts at ScheduleStart on
        /// its end date, or on the previous day when it ends exactly at midnight.
        /// </summary>
        private void SetMinimumEventDuration(AppointmentData<TValue> data)
        {
            var startTime = data.IsTopSpan ?
                ((data.EndTime > data.StartTime && data.EndTime.TimeOfDay == TimeSpan.Zero) ? data.EndTime.AddDays(-1).Date : data.EndTime.Date).Add(Parent.EventBase.ScheduleStart) : data.StartTime;
            // A bottom-spanned event ends at ScheduleEnd plus Minute minutes on its start date.
            var endtime = data.IsBottomSpan ?
                startTime.Date.Add(Parent.EventBase.ScheduleEnd).AddMinutes(Parent.EventBase.Minute) : data.EndTime;
            if ((endtime - startTime).TotalMinutes < Parent.EventSettings.MinimumEventDuration)
            {
                endtime = startTime.AddMinutes(Parent.EventSettings.MinimumEventDuration);
                // Example: with a 30-minute minimum and a window ending at 17:30, an event at
                // 17:20–17:25 would end at 17:50, so it is moved to 17:00–17:30.
                if (endtime > startTime.Date.Add(Parent.EventBase.ScheduleEnd).AddMinutes(Parent.EventBase.Minute))
                {
                    startTime = startTime.Date.Add(Parent.EventBase.ScheduleEnd).AddMinutes(Parent.EventBase.Minute).AddMinutes(-Parent.EventSettings.MinimumEventDuration);
                    endtime = startTime.Date.Add(Parent.EventBase.ScheduleEnd).AddMinutes(Parent.EventBase.Minute);
                }
            }
            data.StartTime = startTime;
            data.EndTime = endtime;
        }

        /// <summary>
        /// Gives each non-block event a column Index and OverlapIndex, and each cluster of
        /// colliding events a shared MaxPositions, processing events in list order. Example: A at
        /// 09:00–10:00, B at 09:30–10:30 and C at 10:30–11:00 give A column 0 and B column 1, both
        /// with MaxPositions 2, and C column 0 with MaxPositions 1.
        /// </summary>
        private void SetAppointmentPostionAndMaxPosition(List<AppointmentData<TValue>> events)
        {
            List<AppointmentData<TValue>> wrapperEvents = events;
            // Clusters keyed by creation order; each list holds events that share one MaxPositions
            // value.
            Dictionary<int, List<AppointmentData<TValue>>> occupiedSlot = new Dictionary<int, List<AppointmentData<TValue>>>();
            List<AppointmentData<TValue>> sameWrapperEvent = new List<AppointmentData<TValue>>();
            // Number of slots to try; it only grows and stays one above the widest cluster, so one
            // extra slot is always tested.
            int maxPosition = 1;
            var useBufferRange = UseBufferAwareVerticalOverlap;
            foreach (var currentApp in wrapperEvents)
            {
                currentApp.Index = -1;
                AppointmentData<TValue> currentAppointment = currentApp;
                List<AppointmentData<TValue>> hasOccupied = null;
                var data = currentApp;
                // Blocks take column 0 with width 1 and are not added to the placed list, so they
                // never occupy a slot for later events.
                if (data.IsBlock)
                {
                    data.MaxPositions = 1;
                    data.Index = data.OverlapIndex = 0;
                }
                else
                {
                    // Takes the lowest slot where no already placed event in that slot collides,
                    // and records the cluster of the first colliding event found.
                    for (int slot = 0; slot < maxPosition; slot++)
                    {
                        bool usedIndex = false;
                        for (int index = 0; index < sameWrapperEvent.Count; index++)
                        {
                            var esmEvent = sameWrapperEvent[index];
                            if (esmEvent.Index == slot && IsIntersectingAppointmentInDayView(currentAppointment, esmEvent, useBufferRange))
                            {
                                usedIndex = true;
                                if (hasOccupied == null)
                                {
                                    foreach (int i in occupiedSlot.Keys)
                                    {
                                        if (occupiedSlot[i].Contains(esmEvent))
                                        {
                                            hasOccupied = occupiedSlot[i];
                                            break;
                                        }
                                    }
                                    // The break leaves only the inner scan; later slots are still
                                    // checked for a free index.
                                    if (hasOccupied != null)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        // The colliding event belongs to no cluster yet, so a new
                                        // empty one is started.
                                        hasOccupied = new List<AppointmentData<TValue>>();
                                        occupiedSlot.Add(occupiedSlot.Keys.Count, hasOccupied);
                                        break;
                                    }
                                }
                            }
                        }

                        if (!usedIndex && data.Index == -1)
                        {
                            data.Index = data.OverlapIndex = slot;
                        }
                    }

                    sameWrapperEvent.Add(data);
                    // No free slot was found, so the event goes one past the cluster's widest
                    // value and every cluster member widens by one.
                    if (data.Index == -1)
                    {
                        var maxIndex = 0;
                        if (hasOccupied == null)
                        {
                            hasOccupied = new List<AppointmentData<TValue>>();
                            occupiedSlot.Add(occupiedSlot.Keys.Count, hasOccupied);
                        }
                        else if (hasOccupied.Count > 0)
                        {
                            maxIndex = hasOccupied.Max(appview => appview.MaxPositions);
                        }

                        hasOccupied.Add(data);
                        for (int i = 0; i < hasOccupied.Count; i++)
                        {
                            hasOccupied[i].MaxPositions = maxIndex + 1;
                        }
                        data.Index = data.OverlapIndex = maxIndex;
                        if (maxPosition <= maxIndex)
                        {
                            maxPosition = maxIndex + 1;
                        }
                    }
                    else
                    {
                        // A slot was found; the cluster width becomes its current maximum, or one
                        // past it when the new index equals that maximum, and every member takes
                        // that width.
                        var maxIndex = 1;
                        if (hasOccupied == null)
                        {
                            hasOccupied = new List<AppointmentData<TValue>>();
                            occupiedSlot.Add(occupiedSlot.Keys.Count, hasOccupied);
                        }
                        else if (hasOccupied.Count > 0)
                        {
                            maxIndex = hasOccupied.Max(appview => appview.MaxPositions);
                            if (data.Index == maxIndex)
                            {
                                maxIndex += 1;
                            }
                        }

                        hasOccupied.Add(data);
                        for (int i = 0; i < hasOccupied.Count; i++)
                        {
                            hasOccupied[i].MaxPositions = maxIndex;
                        }

                        if (maxPosition <= maxIndex)
                        {
                            maxPosition = maxIndex + 1;
                        }
                    }

                    // Cleared so the next event searches for its own cluster.
                    hasOccupied = null;
                }
            }
            occupiedSlot.Clear();
        }

        /// <summary>
        /// True when the two ranges share time: one start lies strictly inside the other range, one
        /// range strictly encloses the other, or the starts or ends are equal. Ranges that only
        /// touch, with one ending when the other starts, do not intersect. With buffers, the actual
        /// times widened by their buffers are compared.
        /// </summary>
        private bool IsIntersectingAppointmentInDayView(AppointmentData<TValue> currentApp, AppointmentData<TValue> appointment, bool useBufferRange = false)
        {
            if (useBufferRange)
            {
                var currentStart = currentApp.ActualStartTime.AddMinutes(-Math.Max(0, currentApp.BufferBefore));
                var currentEnd = currentApp.ActualEndTime.AddMinutes(Math.Max(0, currentApp.BufferAfter));
                var appStart = appointment.ActualStartTime.AddMinutes(-Math.Max(0, appointment.BufferBefore));
                var appEnd = appointment.ActualEndTime.AddMinutes(Math.Max(0, appointment.BufferAfter));
                if (currentStart < appEnd && currentStart > appStart)
                {
                    return true;
                }

                if (currentEnd > appStart && currentEnd < appEnd)
                {
                    return true;
                }

                if (currentEnd > appEnd && currentStart < appStart)
                {
                    return true;
                }

                if (currentStart.Equals(appStart) || currentEnd.Equals(appEnd))
                {
                    return true;
                }

                return false;
            }

            // Only the unbuffered test treats an event as not intersecting itself.
            if (currentApp.UniqueId.Equals(appointment.UniqueId))
            {
                return false;
            }
            if (currentApp.StartTime < appointment.EndTime && currentApp.StartTime > appointment.StartTime)
            {
                return true;
            }
            else if (currentApp.EndTime > appointment.StartTime && currentApp.EndTime < appointment.EndTime)
            {
                return true;
            }
            else if (currentApp.EndTime > appointment.EndTime && currentApp.StartTime < appointment.StartTime)
            {
                return true;
            }
            else if (currentApp.StartTime.Equals(appointment.StartTime) || currentApp.EndTime.Equals(appointment.EndTime))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Splits events by resource. With resource cells, each group index maps to its own events,
        /// and a colour is taken from the first of them, or null when it has none; without
        /// resources, all events go under key 0. Group indexes must be distinct, because
        /// Dictionary.Add throws on a repeated key.
        /// </summary>
        private Dictionary<int, List<AppointmentData<TValue>>> FilterResCollections(List<AppointmentData<TValue>> collections, List<CellData> resources)
        {
            Dictionary<int, List<AppointmentData<TValue>>> returnValue = new Dictionary<int, List<AppointmentData<TValue>>>();
            if (resources.Count > 0)
            {
                resColor = new Dictionary<int, string>();
                foreach (CellData cell in resources)
                {
                    List<AppointmentData<TValue>> response = Parent.EventBase.FilterResourceEvents(cell, collections);
                    int key = (int)cell.GroupIndex;
                    if (response.Any())
                    {
                        AppointmentData<TValue> data = response.First();
                        // The group index is set on the event before asking for its colour.
                        data.GroupIndex = key;
                        resColor.Add((int)cell.GroupIndex, Parent.ResourceColor(data));
                    }
                    else
                    {
                        resColor.Add(key, null);
                    }
                    returnValue.Add(key, response);
                }
            }
            else
            {
                resColor = null;
                returnValue.Add(0, collections);
            }
            return returnValue;
        }

        /// <summary>
        /// Returns an empty list unless grouping with resources and a populated last resource
        /// level; the adaptive layout yields only the resource at the current group index, and
        /// otherwise the rendered resource list itself is returned.
        /// </summary>
        private List<CellData> getRenderedResource()
        {
            List<CellData> resources = new List<CellData>();
            if (Parent.ActiveViewOptions.Group.Resources != null && Parent.ActiveViewOptions.Group.Resources.Length != 0 && Parent.ResourceCollection.Count > 0)
            {
                if (Parent.ResourceBase.LastResourceLevel?.Count > 0)
                {
                    if (Parent.UIStateValues.IsGroupAdaptive)
                    {
                        resources.Add(Parent.ResourceBase.LastResourceLevel[Parent.UIStateValues.GroupIndex]);
                    }
                    else
                    {
                        resources = Parent.ResourceBase.RenderedResource;
                    }
                }
            }
            return resources;
        }

        /// <inheritdoc/>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // Nothing is drawn without entries or without a time scale.
            if (EventCollection != null && EventCollection.Any() && Parent.ActiveViewOptions.TimeScale.Enable)
            {
                if (className == "e-day-wrapper")
                {
                    // One cell per filtered column; EventCollection[i] holds the entries of column
                    // i, while the attributes and the wrapper id use the absolute index startIndex
                    // + i.
                    for (int i = 0; i < colLevels.Count; i++)
                    {
                        __builder.OpenElement(0, "td");
                        __builder.AddAttribute(1, "class", className);
                        __builder.AddMultipleAttributes(2, (System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, object>>)attributes[startIndex + i]);
                        __builder.OpenElement(3, "div");
                        __builder.AddAttribute(4, "id", "e-appointment-wrapper-" + (startIndex + i));
                        __builder.AddAttribute(5, "class", "e-appointment-wrapper");
                        foreach (AppointmentData<TValue> data in EventCollection[i])
                        {
                            __builder.OpenComponent<VerticalEvents<TValue>>(6);
                            __builder.AddComponentParameter(7, "Data", data);
                            __builder.AddComponentParameter(8, "ClassName", className);
                            // Keys set by UpdateEventKey let the diff keep each VerticalEvents
                            // instance matched to its appointment.
                            __builder.SetKey(data.Key);
                            __builder.CloseComponent();
                        }
                        __builder.CloseElement();
                        __builder.CloseElement();
                    }
                }
                else if (className == "e-all-day-appointment-wrapper")
                {
                    // Every all-day cell of the full level is drawn so the row stays aligned; only
                    // cells from startIndex to startIndex plus colLevels.Count minus one get
                    // entries. Example: startIndex 4 and three columns fill cells 4, 5 and 6 from
                    // lists 0, 1 and 2.
                    for (int i = 0; i < allDayCollevels.Count; i++)
                    {
                        __builder.OpenElement(9, "td");
                        __builder.AddAttribute(10, "class", className);
                        __builder.AddMultipleAttributes(11, (System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, object>>)attributes[i]);
                        if (startIndex <= i && (startIndex + colLevels.Count - 1) >= i)
                        {
                            foreach (AppointmentData<TValue> data in EventCollection[i - startIndex])
                            {
                                __builder.OpenComponent<VerticalEvents<TValue>>(12);
                                __builder.AddComponentParameter(13, "Data", data);
                                __builder.AddComponentParameter(14, "ClassName", className);
                                // LastIndex is the row index of the column's final entry, the one
                                // flagged as the more-indicator holder.
                                __builder.AddComponentParameter(15, "LastIndex", EventCollection[i - startIndex].Last().Index);
                                __builder.SetKey(data.Key);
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
