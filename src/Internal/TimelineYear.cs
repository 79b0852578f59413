/*
 * Builds and renders a year-long timeline grid. Without grouping, months become rows (horizontal)
 * or columns (vertical) of day cells; with resource grouping, each resource gets one cell per
 * month. OnParametersSetAsync runs the layout steps in a fixed order: row and column counts,
 * render dates, column levels, header slots, then content slots. It then asks the parent to reload
 * data. DataReady turns the loaded appointments into per-month or per-day pieces through
 * FilterCollection, FilterData and ProcessAppointments, storing them in eventCollection keyed by
 * row or group index. BuildRenderTree draws headers, cells and appointment containers from these
 * shared fields, and OnAfterRenderAsync notifies the parent once after appointments have been
 * rendered.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Internal;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static Syncfusion.Blazor.Schedule.Internal.ScheduleUtils;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// TimelineYear component renders the months of a year as rows or columns with a cell for each day.
    /// </summary>
    /// <typeparam name="TValue">Defines the data source type parameter.</typeparam>
    public class TimelineYear<TValue> : ComponentBase, IRenderer
    {
        /// <summary>
        /// Defines the week length
        /// </summary>
        private const int WEEK_LENGTH = 7;

        /// <summary>
        /// Represents the eventCollection data.
        /// </summary>
        private Dictionary<int, List<AppointmentData<TValue>>> eventCollection;
        /// <summary>
        /// One entry per non-resource render date, holding either the other-month class or an empty
        /// string. GetDateSlots reads it by the same index as the date list, so both must come from
        /// the same GenerateRenderDates pass. It is reset in OnParametersSetAsync before dates are
        /// regenerated.
        /// </summary>
        private List<string> otherMonth = new List<string>();

        /// <summary>
        /// Node attributes.
        /// </summary>
        private List<List<Dictionary<string, object>>> attributes;

        /// <summary>
        /// Space-joined classes for the outer container, built in OnParametersSetAsync.
        /// CallStateHasChanged may append the virtual-mask class after a resource scroll.
        /// </summary>
        private string classNames = string.Empty;

        /// <summary>
        /// Space-joined classes for the content table, built in the same pass as classNames.
        /// </summary>
        private string classNamesContent = string.Empty;

        /// <summary>
        /// Represents the resource eventCollection data.
        /// </summary>
        private Dictionary<int, List<AppointmentData<TValue>>> resourceEventsCollection;

        /// <summary>
        /// The hosting schedule. Almost every method reads its options, resource base, event
        /// processor or UI state, so this view only works as a child of it.
        /// </summary>
        [CascadingParameter]
        private SfSchedule<TValue> Parent { get; set; }

        /// <summary>
        /// Gets or sets active view options.
        /// </summary>
        [Parameter]
        public ActiveView ActiveViewOptions { get; set; }
        /// <summary>
        /// The options instance the current layout was built for. OnParametersSetAsync compares it
        /// by reference with the incoming parameter and rebuilds only when a different instance
        /// arrives.
        /// </summary>
        private ActiveView activeViewOptions { get; set; }

        /// <summary>
        /// Gets or sets the render dates
        /// </summary>
        public List<DateTime> RenderDates { get; set; }

        /// <summary>
        /// Gets or sets if enabled resources.
        /// </summary>
        private bool isResources { get; set; }

        /// <summary>
        /// Gets or sets the cell data to indent slot.
        /// </summary>
        private CellData indentSlot { get; set; }

        /// <summary>
        /// Gets or sets the cell data to indent slot.
        /// </summary>
        private List<CellData> indentSlots { get; set; }

        /// <summary>
        /// Gets or sets date header date.
        /// </summary>
        private CellData monthHeader { get; set; }

        /// <summary>
        /// Gets or sets the row count.
        /// </summary>
        private int rowCount { get; set; }

        /// <summary>
        /// Gets or sets the column count.
        /// </summary>
        private int columnCount { get; set; }

        /// <summary>
        /// Gets or sets the headers
        /// </summary>
        public List<List<CellData>> colLevels { get; set; }

        /// <summary>
        /// Gets or sets the content area
        /// </summary>
        private List<List<CellData>> contentSlots { get; set; }

        /// <summary>
        /// Gets or sets the header area
        /// </summary>
        private List<CellData> headerSlots { get; set; }

        /// <summary>
        /// Gets or sets the left header area
        /// </summary>
        private List<CellData> leftHeaderSlots { get; set; }

        /// <summary>
        /// Gets or sets the date of month.
        /// </summary>
        private DateTime monthDate { get; set; }

        /// <summary>
        /// Sets and returns event rendered condition
        /// </summary>
        private bool isEventsRender { get; set; }

        /// <summary>
        /// Sets and returns spanned events rendered condition
        /// </summary>
        private bool isSpannedEvents { get; set; }

        /// <summary>
        /// Created the events based on resources.
        /// </summary>
        /// <param name="result">It describes collection of Object</param>
        /// <returns></returns>
        public async Task DataReady(IEnumerable<object> result, DateTime? date = null)
        {
            // When data is supplied, it is stored and converted into processed appointments first.
            // With null, filtering reuses whatever Parent.EventProcessed already holds.
            if (result != null)
            {
                // An 'as' cast: if the items are not an IEnumerable<TValue>, events becomes null
                // and that null is passed on to the event base.
                IEnumerable<TValue> events = result as IEnumerable<TValue>;
                Parent.EventBase.SetEventsData(events);
                await Parent.EventBase.ProcessData(Parent.EventBase.NonGenericConversion(events, false, false));
            }

            // Vertical virtual scrolling with resources is the only mode that fills
            // eventCollection group by group as resources come into view.
            bool hasResource = ActiveViewOptions.AllowVirtualScrolling && ActiveViewOptions.Orientation == Orientation.Vertical && isResources;
            // In that mode, a call without new data processes only the resources now rendered,
            // keeping and skipping groups already present. Every other case rebuilds both
            // collections from scratch in FilterCollection.
            if (hasResource && result == null)
            {
                ProcessAppointments(true);
            }
            else
            {
                FilterCollection(hasResource);
            }
            // Consumed by OnAfterRenderAsync, so Parent.OnDataReady fires once after the render
            // requested below.
            isEventsRender = true;
            // Runs before the re-render so eventCollection is complete when BuildRenderTree reads
            // data.Key for each appointment.
            Parent.EventBase.UpdateEventKeyForCollection(eventCollection);
            // InvokeAsync dispatches the re-render onto the renderer's context, because this
            // public method can be called outside the component's own lifecycle callbacks.
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Triggered on click on date header.
        /// </summary>
        /// <param name="date">It describes the date value as number.</param>
        private async Task OnDateClick(DateTime date)
        {
            // Clicks do nothing in adaptive mode or for dates outside MinDate..MaxDate; otherwise
            // the schedule switches to the timeline day view at that date.
            if(Parent.IsAdaptive || date < Parent.MinDate || date > Parent.MaxDate)
            {
                return;
            }
            await Parent.OnViewNavigate(date, View.TimelineDay);
        }

        /// <summary>
        /// Calucalte the render dates for day cell creation
        /// </summary>
        /// <param name="workDays"></param>
        public List<DateTime> GenerateRenderDates(int[] workDays = null)
        {
            // The result shape depends on the mode. Resource mode returns first-of-month dates.
            // The plain grid returns one date per grid cell in row-major order, filling otherMonth
            // alongside.
            List<DateTime> renderDates = new List<DateTime>();
            if (isResources)
            {
                // Collects the first day of every month except the last. For example,
                // FirstMonthOfYear 4 and MonthsCount 12 gives April 1 through February 1 (11
                // dates), crossing into the next year where needed.
                for (int row = 0; row < ActiveViewOptions.MonthsCount - 1; row++)
                {
                    renderDates.Add(GenerateCustomMonth(row));
                }
                // With a single month, the loop adds nothing, so the range becomes that month's
                // first and last day. Otherwise, the month after the last collected one is
                // appended, giving MonthsCount first-of-month dates.
                if (ActiveViewOptions.MonthsCount == 1 && renderDates.Count == 0)
                {
                    DateTime date = GenerateCustomMonth(0);
                    renderDates.Add(date);
                    renderDates.Add(LastDateOfMonth(date));
                }
                else
                {
                    renderDates.Add(renderDates[renderDates.Count - 1].AddMonths(1));
                }
            }
            else
            {
                // curMonth and nxtMonth bound the month that the current cell belongs to. They are
                // set per row when horizontal and per column when vertical.
                DateTime curMonth = default, nxtMonth = default;
                for (int row = 0; row < rowCount; row++)
                {
                    // Horizontal: each row is one month. monthDate starts at the week start on or
                    // before the 1st and advances one day per column, so it runs past the month's
                    // end into the next month's days.
                    if (Parent.ActiveViewOptions.Orientation == Orientation.Horizontal)
                    {
                        curMonth = GenerateCustomMonth(row);
                        nxtMonth = LastDateOfMonth(curMonth).AddDays(1);
                        monthDate = GetWeekFirstDate(curMonth, Parent.ActiveViewOptions.FirstDayOfWeek);
                    }
                    for (int col = 0; col < columnCount; col++)
                    {
                        bool isRender;
                        // Vertical: each column is one month and the row is the day offset from
                        // that month's week start. For example, row 0 of a month starting on a
                        // Wednesday, with FirstDayOfWeek Sunday, is the preceding Sunday and is
                        // marked other-month.
                        if (Parent.ActiveViewOptions.Orientation == Orientation.Vertical)
                        {
                            curMonth = GenerateCustomMonth(col);
                            nxtMonth = LastDateOfMonth(curMonth).AddDays(1);
                            DateTime weekStart = GetWeekFirstDate(curMonth, Parent.ActiveViewOptions.FirstDayOfWeek);
                            DateTime addDate = weekStart.AddDays(row);
                            renderDates.Add(addDate);
                            // Comparing ticks keeps the half-open range from the first of the
                            // month up to, but not including, the first of the next month.
                            isRender = addDate.Ticks >= curMonth.Ticks && addDate.Ticks < nxtMonth.Ticks;
                        }
                        else
                        {
                            // For example, with 37 columns and a month that starts on a Wednesday
                            // with a Sunday week start, columns 0 to 2 are other-month, and the
                            // cells after the month's last day are also marked.
                            renderDates.Add(monthDate);
                            isRender = (monthDate.Ticks >= curMonth.Ticks && monthDate.Ticks < nxtMonth.Ticks);
                            monthDate = monthDate.AddDays(1);
                        }
                        // Each cell adds exactly one entry, so otherMonth ends up with rowCount ×
                        // columnCount entries, the same as renderDates.
                        if (!isRender)
                        {
                            otherMonth.Add("e-other-month");
                        }
                        else
                        {
                            otherMonth.Add(string.Empty);
                        }
                    }
                }
            }
            return renderDates;
        }

        /// <summary>
        /// Returns the first day of the row-th month counted from FirstMonthOfYear in
        /// SelectedDate's year. AddMonths rolls into later years, so FirstMonthOfYear 11 and row 3
        /// gives February 1 of the following year.
        /// </summary>
        private DateTime GenerateCustomMonth(int row)
        {
            DateTime month = new DateTime(Parent.SelectedDate.Year, Parent.ActiveViewOptions.FirstMonthOfYear, 1);
            return month.AddMonths(row);
        }

        /// <summary>
        /// Wraps each date in a month-cell CellData that carries the work-cells class and the given
        /// work days. Cell types and final classes are settled later by the work-cell class
        /// methods.
        /// </summary>
        public List<CellData> GetDateSlots(List<DateTime> renderDates, int[] workDays, string start = null, string end = null)
        {
            List<CellData> dates = new List<CellData>();
            for (int i = 0; i < renderDates.Count; i++)
            {
                List<string> classList = new List<string>() { "e-work-cells" };
                // otherMonth is filled only in non-resource mode, so checking isResources first
                // also keeps the index lookup within the list.
                if (!isResources && !string.IsNullOrEmpty(otherMonth[i]))
                {
                    ScheduleUtils.AddOrSkip(classList, otherMonth[i]);
                }
                dates.Add(new CellData
                {
                    Date = renderDates[i],
                    Type = ElementType.MonthCells,
                    ClassName = classList,
                    WorkDays = workDays
                });
            }

            return dates;
        }

        /// <summary>
        /// Builds the top header row and the left header column from colLevels, so it must run
        /// after colLevels exists and after the resource branch has adjusted the counts.
        /// </summary>
        private void GenerateHeaderSlots()
        {
            List<CellData> headerSlots = new List<CellData>();
            List<CellData> leftHeaderSlots = new List<CellData>();
            DateTime date = GenerateCustomMonth(0);
            // Horizontal: the top headers take the dates of the first columnCount entries of the
            // last column level, which in the plain grid is the first month's row. The left column
            // lists one month header per row.
            if (Parent.ActiveViewOptions.Orientation == Orientation.Horizontal)
            {
                for (int j = 0; j < columnCount; j++)
                {
                    headerSlots.Add(new CellData
                    {
                        Date = colLevels.Last()[j].Date,
                        Type = ElementType.DayHeader,
                        ClassName = new List<string>() { "e-header-cells" }
                    });
                }
                for (int i = 0; i < rowCount; i++)
                {
                    leftHeaderSlots.Add(new CellData
                    {
                        Date = date.AddMonths(i),
                        Type = ElementType.MonthHeader,
                        ClassName = new List<string>() { "e-month-header" }
                    });
                }
            }
            else
            {
                // Vertical: the top headers are one month per column. Each left header takes the
                // date of the first cell in row i, at index i × columnCount; for example, row 2
                // with 12 columns reads entry 24. With resources, every left header uses the
                // level's first date instead.
                for (int j = 0; j < columnCount; j++)
                {
                    headerSlots.Add(new CellData
                    {
                        Date = date.AddMonths(j),
                        Type = ElementType.MonthHeader,
                        ClassName = new List<string>() { "e-header-cells" }
                    });
                }
                for (int i = 0; i < rowCount; i++)
                {
                    leftHeaderSlots.Add(new CellData
                    {
                        Date = !isResources ? colLevels.Last()[i * columnCount].Date : colLevels.Last()?.FirstOrDefault()?.Date,
                        Type = ElementType.DayHeader,
                        ClassName = new List<string>() { "e-month-header" }
                    });
                }
            }
            this.headerSlots = headerSlots;
            this.leftHeaderSlots = leftHeaderSlots;
        }

        /// <summary>
        /// Generates the row headers including resources and date slots.
        /// </summary>
        /// <returns></returns>
        public List<List<CellData>> GenerateColumnLevels()
        {
            // The returned list of header levels always ends with the level whose cells the
            // content grid is built from; GetContentSlots reads only that last level.
            List<DateTime> dates = new List<DateTime>();
            List<CellData> dateSlots = new List<CellData>();
            List<List<CellData>> resSlots = new List<List<CellData>>();
            // When resources are configured but the resource base has not built its collection
            // yet, it is initialised here before any levels are generated.
            if (Parent.ScheduleResources?.Count > 0 && Parent.ResourceCollection.Count > 0)
            {
                if (Parent.ResourceBase?.ResourceCollection?.Count == 0)
                {
                    Parent.SetGroupAdaptive();
                    Parent.ResourceBase.SetResourceCollection();
                }
            }
            int resourceLength = ActiveViewOptions.Group.Resources?.Length ?? 0;
            if (resourceLength > 0 && Parent.ResourceCollection.Count > 0)
            {
                // Horizontal grouping: resource levels are generated from one date slot, giving
                // one header row per resource level above the month rows.
                if (ActiveViewOptions.Orientation == Orientation.Horizontal)
                {
                    dates.Add(Parent.SelectedDate);
                    dateSlots = GetDateSlots(dates, ActiveViewOptions.WorkDays);
                    try
                    {
                        resSlots = Parent.ResourceBase.GenerateResourceLevels(dateSlots);
                    }
                    catch
                    {
                        // Any failure while building levels becomes an InvalidOperationException
                        // carrying the parent's message; the original exception is not attached as
                        // an inner exception.
                        throw new InvalidOperationException(Parent.errorMessage);
                    }
                }
                else
                {
                    // Vertical grouping: resource levels are generated on the resource base for
                    // the resource column, while the month date slots alone become the column
                    // level.
                    dates = new List<DateTime>(RenderDates);
                    dateSlots = GetDateSlots(dates, ActiveViewOptions.WorkDays);
                    try
                    {
                        Parent.ResourceBase.GenerateResourceLevels(dateSlots);
                    }
                    catch
                    {
                        throw new InvalidOperationException(Parent.errorMessage);
                    }
                    resSlots.Add(dateSlots);
                }
                // Group-adaptive mode shows one resource. If GroupIndex points past the last
                // resource it is wrapped to 0, and the view becomes a single level of date slots
                // stamped with that resource's group index and work days.
                if (Parent.UIStateValues.IsGroupAdaptive)
                {
                    if (Parent.UIStateValues.GroupIndex >= Parent.ResourceBase.LastResourceLevel.Count)
                    {
                        Parent.UIStateValues.GroupIndex = 0;
                    }
                    CellData resourceLevel = Parent.ResourceBase.LastResourceLevel[Parent.UIStateValues.GroupIndex];
                    dateSlots = GetDateSlots(RenderDates, resourceLevel.WorkDays);
                    dateSlots.ForEach(x =>
                    {
                        x.GroupIndex = resourceLevel.GroupIndex;
                    });
                    resSlots = new List<List<CellData>>() { dateSlots };
                }
            }
            else
            {
                dateSlots = GetDateSlots(RenderDates, ActiveViewOptions.WorkDays);
                resSlots.Add(dateSlots);
            }
            // In horizontal resource mode the last level produced is dropped. Content cells then
            // come from the RenderDates of the cells in the new last level.
            if (isResources && Parent.ActiveViewOptions.Orientation == Orientation.Horizontal)
            {
                resSlots.RemoveAt(resSlots.Count - 1);
            }
            return resSlots;
        }

        /// <summary>
        /// Gets the content slots
        /// </summary>
        private async Task<List<List<CellData>>> GetContentSlots()
        {
            // Builds the contentSlots grid together with the attributes grid, so that
            // attributes[row][col] always belongs to contentSlots[row][col]; BuildRenderTree
            // indexes both the same way.
            List<List<CellData>> slotDates = new List<List<CellData>>();
            attributes = new List<List<Dictionary<string, object>>>();
            if (isResources)
            {
                for (int row = 0; row < rowCount; row++)
                {
                    // Deep copy is used to create separate date objects for groupIndex option.
                    List<CellData> dummyDates = colLevels[colLevels.Count - 1].Select(x => x.Clone() as CellData).ToList();
                    CellData slotData = new CellData();
                    foreach (CellData date in dummyDates)
                    {
                        // Vertical resources: each row is a resource and each column a month. The
                        // cell takes the resource's work days (falling back to the schedule's),
                        // its class names and its group order.
                        if (Parent.ActiveViewOptions.Orientation == Orientation.Vertical)
                        {
                            // Reads RenderedResource by row, so rowCount must equal
                            // RenderedResource.Count here, as OnParametersSetAsync and
                            // CallStateHasChanged arrange before calling.
                            CellData res = Parent.ResourceBase.RenderedResource[row];
                            date.WorkDays = (Parent.GetObject(res.Resource.WorkDaysField, res.ResourceData) as int[]) ?? Parent.WorkDays;
                            date.ClassName = res.ClassName;
                            date.GroupIndex = res.GroupIndex;
                            date.GroupOrder = res.GroupOrder;
                            slotData = new CellData
                            {
                                Date = date.Date,
                                GroupIndex = date.GroupIndex,
                                WorkDays = date.WorkDays ?? ActiveViewOptions.WorkDays,
                                Type = ElementType.MonthCells,
                                ClassName = date.ClassName
                            };
                        }
                        else
                        {
                            // Horizontal resources: each column is a leaf resource, and the row
                            // picks that resource's row-th render date.
                            slotData = new CellData
                            {
                                Date = date.RenderDates[row],
                                GroupIndex = date.GroupIndex,
                                WorkDays = date.WorkDays ?? ActiveViewOptions.WorkDays,
                                Type = ElementType.WorkCells,
                                ClassName = new List<string>() { "e-work-cells" }
                            };
                        }
                        // The first cell of a row creates the row lists of both grids, so they
                        // grow in step.
                        if (slotDates.Count <= row)
                        {
                            slotDates.Add(new List<CellData>());
                            attributes.Add(new List<Dictionary<string, object>>());
                        }
                        Dictionary<string, object> workCellAttributes = new Dictionary<string, object>();
                        await SetResWorkCellClass(slotData, workCellAttributes);
                        attributes[row].Add(workCellAttributes);
                        slotDates[row].Add(slotData);
                    }
                }
            }
            else
            {
                // Plain grid: the flat, row-major date list of the last level is cut into
                // consecutive rows of columnCount cells.
                List<List<CellData>> dateSlot = new List<List<CellData>>() { colLevels[colLevels.Count - 1] };
                // Deep copy is used to create separate date objects for groupIndex option.
                List<CellData> dummyDates = dateSlot[dateSlot.Count - 1].Select(x => x.Clone() as CellData).ToList();
                for (int row = 0; row < rowCount; row++)
                {
                    List<CellData> currentList = dummyDates.Take(columnCount).ToList();
                    foreach (CellData date in currentList)
                    {
                        CellData slotData = new CellData
                        {
                            Date = date.Date,
                            GroupIndex = date.GroupIndex,
                            WorkDays = date.WorkDays,
                            Type = date.Type,
                            ClassName = date.ClassName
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
                    // Removes the row just consumed from the front of the copied list. For
                    // example, 12 rows of 37 columns consume 444 clones, which is the number of
                    // dates GenerateRenderDates produced for that grid.
                    if (dummyDates.Count > 0)
                    {
                        dummyDates.RemoveRange(0, columnCount);
                    }
                }
            }
            return slotDates;
        }

        /// <summary>
        /// Resource cells are compared by whole months: a cell is disabled when its month lies
        /// before MinDate's month or after MaxDate's month, whatever the day numbers are.
        /// </summary>
        private async Task SetResWorkCellClass(CellData slotData, Dictionary<string, object> cellAttributes)
        {
            List<string> result = new List<string>() { "e-work-cells" };
            DateTime date = ScheduleUtils.FirstDateOfMonth(slotData.Date.Value);
            if (DateTime.Compare(ScheduleUtils.FirstDateOfMonth(Parent.MinDate), date) > 0 || DateTime.Compare(date, ScheduleUtils.FirstDateOfMonth(Parent.MaxDate)) > 0)
            {
                result.Add("e-disable-dates");
            }
            // In horizontal resource cells every cell gets the work-days class, because each cell
            // stands for a whole month rather than a weekday.
            if (ActiveViewOptions.Orientation == Orientation.Horizontal)
            {
                result.Add("e-work-days");
            }
            else
            {
                // Vertical rows mirror the resource tree: parent-resource rows get group-cell
                // classes, and leaf rows get work-day classes. In both cases the type becomes
                // ResourceGroupCells before any render-cell handler sees it.
                if (slotData.ClassName.Contains("e-parent-node"))
                {
                    result.Add("e-parent-node");
                    result.Add("e-resource-group-cells");
                }
                else
                {
                    result.Add("e-child-node");
                    result.Add("e-work-days");
                }
                slotData.Type = ElementType.ResourceGroupCells;
            }

            // Null values are kept in the dictionary; Blazor leaves out attributes whose value is
            // null when it renders them.
            cellAttributes.Add("colspan", slotData.ColSpan?.ToString());
            // data-date is the cell month's first day expressed in milliseconds, not the cell's
            // own date.
            cellAttributes.Add("data-date", (ScheduleUtils.GetMilliSeconds(date)).ToString());
            cellAttributes.Add("data-group-index", slotData.GroupIndex?.ToString());

            // A user OnRenderCell handler receives the date, element type and group index, and may
            // return extra CSS classes, which are appended after the built-in ones.
            if (Parent.Delegates?.OnRenderCell.HasDelegate == true)
            {
                RenderCellEventArgs args = new RenderCellEventArgs { Date = slotData.Date.Value, ElementType = slotData.Type, GroupIndex = slotData.GroupIndex };
                await Parent.Delegates.OnRenderCell.InvokeAsync(args);
                if (args.CssClasses?.Count > 0)
                {
                    result.AddRange(args.CssClasses);
                }
            }

            // Replaces the incoming class list; it was read above only to detect the parent-node
            // marker.
            slotData.ClassName = result;
        }

        /// <summary>
        /// Other-month padding cells get the OtherMonthCells type, keep only the other-month class
        /// and get no data-date. In-month cells get current-day, disabled and work-day classes as
        /// they apply.
        /// </summary>
        private async Task SetWorkCellClass(CellData slotData, Dictionary<string, object> cellAttributes)
        {
            List<string> result = new List<string>() { "e-work-cells" };
            if (slotData.ClassName.Contains("e-other-month"))
            {
                slotData.Type = ElementType.OtherMonthCells;
                result.Add("e-other-month");
            }
            else
            {
                // Today is judged against the parent's current time, which is derived from
                // DateTime.Now.
                if (ScheduleUtils.IsCurrentDate(slotData.Date.Value, Parent.GetCurrentTime(DateTime.Now)))
                {
                    result.Add("e-current-day");
                }
                if (!ScheduleUtils.IsMinMaxDate(slotData.Date.Value, Parent.MinDate, Parent.MaxDate))
                {
                    result.Add("e-disable-dates");
                }
                if (ScheduleUtils.IsWorkDay(slotData.Date.Value, slotData.WorkDays))
                {
                    result.Add("e-work-days");
                }
                cellAttributes.Add("data-date", (ScheduleUtils.GetMilliSeconds(slotData.Date.Value)).ToString());
            }
            cellAttributes.Add("colspan", slotData.ColSpan?.ToString());
            cellAttributes.Add("data-group-index", slotData.GroupIndex?.ToString());

            if (Parent.Delegates?.OnRenderCell.HasDelegate == true)
            {
                RenderCellEventArgs args = new RenderCellEventArgs { Date = slotData.Date.Value, ElementType = slotData.Type, GroupIndex = slotData.GroupIndex };
                await Parent.Delegates.OnRenderCell.InvokeAsync(args);
                if (args.CssClasses?.Count > 0)
                {
                    result.AddRange(args.CssClasses);
                }
            }

            slotData.ClassName = result;
        }

        /// <summary>
        /// For each month, this adds the weekday index of its 1st (Sunday = 0) to its day count.
        /// For example, a 31-day month starting on a Saturday needs 6 + 31 = 37 cells. The largest
        /// value sets the day dimension and the month count sets the other, with the two swapped by
        /// orientation.
        /// </summary>
        private int GetRowColumnCount(string type)
        {
            List<int> daysCount = new List<int>();
            for (int i = -1; i < ActiveViewOptions.MonthsCount - 1; i++)
            {
                DateTime date = default;
                // Starting from DateTime's default (January 1 of year 1) and adding i +
                // FirstMonthOfYear months, with i starting at -1, yields the month number. Only
                // the month is kept and combined with SelectedDate's year, so positions past
                // December wrap to early months of that same year.
                date = date.AddMonths(i + Parent.FirstMonthOfYear);
                date = new DateTime(Parent.SelectedDate.Year, date.Month, date.Day);
                daysCount.Add((int)date.DayOfWeek + DateTime.DaysInMonth(Parent.SelectedDate.Year, date.Month));
            }
            daysCount.ToArray();
            var maxDays = daysCount.Max();
            int result;
            if (type == "Row")
            {
                result = Parent.ActiveViewOptions.Orientation == Orientation.Horizontal ? daysCount.Count : maxDays;
            }
            else
            {
                result = Parent.ActiveViewOptions.Orientation == Orientation.Horizontal ? maxDays : daysCount.Count;
            }
            return result;
        }

        /// <summary>
        /// Creates one empty indent cell per header level, reusing the first class name of that
        /// level's first cell and splitting it on commas into separate classes.
        /// </summary>
        private List<CellData> GetIndentSlots()
        {
            List<CellData> headerIndents = new List<CellData>();
            foreach (List<CellData> level in colLevels)
            {
                headerIndents.Add(new CellData
                {
                    ClassName = level.First().ClassName.First().Split(',').ToList(),
                    Type = ElementType.EmptyCells
                });
            }
            return headerIndents;
        }

        /// <summary>
        /// Split multiple dates event into individual events.
        /// </summary>
        /// <param name="eventData">It describes event object</param>
        /// <returns></returns>
        private List<AppointmentData<TValue>> SplitEventByMonth(AppointmentData<TValue> eventData)
        {
            // Resource mode: turns an appointment into month-granular pieces, where Count is the
            // number of month cells a piece spans.
            List<AppointmentData<TValue>> events = new List<AppointmentData<TValue>>();
            // Subtracting one tick treats an end at midnight as part of the previous day, so March
            // 10 to April 1 00:00 stays within March.
            bool isMultipleMonth = eventData.StartTime.Month != (eventData.EndTime).AddTicks(-1).Month;
            DateTime startDate = ScheduleUtils.FirstDateOfMonth(eventData.StartTime.Date);
            DateTime endTime = eventData.EndTime;
            // Vertical grouping (not adaptive) produces one spanning piece clipped to the view's
            // months. IsTopSpan and IsBottomSpan mark a clipped start or end.
            if (Parent.ActiveViewOptions.Orientation == Orientation.Vertical && !Parent.UIStateValues.IsGroupAdaptive)
            {
                DateTime viewStart = new DateTime(Parent.SelectedDate.Year, Parent.FirstMonthOfYear, 1);
                DateTime viewEnd = ScheduleUtils.FirstDateOfMonth(
                    viewStart.AddMonths(Parent.ActiveViewOptions.MonthsCount)).AddTicks(-1);
                DateTime eventStart = eventData.StartTime;
                DateTime eventEnd = eventData.EndTime;
                eventData = eventData.Clone() as AppointmentData<TValue>;
                if (eventStart < viewStart)
                {
                    startDate = eventStart = viewStart;
                    if (eventData != null)
                    {
                        eventData.IsTopSpan = true;
                    }
                }
                if (eventEnd > viewEnd)
                {
                    eventEnd = viewEnd;
                    if (eventData != null)
                    {
                        eventData.IsBottomSpan = true;
                    }
                }
                // months = month difference + MonthsCount × year difference + 1. With MonthsCount
                // 12, November 5 to February 10 of the next year gives (2 − 11) + 12 × 1 + 1 = 4
                // pieces of month (November to February).
                int monthDif = eventEnd.AddTicks(-1).Month - eventStart.Month;
                int yearDif = Parent.ActiveViewOptions.MonthsCount * (eventEnd.AddTicks(-1).Year - eventStart.Year);
                int months = monthDif + yearDif + 1;
                // When MonthsCount exceeds 12, the year term is larger by MonthsCount − 12, so
                // that amount is subtracted. With MonthsCount 18, the same event gives −9 + 18 + 1
                // − 6 = 4.
                if (eventStart.Year < eventEnd.Year && Parent.ActiveViewOptions.MonthsCount > 12)
                {
                    int padding = Parent.ActiveViewOptions.MonthsCount - 12;
                    months -= padding;
                }
                // A piece whose start month falls outside the MinDate..MaxDate months is dropped,
                // so the returned list can be empty.
                if (!IsMinMaxMonth(eventStart) && eventData != null)
                {
                    eventData.StartTime = startDate;
                    // The piece runs from the first of its start month to the last day of the
                    // month in which the original end falls.
                    eventData.EndTime = ScheduleUtils.LastDateOfMonth(endTime.AddTicks(-1));
                    eventData.Count = months;
                    events.Add(eventData);
                }
                return events;
            }
            // Other layouts get one piece per month, each running from the 1st to the 1st of the
            // next month with Count 1. Every piece is first flagged as continuing both ways.
            if (isMultipleMonth)
            {
                do
                {
                    if (!IsMinMaxMonth(startDate))
                    {
                        AppointmentData<TValue> splittedEvent = eventData.Clone() as AppointmentData<TValue>;
                        splittedEvent.StartTime = startDate;
                        splittedEvent.EndTime = ScheduleUtils.LastDateOfMonth(startDate).AddDays(1);
                        splittedEvent.IsBottomSpan = true;
                        splittedEvent.IsTopSpan = true;
                        splittedEvent.Count = 1;
                        events.Add(splittedEvent);
                    }
                    startDate = startDate.AddMonths(1);
                } while (startDate <= ScheduleUtils.FirstDateOfMonth(endTime.AddTicks(-1).Date));
                // Restores the outer edges: the first piece is where the event begins and the last
                // is where it ends, so neither continues beyond them.
                events[0].IsTopSpan = false;
                events[events.Count - 1].IsBottomSpan = false;
            }
            else if (!IsMinMaxMonth(startDate))
            {
                eventData.StartTime = startDate;
                eventData.EndTime = ScheduleUtils.LastDateOfMonth(startDate).AddDays(1);
                eventData.Count = 1;
                events.Add(eventData);
            }

            return events;
        }

        /// <summary>
        /// Splits the appointments for yearview horizontal
        /// </summary>
        /// <param name="eventData">It describes about appointment misc object</param>
        private List<AppointmentData<TValue>> SplitSpannedEventByMonth(AppointmentData<TValue> eventData)
        {
            // Plain horizontal grid: cuts a multi-month appointment into one piece per month row,
            // limited to the view's months, with continuation flags where a piece meets a month
            // boundary.
            List<AppointmentData<TValue>> data = new List<AppointmentData<TValue>>();
            DateTime startTime = eventData.StartTime;
            DateTime endTime = eventData.EndTime;
            if (eventData.StartTime.Month != eventData.EndTime.Month)
            {
                DateTime viewStart = new DateTime(Parent.SelectedDate.Year, Parent.FirstMonthOfYear, 1);
                DateTime viewEnd = FirstDateOfMonth(viewStart.AddMonths(Parent.ActiveViewOptions.MonthsCount)).AddTicks(-1);
                do
                {
                    DateTime monthStart = ScheduleUtils.FirstDateOfMonth(startTime.Date);
                    DateTime monthEnd = LastDateOfMonth(startTime.Date);
                    // Months before the view move the cursor to the view's start and mark the
                    // event as continuing from earlier. A month after the view ends the loop.
                    if (monthStart < viewStart)
                    {
                        startTime = viewStart;
                        eventData.IsTopSpan = true;
                    }
                    else if (monthStart > viewEnd)
                    {
                        break;
                    }
                    else
                    {
                        AppointmentData<TValue> clonedData = eventData.Clone() as AppointmentData<TValue>;
                        // A piece ends at whichever comes first: one month after its start, the
                        // event's end, or the end of its month.
                        DateTime endDate = startTime.AddMonths(1);
                        endDate = endDate > endTime ? endTime : endDate;
                        if (clonedData != null && clonedData.StartTime < monthStart)
                        {
                            startTime = monthStart;
                            clonedData.IsTopSpan = true;
                        }
                        // An end at or beyond the following midnight is capped to that midnight
                        // and marked as continuing into the next month.
                        if (endDate > monthEnd.AddDays(1).AddTicks(-1))
                        {
                            endDate = monthEnd.AddDays(1);
                            if (clonedData != null)
                            {
                                clonedData.IsBottomSpan = true;
                            }
                        }
                        UpdateEventData(data, clonedData, startTime, endDate);
                        // The next piece starts on the 1st of the following month, and the loop
                        // stops once that passes the event's end.
                        startTime = monthStart.Date.AddMonths(1);
                    }
                } while (startTime < endTime);
            }
            else
            {
                // A single-month event becomes one piece that starts at midnight of its start
                // date.
                AppointmentData<TValue> clonedData = eventData.Clone() as AppointmentData<TValue>;
                if (clonedData != null)
                {
                    UpdateEventData(data, clonedData, startTime.Date, endTime);
                }
            }
            return data;
        }

        /// <summary>
        /// Clamps a piece to valid dates, stores its whole-day Count, pulls a midnight end back to
        /// the previous day's last tick, and appends the piece to data.
        /// </summary>
        private void UpdateEventData(List<AppointmentData<TValue>> data, AppointmentData<TValue> eventData, DateTime startTime, DateTime endTime)
        {
            if (startTime.Date > Parent.MaxDate.Date || endTime <= Parent.MinDate)
            {
                return;
            }

            // A start the event base rejects is replaced by MinDate, and a rejected end by the day
            // after MaxDate; the clipped side is flagged as continuing.
            if (!Parent.EventBase.IsValidDate(startTime))
            {
                startTime = Parent.MinDate;
                eventData.IsTopSpan = true;
            }
            if (!Parent.EventBase.IsValidDate(endTime))
            {
                endTime = Parent.MaxDate.AddDays(1);
                eventData.IsBottomSpan = true;
            }
            // Count is the number of calendar days touched. For example, March 3 10:00 to March 5
            // 00:00: one tick before the end is March 4, plus a day gives March 5, minus March 3
            // gives 2. It is never less than 1.
            TimeSpan totalCount = ((endTime.AddTicks(-1)).Date).AddDays(1) - startTime.Date;
            eventData.Count = (int)Math.Ceiling(totalCount.TotalDays);
            eventData.Count = eventData.Count > 0 ? eventData.Count : 1;
            DateTime startDate = startTime.Date;
            // An end at exactly midnight becomes the last tick of the previous day, but never
            // earlier than the start day. March 5 00:00 becomes the end of March 4, and a March 3
            // 00:00 end with a March 3 start becomes the end of March 3.
            if (endTime.TimeOfDay.TotalMilliseconds <= 0)
            {
                DateTime endDate = endTime.Date.AddDays(-1);
                endTime = (startDate > endDate ? startDate : endDate).AddDays(1).AddTicks(-1);
            }
            eventData.StartTime = startTime;
            eventData.EndTime = endTime;
            data.Add(eventData);
        }

        /// <summary>
        /// True when the date's month lies outside the months of MinDate through MaxDate. Day and
        /// time are ignored, so any day in MinDate's month counts as inside.
        /// </summary>
        private bool IsMinMaxMonth(DateTime date)
        {
            DateTime startDate = ScheduleUtils.FirstDateOfMonth(date.Date);
            int result1 = DateTime.Compare(ScheduleUtils.FirstDateOfMonth(Parent.MinDate.Date), startDate);
            int result2 = DateTime.Compare(startDate, ScheduleUtils.FirstDateOfMonth(Parent.MaxDate.Date));
            return result1 > 0 || result2 > 0;
        }

        /// <summary>
        /// Rebuilds both collections. resourceEventsCollection maps each group index to that
        /// group's split appointments (or key 0 without grouping); ProcessAppointments then lays
        /// those into rows of eventCollection.
        /// </summary>
        private void FilterCollection(bool isVirtualScroll = false)
        {
            eventCollection = new Dictionary<int, List<AppointmentData<TValue>>>();
            resourceEventsCollection = new Dictionary<int, List<AppointmentData<TValue>>>();
            int resourceLength = Parent.ActiveViewOptions.Group.Resources?.Length ?? 0;
            if (resourceLength > 0 && Parent.ResourceCollection.Count > 0)
            {
                List<CellData> resLevel = new List<CellData>();
                // Group-adaptive mode filters only the selected resource; otherwise every rendered
                // resource is filtered. When neither is available, no group is added.
                if (Parent.UIStateValues.IsGroupAdaptive && Parent.ResourceBase.LastResourceLevel?.Count > 0)
                {
                    resLevel.Add(Parent.ResourceBase.LastResourceLevel[Parent.UIStateValues.GroupIndex]);
                }
                else if (Parent.ResourceBase.RenderedResource?.Count > 0)
                {
                    resLevel = Parent.ResourceBase.RenderedResource;
                }
                foreach (CellData res in resLevel)
                {
                    // Each filtered resource must carry a group index. It becomes the dictionary
                    // key, and Add throws if two resources share one.
                    int index = res.GroupIndex.Value;
                    List<object> order = Parent.ResourceBase.GetGroupOrder(res);
                    List<AppointmentData<TValue>> processed = Parent.EventBase.FilterResourceEvents(res, Parent.EventProcessed, order);
                    resourceEventsCollection.Add(index, FilterData(processed, index));
                }
            }
            else
            {
                resourceEventsCollection.Add(0, FilterData(Parent.EventProcessed, 0));
            }
            ProcessAppointments(isVirtualScroll);
        }

        /// <summary>
        /// Clones each appointment in start-time order, stamps it with the group index and a color,
        /// then splits it for the layout: month rows when horizontal, days when vertical, and month
        /// cells when resources are shown.
        /// </summary>
        private List<AppointmentData<TValue>> FilterData(List<AppointmentData<TValue>> eventsData, int groupIndex)
        {
            List<AppointmentData<TValue>> sortedAppointments = Parent.EventBase.SortByDateTime(eventsData);
            List<AppointmentData<TValue>> tempCollection = new List<AppointmentData<TValue>>();
            string resourceColor = null;
            foreach (var eventData in sortedAppointments)
            {
                AppointmentData<TValue> data = eventData.Clone() as AppointmentData<TValue>;
                data.GroupIndex = groupIndex;
                if (!isResources)
                {
                    // In group-adaptive mode the color is looked up once and reused for every
                    // appointment of the group; otherwise each appointment gets its own resource
                    // color.
                    if (Parent.UIStateValues.IsGroupAdaptive)
                    {
                        resourceColor ??= Parent.ResourceColor(data);
                    }
                    data.Color = resourceColor ?? Parent.ResourceColor(data);
                    if (ActiveViewOptions.Orientation == Orientation.Horizontal)
                    {
                        tempCollection.AddRange(SplitSpannedEventByMonth(data));
                    }
                    else
                    {
                        tempCollection.AddRange(Parent.EventBase.SplitEventByDay(data));
                    }
                }
                else
                {
                    // In resource mode the list belongs to one group, so the first appointment's
                    // color is used for all of them.
                    resourceColor ??= Parent.ResourceColor(data);
                    data.Color = resourceColor;
                    tempCollection.AddRange(SplitEventByMonth(data));
                }
            }
            return tempCollection;
        }

        /// <summary>
        /// Process the appointment for work cell level appointments.
        /// </summary>
        private void ProcessAppointments(bool isVirtualScroll = false)
        {
            // With no processed events nothing is built, and eventCollection stays as
            // FilterCollection or DataReady left it.
            if (Parent.EventProcessed.Any())
            {
                List<AppointmentData<TValue>> collection = new List<AppointmentData<TValue>>();
                bool isResourceEnabled = (Parent.ActiveViewOptions.Group.Resources?.Length ?? 0) != 0 && Parent.ResourceCollection.Count > 0;
                // Max-height mode without the indicator shows overflowing appointments as ordinary
                // entries instead of a more-indicator.
                bool hasCellEvents = Parent.EventSettings.EnableMaxHeight && !Parent.EventSettings.EnableIndicator;
                // Spanned bars are used where a row is one continuous run of cells: vertical
                // resources (months across) and the plain horizontal grid (days across). The other
                // layouts place appointments per cell.
                isSpannedEvents = (ActiveViewOptions.Orientation == Orientation.Vertical && isResources)
                    || (ActiveViewOptions.Orientation == Orientation.Horizontal && !isResources);
                for (int rowIndex = 0; rowIndex < contentSlots.Count; rowIndex++)
                {
                    List<CellData> cellData = contentSlots[rowIndex];
                    List<AppointmentData<TValue>> row = new List<AppointmentData<TValue>>();
                    int groupIndex = rowIndex;
                    // With virtual scrolling, a row maps to the group index of the resource
                    // rendered there. Groups already in eventCollection are skipped and missing
                    // groups are filtered on demand, so scrolling processes only newly shown
                    // resources.
                    if (isVirtualScroll)
                    {
                        groupIndex = Parent.ResourceBase.RenderedResource[rowIndex].GroupIndex.Value;
                        if (eventCollection != null && eventCollection.ContainsKey(groupIndex))
                        {
                            continue;
                        }
                        if (resourceEventsCollection != null && !resourceEventsCollection.ContainsKey(groupIndex))
                        {
                            List<object> order = Parent.ResourceBase.GetGroupOrder(Parent.ResourceBase.RenderedResource[rowIndex]);
                            List<AppointmentData<TValue>> processed = Parent.EventBase.FilterResourceEvents(Parent.ResourceBase.RenderedResource[rowIndex], Parent.EventProcessed, order);
                            resourceEventsCollection.Add(groupIndex, FilterData(processed, groupIndex));
                        }
                    }
                    if (isSpannedEvents)
                    {
                        List<DateTime> renderedDates;
                        var currentGroupIndex = groupIndex;
                        if (isResources)
                        {
                            CellData resourceLevel = Parent.ResourceBase.LastResourceLevel[groupIndex];
                            // Rows of collapsed resources get no appointments. Under virtual
                            // scrolling, an empty list is stored once so the group counts as
                            // processed.
                            if (resourceLevel.InternalFields?.HiddenRowClass != null && resourceLevel.InternalFields.HiddenRowClass.Contains("e-hidden"))
                            {
                                if (!isVirtualScroll || isVirtualScroll && eventCollection?.ContainsKey(groupIndex) == true)
                                {
                                    continue;
                                }
                                eventCollection?.Add(groupIndex, row);
                                continue;
                            }
                            else if (resourceEventsCollection != null)
                            {
                                row = resourceEventsCollection.ContainsKey(currentGroupIndex) ? resourceEventsCollection[currentGroupIndex] : new List<AppointmentData<TValue>>();
                            }
                        }
                        else
                        {
                            // Plain horizontal grid: each row is a month, so group 0's pieces are
                            // filtered to the span from that month's first day to its last tick.
                            currentGroupIndex = isResourceEnabled && Parent.UIStateValues.IsGroupAdaptive ? Parent.UIStateValues.GroupIndex : 0;
                            DateTime date = GenerateCustomMonth(groupIndex);
                            DateTime startDate = LastDateOfMonth(date);
                            DateTime endDate = (startDate.AddDays(1)).AddTicks(-1);
                            if (resourceEventsCollection != null)
                            {
                                row = Parent.EventBase.FilterSplittedEvents(date, endDate, resourceEventsCollection[currentGroupIndex]);
                            }
                        }
                        // FilterAppointments receives the dates of this row's cells together with
                        // the row's pieces.
                        renderedDates = cellData.Select(x => x.Date.Value).ToList();
                        eventCollection?.Add(groupIndex, Parent.EventBase.FilterAppointments(row, renderedDates, isResourceEnabled));
                    }
                    else
                    {
                        // Per-cell layouts: each in-month cell (child-node resource cells
                        // included) collects appointments from its own day, or from its whole
                        // month when resources are shown.
                        foreach (CellData cell in cellData)
                        {
                            if (!cell.ClassName.Contains("e-other-month") || cell.ClassName.Contains("e-child-node"))
                            {
                                DateTime endDate = isResources ? cell.Date.Value.AddMonths(1) : cell.Date.Value.AddDays(1);
                                int curGroupIndex = 0;
                                if (isResourceEnabled)
                                {
                                    // Adaptive mode uses the selected group. Otherwise the cell's
                                    // own group index picks the filtered list, or 0 without
                                    // grouping.
                                    curGroupIndex = Parent.UIStateValues.IsGroupAdaptive ? Parent.UIStateValues.GroupIndex : cell.GroupIndex.Value;
                                }
                                collection = Parent.EventBase.FilterSplittedEvents(cell.Date.Value, endDate, resourceEventsCollection[curGroupIndex]);
                                // Appointments are numbered by their position in the cell.
                                // Overflow handling applies only from the second one onward, and
                                // only without auto row height.
                                for (int j = 0; j < collection.Count; j++)
                                {
                                    AppointmentData<TValue> copiedData = collection[j].Clone() as AppointmentData<TValue>;
                                    copiedData.Index = copiedData.OverlapIndex = j;
                                    copiedData.Count = 1;
                                    if (j > 0 && !Parent.EnableAutoRowHeight)
                                    {
                                        // With max height, every appointment after the first
                                        // overflows; otherwise those past MaxEventsPerRow do. An
                                        // overflow entry's Count is the hidden number: 5
                                        // appointments with MaxEventsPerRow 2 gives 3, or 4 when
                                        // max height and the indicator are both on.
                                        if (Parent.EventSettings.EnableMaxHeight || copiedData != null && copiedData.Index > Parent.ActiveViewOptions.MaxEventsPerRow - 1)
                                        {
                                            copiedData.Count = collection.Count - Parent.ActiveViewOptions.MaxEventsPerRow;
                                            if (Parent.EventSettings.EnableMaxHeight && Parent.EventSettings.EnableIndicator)
                                            {
                                                copiedData.Count = collection.Count - 1;
                                            }
                                            copiedData.IsMoreIndicator = true;
                                            string color = copiedData?.Color;
                                            copiedData.Color = string.Empty;
                                            // In max-height mode without the indicator, the
                                            // overflow entry becomes a normal appointment at index
                                            // 0, with its color restored.
                                            if (hasCellEvents)
                                            {
                                                copiedData.IsMoreIndicator = false;
                                                copiedData.Index = 0;
                                                copiedData.Count = 1;
                                                copiedData.Color = color;
                                                Parent.EventBase.SetAppointmentClass(copiedData);
                                            }
                                            // Only the cell's last overflow entry is kept as the
                                            // single more-indicator; earlier ones are skipped.
                                            if (copiedData.IsMoreIndicator && j != collection.Count - 1)
                                                continue;
                                            row.Add(copiedData);
                                            continue;
                                        }
                                    }
                                    Parent.EventBase.SetAppointmentClass(copiedData);
                                    row.Add(copiedData);
                                }
                            }
                        }
                        // Per-cell rows are keyed by row index, while spanned rows use groupIndex,
                        // which equals the row index except under virtual scrolling.
                        eventCollection?.Add(rowIndex, row);
                    }
                }
            }
        }

        /// <summary>
        /// Gets index value of filtered resource.
        /// </summary>
        /// <param name="resourceId">Resource value</param>
        /// <param name="levelIndex">Resource index</param>
        /// <param name="resources">Resource collection.</param>
        public int GetGroupIndex(object resourceId, int levelIndex, Resource resources)
        {
            // Maps a resource id at a given level to the group index used for cells and
            // appointment keys. Vertical grouping finds the record with that id and returns the
            // group index of the rendered leaf holding that same record; .Value throws when no
            // leaf matches.
            if (Parent.ActiveViewOptions.Orientation == Orientation.Vertical)
            {
                Resource resourceCollection = Parent.ResourceBase.ResourceCollection[levelIndex];
                object resData = resourceCollection?.DataSource.FirstOrDefault(x => Parent.GetObject(resourceCollection.IdField, x).Equals(resourceId));
                return (Parent.ResourceBase.LastResourceLevel.FirstOrDefault(data => data.ResourceData == resData)?.GroupIndex).Value;
            }
            else if (Parent.UIStateValues.IsGroupAdaptive)
            {
                return Parent.UIStateValues.GroupIndex;
            }
            else if (Parent.ActiveViewOptions.Group.ByDate)
            {
                // Group-by-date returns the record's position in that resource's data source.
                object resourceData = resources?.DataSource.FirstOrDefault(x => Parent.GetObject(resources.IdField, x).Equals(resourceId));
                return (resources?.DataSource.IndexOf(resourceData)).Value;
            }
            // Otherwise the id and each header cell's id field are compared as strings within that
            // level, returning -1 when none matches.
            CellData res = colLevels[levelIndex].FirstOrDefault(data => Parent.GetObject(data.Resource.IdField, data.ResourceData).ToString() == resourceId.ToString());
            return res == null ? -1 : res.GroupIndex.Value;
        }

        /// <summary>
        /// Gets cell data based on row and column index.
        /// </summary>
        /// <param name="rowIndex">It describes the row index value as number</param>
        /// <param name="colIndex">It describes the column index value as number</param>
        public CellData GetCellData(int rowIndex, int colIndex)
        {
            // Horizontal returns the header cell at [row][col] of colLevels. Vertical returns the
            // rendered resource for the row, ignoring colIndex, or null when the row is past the
            // rendered range.
            if (Parent.ActiveViewOptions.Orientation == Orientation.Horizontal)
            {
                return ScheduleUtils.GetItemFromIndex(colLevels, rowIndex, colIndex);
            }
            if (Parent.ResourceBase?.RenderedResource != null && Parent.ResourceBase.RenderedResource.Count > rowIndex)
            {
                return Parent.ResourceBase.RenderedResource[rowIndex];
            }
            return null;
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            // Registers this view as the parent's active view, so the parent can reach its public
            // methods through ActiveView.
            Parent.ActiveView = this;
        }

        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            // The whole layout is rebuilt only when a different ActiveViewOptions instance
            // arrives; re-renders with the same instance skip everything below.
            if (ActiveViewOptions != null && ActiveViewOptions != activeViewOptions)
            {
                otherMonth = new List<string>();
                activeViewOptions = ActiveViewOptions;
                // isResources is false in group-adaptive mode, which renders one resource as a
                // plain year grid.
                isResources = Parent.ActiveViewOptions.Group.Resources?.Length > 0
                    && !Parent.UIStateValues.IsGroupAdaptive && Parent.ResourceCollection.Count > 0;

                List<string> containerClassNames = new List<string>() { "e-table-wrap",
                    "e-timeline-year-view", "e-current-panel" };
                ScheduleUtils.AddOrSkip(containerClassNames, Parent.ActiveViewOptions.Orientation == Orientation.Horizontal ? "e-horizontal" : "e-vertical");
                List<string> contentClassNames = new List<string>() { "e-schedule-table", "e-content-table" };
                if (ActiveViewOptions.AllowVirtualScrolling && ActiveViewOptions.Orientation == Orientation.Vertical
                    && isResources)
                {
                    ScheduleUtils.AddOrSkip(containerClassNames, "e-virtual-scroll");
                    ScheduleUtils.AddOrSkip(contentClassNames, "e-virtual-relative");
                    ScheduleUtils.AddOrSkip(contentClassNames, "e-auto-height");
                    // Vertical virtual grouping also prepares the resource base's rendered count,
                    // before the resource column is created further down.
                    Parent.ResourceBase.SetRenderedCount();
                }
                if (!Parent.UIStateValues.IsGroupAdaptive && Parent.EnableAutoRowHeight)
                {
                    ScheduleUtils.AddOrSkip(contentClassNames, "e-auto-height");
                }
                classNames = string.Join(" ", containerClassNames.ToArray());
                classNamesContent = string.Join(" ", contentClassNames.ToArray());
                if (isResources && ActiveViewOptions.Orientation == Orientation.Vertical)
                {
                    indentSlot = new CellData { Type = ElementType.EmptyCells };
                }
                else
                {
                    indentSlot = new CellData
                    {
                        ClassName = new List<string>() { "e-header-cells" },
                        Type = ElementType.EmptyCells
                    };
                }
                monthHeader = new CellData
                {
                    ClassName = new List<string>() { "e-month-header" },
                    Type = ElementType.MonthCells
                };
                // The order matters. The counts feed GenerateRenderDates, the render dates feed
                // the column levels, and the header and content slots read colLevels together with
                // the counts the resource branch adjusts below.
                rowCount = GetRowColumnCount("Row");
                columnCount = GetRowColumnCount("Column");
                RenderDates = GenerateRenderDates();
                colLevels = GenerateColumnLevels();
                Parent.UpdateHeader();
                if (isResources)
                {
                    if (Parent.ActiveViewOptions.Orientation == Orientation.Vertical)
                    {
                        Parent.ResourceBase.CreateResourceColumn(null, true);
                        // Vertical resources: one row per rendered resource, replacing the
                        // day-based row count.
                        rowCount = Parent.ResourceBase.RenderedResource.Count;
                    }
                    else
                    {
                        // Horizontal resources: one column per leaf resource, plus an indent cell
                        // for each header level.
                        Parent.ResourceBase.RenderedResource = Parent.ResourceBase.LastResourceLevel;
                        indentSlots = GetIndentSlots();
                        columnCount = Parent.ResourceBase.LastResourceLevel.Count;
                    }
                }
                GenerateHeaderSlots();
                contentSlots = await GetContentSlots();
                // Replaces the last first-of-month entry with the last day of the following month.
                // For example, April 1 … March 1 becomes April 1 … February 1, March 31, so the
                // dates cover the whole range of months.
                if (isResources && ActiveViewOptions.MonthsCount != 1)
                {
                    RenderDates.RemoveAt(RenderDates.Count - 1);
                    RenderDates.Add(ScheduleUtils.LastDateOfMonth(RenderDates[RenderDates.Count - 1].AddMonths(1)));
                }
                // Unless the parent is already refreshing events, the old appointments are cleared
                // and the data manager is reloaded. Task.Yield hands control back first so the new
                // grid can render.
                if (!Parent.IsRefreshEvents)
                {
                    eventCollection = null;
                    await Task.Yield();
                    await Parent.EventBase.RefreshDataManager();
                }

            }
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // The flag is cleared before awaiting, so a render caused by OnDataReady does not fire
            // it again.
            if (isEventsRender)
            {
                isEventsRender = false;
                await Parent.OnDataReady();
            }
            await base.OnAfterRenderAsync(firstRender);
        }

        /// <summary>
        /// Refreshes the content slots after a resource scroll or re-renders the component.
        /// </summary>
        public async Task CallStateHasChanged()
        {
            // After a resource scroll, only the content rows for the newly rendered resources are
            // rebuilt and the flag is cleared; otherwise a normal re-render is requested.
            if (Parent.IsResourceScroll)
            {
                rowCount = Parent.ResourceBase.RenderedResource.Count;
                contentSlots = await GetContentSlots();
                Parent.IsResourceScroll = false;
                if (activeViewOptions.EnableVirtualMask)
                {
                    classNames += " e-virtual-mask";
                }
            }
            else
            {
                await InvokeAsync(StateHasChanged);
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Three layouts share one outer table: vertical resources, horizontal resources, and
            // the plain year grid (also used in group-adaptive mode). Sequence numbers are fixed
            // per source position, as the render-tree diff requires.
            bool isVerticalResource = isResources && Parent.ActiveViewOptions.Orientation == Orientation.Vertical;
            bool isHorizontalResource = isResources && Parent.ActiveViewOptions.Orientation == Orientation.Horizontal;

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", classNames);
            builder.OpenElement(2, "table");
            builder.AddAttribute(3, "role", "presentation");
            builder.AddAttribute(4, "class", "e-schedule-table e-outer-table");
            builder.OpenElement(5, "tbody");

            // Header row: indent cell and date header
            builder.OpenElement(6, "tr");
            // Top-left corner: a single indent cell for vertical resources. Otherwise a nested
            // table holds one indent row per header level (horizontal resources), or one indent
            // row without grouping.
            if (isVerticalResource)
            {
                builder.OpenComponent<ScheduleCell<TValue>>(7);
                builder.AddComponentParameter(8, "Td", indentSlot);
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
                if (isHorizontalResource)
                {
                    for (int level = 0; level < colLevels.Count; level++)
                    {
                        builder.OpenElement(17, "tr");
                        builder.OpenComponent<ScheduleCell<TValue>>(18);
                        builder.AddComponentParameter(19, "Td", indentSlots[level]);
                        builder.CloseComponent();
                        builder.CloseElement();
                    }
                }
                else if (Parent.ActiveViewOptions.Group.Resources == null || Parent.ActiveViewOptions.Group.Resources.Length == 0 || Parent.UIStateValues.IsGroupAdaptive)
                {
                    builder.OpenElement(20, "tr");
                    builder.OpenComponent<ScheduleCell<TValue>>(21);
                    builder.AddComponentParameter(22, "Td", indentSlot);
                    builder.CloseComponent();
                    builder.CloseElement();
                }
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
            // Header table: horizontal resources render every column level as its own row; the
            // other layouts render the single row of headerSlots.
            if (isHorizontalResource)
            {
                for (int level = 0; level < colLevels.Count; level++)
                {
                    builder.OpenElement(32, "tr");
                    for (int col = 0; col < colLevels[level].Count; col++)
                    {
                        builder.OpenComponent<ScheduleCell<TValue>>(33);
                        builder.AddComponentParameter(34, "Td", colLevels[level][col]);
                        builder.CloseComponent();
                    }
                    builder.CloseElement();
                }
            }
            else
            {
                builder.OpenElement(35, "tr");
                foreach (CellData header in headerSlots)
                {
                    builder.OpenComponent<ScheduleCell<TValue>>(36);
                    builder.AddComponentParameter(37, "Td", header);
                    builder.CloseComponent();
                }
                builder.CloseElement();
            }
            builder.CloseElement();
            // One col element per column, matching the content table's colgroup below.
            builder.OpenElement(39, "colgroup");
            for (int col = 0; col < columnCount; col++)
            {
                builder.AddMarkupContent(40, "<col>");
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Content row: left header and work cells
            builder.OpenElement(42, "tr");
            // Left column: the resource tree component for vertical resources; otherwise a table
            // of the month or day headers from leftHeaderSlots.
            if (isVerticalResource && Parent.ResourceBase.RenderedResource != null)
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
                foreach (CellData leftHeader in leftHeaderSlots)
                {
                    builder.OpenElement(53, "tr");
                    builder.OpenComponent<ScheduleCell<TValue>>(54);
                    builder.AddComponentParameter(55, "Td", leftHeader);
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
            builder.AddAttribute(61, "class", classNamesContent);
            builder.OpenElement(62, "tbody");
            builder.AddAttribute(63, "role", "rowgroup");
            bool hasTemplate = Parent.ActiveViewOptions.CellHeaderTemplate != null || Parent.ActiveViewOptions.CellTemplate != null;
            TemplateContext context = null;
            // The content grid reads rowCount × columnCount cells from contentSlots and
            // attributes, so both must have exactly that shape.
            for (int row = 0; row < rowCount; row++)
            {
                string rowClass = string.Empty;
                if (isVerticalResource && Parent.ResourceBase.RenderedResource != null)
                {
                    // A hidden resource's row carries its hidden-row class onto the table row.
                    rowClass = Parent.ResourceBase.RenderedResource[row].InternalFields.HiddenRowClass;
                }
                builder.OpenElement(64, "tr");
                builder.AddAttribute(65, "class", rowClass);
                for (int col = 0; col < columnCount; col++)
                {
                    CellData cellData = contentSlots[row][col];
                    if (hasTemplate)
                    {
                        // A new context per cell passes the cell's date, type and group index to
                        // the header and cell templates.
                        context = new TemplateContext { Date = cellData.Date.Value, Type = cellData.Type, GroupIndex = cellData.GroupIndex };
                    }
                    builder.OpenElement(66, "td");
                    builder.AddAttribute(67, "class", string.Join(" ", cellData.ClassName.ToArray()));
                    builder.AddMultipleAttributes(68, attributes[row][col]);
                    // Only in-month cells of the plain grid get a clickable day number. The lambda
                    // captures the loop-local cellData, so each cell navigates with its own date.
                    if (!isResources && !cellData.ClassName.Contains("e-other-month"))
                    {
                        builder.OpenElement(69, "div");
                        builder.AddAttribute(70, "class", "e-date-header e-navigate");
                        builder.AddAttribute(71, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, e => OnDateClick(cellData.Date.Value)));
                        if (Parent.ActiveViewOptions.CellHeaderTemplate != null)
                        {
                            builder.AddContent(72, Parent.ActiveViewOptions.CellHeaderTemplate(context));
                        }
                        else
                        {
                            builder.AddContent(73, Intl.GetDateFormat<int>(cellData.Date.Value.Day, null, null));
                        }
                        builder.CloseElement();
                    }
                    if (Parent.ActiveViewOptions.CellTemplate != null && !cellData.ClassName.Contains("e-other-month"))
                    {
                        builder.AddContent(74, Parent.ActiveViewOptions.CellTemplate(context));
                    }
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.OpenElement(76, "colgroup");
            for (int col = 0; col < columnCount; col++)
            {
                builder.AddMarkupContent(77, "<col>");
            }
            builder.CloseElement();
            builder.CloseElement();

            // Appointments
            builder.OpenElement(79, "div");
            builder.AddAttribute(80, "class", "e-event-table");
            // Appointment layer: one container per row, keyed by row index or, under virtual
            // scrolling, by the resource's group index, matching the keys ProcessAppointments
            // stored. eventCollection stays null from a layout rebuild until DataReady fills it.
            if (eventCollection != null)
            {
                bool hasRenderedResource = isResources && ActiveViewOptions.Orientation == Orientation.Vertical && Parent.ResourceBase.RenderedResource != null;
                bool isVirtual = ActiveViewOptions.AllowVirtualScrolling && hasRenderedResource;
                for (int row = 0; row < rowCount; row++)
                {
                    int key = row;
                    string hiddenClass = hasRenderedResource && Parent.ResourceBase.RenderedResource[row].InternalFields != null ? Parent.ResourceBase.RenderedResource[row].InternalFields.HiddenRowClass : string.Empty;
                    if (isVirtual)
                    {
                        key = Parent.ResourceBase.RenderedResource[row].GroupIndex.Value;
                    }
                    builder.OpenElement(81, "div");
                    builder.AddAttribute(82, "class", "e-appointment-container e-event-container " + hiddenClass);
                    // Keying each container lets Blazor match containers of the same group when
                    // virtual scrolling shifts which rows are shown.
                    builder.SetKey(key);
                    if (eventCollection.ContainsKey(key))
                    {
                        foreach (AppointmentData<TValue> data in eventCollection[key])
                        {
                            builder.OpenComponent<TimelineYearEvent<TValue>>(83);
                            builder.AddComponentParameter(84, "Data", data);
                            builder.AddComponentParameter(85, "IsSpanned", isSpannedEvents);
                            // Appointment components are keyed by data.Key, so keys must be unique
                            // within one container.
                            builder.SetKey(data.Key);
                            builder.CloseComponent();
                        }
                    }
                    builder.CloseElement();
                }
            }
            builder.CloseElement();
            // Vertical virtual scrolling with resources also emits the track element after the
            // content wrapper.
            if (ActiveViewOptions.AllowVirtualScrolling && isResources && ActiveViewOptions.Orientation == Orientation.Vertical)
            {
                builder.AddMarkupContent(86, "<div class=\"e-virtual-track\"></div>");
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
