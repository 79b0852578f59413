/*
 * Renders the timeline view's event layer as a Blazor component: one e-event-table div holding
 * either one appointment container per rendered resource row or a single shared container.
 * CallStateHasChanged drives the work. Normally it rebuilds Collections, keyed by group index,
 * through FilterCollection, which passes each resource to ProcessResourceAppointments and then
 * FilterData. On virtual scroll it only adds resources that are not yet keyed. FilterData merges
 * normal and block events, splits them over the rendered dates and trims each slot's count in
 * FilterTimelineAppointments. After the resulting render, OnAfterRenderAsync notifies the parent
 * through OnDataReady.
 */
namespace Syncfusion.Blazor.Schedule.Internal
{
    using Microsoft.AspNetCore.Components;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    public class TimelineEventTable<TValue> :ComponentBase
    {
        [CascadingParameter]
        private SfSchedule<TValue> Parent { get; set; }
        /// <summary>
        /// Filtered appointments per group index, with key 0 when resources are not grouped. It is
        /// null before the first CallStateHasChanged and after ClearAppointments; in either case
        /// only the empty outer div renders.
        /// </summary>
        private Dictionary<int, List<AppointmentData<TValue>>> Collections;
        /// <summary>
        /// Number of events kept per starting slot before the rest are folded into more-indicators;
        /// it is forced to 1 when both max height and the indicator are enabled.
        /// </summary>
        private int eventsPerRow;
        /// <summary>
        /// Minutes covered by one slot, for example a 60 minute interval with SlotCount 2 gives 30.
        /// </summary>
        private double interval;
        private List<DateTime> dates;
        /// <summary>
        /// True when events are placed by day rather than by time slot; it selects
        /// FilterAppointments instead of FilterTimelineAppointments and is passed negated to
        /// SplitEvent.
        /// </summary>
        private bool isNotTimeSlots;
        /// <summary>
        /// When false, SetDataIndex leaves indexes alone; it is true with auto row height or with
        /// more than one event per row.
        /// </summary>
        private bool changeDataIndex;
        /// <summary>
        /// Raised once data is prepared, so that only the render that follows calls OnDataReady.
        /// </summary>
        private bool isEventsRender { get; set; }
        /// <summary>
        /// Max height without the indicator: of overlapping events only the first is kept and no
        /// more-indicator is added.
        /// </summary>
        private bool isMaxHeight;
        private List<DateTime> renderedDates;

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "e-event-table");

