/*
 * Renders a scheduler timeline view as a Blazor component: an outer table whose first row holds
 * the stacked date, time and custom header levels and whose second row holds an optional resource
 * column, a grid of work cells and a child event table. When a different ActiveView object
 * arrives, OnParametersSetAsync rebuilds the CSS class strings, then RenderDates, then colLevels
 * (which also fills timeSlots), then contentSlots, and these fields must be produced in that order
 * because each step reads the previous one. BuildRenderTree only reads this shared state.
 * DataReady hands fetched events to the parent's event base and asks the captured event table to
 * redraw, and CallStateHasChanged rebuilds the content rows after a resource scroll.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Schedule.Internal;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Timeline div structure builder
    /// </summary>
    public class TimelineView<TValue> : ComponentBase, IRenderer
    {
        /// <summary>
        /// Multiplied by the view Interval to get how many days the week views scan, for example an
        /// Interval of 2 scans 14 consecutive days from the first day of the week.
        /// </summary>
        private const int WEEK_LENGTH = 7;
        /// <summary>
        /// Defaults that OnParametersSetAsync replaces with Parent.WorkHours when it is set; they
        /// also serve as the fallback hours for resources that define none.
        /// </summary>
        private string workStart = "09:00";
        private string workEnd = "18:00";
        /// <summary>
        /// Assigned by the reference capture in BuildRenderTree, so it stays null until the first
        /// render; DataReady checks for that case.
        /// </summary>
        private TimelineEventTable<TValue>? EventTableRef;
        /// <summary>
        /// Empty cell rendered above the resource column so the date header lines up with the
        /// content grid beneath it.
        /// </summary>
        private CellData? leftIndent = new CellData { Type = ElementType.EmptyCells };
        private string classNames = string.Empty;
        private string classNamesContent = string.Empty;
        /// <summary>
        /// One-shot flag consumed by ShouldRender; setting it to false suppresses only the next
        /// render.
        /// </summary>
        private bool shouldRender;

        /// <summary>
        /// ComponentBased Instance pointing to the Schedule
        /// </summary>
        [CascadingParameter]
        private SfSchedule<TValue>? Parent { get; set; }

        /// <summary>
        /// Option to represent active view
        /// </summary>
        [Parameter]
        public ActiveView? ActiveViewOptions { get; set; }

        /// <summary>
        /// Previously applied view options
        /// </summary>
        private ActiveView activeViewOptions { get; set; } = null!;

        /// <summary>
        /// Represents dates with respect to View and Interval from <see cref="SfSchedule{T}.SelectedDate"/>
        /// </summary>
        public List<DateTime> RenderDates { get; set; }

        /// <summary>
        /// Header levels
        /// </summary>
        public List<List<CellData>> colLevels { get; set; }

        /// <summary>
        /// One entry per column of the last header level, with the same index as the content
        /// column; GenerateContentSlots takes each cell's Date from it and SetWorkCellClass reads
        /// its First flag.
        /// </summary>
        private List<TimeSlotData> timeSlots { get; set; }

        /// <summary>
        /// One list of cells per rendered resource row when resources are grouped, otherwise a
        /// single row.
        /// </summary>
        private List<List<CellData>> contentSlots { get; set; }

        /// <summary>
        /// Depends on colLevels holding at least one level and on contentSlots being built, which
        /// OnParametersSetAsync does before the first render completes.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(1001, "div");
            __builder.AddAttribute(1002, "class", classNames);
            __builder.OpenElement(1003, "table");
            __builder.AddAttribute(1004, "role", "presentation");
            __builder.AddAttribute(1005, "class", "e-schedule-table e-outer-table");
            __builder.OpenElement(1006, "tbody");

            // Computed again on every render, so a change in adaptive grouping or in the resource
            // count takes effect on the next render.
            var showResource = ActiveViewOptions!.Group.Resources != null && ActiveViewOptions.Group.Resources.Length > 0 && !Parent!.UIStateValues.IsGroupAdaptive && Parent.ResourceCollection.Count > 0;
            __builder.OpenElement(1007, "tr");
            
            if (showResource)
            {
                __builder.OpenComponent<Syncfusion.Blazor.Schedule.Internal.ScheduleCell<TValue>>(1008);
                __builder.AddComponentParameter(1009, "Td", leftIndent);
                __builder.CloseComponent();
            }
            
            __builder.OpenElement(1010, "td");
            __builder.OpenElement(1011, "div");
            __builder.AddAttribute(1012, "class", "e-date-header-container");
            __builder.OpenElement(1013, "div");
            __builder.AddAttribute(1014, "class", "e-date-header-wrap");
            __builder.OpenElement(1015, "table");
            __builder.AddAttribute(1016, "role", "presentation");
            __builder.AddAttribute(1017, "class", "e-schedule-table");
            __builder.OpenComponent<ColGroupRender>(1018);
            // Passes the finest header level so the column group has one column per leaf header
            // cell, and the content table below reuses the same level to keep the two tables
            // aligned.
            __builder.AddComponentParameter(1019, "LastLevel", colLevels[colLevels.Count - 1]);
            __builder.CloseComponent();
            __builder.AddMarkupContent(1020, "\r\n                                    ");

            __builder.OpenElement(1021, "tbody");
            // Each header level becomes one row, for example with the time scale on, row 0 holds
            // date cells spanning several columns and row 1 holds the individual time cells.
            for (int r = 0; r < colLevels.Count; r++)
            {
                __builder.OpenElement(1022, "tr");
                __builder.AddAttribute(1023, "class", "e-header-row");
                for (int d = 0; d < colLevels[r].Count; d++)
                {
                    __builder.OpenComponent<Syncfusion.Blazor.Schedule.Internal.ScheduleCell<TValue>>(1024);
                    __builder.AddComponentParameter(1025, "Td", colLevels[r][d]);
                    __builder.CloseComponent();
                }
                __builder.CloseElement();
            }
            // Closes the inner tbody, table and two wrapper divs, then the header td and the first
            // outer row.
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();

            __builder.CloseElement();
            __builder.CloseElement();
            
            __builder.AddMarkupContent(1026, "\r\n                ");
            
            __builder.OpenElement(1027, "tr");
            
            // The resource column also needs RenderedResource to exist, which the content loop
            // below relies on too.
            if (showResource && Parent!.ResourceBase.RenderedResource != null)
            {
                __builder.OpenElement(1028, "td");
                __builder.OpenComponent<Syncfusion.Blazor.Schedule.Internal.TimelineResource<TValue>>(1029);
                __builder.AddComponentParameter(1030, "RenderedResource", Parent.ResourceBase.RenderedResource);
                __builder.CloseComponent();
                __builder.CloseElement();
            }
            
            __builder.OpenElement(1031, "td");
            __builder.OpenElement(1032, "div");
            __builder.AddAttribute(1033, "class", "e-content-wrap");
            __builder.OpenElement(1034, "table");
            __builder.AddAttribute(1035, "role", "grid");
            __builder.AddAttribute(1036, "class", classNamesContent);
            __builder.OpenComponent<ColGroupRender>(1037);
            __builder.AddComponentParameter(1038, "LastLevel", colLevels[colLevels.Count - 1]);
            __builder.CloseComponent();
            __builder.AddMarkupContent(1039, "\r\n                                ");
            __builder.OpenElement(1040, "tbody");
            __builder.AddAttribute(1041, "role", "rowgroup");
            // With resources shown, row i is paired with RenderedResource[i], so contentSlots must
            // not hold more rows than RenderedResource.
            for (int i = 0; i < contentSlots.Count; i++)
            {
                var hiddenRow = string.Empty;

                if (showResource && Parent!.ResourceBase.RenderedResource != null)
                {
                    // Uses the resource's hidden-row class so the row for that resource can be
                    // styled as hidden.
                    hiddenRow = Parent.ResourceBase.RenderedResource[i].InternalFields.HiddenRowClass;
                }
                
                __builder.OpenElement(1042, "tr");
                __builder.AddAttribute(1043, "class", hiddenRow);
                for (int c = 0; c < contentSlots[i].Count; c++)
                {
                    var data = contentSlots[i][c];
                    __builder.OpenElement(1044, "td");
                    // Cell classes come from SetWorkCellClass, joined with spaces into one
                    // attribute value.
                    __builder.AddAttribute(1045, "class", string.Join(" ", data.ClassName.ToArray()));
                    // Casts Date to DateTime, so every content cell needs a date; the value is the
                    // millisecond form returned by ScheduleUtils.GetMilliSeconds.
                    __builder.AddAttribute(1046, "data-date", ScheduleUtils.GetMilliSeconds((DateTime)data.Date!).ToString());
                    // Blazor leaves out an attribute whose value is null, so colspan and
                    // data-group-index appear only when the cell has those values.
                    __builder.AddAttribute(1047, "colspan", data.ColSpan.HasValue ? data.ColSpan.GetValueOrDefault().ToString() : null);
                    __builder.AddAttribute(1048, "data-group-index", data.GroupIndex.HasValue ? data.GroupIndex.GetValueOrDefault().ToString() : null);
                    
                    // The cell template is read from the parent's ActiveViewOptions rather than
                    // from this component's parameter.
                    if (Parent!.ActiveViewOptions!.CellTemplate != null)
                    {
                        var context = new TemplateContext() { Type = data.Type, Date = (DateTime)data.Date!, GroupIndex = data.GroupIndex };
                        __builder.AddContent(1049, Parent.ActiveViewOptions.CellTemplate(context));
                    }

                    __builder.CloseElement();
                }

                __builder.CloseElement();
            }
            
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(1050, "\r\n                            ");
            __builder.OpenComponent<Syncfusion.Blazor.Schedule.Internal.TimelineEventTable<TValue>>(1051);
            // Stores the rendered event table so DataReady and OnParametersSetAsync can call it
            // directly.
            __builder.AddComponentReferenceCapture(1052, (__value) => {
                EventTableRef = (Syncfusion.Blazor.Schedule.Internal.TimelineEventTable<TValue>)__value;
            }
);
            __builder.CloseComponent();
            
            // The track div is added only when virtual scrolling and the resource column are both
            // active, the same condition under which OnParametersSetAsync adds the virtual scroll
            // classes.
            if (ActiveViewOptions!.AllowVirtualScrolling && showResource)
            {
                __builder.AddMarkupContent(1053, "<div class=\"e-virtual-track\"></div>");
            }
            
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();

            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
        }

        /// <inheritdoc/>
        protected override void OnInitialized()
        {
            base.OnInitialized();
            // Registers this component as the Schedule's ActiveView as soon as it is created,
            // before any parameters are processed.
            Parent!.ActiveView = this;
        }

        /// <inheritdoc/>
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            // Compares references, so passing the same options object again, even after changing
            // it, does not rebuild the layout.
            if (ActiveViewOptions != null && ActiveViewOptions != activeViewOptions)
            {
                activeViewOptions = ActiveViewOptions;
                this.shouldRender = true;
                List<string> classList = new List<string>() { "e-table-wrap", "e-timeline-view" };
                List<string> contentClassList = new List<string>() { "e-schedule-table", "e-content-table" };
                // Starts from the base wrapper classes and adds the class that
                // ScheduleUtils.GetViewClass gives for the view option.
                ScheduleUtils.AddOrSkip(classList, ScheduleUtils.GetViewClass(ActiveViewOptions.Option));


                ScheduleUtils.AddOrSkip(classList, "e-current-panel");
                if (ActiveViewOptions.TimeScale.Enable == false)
                {
                    ScheduleUtils.AddOrSkip(classList, "e-timescale-disable");
                }

                // Unlike the check in BuildRenderTree, this one does not require
                // ResourceCollection to be non-empty.
                var showResource = ActiveViewOptions.Group.Resources != null && ActiveViewOptions.Group.Resources.Length > 0 && !Parent!.UIStateValues.IsGroupAdaptive;
                // Timeline views always set HideNonWorkingDays to false on the group settings.
                ActiveViewOptions.Group.HideNonWorkingDays = false;
                if (ActiveViewOptions.AllowVirtualScrolling && showResource)
                {
                    ScheduleUtils.AddOrSkip(classList, "e-virtual-scroll");
                    ScheduleUtils.AddOrSkip(contentClassList, "e-virtual-relative");
                    ScheduleUtils.AddOrSkip(contentClassList, "e-auto-height");
                    // With virtual scrolling, the resource base works out how many resources to
                    // render before the content rows are built from RenderedResource.
                    Parent!.ResourceBase.SetRenderedCount();
                }

                if (Parent!.EnableAutoRowHeight && Parent.EventSettings.IgnoreWhitespace)
                {
                    ScheduleUtils.AddOrSkip(classList, "e-ignore-whitespace");
                }

                // The wrapper class string is fixed here; the auto-height check that follows
                // changes only the content table classes.
                classNames = string.Join(" ", classList.ToArray());
                if (Parent.EnableAutoRowHeight && showResource)
                {
                    ScheduleUtils.AddOrSkip(contentClassList, "e-auto-height");
                }

                classNamesContent = string.Join(" ", contentClassList.ToArray());
                if (Parent != null && Parent.WorkHours != null)
                {
                    workStart = Parent.WorkHours.Start;
                    workEnd = Parent.WorkHours.End;
                }

                // Order matters here: GenerateColumnLevels reads RenderDates, GenerateContentSlots
                // reads colLevels and the timeSlots that GenerateColumnLevels sets, and the header
                // is updated once the levels exist.
                RenderDates = GenerateRenderDates(ActiveViewOptions.WorkDays);
                colLevels = GenerateColumnLevels();
                Parent.UpdateHeader();
                contentSlots = await GenerateContentSlots();
                // Unless events are already being refreshed, clears the shown appointments,
                // yields, and reloads data through the data manager; shouldRender is then set to
                // false, so the render that follows this method is skipped and DataReady drives
                // the update.
                if (!Parent.IsRefreshEvents)
                {
                    EventTableRef?.ClearAppointments();
                    // Makes the method return an incomplete task here, which gives Blazor a point
                    // to render the new layout and capture EventTableRef before the data is
                    // loaded.
                    await Task.Yield();
                    await Parent.EventBase.RefreshDataManager();
                    this.shouldRender = false;
                }
            }
        }
        /// <summary>
        /// Returns the current flag and resets it to true, so a false value blocks exactly one
        /// render.
        /// </summary>
        protected override bool ShouldRender()
        {
            bool temp = this.shouldRender;
            this.shouldRender = true;
            return temp;
            }

        /// <summary>
        /// Represents data to moved render and data past and next month of actual rendering dates
        /// </summary>
        public async Task DataReady(IEnumerable<object> result, DateTime? date = null)
        {
            if (result != null)
            {
                // Events are accepted as TValue items and pushed through SetEventsData and
                // ProcessData before the event table redraws.
                var resultEvent = result as IEnumerable<TValue>;
                Parent!.EventBase.SetEventsData(resultEvent);
                await Parent.EventBase.ProcessData(Parent.EventBase.NonGenericConversion(resultEvent!, false, false));
}

            // True only when virtual scrolling is on and no new data was passed, for example when
            // DataReady is called just to redraw after a scroll.
            var isVirtualScroll = ActiveViewOptions!.AllowVirtualScrolling && result == null;
            if (EventTableRef != null)
            {
                await EventTableRef.CallStateHasChanged(isVirtualScroll);
            }
            else
            {
                // When the event table has not been captured yet, this component renders first and
                // then yields so the reference capture can run; if it is still null afterwards, no
                // event redraw happens.
                await InvokeAsync(StateHasChanged);
                await Task.Yield();
                if (EventTableRef != null)
                {
                    await EventTableRef.CallStateHasChanged(isVirtualScroll);
                }
            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// Represents particular method to refresh calling instance
        /// </summary>
        public async Task CallStateHasChanged()
        {
            // After a resource scroll, the content rows are rebuilt for the resources now
            // rendered, the flag is cleared, and the virtual mask class is added once.
            if (Parent!.IsResourceScroll)
            {
                contentSlots = await GenerateContentSlots();
                Parent!.IsResourceScroll = false;
                // Splitting on spaces checks for the whole class name, so repeated scrolls do not
                // append it more than once.
                if (ActiveViewOptions!.EnableVirtualMask && !classNames.Split(' ').Contains("e-virtual-mask"))
                {
                    classNames += " e-virtual-mask";
                }
            }
            
            StateHasChanged();
        }

        /// <summary>
        /// Represents dates with respect to View and Interval from <see cref="SfSchedule{T}.SelectedDate"/>
        /// </summary>
        public List<DateTime> GenerateRenderDates(int[]? workDays = null)
        {
            var renderDates = new List<DateTime>();
            // The week views scan whole weeks from the first day of the week, while other timeline
            // views count days forward from the selected date until Interval dates are kept.
            if (Parent!.CurrentView == View.TimelineWeek)
            {
                var fDate = ScheduleUtils.GetWeekFirstDate(Parent.SelectedDate.Date, ActiveViewOptions!.FirstDayOfWeek);
                var length = WEEK_LENGTH * ActiveViewOptions.Interval;
                for (int i = 0; i < length; i++)
                {
                    // For example, with an Interval of 1, ShowWeekend false and work days Monday
                    // to Friday, 7 days are scanned and 5 are kept.
                    if (ActiveViewOptions.ShowWeekend)
                    {
                        renderDates.Add(fDate);
                    }
                    else if (ScheduleUtils.IsWorkDay(fDate, workDays))
                    {
                        renderDates.Add(fDate);
                    }

                    fDate = fDate.AddDays(1);
                }
            }
            else if (Parent.CurrentView == View.TimelineWorkWeek)
            {
                var fDate = ScheduleUtils.GetWeekFirstDate(Parent.SelectedDate.Date, ActiveViewOptions!.FirstDayOfWeek);
                var length = WEEK_LENGTH * ActiveViewOptions.Interval;
                for (int i = 0; i < length; i++)
                {
                    // The work-week view keeps only work days, whatever the ShowWeekend setting.
                    if (ScheduleUtils.IsWorkDay(fDate, workDays))
                    {
                        renderDates.Add(fDate);
                    }

                    fDate = fDate.AddDays(1);
                }
            }
            else
            {
                // Starts from the selected date without aligning to a week, for example an
                // Interval of 3 from a Friday with weekends hidden gives Friday, Monday and
                // Tuesday.
                var fDate = Parent.SelectedDate.Date;
                do
                {
                    if (ActiveViewOptions!.ShowWeekend)
                    {
                        renderDates.Add(fDate);
                    }
                    else if (ScheduleUtils.IsWorkDay(fDate, workDays))
                    {
                        renderDates.Add(fDate);
                    }

                    fDate = fDate.AddDays(1);
                }
                while (ActiveViewOptions!.Interval != renderDates.Count);
            }

            return renderDates;
        }

        /// <summary>
        /// Represents header level cells
        /// </summary>
        public List<List<CellData>> GenerateColumnLevels()
        {
            // Level 0 holds one date header cell per render date, each carrying the view work days
            // and work hours.
            var dateSlots = GetDateSlots(RenderDates, ActiveViewOptions!.WorkDays, workStart, workEnd);
            var renderSlots = new List<List<CellData>> ();

            if (Parent!.ScheduleResources?.Count > 0 && Parent.ResourceCollection.Count > 0)
            {
                // If the resource base has no collection yet while the Schedule does, grouping
                // mode and the resource collection are set up before the resource levels are
                // generated.
                if (Parent.ResourceBase?.ResourceCollection?.Count == 0)
                {
                    Parent.SetGroupAdaptive();
                    Parent.ResourceBase.SetResourceCollection();
                }
            }

            if (ActiveViewOptions!.Group.Resources != null && ActiveViewOptions.Group.Resources.Length > 0 && Parent.ResourceCollection.Count > 0)
            {
                // Builds resource header levels from the date cells, and the resource column is
                // created only when grouping is not adaptive.
                Parent.ResourceBase.GenerateResourceLevels(dateSlots, (!Parent.UIStateValues.IsGroupAdaptive));
                if (!Parent.UIStateValues.IsGroupAdaptive)
                {
                    Parent.ResourceBase.CreateResourceColumn();
                }
}

            renderSlots.Add(dateSlots);
            var timeSlots = new List<CellData>();
            if (Parent.ActiveViewOptions!.TimeScale.Enable)
            {
                // Builds time cells under the date cells; GenerateTimeSlots also sets each date
                // cell's ColSpan to the number of slots per day.
                timeSlots = GenerateTimeSlots(renderSlots[renderSlots.Count - 1]);
                renderSlots.Add(timeSlots);
            }

            if (Parent.ActiveViewOptions!.HeaderRows.Count > 0)
            {
                // Custom header rows replace the whole list of levels with the levels built by
                // TimelineHeaderRows.
                var headerRowObj = new TimelineHeaderRows(ActiveViewOptions.HeaderRows, RenderDates);
                renderSlots = headerRowObj.GenerateColumnLevels(dateSlots, timeSlots, Parent.FirstDayOfWeek);
            }

            // The last level is the finest one and sets the columns of the content grid; First()
            // means it must contain at least one cell.
            var lastLevel = renderSlots[renderSlots.Count - 1];

            if (Parent.UIStateValues.IsGroupAdaptive)
            {
                // In adaptive grouping one resource is shown at a time, so every leaf cell gets
                // the Schedule's current group index.
                lastLevel.ForEach(x => x.GroupIndex = Parent.UIStateValues.GroupIndex);
            }

            // Leaf cells that are time slots are cloned with their First flag, while date-only
            // leaves produce slots that carry just the date.
            if (lastLevel.First() is TimeSlotData)
            {
                this.timeSlots = lastLevel.Select(x => x.Clone() as TimeSlotData).ToList();
            }
            else
            {
                this.timeSlots = lastLevel.Select(x => new TimeSlotData { Date = x.Date }).ToList();
            }

            return renderSlots;
        }

        /// <summary>
        /// Represents time cells
        /// </summary>
        public List<CellData> GenerateTimeSlots(List<CellData> dateSlots)
        {
            var timeScaleObj = new TimeScaleBase(ActiveViewOptions!);
            List<TimeSlotData> timeSlots = timeScaleObj.GetTimeSlotRows(workStart, workEnd);
            for (int i = 0; i < timeSlots.Count; i++)
            {
                var data = timeSlots[i];
                // The first slot of each group gets only e-time-slots and the others also get
                // e-time-cells.
                data.ClassName = !timeSlots[i].First ? new List<string>() { "e-time-cells", "e-time-slots" } : new List<string>() { "e-time-slots" };
            }

            var slots = new List<CellData>();
            foreach (var dateSlot in dateSlots)
            {
                // For example, if GetTimeSlotRows returns 4 slots and there are 3 date cells, each
                // date cell gets a colspan of 4 and 12 time cells are returned.
                dateSlot.ColSpan = timeSlots.Count;
                foreach (var slot in timeSlots)
                {
                    var timeCell = slot.Clone() as CellData;
                    // Each clone joins the date of its header cell with the time of day of the
                    // slot, so slots built once are reused for every date.
                    timeCell!.Date = dateSlot.Date!.Value.Date.Add(timeCell.Date!.Value.TimeOfDay);
                    slots.Add(timeCell);
                }
            }

            return slots;
        }

        /// <summary>
        /// Represents date cells
        /// </summary>
        public List<CellData> GetDateSlots(List<DateTime> renderDates, int[]? workDays, string workStartHour, string workEndHour)
        {
            // Hours are converted once and shared by every date cell.
            var startHour = ScheduleUtils.GetStartEndTime(workStartHour);
            var endHour = ScheduleUtils.GetStartEndTime(workEndHour);
            var slots = new List<CellData>();
            foreach (var render in renderDates)
            {
                slots.Add(
                    new CellData
                    {
                        Date = render,
                        Type = ElementType.DateHeader,
                        ClassName = new List<string> { "e-header-cells" },
                        ColSpan = 1,
                        WorkDays = workDays,
                        StartHour = startHour,
                        EndHour = endHour
                    });
            }

            return slots;
        }

        private async Task<List<List<CellData>>> GenerateContentSlots()
        {
            var slots = new List<List<CellData>>();
            // Content cells mirror the last header level column by column, so index j also points
            // into timeSlots.
            var lastLevel = colLevels[colLevels.Count - 1];
            // Work hours are highlighted by default when the Schedule has no WorkHours settings.
            var workHoursHighlight = Parent!.WorkHours?.Highlight ?? true;

            if (ActiveViewOptions!.Group.Resources != null && ActiveViewOptions.Group.Resources.Length > 0 && !Parent.UIStateValues.IsGroupAdaptive && Parent.ResourceCollection.Count > 0)
            {
                for (int i = 0; i < Parent.ResourceBase.RenderedResource.Count; i++)
                {
                    var lastLevelClone = lastLevel.Select(x => x.Clone() as CellData).ToList();
                    int j = 0;
                    var resLevel = Parent.ResourceBase.RenderedResource[i];
                    // Each resource may supply its own start and end hours through its fields,
                    // falling back to the view work hours when the value is not a string.
                    string startObj = (Parent.GetObject(resLevel.Resource.StartHourField, resLevel.ResourceData) as string) ?? workStart;
                    string endObj = (Parent.GetObject(resLevel.Resource.EndHourField, resLevel.ResourceData) as string) ?? workEnd;
                    var startHour = ScheduleUtils.GetStartEndTime(startObj);
                    var endHour = ScheduleUtils.GetStartEndTime(endObj);
                    foreach (var data in lastLevelClone)
                    {
                        data.StartHour = startHour;
                        data.EndHour = endHour;
                        data.WorkDays = resLevel.WorkDays;
                        // The resource's class list is set first so SetWorkCellClass can detect
                        // parent-node rows before it replaces ClassName.
                        data.ClassName = resLevel.ClassName;
                        data.GroupIndex = resLevel.GroupIndex;
                        data.GroupOrder = resLevel.GroupOrder;
                        // The date comes from timeSlots by column index, which only works while
                        // each row has as many cells as timeSlots.
                        data.Date = timeSlots[j].Date;
                        await SetWorkCellClass(data!, j, workHoursHighlight);
                        j += 1;
                    }

                    slots.Add(lastLevelClone!);
                }
            }
            else
            {
                var lastLevelClone = new List<CellData>();
                for (int i = 0; i < lastLevel.Count; i++)
                {
                    // Without resource grouping, there is a single row of cloned leaf cells, each
                    // styled by its column index.
                    var resLevel = lastLevel[i].Clone() as CellData;
                    if (resLevel != null)
                    {
                        await SetWorkCellClass(resLevel!, i, workHoursHighlight);
                    }

                    lastLevelClone.Add(resLevel);
                    }

                slots.Add(lastLevelClone);
            }

            return slots;
        }

        /// <summary>
        /// Utilities for date for CSS class
        /// </summary>
        private async Task SetWorkCellClass(CellData data, int index, bool workHoursHighlight)
        {
            data.Type = ElementType.WorkCells;
            var classList = new List<string> { "e-work-cells" };
            // With the time scale on, every slot that is not the first of its group is marked as
            // an alternate cell.
            if (!timeSlots![index].First && Parent!.ActiveViewOptions!.TimeScale.Enable)
            {
                classList.Add("e-alternate-cells");
            }

            // Cells with a date that IsMinMaxDate rejects for MinDate and MaxDate are marked
            // disabled.
            if (data.Date.HasValue && !ScheduleUtils.IsMinMaxDate((DateTime)data.Date, Parent!.MinDate, Parent.MaxDate))
            {
                classList.Add("e-disable-dates");
            }

            // Cells in a parent resource row become resource group cells instead of plain work
            // cells.
            if (data.ClassName.Contains("e-parent-node"))
            {
                classList.Add("e-resource-group-cells");
                data.Type = ElementType.ResourceGroupCells;
            }

            var isWorkDay = ScheduleUtils.IsWorkDay((DateTime)data.Date!, data.WorkDays);
            // With the time scale on, a cell counts as work hours when its time of day falls in
            // the cell's StartHour to EndHour range on a work day; with it off, being on a work
            // day is enough.
            if (workHoursHighlight)
            {
                if ((Parent!.ActiveViewOptions!.TimeScale.Enable && ScheduleUtils.IsWorkHour(((DateTime)data.Date!).TimeOfDay, ((DateTime)data.StartHour!).TimeOfDay, ((DateTime)data.EndHour!).TimeOfDay, isWorkDay))
                    || (Parent.ActiveViewOptions.TimeScale.Enable == false && (isWorkDay == true)))
                {
                    classList.Add("e-work-hours");
                }
            }

            // When an OnRenderCell handler exists, it receives the cell's date, type and group
            // index, and any CSS classes it returns are added to the list.
            if (Parent!.Delegates?.OnRenderCell.HasDelegate == true)
            {
                RenderCellEventArgs renderCell = new RenderCellEventArgs();
                renderCell.Date = (DateTime)data.Date!;
                renderCell.ElementType = data.Type;
                renderCell.GroupIndex = data.GroupIndex;
                await Parent.Delegates.OnRenderCell.InvokeAsync(renderCell);
                if (renderCell.CssClasses?.Count > 0)
                {
                    classList.AddRange(renderCell.CssClasses!);
                }

                renderCell = null!;
}

            // Replaces the cell's previous classes, including the resource classes set in
            // GenerateContentSlots.
            data.ClassName = classList;
        }

        /// <summary>
        /// Represents the group index of the resource.
        /// </summary>
        public int GetGroupIndex(object resourceId, int levelIndex, Resource? resources)
        {
            var renderedResource = new CellData();
            // Finds the resource item whose IdField value equals resourceId at the given level,
            // then looks up its rendered cell by reference, in the expanded resources under
            // non-adaptive virtual scrolling and otherwise in the last resource level.
            var resourceData = Parent!.ResourceBase.ResourceCollection[levelIndex];
            var resource = resourceData?.DataSource?.FirstOrDefault(x => Parent.GetObject(resourceData.IdField!, x).Equals(resourceId));
            if (Parent.ActiveViewOptions!.AllowVirtualScrolling && !Parent.UIStateValues.IsGroupAdaptive)
            {
                renderedResource = Parent.ResourceBase.ExpandedResources.FirstOrDefault(data => data.ResourceData == resource);
            }
            else
            {
                renderedResource = Parent.ResourceBase.LastResourceLevel.FirstOrDefault(data => data.ResourceData == resource);
            }

            if (renderedResource == null)
            {
                // Returns -1 when no rendered cell matches the resource.
                return -1;
            }

            return (int)renderedResource.GroupIndex!;
        }

        /// <summary>
        /// Represents the row index and col index to get the particular celldata.
        /// </summary>
        public CellData GetCellData(int rowIndex, int colIndex)
        {
            // Only the row index is used: it returns that row's rendered resource cell, or null
            // when the index is past the rendered resources.
            if (Parent!.ResourceBase?.RenderedResource != null && Parent.ResourceBase.RenderedResource.Count > rowIndex)
            {
                return Parent.ResourceBase.RenderedResource[rowIndex];
            }

            return null;
        }
    }
}
