/*
 * Owns the list of header rows declared inside it and shares that list with the schedule. The list
 * is handed to the schedule under "HeaderRows" when this component initializes. Child components
 * are created only when this component renders its cascaded content, so no child row exists at
 * that point. Each ScheduleHeaderRow then appends itself to this list during its own
 * initialization.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Schedule.Internal;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Specifies the header rows options.
    /// </summary>
    ///  <example>
    /// <code>
    /// @using Syncfusion.Blazor.Schedule
    /// &lt;SfSchedule  ID="basic2" TValue="AppointmentData" @bind-SelectedDate="@CurrentDate" Width="100%" Height="450px" @bind-CurrentView="CurrentView"&gt;
    /// &lt;ScheduleTimeScale Enable="true" Interval="60" SlotCount="4"&gt;&lt;/ScheduleTimeScale&gt;
    ///      &lt;ScheduleHeaderRows&gt;
    ///          &lt;ScheduleHeaderRow Option="HeaderRowType.Hour"&gt;
    ///              &lt;Template&gt;
    ///                  &lt;span&gt;${ getType(date) }&lt;/span&gt;
    ///              &lt;/Template&gt;
    ///          &lt;/ScheduleHeaderRow&gt;
    ///          &lt;ScheduleHeaderRow Option="HeaderRowType.Day"&gt;&lt;/ScheduleHeaderRow&gt;
    ///     &lt;/ScheduleHeaderRows&gt;
    /// &lt;/SfSchedule&gt;
    /// </code>
    /// </example>
    public class ScheduleHeaderRows : SfOwningComponentBase
    {
        [CascadingParameter]
        private ISchedule Parent { get; set; }

        /// <summary>
        /// Specifies the child content of the component , which can used to render the components's child portions like ScheduleHeaderRow and so on.
        /// </summary>
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        /// <summary>
        /// Filled as child rows initialize. ScheduleHeaderRow walks it to rebuild the view's header
        /// rows.
        /// </summary>
        internal List<ScheduleHeaderRow> HeaderRows { get; set; } = new List<ScheduleHeaderRow>();

        internal void UpdateChildProperty(ScheduleHeaderRow headerRow)
        {
            // Appends without checking for duplicates, so the list holds one entry per row
            // initialization.
            HeaderRows.Add(headerRow);
        }

        /// <inheritdoc/>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync().ConfigureAwait(true);
            // Passes the list under the key "HeaderRows". At this point it is normally empty,
            // since the child rows initialize later.
            Parent.UpdateChildProperties("HeaderRows", HeaderRows);
            // Reports use of the timeline header rows feature through the telemetry helper.
            SchedulerTelemetryHelper.LogTelemetry(true, "TimelineHeaderRows");
        }

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                Parent = null;
                ChildContent = null;
            }
        }

        /// <inheritdoc/>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<ScheduleHeaderRows>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(childBuilder => childBuilder.AddContent(4, ChildContent)));
            builder.CloseComponent();
        }
    }
}
