/*
 * Builds the per-row event layout for a timeline scheduler view and renders it as one container of
 * TimelineViewEvent components per resource group. CallStateHasChanged is the entry point: it
 * rebuilds Collections through FilterCollection, or extends it for newly scrolled resource rows,
 * then re-renders. FilterCollection reads the view settings into fields and calls
 * ProcessResourceAppointments or FilterData for each group. FilterData merges events and blocks,
 * splits them across rendered dates and passes them to FilterTimelineAppointments, which assigns
 * slot positions, buffer flags, overlap indexes and "more" indicators. After the render that
 * follows a refresh, OnAfterRenderAsync tells the parent once that data is ready.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Syncfusion.Blazor.Schedule;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Timeline event table class
    /// </summary>
    /// <typeparam name="TValue">Defines the type</typeparam>
    public class TimelineEventTable<TValue> : ComponentBase
    {
        /// <summary>
        /// Laid-out items keyed by group index, with key 0 when resources are not grouped. It must
        /// be non-null before FilterCollection runs, which is why CallStateHasChanged assigns an
        /// empty dictionary first; null means nothing is rendered.
        /// </summary>
        private Dictionary<int, List<AppointmentData<TValue>>>? Collections;
        /// <summary>
        /// Maximum events placed in one slot before "more" indicators take over, forced to 1 when
        /// max height and indicators are both enabled.
        /// </summary>
        private int eventsPerRow;
        /// <summary>
        /// Minutes per slot, e.g. an Interval of 60 with SlotCount 2 gives 30.
        /// </summary>
        private double interval;
        /// <summary>
        /// Start time of each cell in the last header row, so a slot's position in this list is its
        /// column index.
        /// </summary>
        private List<DateTime>? dates;
        /// <summary>
        /// True when positions come from whole dates rather than hourly slots: time scale off,
        /// TimelineMonth, or a last header row that isn't Hour.
        /// </summary>
        private bool isNotTimeSlots;
        /// <summary>
        /// When true, SetDataIndex stacks overlapping events into separate rows.
        /// </summary>
        private bool changeDataIndex;
        /// <summary>
        /// Max-height mode without indicators keeps one event per overlapping range and drops the
        /// rest.
        /// </summary>
        private bool isMaxHeight;
        private List<DateTime>? renderedDates;
        [CascadingParameter]
        private SfSchedule<TValue>? Parent { get; set; }

        /// <summary>
        /// Set after a data refresh so the next OnAfterRenderAsync notifies the parent exactly
        /// once.
        /// </summary>
        private bool isEventsRender { get; set; }

        /// <summary>
        /// Reads the view configuration into fields, then fills Collections for each group. The
        /// early return leaves Collections empty, so only the outer table div is drawn.
        /// </summary>
        private void FilterCollection()
        {
            renderedDates = Parent!.EventBase!.GetRenderDateCollection(Parent.ActiveView!.RenderDates!);
            if (renderedDates.Count == 0 || (Parent.EventProcessed?.Count == 0 && Parent.BlockProcessed?.Count == 0 && !Parent.AllowInline))
            {
                return;
            }

            // Every field set here is read by FilterTimelineAppointments and SetDataIndex, so this
            // block has to run before any group is processed.
            this.eventsPerRow = Parent.EventSettings.EnableMaxHeight && Parent.EventSettings.EnableIndicator ? 1 : Parent.ActiveViewOptions!.MaxEventsPerRow;
            this.interval = (double)(Parent.ActiveViewOptions!.TimeScale!.Interval) / Parent.ActiveViewOptions.TimeScale!.SlotCount;
            this.changeDataIndex = Parent.EnableAutoRowHeight || this.eventsPerRow > 1;
            Parent.EventBase.SetScheduleHour();
            this.isNotTimeSlots = !Parent.ActiveViewOptions.TimeScale.Enable || Parent.CurrentView == View.TimelineMonth || (Parent.ActiveViewOptions?.HeaderRows != null && Parent.ActiveViewOptions.HeaderRows.Count > 0 && Parent.ActiveViewOptions.HeaderRows[Parent.ActiveViewOptions.HeaderRows.Count - 1].Option != HeaderRowType.Hour);
            this.isMaxHeight = Parent.EventSettings.EnableMaxHeight && !Parent.EventSettings.EnableIndicator;
            var dateList = Parent.ActiveView!.colLevels![Parent.ActiveView.colLevels.Count - 1];
            // Cell dates of the last column level become the slot list that start times are looked
            // up in.
            dates = dateList.Select(x => Convert.ToDateTime(x!.Date)).ToList();
            // Grouping applies only when resources are configured and some have been loaded;
            // otherwise every event lands in group 0.
            if (Parent.ActiveViewOptions.Group.Resources != null && Parent.ActiveViewOptions.Group.Resources.Length != 0 && Parent.ResourceCollection!.Count > 0)
            {
                List<CellData?> resources = [];
                // The adaptive layout shows a single resource, picked by the current GroupIndex.
                if (Parent.UIStateValues.IsGroupAdaptive && Parent.ResourceBase!.LastResourceLevel?.Count > 0)
                {
                    resources.Add(Parent.ResourceBase.LastResourceLevel[Parent.UIStateValues.GroupIndex]);
                }
                else if (Parent.ResourceBase!.RenderedResource?.Count > 0)
                {
                    resources = Parent.ResourceBase.RenderedResource;
                }

                foreach (var resource in resources)
                {
                    // Each resource adds its own key; a group index that appears twice makes
                    // Dictionary.Add throw.
                    this.ProcessResourceAppointments(resource!);
                }
            }
            else
            {
                this.Collections!.Add(0, this.FilterData(Parent.EventProcessed!, Parent.BlockProcessed!, 0));
            }
        }

        /// <summary>
        /// Lays out one resource row. Hidden rows get an empty list so that rendering still finds
        /// their key.
        /// </summary>
        private void ProcessResourceAppointments(CellData resource)
        {
            string? color = string.Empty;
            int groupIndex = resource.GroupIndex!.Value;
            if (resource.InternalFields?.HiddenRowClass != null && resource.InternalFields.HiddenRowClass.Contains("e-hidden"))
            {
                this.Collections!.Add(resource.GroupIndex!.Value, []);
                return;
            }

            // The group order is used to pick the events and blocks that belong to this resource.
            List<object?>? order = Parent!.ResourceBase!.GetGroupOrder(resource);
            List<AppointmentData<TValue>> eventCollection = Parent.EventBase!.FilterResourceEvents(resource, Parent.EventProcessed!, order!);
            List<AppointmentData<TValue>> blockCollection = Parent.EventBase.FilterResourceEvents(resource, Parent.BlockProcessed!, order!);
            if (eventCollection.Any())
            {
                AppointmentData<TValue> firstEventData = eventCollection.First();
                firstEventData.GroupIndex = groupIndex;
                // The colour comes from the first event and is applied to every item in the row,
                // blocks included.
                color = Parent.ResourceColor(firstEventData);
            }

            this.Collections!.Add(groupIndex, this.FilterData(eventCollection, blockCollection, groupIndex, color!));
        }

        /// <summary>
        /// Adds processed block events to the normal events, sorts them by time and splits each
        /// item across the rendered dates, then filters by date or by slot. Blocks end up before
        /// events.
        /// </summary>
        private List<AppointmentData<TValue>> FilterData(List<AppointmentData<TValue>> normalEventsData, List<AppointmentData<TValue>> blockEventsData, int groupIndex, string? resColor = null)
        {
            var blockEvents = new List<List<AppointmentData<TValue>>>();
            blockEvents.Add(blockEventsData);
            blockEvents = this.Parent!.EventBase!.ProcessedBlockEvents(blockEvents);
            var allEvents = this.Parent!.EventBase!.SortByDateTime([.. normalEventsData.Concat(blockEvents[0])]);
            var filteredEvents = new List<AppointmentData<TValue>>();
            foreach (var data in allEvents)
            {
                // The ?? falls back to a per-item colour only when no colour was passed, as in the
                // ungrouped call.
                data.Color = resColor ?? Parent.ResourceColor(data);
                data.GroupIndex = groupIndex;
                if (this.renderedDates != null)
                {
                    // Splitting is per rendered date, and slot-level splitting is requested only
                    // when time slots are shown.
                    filteredEvents.AddRange(Parent!.EventBase.SplitEvent(data, this.renderedDates!, Parent.ActiveViewOptions!.WorkDays, !isNotTimeSlots));
                }
            }

            var events = Parent.EventBase.SortBy(filteredEvents);
            if (this.isNotTimeSlots)
            {
                // Date-based views only keep items within the rendered dates, with no slot or row
                // assignment.
                events = Parent.EventBase.FilterAppointments(events, Parent.ActiveView!.RenderDates, false);
            }
            else
            {
                events = this.FilterTimelineAppointments(events);
            }

            if (blockEvents.First().Any() && events.Any())
            {
                // OrderBy is stable and false sorts before true, so blocks come first and keep
                // their time order.
                events = [.. events.OrderBy(x => !x.IsBlock)];
            }

            return events;
        }

        /// <summary>
        /// Maps each item to the slot its start falls in, applies buffers, and decides whether it
        /// is placed, dropped or counted into a "more" indicator. eventTable holds per-slot
        /// occupancy counts, and moreIndicator records slots that already have an indicator.
        /// </summary>
        private List<AppointmentData<TValue>> FilterTimelineAppointments(List<AppointmentData<TValue>> splittedEvents)
        {
            Dictionary<int, int> eventTable = [];
            Dictionary<int, int> moreIndicator = [];
            List<AppointmentData<TValue>> resultData = [];
            List<AppointmentData<TValue>> filteredEvents = [];
            var scheduleMinutes = Math.Floor(Parent!.EventBase!.ScheduleStart.TotalMinutes);
            // Determine whether the view supports buffer rendering (timeline views)
            bool bufferCapableView = Parent.EventSettings.EnableBuffer
                && Parent.ActiveViewOptions!.TimeScale!.Enable
                && (Parent.CurrentView == View.TimelineDay || Parent.CurrentView == View.TimelineWeek || Parent.CurrentView == View.TimelineWorkWeek);
            // Items arrive sorted by time, so earlier items claim slots and rows first.
            foreach (var appData in splittedEvents)
            {
                // Snaps the start down to a slot boundary relative to the schedule start, ignoring
                // seconds. With a 08:00 start (480), a 30-minute interval and a 09:40 start: (580
                // - 480) / 30 = 3.33, floored to 3, giving 90 and a slot at 09:30.
                var calcStartTime = Math.Floor(((appData.StartTime.Hour * 60) + appData.StartTime.Minute - scheduleMinutes) / interval) * interval;
                var startTimeForEvent = appData.IsAllDay != null && appData.IsAllDay.Value ? appData.StartTime.Date.Add(Parent.EventBase!.ScheduleStart) : appData.StartTime.Date.AddMinutes(scheduleMinutes + calcStartTime);
                // An all-day item runs from the schedule start on its first day to ScheduleEnd
                // plus EventBase.Minute on the day before its end date.
                var endTimeForEvent = appData.IsAllDay != null && appData.IsAllDay.Value ? appData.EndTime.AddDays(-1).Date.Add(Parent.EventBase.ScheduleEnd).AddMinutes(Parent.EventBase.Minute) : appData.EndTime;
                // An item whose snapped start is not a rendered cell gets -1 and is skipped
                // entirely.
                var startMappedIndex = this.dates!.IndexOf(startTimeForEvent);
                if (appData.StartTime <= appData.EndTime && startMappedIndex != -1)
                {
                    // Compute buffer-adjusted ranges and possibly override indices for cells inside buffer
                    if (bufferCapableView && appData.IsAllDay is not true)
                    {
                        var originalMappedIndex = startMappedIndex;
                        startTimeForEvent = GetEffectiveStart(appData);
                        endTimeForEvent = GetEffectiveEnd(appData);
                        var bufferedStartIndex = this.dates!.IndexOf(startTimeForEvent);
                        var bufferedEndIndex = this.dates!.IndexOf(endTimeForEvent);
                        // Both bounds are cell start times, so rangeEnd is the start of the last
                        // cell, not the end of the view.
                        var rangeStart = this.dates!.FirstOrDefault();
                        var rangeEnd = this.dates!.LastOrDefault();

                        // Before buffer
                        if (bufferedStartIndex != -1)
                        {
                            // When the buffered start lands on a cell, the item is placed from
                            // that cell so the buffer takes up space.
                            startMappedIndex = bufferedStartIndex;
                            appData.CanRenderBufferBefore = true;
                        }
                        else if (originalMappedIndex != -1 && startTimeForEvent < rangeEnd && startTimeForEvent >= rangeStart)
                        {
                            appData.CanRenderBufferBefore = true;
                        }
                        else
                        {
                            appData.CanRenderBufferBefore = false;
                        }

                        // After buffer
                        if (bufferedEndIndex != -1)
                        {
                            appData.CanRenderBufferAfter = true;
                        }
                        else if (originalMappedIndex != -1 && endTimeForEvent > rangeStart && endTimeForEvent <= rangeEnd)
                        {
                            appData.CanRenderBufferAfter = true;
                        }
                        else
                        {
                            appData.CanRenderBufferAfter = false;
                        }
                    }

                    // Normal events take part in slot counting unless auto row height is on;
                    // blocks and auto-height rows go through the branch further down.
                    if (!this.Parent.EnableAutoRowHeight && !appData.IsBlock)
                    {
                        // In max-height mode, filteredEvents holds only placeholder ranges. An
                        // event that overlaps one is dropped without any "more" indicator.
                        if (this.isMaxHeight)
                        {
                            var overlapData = bufferCapableView
                                ? filteredEvents.Find(x => GetEffectiveStart(x) < endTimeForEvent && startTimeForEvent < GetEffectiveEnd(x))
                                : filteredEvents.Find(x => x.StartTime < endTimeForEvent && startTimeForEvent < x.EndTime);
                            if (overlapData == null)
                            {
                                overlapData = new AppointmentData<TValue>
                                {
                                    StartTime = startTimeForEvent,
                                    EndTime = endTimeForEvent
                                };
                                filteredEvents.Add(overlapData);
                                this.Parent.EventBase.SetAppointmentClass(appData);
                                this.SetMinimumEventDuration(appData);
                                resultData.Add(appData);
                            }

                            continue;
                        }

                        // The slot has room when it is unused or holds fewer than eventsPerRow
                        // events. UpdateEventsDictionary records occupancy from startMappedIndex
                        // up to the end time.
                        if (!eventTable!.ContainsKey(startMappedIndex) || eventTable[startMappedIndex]! < eventsPerRow)
                        {
                            EventBase<TValue>.UpdateEventsDictionary(eventTable!, appData, dates!, startMappedIndex, endTimeForEvent);
                            // filteredEvents holds only placed events, so overlap rows are worked
                            // out among visible items.
                            this.SetDataIndex(filteredEvents, appData, this.changeDataIndex);
                            filteredEvents.Add(appData);
                            this.Parent.EventBase.SetAppointmentClass(appData);
                            this.SetMinimumEventDuration(appData);
                            resultData.Add(appData);
                        }
                        else
                        {
                            // A full slot makes the event overflow; every cell it covers gets or
                            // increments a "more" indicator.
                            if (eventTable.ContainsKey(startMappedIndex))
                            {
                                // Walks the cells from the start slot until a cell begins at or
                                // after the event's end, stopping at the last date.
                                while (startMappedIndex < this.dates!.Count && this.dates[startMappedIndex] < endTimeForEvent)
                                {
                                    var appointment = new AppointmentData<TValue>();
                                    if (!moreIndicator.ContainsKey(startMappedIndex))
                                    {
                                        appointment.ActualAppointment = appData.ActualAppointment;
                                        appointment.IsBlock = appData.IsBlock;
                                        appointment.IsBlockIcon = appData.IsBlockIcon;
                                        appointment.IsReadonly = appData.IsReadonly;
                                        appointment.IsAllDay = appData.IsAllDay;
                                        // Index stores the slot position, which is what the lookup
                                        // below matches on to find this indicator later.
                                        appointment.Index = startMappedIndex;
                                        appointment.StartTime = this.dates[startMappedIndex];
                                        // The full fractional interval is kept, so a 7.5-minute
                                        // slot gives a 7.5-minute indicator.
                                        appointment.EndTime = this.dates[startMappedIndex].AddMinutes(this.interval);
                                        appointment.Count = 1;
                                        appointment.GroupIndex = appData.GroupIndex;
                                        appointment.IsMoreIndicator = true;
                                        resultData.Add(appointment);
                                        moreIndicator.Add(startMappedIndex, 1);
                                    }
                                    else
                                    {
                                        // IsMoreIndicator keeps real events, whose Index is a row
                                        // number, from matching.
                                        var moreIndicatorData = resultData.Find(x => x.Index == startMappedIndex && x.IsMoreIndicator && !x.IsBlock);
                                        if (moreIndicatorData != null)
                                        {
                                            moreIndicatorData.Count++;
                                        }
                                    }

                                    startMappedIndex++;
                                }
                            }
                            else
                            {
                                this.SetDataIndex(filteredEvents, appData, true);
                                this.Parent.EventBase.SetAppointmentClass(appData);
                                this.SetMinimumEventDuration(appData);
                                resultData.Add(appData);
                            }
                        }
                    }
                    else if (!appData.IsBlockIcon)
                    {
                        if (!appData.IsBlock)
                        {
                            EventBase<TValue>.UpdateEventsDictionary(eventTable!, appData, dates!, startMappedIndex, endTimeForEvent);
                            this.SetDataIndex(resultData, appData, this.changeDataIndex);
                        }

                        this.Parent.EventBase.SetAppointmentClass(appData);
                        this.SetMinimumEventDuration(appData);
                        resultData.Add(appData);
                    }
                }
            }

            return resultData;
        }

        /// <summary>
        /// Extends timed items shorter than MinimumEventDuration so they stay visible; all-day
        /// items and items with no IsAllDay value are unchanged. With a 30-minute minimum,
        /// 10:00–10:10 becomes 10:00–10:30.
        /// </summary>
        private void SetMinimumEventDuration(AppointmentData<TValue> data)
        {
            // The check uses the actual duration, but the new end is measured from the displayed
            // StartTime.
            if (data.IsAllDay != null && data.IsAllDay.HasValue && !data.IsAllDay.Value && (data.ActualEndTime - data.ActualStartTime).TotalMinutes < Parent!.EventSettings.MinimumEventDuration)
            {
                var startTime = data.StartTime;
                var endTime = data.EndTime;
                endTime = startTime.AddMinutes(Parent.EventSettings.MinimumEventDuration);
                // The end of the last rendered cell: the last render date plus ScheduleEnd, minus
                // EventBase.Minute.
                var lastCellEndTime = Parent.ActiveView!.RenderDates!.LastOrDefault().Date.Add(Parent.EventBase!.ScheduleEnd).AddMinutes(-Parent.EventBase.Minute);
                if (endTime > lastCellEndTime)
                {
                    // When the extension would run past the view, the start is moved back so the
                    // minimum length still fits before the last cell end.
                    startTime = lastCellEndTime.AddMinutes(-Parent.EventSettings.MinimumEventDuration);
                    endTime = data.ActualStartTime.Date.Add(Parent.EventBase.ScheduleEnd).AddMinutes(Parent.EventBase.Minute);
                }

                data.StartTime = startTime;
                data.EndTime = endTime;
            }
        }

        /// <summary>
        /// Gives an item the row index that GetSmallestMissingNumber picks from the indexes of
        /// overlapping items, or 0 if nothing overlaps. It does nothing when stacking is off.
        /// </summary>
        private void SetDataIndex(List<AppointmentData<TValue>> data, AppointmentData<TValue> item, bool changeIndexOfData)
        {
            if (!changeIndexOfData)
            {
                return;
            }

            // NOTE: Buffer logic below _replaces_ collision comparison windows with buffered windows for timeline views.
            // This deliberately overrides strict visual overlap detection to ensure buffered (pre/post) occupied cells influence slot selection.
            bool useBufferRange = Parent!.EventSettings != null
                && Parent.EventSettings.EnableBuffer
                && Parent.ActiveViewOptions != null
                && Parent.ActiveViewOptions.TimeScale != null
                && Parent.ActiveViewOptions.TimeScale.Enable
                && (Parent.CurrentView == View.TimelineDay || Parent.CurrentView == View.TimelineWeek || Parent.CurrentView == View.TimelineWorkWeek);

            if (useBufferRange)
            {
                // Buffered windows are compared, so two events whose buffers touch count as
                // overlapping even when their visible bars don't.
                var itemStart = useBufferRange ? GetEffectiveStart(item) : item.StartTime;
                var itemEnd = useBufferRange ? GetEffectiveEnd(item) : item.EndTime;

                var overlappingEvents = new List<AppointmentData<TValue>>();
                foreach (var evt in data)
                {
                    var evtStart = useBufferRange ? GetEffectiveStart(evt) : evt.StartTime;
                    var evtEnd = useBufferRange ? GetEffectiveEnd(evt) : evt.EndTime;

                    // Strict comparison: ranges that only meet at an edge don't overlap.
                    if ((evtStart < itemEnd && evtEnd > itemStart))
                    {
                        overlappingEvents.Add(evt);
                    }
                }

                var orderedIndexes = overlappingEvents
                    .OrderByDescending(x => useBufferRange ? GetEffectiveEnd(x) : x.EndTime)
                    .ToList()
                    .Select(x => x.Index)
                    .ToList();

                if (orderedIndexes.Any())
                {
                    var overlapIndex = EventBase<TValue>.GetSmallestMissingNumber(orderedIndexes.ToArray());
                    item.OverlapIndex = item.Index = overlapIndex;
                }
                else
                {
                    item.OverlapIndex = item.Index = 0;
                }
            }
            else
            {
                var overlapData = new List<int>();
                foreach (var appData in data)
                {
                    // Treats each range as half-open, so an event ending at 10:00 doesn't collide
                    // with one starting at 10:00.
                    if ((appData.StartTime <= item.StartTime
                        && appData.EndTime > item.StartTime)
                        || (item.StartTime <= appData.StartTime && item.EndTime > appData.StartTime))
                    {
                        overlapData.Add(appData.Index);
                    }
                }

                if (overlapData.Any())
                {
                    var overlapIndex = EventBase<TValue>.GetSmallestMissingNumber(overlapData.ToArray());
                    item.OverlapIndex = item.Index = overlapIndex;
                }
                else
                {
                    item.OverlapIndex = item.Index = 0;
                }
            }
        }

        /// <summary>
        /// Returns a buffered start DateTime for the provided appointment according to EventSettings buffer configuration.
        /// </summary>
        private DateTime GetEffectiveStart(AppointmentData<TValue>? data)
        {
            if (data == null || Parent?.EventFields == null)
            {
                return data == null ? DateTime.MinValue : data.StartTime;
            }

            var before = Parent.GetValue(Parent.EventFields.BufferBefore, data.ActualAppointment);
            // Anything null, non-numeric, zero or negative means no buffer. A value of "15" moves
            // the start 15 minutes earlier.
            var bufferBefore = (before != null && int.TryParse(before.ToString(), out var val) && val > 0) ? val : 0;
            return data.StartTime.AddMinutes(-bufferBefore);
        }

        /// <summary>
        /// Returns a buffered end DateTime for the provided appointment according to EventSettings buffer configuration.
        /// </summary>
        private DateTime GetEffectiveEnd(AppointmentData<TValue>? data)
        {
            if (data == null || Parent?.EventFields == null)
            {
                return data == null ? DateTime.MaxValue : data.EndTime;
            }

            var after = Parent.GetValue(Parent.EventFields.BufferAfter, data.ActualAppointment);
            // Same parsing as the buffer before, applied to the end, e.g. "10" adds 10 minutes.
            var bufferAfter = (after != null && int.TryParse(after.ToString(), out var val) && val > 0) ? val : 0;
            return data.EndTime.AddMinutes(bufferAfter);
        }

        /// <inheritdoc/>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // The flag is cleared before the await, so renders that happen during OnDataReady
            // don't fire it again.
            if (isEventsRender)
            {
                this.isEventsRender = false;
                await Parent!.OnDataReady();
            }
        }

        /// <summary>
        /// A full call replaces Collections; a virtual-scroll call keeps existing groups and lays
        /// out only newly rendered resources.
        /// </summary>
        internal async Task CallStateHasChanged(bool isVirtualScroll = false)
        {
            if (!isVirtualScroll)
            {
                this.Collections = [];
                this.FilterCollection();
            }
            else
            {
                foreach (CellData data in Parent!.ResourceBase!.RenderedResource!)
                {
                    // Groups that are already laid out are skipped, which also keeps
                    // Dictionary.Add from getting a duplicate key.
                    if (!Collections!.ContainsKey(data.GroupIndex!.Value))
                    {
                        this.ProcessResourceAppointments(data);
                    }
                }
            }

            this.isEventsRender = true;
            // Keys have to be assigned before rendering, because BuildRenderTree uses them in
            // SetKey to keep components stable.
            Parent!.EventBase!.UpdateEventKeyForCollection(this.Collections!);

            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// With Collections null, BuildRenderTree draws only the empty table until a full
        /// CallStateHasChanged rebuilds it.
        /// </summary>
        internal void ClearAppointments()
        {
            Collections = null;
        }

        /// <inheritdoc/>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed per branch so Blazor can diff each element and component
            // reliably.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "e-event-table");
            if (Collections != null && Collections.Any())
            {
                if (Parent!.ActiveViewOptions!.Group.Resources != null && Parent.ActiveViewOptions.Group.Resources.Length != 0 && Parent.ResourceCollection!.Count > 0)
                {
                    // Each rendered resource gets its own keyed container, carrying its hidden-row
                    // class, in resource order.
                    if (!Parent.UIStateValues.IsGroupAdaptive && Parent.ResourceBase!.RenderedResource?.Count > 0)
                    {
                        for (int index = 0; index < Parent.ResourceBase.RenderedResource.Count; index++)
                        {
                            var resource = Parent.ResourceBase.RenderedResource[index]!;
                            builder.OpenElement(2, "div");
                            builder.AddAttribute(3, "class", "e-appointment-container e-event-container " + resource.InternalFields!.HiddenRowClass);
                            builder.AddAttribute(4, "data-group-index", resource.GroupIndex.ToString());
                            builder.SetKey(resource.GroupIndex);
                            // A resource without a collection still gets an empty container, which
                            // keeps rows aligned.
                            if (Collections.ContainsKey(resource.GroupIndex!.Value))
                            {
                                foreach (var eventData in Collections[resource.GroupIndex.Value])
                                {
                                    builder.OpenComponent<TimelineViewEvent<TValue>>(5);
                                    builder.AddComponentParameter(6, "Data", eventData);
                                    builder.SetKey(eventData.Key);
                                    builder.CloseComponent();
                                }
                            }

                            builder.CloseElement();
                        }
                    }
                    else
                    {
                        builder.OpenElement(7, "div");
                        builder.AddAttribute(8, "class", "e-appointment-container e-event-container");
                        // The adaptive layout, or grouping with no rendered resources, reads the
                        // current GroupIndex; a missing key throws.
                        foreach (var eventData in Collections[Parent.UIStateValues.GroupIndex])
                        {
                            builder.OpenComponent<TimelineViewEvent<TValue>>(9);
                            builder.AddComponentParameter(10, "Data", eventData);
                            builder.SetKey(eventData.Key);
                            builder.CloseComponent();
                        }

                        builder.CloseElement();
                    }
                }
                else
                {
                    builder.OpenElement(11, "div");
                    builder.AddAttribute(12, "class", "e-appointment-container e-event-container");
                    // Ungrouped data is always stored under key 0 by FilterCollection.
                    foreach (var eventData in Collections[0])
                    {
                        builder.OpenComponent<TimelineViewEvent<TValue>>(13);
                        builder.AddComponentParameter(14, "Data", eventData);
                        builder.SetKey(eventData.Key);
                        builder.CloseComponent();
                    }

                    builder.CloseElement();
                }
            }

            builder.CloseElement();
        }
    }
}
