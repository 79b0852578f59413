/*
 * Renders one cell of the timeline year view as a table cell. OnParametersSetAsync rebuilds the
 * classes, attributes, template context and header text only when the CellData reference changes,
 * and stores them for BuildRenderTree. When resources are grouped and the layout is not
 * group-adaptive, the cell drops its date header, checks min and max at month granularity, and
 * writes the first of the month as its data-date. Clicking the date header asks the parent
 * schedule to navigate to TimelineDay for that date, unless the schedule is adaptive or the date
 * lies outside its range. An OnRenderCell handler can append CSS classes before they are joined.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Syncfusion.Blazor.Internal;
using Microsoft.AspNetCore.Components.Web;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// TimelineYearCell component for rendering timeline year view cell element for the timeline year view cells in schedule.
    /// </summary>
    /// <typeparam name="TCell">TCell type is a class, to which the schedule binds the event data.</typeparam>
    /// <exclude />
    public class TimelineYearCell<TCell> : ComponentBase
    {
        /// <summary>
        /// Builds the td from cached fields. The date header div, with its click handler, appears
        /// only when resources are not grouped.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
#pragma warning restore 1998
            __builder.OpenElement(0, "td");
            __builder.AddAttribute(1, "class", classNames);
            __builder.AddMultipleAttributes(2, RuntimeHelpers.TypeCheck(attributes));
            if (!isResources)
            {
                __builder.OpenElement(3, "div");
                __builder.AddAttribute(4, "class", cellHeaderClassNames);
                __builder.AddMultipleAttributes(5, RuntimeHelpers.TypeCheck(dateAttributes));
                // The lambda reads CellData.Date.Value at click time, so it uses the current
                // parameter value.
                __builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, e => OnDateClick(CellData.Date.Value)));
                if (Parent.ActiveViewOptions.CellHeaderTemplate != null)
                {
                    __builder.AddContent(7, Parent.ActiveViewOptions.CellHeaderTemplate.Invoke(TemplateData));
                }
                else
                {
                    __builder.AddContent(8, cellHeaderContent);
                }
                __builder.CloseElement();
            }
            if (Parent.ActiveViewOptions.CellTemplate != null)
            {
                __builder.AddContent(9, Parent.ActiveViewOptions.CellTemplate.Invoke(TemplateData));
            }
            __builder.CloseElement();
        }
#pragma warning restore 1998

        /// <summary>
        /// Get parent scheduler instance.
        /// </summary>
        /// <exclude />
        [CascadingParameter]
        public SfSchedule<TCell> Parent { get; set; }

        private bool isResources;

        /// <summary>
        /// Navigation is skipped for adaptive schedules and for dates outside MinDate to MaxDate. A
        /// date equal to either bound still navigates.
        /// </summary>
        private async Task OnDateClick(DateTime date)
        {
            if (Parent.IsAdaptive || date < Parent.MinDate || date > Parent.MaxDate)
            {
                return;
            }
            await Parent.OnViewNavigate(date, View.TimelineDay);
        }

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
        /// Last CellData reference processed, used in the change guard.
        /// </summary>
        private CellData cellData { get; set; }

        private IDictionary<string, object> attributes = new Dictionary<string, object>();
        /// <summary>
        /// Attributes for the date header div. This dictionary is not cleared between updates, and
        /// its aria-label key is overwritten.
        /// </summary>
        private IDictionary<string, object> dateAttributes = new Dictionary<string, object>();
        private string cellHeaderContent { get; set; } = string.Empty;

        private List<string> classList { get; set; }
        /// <summary>
        /// Initialised with e-date-header and never cleared, so e-navigate stays once added.
        /// </summary>
        private List<string> cellHeaderClassList = new List<string>() { "e-date-header" };

        private string classNames = string.Empty;
        private string cellHeaderClassNames = string.Empty;

        /// <summary>
        /// Render the current TimelineYearCell component element.
        /// </summary>
        /// <exclude />
        protected override async Task OnParametersSetAsync()
        {
#pragma warning restore 1998
            await base.OnParametersSetAsync();
            // Unlike the month cell, only a change of CellData reference triggers a rebuild.
            if (CellData != null && CellData != cellData)
            {
                classList = new List<string>();
                // Other-month status comes from the class name that CellData supplies, not from a
                // date range.
                bool isOtherMonth = CellData.ClassName.Contains("e-other-month");
                // True only when the view's group has at least one resource and the layout is not
                // group-adaptive. A null Resources array yields false.
                isResources = (Parent.ActiveViewOptions.Group != null && Parent.ActiveViewOptions.Group.Resources?.Length > 0) && !Parent.UIStateValues.IsGroupAdaptive;
                ScheduleUtils.AddOrSkip(classList, "e-work-cells");
                // Other-month cells are typed DateHeader, and every other cell MonthCells, until a
                // node class below overrides the type.
                TemplateData = new TemplateContext() { Date = CellData.Date ?? DateTime.Now, Type = isOtherMonth ? ElementType.DateHeader : ElementType.MonthCells, GroupIndex = CellData.GroupIndex };
                cellType = isOtherMonth ? ElementType.DateHeader : ElementType.MonthCells;
                // The current-day class is limited to today's in-month cell outside resource
                // grouping.
                if (CellData.Date.Value.Date == DateTime.Today && !isOtherMonth && !isResources)
                {
                    ScheduleUtils.AddOrSkip(classList, "e-current-day");
                }
                if (isResources)
                {
                    DateTime currentDate = new DateTime(CellData.Date.Value.Year, CellData.Date.Value.Month, 1, 0, 0, 0); //To month start
                    // Compares month starts only. Example: with MinDate 15 March, a 2 March cell
                    // becomes 1 March, which equals the min month start, so it stays enabled,
                    // while any February cell is disabled.
                    bool isGreater = DateTime.Compare(new DateTime(Parent.MinDate.Year, Parent.MinDate.Month, 1, 0, 0, 0), currentDate) > 0;
                    bool isLess = DateTime.Compare(currentDate, new DateTime(Parent.MaxDate.Year, Parent.MaxDate.Month, 1, 0, 0, 0)) > 0;
                    if (isGreater || isLess)
                    {
                        ScheduleUtils.AddOrSkip(classList, "e-disable-dates");
                    }
                }
                else
                {
                    // Without resources, IsMinMaxDate checks the full date against the parent's
                    // range.
                    if (!ScheduleUtils.IsMinMaxDate((DateTime)CellData.Date, Parent.MinDate, Parent.MaxDate))
                    {
                        ScheduleUtils.AddOrSkip(classList, "e-disable-dates");
                    }
                }
                attributes.Clear();
                if (CellData.ColSpan != null)
                {
                    ScheduleUtils.AddOrUpdateItem(attributes, "colspan", CellData.ColSpan.ToString());
                }
                bool parentNode = CellData.ClassName.Contains("e-parent-node");
                // Resource parent rows become ResourceHeader cells. If a class name holds both
                // node markers, the child-node branch sets the same type again.
                if (parentNode)
                {
                    ScheduleUtils.AddOrSkip(classList, "e-work-cells");
                    ScheduleUtils.AddOrSkip(classList, "e-parent-node");
                    ScheduleUtils.AddOrSkip(classList, "e-resource-group-cells");
                    TemplateData.Type = ElementType.ResourceHeader;
                    cellType = ElementType.ResourceHeader;
                }
                bool childNode = CellData.ClassName.Contains("e-child-node");
                if (childNode)
                {
                    ScheduleUtils.AddOrSkip(classList, "e-work-cells");
                    ScheduleUtils.AddOrSkip(classList, "e-child-node");
                    ScheduleUtils.AddOrSkip(classList, "e-work-days");
                    TemplateData.Type = ElementType.ResourceHeader;
                    cellType = ElementType.ResourceHeader;
                }
                // Work-day marking from WorkDays applies only to in-month cells outside resource
                // grouping.
                if (!isOtherMonth)
                {
                    if (ScheduleUtils.IsWorkDay(CellData.Date.Value, CellData.WorkDays))
                    {
                        if (!isResources)
                        {
                            ScheduleUtils.AddOrSkip(classList, "e-work-days");
                        }
                    }
                }
                if (isOtherMonth && !isResources)
                {
                    ScheduleUtils.AddOrSkip(classList, "e-other-month");
                }
                // Horizontal resource layouts mark every cell as a work day regardless of its
                // date.
                if (Parent.ActiveViewOptions.Orientation == Orientation.Horizontal && isResources)
                {
                    ScheduleUtils.AddOrSkip(classList, "e-work-days");
                }
                ScheduleUtils.AddOrUpdateItem(attributes, "role", "gridcell");
                ScheduleUtils.AddOrUpdateItem(attributes, "aria-selected", "false");
                // e-other-month is in the list only for other-month cells without resources, so
                // those are the cells left without a data-date.
                if (!classList.Contains("e-other-month"))
                {
                    // This repeats the isResources test. Grouped cells store the month start, so
                    // 17 April is written as 1 April.
                    if ((Parent.ActiveViewOptions.Group != null && Parent.ActiveViewOptions.Group.Resources?.Length > 0) && !Parent.UIStateValues.IsGroupAdaptive)
                    {
                        ScheduleUtils.AddOrUpdateItem(attributes, "data-date", ScheduleUtils.GetMilliSeconds(new DateTime(CellData.Date.Value.Year, CellData.Date.Value.Month, 1)).ToString());
                    }
                    else
                    {
                        ScheduleUtils.AddOrUpdateItem(attributes, "data-date", ScheduleUtils.GetMilliSeconds((DateTime)CellData.Date).ToString());
                    }
                }
                if (CellData.GroupIndex != null || Parent.UIStateValues.IsGroupAdaptive)
                {
                    // Group-adaptive mode takes the parent's current group index. Otherwise
                    // GroupIndex is non-null here, so the cast holds.
                    int index = !Parent.UIStateValues.IsGroupAdaptive ?
                        (int)CellData.GroupIndex : Parent.UIStateValues.GroupIndex;
                    ScheduleUtils.AddOrUpdateItem(attributes, "data-group-index", index.ToString());
                }
                ScheduleUtils.AddOrSkip(cellHeaderClassList, "e-navigate");
                if (Parent.ActiveViewOptions.CellHeaderTemplate == null)
                {
                    // The aria-label uses the "D" long date pattern for the cell date.
                    ScheduleUtils.AddOrUpdateItem(dateAttributes,"aria-label", ((DateTime)CellData.Date).GetDateFormat<DateTime>("D"));
                    if (!isResources && !isOtherMonth)
                    {
                        // The header shows only the day number, and resource or other-month cells
                        // get empty text.
                        cellHeaderContent = CellData.Date.Value.Day.GetDateFormat<int>();
                    }
                    else
                    {
                        cellHeaderContent = string.Empty;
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
                    // CSS classes returned by the handler are appended after the built-in ones,
                    // without de-duplication.
                    await SfBaseUtils.InvokeEvent(Parent.Delegates?.OnRenderCell, args);
                    if (args.CssClasses != null && args.CssClasses.Count > 0)
                        classList.AddRange(args.CssClasses);
                    args = null;
                }
                // Stores the processed reference so an unchanged CellData skips the next rebuild.
                cellData = CellData;

                // Joined after the handler so its classes reach the rendered td.
                classNames = string.Join(" ", classList.ToArray());
                cellHeaderClassNames = string.Join(" ", cellHeaderClassList.ToArray());
            }
        }
    }
}
