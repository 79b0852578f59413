/*
 * Lays out a timeline spanning one or more months. The header holds the date cells, plus optional
 * resource and custom header levels. The content grid has one row per rendered resource, or a
 * single row when there is no resource grouping, and is followed by the event table and an
 * optional resource column. When a new options object arrives, OnParametersSetAsync rebuilds
 * everything in a fixed order, because each step reads the previous one's results: CSS classes,
 * month range, render dates, column levels, row count, content slots. It then asks the parent
 * schedule to refresh its data. DataReady pushes loaded events into the parent's event base and
 * rerenders the event table, and CallStateHasChanged rebuilds the rows after a resource scroll.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using static Syncfusion.Blazor.Schedule.Internal.ScheduleUtils;
namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// An Timeline month view is used to display the month of events.
    /// </summary>
    /// <typeparam name="TValue">A model class name.</typeparam>
    public class TimelineMonthView<TValue> : ComponentBase, IRenderer
    {
        /// <summary>
        /// Captured during rendering, so it stays null until the first render completes; DataReady
        /// handles that case separately.
        /// </summary>
        private TimelineEventTable<TValue> EventTableRef;
        /// <summary>
        /// Classes for the outer wrapper div, built in OnParametersSetAsync; CallStateHasChanged
        /// may later append e-virtual-mask.
        /// </summary>
        private string classNames = string.Empty; 
        /// <summary>
        /// Classes for the content table, built in OnParametersSetAsync separately from the wrapper
        /// classes.
        /// </summary>
        private string classNamesContent = string.Empty; 
        /// <summary>
        /// Either "Narrow" or "Abbreviated" (see GetDayNameFormat), passed to every header cell.
        /// </summary>
        private string dayNameFormat { get; set; } = string.Empty; 
        /// <summary>
        /// Empty leading header cell, rendered only when the resource column is shown, so the date
        /// headers line up above the content grid rather than above the resource column.
        /// </summary>
        private CellData resourceLeftIndent = new CellData { Type = ElementType.EmptyCells };
        /// <summary>
        /// The `ActiveViewOptions` prop is used to customize the day view, including properties such as `readonly`, `showWeekend`, `interval`, `rowAutoHeight`, `timeScale`, `showWeekNumber`, `stackedEventTemplate` and more.
        /// </summary>
        [Parameter] public ActiveView ActiveViewOptions { get; set; }
        /// <summary>
        /// Options instance last processed; OnParametersSetAsync compares by reference and skips
        /// all recomputation when the same object is passed again.
        /// </summary>
        private ActiveView activeViewOptions { get; set; }
        [CascadingParameter]
        private SfSchedule<TValue> Parent { get; set; }
        /// <summary>
        /// Gets or sets a value indicating the render dates.
        /// </summary>
        public List<System.DateTime> RenderDates { get; set; } 
        /// <summary>
        /// Gets or sets a value indicating the column levels.
        /// </summary>
        public List<List<CellData>> colLevels { get; set; } 
        /// <summary>
        /// One list of cells per content row, each built from the last (finest) column level; row
        /// indexes match Parent.ResourceBase.RenderedResource when resources are enabled.
        /// </summary>
        private List<List<CellData>> contentSlots { get; set; } 
        /// <summary>
        /// Number of content rows: the rendered resource count with resource grouping, otherwise 1.
        /// </summary>
        private int rowCount { get;set; }
        /// <summary>
        /// Holds "Start" (first day of the selected month) and "End" (last day of the month
        /// Interval - 1 months later); for example, Interval 2 spans the selected month and the
        /// next one.
        /// </summary>
        private IDictionary<string, System.DateTime> monthDates = new Dictionary<string, System.DateTime>();

        /// <summary>
        /// Renders the header rows, the resource column and the work cells of the view.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Resource cells and the resource column render only when grouping resources are
            // configured, the view is not in adaptive group mode, and the schedule actually has
            // resources.
            var isResourceEnabled = ActiveViewOptions.Group.Resources != null && ActiveViewOptions.Group.Resources.Length > 0 && !Parent.UIStateValues.IsGroupAdaptive && Parent.ResourceCollection.Count > 0;
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", classNames);
            builder.OpenElement(2, "table");
            builder.AddAttribute(3, "role", "presentation");
            builder.AddAttribute(4, "class", "e-schedule-table e-outer-table");
            builder.OpenElement(5, "tbody");

            // Header row
            builder.OpenElement(6, "tr");
            if (isResourceEnabled)
            {
                builder.OpenComponent<ScheduleCell<TValue>>(7);
                builder.AddComponentParameter(8, "Td", resourceLeftIndent);
                builder.CloseComponent();
            }
            builder.OpenElement(9, "td");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "e-date-header-container");
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "e-date-header-wrap");
            builder.OpenElement(14, "table");
            builder.AddAttribute(15, "role", "presentation");
            builder.AddAttribute(16, "class", "e-schedule-table");
            builder.OpenComponent<ColGroupRender>(17);
            // The column group is sized from the last column level, so colLevels must already be
            // filled by OnParametersSetAsync before the first render.
            builder.AddComponentParameter(18, "LastLevel", colLevels[colLevels.Count - 1]);
            builder.CloseComponent();
            builder.OpenElement(20, "tbody");
            // One header row per column level, from the coarsest level at the top to the
            // individual date cells at the bottom.
            for (var level = 0; level < colLevels.Count; level++)
            {
                builder.OpenElement(21, "tr");
                for (var index = 0; index < colLevels[level].Count; index++)
                {
                    builder.OpenComponent<ScheduleCell<TValue>>(22);
                    builder.AddComponentParameter(23, "Td", colLevels[level][index]);
                    builder.AddComponentParameter(24, "DateFormat", dayNameFormat);
                    builder.CloseComponent();
                }
                builder.CloseElement();
            }
            // Closes tbody, inner table, wrap div, container div, cell and header row, in that
            // order.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Content row
            builder.OpenElement(26, "tr");
            // Also requires a rendered resource list, because TimelineResource iterates over it.
            if (isResourceEnabled && Parent.ResourceBase.RenderedResource != null)
            {
                builder.OpenElement(27, "td");
                builder.OpenComponent<TimelineResource<TValue>>(28);
                builder.AddComponentParameter(29, "RenderedResource", Parent.ResourceBase.RenderedResource);
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.OpenElement(30, "td");
            builder.OpenElement(31, "div");
            builder.AddAttribute(32, "class", "e-content-wrap");
            builder.OpenElement(33, "table");
            builder.AddAttribute(34, "role", "grid");
            builder.AddAttribute(35, "class", classNamesContent);
            builder.OpenComponent<ColGroupRender>(36);
            builder.AddComponentParameter(37, "LastLevel", colLevels[colLevels.Count - 1]);
            builder.CloseComponent();
            builder.OpenElement(39, "tbody");
            builder.AddAttribute(40, "role", "rowgroup");
            // Rows are matched to RenderedResource by index, which holds because rowCount was
            // taken from that same list's count.
            for (var row = 0; row < contentSlots.Count; row++)
            {
                string rowClass = string.Empty;
                if (isResourceEnabled && Parent.ResourceBase.RenderedResource != null)
                {
                    rowClass = Parent.ResourceBase.RenderedResource[row].InternalFields.HiddenRowClass;
                }
                builder.OpenElement(41, "tr");
                builder.AddAttribute(42, "class", rowClass);
                for (var col = 0; col < contentSlots[row].Count; col++)
                {
                    CellData cell = contentSlots[row][col];
                    builder.OpenElement(43, "td");
                    // ClassName here is the list produced by SetWorkCellClass for this slot.
                    builder.AddAttribute(44, "class", string.Join(" ", cell.ClassName.ToArray()));
                    // Date is dereferenced with .Value, so every content slot must carry a date;
                    // the attribute is the date converted by GetMilliSeconds.
                    builder.AddAttribute(45, "data-date", GetMilliSeconds(cell.Date.Value).ToString());
                    builder.AddAttribute(46, "colspan", cell.ColSpan?.ToString());
                    builder.AddAttribute(47, "data-group-index", cell.GroupIndex?.ToString());
                    // The user cell template is rendered inside the cell, with the cell's type,
                    // date and group index as context.
                    if (Parent.ActiveViewOptions.CellTemplate != null)
                    {
                        TemplateContext context = new TemplateContext
                        {
                            Type = cell.Type,
                            Date = cell.Date.Value,
                            GroupIndex = cell.GroupIndex
                        };
                        builder.AddContent(48, Parent.ActiveViewOptions.CellTemplate(context));
                    }
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            // The event table sits inside the content wrapper after the grid, and its instance is
            // captured so DataReady and OnParametersSetAsync can drive it directly.
            builder.OpenComponent<TimelineEventTable<TValue>>(50);
            builder.AddComponentReferenceCapture(51, value => EventTableRef = (TimelineEventTable<TValue>)value);
            builder.CloseComponent();
            // The non-short-circuit & gives the same result as && here because both operands are
            // plain booleans.
            if (ActiveViewOptions.AllowVirtualScrolling & isResourceEnabled)
            {
                builder.AddMarkupContent(52, "<div class=\"e-virtual-track\"></div>");
            }
            // Closes the content wrapper div, content cell, content row, outer tbody, outer table
            // and root div.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Invoked when the component has received its initial parameters from its parent in the render tree, and the incoming values have been assigned to properties.
        /// </summary>
        protected override void OnInitialized()
        {
            base.OnInitialized();
            // Registers this view as the parent's active view, giving the parent a reference to
            // this instance.
            Parent.ActiveView = this;
        }
        /// <summary>
        /// Invoked when the parameters are set for the timeline month view component
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            // Reference comparison: only a different options object triggers recomputation and a
            // data refresh.
            if (ActiveViewOptions != null && ActiveViewOptions != activeViewOptions)
            {
                activeViewOptions = ActiveViewOptions;
                List<string> tableClass = new List<string> { "e-table-wrap", "e-timeline-month-view", "e-current-panel" };
                List<string> content = new List<string> { "e-schedule-table", "e-content-table" };

                if (ActiveViewOptions.Group.ByDate)
                    AddOrSkip(tableClass, "e-by-date");
                // Unlike the check in BuildRenderTree, this does not require resources to be
                // loaded yet.
                var isResourceEnabled = ActiveViewOptions.Group.Resources != null && ActiveViewOptions.Group.Resources.Length > 0 && !Parent.UIStateValues.IsGroupAdaptive;
                // Resets HideNonWorkingDays on the shared options object each time new options
                // arrive, before the dates are generated.
                ActiveViewOptions.Group.HideNonWorkingDays = false;
                // With virtual scrolling, the resource base computes its rendered count first, so
                // that the later GetRowCount call reads the reduced rendered set.
                if (ActiveViewOptions.AllowVirtualScrolling & isResourceEnabled)
                {
                    AddOrSkip(tableClass, "e-virtual-scroll");
                    AddOrSkip(content, "e-virtual-relative");
                    AddOrSkip(content, "e-auto-height");
                    Parent.ResourceBase.SetRenderedCount();
                }
                if (Parent.EnableAutoRowHeight && Parent.EventSettings.IgnoreWhitespace)
                {
                    AddOrSkip(tableClass, "e-ignore-whitespace");
                }
                // The wrapper classes are fixed here; the auto-height check below only affects the
                // content table classes.
                classNames = string.Join(" ", tableClass.ToArray());
                if (Parent.EnableAutoRowHeight & isResourceEnabled)
                {
                    AddOrSkip(content, "e-auto-height");
                }
                classNamesContent = string.Join(" ", content.ToArray());

                // Example: with Interval 3, startDate is day 1 of the selected month and endDate
                // is the last day of the month two months later.
                var startDate = new System.DateTime(Parent.SelectedDate.Year, Parent.SelectedDate.Month, 1);
                var endDate = LastDateOfMonth(startDate.AddMonths(Parent.ActiveViewOptions.Interval-1));
                monthDates = new Dictionary<string, System.DateTime>();
                monthDates.Add("Start", startDate);
                monthDates.Add("End", endDate);
                // The order below matters: column levels need RenderDates, GetContentSlots needs
                // both colLevels and rowCount, and the header update follows the new dates.
                RenderDates = GenerateRenderDates(ActiveViewOptions.WorkDays);
                colLevels = GenerateColumnLevels();
                Parent.UpdateHeader();
                rowCount = GetRowCount();
                contentSlots = await GetContentSlots();
                dayNameFormat = GetDayNameFormat();
                // Unless the parent is already refreshing events, old appointments are cleared.
                // Yielding lets the new layout render before the data manager is asked to reload
                // data.
                if (!Parent.IsRefreshEvents)
                {
                    EventTableRef?.ClearAppointments();
                    await Task.Yield();
                    await Parent.EventBase.RefreshDataManager();
                }
            }
        }
        /// <summary>
        /// Handles the  data ready
        /// </summary>
        public async Task DataReady(IEnumerable<object> result, System.DateTime? date = null)
        {
            // A null result means no new data, so only a rerender follows; otherwise the events
            // are stored and processed by the parent's event base.
            if (result != null)
            {
                var events = result as IEnumerable<TValue>;
                Parent.EventBase.SetEventsData(events);
                await Parent.EventBase.ProcessData(Parent.EventBase.NonGenericConversion(events));
            }
            // Virtual-scroll mode is signalled to the event table only when virtual scrolling is
            // on and no new data was passed.
            var isVirtualScroll = ActiveViewOptions.AllowVirtualScrolling && result == null;
            // If the event table has not been captured yet, this view is rerendered first so the
            // table is created and captured, then retried after a yield; if it is still null,
            // nothing more happens.
            if (EventTableRef != null)
            {
                await EventTableRef.CallStateHasChanged(isVirtualScroll);
            }
            else
            {
                await InvokeAsync(StateHasChanged);
                await Task.Yield();
                await (EventTableRef?.CallStateHasChanged(isVirtualScroll) ?? Task.CompletedTask);
            }
            await Task.CompletedTask;
        }

        /// <summary>
        /// Generates the render dates
        /// </summary>
        public List<System.DateTime> GenerateRenderDates(int[] workDays = null)
        {
            // Walks every day from the first of the selected month up to GetMonthEnd inclusive.
            // All days are kept when ShowWeekend is true, otherwise only days that IsWorkDay
            // accepts for workDays; a 31-day month with Interval 1 and ShowWeekend yields 31
            // dates.
            List<System.DateTime> renderDates = new ();
            var currentDate = Parent.SelectedDate.Date;
            var start = GetMonthStart(currentDate);
            var end = GetMonthEnd(currentDate);
            // The do-while always tests the start date once; with Interval 0, end falls before
            // start, so the loop runs exactly one time.
            do
            {
                if (ActiveViewOptions.ShowWeekend)
                {
                    renderDates.Add(start);
                }
                else if (IsWorkDay(start, workDays))
                {
                     renderDates.Add(start);
                }
                start = start.AddDays(1);
            } while (start <= end);
            return renderDates;
        }
        /// <summary>
        /// Calculates the month end date based on the current-date value provided.
        /// </summary>
        public System.DateTime GetMonthEnd(System.DateTime currentDate )
        {
            // Interval - 1 extra months are added to the first of the month before taking its last
            // day, so Interval 1 returns the end of the same month.
            System.DateTime date = new System.DateTime(currentDate.Year, currentDate.Month, 1);
            return LastDateOfMonth(date.AddMonths(Parent.ActiveViewOptions.Interval-1)) ;
        }

        /// <summary>
        /// Handles the get row count
        /// </summary>
        public int GetRowCount()
        {
            // When resources are grouped and loaded, CreateResourceColumn fills RenderedResource
            // before its count is read; in every other case one row is used.
            var isResourceEnabled = this.Parent.ActiveViewOptions.Group.Resources != null && this.Parent.ActiveViewOptions.Group.Resources.Length > 0 && !Parent.UIStateValues.IsGroupAdaptive;
            if (isResourceEnabled && Parent.ResourceCollection.Count > 0)
            {
                Parent.ResourceBase.CreateResourceColumn();
                return Parent.ResourceBase.RenderedResource.Count;
            }

            return 1; // Return default
        }

        /// <summary>
        /// Handles the get date slots
        /// </summary>
        public List<CellData> GetDateSlots(List<System.DateTime> renderDates, int[] workDays, string start = null, string end = null)
        {
            // Builds one date header cell per render date, each one column wide and carrying the
            // given work days.
            List<CellData> slotCollection = new();
            foreach (var dates in renderDates)
            {
                slotCollection.Add(new CellData
                {
                    Date = dates,
                    Type = ElementType.DateHeader,
                    ClassName = new List<string>() { "e-header-cells" },
                    ColSpan = 1,
                    WorkDays = workDays,
                });
                // Compared against the local machine's current date, so the highlighted day
                // follows the server or client clock.
                if (dates.Date == System.DateTime.Today.Date)
                {
                    slotCollection.Last().ClassName.Add("e-current-day");
                }
            }
            return slotCollection;
        }
        /// <summary>
        /// Handles the generate column levels
        /// </summary>
        public List<List<CellData>> GenerateColumnLevels()
        {
            // Generates the date column levels
            List<CellData> dateSlots = GetDateSlots(RenderDates, ActiveViewOptions.WorkDays);
            // The date slots always form the first level; resource and custom header processing
            // may then change or replace the list.
            List<List<CellData>> columnLevels = new();
            List<CellData> monthSlots = new();
            columnLevels.Add(dateSlots);
            // Generate the resource column levels
            if (Parent.ScheduleResources?.Count > 0 && Parent.ResourceCollection.Count > 0 &&
                 Parent.ResourceBase?.ResourceCollection?.Count == 0)
            {
                Parent.SetGroupAdaptive();
                Parent.ResourceBase.SetResourceCollection();
            }
            if (Parent.ActiveViewOptions.Group.Resources != null && Parent.ActiveViewOptions.Group.Resources.Length > 0 && Parent.ResourceCollection.Count > 0)
            {
                // Resource levels are built from the date slots, passing whether the view is not
                // in adaptive group mode.
                Parent.ResourceBase.GenerateResourceLevels(dateSlots, !Parent.UIStateValues.IsGroupAdaptive);
            }

            if (Parent.ActiveViewOptions.HeaderRows.Count > 0)
            {
                // Generates the header rows
                TimelineHeaderRows headerRows = new TimelineHeaderRows(ActiveViewOptions.HeaderRows, RenderDates);
                // Custom header rows replace the whole level list with the one TimelineHeaderRows
                // generates from the date slots and first day of week.
                columnLevels = headerRows.GenerateColumnLevels(dateSlots, monthSlots, Parent.FirstDayOfWeek);
            }
            if (Parent.UIStateValues.IsGroupAdaptive)
            {
                // In adaptive group mode, each bottom-level cell takes the single group index
                // currently shown.
                columnLevels.Last().ForEach(x => x.GroupIndex = Parent.UIStateValues.GroupIndex);
            }
            return columnLevels;
        }
        /// <summary>
        /// Gets the content slots
        /// </summary>
        public async Task<List<List<CellData>>> GetContentSlots()
        {
            // For each row, clones the bottom-level header cells so per-row changes never alter
            // the header, then creates a MonthCells slot per date.
            List<List<CellData>> slotDates = new();
            bool isResource = (Parent.ActiveViewOptions.Group.Resources != null && Parent.ActiveViewOptions.Group.Resources.Length > 0) &&
                !Parent.UIStateValues.IsGroupAdaptive && Parent.ResourceCollection.Count > 0;
            for (var row = 0; row < rowCount; row++)
            {
                // Clone is cast with as, so each element must be a CellData.
                List<CellData> dateSlot = colLevels.Last().Select(x => x.Clone() as CellData).ToList();
                CellData resLevel = new CellData();
                int[] workDays = ActiveViewOptions.WorkDays;
                if (isResource)
                {
                    resLevel = Parent.ResourceBase.RenderedResource[row];
                    // A resource's own work-days field overrides the view's WorkDays; when it is
                    // missing or not an int array, the view's setting is kept.
                    workDays = Parent.GetObject(resLevel.Resource.WorkDaysField, resLevel.ResourceData) as int[] ?? workDays;
                }
                foreach (var slot in dateSlot)
                {
                    if (isResource)
                    {
                        slot.WorkDays = workDays;
                        // The slot shares the resource's class list, but SetWorkCellClass only
                        // reads it for e-parent-node and then assigns a new list, so the
                        // resource's list is left unchanged.
                        slot.ClassName = resLevel.ClassName;
                        slot.GroupIndex = resLevel.GroupIndex;
                        slot.GroupOrder = resLevel.GroupOrder;
                    }
                    CellData slotData = new()
                    {
                        Date = slot.Date,
                        ColSpan = slot.ColSpan,
                        GroupIndex = slot.GroupIndex,
                        WorkDays = slot.WorkDays ?? workDays,
                        Type = ElementType.MonthCells,
                        ClassName = slot.ClassName
                    };
                    // Rows are filled in order, so on the first cell of each row the count equals
                    // the row index and a new list is appended for it.
                    if (slotDates.Count < rowCount)
                    {
                        slotDates.Add(new List<CellData>());
                    }
                    await SetWorkCellClass(slotData);
                    slotDates[row].Add(slotData);
                }
            }
            return slotDates;
        }
        /// <summary>
        /// Replaces the slot's classes with a new list. e-work-cells is always added;
        /// e-disable-dates is added outside the schedule's min and max dates;
        /// e-resource-group-cells is added, with a type change, for parent resource rows;
        /// e-work-days is added on highlighted work days. Any classes from the render-cell handler
        /// are added last.
        /// </summary>
        private async Task SetWorkCellClass(CellData slotData)
        {
            slotData.Type = ElementType.MonthCells;
            var cssClass = new List<string>();
            cssClass.Add("e-work-cells");
            if (slotData.Date is not null && !IsMinMaxDate(slotData.Date.Value, Parent.MinDate, Parent.MaxDate))
                cssClass.Add("e-disable-dates");
            if (slotData.ClassName.Contains("e-parent-node")) {
                cssClass.Add("e-resource-group-cells");
                slotData.Type = ElementType.ResourceGroupCells;
            }
            if (Parent.WorkHours.Highlight && slotData.Date is not null)
            {
                if (IsWorkDay(slotData.Date.Value, slotData.WorkDays))
                    AddOrSkip(cssClass, "e-work-days");
            }
            // raise the render cell event here
            if (Parent.Delegates?.OnRenderCell.HasDelegate == true)
            {
                // The handler receives the final cell type, so parent resource rows are reported
                // as ResourceGroupCells.
                RenderCellEventArgs eventData = new RenderCellEventArgs
                {
                    Date = slotData.Date.Value,
                    ElementType = slotData.Type,
                    GroupIndex = slotData.GroupIndex
                };
                await Parent.Delegates.OnRenderCell.InvokeAsync(eventData);
                if (eventData.CssClasses?.Count > 0)
                {
                    cssClass.AddRange(eventData.CssClasses);
                }
            }
            slotData.ClassName = cssClass;
        }

        /// <summary>
        /// Calculates the month start date based on the current-date value provided.
        /// </summary>
        public System.DateTime GetMonthStart(System.DateTime currentDate)
        {
            // Day 1 of the given date's month, with the time part dropped.
            return new System.DateTime(currentDate.Year, currentDate.Month, 1);
        }

        /// <summary>
        /// Handles the get Day name format based on IsAdaptive value
        /// </summary>
        public string GetDayNameFormat()
        {
            // Narrow day names are used in adaptive layout, abbreviated ones otherwise.
            return Parent.IsAdaptive ? "Narrow" : "Abbreviated";
        }
        /// <summary>
        /// Handles the get group index
        /// </summary>
        public int GetGroupIndex(object resourceId, int levelIndex, Resource resources)
        {
            // Looks up the data item whose id equals resourceId at the given resource level, then
            // finds the cell holding that same item. The search uses expanded resources under
            // virtual scrolling without adaptive grouping, and the last resource level otherwise.
            // Returns that cell's group index, or -1 when no cell matches.
            CellData resEvent = new CellData();
            Resource resourceData = Parent.ResourceBase.ResourceCollection[levelIndex];
            var resource = resourceData?.DataSource.FirstOrDefault(x => Parent.GetObject(resourceData.IdField, x).Equals(resourceId));
            if (Parent.ActiveViewOptions.AllowVirtualScrolling && !Parent.UIStateValues.IsGroupAdaptive)
                resEvent = Parent.ResourceBase.ExpandedResources.FirstOrDefault(data => data.ResourceData == resource);
            else
                resEvent = Parent.ResourceBase.LastResourceLevel.FirstOrDefault(data => data.ResourceData == resource);
            return (resEvent == null) ? -1 : resEvent.GroupIndex.Value;
        }
        /// <summary>
        /// Handles get cell data
        /// </summary>
        public CellData GetCellData(int rowIndex, int colIndex)
        {
            // Returns the rendered resource for the row, or null when the row index is beyond the
            // rendered list.
            if (Parent.ResourceBase?.RenderedResource != null && Parent.ResourceBase.RenderedResource.Count > rowIndex)
                return Parent.ResourceBase.RenderedResource[rowIndex];
            // when no resource cell exists for the row, we need to return null.
            return null;
        }
        /// <summary>
        /// Calls the StateHasChanged process based on the requirement
        /// </summary>
        public async Task CallStateHasChanged()
        {
            // After a resource scroll, rebuilds the rows for the newly rendered resource set,
            // clears the scroll flag and adds the virtual mask class once when enabled, then
            // rerenders.
            if (Parent.IsResourceScroll)
            {
                rowCount = Parent.ResourceBase.RenderedResource.Count;
                contentSlots = await GetContentSlots();
                Parent.IsResourceScroll = false;
                if (activeViewOptions.EnableVirtualMask && !classNames.Split(' ').Contains("e-virtual-mask"))
                    classNames += " e-virtual-mask";
            }
            await InvokeAsync(StateHasChanged);
        }
    }
}
