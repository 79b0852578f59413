using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Navigations;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents the Schedule ToolBar component that serves as a container for rendering the schedules default built-in toolbar items. 
    /// </summary>
    /// <example>
    /// <code lang ="cshtml">
    /// &lt;SfSchedule ... >
    ///     &lt;ScheduleToolBar>
    ///         &lt;ScheduleToolBarItems>
    ///             &lt;ScheduleToolBarPrevious />
    ///             &lt;ScheduleToolBarToday />
    ///             &lt;ScheduleToolBarViews />
    ///             &lt;ScheduleToolBarDateRange />
    ///             &lt;ScheduleToolBarNext />
    ///         &lt;/ScheduleToolBarItems>
    ///     &lt;/ScheduleToolBar>
    /// &lt;/SfSchedule>
    /// </code>
    /// </example>
    public class ScheduleToolBar : SfOwningComponentBase
    {
        [CascadingParameter]
        internal ISchedule Parent { get; set; }

        /// <summary>
        /// This specifies the ScheduleToolBar model components inside the Schedule tags
        /// </summary>
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        /// <summary>
        /// Represents the order of specified toolbar items
        /// </summary>
        internal List<ScheduleToolBarItem> Items { get; } = new List<ScheduleToolBarItem>();

        /// <summary>
        /// Represents the order of specified toolbar segments
        /// </summary>
        internal List<ToolbarSegment> Segments { get; } = new List<ToolbarSegment>();

        internal void Register(ScheduleToolBarItem item)
        {
            AddToolbarItems(item);
            Segments.Add(new ToolbarSegment { Kind = item });
        }

        internal void RegisterCustom(RenderFragment content, ItemType type)
        {
            AddToolbarItems(ScheduleToolBarItem.Custom);
            Segments.Add(new ToolbarSegment { Kind = ScheduleToolBarItem.Custom, CustomContent = content, Type = type });
        }

        private void AddToolbarItems(ScheduleToolBarItem item)
        {
            if (!Items.Contains(item))
            {
                Items.Add(item);
            }
        }

        internal sealed class ToolbarSegment
        {
            internal ScheduleToolBarItem Kind { get; set; }
            internal RenderFragment CustomContent { get; set; }
            internal ItemType Type { get; set; }
        }

        /// <inheritdoc/>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            if (Parent == null)
            {
                throw new InvalidOperationException("ScheduleToolBar must be used within an SfSchedule component.");
            }

            Parent.ScheduleToolBarRef = this;
        }

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                Parent = null;
                ChildContent = null;
                Items?.Clear();
                Segments?.Clear();
            }
        }

        /// <inheritdoc/>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<ScheduleToolBar>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(childBuilder => childBuilder.AddContent(4, ChildContent)));
            builder.CloseComponent();
        }
    }
}
