/*
 * Renders the Day, Week and WorkWeek layout of the Scheduler by building its render tree by hand:
 * a header table holding the date rows and the all-day row, a time column, and a grid of work
 * cells with the current-time line. Each time a different ActiveViewOptions instance arrives,
 * OnParametersSetAsync rebuilds the dates, header levels, all-day cells, time slots and CSS
 * classes, then clears both event tables and asks Parent's EventBase to reload. DataReady takes
 * the loaded data, splits the appointments between the all-day row and the day columns, and passes
 * them to the two VerticalEventTable children captured during rendering. The view shares state
 * with Parent: the element references, the resource rendering state in ResourceBase and the
 * adaptive group index in UIStateValues.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Internal;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Day, Week and WorkWeek view: date header with the all-day row, time column, work cells and
    /// the appointments of each day column.
    /// </summary>
    public partial class VerticalView<TValue> : IRenderer, IDisposable
    {
        /// <summary>
        /// Multiplied by Interval to bound the scan for dates; with Interval 2, Week view walks 14
        /// days.
        /// </summary>
        private const int WEEK_LENGTH = 7;
        /// <summary>
        /// The start and end here are used only when Parent.WorkHours is null; otherwise each
        /// options pass overwrites them.
        /// </summary>
        private string workStart = "09:00";
        private string workEnd = "18:00";
        private string classNames = string.Empty;
        private string contentClassNames = string.Empty;
        /// <summary>
        /// Both table references stay null until the first render completes, which is why DataReady
        /// forces a render when either one is missing.
        /// </summary>
        private VerticalEventTable<TValue> allDayTableRef;
        private VerticalEventTable<TValue> eventTableRef;
        /// <summary>
        /// Created at most once by SetTimeIndicatorTimer and released in Dispose.
        /// </summary>
        private Timer timeIndicatorTimer;
        /// <summary>
        /// Corner cell above the time column; the same instance is reused on every render.
        /// </summary>
        private CellData leftIndent = new CellData { Type = ElementType.EmptyCells, ClassName = new List<string>() };

        /// <summary>
        /// Schedule that owns the view.
        /// </summary>
        [CascadingParameter]
        private SfSchedule<TValue> Parent { get; set; }

        /// <summary>
        /// Options of the active view.
        /// </summary>
        [Parameter]
        public ActiveView ActiveViewOptions { get; set; }

        /// <summary>
        /// Previously applied view options.
        /// </summary>
        private ActiveView activeViewOptions { get; set; }

        /// <summary>
        /// Represents dates with respect to View and Interval from <see cref="SfSchedule{T}.SelectedDate"/>
        /// </summary>
        public List<DateTime> RenderDates { get; set; }

        /// <summary>
        /// Header levels: resource rows (if grouped) and the date row; the last level holds one cell per day column.
        /// </summary>
        public List<List<CellData>> colLevels { get; set; }

        /// <summary>
        /// Header levels as rendered in the content; under virtual scrolling the last level holds only the rendered columns.
        /// </summary>
        private List<List<CellData>> levels { get; set; }

        /// <summary>
        /// One row per time slot of the time column and the work cells.
        /// </summary>
        private List<TimeSlotData> timeSlots { get; set; }

        /// <summary>
        /// Cells of the all-day row, one per column of the last level.
        /// </summary>
        private List<CellData> allDayCells { get; set; }

        /// <summary>
        /// All three conditions must hold: resources named in the group options, and resources
        /// present on Parent.
        /// </summary>
        private bool IsGrouped => ActiveViewOptions.Group.Resources != null && ActiveViewOptions.Group.Resources.Length > 0 && Parent.ResourceCollection.Count > 0;

        /// <summary>
        /// Virtual scrolling applies only to grouped, non-adaptive layouts, even when
        /// AllowVirtualScrolling is set.
        /// </summary>
        private bool IsVirtualScroll => ActiveViewOptions.AllowVirtualScrolling && IsGrouped && !Parent.UIStateValues.IsGroupAdaptive;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Both lists are built in OnParametersSetAsync, so nothing renders until the first
            // options pass has run.
            if (colLevels == null || timeSlots == null)
            {
                return;
            }

            // The header's colgroup uses every column in colLevels, while the content grid uses
            // the last level of levels, which holds only the rendered columns under virtual
            // scrolling.
            var lastLevel = colLevels[colLevels.Count - 1];
            var contentColumns = levels[levels.Count - 1];
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", classNames);
            builder.OpenElement(2, "table");
            builder.AddAttribute(3, "role", "presentation");
            builder.AddAttribute(4, "class", "e-schedule-table e-outer-table");
            builder.OpenElement(5, "tbody");

            // Header row: left indent and the dates header with the all-day row.
            builder.OpenElement(6, "tr");
            builder.OpenElement(7, "td");
            builder.AddAttribute(8, "class", "e-left-indent");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "e-left-indent-wrap");
            builder.OpenElement(11, "table");
            builder.AddAttribute(12, "role", "presentation");
            builder.AddAttribute(13, "class", "e-schedule-table");
            builder.OpenElement(14, "tbody");
            builder.OpenElement(15, "tr");
            builder.OpenComponent<ScheduleCell<TValue>>(16);
            builder.AddComponentParameter(17, "Td", leftIndent);
            // The count check is needed because RenderDates.First would throw when no date passes
            // the work-day filter.
            if (ActiveViewOptions.ShowWeekNumber && RenderDates.Count > 0)
            {
                string weekNumber = Intl.GetNumericFormat<int>(Intl.GetWeekOfYear(RenderDates.First(), null, true, Parent.WeekRule), null, null, null);
                // The fragment runs on its own builder, so its sequence numbers can start again at
                // 0.
                builder.AddComponentParameter(18, "ChildContent", (RenderFragment)(b =>
                {
                    b.OpenElement(0, "div");
                    b.AddAttribute(1, "class", "e-week-number");
                    b.AddContent(2, weekNumber);
                    b.CloseElement();
                }));
            }

            // Closes the corner cell component and then its tr, tbody, table, div and td.
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(19, "td");
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "e-date-header-container");
            // Blazor assigns element references only after a render, so these Parent fields are
            // unset while the first tree is being built.
            builder.AddElementReferenceCapture(22, r => Parent.ScrollTopRef = r);
            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "e-date-header-wrap");
            builder.AddElementReferenceCapture(25, r => Parent.DateHeaderRef = r);
            builder.OpenElement(26, "table");
            builder.AddAttribute(27, "role", "presentation");
            builder.AddAttribute(28, "class", "e-schedule-table");
            builder.OpenComponent<ColGroupRender>(29);
            builder.AddComponentParameter(30, "LastLevel", lastLevel);
            builder.CloseComponent();
            builder.OpenElement(31, "thead");
            builder.OpenElement(32, "tr");
            // The all-day appointment table sits in the header's thead; its reference lets
            // DataReady pass the all-day events to it.
            builder.OpenComponent<VerticalEventTable<TValue>>(33);
            builder.AddComponentReferenceCapture(34, r => allDayTableRef = (VerticalEventTable<TValue>)r);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(35, "tbody");
            // One header row per level: resource rows first when grouped, then the date row.
            for (int row = 0; row < colLevels.Count; row++)
            {
                builder.OpenElement(36, "tr");
                builder.AddAttribute(37, "class", "e-header-row");
                for (int col = 0; col < colLevels[row].Count; col++)
                {
                    builder.OpenComponent<ScheduleCell<TValue>>(38);
                    builder.AddComponentParameter(39, "Td", colLevels[row][col]);
                    builder.CloseComponent();
                }

                builder.CloseElement();
            }

            // The all-day row mirrors the last header level cell for cell, because allDayCells is
            // cloned from it.
            builder.OpenElement(40, "tr");
            builder.AddAttribute(41, "class", "e-all-day-row");
            foreach (var cell in allDayCells)
            {
                builder.OpenComponent<ScheduleCell<TValue>>(42);
                builder.AddComponentParameter(43, "Td", cell);
                builder.CloseComponent();
            }

            // Closes the all-day tr and then the tbody, table, both wrapper divs, td and the
            // header tr, seven elements in total.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Content row: time column and the work cells with the appointments.
            var indicators = GetTimeIndicators(contentColumns);
            // The indicators are computed from the rendered columns, so under virtual scrolling a
            // today column that is scrolled out of view gets no line.
            builder.OpenElement(44, "tr");
            builder.OpenElement(45, "td");
            builder.AddElementReferenceCapture(46, r => Parent.ScrollContentLeftRef = r);
            builder.OpenElement(47, "div");
            builder.AddAttribute(48, "class", "e-time-cells-wrap");
            builder.AddElementReferenceCapture(49, r => Parent.TimeScaleContainerRef = r);
            builder.OpenElement(50, "table");
            builder.AddAttribute(51, "role", "presentation");
            builder.AddAttribute(52, "class", "e-schedule-table");
            builder.OpenElement(53, "tbody");
            foreach (var slot in timeSlots)
            {
                builder.OpenElement(54, "tr");
                builder.OpenComponent<ScheduleCell<TValue>>(55);
                builder.AddComponentParameter(56, "Td", slot);
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            // The time label appears once, beside the time column, and uses the first indicator's
            // offset even when several columns show today.
            if (indicators.Count > 0)
            {
                builder.OpenElement(57, "div");
                builder.AddAttribute(58, "class", "e-current-time");
                builder.AddAttribute(59, "data-top-start-duration", indicators[0]["data-top-start-duration"]);
                builder.AddContent(60, Intl.GetDateFormat(Parent.GetCurrentTime(DateTime.Now), Parent.FormatedTimeStr));
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(61, "td");
            builder.AddElementReferenceCapture(62, r => Parent.ScrollContentRightRef = r);
            builder.OpenElement(63, "div");
            builder.AddAttribute(64, "class", "e-content-wrap");
            builder.AddElementReferenceCapture(65, r => Parent.ScrollContainerRef = r);
            builder.OpenElement(66, "table");
            builder.AddAttribute(67, "role", "grid");
            builder.AddAttribute(68, "class", contentClassNames);
            builder.AddElementReferenceCapture(69, r => Parent.EventTableClientRef = r);
            builder.OpenComponent<ColGroupRender>(70);
            // The content colgroup uses the rendered columns so it matches the work cells below
            // it.
            builder.AddComponentParameter(71, "LastLevel", contentColumns);
            builder.CloseComponent();
            builder.OpenElement(72, "thead");
            builder.OpenElement(73, "tr");
            builder.OpenComponent<VerticalEventTable<TValue>>(74);
            builder.AddComponentReferenceCapture(75, r => eventTableRef = (VerticalEventTable<TValue>)r);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(76, "tbody");
            builder.AddAttribute(77, "role", "rowgroup");
            // One WorkCell per slot and column: with 48 slot rows and 7 columns, 336 cells render.
            foreach (var slot in timeSlots)
            {
                builder.OpenElement(78, "tr");
                foreach (var column in contentColumns)
                {
                    builder.OpenComponent<WorkCell<TValue>>(79);
                    builder.AddComponentParameter(80, "CellData", column);
                    builder.AddComponentParameter(81, "TimeSlotData", slot);
                    builder.CloseComponent();
                }

                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            // One line per column that shows today; each line carries data-date, an optional
            // data-group-index and data-top-start-duration.
            foreach (var indicator in indicators)
            {
                builder.OpenElement(82, "div");
                builder.AddAttribute(83, "class", "e-current-timeline");
                builder.AddMultipleAttributes(84, indicator);
                builder.CloseElement();
            }

            if (IsVirtualScroll)
            {
                builder.AddMarkupContent(85, "<div class=\"e-virtual-track\"></div>");
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <inheritdoc/>
        protected override void OnInitialized()
        {
            base.OnInitialized();
            // Registers this instance on Parent so Parent can reach the active view.
            Parent.ActiveView = this;
        }

        /// <inheritdoc/>
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            // Compares references: the view rebuilds only when a different options instance
            // arrives, so changes made to the same instance are not picked up here, and null
            // options are ignored.
            if (ActiveViewOptions != null && ActiveViewOptions != activeViewOptions)
            {
                activeViewOptions = ActiveViewOptions;
                var classList = new List<string>() { "e-table-wrap", "e-vertical-view" };
                var contentClassList = new List<string>() { "e-schedule-table", "e-content-table" };
                ScheduleUtils.AddOrSkip(classList, ScheduleUtils.GetViewClass(ActiveViewOptions.Option));
                ScheduleUtils.AddOrSkip(classList, "e-current-panel");
                if (!ActiveViewOptions.TimeScale.Enable)
                {
                    ScheduleUtils.AddOrSkip(classList, "e-timescale-disable");
                }

                if (ActiveViewOptions.Group.ByDate)
                {
                    ScheduleUtils.AddOrSkip(classList, "e-by-date");
                }

                // When WorkHours is null, the hours from the last pass, or the defaults, stay in
                // effect.
                if (Parent.WorkHours != null)
                {
                    workStart = Parent.WorkHours.Start;
                    workEnd = Parent.WorkHours.End;
                }

                // The order matters: GenerateColumnLevels reads RenderDates, and levels must exist
                // before the virtual-scroll step trims it.
                RenderDates = GenerateRenderDates(ActiveViewOptions.WorkDays);
                colLevels = GenerateColumnLevels();
                // Copies only the outer list, so replacing a level in levels leaves colLevels
                // intact, but both still share the inner lists and their cells.
                levels = new List<List<CellData>>(colLevels);
                if (IsVirtualScroll)
                {
                    Parent.ResourceBase.isHorizontalScroll = true;
                    ScheduleUtils.AddOrSkip(classList, "e-virtual-scroll");
                    ScheduleUtils.AddOrSkip(contentClassList, "e-virtual-relative");
                    Parent.ResourceBase.SetRenderedCount();
                    if (Parent.ResourceBase.LastResourceLevel?.Count > 0)
                    {
                        // The rendered resources are clones, so changes to them do not reach the
                        // cells in LastResourceLevel.
                        Parent.ResourceBase.RenderedResource = Parent.ResourceBase.LastResourceLevel.Select(x => x.Clone() as CellData).ToList();
                        Parent.ResourceBase.SetRenderedResource(levels);
                    }
                }

                classNames = string.Join(" ", classList.ToArray());
                contentClassNames = string.Join(" ", contentClassList.ToArray());
                // Each all-day cell gets a fresh ClassName list and its own Type, so changing it
                // never touches the header cell it was cloned from.
                allDayCells = colLevels[colLevels.Count - 1].Select(x =>
                {
                    var cell = x.Clone() as CellData;
                    cell.ClassName = new List<string> { "e-all-day-cells" };
                    cell.Type = ElementType.AllDayCells;
                    return cell;
                }).ToList();
                timeSlots = GenerateTimeSlots();
                // Called on every options pass, but it creates the timer only once.
                SetTimeIndicatorTimer();
                Parent.UpdateHeader();
                // When Parent is not already refreshing events, the old appointments are cleared
                // before the reload; on the first pass both references are still null and nothing
                // is cleared.
                if (!Parent.IsRefreshEvents)
                {
                    allDayTableRef?.ClearAppointments();
                    eventTableRef?.ClearAppointments();
                    await Task.Yield();
                    await Parent.EventBase.RefreshDataManager();
                }
            }
        }

        /// <summary>
        /// Processes the new data (if any) and hands the appointments to the all-day row and the day columns.
        /// </summary>
        public async Task DataReady(IEnumerable<object> result, DateTime? startDate = null)
        {
            if (result != null)
            {
                // If result is not an IEnumerable<TValue>, the cast yields null, and that null is
                // what SetEventsData receives.
                var resultEvent = result as IEnumerable<TValue>;
                Parent.EventBase.SetEventsData(resultEvent);
                await Parent.EventBase.ProcessData(Parent.EventBase.NonGenericConversion(resultEvent));
            }

            // Before the first render the table references are null; rendering and then yielding
            // gives Blazor a chance to capture them.
            if (allDayTableRef == null || eventTableRef == null)
            {
                await InvokeAsync(StateHasChanged);
                await Task.Yield();
            }

            // The block events are wrapped in a one-element outer list, and First unwraps the
            // result; a null BlockProcessed counts as empty.
            var blocks = Parent.EventBase.ProcessedBlockEvents(new List<List<AppointmentData<TValue>>> { Parent.BlockProcessed ?? new List<AppointmentData<TValue>>() }).First();
            var appointments = (Parent.EventProcessed ?? new List<AppointmentData<TValue>>()).Concat(blocks).ToList();
            // The two filters complement each other, so each appointment lands in exactly one
            // table.
            var allDayEvents = appointments.Where(IsAllDayRowEvent).ToList();
            var timedEvents = appointments.Where(x => !IsAllDayRowEvent(x)).ToList();
            // Attributes come from the full last header level while columns come from the rendered
            // level; under virtual scrolling the two can differ in length.
            var cellAttributes = colLevels[colLevels.Count - 1].Select(GetWrapperAttributes).ToList();
            var columns = levels[levels.Count - 1];
            if (allDayTableRef != null)
            {
                await allDayTableRef.CallStateHasChanged(allDayEvents, cellAttributes, "e-all-day-appointment-wrapper", columns);
            }

            if (eventTableRef != null)
            {
                await eventTableRef.CallStateHasChanged(timedEvents, cellAttributes, "e-day-wrapper", columns);
            }

            await Task.Yield();
            // Parent is notified only after both tables have been given their appointments.
            await Parent.OnDataReady();
        }

        /// <summary>
        /// Re-renders the view, e.g. after a resource scroll.
        /// </summary>
        public async Task CallStateHasChanged()
        {
            // Reapplies the rendered resource window to levels, for example after a resource
            // scroll changes which columns are visible.
            if (IsVirtualScroll)
            {
                Parent.ResourceBase.SetRenderedResource(levels);
            }

            Parent.IsResourceScroll = false;
            // The Contains check keeps repeated calls from adding the mask class twice; the class
            // stays until the next options pass rebuilds classNames.
            if (ActiveViewOptions.EnableVirtualMask && !classNames.Contains("e-virtual-mask", StringComparison.Ordinal))
            {
                classNames += " e-virtual-mask";
            }

            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Represents dates with respect to View and Interval from <see cref="SfSchedule{T}.SelectedDate"/>
        /// </summary>
        public List<DateTime> GenerateRenderDates(int[] workDays = null)
        {
            var renderDates = new List<DateTime>();
            // A null argument falls back to the view's own work days.
            workDays ??= ActiveViewOptions.WorkDays;
            if (Parent.CurrentView == View.Week || Parent.CurrentView == View.WorkWeek)
            {
                // The scan starts on the first day of the week that contains SelectedDate.
                var fDate = ScheduleUtils.GetWeekFirstDate(Parent.SelectedDate.Date, ActiveViewOptions.FirstDayOfWeek);
                var length = WEEK_LENGTH * ActiveViewOptions.Interval;
                for (int i = 0; i < length; i++)
                {
                    // Week with ShowWeekend keeps every day; WorkWeek, or Week without
                    // ShowWeekend, keeps only days IsWorkDay accepts. With Monday-to-Friday work
                    // days and Interval 1, WorkWeek yields 5 dates out of the 7 scanned.
                    if ((Parent.CurrentView == View.Week && ActiveViewOptions.ShowWeekend) || ScheduleUtils.IsWorkDay(fDate, workDays))
                    {
                        renderDates.Add(fDate);
                    }

                    fDate = fDate.AddDays(1);
                }
            }
            else
            {
                var fDate = Parent.SelectedDate.Date;
                // Day view collects Interval dates from SelectedDate, skipping non-work days
                // unless ShowWeekend is set. With Interval 3, a Friday and Monday-to-Friday work
                // days, it yields Fri, Mon and Tue after 5 steps; the 7×Interval cap ends the
                // scan, with fewer dates, when no day qualifies.
                for (int i = 0; renderDates.Count < ActiveViewOptions.Interval && i < WEEK_LENGTH * ActiveViewOptions.Interval; i++)
                {
                    if (ActiveViewOptions.ShowWeekend || ScheduleUtils.IsWorkDay(fDate, workDays))
                    {
                        renderDates.Add(fDate);
                    }

                    fDate = fDate.AddDays(1);
                }
            }

            return renderDates;
        }

        /// <summary>
        /// Represents date header cells.
        /// </summary>
        public List<CellData> GetDateSlots(List<DateTime> renderDates, int[] workDays, string workStartHour = null, string workEndHour = null)
        {
            // Explicit hours take priority over the view's hours.
            var startHour = ScheduleUtils.GetStartEndTime(workStartHour ?? workStart);
            var endHour = ScheduleUtils.GetStartEndTime(workEndHour ?? workEnd);
            var today = Parent.GetCurrentTime(DateTime.Now).Date;
            var slots = new List<CellData>();
            foreach (var render in renderDates)
            {
                var classList = new List<string> { "e-header-cells" };
                // Only the date part is compared, so any time of today marks the column as
                // current.
                if (render.Date == today)
                {
                    classList.Add("e-current-day");
                }

                slots.Add(new CellData
                {
                    Date = render,
                    Type = ElementType.DateHeader,
                    ClassName = classList,
                    ColSpan = 1,
                    WorkDays = workDays,
                    StartHour = startHour,
                    EndHour = endHour
                });
            }

            return slots;
        }

        /// <summary>
        /// Represents header level cells: the resource rows when grouped, then the date row.
        /// </summary>
        private List<List<CellData>> GenerateColumnLevels()
        {
            var dateSlots = GetDateSlots(RenderDates, ActiveViewOptions.WorkDays, workStart, workEnd);
            var levels = new List<List<CellData>>();
            // Builds ResourceBase's collection when Parent has resources but ResourceBase has none
            // yet; SetGroupAdaptive runs first.
            if (Parent.ScheduleResources?.Count > 0 && Parent.ResourceCollection.Count > 0 && Parent.ResourceBase?.ResourceCollection?.Count == 0)
            {
                Parent.SetGroupAdaptive();
                Parent.ResourceBase.SetResourceCollection();
            }

            // Without grouping there is one level: the date row.
            if (!IsGrouped)
            {
                levels.Add(dateSlots);
                return levels;
            }

            levels = Parent.ResourceBase.GenerateResourceLevels(dateSlots, false);
            Parent.ResourceBase.RenderedResource = Parent.ResourceBase.LastResourceLevel;
            // The adaptive layout shows one resource at a time; an out-of-range index resets to 0,
            // so GroupIndex 5 with 3 resources shows the first resource.
            if (Parent.UIStateValues.IsGroupAdaptive && Parent.ResourceBase.LastResourceLevel?.Count > 0)
            {
                if (Parent.UIStateValues.GroupIndex >= Parent.ResourceBase.LastResourceLevel.Count)
                {
                    Parent.UIStateValues.GroupIndex = 0;
                }

                var resource = Parent.ResourceBase.LastResourceLevel[Parent.UIStateValues.GroupIndex];
                // Start and end hours set on the resource override the view's hours; a missing or
                // non-string value falls back to them.
                var resStart = Parent.GetObject(resource.Resource.StartHourField, resource.ResourceData) as string;
                var resEnd = Parent.GetObject(resource.Resource.EndHourField, resource.ResourceData) as string;
                var workDays = resource.WorkDays?.Length > 0 ? resource.WorkDays : ActiveViewOptions.WorkDays;
                var resSlots = GetDateSlots(resource.RenderDates ?? RenderDates, workDays, resStart ?? workStart, resEnd ?? workEnd);
                resSlots.ForEach(x => x.GroupIndex = resource.GroupIndex);
                // The adaptive result replaces every level with a single date row tagged with the
                // resource's group index, so no resource header rows render.
                levels = new List<List<CellData>>() { resSlots };
            }

            return levels;
        }

        /// <summary>
        /// Represents the rows of the time column, one per time slot.
        /// </summary>
        private List<TimeSlotData> GenerateTimeSlots()
        {
            var slots = new TimeScaleBase(ActiveViewOptions).GetTimeSlotRows(workStart, workEnd);
            foreach (var slot in slots)
            {
                // Rows flagged First get only e-time-slots; every other row also gets
                // e-time-cells.
                slot.ClassName = slot.First ? new List<string> { "e-time-slots" } : new List<string> { "e-time-cells", "e-time-slots" };
            }

            return slots;
        }

        /// <summary>
        /// Attributes of the appointment wrapper cell of a column.
        /// </summary>
        private Dictionary<string, object> GetWrapperAttributes(CellData cell)
        {
            // Requires cell.Date to be set, because Value is read without a check; the date is
            // reduced to midnight before it is converted to milliseconds.
            var attributes = new Dictionary<string, object>
            {
                { "data-date", ScheduleUtils.GetMilliSeconds(cell.Date.Value.Date).ToString() }
            };
            if (cell.GroupIndex.HasValue)
            {
                attributes.Add("data-group-index", cell.GroupIndex.Value.ToString());
            }

            return attributes;
        }

        /// <summary>
        /// All-day appointments, and appointments of a day or longer unless they are placed in the time slots, go to the all-day row.
        /// </summary>
        private bool IsAllDayRowEvent(AppointmentData<TValue> data)
        {
            if (data.IsAllDay == true)
            {
                return true;
            }

            // An event from 09:00 Monday to 09:00 Tuesday spans exactly 1 day and goes to the
            // all-day row under AllDayRow placement, while a 23-hour event stays in the time
            // slots.
            return Parent.EventSettings.SpannedEventPlacement == SpannedEventPlacement.AllDayRow && (data.EndTime - data.StartTime).TotalDays >= 1;
        }

        /// <summary>
        /// Attributes of the current-time line of each rendered column that shows today, when the time lies in the visible hours.
        /// </summary>
        private List<Dictionary<string, object>> GetTimeIndicators(List<CellData> columns)
        {
            var indicators = new List<Dictionary<string, object>>();
            if (!Parent.ShowTimeIndicator || !ActiveViewOptions.TimeScale.Enable)
            {
                return indicators;
            }

            var now = Parent.GetCurrentTime(DateTime.Now);
            // Subtracting today's date makes start and end offsets that are compared with a time
            // of day; missing hours default to the full day.
            var start = ScheduleUtils.GetStartEndTime(ActiveViewOptions.StartHour ?? "00:00") - DateTime.Now.Date;
            var end = ScheduleUtils.GetStartEndTime(ActiveViewOptions.EndHour ?? "24:00") - DateTime.Now.Date;
            // The visible range includes start and excludes end, so with an end of 18:00 the line
            // disappears at 18:00 exactly.
            if (now.TimeOfDay < start || now.TimeOfDay >= end)
            {
                return indicators;
            }

            foreach (var column in columns.Where(x => x.Date.HasValue && x.Date.Value.Date == now.Date))
            {
                var attributes = GetWrapperAttributes(column);
                // The offset is measured from the visible start: with a start of 08:00 and a
                // current time of 10:30 it is 9000000 ms.
                attributes.Add("data-top-start-duration", (now.TimeOfDay - start).TotalMilliseconds.ToString());
                indicators.Add(attributes);
            }

            return indicators;
        }

        /// <summary>
        /// Moves the current-time indicator once a minute while it is shown.
        /// </summary>
        private void SetTimeIndicatorTimer()
        {
            if (Parent.ShowTimeIndicator && timeIndicatorTimer == null)
            {
                // The first tick comes one minute after creation and then every minute; the
                // callback runs on a timer thread, so the re-render goes through InvokeAsync, and
                // each re-render recomputes the indicators.
                timeIndicatorTimer = new Timer(_ => InvokeAsync(StateHasChanged), null, TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(1));
            }
        }

        /// <summary>
        /// Represents the group index of the resource.
        /// </summary>
        public int GetGroupIndex(object resourceId, int levelIndex, Resource resource)
        {
            // In the adaptive layout without group editing, the index is always the resource
            // currently shown.
            if (Parent.UIStateValues.IsGroupAdaptive && !ActiveViewOptions.Group.AllowGroupEdit)
            {
                return Parent.UIStateValues.GroupIndex;
            }

            if ((Parent.UIStateValues.IsGroupAdaptive || ActiveViewOptions.Group.ByDate) && resource?.DataSource != null)
            {
                // In the adaptive layout or when grouping by date, the index is the resource's
                // position in its data source, or -1 if no id matches.
                return resource.DataSource.ToList().FindIndex(x => Parent.GetObject(resource.IdField, x).Equals(resourceId));
            }

            // Otherwise the index is taken from the matching header cell at levelIndex, with -1
            // when no cell matches.
            var cellData = colLevels[levelIndex].FirstOrDefault(data => data.Resource != null && Parent.GetObject(data.Resource.IdField, data.ResourceData).Equals(resourceId));
            return cellData?.GroupIndex ?? -1;
        }

        /// <summary>
        /// Represents the row index and col index to get the particular header cell.
        /// </summary>
        public CellData GetCellData(int rowIndex, int colIndex)
        {
            // The indices refer to colLevels, the full header, not to the rendered subset.
            return ScheduleUtils.GetItemFromIndex(colLevels, rowIndex, colIndex);
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            timeIndicatorTimer?.Dispose();
            // Clearing the field means a later SetTimeIndicatorTimer call would create a new
            // timer.
            timeIndicatorTimer = null;
        }
    }
}
