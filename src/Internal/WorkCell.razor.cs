/*
 * Renders one table cell of the scheduler's work area. OnParametersSetAsync does all the work:
 * when a CellData object arrives that differs from the last one stored, it rebuilds the class list
 * and attributes from CellData, TimeSlotData and the cascading parent's view settings. It then
 * lets the parent's render-cell callback add classes and caches the joined class string.
 * BuildRenderTree only emits the td from that cached state, plus the view's cell template if one
 * is set.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Internal;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Represents the WorkCell class
    /// </summary>
    /// <typeparam name="TCell">TCell</typeparam>
    public class WorkCell<TCell> : ComponentBase
    {
        /// <summary>
        /// Cascading parameter that inherits the schedule component to current component.
        /// </summary>
        [CascadingParameter]
        public SfSchedule<TCell> Parent { get; set; }

        /// <summary>
        /// Represents the WorkCell collections 
        /// </summary>
        [Parameter]
        public List<AppointmentData<TCell>> Collections { get; set; }

        /// <summary>
        /// Specifies the template context of the work cell.
        /// </summary>
        public TemplateContext TemplateData { get; set; }

        /// <summary>
        /// Specifies whether the work cell is rendered in a timeline view.
        /// </summary>
        [Parameter]
        public bool IsTimelineView { get; set; }

        /// <summary>
        /// Specifies the data of the work cell.
        /// </summary>
        [Parameter]
        public CellData CellData { get; set; }

        /// <summary>
        /// Last CellData processed; compared with the incoming parameter so an unchanged cell skips
        /// the rebuild.
        /// </summary>
        private CellData cellData { get; set; }

        /// <summary>
        /// Element type reported to the render-cell callback; starts as WorkCells and becomes
        /// ResourceGroupCells for parent-node rows.
        /// </summary>
        private ElementType cellType { get; set; }

        /// <summary>
        /// Specifies the time slot data of the work cell.
        /// </summary>
        [Parameter]
        public TimeSlotData TimeSlotData { get; set; }

        /// <summary>
        /// Defaults to true and is overwritten only when the parent has WorkHours, so a value read
        /// on an earlier rebuild persists otherwise.
        /// </summary>
        private bool workHoursHighlight = true;

        /// <summary>
        /// Cleared and refilled on each rebuild, then spread onto the td; it never holds a class
        /// key, so it does not clash with the class attribute.
        /// </summary>
        private IDictionary<string, object> attributes = new Dictionary<string, object>();

        private List<string> classList { get; set; } = new List<string> { "e-work-cells" };
        private string classNames = string.Empty;

        /// <summary>
        /// Renders the work cell.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "td");
            builder.AddAttribute(1, "class", this.classNames);
            builder.AddMultipleAttributes(2, this.attributes);
            if (this.Parent.ActiveViewOptions.CellTemplate != null)
            {
                // TemplateData is set only during a rebuild, so the template receives the context
                // of the last processed cell.
                builder.AddContent(3, this.Parent.ActiveViewOptions.CellTemplate(this.TemplateData));
            }

            builder.CloseElement();
        }

        /// <summary>
        /// Updates the classes and attributes of the work cell when parameters are set.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            if (CellData != null && CellData != this.cellData)
            {
                // A fresh list, so classes from earlier data or earlier callbacks do not carry
                // over.
                this.classList = new List<string> { "e-work-cells" };
                this.attributes.Clear();
                // The day comes from CellData and the time of day from TimeSlotData, with the
                // current time filling in either if missing. For example, a cell dated the 5th at
                // midnight and a 09:30 slot give the 5th at 09:30.
                var date = this.CellData.Date ?? DateTime.Now;
                DateTime timeSlotDate = this.TimeSlotData.Date ?? DateTime.Now;
                date = new DateTime(date.Year, date.Month, date.Day, timeSlotDate.Hour,
                    timeSlotDate.Minute, timeSlotDate.Second);
                this.TemplateData = new TemplateContext
                {
                    Type = ElementType.WorkCells,
                    Date = date,
                    GroupIndex = this.CellData.GroupIndex
                };
                this.cellType = ElementType.WorkCells;
                bool timelineViews = this.Parent.CurrentView == View.TimelineDay || this.Parent.CurrentView == View.TimelineWeek || this.Parent.CurrentView == View.TimelineWorkWeek;
                // Non-timeline views mark every slot except the last as alternate. Timeline views
                // mark every slot except the first, and only when the time scale is enabled.
                if ((!timelineViews && !this.TimeSlotData.Last) || (timelineViews && !this.TimeSlotData.First && this.Parent.ActiveViewOptions.TimeScale.Enable))
                {
                    ScheduleUtils.AddOrSkip(this.classList, "e-alternate-cells");
                }

                if (!ScheduleUtils.IsMinMaxDate(this.TemplateData.Date, this.Parent.MinDate, this.Parent.MaxDate))
                {
                    ScheduleUtils.AddOrSkip(this.classList, "e-disable-dates");
                }

                // Cells whose class marks a resource parent node are reported as resource group
                // cells, both in the template context and to the callback.
                if (this.CellData.ClassName.Contains("e-parent-node"))
                {
                    ScheduleUtils.AddOrSkip(this.classList, "e-resource-group-cells");
                    this.TemplateData.Type = ElementType.ResourceGroupCells;
                    this.cellType = ElementType.ResourceGroupCells;
                }
                if (this.Parent.WorkHours != null)
                {
                    this.workHoursHighlight = this.Parent.WorkHours.Highlight;
                }

                if (this.workHoursHighlight)
                {
                    // With a time scale the slot's time must fall inside the cell's work hours on
                    // a work day; without one, only the day is checked.
                    if ((this.Parent.ActiveViewOptions.TimeScale.Enable && this.IsWorkHour(date, this.CellData.StartHour, this.CellData.EndHour, this.CellData.WorkDays)) ||
                    (!this.Parent.ActiveViewOptions.TimeScale.Enable && ScheduleUtils.IsWorkDay(date, this.CellData.WorkDays)))
                    {
                        ScheduleUtils.AddOrSkip(this.classList, "e-work-hours");
                    }
                }

                ScheduleUtils.AddOrUpdateItem(this.attributes, "role", "gridcell");
                ScheduleUtils.AddOrUpdateItem(this.attributes, "aria-selected", false);
                if (this.CellData.ColSpan.HasValue)
                {
                    ScheduleUtils.AddOrUpdateItem(this.attributes, "colspan", this.CellData.ColSpan.ToString());
                }

                // With a time scale the exact slot time is stored; otherwise the value of the date
                // after ResetTime is stored, so every cell of a day shares it.
                ScheduleUtils.AddOrUpdateItem(this.attributes, "data-date", this.Parent.ActiveViewOptions.TimeScale.Enable ?
                    ScheduleUtils.GetMilliSeconds(date).ToString() : ScheduleUtils.GetMilliSeconds(ScheduleUtils.ResetTime(date)).ToString());
                if (this.CellData.GroupIndex.HasValue || this.Parent.UIStateValues.IsGroupAdaptive)
                {
                    // In adaptive grouping the parent's current group index is used in place of
                    // the cell's own.
                    int? groupIndex = this.Parent.UIStateValues.IsGroupAdaptive ? this.Parent.UIStateValues.GroupIndex : this.CellData.GroupIndex;
                    ScheduleUtils.AddOrUpdateItem(this.attributes, "data-group-index", groupIndex.ToString());
                }
                if (this.Parent.Delegates?.OnRenderCell != null)
                {
                    var eventarg = new RenderCellEventArgs();
                    eventarg.Date = this.TemplateData.Date;
                    eventarg.ElementType = this.cellType;
                    eventarg.GroupIndex = this.TemplateData.GroupIndex;
                    await SfBaseUtils.InvokeEvent(this.Parent.Delegates?.OnRenderCell, eventarg);
                    if (eventarg.CssClasses != null && eventarg.CssClasses.Count > 0)
                    {
                        // Callback classes are appended after the built-in ones, so they come last
                        // in the class string.
                        this.classList.AddRange(eventarg.CssClasses);
                    }
                    eventarg = null;
                }
                // Stored only after the callback completes; if it throws, the next parameter set
                // repeats the rebuild.
                this.cellData = this.CellData;
                this.classNames = string.Join(" ", this.classList.ToArray());
            }
        }

        /// <summary>
        /// Checks whether the given date falls within the work hours on a work day.
        /// </summary>
        public bool IsWorkHour(DateTime day, DateTime? start, DateTime? end, int[] workDays)
        {
            // With neither bound set, no time counts as a work hour; if only one is missing, the
            // current time stands in for it.
            if (!start.HasValue && !end.HasValue)
            {
                return false;
            }
            DateTime startHour = start ?? DateTime.Now, endHour = end ?? DateTime.Now;
            // All three values are moved onto one fixed day so only the time of day is compared.
            // For example, 10:15 against 09:00–18:00 passes, while 18:00 fails because the end
            // bound is exclusive.
            DateTime workHour = new DateTime(2000, 1, 1, day.Hour, day.Minute, day.Second);
            startHour = new DateTime(2000, 1, 1, startHour.Hour, startHour.Minute, startHour.Second);
            endHour = new DateTime(2000, 1, 1, endHour.Hour, endHour.Minute, endHour.Second);
            if (workHour < startHour || workHour >= endHour || !ScheduleUtils.IsWorkDay(day, workDays))
            {
                return false;
            }
            return true;
        }
    }
}
