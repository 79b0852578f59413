/*
 * Collects the calendar views declared inside it and hands the list to the scheduler. On
 * initialization it passes its Views list to the scheduler under the ScheduleViews name. Child
 * views initialize after this component renders, so each one appends itself to that same list
 * object afterwards, in declaration order. The component cascades itself with IsFixed so the
 * children can find it.
 */
namespace Syncfusion.Blazor.Schedule
{
    using System;
    using System.Collections.Generic;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using System.Threading.Tasks;
    using Syncfusion.Blazor.Internal;
    using Syncfusion.Blazor.Calendars;

    /// <summary>
    /// The Schedule ScheduleViews control to specify view elements.
    /// </summary>
    public class ScheduleViews : SfOwningComponentBase
    {
        /// <summary>
        /// Holds views in the order they initialized, which sets each view's position for the
        /// active-view checks.
        /// </summary>
        internal List<ScheduleView> Views { get; set; } = new List<ScheduleView>();

        [CascadingParameter]
        private ISchedule Parent { get; set; }

        /// <summary>
        /// Specifies the child content for rendering.
        /// </summary>
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        /// <summary>
        /// Appends without a duplicate check. Each ScheduleView calls it once, from its own
        /// initialization.
        /// </summary>
        internal void UpdateChildProperty(ScheduleView view)
        {
            Views.Add(view);
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync().ConfigureAwait(true);
            // Runs before any child view exists, so the list passed here is empty at this moment.
            Parent.UpdateChildProperties(nameof(ScheduleViews), Views);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                Parent = null;
                ChildContent = null;
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<ScheduleViews>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(childBuilder => childBuilder.AddContent(4, ChildContent)));
            builder.CloseComponent();
        }
    }
}
