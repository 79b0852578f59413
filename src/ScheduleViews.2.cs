using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents the group of ScheduleView controls that enables customization of various view options in the Schedule component.
    /// </summary>
    /// <example>
    /// <code lang = "cshtml" >
    /// &lt;Block>
    /// &lt;SfSchedule TValue="UserModel" @ref="ScheduleObject">
    ///    &lt;ScheduleViews>
    ///       &lt;ScheduleView Option="@View.Day">
    ///          &lt;ScheduleViewTimeScale Enable="true" Interval="120" />
    ///          &lt;ScheduleViewGroup>
    ///             &lt;ScheduleViewResources>
    ///             &lt;/ScheduleViewResources>
    ///          &lt;/ScheduleViewGroup>
    ///       &lt;/ScheduleView>
    ///    &lt;/ScheduleViews>
    /// &lt;/SfSchedule>
    /// &lt;/Block>
    /// </code>
    /// </example>
    public class ScheduleViews : SfOwningComponentBase
    {
        [CascadingParameter]
        private ISchedule Parent { get; set; }

        /// <summary>
        /// Represents the child content within the view options of the Schedule component.
        /// </summary>
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        /// <summary>
        /// Represents the views registered within the view options of the Schedule component.
        /// </summary>
        internal List<ScheduleView> Views { get; set; } = new List<ScheduleView>();

        internal void UpdateChildProperty(ScheduleView view)
        {
            Views.Add(view);
        }

        /// <inheritdoc/>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            Parent.UpdateChildProperties("ScheduleViews", Views);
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
            builder.OpenComponent<CascadingValue<ScheduleViews>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(childBuilder => childBuilder.AddContent(4, ChildContent)));
            builder.CloseComponent();
        }
    }
}
