/*
 * Carries the time-slot scale settings and slot templates, and keeps the schedule informed of
 * changes. It registers itself under "TimeScale" at initialization and snapshots Enable, Interval
 * and SlotCount. Each later parameter pass compares those three with the snapshot. On a
 * difference, it puts itself into the schedule's PropertyChanges and notifies the schedule. It
 * also cascades itself to its child content.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Internal;
using System;
using System.Threading.Tasks;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Specifies the properties of the Schedule component TimeScale
    /// </summary>
    /// <example>
    /// <code>
    /// @using Syncfusion.Blazor.Schedule
    /// &lt;SfSchedule  TValue="AppointmentData" @bind-SelectedDate="@CurrentDate" Width="100%" Height="450px" @bind-CurrentView="CurrentView"&gt;
    ///     &lt;ScheduleTimeScale Enable="true" Interval="60" SlotCount="4"&gt;
    ///         &lt;MinorSlotTemplate&gt;
    ///             &lt;div&gt;
    ///                 ${ new DateTimeFormatOptions { Format = 'mm' }}
    ///             &lt;/div&gt;
    ///         &lt;/MinorSlotTemplate&gt;
    ///         &lt;MajorSlotTemplate&gt;
    ///             &lt;div&gt;
    ///                 ${ new DateTimeFormatOptions { Format = 'hh' }}
    ///             &lt;/div&gt;
    ///         &lt;/MajorSlotTemplate&gt;
    ///     &lt;/ScheduleTimeScale&gt;
    /// &lt;/SfSchedule&gt;
    /// </code>
    /// </example>
    public class ScheduleTimeScale : SfOwningComponentBase
    {
        /// <summary>
        /// Snapshot of the three values last reported. MajorSlotTemplate and MinorSlotTemplate have
        /// no snapshot, so changing only a template sends no notification.
        /// </summary>
        private bool enable;
        private int interval;
        private int slotCount;

        /// <summary>
        /// Cascaded by the schedule. The change path casts it to SfBaseComponent to reach
        /// PropertyChanges.
        /// </summary>
        [CascadingParameter]
        private ISchedule Parent { get; set; }

        /// <summary>
        /// Specifies the child content of the component , which can used to render the components's child portions like MajorSlotTemplate, MinorSlotTemplate and so on.
        /// </summary>
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        /// <summary>
        /// If `Enable` property is set to `true`, leading date and time will be displayed depends upon the `Interval` and `SlotCount` property.
        /// </summary>
        [Parameter]
        public bool Enable { get; set; } = true;

        /// <summary>
        /// Leading date and time will be displayed for years depending upon the `Interval` and `SlotCount` property.
        /// </summary>
        [Parameter]
        public int Interval { get; set; } = 60;

        /// <summary>
        /// Specifies the number of slots displayed for an interval.
        /// Number of minutes in a particular hour will be rounded by considering the sum of slot count in an hour. If the interval is 60 min and if slot count is 1, then 1 time slot of 60 min will be displayed within an interval of an hour.
        /// </summary>
        [Parameter]
        public int SlotCount { get; set; } = 2;

        /// <summary>
        /// Specifies the Template of the Schedule Time Scale
        /// </summary>
        [Parameter]
        public RenderFragment<TemplateContext> MajorSlotTemplate { get; set; }

        /// <summary>
        /// Specifies the Template of the Schedule Time Scale
        /// </summary>
        [Parameter]
        public RenderFragment<TemplateContext> MinorSlotTemplate { get; set; }

        /// <inheritdoc/>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync().ConfigureAwait(true);
            Parent.UpdateChildProperties("TimeScale", this);
            // The snapshot is taken from the values present at initialization, including the
            // defaults true, 60 and 2 when nothing is set. The first parameter pass therefore
            // finds no change.
            enable = Enable;
            interval = Interval;
            slotCount = SlotCount;
        }

        /// <inheritdoc/>
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync().ConfigureAwait(true);
            // For example, take a snapshot of Interval 60 and SlotCount 2. A render that sets
            // SlotCount to 4 makes the test true, the snapshot becomes 60 and 4, and the schedule
            // receives one notification. A following render that keeps SlotCount at 4 matches the
            // snapshot and sends nothing.
            if (Enable != enable || Interval != interval || SlotCount != slotCount)
            {
                enable = Enable;
                interval = Interval;
                slotCount = SlotCount;
                // The snapshot has already been updated before this line and before
                // PropertyChanged is awaited. A pass arriving during the await therefore sees no
                // difference.
                SfBaseUtils.UpdateDictionary("TimeScale", this, ((SfBaseComponent)Parent).PropertyChanges);
                await Parent.PropertyChanged().ConfigureAwait(true);
            }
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
            // IsFixed true hands this instance to the slot-template content once, without change
            // tracking.
            builder.OpenComponent<CascadingValue<ScheduleTimeScale>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(childBuilder => childBuilder.AddContent(4, ChildContent)));
            builder.CloseComponent();
        }
    }
}
