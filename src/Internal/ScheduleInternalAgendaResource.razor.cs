/*
 * Builds and renders the rows of the agenda and month-agenda views when appointments are grouped
 * by resources. CalculateResourceTableElement turns the scheduler's processed events into a
 * three-level list: one table per day (or a single table for the whole range), each table a list
 * of rows, each row a list of cells. Each row starts with an event slot and a date header;
 * resource header and parent group cells are appended to the row where their rowspan begins.
 * BuildRenderTree walks each row backwards, so these later-appended cells appear first in the
 * markup. OnParametersSet recalculates the table when the agenda date or data-ready flag changes,
 * and OnAfterRenderAsync then notifies the scheduler once that the data has been rendered.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Internal;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Represents the agenda resource rows component.
    /// </summary>
    /// <typeparam name="TValue"></typeparam>
    public class AgendaResource<TValue> : ComponentBase
    {
        /// <summary>
        /// Days
        /// </summary>
        [Parameter]
        public int Days { get; set; }

        /// <summary>
        /// Date
        /// </summary>
        [Parameter]
        public DateTime AgendaDate { get; set; }
        /// <summary>
        /// Last agenda date used for a calculation; also used as the date for the placeholder row
        /// of an empty table.
        /// </summary>
        private DateTime agendaDate { get; set; }

        /// <summary>
        /// IsDataReady
        /// </summary>
        [Parameter]
        public bool IsDataReady { get; set; }
        private bool isDataReady { get; set; }
        private List<AppointmentData<TValue>> eventCollection { get; set; }
        /// <summary>
        /// Tables per day, then rows, then cells, as returned by CalculateResourceTableElement.
        /// </summary>
        internal List<List<List<CellData>>> tdContent { get; set; }

        /// <summary>
        /// Represents the parent scheduler.
        /// </summary>
        [CascadingParameter]
        public SfSchedule<TValue> Parent { get; set; }
        /// <summary>
        /// Set after each recalculation so OnAfterRenderAsync signals data-ready exactly once per
        /// new table.
        /// </summary>
        private bool isEventsRender { get; set; } = false;
        /// <summary>
        /// Shared row attributes; it only ever carries aria-rowIndex, which is removed again while
        /// the row's cells are emitted.
        /// </summary>
        private IDictionary<string, object> attributes = new Dictionary<string, object>();

        /// <summary>
        /// Renders the agenda resource rows.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            if (tdContent != null)
            {
                string[] groupResources = Parent.ActiveViewOptions.Group.Resources;
                // Rows are rendered only when grouping has resources and the scheduler is not in
                // group-adaptive mode.
                if (groupResources?.Length > 0 && !Parent.UIStateValues.IsGroupAdaptive)
                {
                    foreach (var rows in tdContent)
                    {
                        if (rows.Count > 0)
                        {
                            for (var i = 0; i < rows.Count; i++)
                            {
                                if (Parent.ActiveViewOptions.Group.ByDate && i == 0 && Parent.CurrentView != View.MonthAgenda)
                                {
                                    // aria-rowIndex is the rounded-up number of days from the
                                    // selected date to the row's date header, with 0 mapped to 1;
                                    // a header three days after the selected date gives "3". The
                                    // first row must contain a date header because .Date.Value is
                                    // read directly.
                                    var rowIndex = (int)Math.Ceiling((rows[i].FirstOrDefault(Data => Data.Type == ElementType.DateHeader).Date.Value - Parent.SelectedDate).TotalDays);
                                    ScheduleUtils.AddOrUpdateItem(attributes, "aria-rowIndex", (rowIndex == 0 ? 1 : rowIndex).ToString());
                                }
                                __builder.OpenElement(0, "tr");
                                __builder.AddAttribute(1, "role", "row");
                                __builder.AddMultipleAttributes(2, attributes);
                                // Cells are emitted last to first: parent group cells and the
                                // resource header were appended after the event and date cells, so
                                // reversing yields group cells, resource header, date header,
                                // event.
                                for (var t = rows[i].Count - 1; t >= 0; t--)
                                {
                                    var cell = rows[i][t];
                                    // The dictionary entries were already written to this row's
                                    // attribute frames, so removing the key here keeps it off
                                    // later rows.
                                    attributes.Remove("aria-rowIndex");
                                    if (cell.Type == ElementType.DateHeader)
                                    {
                                        // When grouping by date, only the first row emits the date
                                        // header, which GetResourceTableRow has given a rowspan
                                        // covering every row; the month-agenda view never emits
                                        // date headers here.
                                        if ((!Parent.ActiveViewOptions.Group.ByDate || i == 0) && Parent.CurrentView != View.MonthAgenda)
                                        {
                                            __builder.OpenComponent<AgendaCell<TValue>>(3);
                                            __builder.AddComponentParameter(4, "Td", cell);
                                            __builder.CloseComponent();
                                        }
                                    }
                                    else if (cell.Type == ElementType.Event)
                                    {
                                        // Event cells are always built as AgendaSlotData, so the
                                        // cast recovers the slot's date and its events.
                                        var slot = (AgendaSlotData<TValue>)cell;
                                        __builder.OpenComponent<AgendaEventWrapper<TValue>>(5);
                                        __builder.AddComponentParameter(6, "EventDate", slot.Date.Value);
                                        __builder.AddComponentParameter(7, "EventCollection", slot.EventData);
                                        __builder.CloseComponent();
                                    }
                                    else
                                    {
                                        __builder.OpenComponent<AgendaCell<TValue>>(8);
                                        __builder.AddComponentParameter(9, "Td", cell);
                                        __builder.CloseComponent();
                                    }
                                }
                                __builder.CloseElement();
                            }
                        }
                        else
                        {
                            // An empty table still renders one row whose event wrapper gets only
                            // the agenda date.
                            __builder.OpenElement(10, "tr");
                            __builder.AddAttribute(11, "role", "row");
                            __builder.AddAttribute(12, "aria-rowindex", "1");
                            __builder.OpenComponent<AgendaEventWrapper<TValue>>(13);
                            __builder.AddComponentParameter(14, "EventDate", agendaDate);
                            __builder.CloseComponent();
                            __builder.CloseElement();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Method to calculate the resource table content
        /// </summary>
        /// <param name="numOfDays"></param>
        /// <param name="agendaDate"></param>
        public List<List<List<CellData>>> CalculateResourceTableElement(int numOfDays, DateTime agendaDate)
        {
            var endTime = agendaDate.AddDays(numOfDays);
            // By date, or in month agenda, one table is built per day; otherwise one table covers
            // the whole range.
            var days = Parent.ActiveViewOptions.Group.ByDate || Parent.CurrentView == View.MonthAgenda ? numOfDays : 1;
            var resources = Parent.ResourceBase.ResourceCollection;
            var lastLevel = Parent.ResourceBase.LastResourceLevel;
            var startDate = agendaDate;
            var tdcollection = new List<List<List<CellData>>>();
            // Calculate and populate table data for day in start date to end date in agenda view.
            for (var i = 0; i < days; i++)
            {
                var tableData = new List<List<CellData>>();
                var resLevel = new List<CellData>();
                var colIndex = 0;
                var date = startDate.AddDays(i);
                // The event window is one day per table in the per-day modes, otherwise the full
                // range from this date to endTime.
                var agendaEndDate = Parent.ActiveViewOptions.Group.ByDate || Parent.CurrentView == View.MonthAgenda ? date.AddDays(1) : endTime;
                var filteredData = Parent.EventBase.FilterSplittedEvents(date, agendaEndDate, eventCollection);
                // Days without events are skipped only when HideEmptyAgendaDays is set and the
                // view is not month agenda; the same rule repeats for each resource and each day
                // below.
                if (filteredData.Count > 0 || !Parent.HideEmptyAgendaDays || Parent.CurrentView == View.MonthAgenda)
                {
                    for (var j = 0; j < lastLevel.Count; j++)
                    {
                        // The parameter itself is reassigned: grouping by date outside month
                        // agenda reduces each resource to a single day, and the value stays 1 for
                        // later resources.
                        numOfDays = !Parent.ActiveViewOptions.Group.ByDate || Parent.CurrentView == View.MonthAgenda ? numOfDays : 1;
                        var lastFilterData = new List<AppointmentData<TValue>>();
                        // Each last-level resource restarts its day walk at this table's date.
                        agendaDate = date;
                        var lastLevelFilterData = Parent.EventBase.FilterSplittedEvents(date, agendaEndDate, filteredData, lastLevel[j]);
                        if (lastLevelFilterData.Count > 0 || !Parent.HideEmptyAgendaDays || Parent.CurrentView == View.MonthAgenda)
                        {
                            for (var k = 0; k < numOfDays; k++)
                            {
                                var slotFilterData = Parent.EventBase.FilterSplittedEvents(agendaDate, agendaDate.AddDays(1), lastLevelFilterData);
                                if (slotFilterData.Count > 0 || !Parent.HideEmptyAgendaDays || Parent.CurrentView == View.MonthAgenda)
                                {
                                    // An empty placeholder is added for days with no events so
                                    // that lastFilterData.Count equals the number of rows this
                                    // resource adds, which becomes its rowspan.
                                    lastFilterData.Add(slotFilterData.Count > 0 ? slotFilterData.First() : new AppointmentData<TValue>());
                                    if (slotFilterData.Count > 0)
                                    {
                                        var data = slotFilterData.First();
                                        // Last-level resources must have a group index, since
                                        // .Value is read directly.
                                        int groupIndex = lastLevel[j].GroupIndex.Value;
                                        data.GroupIndex = groupIndex;
                                        // The color is computed once from the first event and then
                                        // applied to every event of the slot together with its
                                        // group index and appointment classes.
                                        var resourceColor = Parent.ResourceColor(data);
                                        for (var ss = 0; ss < slotFilterData.Count; ss++)
                                        {
                                            slotFilterData[ss].GroupIndex = groupIndex;
                                            slotFilterData[ss].Color = resourceColor;
                                            Parent.EventBase.SetAppointmentClass(slotFilterData[ss]);
                                        }
                                    }
                                    var td = new AgendaSlotData<TValue>()
                                    {
                                        RowSpan = 1,
                                        Type = ElementType.Event,
                                        Resource = resources[resources.Count - 1],
                                        GroupIndex = lastLevel[j].GroupIndex,
                                        GroupOrder = lastLevel[j].GroupOrder,
                                        ResourceData = lastLevel[j].ResourceData,
                                        EventData = slotFilterData,
                                        Date = agendaDate,
                                    };
                                    var dateSlot = new CellData()
                                    {
                                        RowSpan = 1,
                                        Type = ElementType.DateHeader,
                                        Resource = resources[resources.Count - 1],
                                        GroupOrder = lastLevel[j].GroupOrder,
                                        ResourceData = lastLevel[j].ResourceData,
                                        Date = agendaDate,
                                        GroupIndex = lastLevel[j].GroupIndex,
                                        ClassName = new List<string> { "e-agenda-cells", "e-date-column" }
                                    };
                                    // A new row list is inserted at colIndex when none exists yet;
                                    // colIndex counts rows across all resources of this table.
                                    if (tableData.ElementAtOrDefault(colIndex) == null)
                                    {
                                        tableData.Insert(colIndex, new List<CellData>());
                                    }

                                    // With group editing the event cell is cloned before being
                                    // stored, so the stored row holds its own instance.
                                    var clone = td;
                                    if (Parent.ActiveViewOptions.Group.AllowGroupEdit)
                                    {
                                        clone = td.Clone() as AgendaSlotData<TValue>;
                                    }
                                    // Each row begins as event slot followed by date header;
                                    // GetResourceTableRow and the rendering order both rely on
                                    // this layout.
                                    tableData[colIndex].Add(clone);
                                    tableData[colIndex].Add(dateSlot);
                                    colIndex += 1;
                                }
                                agendaDate = agendaDate.AddDays(1);
                                // The resource's rows are closed at the end of the range; in
                                // by-date or month-agenda mode this is already true after the
                                // first day, so once a row exists only one day per resource is
                                // used.
                                if (agendaDate >= endTime || Parent.ActiveViewOptions.Group.ByDate || Parent.CurrentView == View.MonthAgenda)
                                {
                                    if (tableData.Count > 0)
                                    {
                                        // The date header at index 1 of the resource's last row
                                        // receives the e-day-border class.
                                        tableData[tableData.Count - 1][1].CssClass = "e-day-border";
                                        var resourceLevel = new CellData()
                                        {
                                            RowSpan = lastFilterData.Count,
                                            Type = ElementType.ResourceHeader,
                                            Resource = resources[resources.Count - 1],
                                            GroupOrder = lastLevel[j].GroupOrder.ToList(),
                                            ResourceData = lastLevel[j].ResourceData,
                                            GroupIndex = tableData.Count - lastFilterData.Count,
                                            ClassName = new List<string> { "e-resource-column" },
                                            Date = agendaDate,
                                        };
                                        int count = tableData.Count - lastFilterData.Count;
                                        if (tableData.ElementAtOrDefault(count) == null)
                                        {
                                            tableData.Insert(count, new List<CellData>());
                                        }
                                        tableData[count].Add(resourceLevel);
                                        // A clone is kept in resLevel so the parent-level pass can
                                        // sum rowspans without touching the cell already placed in
                                        // the table.
                                        resLevel.Add(resourceLevel.Clone() as CellData);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    // Parent resource levels are handled from the deepest up to the top one, each
                    // producing cells that span the rows of all their children.
                    var resToLoop = resources.SkipLast(1).ToList();
                    var tempCellArr = new List<CellData>();
                    var rowSpan = 0;
                    // Adding resource cell like project and individual per day based on row span in all date slots.
                    for (var d = 0; d < resToLoop.Count; d++)
                    {
                        var data = resToLoop[resToLoop.Count - (d + 1)].DataSource.ToList();
                        for (var src = 0; src < data.Count; src++)
                        {
                            int length = 0;
                            for (var m = 0; m < resLevel.Count; m++)
                            {
                                // A child belongs to this parent when its group order entry at the
                                // parent's level equals the parent's id as a string.
                                if (resLevel[m].GroupOrder.SkipLast(1).ToList()[resToLoop.Count - (d + 1)] == Parent.GetObject(resToLoop[resToLoop.Count - (d + 1)].IdField, data[src]).ToString())
                                {
                                    // Rowspans of matching children are summed; two children with
                                    // rowspans 2 and 3 give a parent cell with rowspan 5.
                                    rowSpan += resLevel[m].RowSpan.GetValueOrDefault();
                                    tempCellArr.Add(resLevel[m].Clone() as CellData);
                                }
                                length += 1;
                                // After the last child is checked, the first matching clone
                                // becomes the parent's group cell, with the parent's resource,
                                // data and a group order one level shorter.
                                if (length == resLevel.Count && tempCellArr.Count > 0)
                                {
                                    tempCellArr.First().RowSpan = rowSpan;
                                    tempCellArr.First().Type = ElementType.ResourceGroupCells;
                                    tempCellArr.First().Resource = resToLoop[resToLoop.Count - (d + 1)];
                                    tempCellArr.First().ResourceData = data[src];
                                    tempCellArr.First().Date = agendaDate;
                                    tempCellArr.First().GroupOrder = tempCellArr.First().GroupOrder.SkipLast(1).ToList();
                                    // The group cell is added to the row given by the first
                                    // child's GroupIndex, which holds the row index of that
                                    // child's first row.
                                    tableData[tempCellArr.First().GroupIndex.GetValueOrDefault()].Add(tempCellArr.First());
                                    tempCellArr.Clear();
                                    rowSpan = 0;
                                }
                            }
                        }
                    }
                    if (Parent.ActiveViewOptions.Group.ByDate)
                    {
                        // Grouping by date needs a single date header spanning all resource rows,
                        // which GetResourceTableRow arranges.
                        tableData = GetResourceTableRow(tableData);
                    }
                    tdcollection.Add(tableData);
                }
            }
            // Days skipped for having no events add no table, so the result can have fewer entries
            // than the days walked.
            return tdcollection;
        }

        private List<List<CellData>> GetResourceTableRow(List<List<CellData>> level)
        {
            var bottomrow = 0;
            var tdcollection = new List<CellData>();
            // All resource levels except the last one; when there are none, resource headers are
            // the top-level cells.
            var resources = Parent.ResourceBase.ResourceCollection.SkipLast(1).ToList();
            for (var i = 0; i < level.Count; i++)
            {
                foreach (var item in level[i])
                {
                    tdcollection.Add(item);
                }
            }
            var type = resources.Count > 0 ? ElementType.ResourceGroupCells : ElementType.ResourceHeader;
            // Only cells of the top type are summed, so bottomrow is the total row count covered
            // by that type of cell.
            var filterdata = tdcollection.Where(data => data.Type == type).ToList();
            for (int j = 0; j < filterdata.Count; j++)
            {
                bottomrow += filterdata[j].RowSpan.GetValueOrDefault();
            }
            for (var i = 0; i < level.Count; i++)
            {
                var dateHeader = level[i].FirstOrDefault(Data => Data.Type == ElementType.DateHeader);
                // Index 1 holds the date header as built in CalculateResourceTableElement; it is
                // removed here and appended at the end of the row.
                level[i].RemoveAt(1);
                if (dateHeader != null)
                {
                    // The date header gets the total rowspan and the e-date-border class; being
                    // last in the row, it is rendered first by BuildRenderTree.
                    dateHeader.RowSpan = bottomrow;
                    dateHeader.ClassName.Add("e-date-border");
                }
                level[i].Add(dateHeader);
            }
            return level;
        }

        /// <summary>
        /// Gets invoked after the Blazor component has been rendered. This works similar to the OnAfterRender lifecycle event of Blazor Components.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // The flag is cleared before awaiting so later renders do not call OnDataReady again
            // until the next recalculation.
            if (isEventsRender)
            {
                isEventsRender = false;
                await Parent.OnDataReady();
            }
        }

        /// <summary>
        /// Triggered when the properties of a component are assigned with new values and the component is about to be rerendered.
        /// </summary>
        protected override void OnParametersSet()
        {
            base.OnParametersSet();

            // Recalculation happens only when the agenda date or the data-ready flag changes; a
            // change in Days alone does not trigger it.
            if (AgendaDate != agendaDate || IsDataReady != isDataReady)
            {
                // Without resource levels nothing is stored, so the same parameter values are
                // tried again on the next parameter set.
                if (Parent.ResourceBase?.LastResourceLevel != null)
                {
                    agendaDate = AgendaDate;
                    isDataReady = IsDataReady;
                    eventCollection = Parent.EventProcessed;
                    // The events are read from the scheduler's processed list at this moment and
                    // reused by every filtering step in the calculation.
                    tdContent = CalculateResourceTableElement(Days, AgendaDate);
                    isEventsRender = true;
                }
            }
        }
    }
}