            // Collections is empty when FilterCollection returned early, which leaves just the
            // outer div.
            if (Collections != null && Collections.Any())
            {
                // This is the same grouping test FilterCollection uses, so the keys written there
                // are the keys read here.
                if (Parent.ActiveViewOptions.Group.Resources != null && Parent.ActiveViewOptions.Group.Resources.Length != 0 && Parent.ResourceCollection.Count > 0)
                {
                    if (!Parent.UIStateValues.IsGroupAdaptive)
                    {
                        if (Parent.ResourceBase.RenderedResource?.Count > 0)
                        {
                            // Each rendered resource gets its own container carrying its
                            // hidden-row class and group index; keying on the group index lets
                            // Blazor reuse row elements when the rendered set changes.
                            for (var index = 0; index < Parent.ResourceBase.RenderedResource.Count; index++)
                            {
                                __builder.OpenElement(2, "div");
                                __builder.AddAttribute(3, "class", $"e-appointment-container e-event-container {Parent.ResourceBase.RenderedResource[index].InternalFields.HiddenRowClass}");
                                __builder.AddAttribute(4, @"data-group-index", @Parent.ResourceBase.RenderedResource[index].GroupIndex.ToString());
                                __builder.SetKey(@Parent.ResourceBase.RenderedResource[index].GroupIndex);
                                // A row whose group index has no entry renders as an empty
                                // container.
                                if (Collections.ContainsKey(Parent.ResourceBase.RenderedResource[index].GroupIndex.Value))
                                {
                                    foreach (var data in Collections[Parent.ResourceBase.RenderedResource[index].GroupIndex.Value])
                                    {
                                        __builder.OpenComponent<TimelineViewEvent<TValue>>(5);
                                        __builder.AddComponentParameter(6, "Data", data);
                                        // Keys are assigned by UpdateEventKeyForCollection just
                                        // before the render request, so each event component is
                                        // matched across renders.
                                        __builder.SetKey(data.Key);
                                        __builder.CloseComponent();
                                    }
                                }
                                __builder.CloseElement();
                            }
                            // The outer div is closed here and the method returns, so the
                            // single-container markup below is not emitted as well.
                            __builder.CloseElement();
                            return;
                        }
                    }

                    // Reached in adaptive mode, or when no rendered resources exist; only the
                    // events stored under the current GroupIndex are shown.
                    __builder.OpenElement(7, "div");
                    __builder.AddAttribute(8, "class", "e-appointment-container e-event-container");
                    foreach (var data in Collections[Parent.UIStateValues.GroupIndex])
                    {
                        __builder.OpenComponent<TimelineViewEvent<TValue>>(9);
                        __builder.AddComponentParameter(10, "Data", data);
                        __builder.SetKey(data.Key);
                        __builder.CloseComponent();
                    }
                    __builder.CloseElement();
                }
                else
                {
                    __builder.OpenElement(11, "div");
                    __builder.AddAttribute(12, "class", "e-appointment-container e-event-container");
                    // Ungrouped data is always stored under key 0 by FilterCollection.
                    foreach (var data in Collections[0])
                    {
                        __builder.OpenComponent<TimelineViewEvent<TValue>>(13);
                        __builder.AddComponentParameter(14, "Data", data);
                        __builder.SetKey(data.Key);
                        __builder.CloseComponent();
                    }
                    __builder.CloseElement();
                }
            }

