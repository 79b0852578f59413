/*
 * Holds the schedule's date, header, cell, editor and resource-header templates. It attaches
 * itself by setting the parent's ScheduleTemplates to this instance during initialization. No
 * change detection runs afterwards. Because the parent keeps a reference to this object, templates
 * replaced on a later render are reached through it directly. The component renders nothing
 * itself.
 */
using Microsoft.AspNetCore.Components;
using System;
using System.Threading.Tasks;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Specifies the property of the templates.
    /// </summary>
    ///  <example>
    /// <code>
    /// @using Syncfusion.Blazor.Schedule
    /// &lt;SfSchedule  TValue="AppointmentData" @bind-SelectedDate="@CurrentDate" Width="100%" Height="450px" @bind-CurrentView="CurrentView"&gt;
    ///     &lt;ScheduleTemplates&gt;
    ///          &lt;DateHeaderTemplate&gt;${ getDateHeaderText(date) }&lt;/DateHeaderTemplate&gt;
    ///     &lt;/ScheduleTemplates&gt;
    /// &lt;/SfSchedule&gt;
    /// </code>
    /// </example>
    public class ScheduleTemplates : SfOwningComponentBase
    {
        /// <summary>
        /// Specifies the child content of the component , which can used to render the components's child portions like DateHeaderTemplate, DateRangeTemplate and so on.
        /// </summary>
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        /// <summary>
        /// Cascaded by the schedule and used directly during initialization, so the component must
        /// be placed inside a schedule.
        /// </summary>
        [CascadingParameter]
        private ISchedule Parent { get; set; }

        /// <summary>
        /// Specifies Date Header Template of the Scheduler
        /// </summary>
        [Parameter]
        public RenderFragment<TemplateContext> DateHeaderTemplate { get; set; }

        /// <summary>
        /// Specifies the Date Range Template of the Scheduler
        /// </summary>
        [Parameter]
        public RenderFragment<DateRangeTemplateContext> DateRangeTemplate { get; set; }

        /// <summary>
        /// Specifies the Day Header Template of the Scheduler
        /// </summary>
        [Parameter]
        public RenderFragment<TemplateContext> DayHeaderTemplate { get; set; }

        /// <summary>
        /// Specifies the Month Header Template of the Scheduler
        /// </summary>
        [Parameter]
        public RenderFragment<TemplateContext> MonthHeaderTemplate { get; set; }

        /// <summary>
        /// Specifies the Cell Header Template of the Scheduler
        /// </summary>
        [Parameter]
        public RenderFragment<TemplateContext> CellHeaderTemplate { get; set; }

        /// <summary>
        /// Specifies the Cell Template of the Scheduler
        /// </summary>
        [Parameter]
        public RenderFragment<TemplateContext> CellTemplate { get; set; }

        /// <summary>
        /// Specifies the Editor Template of the Scheduler
        /// </summary>
        [Parameter]
        public RenderFragment<object> EditorTemplate { get; set; }

        /// <summary>
        /// Specifies the Editor Header Template for the scheduler event editor popup
        /// </summary>
        [Parameter]
        public RenderFragment<object> EditorHeaderTemplate { get; set; }

        /// <summary>
        /// Specifies the Editor Footer Template for the scheduler event editor popup
        /// </summary>
        [Parameter]
        public RenderFragment<object> EditorFooterTemplate { get; set; }

        /// <summary>
        /// Specifies the Resource Header Template of the Scheduler
        /// </summary>
        [Parameter]
        public RenderFragment<TemplateContext> ResourceHeaderTemplate { get; set; }

        /// <summary>
        /// Specifies the HeaderIndentTemplate of the Scheduler
        /// </summary>
        [Parameter]
        public RenderFragment<TemplateContext> HeaderIndentTemplate { get; set; }

        /// <inheritdoc/>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync().ConfigureAwait(true);
            // This is a direct assignment, not a registration through UpdateChildProperties or
            // PropertyChanges. A second ScheduleTemplates inside the same schedule replaces the
            // first, and this line does not ask the schedule to re-render.
            Parent.ScheduleTemplates = this;
        }

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                // Clears only this component's own references. The schedule's ScheduleTemplates
                // property is left as it is.
                Parent = null;
                ChildContent = null;
            }
        }
    }
}
