using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Data;
namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Renders the timeline components
    /// </summary>
    public class TimelineYear<TValue> : ComponentBase, IRenderer
    {
        #region Rendering
        /// <summary>
        /// Builds the markup of the timeline year view.
        /// </summary>
        /// <param name="builder">The render tree builder.</param>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed per call site rather than counted, so every pass through
            // a loop reuses the same numbers and Blazor can diff the repeated rows and cells. The
            // outer table has two rows: the first pairs an indent cell with the date header, the
            // second pairs a left header column (months or resources) with the content grid and
            // the event layer.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", this.classNames);
            builder.OpenElement(2, "table");
            builder.AddAttribute(3, "role", "presentation");
            builder.AddAttribute(4, "class", "e-schedule-table e-outer-table");
            builder.OpenElement(5, "tbody");
            builder.OpenElement(6, "tr");
            // Vertical resource grouping puts a single bare indent cell here, since indentSlot is
            // created without classes in that mode; every other layout nests a small indent table
            // whose rows match the header rows beside it.
            if (this.isResources && Parent.ActiveViewOptions.Orientation == Orientation.Vertical)
            {
                builder.OpenComponent<ScheduleCell<TValue>>(7);
                builder.AddComponentParameter(8, "Td", this.indentSlot);
                builder.CloseComponent();
            }
            else
            {
                builder.OpenElement(9, "td");
                builder.AddAttribute(10, "class", "e-left-indent");
                builder.OpenElement(11, "div");
                builder.AddAttribute(12, "class", "e-left-indent-wrap");
                builder.OpenElement(13, "table");
                builder.AddAttribute(14, "role", "presentation");
                builder.AddAttribute(15, "class", "e-schedule-table");
                builder.OpenElement(16, "tbody");
                if (this.isResources && Parent.ActiveViewOptions.Orientation == Orientation.Horizontal)
                {
                    // Horizontal resource grouping stacks one header row per column level, so one
                    // indent row is emitted per level; indentSlots was built by GetIndentSlots
                    // from colLevels and therefore has the same count.
                    for (int level = 0; level < this.colLevels.Count; level++)
                    {
                        builder.OpenElement(17, "tr");
                        builder.OpenComponent<ScheduleCell<TValue>>(18);
                        builder.AddComponentParameter(19, "Td", this.indentSlots[level]);
                        builder.CloseComponent();
                        builder.CloseElement();
                    }
                }
                else if (Parent.ActiveViewOptions.Group.Resources == null || Parent.ActiveViewOptions.Group.Resources.Length == 0 || Parent.UIStateValues.IsGroupAdaptive)
                {
                    // Only reached outside resource mode; it renders one indent row when the group
                    // lists no resources or grouping is adaptive. When resources are listed but no
                    // resource collection is loaded, isResources is false yet this condition
                    // fails, so the indent table stays empty.
                    builder.OpenElement(20, "tr");
                    builder.OpenComponent<ScheduleCell<TValue>>(21);
                    builder.AddComponentParameter(22, "Td", this.indentSlot);
                    builder.CloseComponent();
                    builder.CloseElement();
                }

                // Closes the indent tbody, table, wrapper div and td, in that order.
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.OpenElement(23, "td");
            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "e-date-header-container");
            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "e-date-header-wrap");
            builder.OpenElement(28, "table");
            builder.AddAttribute(29, "role", "presentation");
            builder.AddAttribute(30, "class", "e-schedule-table");
            builder.OpenElement(31, "tbody");
            // With horizontal resources each column level becomes a header row; otherwise a single
            // row shows headerSlots, which holds day headers in horizontal layout and month
            // headers in vertical layout.
            if (this.isResources && Parent.ActiveViewOptions.Orientation == Orientation.Horizontal)
            {
                for (int level = 0; level < this.colLevels.Count; level++)
                {
                    builder.OpenElement(32, "tr");
                    for (int cell = 0; cell < this.colLevels[level].Count; cell++)
                    {
                        builder.OpenComponent<ScheduleCell<TValue>>(33);
                        builder.AddComponentParameter(34, "Td", this.colLevels[level][cell]);
                        builder.CloseComponent();
                    }

                    builder.CloseElement();
                }
            }
            else
            {
                builder.OpenElement(35, "tr");
                foreach (CellData headerCell in this.headerSlots)
                {
                    builder.OpenComponent<ScheduleCell<TValue>>(36);
                    builder.AddComponentParameter(37, "Td", headerCell);
                    builder.CloseComponent();
                }

                builder.CloseElement();
            }

            builder.CloseElement();
            // The colgroup gets columnCount col elements, the same count the content table emits
            // further down, so header and content columns line up.
            builder.OpenElement(39, "colgroup");
            for (int col = 0; col < this.columnCount; col++)
            {
                builder.AddMarkupContent(40, "<col>");
            }

            // Closes colgroup, table, the wrap and container divs, the td and finally the first
            // outer row.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(42, "tr");
            // For vertical grouping with rendered resources the left column is a TimelineResource
            // component; otherwise it is a table with one row per leftHeaderSlots entry, one per
            // month in horizontal layout or one per day-offset row in vertical layout.
            if (Parent.ActiveViewOptions.Orientation == Orientation.Vertical && this.isResources && Parent.ResourceBase.RenderedResource != null)
            {
                builder.OpenElement(43, "td");
                builder.OpenComponent<TimelineResource<TValue>>(44);
                builder.AddComponentParameter(45, "RenderedResource", Parent.ResourceBase.RenderedResource);
                builder.CloseComponent();
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(46, "td");
                builder.OpenElement(47, "div");
                builder.AddAttribute(48, "class", "e-month-header-wrapper");
                builder.OpenElement(49, "table");
                builder.AddAttribute(50, "role", "presentation");
                builder.AddAttribute(51, "class", "e-schedule-table");
                builder.OpenElement(52, "tbody");
                foreach (CellData monthCell in this.leftHeaderSlots)
                {
                    builder.OpenElement(53, "tr");
                    builder.OpenComponent<ScheduleCell<TValue>>(54);
                    builder.AddComponentParameter(55, "Td", monthCell);
                    builder.CloseComponent();
                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.OpenElement(56, "td");
            builder.OpenElement(57, "div");
            builder.AddAttribute(58, "class", "e-content-wrap");
            builder.OpenElement(59, "table");
            builder.AddAttribute(60, "role", "grid");
            builder.AddAttribute(61, "class", this.classNamesContent);
            builder.OpenElement(62, "tbody");
            builder.AddAttribute(63, "role", "rowgroup");
            // A template context is built per cell only when a header or cell template exists, and
            // holds that cell's date, type and group index; otherwise it stays null and is never
            // passed on.
            bool hasTemplate = Parent.ActiveViewOptions.CellHeaderTemplate != null || Parent.ActiveViewOptions.CellTemplate != null;
            TemplateContext templateContext = null;
            for (int row = 0; row < this.rowCount; row++)
            {
                string rowClass = string.Empty;
                if (Parent.ActiveViewOptions.Orientation == Orientation.Vertical && this.isResources && Parent.ResourceBase.RenderedResource != null)
                {
                    // In vertical resource mode rowCount was set to RenderedResource.Count, so
                    // each content row maps to the resource at the same index and takes its
                    // hidden-row class; other rows get an empty class.
                    rowClass = Parent.ResourceBase.RenderedResource[row].InternalFields.HiddenRowClass;
                }

                builder.OpenElement(64, "tr");
                builder.AddAttribute(65, "class", rowClass);
                for (int col = 0; col < this.columnCount; col++)
                {
                    CellData cellData = this.contentSlots[row][col];
                    if (hasTemplate)
                    {
                        templateContext = new TemplateContext { Date = cellData.Date.Value, Type = cellData.Type, GroupIndex = cellData.GroupIndex };
                    }

                    builder.OpenElement(66, "td");
                    // ClassName here is the list built by SetWorkCellClass or SetResWorkCellClass,
                    // and attributes[row][col] is the dictionary filled beside it in
                    // GetContentSlots, so both indexes line up with contentSlots.
                    builder.AddAttribute(67, "class", string.Join(" ", cellData.ClassName.ToArray()));
                    builder.AddMultipleAttributes(68, this.attributes[row][col]);
                    // Only date cells of the displayed month, outside resource mode, get the
                    // clickable day header. cellData is declared inside the loop, so each click
                    // handler captures its own cell's date rather than the last one.
                    if (!this.isResources && !cellData.ClassName.Contains("e-other-month"))
                    {
                        builder.OpenElement(69, "div");
                        builder.AddAttribute(70, "class", "e-date-header e-navigate");
                        builder.AddAttribute(71, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) => OnDateClick(cellData.Date.Value)));
                        if (Parent.ActiveViewOptions.CellHeaderTemplate != null)
                        {
                            builder.AddContent(72, Parent.ActiveViewOptions.CellHeaderTemplate(templateContext));
                        }
                        else
                        {
                            // Without a header template the day of the month is formatted through
                            // Intl.GetDateFormat with no format or culture passed.
                            builder.AddContent(73, global::Syncfusion.Blazor.Internal.Intl.GetDateFormat<int>(cellData.Date.Value.Day, null, null));
                        }

                        builder.CloseElement();
                    }

                    // The cell template is also added for resource cells, unlike the day header,
                    // but not for cells marked as belonging to another month; hasTemplate is true
                    // here, so templateContext holds the current cell.
                    if (Parent.ActiveViewOptions.CellTemplate != null && !cellData.ClassName.Contains("e-other-month"))
                    {
                        builder.AddContent(74, Parent.ActiveViewOptions.CellTemplate(templateContext));
                    }

                    builder.CloseElement();
                }

                builder.CloseElement();
            }

            builder.CloseElement();
            builder.OpenElement(76, "colgroup");
            for (int col = 0; col < this.columnCount; col++)
            {
                builder.AddMarkupContent(77, "<col>");
            }

            builder.CloseElement();
            builder.CloseElement();
            // The event layer is a separate div holding one container per content row, each keyed
            // so Blazor keeps container identity when rows shift.
            builder.OpenElement(79, "div");
            builder.AddAttribute(80, "class", "e-event-table");
            if (this.eventCollection != null)
            {
                bool isVerticalResource = this.isResources && ActiveViewOptions.Orientation == Orientation.Vertical && Parent.ResourceBase.RenderedResource != null;
                bool isVirtualScroll = ActiveViewOptions.AllowVirtualScrolling && isVerticalResource;
                for (int row = 0; row < this.rowCount; row++)
                {
                    int rowKey = row;
                    // Hidden resources keep their container but get the hidden-row class, matching
                    // the class given to their content row.
                    string hiddenClass = isVerticalResource && Parent.ResourceBase.RenderedResource[row].InternalFields != null ? Parent.ResourceBase.RenderedResource[row].InternalFields.HiddenRowClass : string.Empty;
                    // Virtual scrolling only applies with vertical resources; then the container
                    // key becomes the resource's GroupIndex, the same key ProcessAppointments uses
                    // in eventCollection. If the rendered slice holds groups 20, 21 and 22, rows 0
                    // to 2 look up keys 20 to 22 rather than 0 to 2.
                    if (isVirtualScroll)
                    {
                        rowKey = Parent.ResourceBase.RenderedResource[row].GroupIndex.Value;
                    }

                    builder.OpenElement(81, "div");
                    builder.AddAttribute(82, "class", "e-appointment-container e-event-container " + hiddenClass);
                    builder.SetKey(rowKey);
                    // Rows with no entry in eventCollection still render an empty container, so
                    // containers stay aligned with content rows.
                    if (this.eventCollection.ContainsKey(rowKey))
                    {
                        foreach (AppointmentData<TValue> appointment in this.eventCollection[rowKey])
                        {
                            // Each appointment is keyed by the Key assigned in DataReady through
                            // UpdateEventKeyForCollection, and IsSpanned tells the event component
                            // which of the two layouts ProcessAppointments used.
                            builder.OpenComponent<TimelineYearEvent<TValue>>(83);
                            builder.AddComponentParameter(84, "Data", appointment);
                            builder.AddComponentParameter(85, "IsSpanned", this.isSpannedEvents);
                            builder.SetKey(appointment.Key);
                            builder.CloseComponent();
                        }
                    }

                    builder.CloseElement();
                }
            }

            builder.CloseElement();
            // The virtual track follows the event layer under the same condition that added the
            // e-virtual-scroll class in OnParametersSetAsync.
            if (ActiveViewOptions.AllowVirtualScrolling && this.isResources && ActiveViewOptions.Orientation == Orientation.Vertical)
            {
                builder.AddMarkupContent(86, "<div class=\"e-virtual-track\"></div>");
            }

            // Closes the content wrap div, its td, the second outer row, then the outer tbody,
            // table and wrapper div.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
        #endregion

        #region Properties
        private const int WEEK_LENGTH = 7;

        /// <summary>
        /// The enclosing schedule supplies dates, resources, events, delegates and UI state; nearly
        /// every method here reads it, so the component depends on being placed inside one.
        /// </summary>
        [CascadingParameter]
        private SfSchedule<TValue> Parent { get; set; }

        /// <summary>
        /// Compared by reference with activeViewOptions in OnParametersSetAsync; the layout is
        /// rebuilt only when a different, non-null instance is passed.
        /// </summary>
        [Parameter]
        public ActiveView ActiveViewOptions { get; set; } 

        /// <summary>
        /// The last ActiveViewOptions instance processed; it also supplies EnableVirtualMask to
        /// CallStateHasChanged.
        /// </summary>
        private ActiveView activeViewOptions { get; set; }
        /// <summary>
        /// Filled by GenerateRenderDates. Outside resource mode it holds one date per grid cell in
        /// row-major order; in resource mode it holds the first day of each shown month, with its
        /// final entry replaced after content slots are built.
        /// </summary>
        public List<DateTime> RenderDates { get; set; }

        /// <summary>
        /// Specifies the wrapper classname.
        /// </summary>
        private string classNames = string.Empty;

        /// <summary>
        /// Specifies the content table classname.
        /// </summary>
        private string classNamesContent = string.Empty;

        /// <summary>
        ///  Indicates whether it has resources mapped.
        /// </summary>
        private bool isResources { get; set; }

        /// <summary>
        /// Indicates indent slot
        /// </summary>
        private CellData indentSlot { get; set; }

        /// <summary>
        /// Indicates indent cell
        /// </summary>
        private List<CellData> indentSlots { get; set; }

        /// <summary>
        /// Indicates month header
        /// </summary>
        private CellData monthHeader { get; set; }

        /// <summary>
        /// Specifies the rowCount
        /// </summary>
        private int rowCount { get; set; }

        /// <summary>
        /// Specifies the column count
        /// </summary>
        private int columnCount { get; set; }

        /// <summary>
        /// Specifies an array of data to be appeared on different columns.
        /// </summary>
        public List<List<CellData>> colLevels { get; set; }

        /// <summary>
        /// Generates the list of cells to be diplayed in the Timeline.
        /// </summary>
        private List<List<CellData>> contentSlots { get; set; }

        /// <summary>
        /// Generates the list of cells for the date header in the Timeline.
        /// </summary>
        private List<CellData> headerSlots { get; set; }

        /// <summary>
        /// Generates the list of cells for the month header in the Timeline.
        /// </summary>
        private List<CellData> leftHeaderSlots { get; set; }

        /// <summary>
        /// Holds the month date.
        /// </summary>
        private DateTime monthDate { get; set; }

        /// <summary>
        /// Set by DataReady and cleared by the next OnAfterRenderAsync, so the parent's OnDataReady
        /// runs once per data load after the events have rendered.
        /// </summary>
        private bool isEventsRender { get; set; }

        /// <summary>
        /// Indicates whether the events are rendered as spanned events.
        /// </summary>
        private bool isSpannedEvents { get; set; }

        /// <summary>
        /// Maintains the other month class names for navigate icon visiblity
        /// </summary>
        private List<string> otherMonth = new List<string>();
        #endregion        

        #region Methods

        /// <summary>
        /// Data binding method for resource and events data manager data
        /// </summary>
        public async Task DataReady(IEnumerable<dynamic> result, DateTime? date = null)
        {
            // A non-null result is handed to the event base to store and process; the as cast
            // gives null when the result is not a sequence of TValue.
            if (result != null)
            {
                IEnumerable<TValue> data = result as IEnumerable<TValue>;
                Parent.EventBase.SetEventsData(data);
                await Parent.EventBase.ProcessData(Parent.EventBase.NonGenericConversion(data));
            }

            bool isVirtualScroll = this.ActiveViewOptions.AllowVirtualScrolling && this.ActiveViewOptions.Orientation == Orientation.Vertical && this.isResources;

            // With no new result under virtual scrolling, ProcessAppointments reuses the existing
            // eventCollection and resourceEventsCollection and only fills rows that have no entry
            // yet; in every other case FilterCollection rebuilds both from the processed events.
            if (isVirtualScroll && result == null)
            {
                this.ProcessAppointments(true);
            }
            else
            {
                this.FilterCollection(isVirtualScroll);
            }

            // The flag is set first so the render requested below leads to OnDataReady afterwards;
            // keys are assigned before rendering because each event component is keyed by them.
            this.isEventsRender = true;
            Parent.EventBase.UpdateEventKeyForCollection(this.eventCollection);
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Handles the date click event
        /// </summary>
        /// <param name="date">The clicked date</param>
        private async Task OnDateClick(DateTime date)
        {
            // Clicks do nothing in adaptive mode or outside MinDate to MaxDate inclusive;
            // otherwise the date and View.TimelineDay are passed to Parent.OnViewNavigate.
            if (Parent.IsAdaptive || date < Parent.MinDate || date > Parent.MaxDate)
            {
                return;
            }

            await Parent.OnViewNavigate(date, View.TimelineDay);
        }

        /// <summary>
        /// Generates the list of dates to be shown in the timeline for the current month.
        /// </summary>
        public List<DateTime> GenerateRenderDates(int[] workDays = null)
        {
            // Relies on rowCount and columnCount already set by GetRowColumnCount, and appends to
            // otherMonth, which OnParametersSetAsync clears before calling this.
            List<DateTime> renderDates = new List<DateTime>();

            // Resource mode collects month starts: the loop adds MonthsCount - 1 of them and one
            // more month is appended after it. For MonthsCount 12 starting in January this gives
            // the first days of January through December; for MonthsCount 1 the loop adds nothing,
            // so the first month and its last date are added instead.
            if (this.isResources)
            {
                for (int i = 0; i < this.ActiveViewOptions.MonthsCount - 1; i++)
                {
                    renderDates.Add(GenerateCustomMonth(i));
                }

                if (this.ActiveViewOptions.MonthsCount == 1 && renderDates.Count == 0)
                {
                    DateTime currentMonth = GenerateCustomMonth(0);
                    renderDates.Add(currentMonth);
                    renderDates.Add(ScheduleUtils.LastDateOfMonth(currentMonth));
                }
                else
                {
                    renderDates.Add(renderDates[^1].AddMonths(1));
                }
            }
            else
            {
                // Outside resource mode one date is produced per grid cell in row-major order,
                // with a matching otherMonth entry, empty or e-other-month, at the same index.
                DateTime currentMonth = default, lastMonth = default;
                for (int row = 0; row < rowCount; row++)
                {
                    // Horizontal layout makes each row a month: monthDate starts at the week start
                    // ScheduleUtils.GetWeekFirstDate returns for the first day with day index 0,
                    // and advances one day per column. lastMonth is the day after the month's last
                    // date and serves as an exclusive bound.
                    if (Parent.ActiveViewOptions.Orientation == Orientation.Horizontal)
                    {
                        currentMonth = GenerateCustomMonth(row);
                        lastMonth = ScheduleUtils.LastDateOfMonth(currentMonth).AddDays(1);
                        monthDate = ScheduleUtils.GetWeekFirstDate(currentMonth, 0);
                    }

                    for (int col = 0; col < columnCount; col++)
                    {
                        bool addOtherMonth;
                        // Vertical layout makes each column a month and each row a day offset: row
                        // r holds the first day shifted by r minus its weekday. If the month
                        // starts on a Wednesday (DayOfWeek 3), rows 0 to 2 hold the three days
                        // before it and are flagged e-other-month, row 3 holds the first, and rows
                        // past the month's end are flagged too.
                        if (Parent.ActiveViewOptions.Orientation == Orientation.Vertical)
                        {
                            currentMonth = GenerateCustomMonth(col);
                            lastMonth = ScheduleUtils.LastDateOfMonth(currentMonth).AddDays(1);
                            DateTime currentDate = currentMonth.AddDays(row - (int)currentMonth.DayOfWeek);
                            renderDates.Add(currentDate);
                            addOtherMonth = row - (int)currentMonth.DayOfWeek + 1 > 0 && currentDate.Ticks < lastMonth.Ticks;
                        }
                        else
                        {
                            // A cell is in the month when its column is at or past the first day's
                            // weekday and its date is before lastMonth. For a 30-day month
                            // starting on a Wednesday, columns 3 to 32 are in the month, while
                            // columns 0 to 2 and 33 onward are flagged.
                            renderDates.Add(this.monthDate);
                            addOtherMonth = col >= (int)currentMonth.DayOfWeek && this.monthDate.Ticks < lastMonth.Ticks;
                            this.monthDate = this.monthDate.AddDays(1);
                        }

                        if (!addOtherMonth)
                        {
                            this.otherMonth.Add("e-other-month");
                        }
                        else
                        {
                            this.otherMonth.Add(string.Empty);
                        }
                    }
                }
            }

            return renderDates;
        }

        /// <summary>
        /// Returns the first day of FirstMonthOfYear in the selected date's year, advanced by the
        /// given number of months; with FirstMonthOfYear 4 an offset of 10 lands on February of the
        /// next year.
        /// </summary>
        private DateTime GenerateCustomMonth(int row)
        {
            DateTime currentMonth = new DateTime(Parent.SelectedDate.Year, Parent.ActiveViewOptions.FirstMonthOfYear, 1);
            return currentMonth.AddMonths(row);
        }

        /// <summary>
        /// Generates the list of cells to be diplayed in the Timeline based on the render dates.
        /// </summary>
        public List<CellData> GetDateSlots(List<DateTime> renderDates, int[] workDays, string start = null, string end = null)
        {
            // Each date becomes a MonthCells cell with e-work-cells plus, outside resource mode,
            // the otherMonth class stored at the same index. Resource mode skips otherMonth
            // because GenerateRenderDates leaves it empty there.
            List<CellData> result = new List<CellData>();
            for (int i = 0; i < renderDates.Count; i++)
            {
                List<string> classes = new List<string> { "e-work-cells" };
                if (!this.isResources && !string.IsNullOrEmpty(this.otherMonth[i]))
                {
                    ScheduleUtils.AddOrSkip(classes, this.otherMonth[i]);
                }

                result.Add(new CellData
                {
                    Date = renderDates[i],
                    Type = ElementType.MonthCells,
                    ClassName = classes,
                    WorkDays = workDays
                });

            }

            return result;
        }

        /// <summary>
        /// Generates the list of header cells to be diplayed in the Timeline based on the render dates.
        /// </summary>
        private void GenerateHeaderSlots()
        {
            // Reads colLevels and the final rowCount and columnCount, so it has to run after
            // OnParametersSetAsync has adjusted those for resources.
            List<CellData> dateHeaderSlots = new List<CellData>();
            List<CellData> monthHeaderSlots = new List<CellData>();
            DateTime lastMonth = GenerateCustomMonth(0);
            // Horizontal layout: the top header takes the first columnCount dates of the last
            // column level, which are the first row's days, and the left header gets one month per
            // row starting at the first shown month.
            if (Parent.ActiveViewOptions.Orientation == Orientation.Horizontal)
            {
                for (int col = 0; col < columnCount; col++)
                {
                    dateHeaderSlots.Add(new CellData
                    {
                        Date = colLevels.Last()[col].Date,
                        Type = ElementType.DayHeader,
                        ClassName = new List<string> { "e-header-cells" }
                    });
                }

                for (int row = 0; row < rowCount; row++)
                {
                    monthHeaderSlots.Add(new CellData
                    {
                        Date = lastMonth.AddMonths(row),
                        Type = ElementType.MonthHeader,
                        ClassName = new List<string> { "e-month-header" }
                    });
                }
            }
            else
            {
                // Vertical layout: the top header has one month per column, and each left header
                // row takes the date at row times columnCount, the first column of that row in
                // row-major order. With 12 columns, row 2 reads index 24, the first month's date
                // at day offset 2. With resources every row takes the first date of the last level
                // instead.
                for (int col = 0; col < columnCount; col++)
                {
                    dateHeaderSlots.Add(new CellData
                    {
                        Date = lastMonth.AddMonths(col),
                        Type = ElementType.MonthHeader,
                        ClassName = new List<string> { "e-header-cells" }
                    });
                }

                for (int row = 0; row < rowCount; row++)
                {
                    monthHeaderSlots.Add(new CellData
                    {
                        Date = isResources ? (colLevels.Last()?.FirstOrDefault()?.Date) : colLevels.Last()[row * columnCount].Date,
                        Type = ElementType.DayHeader,
                        ClassName = new List<string> { "e-month-header" }
                    });
                }
            }

            this.headerSlots = dateHeaderSlots;
            this.leftHeaderSlots = monthHeaderSlots;
        }

        /// <summary>
        /// Generates the column levels for the grouping and collapsing of child resource.
        /// </summary>
        public List<List<CellData>> GenerateColumnLevels()
        {
            List<DateTime> renderDates = new List<DateTime>();
            List<CellData> dateSlots = new List<CellData>();
            List<List<CellData>> cellLevel = new List<List<CellData>>();
            // When resources are configured and loaded on the schedule but the resource base holds
            // no collection yet, SetGroupAdaptive is called and the resource base's collection is
            // filled before any levels are built.
            if (Parent.ScheduleResources?.Count > 0 && Parent.ResourceCollection.Count > 0 && Parent.ResourceBase?.ResourceCollection?.Count == 0)
            {
                Parent.SetGroupAdaptive();
                Parent.ResourceBase.SetResourceCollection();
            }

            if (this.ActiveViewOptions.Group.Resources?.Length > 0 && Parent.ResourceCollection.Count > 0)
            {
                if (this.ActiveViewOptions.Orientation == Orientation.Horizontal)
                {
                    renderDates.Add(Parent.SelectedDate);
                    dateSlots = GetDateSlots(renderDates, this.ActiveViewOptions.WorkDays);
                    // Any failure while building levels is rethrown as an
                    // InvalidOperationException carrying Parent.errorMessage; the original
                    // exception is not attached to it.
                    try
                    {
                        cellLevel = Parent.ResourceBase.GenerateResourceLevels(dateSlots);
                    }
                    catch
                    {
                        throw new InvalidOperationException(Parent.errorMessage);
                    }
                }
                else
                {
                    // Vertical grouping calls GenerateResourceLevels only for its effect on the
                    // resource base and ignores the returned levels; the single column level is
                    // the date slots for all render dates.
                    renderDates = new List<DateTime>(this.RenderDates);
                    dateSlots = GetDateSlots(renderDates, this.ActiveViewOptions.WorkDays);
                    try
                    {
                        Parent.ResourceBase.GenerateResourceLevels(dateSlots);
                    }
                    catch
                    {
                        throw new InvalidOperationException(Parent.errorMessage);
                    }

                    cellLevel.Add(dateSlots);
                }

                // Adaptive grouping shows one resource at a time: an out-of-range GroupIndex, such
                // as 3 when only three resources exist, is reset to 0, and the single level
                // becomes the render-date slots stamped with that resource's GroupIndex and work
                // days.
                if (Parent.UIStateValues.IsGroupAdaptive)
                {
                    if (Parent.UIStateValues.GroupIndex >= Parent.ResourceBase.LastResourceLevel.Count)
                    {
                        Parent.UIStateValues.GroupIndex = 0;
                    }

                    CellData resourceLevel = Parent.ResourceBase.LastResourceLevel[Parent.UIStateValues.GroupIndex];
                    dateSlots = GetDateSlots(this.RenderDates, resourceLevel.WorkDays);
                    dateSlots.ForEach(x =>
                    {
                        x.GroupIndex = resourceLevel.GroupIndex;
                    });
                    cellLevel = new List<List<CellData>>
                    {
                        dateSlots
                    };
                }
            }
            else
            {
                dateSlots = GetDateSlots(this.RenderDates, this.ActiveViewOptions.WorkDays);
                cellLevel.Add(dateSlots);
            }

            // Horizontal resource mode drops the final level, so colLevels[^1], read by header,
            // indent and content slots, is the level before it.
            if (isResources && Parent.ActiveViewOptions.Orientation == Orientation.Horizontal)
            {
                cellLevel.RemoveAt(cellLevel.Count - 1);
            }

            return cellLevel;
        }

        /// <summary>
        /// Generates the content slots based on the resource and grouping.
        /// </summary>
        private async Task<List<List<CellData>>> GetContentSlots()
        {
            // Returns one list per content row and rebuilds attributes with the same shape, so row
            // and column indexes match in both.
            List<List<CellData>> slotDates = new List<List<CellData>>();
            attributes = new();
            if (isResources)
            {
                // Resource mode clones the last column level for every row, so the per-row changes
                // below go to the clones.
                for (int row = 0; row < this.rowCount; row++)
                {
                    List<CellData> slots = colLevels[^1].Select(x => x.Clone() as CellData).ToList();
                    CellData slotData = new CellData();
                    foreach (CellData cell in slots)
                    {
                        // Vertical: the row is a resource and each cell a month; cells take the
                        // resource's work days from its WorkDaysField, or Parent.WorkDays when
                        // that value is not an int array, plus its classes and group values.
                        if (Parent.ActiveViewOptions.Orientation == Orientation.Vertical)
                        {
                            CellData resource = Parent.ResourceBase.RenderedResource[row];
                            cell.WorkDays = Parent.GetObject(resource.Resource.WorkDaysField, resource.ResourceData) as int[] ?? Parent.WorkDays;
                            cell.ClassName = resource.ClassName;
                            cell.GroupIndex = resource.GroupIndex;
                            cell.GroupOrder = resource.GroupOrder;
                            slotData = new CellData
                            {
                                Date = cell.Date,
                                GroupIndex = cell.GroupIndex,
                                WorkDays = cell.WorkDays ?? this.ActiveViewOptions.WorkDays,
                                Type = ElementType.MonthCells,
                                ClassName = cell.ClassName
                            };
                        }
                        else
                        {
                            // Horizontal: the row is a month and each cell a resource, so the date
                            // is that resource cell's RenderDates entry for this row.
                            slotData = new CellData
                            {
                                Date = cell.RenderDates[row],
                                GroupIndex = cell.GroupIndex,
                                WorkDays = cell.WorkDays ?? this.ActiveViewOptions.WorkDays,
                                Type = ElementType.WorkCells,
                                ClassName = new List<string> { "e-work-cells" }
                            };
                        }

                        // Row lists are created on the first cell of each row, and attributes
                        // grows in step with them.
                        if (slotDates.Count <= row)
                        {
                            slotDates.Add(new List<CellData>());
                            attributes.Add(new List<Dictionary<string, object>>());
                        }

                        Dictionary<string, object> workCellAttributes = new Dictionary<string, object>();
                        // Awaited one cell at a time; SetResWorkCellClass replaces
                        // slotData.ClassName and may change its Type, and the OnRenderCell handler
                        // it calls can add classes.
                        await SetResWorkCellClass(slotData, workCellAttributes);
                        attributes[row].Add(workCellAttributes);
                        slotDates[row].Add(slotData);
                    }
                }
            }
            else
            {
                // Without resources the last level is a flat, row-major list of rowCount times
                // columnCount date cells. Each row takes the first columnCount clones and then
                // removes them, so with 12 rows of 37 columns row 0 takes items 0 to 36 and row 1
                // the next 37.
                List<List<CellData>> currentRow = new List<List<CellData>> { colLevels[^1] };
                List<CellData> dummyDates = currentRow[^1].Select(x => x.Clone() as CellData).ToList();
                for (int row = 0; row < this.rowCount; row++)
                {
                    List<CellData> slots = dummyDates.Take(columnCount).ToList();
                    foreach (CellData cell in slots)
                    {
                        CellData slotData = new CellData
                        {
                            Date = cell.Date,
                            GroupIndex = cell.GroupIndex,
                            WorkDays = cell.WorkDays,
                            Type = cell.Type,
                            ClassName = cell.ClassName
                        };

                        if (slotDates.Count() <= row)
                        {
                            slotDates.Add(new List<CellData>());
                            attributes.Add(new List<Dictionary<string, object>>());
                        }

                        Dictionary<string, object> workCellAttributes = new Dictionary<string, object>();
                        await SetWorkCellClass(slotData, workCellAttributes);
                        attributes[row].Add(workCellAttributes);
                        slotDates[row].Add(slotData);
                    }

                    // Removal is skipped only once the list is empty.
                    if (dummyDates.Count > 0)
                    {
                        dummyDates.RemoveRange(0, columnCount);
                    }
                }
            }

            return slotDates;
        }

        /// <summary>
        /// This method will return the class for Schedule work cells
        /// </summary>
        private async Task SetWorkCellClass(CellData slotData, Dictionary<string, object> cellAttributes)
        {
            // Builds a fresh class list, so of the incoming classes only the e-other-month marker
            // set by GetDateSlots carries over, through isOtherMonthCell.
            List<string> classes = new List<string> { "e-work-cells" };
            bool isOtherMonthCell = slotData.ClassName.Contains("e-other-month");
            if (slotData.Date != null)
            {
                DateTime currentDate = (DateTime)slotData.Date;
                // Today comes from Parent.GetCurrentTime applied to the local clock, and only the
                // day part is compared; days of other months do not get e-current-day.
                DateTime today = Parent.GetCurrentTime(DateTime.Now);
                if (currentDate.Date == today.Date && !isOtherMonthCell)
                {
                    classes.Add("e-current-day");
                }
            }

            // Dates that IsMinMaxDate rejects against MinDate and MaxDate are marked
            // e-disable-dates.
            if (slotData.Date != null && !ScheduleUtils.IsMinMaxDate((DateTime)slotData.Date, Parent.MinDate, Parent.MaxDate))
            {
                classes.Add("e-disable-dates");
            }

            // Only in-month cells get e-work-days and a data-date attribute in milliseconds;
            // other-month cells switch their Type to OtherMonthCells and keep the e-other-month
            // class.
            if (!isOtherMonthCell)
            {
                if (slotData.Date != null && ScheduleUtils.IsWorkDay((DateTime)slotData.Date, slotData.WorkDays))
                {
                    classes.Add("e-work-days");
                }

                if (slotData.Date != null)
                {
                    cellAttributes.Add("data-date", ScheduleUtils.GetMilliSeconds((DateTime)slotData.Date).ToString());
                }
            }
            else
            {
                slotData.Type = ElementType.OtherMonthCells;
                classes.Add("e-other-month");
            }

            // A null ColSpan or GroupIndex gives a null value, and Blazor leaves attributes with
            // null values out of the markup.
            cellAttributes.Add("colspan", slotData.ColSpan?.ToString());
            cellAttributes.Add("data-group-index", slotData.GroupIndex?.ToString());
            // When an OnRenderCell handler is bound, it receives each cell's date, type and group
            // index, and any CssClasses it sets are appended after the built-in classes.
            if (Parent.Delegates?.OnRenderCell.HasDelegate == true)
            {
                RenderCellEventArgs args = new RenderCellEventArgs();
                args.Date = (DateTime)slotData.Date;
                args.ElementType = slotData.Type;
                args.GroupIndex = slotData.GroupIndex;
                await this.Parent.Delegates.OnRenderCell.InvokeAsync(args);
                if (args.CssClasses?.Count > 0)
                {
                    classes.AddRange(args.CssClasses);
                }

                args = null;
            }

            // The replaced list is what BuildRenderTree joins into the cell's class attribute.
            slotData.ClassName = classes;
        }

        /// <summary>
        /// This method will return the class for Schedule work cells
        /// </summary>
        private async Task SetResWorkCellClass(CellData slotData, Dictionary<string, object> cellAttributes)
        {
            // Resource cells are judged by month: the date's month start is compared with the
            // month starts of MinDate and MaxDate. With MinDate in mid-March, a March cell stays
            // enabled while a February cell gets e-disable-dates.
            List<string> classes = new List<string> { "e-work-cells" };
            DateTime currentMonth = ScheduleUtils.FirstDateOfMonth((DateTime)slotData.Date);
            int isMinVisibleMonth = DateTime.Compare(ScheduleUtils.FirstDateOfMonth(this.Parent.MinDate), currentMonth);
            int isMaxVisibleMonth = DateTime.Compare(currentMonth, ScheduleUtils.FirstDateOfMonth(this.Parent.MaxDate));
            if (isMinVisibleMonth > 0 || isMaxVisibleMonth > 0)
            {
                classes.Add("e-disable-dates");
            }

            // Horizontal cells are all work days. Vertical cells take their node classes from the
            // resource classes copied in by GetContentSlots, and every vertical cell becomes
            // ResourceGroupCells.
            if (this.ActiveViewOptions.Orientation == Orientation.Horizontal)
            {
                classes.Add("e-work-days");
            }
            else
            {
                if (slotData.ClassName.Contains("e-parent-node"))
                {
                    classes.Add("e-parent-node");
                    classes.Add("e-resource-group-cells");
                }
                else
                {
                    classes.Add("e-child-node");
                    classes.Add("e-work-days");
                }

                slotData.Type = ElementType.ResourceGroupCells;
            }

            cellAttributes.Add("colspan", slotData.ColSpan?.ToString());
            // data-date carries the month start in milliseconds, not the cell's own date.
            cellAttributes.Add("data-date", ScheduleUtils.GetMilliSeconds(currentMonth).ToString());
            cellAttributes.Add("data-group-index", slotData.GroupIndex?.ToString());
            if (Parent.Delegates?.OnRenderCell.HasDelegate == true)
            {
                RenderCellEventArgs args = new RenderCellEventArgs();
                args.Date = (DateTime)slotData.Date;
                args.ElementType = slotData.Type;
                args.GroupIndex = slotData.GroupIndex;
                await this.Parent.Delegates.OnRenderCell.InvokeAsync(args);
                if (args.CssClasses?.Count > 0)
                {
                    classes.AddRange(args.CssClasses);
                }

                args = null;
            }

            slotData.ClassName = classes;
        }

        /// <summary>
        /// Gets the row or column count based on the Orientation.
        /// </summary>
        private int GetRowColumnCount(string type)
        {
            // Each shown month contributes its first day's weekday plus its day count, the number
            // of grid cells needed to align it to weeks starting on day 0; a 31-day month starting
            // on Saturday (6) needs 37. The loop index from -1 offsets the default date's January,
            // so the first entry is FirstMonthOfYear, and each date is rebuilt in the selected
            // date's year.
            List<int> monthDaysCount = new List<int>();
            for (int i = -1; i < this.ActiveViewOptions.MonthsCount - 1; i++)
            {
                DateTime currentDate = default;
                currentDate = currentDate.AddMonths(i + this.Parent.FirstMonthOfYear);
                currentDate = new DateTime(Parent.SelectedDate.Year, currentDate.Month, currentDate.Day);
                monthDaysCount.Add((int)currentDate.DayOfWeek + DateTime.DaysInMonth(Parent.SelectedDate.Year, currentDate.Month));
            }

            monthDaysCount.ToArray();
            int monthRowCount = monthDaysCount.Max();
            // Horizontal layout has one row per month and the widest month as column count;
            // vertical swaps them. Resource mode overrides one of these later in
            // OnParametersSetAsync.
            return type == "Row" ? (Parent.ActiveViewOptions.Orientation == Orientation.Horizontal ? monthDaysCount.Count : monthRowCount) : (Parent.ActiveViewOptions.Orientation == Orientation.Horizontal ? monthRowCount : monthDaysCount.Count);
        }

        /// <summary>
        /// Generates the indent cells based on resource count.
        /// </summary>
        private List<CellData> GetIndentSlots()
        {
            // One EmptyCells cell per column level, carrying the first class of that level's first
            // cell split on commas.
            List<CellData> cellData = new List<CellData>();
            foreach (List<CellData> weekRow in colLevels)
            {
                cellData.Add(new CellData
                {
                    ClassName = weekRow.First().ClassName.First().Split(',').ToList(),
                    Type = ElementType.EmptyCells
                });
            }

            return cellData;
        }

        /// <summary>
        /// Splits the event by month.
        /// </summary>
        private List<AppointmentData<TValue>> SplitEventByMonth(AppointmentData<TValue> eventData)
        {
            List<AppointmentData<TValue>> splittedEvents = new List<AppointmentData<TValue>>();
            // Checking the month of the last tick before the end treats an event ending at
            // midnight on the first of a month as ending in the month before.
            bool isSplitted = eventData.StartTime.Month != (eventData.EndTime.AddTicks(-1)).Month;
            DateTime eventStart = ScheduleUtils.FirstDateOfMonth(eventData.StartTime.Date);
            DateTime eventEnd = eventData.EndTime;
            // Vertical grouping clips the event to the shown months and keeps it as one piece. min
            // is the first shown month's first day and end the last tick before the month after
            // the final shown month; the changes below apply to a clone, and clipping sets
            // IsTopSpan or IsBottomSpan.
            if (Parent.ActiveViewOptions.Orientation == Orientation.Vertical && !Parent.UIStateValues.IsGroupAdaptive)
            {
                DateTime min = new DateTime(Parent.SelectedDate.Year, Parent.FirstMonthOfYear, 1);
                DateTime start = ScheduleUtils.FirstDateOfMonth(min.AddMonths(Parent.ActiveViewOptions.MonthsCount));
                DateTime end = start.AddTicks(-1);
                DateTime startTime = eventData.StartTime;
                DateTime endTime = eventData.EndTime;
                eventData = eventData.Clone() as AppointmentData<TValue>;
                if (startTime < min)
                {
                    startTime = eventStart = min;
                    if (eventData != null)
                    {
                        eventData.IsTopSpan = true;
                    }
                }

                if (endTime > end)
                {
                    endTime = end;
                    if (eventData != null)
                    {
                        eventData.IsBottomSpan = true;
                    }
                }

                // Count is the number of months the clipped event touches: from March 10 to May 5
                // it is 5 - 3 + 1 = 3, with 12 added per year of difference.
                int spanEventCount = endTime.AddTicks(-1).Month - startTime.Month + 12 * (endTime.AddTicks(-1).Year - startTime.Year) + 1;
                // The piece is kept only when its start month lies within the MinDate to MaxDate
                // months. It starts on the first day of its month, or on min, and ends at the last
                // date of the month holding the original end's last tick.
                if (!this.IsMinMaxMonth(startTime) && eventData != null)
                {
                    eventData.StartTime = eventStart;
                    eventData.EndTime = ScheduleUtils.LastDateOfMonth(eventEnd.AddTicks(-1));
                    eventData.Count = spanEventCount;
                    splittedEvents.Add(eventData);
                }

                return splittedEvents;
            }

            // Otherwise an event crossing months becomes one full-month piece per month, from the
            // first of the start month while the month start is not past the last tick; months
            // outside the MinDate to MaxDate months are skipped. Each piece runs from its first
            // day to the next month's first and is flagged as spanning both ways.
            if (isSplitted)
            {
                DateTime start = eventStart;
                do
                {
                    if (!this.IsMinMaxMonth(start))
                    {
                        AppointmentData<TValue> temp = eventData.Clone() as AppointmentData<TValue>;
                        temp.StartTime = start;
                        temp.EndTime = ScheduleUtils.LastDateOfMonth(start).AddDays(1);
                        temp.IsBottomSpan = true;
                        temp.IsTopSpan = true;
                        temp.Count = 1;
                        splittedEvents.Add(temp);
                    }

                    start = start.AddMonths(1);
                }
                while (start <= eventEnd.AddTicks(-1));

                // The outer flags are then cleared: for January 20 to March 5 the January piece
                // keeps only IsBottomSpan, February both and March only IsTopSpan.
                if (splittedEvents.Count > 0)
                {
                    splittedEvents[0].IsTopSpan = false;
                    splittedEvents[^1].IsBottomSpan = false;
                }
            }
            else if (!this.IsMinMaxMonth(eventStart))
            {
                // A single-month event within range is widened to its whole month in place;
                // FilterData has already cloned it.
                eventData.StartTime = eventStart;
                eventData.EndTime = ScheduleUtils.LastDateOfMonth(eventStart).AddDays(1);
                eventData.Count = 1;
                splittedEvents.Add(eventData);
            }

            return splittedEvents;
        }

        /// <summary>
        /// Splits the event by month
        /// </summary>
        private List<AppointmentData<TValue>> SplitSpannedEventByMonth(AppointmentData<TValue> eventData)
        {
            // Used for horizontal layout outside resource mode: pieces are cut at month boundaries
            // but keep their real start and end times within each month.
            List<AppointmentData<TValue>> splittedEvents = new List<AppointmentData<TValue>>();
            DateTime start = eventData.StartTime;
            DateTime end = eventData.EndTime;
            if (eventData.StartTime.Month != eventData.EndTime.Month)
            {
                // min is the first shown month's first day and max the last tick of the final
                // shown month. A month before min moves start to min and marks the source event's
                // IsTopSpan, which later clones inherit; a month after max ends the loop.
                DateTime min = new DateTime(Parent.SelectedDate.Year, Parent.FirstMonthOfYear, 1);
                DateTime max = ScheduleUtils.FirstDateOfMonth(min.AddMonths(Parent.ActiveViewOptions.MonthsCount)).AddTicks(-1);
                do
                {
                    DateTime currentStart = ScheduleUtils.FirstDateOfMonth(start.Date);
                    DateTime currentEnd = ScheduleUtils.LastDateOfMonth(start.Date);
                    if (currentStart < min)
                    {
                        start = min;
                        eventData.IsTopSpan = true;
                    }
                    else if (currentStart > max)
                    {
                        break;
                    }
                    else
                    {
                        // Traced for January 20 10:00 to February 10 09:00: the first pass ends at
                        // February 1 with IsBottomSpan and keeps the real start; the second starts
                        // February 1 with IsTopSpan because the clone began earlier, ends at
                        // February 10 09:00, and start moves to March 1, which ends the loop.
                        AppointmentData<TValue> appointment = eventData.Clone() as AppointmentData<TValue>;
                        DateTime currentEndDate = start.AddMonths(1);
                        currentEndDate = currentEndDate > end ? end : currentEndDate;
                        if (appointment != null && appointment.StartTime < currentStart)
                        {
                            start = currentStart;
                            appointment.IsTopSpan = true;
                        }

                        // A piece reaching past the last tick of currentEnd's day is cut at the
                        // following day and flagged IsBottomSpan.
                        if (currentEndDate > currentEnd.AddDays(1).AddTicks(-1))
                        {
                            currentEndDate = currentEnd.AddDays(1);
                            if (appointment != null)
                            {
                                appointment.IsBottomSpan = true;
                            }
                        }

                        UpdateEventData(splittedEvents, appointment, start, currentEndDate);
                        // The next pass starts at the following month's first day, whatever time
                        // the current piece started.
                        start = currentStart.Date.AddMonths(1);
                    }
                }
                while (start < end);
            }
            else
            {
                // A single-month event is kept whole, but its start is passed as midnight of its
                // start day.
                AppointmentData<TValue> appointment = eventData.Clone() as AppointmentData<TValue>;
                if (appointment != null)
                {
                    UpdateEventData(splittedEvents, appointment, start.Date, end);
                }
            }

            return splittedEvents;
        }

        /// <summary>
        /// Updates the appointment data.
        /// </summary>
        private void UpdateEventData(List<AppointmentData<TValue>> data, AppointmentData<TValue> eventData, DateTime startTime, DateTime endTime)
        {
            // Pieces are kept only when they overlap MinDate to MaxDate; starts and ends that
            // IsValidDate rejects are clamped to MinDate and to the day after MaxDate and flagged
            // as spanning.
            if (startTime.Date <= Parent.MaxDate && endTime > Parent.MinDate)
            {
                if (!Parent.EventBase.IsValidDate(startTime))
                {
                    startTime = eventData.StartTime = Parent.MinDate;
                    eventData.IsTopSpan = true;
                }

                if (!Parent.EventBase.IsValidDate(endTime))
                {
                    endTime = Parent.MaxDate.AddDays(1);
                    eventData.IsBottomSpan = true;
                }

                // Count is the number of calendar days touched, at least 1. For January 20 10:00
                // to February 1 00:00 the last tick falls on January 31, so the span is February 1
                // minus January 20, 12 days.
                TimeSpan timeSpan = (endTime.AddTicks(-1)).Date.AddDays(1) - (startTime.Date);
                eventData.Count = (int)Math.Ceiling(timeSpan.TotalDays);
                eventData.Count = eventData.Count > 0 ? eventData.Count : 1;
                DateTime sTime = startTime.Date;
                // An end exactly at midnight is pulled back to the last tick of the previous day,
                // but not before the end of the start day: February 1 00:00 becomes January 31 at
                // its last tick, and an event starting and ending at January 20 00:00 ends at
                // January 20's last tick.
                if (endTime.TimeOfDay.TotalMilliseconds <= 0)
                {
                    DateTime tempDate = endTime.Date.AddDays(-1);
                    DateTime maxDate = sTime > tempDate ? sTime : tempDate;
                    maxDate = maxDate.AddDays(1);
                    endTime = maxDate.AddTicks(-1);
                }

                eventData.StartTime = startTime;
                eventData.EndTime = endTime;
                data.Add(eventData);
            }
        }

        /// <summary>
        /// Determines whether the min and max month.
        /// </summary>
        private bool IsMinMaxMonth(DateTime date)
        {
            // True when the date's month lies outside the span from MinDate's month to MaxDate's
            // month, so callers negate it to keep a month.
            DateTime start = ScheduleUtils.FirstDateOfMonth(date.Date);
            int isMinVisibleMonth = DateTime.Compare(ScheduleUtils.FirstDateOfMonth(this.Parent.MinDate.Date), start);
            int isMaxVisibleMonth = DateTime.Compare(start, ScheduleUtils.FirstDateOfMonth(this.Parent.MaxDate.Date));
            return isMinVisibleMonth > 0 || isMaxVisibleMonth > 0;
        }
        #endregion

        #region Event collection
        /// <summary>
        /// Events per content row, keyed by row index or, under virtual scrolling, by the resource
        /// GroupIndex; BuildRenderTree reads it by the same key. It is null from a view rebuild
        /// until data is processed.
        /// </summary>
        private Dictionary<int, List<AppointmentData<TValue>>> eventCollection;
        /// <summary>
        /// Per-cell HTML attributes, shaped exactly like contentSlots and rebuilt with it.
        /// </summary>
        private List<List<Dictionary<string, object>>> attributes;

        // Dictionary to hold old group index (key) and full row of AppointmentData<TValue> (value)
        private Dictionary<int, List<AppointmentData<TValue>>> resourceEventsCollection;

        /// <summary>
        /// Filter the overlapped events
        /// </summary>
        private void FilterCollection(bool isVirtualScroll = false)
        {
            // Both collections are recreated, so every row is refiltered from
            // Parent.EventProcessed.
            this.eventCollection = new Dictionary<int, List<AppointmentData<TValue>>>();
            this.resourceEventsCollection = new Dictionary<int, List<AppointmentData<TValue>>>();

            if (Parent.ActiveViewOptions.Group.Resources?.Length > 0 && Parent.ResourceCollection.Count > 0)
            {
                List<CellData> resources = new List<CellData>();

                // Adaptive grouping filters only the current resource; otherwise the rendered
                // resources are used, which under virtual scrolling is the visible slice, with
                // further rows filled later by ProcessAppointments.
                if (Parent.UIStateValues.IsGroupAdaptive && Parent.ResourceBase.LastResourceLevel?.Count > 0)
                {
                    resources.Add(Parent.ResourceBase.LastResourceLevel[Parent.UIStateValues.GroupIndex]);
                }
                else if (Parent.ResourceBase.RenderedResource?.Count > 0)
                {
                    resources = Parent.ResourceBase.RenderedResource;
                }

                foreach (CellData resource in resources)
                {
                    int index = resource.GroupIndex.Value;
                    List<dynamic> groupOrder = Parent.ResourceBase.GetGroupOrder(resource);
                    List<AppointmentData<TValue>> events = Parent.EventBase.FilterResourceEvents(resource, Parent.EventProcessed, groupOrder);
                    // Entries are keyed by GroupIndex through Add, which throws on a repeated key,
                    // so the resources here need distinct group indexes.
                    this.resourceEventsCollection.Add(index, this.FilterData(events, index));
                }
            }
            else
            {
                // Without grouping all events sit under key 0.
                this.resourceEventsCollection.Add(0, this.FilterData(Parent.EventProcessed, 0));
            }

            this.ProcessAppointments(isVirtualScroll);
        }

        /// <summary>
        /// Filters the appointments based on the day.
        /// </summary>
        private List<AppointmentData<TValue>> FilterData(List<AppointmentData<TValue>> eventsData, int groupIndex)
        {
            // Events are sorted and then cloned one by one, and GroupIndex, Color and the
            // splitting below act on the clones.
            List<AppointmentData<TValue>> events = Parent.EventBase.SortByDateTime(eventsData);
            List<AppointmentData<TValue>> splittedEvents = new List<AppointmentData<TValue>>();

            string color = null;
            foreach (AppointmentData<TValue> eventData in events)
            {
                AppointmentData<TValue> cloned = eventData.Clone() as AppointmentData<TValue>;
                cloned.GroupIndex = groupIndex;
                // Outside resource mode the colour is cached across events only under adaptive
                // grouping, so there every event takes the first event's resource colour;
                // otherwise each gets its own. Horizontal events are cut by month here and
                // vertical ones by day through the event base.
                if (!isResources)
                {
                    if (Parent.UIStateValues.IsGroupAdaptive)
                    {
                        color = color ?? Parent.ResourceColor(cloned);
                    }

                    cloned.Color = color ?? Parent.ResourceColor(cloned);
                    if (this.ActiveViewOptions.Orientation == Orientation.Horizontal)
                    {
                        splittedEvents.AddRange(this.SplitSpannedEventByMonth(cloned));
                    }
                    else
                    {
                        splittedEvents.AddRange(Parent.EventBase.SplitEventByDay(cloned));
                    }
                }
                else
                {
                    // In resource mode the first event's colour is used for all of the group's
                    // events, which are then cut by month.
                    color = color ?? Parent.ResourceColor(cloned);
                    cloned.Color = color;
                    splittedEvents.AddRange(this.SplitEventByMonth(cloned));
                }
            }

            return splittedEvents;
        }

        /// <summary>
        /// Filters the appointments based on the cell data and adds them on the eventCollection dictionary.
        /// </summary>
        private void ProcessAppointments(bool isVirtualScroll = false)
        {
            // Nothing is added when there are no processed events.
            if (Parent.EventProcessed.Any())
            {
                List<AppointmentData<TValue>> splitEvents = new List<AppointmentData<TValue>>();
                bool isGroup = Parent.ActiveViewOptions.Group.Resources?.Length > 0 && Parent.ResourceCollection.Count > 0;
                // isHideMask is used below to keep overflowing events as normal events instead of
                // a more indicator.
                bool isHideMask = Parent.EventSettings.EnableMaxHeight && !Parent.EventSettings.EnableIndicator;
                // Spanned layout fills each row once from a group's events (vertical resources, or
                // horizontal months outside resource mode); the other two layouts fill each cell
                // separately and stack its events. The flag also reaches each event component as
                // IsSpanned.
                this.isSpannedEvents = (this.ActiveViewOptions.Orientation == Orientation.Vertical && this.isResources) || (this.ActiveViewOptions.Orientation == Orientation.Horizontal && !this.isResources);
                for (int slot = 0; slot < this.contentSlots.Count; slot++)
                {
                    List<CellData> cellDates = this.contentSlots[slot];
                    List<AppointmentData<TValue>> appointmentCollection = new List<AppointmentData<TValue>>();
                    int rowIndex = slot;
                    // Under virtual scrolling rows are keyed by group index, rows already in
                    // eventCollection are skipped, and a group's events are filtered the first
                    // time its row appears.
                    if (isVirtualScroll)
                    {
                        rowIndex = Parent.ResourceBase.RenderedResource[slot].GroupIndex.Value;
                        if (this.eventCollection != null && this.eventCollection.ContainsKey(rowIndex))
                        {
                            continue;
                        }

                        if (this.resourceEventsCollection != null && !this.resourceEventsCollection.ContainsKey(rowIndex))
                        {
                            List<dynamic> groupOrder = Parent.ResourceBase.GetGroupOrder(Parent.ResourceBase.RenderedResource[slot]);
                            List<AppointmentData<TValue>> events = Parent.EventBase.FilterResourceEvents(Parent.ResourceBase.RenderedResource[slot], Parent.EventProcessed, groupOrder);
                            this.resourceEventsCollection.Add(rowIndex, this.FilterData(events, rowIndex));
                        }
                    }

                    int index;
                    if (isSpannedEvents)
                    {
                        index = rowIndex;
                        // Resource rows read LastResourceLevel at rowIndex. Hidden rows get no
                        // events; under virtual scrolling an empty list is still stored so the row
                        // counts as handled.
                        if (isResources)
                        {
                            CellData resource = Parent.ResourceBase.LastResourceLevel[rowIndex];
                            if (resource.InternalFields?.HiddenRowClass != null && resource.InternalFields.HiddenRowClass.Contains("e-hidden"))
                            {
                                if (isVirtualScroll)
                                {
                                    this.eventCollection?.Add(rowIndex, appointmentCollection);
                                }

                                continue;
                            }

                            if (this.resourceEventsCollection != null)
                            {
                                appointmentCollection = this.resourceEventsCollection[index];
                            }
                        }
                        else
                        {
                            // Month rows take events from the adaptive group or key 0, limited to
                            // the row's month from its first day to its last tick.
                            index = isGroup && Parent.UIStateValues.IsGroupAdaptive ? Parent.UIStateValues.GroupIndex : 0;
                            DateTime startTime = GenerateCustomMonth(rowIndex);
                            DateTime lastDate = ScheduleUtils.LastDateOfMonth(startTime).AddDays(1);
                            DateTime endTime = lastDate.AddTicks(-1);
                            if (this.resourceEventsCollection != null)
                            {
                                appointmentCollection = Parent.EventBase.FilterSplittedEvents(startTime, endTime, this.resourceEventsCollection[index]);
                            }
                        }

                        // The row's cell dates are passed with isHideMask to the event base's
                        // FilterAppointments, and the result is stored under rowIndex.
                        List<DateTime> days = cellDates.Select(x => x.Date.Value).ToList();
                        this.eventCollection?.Add(rowIndex, Parent.EventBase.FilterAppointments(appointmentCollection, days, isHideMask));
                    }
                    else
                    {
                        foreach (CellData cell in cellDates)
                        {
                            // Per-cell filtering skips other-month cells unless they also carry
                            // e-child-node; resource cells cover one month and day cells a single
                            // day.
                            if (!cell.ClassName.Contains("e-other-month") || cell.ClassName.Contains("e-child-node"))
                            {

                                DateTime endDate = isResources ? cell.Date.Value.AddMonths(1) : cell.Date.Value.AddDays(1);
                                int groupIndex = 0;
                                if (isGroup)
                                {
                                    groupIndex = Parent.UIStateValues.IsGroupAdaptive ? Parent.UIStateValues.GroupIndex : cell.GroupIndex.Value;
                                }
                                splitEvents = Parent.EventBase.FilterSplittedEvents(cell.Date.Value, endDate, this.resourceEventsCollection[groupIndex]);
                                for (int index1 = 0; index1 < splitEvents.Count; index1++)
                                {
                                    // Each appointment is cloned and numbered by its position in
                                    // the cell. From the second one on, without auto row height,
                                    // it overflows when max height is enabled or its index passes
                                    // MaxEventsPerRow - 1; overflow becomes a more indicator
                                    // counting the events beyond MaxEventsPerRow, and only the
                                    // last is kept. With MaxEventsPerRow 2, five events and max
                                    // height off, events 0 and 1 show, 2 and 3 are skipped, and 4
                                    // becomes an indicator with Count 3.
                                    AppointmentData<TValue> appointment = splitEvents[index1].Clone() as AppointmentData<TValue>;
                                    appointment.Index = appointment.OverlapIndex = index1;
                                    appointment.Count = 1;
                                    if (index1 > 0 && !Parent.EnableAutoRowHeight && (Parent.EventSettings.EnableMaxHeight || appointment != null && appointment.Index > Parent.ActiveViewOptions.MaxEventsPerRow - 1))
                                    {
                                        appointment.Count = splitEvents.Count - Parent.ActiveViewOptions.MaxEventsPerRow;
                                        appointment.IsMoreIndicator = true;
                                        string tempAppColor = appointment?.Color;
                                        appointment.Color = string.Empty;
                                        // When the mask is hidden, an overflowing appointment
                                        // turns back into a normal event at index 0 with its
                                        // colour restored, so it is kept.
                                        if (isHideMask)
                                        {
                                            appointment.IsMoreIndicator = false;
                                            appointment.Index = 0;
                                            appointment.Count = 1;
                                            appointment.Color = tempAppColor;
                                            Parent.EventBase.SetAppointmentClass(appointment);
                                        }

                                        if (appointment.IsMoreIndicator && index1 != splitEvents.Count - 1)
                                        {
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        Parent.EventBase.SetAppointmentClass(appointment);
                                    }

                                    appointmentCollection.Add(appointment);
                                }
                            }
                        }

                        // Stored under slot, which equals rowIndex here because the shown callers
                        // only enable virtual scrolling for vertical resources, which take the
                        // spanned path.
                        this.eventCollection?.Add(slot, appointmentCollection);
                    }
                }
            }
        }
        #endregion
        #region GetSlotData
        /// <summary>
        /// Gets the group index for the resource defined.
        /// </summary>
        public int GetGroupIndex(object resourceId, int levelIndex, Resource resources)
        {
            // Vertical: finds the data item at levelIndex whose Id matches, then returns the
            // GroupIndex of the last-level resource holding that data item.
            if (Parent.ActiveViewOptions.Orientation == Orientation.Vertical)
            {
                var resourceCollection = Parent.ResourceBase.ResourceCollection[levelIndex];
                var resData = resourceCollection?.DataSource.FirstOrDefault(x => Parent.GetObject(resourceCollection.IdField, x).Equals(resourceId));
                return (int)Parent.ResourceBase.LastResourceLevel.FirstOrDefault(data => data.ResourceData == resData)?.GroupIndex;
            }
            else
            {
                // Horizontal: adaptive grouping returns the current group; by-date grouping
                // returns the item's position in the resource data source; otherwise the level's
                // cells are searched comparing ids as strings, giving -1 when none matches.
                if (Parent.UIStateValues.IsGroupAdaptive)
                {
                    return Parent.UIStateValues.GroupIndex;
                }

                if (Parent.ActiveViewOptions.Group.ByDate)
                {
                    var item = resources?.DataSource.FirstOrDefault(x => Parent.GetObject(resources.IdField, x).Equals(resourceId));
                    return (int)resources?.DataSource.IndexOf(item);
                }

                var cellData = colLevels[levelIndex].FirstOrDefault(data => Parent.GetObject(data.Resource.IdField, data.ResourceData).ToString() == resourceId.ToString());
                return cellData == null ? -1 : (int)cellData.GroupIndex;
            }
        }

        /// <summary>
        /// Gets the cell data based on the row and col index.
        /// </summary>
        public CellData GetCellData(int rowIndex, int colIndex)
        {
            // Horizontal looks up colLevels by row and column; vertical ignores colIndex and
            // returns the rendered resource at rowIndex, or null when out of range.
            if (Parent.ActiveViewOptions.Orientation == Orientation.Horizontal)
            {
                return ScheduleUtils.GetItemFromIndex(colLevels, rowIndex, colIndex);
            }
            else
            {
                return Parent.ResourceBase?.RenderedResource != null && Parent.ResourceBase.RenderedResource.Count > rowIndex ? Parent.ResourceBase.RenderedResource[rowIndex] : null;
            }
        }
        #endregion

        #region Events
        protected override void OnInitialized()
        {
            base.OnInitialized();
            // Registers this instance as the schedule's active view before any parameters are
            // processed.
            Parent.ActiveView = this;
        }

        /// <summary>
        /// OnParameterSet
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            // The layout is rebuilt only for a new, non-null options instance; a parameter set
            // with the same instance changes nothing here.
            if (ActiveViewOptions != null && ActiveViewOptions != this.activeViewOptions)
            {
                // otherMonth is cleared because GenerateRenderDates only appends to it.
                this.otherMonth = new List<string>();
                this.activeViewOptions = ActiveViewOptions;
                // Resource mode needs listed and loaded resources and is off under adaptive
                // grouping, which goes through the non-resource paths with a single group index.
                this.isResources = Parent.ActiveViewOptions.Group.Resources?.Length > 0 && !Parent.UIStateValues.IsGroupAdaptive && Parent.ResourceCollection.Count > 0;
                List<string> classes = new List<string> { "e-table-wrap", "e-timeline-year-view", "e-current-panel" };
                ScheduleUtils.AddOrSkip(classes, Parent.ActiveViewOptions.Orientation == Orientation.Horizontal ? "e-horizontal" : "e-vertical");
                List<string> contentClasses = new List<string> { "e-schedule-table", "e-content-table" };
                // Virtual scrolling adds its classes and sets the rendered resource count before
                // any slots are built.
                if (this.ActiveViewOptions.AllowVirtualScrolling && this.ActiveViewOptions.Orientation == Orientation.Vertical && this.isResources)
                {
                    ScheduleUtils.AddOrSkip(classes, "e-virtual-scroll");
                    ScheduleUtils.AddOrSkip(contentClasses, "e-virtual-relative");
                    ScheduleUtils.AddOrSkip(contentClasses, "e-auto-height");
                    Parent.ResourceBase.SetRenderedCount();
                }

                if (!Parent.UIStateValues.IsGroupAdaptive && Parent.EnableAutoRowHeight)
                {
                    ScheduleUtils.AddOrSkip(contentClasses, "e-auto-height");
                }

                this.classNames = string.Join(" ", classes.ToArray());
                this.classNamesContent = string.Join(" ", contentClasses.ToArray());
                // Vertical resources get a bare indent cell; other layouts an indent cell with
                // e-header-cells.
                this.indentSlot = this.isResources && this.ActiveViewOptions.Orientation == Orientation.Vertical ? new CellData { Type = ElementType.EmptyCells } : new CellData { ClassName = new List<string> { "e-header-cells" }, Type = ElementType.EmptyCells };
                this.monthHeader = new CellData { ClassName = new List<string> { "e-month-header" }, Type = ElementType.MonthCells };
                // Counts come first because GenerateRenderDates reads them, column levels read the
                // render dates, and header and content slots read the levels.
                this.rowCount = GetRowColumnCount("Row");
                this.columnCount = GetRowColumnCount("Column");
                this.RenderDates = this.GenerateRenderDates();
                this.colLevels = this.GenerateColumnLevels();
                Parent.UpdateHeader();
                if (isResources)
                {
                    // Vertical resources: rows become the rendered resources once the resource
                    // column is created. Horizontal resources: every last-level resource is
                    // rendered and becomes a column, and indent slots are built per level.
                    if (Parent.ActiveViewOptions.Orientation == Orientation.Vertical)
                    {
                        Parent.ResourceBase.CreateResourceColumn(isRefresh: true);
                        this.rowCount = Parent.ResourceBase.RenderedResource.Count;
                    }
                    else
                    {
                        Parent.ResourceBase.RenderedResource = Parent.ResourceBase.LastResourceLevel;
                        this.indentSlots = GetIndentSlots();
                        this.columnCount = Parent.ResourceBase.LastResourceLevel.Count;
                    }
                }

                // Headers and content are built only after the counts are final.
                this.GenerateHeaderSlots();
                this.contentSlots = await this.GetContentSlots();
                // For several months in resource mode the last month start is replaced by that
                // month's last date: with January to December shown, December 1 is removed and the
                // ScheduleUtils.LastDateOfMonth value for November 1 plus one month is added.
                if (this.isResources && this.ActiveViewOptions.MonthsCount != 1)
                {
                    this.RenderDates.RemoveAt(this.RenderDates.Count - 1);
                    this.RenderDates.Add(ScheduleUtils.LastDateOfMonth(this.RenderDates[^1].AddMonths(1)));
                }

                // Unless the schedule is refreshing events, events are dropped and the data
                // manager refreshed. Task.Yield returns control first, so Blazor renders the new
                // grid with an empty event layer before the refresh is awaited.
                if (!this.Parent.IsRefreshEvents)
                {
                    this.eventCollection = null;
                    await Task.Yield();
                    await Parent.EventBase.RefreshDataManager();
                }
            }
        }

        /// <summary>
        /// On after render.
        /// </summary>
        /// <param name="firstRender">Indicates whether this is the first render.</param>
        protected async override Task OnAfterRenderAsync(bool firstRender)
        {
            // The flag is cleared before awaiting, so a render caused during OnDataReady does not
            // call it again.
            if (isEventsRender)
            {
                this.isEventsRender = false;
                await Parent.OnDataReady();
            }

            await base.OnAfterRenderAsync(firstRender);
        }

        /// <summary>
        /// Re-render on virtual scroll to call statehaschanged
        /// </summary>
        public async Task CallStateHasChanged()
        {
            // After a virtual resource scroll the rows follow the new rendered slice and content
            // slots are rebuilt; the scroll flag is reset and the virtual mask class is appended
            // once when enabled. Otherwise a render is requested through InvokeAsync.
            if (Parent.IsResourceScroll)
            {
                this.rowCount = Parent.ResourceBase.RenderedResource.Count;
                this.contentSlots = await GetContentSlots();
                Parent.IsResourceScroll = false;
                if (this.activeViewOptions.EnableVirtualMask && !this.classNames.Split(' ').Contains("e-virtual-mask"))
                {
                    this.classNames += " e-virtual-mask";
                }
            }
            else
            {
                await InvokeAsync(StateHasChanged);
            }
        }
        #endregion
    }
}