            __builder.CloseElement();
        }
        /// <summary>
        /// Fills Collections for the current view by computing the per-view settings once and then
        /// filtering events for each visible resource, or for the whole schedule when resources are
        /// not grouped.
        /// </summary>
        private void FilterCollection()
        {
            renderedDates = Parent.EventBase.GetRenderDateCollection(Parent.ActiveView.RenderDates);

            // There is nothing to place when no dates are rendered, or when there are no events
            // and no blocks and inline creation is off; Collections then stays empty.
            if (renderedDates.Count == 0 || (Parent.EventProcessed.Count == 0 && Parent.BlockProcessed.Count == 0 && !Parent.AllowInline))
            {
                return;
            }
            
            eventsPerRow = Parent.EventSettings.EnableMaxHeight && Parent.EventSettings.EnableIndicator ? 1 : Parent.ActiveViewOptions.MaxEventsPerRow;
            interval = (double)Parent.ActiveViewOptions.TimeScale.Interval / (double)Parent.ActiveViewOptions.TimeScale.SlotCount;
            changeDataIndex = Parent.EnableAutoRowHeight || (eventsPerRow > 1);
            // This runs before filtering, which later reads ScheduleStart, ScheduleEnd and Minute
            // from EventBase.
            Parent.EventBase.SetScheduleHour();
            // Slots are day-based when the time scale is off, when the view is TimelineMonth, or
            // when custom header rows exist and the last one is not Hour.
            isNotTimeSlots = !Parent.ActiveViewOptions.TimeScale.Enable || Parent.CurrentView == View.TimelineMonth || (Parent.ActiveViewOptions?.HeaderRows != null && Parent.ActiveViewOptions.HeaderRows.Count > 0 && !(Parent.ActiveViewOptions.HeaderRows[Parent.ActiveViewOptions.HeaderRows.Count - 1].Option == HeaderRowType.Hour));
            // The bottom header level holds one cell per slot; FilterTimelineAppointments finds an
            // event's slot by an exact match against these dates.
            List<CellData> colLevels = Parent.ActiveView.colLevels[Parent.ActiveView.colLevels.Count - 1];
            dates = colLevels.Select(x => Convert.ToDateTime(x.Date)).ToList();
            isMaxHeight  = Parent.EventSettings.EnableMaxHeight && !Parent.EventSettings.EnableIndicator;
            if (Parent.ActiveViewOptions.Group.Resources != null && Parent.ActiveViewOptions.Group.Resources.Length != 0 && Parent.ResourceCollection.Count > 0)
            {
                List<CellData> renderedLevels = new List<CellData>();
                // In adaptive mode only the current group's last-level resource is filtered;
                // otherwise every rendered resource is.
                if (Parent.UIStateValues.IsGroupAdaptive && Parent.ResourceBase.LastResourceLevel?.Count > 0)
                {
                    renderedLevels.Add(Parent.ResourceBase.LastResourceLevel[Parent.UIStateValues.GroupIndex]);
                }
                else if (Parent.ResourceBase.RenderedResource?.Count > 0)
                {
                    renderedLevels = Parent.ResourceBase.RenderedResource;
                }
                foreach (var resource in renderedLevels)
                {
                    ProcessResourceAppointments(resource);
                }
            }
            else
            {
                Collections.Add(0, FilterData(Parent.EventProcessed, Parent.BlockProcessed, 0));
            }
        }
        /// <summary>
        /// Filters one resource's events and blocks and stores the result under its group index.
        /// </summary>
        private void ProcessResourceAppointments(CellData resource)
        {
            string resourceColor = string.Empty;
            int groupIndex = (int)resource.GroupIndex;
            // Hidden rows get an empty list, so the key exists and the virtual-scroll check in
            // CallStateHasChanged does not process them again.
            if (resource.InternalFields?.HiddenRowClass != null && resource.InternalFields.HiddenRowClass.Contains("e-hidden"))
            {
                Collections.Add((int)resource.GroupIndex, new List<AppointmentData<TValue>>());
                return;
            }
            List<object> groupOrder = Parent.ResourceBase.GetGroupOrder(resource);
            List<AppointmentData<TValue>> normalEventsData = Parent.EventBase.FilterResourceEvents(resource, Parent.EventProcessed, groupOrder);
            List<AppointmentData<TValue>> blockEventsData = Parent.EventBase.FilterResourceEvents(resource, Parent.BlockProcessed, groupOrder);
            // The color is resolved once from the first normal event, after setting its group
            // index, and is then applied to every event of this resource.
            if (normalEventsData.Any())
            {
                AppointmentData<TValue> firstEvent = normalEventsData.First();
                firstEvent.GroupIndex = groupIndex;
                resourceColor = Parent.ResourceColor(firstEvent);
            }
            Collections.Add(groupIndex, FilterData(normalEventsData, blockEventsData, groupIndex, resourceColor));
        }
        /// <summary>
        /// Merges normal and block events, sorts them by time, colors and splits them across the
        /// rendered dates, then filters them by the view's slot mode.
        /// </summary>
        private List<AppointmentData<TValue>> FilterData(List<AppointmentData<TValue>> normalEventsData, List<AppointmentData<TValue>> blockEventsData, int groupIndex, string resColor = null)
        {
            var blockEventsDataSource = new List<List<AppointmentData<TValue>>>();
            // ProcessedBlockEvents takes and returns a list of lists, so the blocks are wrapped
            // here and read back from element 0.
            blockEventsDataSource.Add(blockEventsData);
            blockEventsDataSource = Parent.EventBase.ProcessedBlockEvents(blockEventsDataSource);
            List<AppointmentData<TValue>> processedAppData = Parent.EventBase.SortByDateTime((normalEventsData.Concat(blockEventsDataSource[0])).ToList());
            var processedEventData = new List<AppointmentData<TValue>>();
            foreach (var data in processedAppData)
            {
                // With no resource color, each event resolves its own color. The empty string
                // passed for a resource with no normal events is not null, so it is kept.
                data.Color = resColor ?? Parent.ResourceColor(data);
                data.GroupIndex = groupIndex;
                if (renderedDates != null)
                {
                    // SplitEvent can turn one appointment into several pieces, one per rendered
                    // date it spans.
                    var events = Parent.EventBase.SplitEvent(data, renderedDates, Parent.ActiveViewOptions.WorkDays, !isNotTimeSlots);
                    processedEventData.AddRange(events);
                }
            }

            List<AppointmentData<TValue>> sortedProcessedEvent = Parent.EventBase.SortBy(processedEventData);
            if (isNotTimeSlots)
            {
                sortedProcessedEvent = Parent.EventBase.FilterAppointments(sortedProcessedEvent, Parent.ActiveView.RenderDates, false);
            }
            else
            {
                sortedProcessedEvent = FilterTimelineAppointments(sortedProcessedEvent);
            }
            // OrderBy is stable, so moving blocks first keeps the time order within blocks and
            // within normal events.
            if (blockEventsDataSource.First().Any() && sortedProcessedEvent.Any())
            {
                sortedProcessedEvent = sortedProcessedEvent.OrderBy(x => !x.IsBlock).ToList();
            }

            return sortedProcessedEvent;
        }

        /// <summary>
        /// Rebuilds the data and schedules a render. A virtual-scroll call relies on Collections
        /// already being built by an earlier call without virtual scroll.
        /// </summary>
        internal async Task CallStateHasChanged(bool isVirtualScroll = false)
        {
            if (!isVirtualScroll)
            {
                Collections = new Dictionary<int, List<AppointmentData<TValue>>>();
                FilterCollection();
            }
            else
            {
                // Resources already present keep their filtered lists; only newly rendered group
                // indexes are processed.
                foreach (var resource in Parent.ResourceBase.RenderedResource)
                {
                    if (!Collections.ContainsKey((int)resource.GroupIndex))
                    {
                        ProcessResourceAppointments(resource);
                    }
                }
            }

            isEventsRender = true;
            // Keys must be set before rendering, because the render tree uses data.Key for SetKey.
            Parent.EventBase.UpdateEventKeyForCollection(Collections);
            // InvokeAsync runs StateHasChanged on the renderer's dispatcher, so this method can be
            // awaited from any context.
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// After this call, the next render emits only the empty outer div until
        /// CallStateHasChanged runs again.
        /// </summary>
        internal void ClearAppointments()
        {
            Collections = null;
        }

        /// <summary>
        /// Snaps each event to its starting slot and limits how many events each slot shows.
        /// dataCount tracks the events counted per slot, newCounts marks the slots that already
        /// have a more-indicator, and listOfMoreIndicator holds either the accepted spans (max
        /// height) or the accepted events used for indexing.
        /// </summary>
        private List<AppointmentData<TValue>> FilterTimelineAppointments(List<AppointmentData<TValue>> splittedEvents)
        {
            Dictionary<int, int> dataCount = new Dictionary<int, int>();
            Dictionary<int, int> newCounts = new Dictionary<int, int>();
            List<AppointmentData<TValue>> data = new List<AppointmentData<TValue>>();
            List<AppointmentData<TValue>> listOfMoreIndicator = new List<AppointmentData<TValue>>();
            double scheduleStartTime = Math.Floor(Parent.EventBase.ScheduleStart.TotalMinutes);
            foreach (AppointmentData<TValue> item in splittedEvents)
            {
                DateTime eventStartTime = item.StartTime;
                // Worked example: with a schedule start of 08:00 (480) and a 30 minute interval,
                // an event at 09:45 gives 585 minus 480, which is 105. That is floor(3.5), or 3
                // slots, so the event snaps to 09:30.
                int diffInMinutes = (eventStartTime.Hour * 60) + eventStartTime.Minute - (int)scheduleStartTime;
                double slotCnt = (int)Math.Floor(diffInMinutes / interval);
                DateTime startTimeForEvent = item.IsAllDay.HasValue && item.IsAllDay.Value ? item.StartTime.Date.Add(Parent.EventBase.ScheduleStart) : eventStartTime.Date.AddMinutes(scheduleStartTime + (slotCnt * interval));
                // An all-day event ending at midnight is treated as ending on the previous day at
                // ScheduleEnd plus Minute.
                DateTime endTimeForEvent = item.IsAllDay.HasValue && item.IsAllDay.Value ? item.EndTime.AddDays(-1).Date.Add(Parent.EventBase.ScheduleEnd).AddMinutes(Parent.EventBase.Minute) : item.EndTime;
                // An index of -1 means the snapped start is not a rendered slot, and the event is
                // dropped.
                int index = dates.IndexOf(startTimeForEvent);
                // Events that end before they start are dropped.
                if (item.StartTime <= item.EndTime)
                {
                    if (index != -1)
                    {
                        if (!Parent.EnableAutoRowHeight && !item.IsBlock)
                        {
                            if (isMaxHeight)
                            {
                                // Overlap is tested on the snapped span against every kept span; a
                                // later overlapping event is skipped with no indicator.
                                AppointmentData<TValue> eventObj = listOfMoreIndicator.Find(x => (x.StartTime < endTimeForEvent && startTimeForEvent < x.EndTime));
                                if (eventObj == null)
                                {
                                    eventObj = new AppointmentData<TValue>();
                                    eventObj.StartTime = startTimeForEvent;
                                    eventObj.EndTime = endTimeForEvent;
                                    listOfMoreIndicator.Add(eventObj);
                                    Parent.EventBase.SetAppointmentClass(item);
                                    SetMinimumEventDuration(item);
                                    data.Add(item);
                                }
                            }
                            else if (!dataCount.ContainsKey(index) || dataCount[index] < eventsPerRow)
                            {
                                // There is still room in this slot: the event is counted in
                                // dataCount, given a stacking index against the events accepted so
                                // far, and kept.
                                EventBase<TValue>.UpdateEventsDictionary(dataCount, item, dates, index, endTimeForEvent);
                                SetDataIndex(listOfMoreIndicator, item, changeDataIndex);
                                listOfMoreIndicator.Add(item);
                                Parent.EventBase.SetAppointmentClass(item);
                                SetMinimumEventDuration(item);
                                data.Add(item);
                            }
                            else if (dataCount.ContainsKey(index))
                            {
                                // The slot is full, so one more-indicator is created or
                                // incremented for every slot from the start slot until the event's
                                // end. For example, a third event with eventsPerRow 2 spanning
                                // slots 4 and 5 raises both indicators by one.
                                while (index < dates.Count && dates[index] < endTimeForEvent)
                                {
                                    if (!newCounts.ContainsKey(index))
                                    {
                                        AppointmentData<TValue> moreEvents = new AppointmentData<TValue>
                                        {
                                            ActualAppointment = item.ActualAppointment,
                                            IsBlock = item.IsBlock,
                                            IsBlockIcon = item.IsBlockIcon,
                                            IsReadonly = item.IsReadonly,
                                            IsAllDay = item.IsAllDay,
                                            Index = index,
                                            StartTime = dates[index],
                                            EndTime = dates[index].AddMinutes((int)interval),
                                            Count = 1,
                                            GroupIndex = item.GroupIndex,
                                            IsMoreIndicator = true
                                        };
                                        data.Add(moreEvents);
                                        newCounts.Add(index, 1);
                                    }
                                    else
                                    {
                                        // The indicator for this slot was added earlier in this
                                        // call, so its Count is raised instead of adding a second
                                        // one.
                                        AppointmentData<TValue> updatedEvent = data.Find(x => x.Index == index && x.IsMoreIndicator && !x.IsBlock);
                                        if (updatedEvent != null)
                                        {
                                            updatedEvent.Count++;
                                        }
                                    }
                                    index++;
                                }
                            }
                            else
                            {
                                SetDataIndex(listOfMoreIndicator, item, true);
                                Parent.EventBase.SetAppointmentClass(item);
                                SetMinimumEventDuration(item);
                                data.Add(item);
                            }
                        }
                        else if (!item.IsBlockIcon)
                        {
                            if (!item.IsBlock)
                            {
                                EventBase<TValue>.UpdateEventsDictionary(dataCount, item, dates, index, endTimeForEvent);
                                SetDataIndex(data, item, changeDataIndex);
                            }
                            Parent.EventBase.SetAppointmentClass(item);
                            SetMinimumEventDuration(item);
                            data.Add(item);
                        }
                    }
                }
            }
            return data;
        }

        /// <summary>
        /// Widens a short non all-day event to at least MinimumEventDuration. For example, 10:00 to
        /// 10:10 with a minimum of 30 becomes 10:00 to 10:30. All-day events and events with no
        /// IsAllDay value are left unchanged.
        /// </summary>
        private void SetMinimumEventDuration(AppointmentData<TValue> data)
        {
            if (data.IsAllDay.HasValue)
            {
                if (!(bool)data.IsAllDay)
                {
                    if ((data.ActualEndTime - data.ActualStartTime).TotalMinutes < Parent.EventSettings.MinimumEventDuration)
                    {
                        DateTime startTime = data.StartTime;
                        DateTime minimumEndTime = startTime.AddMinutes(Parent.EventSettings.MinimumEventDuration);
                        DateTime endTime = minimumEndTime;
                        DateTime lastSlotTime = Parent.ActiveView.RenderDates.LastOrDefault().Date.Add(Parent.EventBase.ScheduleEnd).AddMinutes(-Parent.EventBase.Minute);
                        // If the widened end would pass the last slot of the last rendered date,
                        // the event is moved back so that it starts MinimumEventDuration before
                        // that slot time, and it ends at ScheduleEnd plus Minute on its actual
                        // start date.
                        if (minimumEndTime > lastSlotTime)
                        {
                            startTime = lastSlotTime.AddMinutes(-Parent.EventSettings.MinimumEventDuration);
                            endTime = data.ActualStartTime.Date.Add(Parent.EventBase.ScheduleEnd).AddMinutes(Parent.EventBase.Minute);
                        }

                        data.StartTime = startTime;
                        data.EndTime = endTime;
                    }
                }
            }
        }

        /// <summary>
        /// Gives an event a stacking row by collecting the indexes of the listed events that
        /// overlap its start, then taking GetSmallestMissingNumber of those indexes; with no
        /// overlaps the event takes row 0.
        /// </summary>
        private void SetDataIndex(List<AppointmentData<TValue>> data, AppointmentData<TValue> item, bool changeIndexOfData)
        {
            if (!changeIndexOfData)
            {
                return;
            }

            List<int> index = new List<int>();
            foreach (var eve in data)
            {
                // Overlap means the listed event covers the item's start, or the item starts no
                // later than that event and ends after that event starts.
                if ((eve.StartTime <= item.StartTime && eve.EndTime > item.StartTime) || (item.StartTime <= eve.StartTime && item.EndTime > eve.StartTime))
                {
                    index.Add(eve.Index);
                }
            }
            if (index.Any())
            {
                item.Index = item.OverlapIndex = EventBase<TValue>.GetSmallestMissingNumber(index.ToArray());
            }
            else
            {
                item.Index = item.OverlapIndex = 0;
            }
        }
        /// <summary>
        /// isEventsRender is cleared before awaiting, so a render that interleaves while
        /// OnDataReady runs does not call it a second time.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (isEventsRender)
            {
                isEventsRender = false;
                await Parent.OnDataReady();
            }

        }
    }
}
