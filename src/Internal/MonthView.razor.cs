/*
 * Renders a scheduler's month grid or month-agenda layout as a Blazor component that reads its
 * settings and shared state from the cascading SfSchedule parent. When new view options arrive,
 * OnParametersSetAsync derives, in order, the month boundaries, the render dates padded to whole
 * weeks, the header column levels, the per-week content slots and the day name format, then asks
 * the parent's event base to refresh its data. DataReady is the entry point for loaded events: it
 * processes them through the parent and then either re-renders the month event table or filters
 * the agenda list for one day. BuildRenderTree draws headers, optional week numbers and either the
 * month cell grid or the agenda cells plus event list, from the lists computed earlier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Internal;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// MonthView class.
    /// </summary>
    public class MonthView<TValue> : ComponentBase, IRenderer
    {
#pragma warning disable CA1051
#pragma warning disable CA1707
        /// <summary>
        /// A constant variable used to store the number of days in a week.
        /// </summary>
        private const int WEEK_LENGTH = 7;

        /// <summary>
        /// Supplies the texts for the week number tooltip and for an agenda day with no events.
        /// </summary>
        [Inject]
        private ISyncfusionStringLocalizer Localizer { get; set; }

        /// <summary>
        /// A reference to the MonthEventTable component used in the month view of the scheduler.
        /// </summary>
        private MonthEventTable<TValue> MonthEventTableRef;

        /// <summary>
        /// A reference to the AgendaResource component used in the month agenda view of the scheduler.
        /// </summary>
        private AgendaResource<TValue> agendaResource;

        /// <summary>
        /// Defines the class/multiple classes separated by a space for the MonthView wrapping element which is used to apply external styles to the element.
        /// </summary>
        private string classNames = string.Empty;

        /// <summary>
        /// Defines a list of active options for the MonthView component.
        /// </summary>
        [Parameter]
        public ActiveView ActiveViewOptions { get; set; }

        /// <summary>
        /// Defines the active view options for the MonthView component.
        /// </summary>
        private ActiveView activeViewOptions { get; set; }

        /// <summary>
        /// Parent component of the MonthView.
        /// </summary>
        [CascadingParameter]
        private SfSchedule<TValue> Parent { get; set; }

        /// <summary>
        /// Gets or sets the collection of dates that should be rendered in the MonthView.
        /// </summary>
        public List<DateTime> RenderDates { get; set; }

        /// <summary>
        /// Provides access to the table content data in the MonthView.
        /// </summary>
        public List<List<CellData>> colLevels { get; set; }

        /// <summary>
        /// Structured data of the slot information for the MonthView component.
        /// </summary>
        private List<List<CellData>> contentSlots { get; set; }

        /// <summary>
        /// Whether the schedule events have been retrieved and processed.
        /// </summary>
        private bool eventsReceived { get; set; } = false;

        /// <summary>
        /// Filtered and processed event data to display only the events relevant to the current agenda view.
        /// </summary>
        private List<AppointmentData<TValue>> monthAgendaProcessedData { get; set; }

        /// <summary>
        /// Represents the monthAgendaDate property for the MonthView.
        /// </summary>
        private DateTime monthAgendaDate { get; set; }

        /// <summary>
        /// List of cell data for a single row of the table.
        /// Represents a specific level or row of cell data in the table.
        /// </summary>
        private List<List<CellData>> levels { get; set; }

        /// <summary>
        /// Stores the current date range values for the month being displayed.
        /// </summary>
        private IDictionary<string, DateTime> monthDates = new Dictionary<string, DateTime>();

        /// <summary>
        /// Defines the dayNameFormat property for the MonthView based on the current view.
        /// </summary>
        private string dayNameFormat { get; set; } = string.Empty;

        /// <summary>
        /// A string used to store the class name for content.
        /// </summary>
        private string contentClassName = string.Empty;

        /// <summary>
        /// Renders the header, week numbers, work cells and events of the MonthView.
        /// </summary>
        /// <param name="builder">The render tree builder.</param>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Builds the view from state prepared in OnParametersSetAsync and CallStateHasChanged;
            // colLevels, RenderDates and contentSlots must already be filled, since the loops
            // below index them directly. Sequence numbers are constants per source position, so
            // elements emitted inside a loop share a number and Blazor matches them by order.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", classNames);
            builder.OpenElement(2, "table");
            builder.AddAttribute(3, "role", "presentation");
            builder.AddAttribute(4, "class", "e-schedule-table e-outer-table");
            builder.OpenElement(5, "tbody");
            builder.OpenElement(6, "tr");
            // An empty indent cell keeps the header row aligned with the week number column that
            // the second outer row adds when week numbers are shown.
            if (ActiveViewOptions.ShowWeekNumber)
            {
                builder.AddMarkupContent(7, "<td class=\"e-left-indent\"></td>");
            }

            builder.OpenElement(8, "td");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "e-date-header-container");
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "e-date-header-wrap");
            builder.OpenElement(13, "table");
            builder.AddAttribute(14, "role", "presentation");
            builder.AddAttribute(15, "class", "e-schedule-table");
            builder.OpenElement(16, "colgroup");
            // One col per cell of the last entry of colLevels, the deepest header level, so the
            // column count follows that level's cell count.
            for (int colIndex = 0; colIndex < colLevels[colLevels.Count - 1].Count; colIndex++)
            {
                builder.AddMarkupContent(17, "<col>");
            }

            builder.CloseElement();
            // An empty thead row comes first; the header cells themselves go in tbody, one tr per
            // entry of colLevels, in list order.
            builder.AddMarkupContent(19, "<thead><tr></tr></thead>");
            builder.OpenElement(20, "tbody");
            for (int rowIndex = 0; rowIndex < colLevels.Count; rowIndex++)
            {
                builder.OpenElement(21, "tr");
                for (int cellIndex = 0; cellIndex < colLevels[rowIndex].Count; cellIndex++)
                {
                    // Each header cell is drawn by ScheduleCell, which receives the cell data and
                    // the day name format chosen by GetDayNameFormat.
                    builder.OpenComponent<ScheduleCell<TValue>>(22);
                    builder.AddComponentParameter(23, "Td", colLevels[rowIndex][cellIndex]);
                    builder.AddComponentParameter(24, "DateFormat", dayNameFormat);
                    builder.CloseComponent();
                }

                builder.CloseElement();
            }

            // Closes the header tbody, header table, its two wrapper divs, the header td and the
            // first outer row.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            // Second outer row: the optional week number column, then the content area.
            builder.OpenElement(26, "tr");
            if (Parent.ActiveViewOptions.ShowWeekNumber)
            {
                builder.OpenElement(27, "td");
                builder.OpenElement(28, "div");
                builder.AddAttribute(29, "class", "e-week-number-wrapper");
                builder.OpenElement(30, "table");
                builder.AddAttribute(31, "role", "presentation");
                builder.AddAttribute(32, "class", "e-schedule-table");
                builder.OpenElement(33, "tbody");
                // Rows hold seven dates when weekends show, otherwise one per configured work day,
                // matching how GenerateRenderDates filtered the dates; e.g. 25 rendered work days
                // with 5 work days give 5 week rows.
                int dayCount = Parent.ActiveViewOptions.ShowWeekend ? WEEK_LENGTH : Parent.ActiveViewOptions.WorkDays.Length;
                // Works on a copy, so removing each consumed week leaves RenderDates intact for
                // the content grid.
                List<DateTime> weekDates = new List<DateTime>(RenderDates);
                for (int weekIndex = 0; weekIndex < RenderDates.Count / dayCount; weekIndex++)
                {
                    List<DateTime> weekRow = weekDates.Take(dayCount).ToList();
                    weekDates.RemoveRange(0, dayCount);
                    // The week number comes from the first date of the row, using the parent's
                    // week rule, and is formatted as a localized integer.
                    string weekNumber = Intl.GetNumericFormat<int>(Intl.GetWeekOfYear(weekRow.FirstOrDefault(), null, true, Parent.WeekRule), null, null, null);
                    // The tooltip joins the localized week label and the number, and falls back to
                    // empty when no number was formatted.
                    string weekTitle = weekNumber != null ? Localizer.GetText("Schedule_Week") + " " + weekNumber : string.Empty;
                    builder.OpenElement(34, "tr");
                    builder.OpenElement(35, "td");
                    builder.AddAttribute(36, "class", "e-week-number");
                    builder.AddAttribute(37, "title", weekTitle);
                    builder.AddContent(38, weekNumber);
                    builder.CloseElement();
                    builder.CloseElement();
                }

                // Closes the week number tbody, table, wrapper div and td.
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.OpenElement(39, "td");
            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "class", "e-content-wrap");
            // Month view draws a date grid with a separate event table; the other branch draws
            // MonthAgendaCell components above a list of one day's events.
            if (Parent.CurrentView == View.Month)
            {
                builder.OpenElement(42, "table");
                builder.AddAttribute(43, "role", "grid");
                builder.AddAttribute(44, "class", contentClassName);
                builder.OpenElement(45, "tbody");
                // Template contexts are built only when a cell header or cell template exists;
                // otherwise templateContext stays null and no template reads it.
                bool hasTemplate = Parent.ActiveViewOptions.CellHeaderTemplate != null || Parent.ActiveViewOptions.CellTemplate != null;
                TemplateContext templateContext = null;
                for (int rowIndex = 0; rowIndex < contentSlots.Count; rowIndex++)
                {
                    builder.OpenElement(46, "tr");
                    for (int cellIndex = 0; cellIndex < contentSlots[rowIndex].Count; cellIndex++)
                    {
                        CellData cell = contentSlots[rowIndex][cellIndex];
                        if (hasTemplate)
                        {
                            templateContext = new TemplateContext()
                            {
                                Date = cell.Date.Value,
                                Type = ElementType.MonthCells,
                                GroupIndex = cell.GroupIndex
                            };
                        }

                        builder.OpenElement(47, "td");
                        // data-date carries the cell date in milliseconds from
                        // ScheduleUtils.GetMilliSeconds; colspan and group index are passed as
                        // nullable strings, and a null attribute value makes Blazor leave the
                        // attribute out.
                        builder.AddAttribute(48, "class", string.Join(" ", cell.ClassName.ToArray()));
                        builder.AddAttribute(49, "data-date", ScheduleUtils.GetMilliSeconds(cell.Date.Value).ToString());
                        builder.AddAttribute(50, "colspan", cell.ColSpan?.ToString());
                        builder.AddAttribute(51, "data-group-index", cell.GroupIndex?.ToString());
                        builder.OpenElement(52, "div");
                        builder.AddAttribute(53, "class", "e-date-header e-navigate");
                        if (Parent.ActiveViewOptions.CellHeaderTemplate != null)
                        {
                            builder.AddContent(54, Parent.ActiveViewOptions.CellHeaderTemplate(templateContext));
                        }
                        else
                        {
                            // Day 1 of a month shows the short month name with the day through the
                            // "MMM d" pattern, so month boundaries stand out in the grid; today's
                            // cell keeps the plain two-digit day even when it is the first.
                            bool isMonthFirst = cell.Date.Value.Day == 1 && cell.Date.Value.Date != DateTime.Today;
                            builder.AddContent(55, Intl.GetDateFormat<DateTime>(cell.Date.Value, isMonthFirst ? "MMM d" : "dd", null));
                        }

                        builder.CloseElement();
                        // CellTemplate content is appended after the date header inside the same
                        // td.
                        if (Parent.ActiveViewOptions.CellTemplate != null)
                        {
                            builder.AddContent(56, Parent.ActiveViewOptions.CellTemplate(templateContext));
                        }

                        builder.CloseElement();
                    }

                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();
                // Events are drawn by MonthEventTable outside the cell table; the captured
                // reference lets DataReady tell it to re-render once data arrives.
                builder.OpenComponent<MonthEventTable<TValue>>(58);
                builder.AddComponentReferenceCapture(59, value => MonthEventTableRef = (MonthEventTable<TValue>)value);
                builder.CloseComponent();
                // The virtual track div is added only for virtualized resource grouping outside
                // adaptive mode with resources loaded, matching the e-virtual-scroll class set in
                // OnParametersSetAsync.
                if (ActiveViewOptions.AllowVirtualScrolling && ActiveViewOptions.Group.Resources?.Length > 0 && !Parent.UIStateValues.IsGroupAdaptive && Parent.ResourceCollection.Count > 0)
                {
                    builder.AddMarkupContent(60, "<div class=\"e-virtual-track\"></div>");
                }
            }
            else
            {
                builder.OpenElement(61, "div");
                builder.AddAttribute(62, "class", "e-table-container");
                builder.OpenElement(63, "table");
                builder.AddAttribute(64, "role", "grid");
                builder.AddAttribute(65, "class", contentClassName);
                builder.OpenElement(66, "tbody");
                builder.AddAttribute(67, "role", "rowgroup");
                for (int rowIndex = 0; rowIndex < contentSlots.Count; rowIndex++)
                {
                    builder.OpenElement(68, "tr");
                    for (int cellIndex = 0; cellIndex < contentSlots[rowIndex].Count; cellIndex++)
                    {
                        // Each agenda day cell gets eventsReceived and the selected agenda date,
                        // so flipping eventsReceived in DataReady hands every cell a changed
                        // parameter.
                        builder.OpenComponent<MonthAgendaCell<TValue>>(69);
                        builder.AddComponentParameter(70, "IsDataReady", eventsReceived);
                        builder.AddComponentParameter(71, "MonthAgendaDate", monthAgendaDate);
                        builder.AddComponentParameter(72, "CellData", contentSlots[rowIndex][cellIndex]);
                        builder.CloseComponent();
                    }

                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                // In adaptive grouping a resource toolbar sits between the day grid and the event
                // list.
                if (Parent.UIStateValues.IsGroupAdaptive && ActiveViewOptions.Group.Resources?.Length > 0)
                {
                    builder.OpenComponent<ResourceToolbar<TValue>>(73);
                    builder.CloseComponent();
                }

                builder.OpenElement(74, "div");
                builder.AddAttribute(75, "class", "e-wrapper-container");
                builder.OpenElement(76, "div");
                builder.AddAttribute(77, "class", "e-appointment-wrap");
                // With events for the day, grouped non-adaptive mode delegates the list to
                // AgendaResource with a one-day span, while other modes list the filtered events
                // through AgendaEventWrapper; with none, a localized no-events message is shown.
                if (monthAgendaProcessedData?.Count > 0)
                {
                    if (Parent.ActiveViewOptions.Group.Resources?.Length > 0 && !Parent.UIStateValues.IsGroupAdaptive)
                    {
                        builder.OpenElement(78, "table");
                        builder.AddAttribute(79, "role", "grid");
                        builder.AddAttribute(80, "class", "e-schedule-table");
                        builder.OpenElement(81, "tbody");
                        builder.AddAttribute(82, "role", "rowgroup");
                        builder.OpenComponent<AgendaResource<TValue>>(83);
                        builder.AddComponentParameter(84, "Days", 1);
                        builder.AddComponentParameter(85, "AgendaDate", monthAgendaDate);
                        builder.AddComponentParameter(86, "IsDataReady", eventsReceived);
                        // The captured AgendaResource is the source GetCellData reads td content
                        // from in month agenda view.
                        builder.AddComponentReferenceCapture(87, value => agendaResource = (AgendaResource<TValue>)value);
                        builder.CloseComponent();
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    else
                    {
                        builder.OpenComponent<AgendaEventWrapper<TValue>>(88);
                        builder.AddComponentParameter(89, "EventCollection", monthAgendaProcessedData);
                        builder.AddComponentParameter(90, "EventDate", monthAgendaDate);
                        builder.CloseComponent();
                    }
                }
                else
                {
                    builder.OpenElement(91, "div");
                    builder.AddAttribute(92, "class", "e-appointment-container");
                    builder.OpenElement(93, "div");
                    builder.AddAttribute(94, "class", "e-appointment-container e-no-event");
                    builder.AddContent(95, Localizer.GetText("Schedule_NoEvents"));
                    builder.CloseElement();
                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();
            }

            // Closes the content div and td, the second outer row, tbody, the outer table and the
            // wrapping div, in that order.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Asynchronous method invoked when data-ready event execution.
        /// </summary>
        /// <param name="result">Event data that should be render within the component.</param>
        /// <param name="date">Specifies the date for which the event data should be filtered and displayed in the Month view. This parameter is optional and can be used to provide a specific date from a date navigation event for filtering the event data accordingly.</param>
        public async Task DataReady(IEnumerable<object> result, DateTime? date = null)
        {
            // A null result skips event processing and only re-renders; otherwise the items are
            // stored on the parent's event base and run through its processing before any
            // rendering.
            if (result != null)
            {
                IEnumerable<TValue> data = result as IEnumerable<TValue>;
                Parent.EventBase.SetEventsData(data);
                await Parent.EventBase.ProcessData(Parent.EventBase.NonGenericConversion(data));
            }

            // Month agenda path: pick the day to list, filter its events, render, then notify the
            // parent.
            if (Parent.CurrentView != View.Month)
            {
                // The agenda date is, in order of preference, the date passed in with its time
                // dropped, the previously chosen date, or the parent's selected date when none was
                // chosen yet, MinValue marking the unset state.
                monthAgendaDate = date.HasValue ? date.Value.Date : (monthAgendaDate == DateTime.MinValue ? Parent.SelectedDate.Date : monthAgendaDate);
                monthAgendaProcessedData = FilterMonthAgendaCollection();
                // Toggled rather than set to true, so each load changes the IsDataReady value
                // given to agenda cells and the resource rows, which makes them receive a changed
                // parameter.
                eventsReceived = !eventsReceived;
                await InvokeAsync(StateHasChanged);
                // When resources are grouped outside adaptive mode, this method does not call the
                // parent's data-ready step; in every other case it yields once after rendering and
                // then calls Parent.OnDataReady.
                if (!(Parent.ActiveViewOptions.Group.Resources != null && Parent.ActiveViewOptions.Group.Resources.Length > 0)
                    || Parent.UIStateValues.IsGroupAdaptive)
                {
                    await Task.Yield();
                    await Parent.OnDataReady();
                }

                // The spinner is hidden last, after the agenda has been asked to render.
                await Parent.HideSpinnerAsync();
            }
            else if (MonthEventTableRef != null)
            {
                // Month view with the event table already captured: it re-renders, told whether
                // new data came with this call.
                await MonthEventTableRef.CallStateHasChanged(result != null);
            }
            else
            {
                // The event table reference is captured only during a render, so this path renders
                // first and yields so the render can run, then retries; if the reference is still
                // missing nothing further happens.
                await InvokeAsync(StateHasChanged);
                await Task.Yield();
                if (MonthEventTableRef != null)
                {
                    await MonthEventTableRef.CallStateHasChanged(result != null);
                }
            }
        }

        /// <summary>
        /// Method to generate a list of dates that should be rendered in the month view of the scheduler.
        /// </summary>
        /// <param name="workDays">An array of integers representing the days of the week that are considered work days.</param>
        public List<DateTime> GenerateRenderDates(int[] workDays = null)
        {
            // Walks day by day from the week-aligned month start to GetMonthEnd inclusive, keeping
            // every day when weekends show and otherwise only days ScheduleUtils.IsWorkDay accepts
            // for workDays. The do-while always considers the start day. E.g. a six-week range
            // spans 42 days; with five work days and weekends hidden it yields 30 dates.
            List<DateTime> dates = new List<DateTime>();
            DateTime currentDate = Parent.SelectedDate.Date;
            DateTime start = GetMonthStart(currentDate);
            DateTime end = GetMonthEnd(currentDate);
            do
            {
                if (ActiveViewOptions.ShowWeekend)
                {
                    dates.Add(start);
                }
                else if (ScheduleUtils.IsWorkDay(start, workDays))
                {
                    dates.Add(start);
                }

                start = start.AddDays(1);
            }
            while (start <= end);
            return dates;
        }

        /// <summary>
        /// Method to calculate the end date of a month, taking into account whether the current custom month flag is set or not.
        /// </summary>
        /// <param name="currentDate">Date used to calculate the month end.</param>
        private DateTime GetMonthEnd(DateTime currentDate)
        {
            // When the parent reports a custom month, the range ends a whole number of weeks after
            // the start: NumberOfWeeks weeks, or 6 when it is 0 or less, so 4 weeks gives start
            // plus 27 days and the default gives start plus 41, i.e. 42 cells.
            if (Parent.IsCustomMonth())
            {
                var startDate = GetMonthStart(currentDate);
                return startDate.AddDays((WEEK_LENGTH * (Parent.ActiveViewOptions.NumberOfWeeks > 0 ? Parent.ActiveViewOptions.NumberOfWeeks : 6)) - 1);
            }
            else
            {
                // Otherwise the range ends on the last day of the final month shown (Interval 1
                // uses the selected month, Interval 3 the month two later), taken to the
                // week-first date GetWeekFirstDate returns for it plus 6 days, which closes the
                // last week row.
                DateTime renderdate = new DateTime(currentDate.Year, currentDate.Month, 1);
                return ScheduleUtils.GetWeekFirstDate(ScheduleUtils.LastDateOfMonth(renderdate.AddMonths(Parent.ActiveViewOptions.Interval - 1)), Parent.ActiveViewOptions.FirstDayOfWeek).AddDays(WEEK_LENGTH - 1);
            }
        }

        /// <summary>
        /// Method to generate CellData objects based on the provided render dates, work days, and optional start and end dates.
        /// </summary>
        /// <param name="renderDates">A list of column dates representing the dates that should be rendered.</param>
        /// <param name="workDays">An array of integers representing the work days of the month. Work days are typically Monday through Friday (Mon - Sun].</param>
        /// <param name="start">DateTime to determine the date slot classes.</param>
        /// <param name="end">DateTime to determine the date slot classes.</param>
        public List<CellData> GetDateSlots(List<DateTime> renderDates, int[] workDays, string start = null, string end = null)
        {
            // Builds one header cell per column from the first dayCount render dates, so a
            // non-empty list needs at least that many dates; an empty list returns an empty list.
            // dayCount is 7 with weekends shown, else the number of work days.
            int dayCount = Parent.ActiveViewOptions.ShowWeekend ? WEEK_LENGTH : workDays.Length;
            List<CellData> dates = new List<CellData>();
            // This one list instance is shared by every header cell not marked as today, so
            // changing its contents would change them all.
            var classList = new List<string>() { "e-header-cells" };
            DateTime renderDate = DateTime.Today;
            var dummyDates = new List<DateTime>(renderDates);
            // Today is checked against the whole rendered range, not only the first week, and the
            // header whose weekday matches the current time's weekday is then marked; e.g. with
            // today in the third week on a Tuesday, the Tuesday header gets e-current-day.
            bool isTodayInRange = dummyDates.Contains(renderDate.Date);
            if (dummyDates.Count > 0)
            {
                for (int i = 0; i < dayCount; i++)
                {
                    dates.Add(new CellData()
                    {
                        Date = renderDates[i],
                        Type = ElementType.MonthDay,
                        ClassName = classList,
                        ColSpan = 1,
                        WorkDays = workDays
                    });
                    if (isTodayInRange)
                    {
                        if (renderDates[i].Date.DayOfWeek == GetCurrentTime().DayOfWeek)
                        {
                            dates.Last().ClassName = new List<string>() { "e-header-cells", "e-current-day" };
                        }
                    }
                }
            }

            return dates;
        }

        /// <summary>
        /// Method to generate the column levels for the month view in the scheduler. It determines the columns to be rendered based on the current view and resource collection.
        /// </summary>
        private List<List<CellData>> GenerateColumnLevels()
        {
            // Starts from the plain date header row; with no resource grouping that single row is
            // the only level.
            List<CellData> dateSlots = GetDateSlots(RenderDates, ActiveViewOptions.WorkDays, null, null);
            List<List<CellData>> colLevels = new List<List<CellData>>();
            // If resources are configured but the parent's resource base still has an empty
            // collection, adaptive state and the resource collection are set up here before levels
            // are generated from them.
            if (Parent.ScheduleResources?.Count > 0 && Parent.ResourceCollection.Count > 0 && Parent.ResourceBase?.ResourceCollection?.Count == 0)
            {
                Parent.SetGroupAdaptive();
                Parent.ResourceBase.SetResourceCollection();
            }

            if (ActiveViewOptions.Group.Resources != null && ActiveViewOptions.Group.Resources.Length > 0 && Parent.ResourceCollection.Count > 0)
            {
                // Any failure while generating resource levels is replaced by an
                // InvalidOperationException carrying the parent's error message; the caught
                // exception is not attached to it.
                try
                {
                    colLevels = Parent.ResourceBase.GenerateResourceLevels(dateSlots, false);
                }
                catch
                {
                    throw new InvalidOperationException(Parent.errorMessage);
                }

                // The deepest resource level becomes the rendered resource set; with virtual
                // scrolling, OnParametersSetAsync and CallStateHasChanged adjust it afterwards.
                Parent.ResourceBase.RenderedResource = Parent.ResourceBase.LastResourceLevel;
                // Month agenda keeps a single date header row even when resources are grouped.
                if (Parent.CurrentView == View.MonthAgenda)
                {
                    colLevels = new List<List<CellData>>();
                    colLevels.Add(dateSlots);
                }

                // Adaptive grouping shows one resource at a time, so the headers become that
                // resource's own date slots tagged with its group index.
                if (Parent.UIStateValues.IsGroupAdaptive)
                {
                    if (Parent.ResourceBase.LastResourceLevel?.Count > 0)
                    {
                        // A stored group index past the end of the resource list, e.g. 4 when only
                        // 3 resources exist, falls back to the first resource.
                        if (Parent.UIStateValues.GroupIndex >= Parent.ResourceBase.LastResourceLevel.Count)
                        {
                            Parent.UIStateValues.GroupIndex = 0;
                        }

                        var resourceLevel = Parent.ResourceBase.LastResourceLevel[Parent.UIStateValues.GroupIndex];
                        List<CellData> resSlots = GetDateSlots(resourceLevel.RenderDates, resourceLevel.WorkDays, null, null);
                        // With grouping by date and non-working days hidden, the header is cut
                        // before the first repeat of the resource's first weekday, searching from
                        // index 1; e.g. slots Mon, Wed, Fri, Mon give index 3, so three headers
                        // remain. No repeat keeps every slot.
                        if (Parent.ActiveViewOptions.Group.ByDate && Parent.ActiveViewOptions.Group.HideNonWorkingDays)
                        {
                            int nonIndex = resSlots.FindIndex(1, (x) => x.Date.Value.DayOfWeek == resourceLevel.RenderDates.First().DayOfWeek);
                            resSlots = nonIndex > -1 ? resSlots.Take(nonIndex).ToList() : resSlots;
                        }

                        resSlots.ForEach(x => x.GroupIndex = resourceLevel.GroupIndex);
                        colLevels = new List<List<CellData>>() { resSlots };
                    }
                }
            }
            else
            {
                colLevels.Add(dateSlots);
            }

            return colLevels;
        }

        /// <summary>
        /// Asynchronous method to get the slots data of the MonthView.
        /// </summary>
        private async Task<List<List<CellData>>> GetContentSlots()
        {
            if (colLevels[colLevels.Count - 1] == null && colLevels[colLevels.Count - 1].First() != null)
            {
                return new List<List<CellData>>();
            }

            // Structured data of the slot information for vertical view
            var slotDatas = new List<List<CellData>>();
            // Resource cells enter the content grid only outside month agenda and only when
            // resources are grouped and loaded.
            bool includeResource = Parent.CurrentView != View.MonthAgenda && Parent.ActiveViewOptions.Group.Resources != null && Parent.ActiveViewOptions.Group.Resources.Length > 0 && Parent.ResourceCollection.Count > 0;

            // Method to render the slot data with respect to the level rows.
            async Task SlotDatas(int SlotrowIndex, DateTime slotrenderDate, CellData slotresData, List<string> slotclassList)
            {
                // SlotDatas creates one work cell copying group data from the given header or
                // resource cell, adds the row list on first use, lets SetWorkCellClass adjust its
                // classes and appends it. Rows must be requested in increasing order, since at
                // most one missing row is added per call.
                CellData slotData = new CellData()
                {
                    Date = slotrenderDate,
                    GroupIndex = slotresData.GroupIndex,
                    WorkDays = slotresData.WorkDays,
                    GroupOrder = slotresData.GroupOrder,
                    Type = ElementType.MonthCells,
                    ClassName = slotclassList,
                };

                if (slotDatas.Count <= SlotrowIndex)
                {
                    slotDatas.Add(new List<CellData>());
                }

                // Allowing the WorkCells to modify the converted slot datas by adding/removing the class names.
                await SetWorkCellClass(slotData, Parent.IsCustomMonth());
                slotDatas[SlotrowIndex].Add(slotData);
            }

            // Grouping by resource outside adaptive mode: every resource of the second-deepest
            // level contributes its own week slices, and week i of each resource goes into row i,
            // so a row lists resource blocks side by side.
            if (includeResource && !Parent.UIStateValues.IsGroupAdaptive && !Parent.ActiveViewOptions.Group.ByDate)
            {
                foreach (var res in levels[levels.Count - 2])
                {
                    var dummyDates = new List<DateTime>(res.RenderDates);
                    var dayCount = Parent.ActiveViewOptions.ShowWeekend ? WEEK_LENGTH : res.WorkDays.Length;
                    // E.g. a resource with 35 dates at 7 per week yields 5 rows; dates beyond
                    // whole weeks are not placed.
                    var slotCount = res.RenderDates.Count / dayCount;
                    for (int i = 0; i < slotCount; i++)
                    {
                        List<DateTime> colDates = dummyDates.Take(dayCount).ToList();
                        foreach (var renderDate in colDates)
                        {
                            await SlotDatas(i, renderDate, res, new List<string>() { "e-work-cells" });
                        }

                        // Drops the week just placed so the next Take reads the following week.
                        if (dummyDates.Count > 0)
                        {
                            dummyDates.RemoveRange(0, dayCount);
                        }
                    }
                }
            }
            else
            {
                // Default path, also used for grouping by date and adaptive grouping: one row per
                // week of RenderDates, e.g. 42 dates at 7 per week give 6 rows.
                List<DateTime> renderDates = new List<DateTime>(RenderDates);
                var dayCount = Parent.ActiveViewOptions.ShowWeekend ? WEEK_LENGTH : Parent.ActiveViewOptions.WorkDays.Length;
                var dummyDates = new List<DateTime>(renderDates);
                // count is the position of the first header date within RenderDates and serves as
                // the starting offset into each week's dates.
                int count = dummyDates.IndexOf(levels.First().First().Date.Value);
                var slotCount = RenderDates.Count / dayCount;
                for (int colIndex = 0; colIndex < slotCount; colIndex++)
                {
                    List<DateTime> colDates = dummyDates.Take(dayCount).ToList();
                    var skipIndex = count;
                    // Walks the header columns of the first level, bounded by the week's length;
                    // skipIndex follows i but also moves on when a day is skipped below.
                    for (int i = count; i < levels.First().Count + count && i < colDates.Count; i++)
                    {
                        var colDate = colDates[skipIndex++];
                        if (includeResource)
                        {
                            // rowCount is the deepest level's cell count per day, e.g. 21 cells at
                            // 7 days gives 3, and the first rowCount clones supply the group data
                            // for this date's cells.
                            var lastRow = levels[levels.Count - 1].Select(x => x.Clone() as CellData).ToList();
                            var rowCount = lastRow.Count / dayCount;
                            var resourceTd = lastRow.Take(rowCount).ToList();
                            // With non-working days hidden, the resources come instead from clones
                            // whose date falls on this weekday; when none do, i is held back and
                            // the date skipped, so it is dropped without using up a header column.
                            if (ActiveViewOptions.Group.HideNonWorkingDays)
                            {
                                resourceTd = lastRow.FindAll(x => x.Date.Value.DayOfWeek == colDate.DayOfWeek).ToList();
                                if (resourceTd.Count == 0)
                                {
                                    i--;
                                    continue;
                                }
                            }

                            for (int resIndex = 0; resIndex < resourceTd.Count; resIndex++)
                            {
                                var classNames = new List<string>() { "e-work-cells" };
                                // Every resource cell after the first under a date is also marked
                                // e-disable-date.
                                if (resIndex != 0)
                                {
                                    classNames.Add("e-disable-date");
                                }

                                await SlotDatas(colIndex, colDate, resourceTd[resIndex], classNames);
                            }

                            if (lastRow.Count > 0)
                            {
                                lastRow.RemoveRange(0, rowCount);
                            }
                        }
                        else
                        {
                            // Without resources each date gets one cell whose group data comes
                            // from the first cell of the deepest level.
                            await SlotDatas(colIndex, colDate, levels[levels.Count - 1].First(), new List<string>() { "e-work-cells" });
                        }
                    }

                    if (dummyDates.Count > 0)
                    {
                        dummyDates.RemoveRange(0, dayCount);
                    }
                }
            }

            return slotDatas;
        }

        /// <summary>
        /// Asynchronous method to set class names for the specified slot data within a custom or default month context. Adjusts CSS classes based on date range validation, work days, and event callback handling.
        /// </summary>
        /// <param name="slotData">CellData object representing the slot that will have its classes updated.Contains date, type, and existing class information.</param>
        /// <param name="isCustomMonth">Boolean flag indicating if custom month settings are applied, affecting "other month" classification logic.</param>
        private async Task SetWorkCellClass(CellData slotData, bool isCustomMonth)
        {
            // Works on a copy of the class list and assigns it back at the end, so the list passed
            // in is not changed in place.
            slotData.Type = ElementType.MonthCells;
            List<string> classList = new List<string>(slotData.ClassName);

            // Check and add classes
            if ((!isCustomMonth) && (slotData.Date.Value < monthDates["Start"] || slotData.Date.Value > monthDates["End"]))
            {
                ScheduleUtils.AddOrSkip(classList, "e-other-month");
            }

            // Dates that ScheduleUtils.IsMinMaxDate rejects for the parent's MinDate and MaxDate
            // get e-disable-dates.
            if (!ScheduleUtils.IsMinMaxDate(slotData.Date.Value, Parent.MinDate, Parent.MaxDate))
            {
                classList.Add("e-disable-dates");
            }

            // Work days are highlighted only when the parent's work hours highlighting is on,
            // using the cell's own work days so each resource can differ.
            if (Parent.WorkHours.Highlight && ScheduleUtils.IsWorkDay(slotData.Date.Value, slotData.WorkDays))
            {
                ScheduleUtils.AddOrSkip(classList, "e-work-days");
            }

            // Today is judged by the timezone-aware current time, compared by date only.
            if (slotData.Date == GetCurrentTime().Date)
            {
                ScheduleUtils.AddOrSkip(classList, "e-current-date");
            }

            // OnRenderCell runs once per month-view cell, awaited in turn, and any CSS classes it
            // returns are appended after the built-in ones; month agenda cells skip it.
            if (Parent.CurrentView != View.MonthAgenda && Parent.Delegates?.OnRenderCell.HasDelegate == true)
            {
                RenderCellEventArgs args = new RenderCellEventArgs()
                {
                    Date = slotData.Date.Value,
                    ElementType = slotData.Type,
                    GroupIndex = slotData.GroupIndex
                };

                await Parent.Delegates.OnRenderCell.InvokeAsync(args);
                if (args.CssClasses?.Count > 0)
                {
                    classList.AddRange(args.CssClasses);
                }

                args = null;
            }

            slotData.ClassName = classList;
        }

        /// <summary>
        /// Method to calculate the start date of the month view, considering the custom month, firstDayOfWeek and this.
        /// </summary>
        /// <param name="currentDate">Date to start the month view</param>
        private DateTime GetMonthStart(DateTime currentDate)
        {
            DateTime renderDate;
            // The start comes from DisplayDate on the first month render when one is set, from the
            // given date itself for an already rendered custom month, and otherwise from the first
            // day of that date's month; the result is moved to the week-first date for
            // FirstDayOfWeek so the grid opens on a full week.
            if (Parent.CurrentView == View.Month && !Parent.IsRendered && ActiveViewOptions.DisplayDate.HasValue)
            {
                renderDate = ActiveViewOptions.DisplayDate.Value;
            }
            else if (Parent.IsRendered && Parent.IsCustomMonth())
            {
                renderDate = currentDate;
            }
            else
            {
                renderDate = ScheduleUtils.FirstDateOfMonth(currentDate);
            }

            return ScheduleUtils.GetWeekFirstDate(renderDate, ActiveViewOptions.FirstDayOfWeek).Date;
        }

        /// <summary>
        /// Method to get the day name format.
        /// </summary>
        private string GetDayNameFormat()
        {
            // Month view uses wide day names unless the layout is adaptive or resources are
            // grouped, where abbreviated names are used; other views use narrow names when
            // adaptive and abbreviated ones otherwise.
            if (Parent.CurrentView == View.Month)
            {
                return (Parent.IsAdaptive || (Parent.ActiveViewOptions.Group.Resources != null && Parent.ActiveViewOptions.Group.Resources.Length > 0)) ? "Abbreviated" : "Wide";
            }
            else
            {
                return Parent.IsAdaptive ? "Narrow" : "Abbreviated";
            }
        }

        /// <summary>
        /// Method to get the current time based on the time zone.
        /// </summary>
        private DateTime GetCurrentTime()
        {
            // With both a timezone and its TimeZoneInfo on the parent, this returns the current
            // moment converted from UTC, time of day included; otherwise local midnight of today.
            // Callers here use only its date or weekday.
            if (Parent.Timezone != null && Parent.TimezoneInfo != null)
            {
                return TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, Parent.TimezoneInfo);
            }
            else
            {
                return DateTime.Today;
            }
        }

        /// <summary>
        /// Method to filter and process the agenda events collection.
        /// </summary>
        private List<AppointmentData<TValue>> FilterMonthAgendaCollection()
        {
            // Starts from the parent's processed events; the new list is replaced at once.
            List<AppointmentData<TValue>> data = new List<AppointmentData<TValue>>();
            data = Parent.EventProcessed;
            // In adaptive grouping only the events of the resource at the current group index are
            // kept.
            if (Parent.UIStateValues.IsGroupAdaptive)
            {
                if (Parent.ResourceBase.LastResourceLevel?.Count > 0)
                {
                    var resourceLevel = Parent.ResourceBase.LastResourceLevel[Parent.UIStateValues.GroupIndex];
                    data = Parent.EventBase.FilterResourceEvents(resourceLevel, data);
                }
            }

            // The agenda-processed set is written back to Parent.EventProcessed, so later readers
            // of that property see it.
            Parent.EventProcessed = Parent.EventBase.ProcessAgendaEvents(data);
            // Grouped non-adaptive mode returns every processed event without a date filter; the
            // AgendaResource rendered for that case receives the agenda date separately.
            if (Parent.ActiveViewOptions.Group.Resources != null && Parent.ActiveViewOptions.Group.Resources.Length > 0 && !Parent.UIStateValues.IsGroupAdaptive)
            {
                return Parent.EventProcessed;
            }
            else
            {
                // Otherwise events are limited by FilterSplittedEvents to one day, from midnight
                // of monthAgendaDate to the next midnight.
                DateTime monthStart = monthAgendaDate;
                DateTime monthEnd = monthStart.AddDays(1);
                List<AppointmentData<TValue>> eventCollection = Parent.EventBase.FilterSplittedEvents(monthStart, monthEnd, Parent.EventProcessed);
                if (eventCollection.Any())
                {
                    AppointmentData<TValue> eventObj = eventCollection.First();
                    eventObj.GroupIndex = Parent.UIStateValues.GroupIndex;
                    // In adaptive mode one color, taken from the first event, is applied to all
                    // events since they belong to one resource; otherwise each event gets its own
                    // resource color. Every event receives the current group index and its
                    // appointment classes.
                    var color = (Parent.UIStateValues.IsGroupAdaptive) ? Parent.ResourceColor(eventObj) : null;
                    eventCollection.ForEach(x =>
                    {
                        x.GroupIndex = Parent.UIStateValues.GroupIndex;
                        x.Color = color ?? Parent.ResourceColor(x);
                        Parent.EventBase.SetAppointmentClass(x);
                    });
                }

                return eventCollection;
            }
        }

        /// <summary>
        /// Method to get the groupIndex based on the resource field, id and levelIndex.
        /// </summary>
        /// <param name="resourceId">Id of resource field.</param>
        /// <param name="levelIndex">Index value of the particular level.</param>
        /// <param name="resource">The current resource.</param>
        public int GetGroupIndex(object resourceId, int levelIndex, Resource resource)
        {
            // Adaptive mode with group edit looks the id up in the resource's data source and
            // returns its position; without group edit the current group index is returned
            // whatever the id.
            if (Parent.UIStateValues.IsGroupAdaptive)
            {
                if (Parent.ActiveViewOptions.Group != null && Parent.ActiveViewOptions.Group.AllowGroupEdit)
                {
                    object data = resource?.DataSource.FirstOrDefault((x) => Parent.GetObject(resource.IdField, x).Equals(resourceId));
                    return (resource?.DataSource.IndexOf(data)).Value;
                }
                else
                {
                    return Parent.UIStateValues.GroupIndex;
                }
            }
            else if (Parent.CurrentView == View.Month)
            {
                // Month view grouped by date likewise returns the data source position of the
                // matching record.
                if (Parent.ActiveViewOptions.Group.ByDate)
                {
                    object data = resource?.DataSource.FirstOrDefault((x) => Parent.GetObject(resource.IdField, x).Equals(resourceId));
                    return (resource?.DataSource.IndexOf(data)).Value;
                }
                else
                {
                    // Otherwise the level at levelIndex is searched for the cell whose resource
                    // record has this id; its group index is returned, or -1 when no cell matches.
                    CellData filterData = colLevels[levelIndex].FirstOrDefault((data) => Parent.GetObject(data.Resource.IdField, data.ResourceData).Equals(resourceId));
                    if (filterData == null)
                    {
                        return -1;
                    }

                    return filterData.GroupIndex.Value;
                }
            }
            else
            {
                // Other views search the deepest resource level the same way, returning -1 when
                // nothing matches.
                CellData cellData = Parent.ResourceBase?.LastResourceLevel?.FirstOrDefault((data) => Parent.GetObject(data.Resource.IdField, data.ResourceData).Equals(resourceId));
                if (cellData == null)
                {
                    return -1;
                }

                return cellData.GroupIndex.Value;
            }
        }

        /// <summary>
        /// Method to get collection of cell objects based on the level index and column index value.
        /// </summary>
        /// <param name="rowIndex">Specify the level index.</param>
        /// <param name="colIndex">Specify the column index.</param>
        public CellData GetCellData(int rowIndex, int colIndex)
        {
            // In month agenda the first table of the agenda resource's td content is read, with
            // columns counted from the right: colIndex 0 is the last cell, so in a 5-cell row
            // colIndex 1 gives index 3. Indexes outside the row or table return null.
            if (Parent.CurrentView == View.MonthAgenda && agendaResource != null)
            {
                List<List<CellData>> contentSlots = agendaResource?.tdContent?.FirstOrDefault();

                // Retrieve the content slot data based on the row and column index
                if ((rowIndex >= 0 && rowIndex < contentSlots.Count) && ((contentSlots[rowIndex].Count - 1 - colIndex) >= 0 && (contentSlots[rowIndex].Count - 1 - colIndex) < contentSlots[rowIndex].Count))
                {
                    return contentSlots[rowIndex][contentSlots[rowIndex].Count - 1 - colIndex];
                }
            }
            else if (Parent.CurrentView == View.Month)
            {
                // Month view reads the header levels through ScheduleUtils.GetItemFromIndex; other
                // views get null.
                return ScheduleUtils.GetItemFromIndex(colLevels, rowIndex, colIndex);
            }

            return null;
        }

        /// <summary>
        /// OnInitialized life cycle methods of the MonthView component.
        /// </summary>
        protected override void OnInitialized()
        {
            base.OnInitialized();
            // Registers this component as the parent's active view, giving the parent a reference
            // to members such as DataReady and CallStateHasChanged.
            Parent.ActiveView = this;
        }

        /// <summary>
        /// Called when the component receives new parameters from its parent, allowing it to react to changes.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            // Everything below runs only when a non-null ActiveViewOptions differs from the value
            // stored on the last pass, so renders with the same options keep the computed layout.
            if (ActiveViewOptions != null && ActiveViewOptions != activeViewOptions)
            {
                activeViewOptions = ActiveViewOptions;
                var scheduleClasses = new List<string>() { "e-table-wrap" };
                string viewClass = ScheduleUtils.GetViewClass(ActiveViewOptions.Option);
                ScheduleUtils.AddOrSkip(scheduleClasses, viewClass);
                ScheduleUtils.AddOrSkip(scheduleClasses, "e-current-panel");
                var contentClass = new List<string>() { "e-schedule-table", "e-content-table" };
                if (ActiveViewOptions.Group.ByDate)
                {
                    ScheduleUtils.AddOrSkip(scheduleClasses, "e-by-date");
                    // Grouping by date in month agenda turns HideNonWorkingDays off on the
                    // parent's options, which changes shared state.
                    if (Parent.CurrentView == View.MonthAgenda)
                    {
                        Parent.ActiveViewOptions.Group.HideNonWorkingDays = false;
                    }
                }

                // Virtual scrolling applies only to grouped, non-adaptive layouts; the resource
                // base is switched to horizontal scrolling and its rendered count set.
                if (ActiveViewOptions.AllowVirtualScrolling && ActiveViewOptions.Group.Resources?.Length > 0 && !Parent.UIStateValues.IsGroupAdaptive)
                {
                    Parent.ResourceBase.isHorizontalScroll = true;
                    ScheduleUtils.AddOrSkip(scheduleClasses, "e-virtual-scroll");
                    ScheduleUtils.AddOrSkip(contentClass, "e-virtual-relative");
                    Parent.ResourceBase.SetRenderedCount();
                }

                classNames = string.Join(" ", scheduleClasses.ToArray());
                contentClassName = string.Join(" ", contentClass.ToArray());
                // monthDates spans the first day of the selected month through the last day of the
                // month Interval-1 later; e.g. Interval 2 ends at the end of the following month.
                // SetWorkCellClass uses it to mark other-month cells.
                DateTime renderDate = new DateTime(Parent.SelectedDate.Year, Parent.SelectedDate.Month, 1);
                DateTime monthEnd = ScheduleUtils.LastDateOfMonth(renderDate.AddMonths(Parent.ActiveViewOptions.Interval - 1));
                this.monthDates = new Dictionary<string, DateTime>();
                monthDates.Add("Start", renderDate);
                monthDates.Add("End", monthEnd);
                // Order matters: RenderDates feeds GenerateColumnLevels, levels is a new outer
                // list over the same inner rows, and GetContentSlots reads both levels and
                // monthDates.
                RenderDates = GenerateRenderDates(ActiveViewOptions.WorkDays);
                colLevels = GenerateColumnLevels();
                levels = new List<List<CellData>>(colLevels);
                // With virtual scrolling, the rendered resource list is reset to clones of the
                // deepest level and then narrowed using levels.
                if (ActiveViewOptions.AllowVirtualScrolling && Parent.ResourceBase?.LastResourceLevel?.Count > 0 && ActiveViewOptions.Group.Resources?.Length > 0 && !Parent.UIStateValues.IsGroupAdaptive)
                {
                    Parent.ResourceBase.RenderedResource = Parent.ResourceBase.LastResourceLevel.Select(x => x.Clone() as CellData).ToList();
                    Parent.ResourceBase.SetRenderedResource(levels);
                }

                Parent.UpdateHeader();
                contentSlots = await GetContentSlots();
                dayNameFormat = GetDayNameFormat();
                // Unless the parent is only refreshing events, the agenda date resets to the
                // selected date, drawn appointments are cleared, and after a yield the parent's
                // data manager is refreshed.
                if (!Parent.IsRefreshEvents)
                {
                    monthAgendaDate = Parent.SelectedDate.Date;
                    MonthEventTableRef?.ClearAppointments();
                    await Task.Yield();
                    await Parent.EventBase.RefreshDataManager();
                }
            }
        }

        /// <summary>
        /// Asynchronously triggers the re-rendering of the MonthView by updating the parameters and reinvoking component rendering.
        /// </summary>
        public async Task CallStateHasChanged()
        {
            // Recomputes the rendered resources and content slots from the current levels without
            // rebuilding the headers, then renders.
            if (ActiveViewOptions.Group.Resources?.Length > 0 && Parent.ResourceBase?.LastResourceLevel?.Count > 0)
            {
                Parent.ResourceBase.SetRenderedResource(levels);
            }

            contentSlots = await GetContentSlots();
            // The virtual mask class is appended once; the split check keeps repeated calls from
            // adding it again.
            if (activeViewOptions.EnableVirtualMask && !classNames.Split(' ').Contains("e-virtual-mask"))
            {
                classNames += " e-virtual-mask";
            }

            await InvokeAsync(StateHasChanged);
        }
    }
}
