/*
 * Shows appointments as a day-by-day list. When a new ActiveViewOptions value arrives,
 * OnParametersSetAsync resets the start dates and builds RenderDates and colLevels, then asks the
 * event base to refresh its data. DataReady turns the received events into eventCollection, which
 * holds one event list per rendered day. Without virtual scrolling it covers AgendaDaysCount days
 * from agendaDate; with virtual scrolling it covers a chunk that starts at scrollDate.
 * BuildRenderTree walks eventCollection alongside the last level of colLevels to emit one row per
 * day, or hands rendering to AgendaResource when grouped by resources. When loadMore is set, it
 * adds a button whose handler, OnClickLoad, extends the dates and fetches again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Internal;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Schedule.Internal;
using Syncfusion.Blazor.Buttons;
namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// This file contains the rendering functionalities of agenda view appointments.
    /// </summary>
    public class AgendaView<TValue> : ComponentBase, IRenderer
    {
        /// <summary>
        /// Minimum size of one virtual scroll chunk, counted in days when empty days are shown and
        /// in events when HideEmptyAgendaDays is set. For example, with empty days hidden and days
        /// holding 4, 0, 3 and 5 events, the running count goes 4, 4, 7, 12, so the chunk stops
        /// after four days.
        /// </summary>
        private const int RENDERED_LENGTH = 10;
        [CascadingParameter]
        private SfSchedule<TValue> Parent { get; set; }

        /// <summary>
        /// Specifies the active view configuration for the Scheduler component. This option determines the view duration, layout, and behavior.
        /// </summary>
        /// <example>
        /// <code>
        /// <![CDATA[
        /// @using Syncfusion.Blazor.Schedule;
        /// <SfSchedule TValue="AppointmentData" @bind-SelectedDate="@currentDate" TItem="AppointmentData">
        ///     <ScheduleActiveViewOptions ActiveView="ActiveView.TimelineWeek">
        ///     </ScheduleActiveViewOptions>
        /// </SfSchedule>
        /// @code
        /// public class AppointmentData
        /// {
        ///     public DateTime StartTime { get; set; }
        ///     public DateTime EndTime { get; set; }
        /// }
        /// ]]>
        /// </code>
        /// </example>
        [Parameter]
        public ActiveView ActiveViewOptions { get; set; }

        /// <summary>
        /// The ActiveViewOptions value last applied; OnParametersSetAsync reinitializes the view
        /// only when the incoming value differs from it.
        /// </summary>
        private ActiveView activeViewOptions { get; set; }

        /// <summary>
        /// This property holds the values and appearance of each cell in the current view.
        /// </summary>
        public List<List<CellData>> colLevels { get; set; }

        /// <summary>
        /// This property holds the dates rendered in the current view.
        /// </summary>
        public List<DateTime> RenderDates { get; set; }

        /// <summary>
        /// First day of the non-virtual agenda range, taken from the date part of
        /// Parent.SelectedDate.
        /// </summary>
        private DateTime agendaDate { get; set; }

        /// <summary>
        /// First day of the current virtual scroll chunk, moved forward by OnClickLoad or set from
        /// DataReady's date argument.
        /// </summary>
        private DateTime scrollDate { get; set; }

        /// <summary>
        /// When true, BuildRenderTree appends the "look for more" row; each virtual DataReady call
        /// clears it first.
        /// </summary>
        private bool loadMore { get; set; }

        /// <summary>
        /// Event or date count taken just before a load-more fetch; DataReady compares against it
        /// to detect a fetch that added nothing.
        /// </summary>
        private int previousCount { get; set; }

        /// <summary>
        /// Set on reinitialization and sent to the script with the first count report, then cleared
        /// so later reports send false.
        /// </summary>
        private bool isScrollTop { get; set; }

        /// <summary>
        /// Flipped on every DataReady so the IsDataReady value passed to AgendaResource differs
        /// from the previous render.
        /// </summary>
        private bool eventsReceived { get; set; }

        /// <summary>
        /// One inner list per rendered day, in date order; in resource-grouped, non-adaptive mode
        /// it is a single list of all events. While null, no day rows are rendered.
        /// </summary>
        private List<List<AppointmentData<TValue>>> eventCollection { get; set; }

        /// <summary>
        /// This method is triggered when data is being fetched from datasource.
        /// </summary>

        public async Task DataReady(IEnumerable<object> result, DateTime? date = null)
        {
            // A null result skips storing data and reuses the events already in
            // Parent.EventProcessed.
            if (result != null)
            {
                // The as cast gives null when the result is not a sequence of TValue.
                IEnumerable<TValue> events = result as IEnumerable<TValue>;
                Parent.EventBase.SetEventsData(events);
                await Parent.EventBase.ProcessData(Parent.EventBase.NonGenericConversion(events));
            }

            // Without virtual scrolling, the whole AgendaDaysCount range is filtered at once.
            if (!Parent.ActiveViewOptions.AllowVirtualScrolling)
            {
                eventCollection = FilterCollection();
            }
            else
            {
                this.loadMore = false;
                // A date argument only re-slices from that day; the count check and script call
                // are skipped.
                if (!date.HasValue)
                {
                    Parent.EventProcessed = this.Parent.EventBase.ProcessAgendaEvents(Parent.EventProcessed);
                    // The count is of processed events when empty days are hidden, otherwise of
                    // render dates; e.g., after load more appends 183 dates to 183, this gives
                    // 366.
                    var currentCount = Parent.HideEmptyAgendaDays ? Parent.EventProcessed.Count : RenderDates.Count;
                    // An unchanged count means the load-more fetch brought nothing new, so the
                    // button stays and the method returns before the render and parent
                    // notification below.
                    if (previousCount == currentCount)
                    {
                        this.loadMore = true;
                        await Parent.HideSpinnerAsync();
                        return;
                    }

                    // Sent on a first load too: the script keeps the count until its initialize.
                    await Parent.InvokeMethod("sfBlazor.Schedule.dataReady", new object[] { Parent.dataId, null, Parent.HideEmptyAgendaDays ? Parent.EventProcessed.Count : RenderDates.Count, isScrollTop });
                    this.isScrollTop = false;
                }

                // Without a date argument the current chunk start is kept.
                scrollDate = date.HasValue ? date.Value : scrollDate;
                eventCollection = GetScrollEvents();
            }

            eventsReceived = !eventsReceived;
            await InvokeAsync(StateHasChanged);
            // The parent is notified here only when no group resources are configured, the
            // grouping is adaptive, or there are no events; in the AgendaResource path this method
            // does not notify.
            if (Parent.ActiveViewOptions.Group.Resources == null ||  Parent.ActiveViewOptions.Group.Resources.Length == 0 || Parent.UIStateValues.IsGroupAdaptive || Parent.EventProcessed.Count == 0)
            {
                // Yields once, after the render request above, before notifying the parent.
                await Task.Yield();
                await this.Parent.OnDataReady();
            }
        }

        /// <summary>
        /// Set by the component reference capture in the resource-grouped render path; it stays
        /// null otherwise, and GetCellData then returns null.
        /// </summary>
        private AgendaResource<TValue> agendaResource;

        private async Task OnClickLoad()
        {
            // The next chunk starts the day after the last rendered date, so no day repeats.
            scrollDate = RenderDates.Last().AddDays(1);
            // Snapshot taken before the dates grow so DataReady can tell whether the fetch added
            // anything.
            previousCount = Parent.HideEmptyAgendaDays ? Parent.EventProcessed.Count : RenderDates.Count;
            // Under virtual scrolling GenerateRenderDates reads the new scrollDate, so six more
            // months of dates are appended.
            RenderDates = RenderDates.Concat(GenerateRenderDates()).ToList();
            this.isScrollTop = false;
            await Parent.EventBase.RefreshDataManager();
        }

        private List<List<AppointmentData<TValue>>> GetScrollEvents()
        {
            List<List<AppointmentData<TValue>>> renderEvents = new List<List<AppointmentData<TValue>>>();
            List<DateTime> renderedDates = new List<DateTime>();
            // The stop date is the end of the last processed event when empty days are hidden and
            // events exist, otherwise the last render date; its time part is dropped below.
            var lastDate = Parent.EventProcessed.Count > 0 && Parent.HideEmptyAgendaDays ? Parent.EventProcessed.LastOrDefault().EndTime : RenderDates.Last();
            lastDate = lastDate.Date;
            var date = scrollDate;
            int i = 0;
            do
            {
                // Running past the stop date ends the chunk early, even below RENDERED_LENGTH, and
                // shows the load-more row.
                if (date > lastDate)
                {
                    this.loadMore = true;
                    break;
                }

                // Events overlapping the half-open day [date, date + 1 day).
                var currentEvents = Parent.EventBase.FilterSplittedEvents(date, date.AddDays(1), Parent.EventProcessed);
                i = i + (Parent.HideEmptyAgendaDays ? currentEvents.Count : 1);
                currentEvents.ForEach(x =>
                {
                    x.Color = Parent.ResourceColor(x);
                    Parent.EventBase.SetAppointmentClass(x);
                });
                // Empty days are still added so list positions stay aligned with renderedDates;
                // BuildRenderTree skips them when empty days are hidden.
                renderEvents.Add(currentEvents);
                renderedDates.Add(date);
                date = date.AddDays(1);
            }
            while (i < RENDERED_LENGTH);
            // Column cells are rebuilt for just this chunk, so cell j and eventCollection[j]
            // describe the same day.
            colLevels = GenerateColumnLevels(renderedDates);
            // The header date falls back to the last event's start, then to scrollDate, when the
            // chunk is empty because scrollDate is already past the stop date.
            var currentDate = renderedDates.Count > 0 ? renderedDates.First() : Parent.EventProcessed.Count > 0 ? Parent.EventProcessed.Last().StartTime : scrollDate;
            Parent.HeaderRef?.RefreshToolbar(currentDate, true);
            return renderEvents;
        }

        /// <summary>
        /// Defines the build-in render for the agenda view.
        /// </summary>

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // Outer wrapper and two nested tables; every element opened here is closed by the run
            // of CloseElement calls at the end.
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "e-table-wrap e-agenda-view");
            __builder.OpenElement(2, "table");
            __builder.AddAttribute(3, "class", "e-schedule-table e-outer-table");
            __builder.AddAttribute(4, "role", "presentation");
            __builder.OpenElement(5, "tbody");
            __builder.OpenElement(6, "tr");
            __builder.OpenElement(7, "td");
            __builder.OpenElement(8, "div");
            __builder.AddAttribute(9, "class", "e-content-wrap");
            __builder.OpenElement(10, "table");
            __builder.AddAttribute(11, "role", "grid");
            __builder.AddAttribute(12, "class", "e-schedule-table e-content-table");
            __builder.OpenElement(13, "tbody");
            __builder.AddAttribute(14, "role", "rowgroup");
            if (eventCollection != null)
            {
                // Day rows are built unless empty days are hidden and there are no events or no
                // agenda days, in which case one row without an event collection is rendered.
                if (Parent.HideEmptyAgendaDays == false || (Parent.EventProcessed.Count > 0 && Parent.AgendaDaysCount > 0))
                {
                    // The chunked virtual path is used only without group resources and outside
                    // adaptive grouping.
                    if (Parent.ActiveViewOptions.AllowVirtualScrolling && (Parent.ActiveViewOptions.Group.Resources == null || Parent.ActiveViewOptions.Group.Resources.Length == 0) && !Parent.UIStateValues.IsGroupAdaptive)
                    {
                        // Row dates start at scrollDate to match the first day GetScrollEvents
                        // sliced.
                        var rowIndexDate = scrollDate;
                        // The loop runs over the last column level, whose cells parallel
                        // eventCollection's day lists.
                        for (int j = 0; j < colLevels[colLevels.Count - 1].Count; j++)
                        {
                            if (eventCollection?.Count > 0)
                            {
                                if ((eventCollection[j].Count > 0) || (Parent.HideEmptyAgendaDays == false && eventCollection[j].Count == 0))
                                {
                                    __builder.OpenElement(15, "tr");
                                    // Row index is whole days from SelectedDate, rounded up, plus
                                    // one; e.g., SelectedDate at 10:00 and the next midnight give
                                    // 0.58 days, which rounds up to 1, so the index is 2.
                                    __builder.AddAttribute(16, "aria-rowindex", ((int)Math.Ceiling((rowIndexDate - Parent.SelectedDate).TotalDays) + 1).ToString());
                                    __builder.OpenComponent<AgendaCell<TValue>>(17);
                                    __builder.AddComponentParameter(18, "Td", colLevels[colLevels.Count - 1][j]);
                                    __builder.CloseComponent();
                                    __builder.AddMarkupContent(19, "\r\n                                                        ");
                                    __builder.OpenComponent<AgendaEventWrapper<TValue>>(20);
                                    __builder.AddComponentParameter(21, "EventDate", rowIndexDate);
                                    __builder.AddComponentParameter(22, "EventCollection", eventCollection[j]);
                                    __builder.CloseComponent();
                                    __builder.CloseElement();
                                }
                            }

                            // The date advances for skipped rows too, keeping it aligned with
                            // index j.
                            rowIndexDate = rowIndexDate.AddDays(1);
                        }
                    }
                    else
                    {
                        var resource = Parent.ActiveViewOptions.Group.Resources;
                        // Resource grouping outside adaptive mode hands all rows to
                        // AgendaResource.
                        if (resource != null && resource.Length > 0 && !Parent.UIStateValues.IsGroupAdaptive)
                        {
                            __builder.OpenComponent<AgendaResource<TValue>>(23);
                            __builder.AddComponentParameter(24, "AgendaDate", scrollDate);
                            __builder.AddComponentParameter(25, "Days", Parent.AgendaDaysCount);
                            __builder.AddComponentParameter(26, "IsDataReady", eventsReceived);
                            __builder.AddComponentReferenceCapture(27, __value => agendaResource = (AgendaResource<TValue>)__value);
                            __builder.CloseComponent();
                        }
                        else
                        {
                            // Non-virtual rows run AgendaDaysCount days from agendaDate; the count
                            // check covers a shorter eventCollection.
                            var rowIndexDate = agendaDate;
                            for (int j = 0; j < Parent.AgendaDaysCount; j++)
                            {
                                if (eventCollection.Count > j)
                                {
                                    if ((eventCollection[j].Count > 0) || (Parent.HideEmptyAgendaDays == false && eventCollection[j].Count == 0))
                                    {
                                        __builder.OpenElement(28, "tr");
                                        __builder.AddAttribute(29, "aria-rowindex", ((int)Math.Ceiling((rowIndexDate - Parent.SelectedDate).TotalDays) + 1).ToString());
                                        __builder.OpenComponent<AgendaCell<TValue>>(30);
                                        __builder.AddComponentParameter(31, "Td", colLevels[colLevels.Count - 1][j]);
                                        __builder.CloseComponent();
                                        __builder.AddMarkupContent(32, "\r\n                                                            ");
                                        __builder.OpenComponent<AgendaEventWrapper<TValue>>(33);
                                        __builder.AddComponentParameter(34, "EventDate", rowIndexDate);
                                        __builder.AddComponentParameter(35, "EventCollection", eventCollection[j]);
                                        __builder.CloseComponent();
                                        __builder.CloseElement();
                                    }
                                }

                                rowIndexDate = rowIndexDate.AddDays(1);
                            }
                        }
                    }
                }
                else
                {
                    // Empty-state row: an event wrapper for agendaDate with no event collection.
                    __builder.OpenElement(36, "tr");
                    __builder.AddAttribute(37, "aria-rowindex", "1");
                    __builder.OpenComponent<AgendaEventWrapper<TValue>>(38);
                    __builder.AddComponentParameter(39, "EventDate", agendaDate);
                    __builder.CloseComponent();
                    __builder.CloseElement();
                }
            }

            if (loadMore)
            {
                // The label names the last date loaded so far, in day-month-year form.
                var displayDate = Intl.GetDateFormat<DateTime>(RenderDates.Last(), "d MMM yyyy", null);
                __builder.OpenElement(40, "tr");
                __builder.AddAttribute(41, "role", "row");
                __builder.AddAttribute(42, "class", "e-agenda-load-more");
                __builder.AddContent(43, Localizer.GetText("Schedule_ShowingEventsUntil") + " " + displayDate + ".");
                __builder.AddMarkupContent(44, "\r\n                                        ");
                __builder.OpenComponent<SfButton>(45);
                __builder.AddComponentParameter(46, "Content", Localizer.GetText("Schedule_LookForMore"));
                __builder.AddComponentParameter(47, "EnableRtl", Parent.EnableRtl);
                // Clicking the button extends the dates and fetches again through OnClickLoad.
                __builder.AddComponentParameter(48, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClickLoad));
                __builder.CloseComponent();
                __builder.CloseElement();
            }

            // Eight closes matching, innermost first, the tbody, table, div, td, tr, tbody, table
            // and div opened above.
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
        }

        /// <summary>
        /// Generate the required render dates for the current view.
        /// </summary>
        /// <returns>list of dates</returns>

        public List<DateTime> GenerateRenderDates(int[] workDays = null)
        {
            // The default range covers AgendaDaysCount days starting at agendaDate, end excluded.
            var startDate = agendaDate;
            var endDate = agendaDate.AddDays(Parent.AgendaDaysCount);
            // Virtual scrolling instead covers six months from scrollDate.
            if (Parent.ActiveViewOptions.AllowVirtualScrolling)
            {
                startDate = scrollDate;
                endDate = scrollDate.AddMonths(6);
            }

            List<DateTime> dates = new List<DateTime>();
            // The do-while always yields at least the start day, so an AgendaDaysCount of 0 still
            // gives one date; a count of 7 gives seven.
            do
            {
                dates.Add(startDate);
                startDate = startDate.AddDays(1);
            }
            while (endDate > startDate);

            return dates;
        }

        /// <summary>
        /// Generates the column levels for the current view.
        /// </summary>
        /// <returns>List of column levels</returns>

        public List<List<CellData>> GenerateColumnLevels(List<DateTime> dates)
        {
            // One cell per date, used as the only level unless resource levels replace it.
            var totalSlots = GetDateSlots(dates, null, null, null);
            List<List<CellData>> colLevels = new List<List<CellData>>();
            // When resources exist but the resource base has no collection yet, adaptive state and
            // the collection are set up first, since level generation reads them.
            if (Parent.ScheduleResources?.Count > 0 && Parent.ResourceCollection.Count > 0)
            {
                if (Parent.ResourceBase?.ResourceCollection?.Count == 0)
                {
                    Parent.SetGroupAdaptive();
                    Parent.ResourceBase.SetResourceCollection();
                }
            }

            if (ActiveViewOptions.Group.Resources?.Length > 0 && Parent.ResourceCollection.Count > 0)
            {
                try
                {
                    // Any failure during level generation is rethrown as InvalidOperationException
                    // carrying Parent.errorMessage.
                    colLevels = Parent.ResourceBase.GenerateResourceLevels(totalSlots, false);
                }
                catch
                {
                    throw new InvalidOperationException(Parent.errorMessage);
                }

                if (Parent.UIStateValues.IsGroupAdaptive)
                {
                    if (Parent.ResourceBase.LastResourceLevel?.Count > 0)
                    {
                        // A group index past the end resets to the first group; e.g., with three
                        // groups, index 3 becomes 0.
                        if (Parent.UIStateValues.GroupIndex >= Parent.ResourceBase.LastResourceLevel.Count)
                        {
                            Parent.UIStateValues.GroupIndex = 0;
                        }

                        // Adaptive mode keeps a single level built from the selected resource's
                        // own dates.
                        var resource = Parent.ResourceBase.LastResourceLevel[Parent.UIStateValues.GroupIndex];
                        var lastResourceLevelCells = GetDateSlots(resource.RenderDates, null, null, null);
                        colLevels = new List<List<CellData>>() { lastResourceLevelCells };
                    }
                }
            }
            else
            {
                colLevels.Add(totalSlots);
            }

            return colLevels;
        }

        /// <summary>
        /// Gets the date slots for the current view.
        /// </summary>
        /// <returns>List of date slots</returns>

        public List<CellData> GetDateSlots(List<DateTime> renderDates, int[] workDays, string workStartHour, string workEndHour)
        {
            // Each date becomes one date-header cell; ColSpan receives the zero-based position, so
            // four dates get 0, 1, 2, 3.
            List<CellData> totalSlots = new List<CellData>();
            var index = 0;
            foreach (var date in renderDates)
            {
                totalSlots.Add(new CellData()
                {
                    Type = ElementType.DateHeader,
                    ClassName = new List<string>() { "e-agenda-cells" },
                    Date = date,
                    ColSpan = index
                });
                index++;
            }

            return totalSlots;
        }

        private List<List<AppointmentData<TValue>>> FilterCollection()
        {
            List<List<AppointmentData<TValue>>> renderEvents = new List<List<AppointmentData<TValue>>>();
            // Filtering starts from all processed events.
            List<AppointmentData<TValue>> currentEvents = Parent.EventProcessed;
            var date = agendaDate;
            // In adaptive mode only the selected group's events are kept.
            if (Parent.UIStateValues.IsGroupAdaptive)
            {
                if (Parent.ResourceBase.LastResourceLevel?.Count > 0)
                {
                    var cellData = Parent.ResourceBase.LastResourceLevel[Parent.UIStateValues.GroupIndex];
                    currentEvents = Parent.EventBase.FilterResourceEvents(cellData, currentEvents);
                }
            }

            // The processed list is written back to Parent.EventProcessed, so later counts and
            // virtual slicing see it.
            currentEvents = Parent.EventProcessed = Parent.EventBase.ProcessAgendaEvents(currentEvents);
            // Resource grouping outside adaptive mode passes all events as a single list for
            // AgendaResource to split.
            if (ActiveViewOptions.Group.Resources?.Length > 0 && Parent.ResourceCollection.Count > 0 && !Parent.UIStateValues.IsGroupAdaptive)
            {
                renderEvents.Add(currentEvents);
            }
            else
            {
                // Otherwise one list per day from agendaDate, empty days included, so positions
                // match the render loop.
                for (int i = 0; i < Parent.AgendaDaysCount; i++)
                {
                    var dayEvents = Parent.EventBase.FilterSplittedEvents(date, date.AddDays(1), currentEvents);
                    if (dayEvents.Any())
                    {
                        var model = dayEvents.First();
                        model.GroupIndex = Parent.UIStateValues.GroupIndex;
                        // In adaptive mode every event of a day takes the color resolved for that
                        // day's first event; otherwise each event gets its own resource color.
                        var content = Parent.UIStateValues.IsGroupAdaptive ? Parent.ResourceColor(model) : null;
                        dayEvents.ForEach(x =>
                        {
                            x.GroupIndex = Parent.UIStateValues.GroupIndex;
                            x.Color = content ?? Parent.ResourceColor(x);
                            Parent.EventBase.SetAppointmentClass(x);
                        });
                    }

                    renderEvents.Add(dayEvents);
                    date = date.AddDays(1);
                }
            }

            return renderEvents;
        }

        /// <summary>
        /// Gets the group index from the total resources.
        /// </summary>
        /// <param name="resourceId">The ID of the resource.</param>
        /// <param name="levelIndex">The index of the resource level.</param>
        /// <param name="resource">The resource object.</param>
        /// <returns>The group index.</returns>
        public int GetGroupIndex(object resourceId, int levelIndex, Resource resource)
        {
            // Adaptive grouping without group edit always answers with the currently shown group.
            if (Parent.UIStateValues.IsGroupAdaptive && Parent.ActiveViewOptions.Group != null && !Parent.ActiveViewOptions.Group.AllowGroupEdit)
            {
                return Parent.UIStateValues.GroupIndex;
            }

            object searcheddata;
            // Grouping by date, or adaptive grouping with group edit, returns the position in
            // resource.DataSource of the first item whose IdField value equals resourceId.
            if (Parent.ActiveViewOptions.Group.ByDate || (Parent.UIStateValues.IsGroupAdaptive && Parent.ActiveViewOptions.Group != null && Parent.ActiveViewOptions.Group.AllowGroupEdit))
            {
                searcheddata = resource?.DataSource.FirstOrDefault((object x) => Parent.GetObject(resource.IdField!, x).Equals(resourceId));
                return (resource?.DataSource.IndexOf(searcheddata)).Value;
            }
            else
            {
                // Otherwise the last resource level is searched, and -1 is returned when no entry
                // matches.
                var searchedData = this.Parent.ResourceBase?.LastResourceLevel?.FirstOrDefault(data => Parent.GetObject(data.Resource.IdField!, data.ResourceData).Equals(resourceId));
                return searchedData == null ? -1 : searchedData.GroupIndex!.Value;
            }
        }

        /// <summary>
        /// Gets cell data by row (date index) and column (level index from the right).
        /// </summary>
        public CellData GetCellData(int rowIndex, int colIndex)
        {
            // Cells exist only after AgendaResource has rendered; without it, or without content,
            // the result is null.
            if (agendaResource == null)
                return null;

            var tdContent = agendaResource.tdContent?.FirstOrDefault();
            if (tdContent == null)
                return null;

            // rowIndex selects a date row of the first content block; an out-of-range row gives
            // null.
            if (rowIndex < 0 || rowIndex >= tdContent.Count)
                return null;

            var levels = tdContent[rowIndex];
            // Index from right is (Count - 1 - colIndex)
            var actualLevelIndex = levels.Count - 1 - colIndex;

            if (actualLevelIndex >= 0 && actualLevelIndex < levels.Count)
                return levels[actualLevelIndex];

            return null;
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            // Registers this component as the parent's active view so the parent can reach its
            // methods.
            this.Parent.ActiveView = this;
        }

        [Inject]
        private ISyncfusionStringLocalizer Localizer { get; set; }

        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            if (ActiveViewOptions != null && ActiveViewOptions != activeViewOptions)
            {
                activeViewOptions = ActiveViewOptions;
                // Both range starts reset to the selected day at midnight.
                scrollDate = agendaDate = Parent.SelectedDate.Date;
                var resource = Parent.ActiveViewOptions.Group.Resources;
                // Resource grouping that is not by date turns off virtual scrolling on the
                // parent's shared options, so that grouping renders through the non-virtual path.
                if (resource != null && resource.Length > 0 && !Parent.ActiveViewOptions.Group.ByDate)
                {
                    Parent.ActiveViewOptions.AllowVirtualScrolling = false;
                }

                // The agenda view forces non-working days to be shown.
                Parent.ActiveViewOptions.Group.HideNonWorkingDays = false;
                // Scroll state is reset before the dates and cells are rebuilt.
                isScrollTop = true;
                previousCount = 0;
                RenderDates = GenerateRenderDates();
                colLevels = GenerateColumnLevels(RenderDates);
                Parent.UpdateHeader();
                // Unless the parent is already refreshing events, old rows are cleared, so only
                // the empty table is rendered, and fresh data is requested.
                if (!Parent.IsRefreshEvents)
                {
                    eventCollection = null;
                    await Task.Yield();
                    await Parent.EventBase.RefreshDataManager();
                }
            }
        }

        /// <summary>
        /// Raises the state has changed event.
        /// </summary>
        public async Task CallStateHasChanged()
        {
            // Routes the re-render request through the component's dispatcher, so callers outside
            // the render context can use it.
            await InvokeAsync(StateHasChanged);
        }
    }
}
