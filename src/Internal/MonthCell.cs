/*
 * Renders one schedule month-grid cell as a table cell. OnParametersSetAsync does the work only
 * when the CellData reference or the IsDataReady flag changes, and caches the results in fields:
 * the CSS class string, the HTML attributes, the template context and the header text.
 * BuildRenderTree only reads those cached fields. The cascading parent SfSchedule supplies the
 * view, the min and max dates, work hours, grouping state and processed events. In MonthAgenda
 * view the cell also queries the parent's event store and shows an indicator when its day has
 * events, and an OnRenderCell handler can append classes before they are joined.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Syncfusion.Blazor.Internal;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// MonthCell component for rendering month cell element for the month cells in schedule.
    /// </summary>
    /// <typeparam name="TCell">TCell type is a class, to which the schedule binds the event data.</typeparam>
    /// <exclude />
    public class MonthCell<TCell> : ComponentBase
    {
        /// <summary>
        /// Emits the td from the cached class string and attribute dictionary. The constant
        /// sequence numbers let Blazor diff one render against the next.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            #pragma warning restore 1998
            __builder.OpenElement(0, "td");
            __builder.AddAttribute(1, "class", classNames);
            __builder.AddMultipleAttributes(2, RuntimeHelpers.TypeCheck(attributes));
            // TimelineMonth cells get no date header div. Every other view shows either the view's
            // CellHeaderTemplate or the computed CellHeaderContent.
            if (Parent.CurrentView != View.TimelineMonth)
            {
                __builder.OpenElement(3, "div");
                __builder.AddAttribute(4, "class", cellHeaderClassNames);
                if (Parent.ActiveViewOptions.CellHeaderTemplate != null)
                {
                    __builder.AddContent(5, Parent.ActiveViewOptions.CellHeaderTemplate.Invoke(TemplateData));
                }
                else
                {
                    __builder.AddContent(6, CellHeaderContent);
                }
                __builder.CloseElement();
            }
            if (Parent.ActiveViewOptions.CellTemplate != null)
            {
                __builder.AddContent(7, Parent.ActiveViewOptions.CellTemplate.Invoke(TemplateData));
            }
            // isShowApp is set only in MonthAgenda view when the cell's day has events, so this
            // div is the agenda's event indicator.
            if (isShowApp)
            {
                __builder.AddMarkupContent(8, "<div class=\"e-appointment-indicator\"></div>");
            }
            __builder.CloseElement();
        }
        #pragma warning restore 1998

        /// <summary>
        /// Get parent scheduler instance.
        /// </summary>
        /// <exclude />
        [CascadingParameter]
        private SfSchedule<TCell> Parent { get; set; }
        
        /// <summary>
        /// Get or set the cell content details.
        /// </summary>
        /// <exclude />
        public TemplateContext TemplateData { get; set; }

        /// <summary>
        /// Specifies the type of time slot celll.
        /// </summary>
        /// <exclude />
        private ElementType cellType { get; set; }
        
        /// <summary>
        /// Specifies the cell data.
        /// </summary>
        /// <exclude />
        [Parameter]
        public CellData CellData { get; set; }

        /// <summary>
        /// Last CellData reference processed by OnParametersSetAsync, used in its change guard.
        /// </summary>
        private CellData cellData { get; set; }

        /// <summary>
        /// Specifies the Month cell dates.
        /// </summary>
        /// <exclude />
        [Parameter]
        public IDictionary<string, DateTime> CellMonthDates { get; set; }


        /// <summary>
        /// Reused dictionary of td attributes, cleared and rebuilt on each recompute.
        /// </summary>
        private IDictionary<string, object> attributes = new Dictionary<string, object>();

        /// <summary>
        /// Specifies the header content of cell.
        /// </summary>
        /// <exclude />
        public string CellHeaderContent { get; set; } = string.Empty;

        /// <summary>
        /// Specifies the readiness of data.
        /// </summary>
        /// <exclude />
        [Parameter]
        public bool IsDataReady { get; set; }

        /// <summary>
        /// IsDataReady value seen at the last recompute, so a flip of the flag alone also triggers
        /// a rebuild.
        /// </summary>
        private bool isDataReady { get; set; }

        private List<string> classList { get; set; }
        /// <summary>
        /// Starts with e-date-header and is never cleared, so classes added here persist across
        /// parameter updates.
        /// </summary>
        private List<string> cellHeaderClassList = new List<string>() { "e-date-header" };

        private string classNames = string.Empty;
        private string cellHeaderClassNames = string.Empty;

        /// <summary>
        /// The date of current month agenda.
        /// </summary>
        /// <exclude />
        [Parameter]
        public DateTime MonthAgendaDate { get; set; }

        private bool isShowApp { get; set; }

        /// <summary>
        /// Render the current MonthCell component element.
        /// </summary>
        /// <exclude />
        protected override async Task OnParametersSetAsync()
        {
            #pragma warning restore 1998
            await base.OnParametersSetAsync();
            // Skips all work when CellData is null or neither the reference nor the ready flag has
            // changed, leaving the previous classes and attributes in place.
            if (CellData != null && (CellData != cellData || IsDataReady != isDataReady))
            {
                classList = new List<string>();
                ScheduleUtils.AddOrSkip(classList, "e-work-cells");
                // Requires CellMonthDates to hold "Start" and "End" keys, or the dictionary
                // indexer throws. Example: with Start 1 March and End 31 March, a 28 February cell
                // gets e-other-month.
                bool isOtherMonth = (CellData.Date < CellMonthDates["Start"]) || CellData.Date > CellMonthDates["End"];
                var nextDayTimespan = new TimeSpan(0, 0, 0);
                // Compares the cell date with MonthAgendaDate exactly, including time of day.
                // Adding the zero TimeSpan leaves both values unchanged.
                bool isTodayAgendaCell = CellData.Date + nextDayTimespan == MonthAgendaDate + nextDayTimespan;
                
                // A null cell date falls back to the current time in the template context only.
                TemplateData = new TemplateContext() { Date = CellData.Date ?? DateTime.Now, Type = ElementType.MonthCells, GroupIndex = CellData.GroupIndex };
                cellType = ElementType.MonthCells;
                if (isOtherMonth)
                {
                    ScheduleUtils.AddOrSkip(classList, "e-other-month");
                }
                if (CellData.ClassName.Contains("e-disable-date"))
                {
                    ScheduleUtils.AddOrSkip(classList, "e-disable-date");
                }
                if (!ScheduleUtils.IsMinMaxDate((DateTime)CellData.Date, Parent.MinDate, Parent.MaxDate))
                {
                    ScheduleUtils.AddOrSkip(classList, "e-disable-dates");
                }
                // The & operator evaluates both booleans, and the result matches &&.
                if ((Parent.CurrentView == View.MonthAgenda) & isTodayAgendaCell)
                {
                    ScheduleUtils.AddOrSkip(classList, "e-selected-cell");
                }
                // Cleared so a colspan or group index left by an earlier CellData does not carry
                // over.
                attributes.Clear();
                if (CellData.ColSpan != null)
                {
                    ScheduleUtils.AddOrUpdateItem(attributes, "colspan", CellData.ColSpan.ToString());
                }
                DateTime? date = CellData.Date;
                bool parentNode = CellData.ClassName.Contains("e-parent-node");
                if (parentNode)
                {
                    ScheduleUtils.AddOrSkip(classList, "e-resource-group-cells");
                    TemplateData.Type = ElementType.ResourceHeader;
                    cellType = ElementType.ResourceHeader;
                }
                // Marks work days only when the parent highlights work hours, using the cell's own
                // WorkDays.
                if (Parent.WorkHours.Highlight)
                {
                    if (ScheduleUtils.IsWorkDay(CellData.Date.Value, CellData.WorkDays))
                    {
                        ScheduleUtils.AddOrSkip(classList, "e-work-days");
                    } 
                }
                ScheduleUtils.AddOrUpdateItem(attributes, "role", "gridcell");
                ScheduleUtils.AddOrUpdateItem(attributes, "aria-selected", "false");
                // Stores the cell date as the number returned by GetMilliSeconds, in string form.
                ScheduleUtils.AddOrUpdateItem(attributes, "data-date", ScheduleUtils.GetMilliSeconds((DateTime)CellData.Date).ToString());
                if (CellData.GroupIndex != null || Parent.UIStateValues.IsGroupAdaptive)
                {
                    // In group-adaptive mode the parent's current GroupIndex is used. Otherwise
                    // the outer condition guarantees CellData.GroupIndex is non-null, so the cast
                    // cannot fail.
                    int index = !Parent.UIStateValues.IsGroupAdaptive ?
                         (int)CellData.GroupIndex : Parent.UIStateValues.GroupIndex;
                    ScheduleUtils.AddOrUpdateItem(attributes, "data-group-index", index.ToString());
                }
                if (Parent.CurrentView == View.Month)
                {
                    ScheduleUtils.AddOrSkip(cellHeaderClassList, "e-navigate");
                }
                if (Parent.ActiveViewOptions.CellHeaderTemplate == null)
                {
                    // With no header template, the first day of a month that is not today uses the
                    // "MMM d" pattern (month abbreviation and day). Every other day uses "dd", so
                    // the 5th becomes "05".
                    CellHeaderContent = (date.Value.Day == 1 && date.Value.Date != DateTime.Today) ?
                        date.Value.GetDateFormat<DateTime>("MMM d") : date.Value.GetDateFormat<DateTime>("dd");
                }
                // Reset on every recompute so the indicator does not linger after the view or the
                // events change.
                isShowApp = false;
                if (Parent.CurrentView == View.MonthAgenda && Parent.EventProcessed != null && Parent.EventProcessed.Count > 0)
                {
                    // Filters processed events from the cell date up to one tick before the same
                    // time on the next day. For a midnight 5 March cell, that range ends at
                    // 23:59:59.9999999.
                    var events = await this.Parent.EventBase.FilterEvents(CellData.Date.Value, CellData.Date.Value.AddDays(1).AddTicks(-1), this.Parent.EventProcessed);
                    if (events != null && events.Count > 0)
                    {
                        isShowApp = true;
                    }
                }
                if (Parent.Delegates?.OnRenderCell != null)
                {
                    RenderCellEventArgs args = new RenderCellEventArgs()
                    {
                        Date = TemplateData.Date,
                        GroupIndex = TemplateData.GroupIndex,
                        ElementType = cellType
                    };
                    // The handler receives the date, group index and cell type. Any CssClasses it
                    // returns are appended after all built-in classes, without de-duplication.
                    await SfBaseUtils.InvokeEvent(Parent.Delegates?.OnRenderCell, args);
                    if (args.CssClasses != null && args.CssClasses.Count > 0)
                        classList.AddRange(args.CssClasses);
                    args = null;
                }
                // Records the processed inputs so the next parameter set with the same CellData
                // and flag skips the rebuild.
                cellData = CellData;
                isDataReady = IsDataReady;

                // Classes are joined only after the handler has run, so its additions reach the
                // rendered class attribute.
                classNames = string.Join(" ", classList.ToArray());
                cellHeaderClassNames = string.Join(" ", cellHeaderClassList.ToArray());
            }
        }
    }
}
