/*
 * Builds and renders the agenda table rows when events are grouped by resources. OnParametersSet
 * recomputes tdContent through CalculateResourceTableElement when AgendaDate or IsDataReady
 * changes, and raises isEventsRender so that OnAfterRenderAsync calls Parent.OnDataReady once
 * after that render. tdContent is a list of day blocks; each block is a list of rows, and each row
 * is a list of cells stored in reverse visual order: event slot, date header, then resource header
 * and group cells. BuildRenderTree walks each row backwards, handing date and resource cells to
 * AgendaCell and event slots to AgendaEventWrapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Internal;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Internal component for rendering agenda resource view.
    /// </summary>
    /// <typeparam name="TValue">Specifies the event type</typeparam>
    public class AgendaResource<TValue> : ComponentBase
    {
        /// <summary>
        /// Specifies the event collection.
        /// </summary>
        private List<AppointmentData<TValue>> eventCollection { get; set; } = null!;
        /// <summary>
        /// Specifies the agenda date.
        /// </summary>
        private DateTime agendaDate { get; set; }
        /// <summary>
        /// Boolean to specify whether the data is ready to render or not.
        /// </summary>
        private bool isDataReady { get; set; }
        /// <summary>
        /// Specifies the boolean to check when events are rendered.
        /// </summary>
        private bool isEventsRender { get; set; }
        /// <summary>
        /// Represents the dictionary with element attributes for aria-*, tabIndex and so on.
        /// </summary>
        private IDictionary<string, object> attributes = new Dictionary<string, object>();

        /// <summary>
        /// The cascaded value `Parent` represents the Schedule component instance (`SfSchedule&lt;TValue&gt;`) passed from the parent element. It provides access to all Schedule component methods and properties, enabling agenda resource interactions and updates when resource properties change within the Schedule component hierarchy.
        /// </summary>
        [CascadingParameter] public SfSchedule<TValue> Parent { get; set; } = null!;
        /// <summary>
        /// Specifies the number of agenda days.
        /// </summary>
        [Parameter] public int Days { get; set; }
        /// <summary>
        /// Gets or sets the specific date on which the agenda is rendering.
        /// </summary>
        [Parameter] public DateTime AgendaDate { get; set; }
        /// <summary>
        /// True if the event and resource data is ready.
        /// </summary>
        [Parameter] public bool IsDataReady { get; set; }
        /// <summary>
        /// Internal collection to represent the agenda table content.
        /// </summary>
        internal List<List<List<CellData>>> tdContent { get; set; } = null!;

        /// <summary>
        /// Method to calculate the agenda content occurrence on each resource level.
        /// </summary>
        /// <param name="numOfDays">Specifies the number of agenda days</param>
        /// <param name="agendaDate">Specifies the start date of agenda</param>
        public List<List<List<CellData>>> CalculateResourceTableElement(int numOfDays, DateTime agendaDate)
        {
            // endDate is exclusive; for example, numOfDays 7 starting on a Monday gives the
            // following Monday.
            DateTime endDate = agendaDate.AddDays(numOfDays);
            // Grouping by date or the MonthAgenda view gives one block per day; otherwise a single
            // block covers the whole range. For 7 agenda days that means 7 blocks or 1.
            int days = (Parent.ActiveViewOptions!.Group.ByDate || Parent.CurrentView == View.MonthAgenda) ? numOfDays : 1;
            // resources holds the resource levels with the leaf level last; data holds one
            // CellData per leaf resource, carrying its GroupIndex, GroupOrder and ResourceData.
            List<Resource> resources = Parent.ResourceBase!.ResourceCollection;
            List<CellData> data = Parent.ResourceBase!.LastResourceLevel;
            DateTime date = agendaDate;
            List<List<List<CellData>>> renderTable = new List<List<List<CellData>>>();
            for (int dayIndex = 0; dayIndex < days; dayIndex++)
            {
                List<List<CellData>> resourceTdCollections = new List<List<CellData>>();
                List<CellData> timeDataCollection = new List<CellData>();
                int rowIndex = 0;
                DateTime start = date.AddDays(dayIndex);
                // A block covers one day in per-day mode; otherwise it runs from its start to
                // endDate.
                DateTime end = (Parent.ActiveViewOptions.Group.ByDate || Parent.CurrentView == View.MonthAgenda) ? start.AddDays(1) : endDate;
                List<AppointmentData<TValue>> eventObj = Parent.EventBase!.FilterSplittedEvents(start, end, eventCollection, null);
                // A block without events is dropped when HideEmptyAgendaDays is set, except in
                // MonthAgenda, which keeps every day; the same rule repeats per resource and per
                // day below.
                if (eventObj.Count > 0 || !Parent.HideEmptyAgendaDays || Parent.CurrentView == View.MonthAgenda)
                {
                    // rowIndex is not reset per resource, so each resource's rows follow those of
                    // the previous resource within the block.
                    for (int resourceIndex = 0; resourceIndex < data.Count; resourceIndex++)
                    {
                        // In by-date grouping outside MonthAgenda each block is a single day, so
                        // the inner loop is cut to one iteration; the parameter keeps that value
                        // for later resources and blocks.
                        numOfDays = (!Parent.ActiveViewOptions.Group.ByDate || Parent.CurrentView == View.MonthAgenda) ? numOfDays : 1;
                        List<AppointmentData<TValue>> resourceResources = new List<AppointmentData<TValue>>();
                        // agendaDate restarts at the block start for every resource and advances
                        // one day per inner iteration.
                        agendaDate = start;
                        // Narrows the block's events to those of this leaf resource.
                        List<AppointmentData<TValue>> resourceEvents = Parent.EventBase!.FilterSplittedEvents(start, end, eventObj, data[resourceIndex]);
                        if (resourceEvents.Count > 0 || !Parent.HideEmptyAgendaDays || Parent.CurrentView == View.MonthAgenda)
                        {
                            for (int i = 0; i < numOfDays; i++)
                            {
                                // Events of this resource on one day; each day that is kept
                                // becomes one row.
                                List<AppointmentData<TValue>> eventCollections = Parent.EventBase!.FilterSplittedEvents(agendaDate, agendaDate.AddDays(1), resourceEvents, null);
                                if (eventCollections.Count > 0 || !Parent.HideEmptyAgendaDays || Parent.CurrentView == View.MonthAgenda)
                                {
                                    // resourceResources gets one entry per emitted row, with an
                                    // empty placeholder for days without events, so its Count is
                                    // the number of rows this resource covers.
                                    resourceResources.Add(eventCollections.Count > 0 ? eventCollections.First() : new AppointmentData<TValue>());
                                    if (eventCollections.Count > 0)
                                    {
                                        // All events of the day get this resource's group index
                                        // and the colour that ResourceColor returns for the first
                                        // event; SetAppointmentClass then runs for each of them.
                                        AppointmentData<TValue> appointment = eventCollections.First();
                                        int groupIndex = data[resourceIndex].GroupIndex!.Value;
                                        appointment.GroupIndex = groupIndex;
                                        string resourceColor = Parent.ResourceColor(appointment);
                                        for (int eventIndex = 0; eventIndex < eventCollections.Count; eventIndex++)
                                        {
                                            eventCollections[eventIndex].GroupIndex = groupIndex;
                                            eventCollections[eventIndex].Color = resourceColor;
                                            Parent.EventBase.SetAppointmentClass(eventCollections[eventIndex]);
                                        }
                                    }
                                    // Each row stores the event slot at index 0 and its date
                                    // header at index 1. BuildRenderTree reads rows backwards, and
                                    // GetResourceTableRow depends on the date header sitting at
                                    // index 1.
                                    AgendaSlotData<TValue> timeCells = new AgendaSlotData<TValue>
                                    {
                                        RowSpan = 1,
                                        Type = ElementType.Event,
                                        Resource = resources[resources.Count - 1],
                                        GroupIndex = data[resourceIndex].GroupIndex,
                                        GroupOrder = data[resourceIndex].GroupOrder,
                                        ResourceData = data[resourceIndex].ResourceData,
                                        EventData = eventCollections,
                                        Date = agendaDate
                                    };
                                    CellData cell = new CellData
                                    {
                                        RowSpan = 1,
                                        Type = ElementType.DateHeader,
                                        Resource = resources[resources.Count - 1],
                                        GroupOrder = data[resourceIndex].GroupOrder,
                                        ResourceData = data[resourceIndex].ResourceData,
                                        Date = agendaDate,
                                        GroupIndex = data[resourceIndex].GroupIndex,
                                        ClassName = new List<string>() { "e-agenda-cells", "e-date-column" },
                                    };
                                    // Creates the row when no list exists yet at rowIndex.
                                    if (resourceTdCollections.ElementAtOrDefault(rowIndex) == null)
                                    {
                                        resourceTdCollections.Insert(rowIndex, new List<CellData>());
                                    }
                                    CellData timeCell = timeCells;
                                    if (Parent.ActiveViewOptions.Group.AllowGroupEdit)
                                    {
                                        // With AllowGroupEdit the row stores a Clone of the slot
                                        // rather than the slot itself.
                                        timeCell = timeCells.Clone() as AgendaSlotData<TValue>;
                                    }
                                    resourceTdCollections[rowIndex].Add(timeCell);
                                    resourceTdCollections[rowIndex].Add(cell);
                                    rowIndex++;
                                }
                                agendaDate = agendaDate.AddDays(1);
                                // This resource's part of the block ends once the day reaches
                                // endDate, or after the first day when grouping by date or in
                                // MonthAgenda.
                                if (agendaDate >= endDate || Parent.ActiveViewOptions.Group.ByDate || Parent.CurrentView == View.MonthAgenda)
                                {
                                    if (resourceTdCollections.Count > 0)
                                    {
                                        // The last row's date cell gets "e-day-border", marking
                                        // the end of this resource's rows.
                                        resourceTdCollections[resourceTdCollections.Count - 1][1].CssClass = "e-day-border";
                                        // The header spans the rows this resource added and sits
                                        // in its first row, whose index is also stored as
                                        // GroupIndex. For example, if earlier resources filled
                                        // rows 0 and 1 and this one added 3, Count is 5, RowSpan
                                        // is 3 and the header goes into row 2.
                                        CellData resourceHeaderRow = new CellData
                                        {
                                            RowSpan = resourceResources.Count,
                                            Type = ElementType.ResourceHeader,
                                            Resource = resources[resources.Count - 1],
                                            GroupOrder = data[resourceIndex].GroupOrder.ToList(),
                                            ResourceData = data[resourceIndex].ResourceData,
                                            GroupIndex = resourceTdCollections.Count - resourceResources.Count,
                                            ClassName = new List<string>() { "e-resource-column" },
                                            Date = agendaDate
                                        };
                                        int index = resourceTdCollections.Count - resourceResources.Count;
                                        if ((resourceTdCollections.ElementAtOrDefault<List<CellData>>(index)!) == null)
                                        {
                                            resourceTdCollections.Insert(index, new List<CellData>());
                                        }
                                        resourceTdCollections[index].Add(resourceHeaderRow);
                                        // A copy is kept in timeDataCollection so the parent
                                        // levels below can sum row spans and locate first rows.
                                        timeDataCollection.Add(resourceHeaderRow.Clone() as CellData);
                                        // Leaves the day loop once this resource's header is
                                        // placed.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    // The parent levels are every level except the leaf; with a single level the
                    // loop below does nothing.
                    List<Resource> resourceData = Enumerable.SkipLast(resources, 1).ToList();
                    List<CellData> updateEventData = new List<CellData>();
                    int rowSpan = 0;
                    // Levels are visited from the one just above the leaf up to the top, indexed
                    // from the end of resourceData.
                    for (int resourceDataIndex = 0; resourceDataIndex < resourceData.Count; resourceDataIndex++)
                    {
                        List<object> eventData = resourceData[resourceData.Count - (resourceDataIndex + 1)].DataSource.ToList();
                        for (int eventDataIndex = 0; eventDataIndex < eventData.Count; eventDataIndex++)
                        {
                            int i = 0;
                            for (int slotIndex = 0; slotIndex < timeDataCollection.Count; slotIndex++)
                            {
                                // A leaf header belongs to the current item when its GroupOrder
                                // entry for this level, with the leaf entry dropped, equals the
                                // item's IdField value compared as strings; its RowSpan is added
                                // and a copy is collected.
                                if (timeDataCollection[slotIndex].GroupOrder.SkipLast(1).ToList()[resourceData.Count - (resourceDataIndex + 1)] == Parent.GetObject(resourceData[resourceData.Count - (resourceDataIndex + 1)].IdField, eventData[eventDataIndex]).ToString())
                                {
                                    rowSpan += timeDataCollection[slotIndex].RowSpan!.GetValueOrDefault();
                                    updateEventData.Add(timeDataCollection[slotIndex].Clone() as CellData);
                                }
                                // After the last header has been checked, the first collected copy
                                // becomes the group cell. It spans the summed rows and takes this
                                // level and item, and it goes into the row its GroupIndex points
                                // at, which is the first row of its first child. For example,
                                // headers A (row 0, 2 rows) and B (row 2, 3 rows) under item 1
                                // give one group cell in row 0 spanning 5.
                                if (++i == timeDataCollection.Count)
                                {
                                    if (updateEventData.Count > 0)
                                    {
                                        updateEventData.First().RowSpan = rowSpan;
                                        updateEventData.First().Type = ElementType.ResourceGroupCells;
                                        updateEventData.First().Resource = resourceData[resourceData.Count - (resourceDataIndex + 1)];
                                        updateEventData.First().ResourceData = eventData[eventDataIndex];
                                        updateEventData.First().Date = agendaDate;
                                        // Drops the last entry of GroupOrder so the cell's order
                                        // matches the group level rather than the leaf.
                                        updateEventData.First().GroupOrder = updateEventData.First().GroupOrder.SkipLast(1).ToList();
                                        resourceTdCollections[updateEventData.First().GroupIndex!.GetValueOrDefault()].Add(updateEventData.First());
                                        // Resets the collection and the sum so the next item
                                        // starts empty.
                                        updateEventData.Clear();
                                        rowSpan = 0;
                                    }
                                }
                            }
                        }
                    }
                    if (Parent.ActiveViewOptions.Group.ByDate)
                    {
                        // By-date grouping merges the day's date cells into one cell that spans
                        // the whole block.
                        resourceTdCollections = GetResourceTableRow(resourceTdCollections);
                    }
                    // Only blocks that passed the empty-day check are added, so a block index is
                    // not always the day offset from the agenda start.
                    renderTable.Add(resourceTdCollections);
                }
            }
            return renderTable;
        }
        /// <summary>
        /// Method to get row span based grouping.
        /// </summary>
        /// <param name="level">Resource level.</param>
        private List<List<CellData>> GetResourceTableRow(List<List<CellData>> level)
        {
            // Sums the row spans of the block's top-level cells and gives every row's date header
            // that total, moving the header to the end of its row so it renders first.
            int rowSpan = 0;
            List<CellData> tdcollection = new List<CellData>();
            List<Resource> resourceData = Enumerable.SkipLast(Parent.ResourceBase!.ResourceCollection, 1).ToList();
            for (int i = 0; i < level.Count; i++)
            {
                foreach (CellData td in level[i])
                {
                    tdcollection.Add(td);
                }
            }
            // The top-level cells are group cells when parent levels exist, and resource headers
            // otherwise.
            ElementType elementType = resourceData.Count > 0 ? ElementType.ResourceGroupCells : ElementType.ResourceHeader;
            List<CellData> tdCollection = tdcollection.Where(data => data.Type == elementType).ToList();
            // For example, resources with 2 and 1 rows give rowSpan 3, which equals the number of
            // rows in the block.
            for (int i = 0; i < tdCollection.Count; i++)
            {
                rowSpan += tdCollection[i].RowSpan!.GetValueOrDefault();
            }
            for (int i = 0; i < level.Count; i++)
            {
                CellData dateHeader = level[i].FirstOrDefault(Data => Data.Type == ElementType.DateHeader)!;
                // Index 1 is where CalculateResourceTableElement put the date header. It is
                // removed here and added back last with the total span, and BuildRenderTree
                // renders only row 0's copy in by-date mode.
                level[i].RemoveAt(1);
                if (dateHeader != null)
                {
                    dateHeader.RowSpan = rowSpan;
                    dateHeader.ClassName!.Add("e-date-border");
                }
                level[i].Add(dateHeader!);
            }
            return level;
        }

        /// <summary>
        /// Invokes OnDataReady after render is complete to ensure DOM is ready.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Only the render right after a recalculation reports data ready; the flag is cleared
            // before the await so later renders do not call OnDataReady again.
            if (isEventsRender)
            {
                isEventsRender = false;
                await Parent.OnDataReady();
            }
        }
        /// <summary>
        /// Handles parameter changes and regenerates agenda day count based on date range.
        /// </summary>
        protected override void OnParametersSet()
        {
            base.OnParametersSet();
            // Recalculates only when the date or the data-ready flag changed and the leaf resource
            // level exists; other parameter sets keep the existing tdContent.
            if ((AgendaDate != agendaDate || IsDataReady != isDataReady) && Parent.ResourceBase?.LastResourceLevel != null)
            {
                agendaDate = AgendaDate;
                isDataReady = IsDataReady;
                // The processed events must be stored before the calculation, because
                // CalculateResourceTableElement filters from eventCollection.
                eventCollection = Parent.EventProcessed!;
                tdContent = CalculateResourceTableElement(Days, AgendaDate);
                // Tells OnAfterRenderAsync to call OnDataReady after this render.
                isEventsRender = true;

            }
        }
        /// <summary>
        /// Builds the agenda resource render tree with table structure and agenda cells for each resource and date combination.
        /// </summary>
        /// <param name="__builder">The render tree builder.</param>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Nothing renders until tdContent exists, and rows render only when resources are
            // grouped outside group-adaptive mode.
            if (tdContent != null)
            {
                if (Parent.ActiveViewOptions.Group.Resources?.Length > 0 && !Parent.UIStateValues.IsGroupAdaptive)
                {
                    foreach (List<List<CellData>> tdcollection in tdContent)
                    {
                        if (tdcollection.Count > 0)
                        {
                            for (int i = 0; i < tdcollection.Count; i++)
                            {
                                if (Parent.ActiveViewOptions.Group.ByDate && i == 0 && Parent.CurrentView != View.MonthAgenda)
                                {
                                    // In by-date grouping outside MonthAgenda, the block's first
                                    // row gets aria-rowIndex: the days from SelectedDate to its
                                    // date header's date, rounded up, with 0 shown as 1. For
                                    // example, 3 days later gives "3" and the same day gives "1".
                                    int calDate = (int)Math.Ceiling((tdcollection[i].FirstOrDefault(Data => Data.Type == ElementType.DateHeader)!.Date!.Value - Parent.SelectedDate).TotalDays);
                                    ScheduleUtils.AddOrUpdateItem(attributes, "aria-rowIndex", (calDate == 0 ? 1 : calDate).ToString());
                                }
                                __builder.OpenElement(0, "tr");
                                __builder.AddAttribute(1, "role", "row");
                                // The dictionary is read when this call is made, so removing
                                // aria-rowIndex inside the cell loop keeps it off every later row.
                                __builder.AddMultipleAttributes(2, attributes);
                                // Reading cells backwards lays the row out from left to right as
                                // group cells, resource header, date, then events.
                                for (int j = tdcollection[i].Count - 1; j >= 0; j--)
                                {
                                    CellData content = tdcollection[i][j];
                                    attributes.Remove("aria-rowIndex");
#pragma warning disable CS0618 // Type or member is obsolete
                                    if (content.Type == ElementType.DateHeader)
#pragma warning restore CS0618 // Type or member is obsolete
                                    {
                                        // Date cells render on every row unless grouping by date,
                                        // where only the first row's spanning cell renders; in
                                        // MonthAgenda they never render.
                                        if ((!Parent.ActiveViewOptions.Group.ByDate || i == 0) && Parent.CurrentView != View.MonthAgenda)
                                        {
                                            __builder.OpenComponent<AgendaCell<TValue>>(3);
                                            __builder.AddComponentParameter(4, "Td", content);
                                            __builder.CloseComponent();
                                        }
                                    }
#pragma warning disable CS0618 // Type or member is obsolete
                                    else if (content.Type == ElementType.Event)
#pragma warning restore CS0618 // Type or member is obsolete
                                    {

                                        // Event cells are the AgendaSlotData instances built in
                                        // CalculateResourceTableElement, carrying that day's
                                        // events for one resource.
                                        AgendaSlotData<TValue> item = (AgendaSlotData<TValue>)content;
                                        __builder.OpenComponent<AgendaEventWrapper<TValue>>(5);
                                        __builder.AddComponentParameter(6, "EventDate", item.Date!.Value);
                                        __builder.AddComponentParameter(7, "EventCollection", item.EventData);
                                        __builder.CloseComponent();
                                    }
                                    else
                                    {
                                        // Resource header and resource group cells.
                                        __builder.OpenComponent<AgendaCell<TValue>>(8);
                                        __builder.AddComponentParameter(9, "Td", content);
                                        __builder.CloseComponent();
                                    }
                                }
                                __builder.CloseElement();
                            }
                        }
                        else
                        {
                            // A block with no rows still renders one row, with an
                            // AgendaEventWrapper for agendaDate and no event collection passed.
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
    }
}
