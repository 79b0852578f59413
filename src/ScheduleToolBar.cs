/*
 * Gathers the header toolbar items declared inside it and makes them available to the enclosing
 * scheduler. During initialization this component stores itself on the scheduler as
 * ScheduleToolBarRef. It cascades itself so child item components can reach it, and each child
 * calls Register or RegisterCustom as it initializes. Every call adds an ordered segment and
 * records the item kind in a list that holds each kind once. Dispose releases the parent and
 * content references and empties both lists.
 */
namespace Syncfusion.Blazor.Schedule
{
    using System;
    using System.Collections.Generic;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using System.Linq;
    using System.Threading.Tasks;
    using Syncfusion.Blazor;
    using Syncfusion.Blazor.Events;
    using Syncfusion.Blazor.Schedule.Internal;
    using Syncfusion.Blazor.Internal;
    using Syncfusion.Blazor.Popups;
    using Syncfusion.Blazor.Data;
    using Syncfusion.Blazor.Navigations;
    using Syncfusion.Blazor.Buttons;
    using Syncfusion.Blazor.DropDowns;
    using Microsoft.JSInterop;
    using Syncfusion.Blazor.Spinner;

    /// <summary>
    /// The <see cref="ScheduleToolBar"/> component renders the Schedule Header (Navigation) Toolbar.
    /// </summary>
	public class ScheduleToolBar : SfOwningComponentBase
    {
        /// <summary>
        /// Distinct item kinds, kept in the order each was first registered. Registering Previous
        /// twice adds it here once, and any number of custom blocks add the Custom kind only once.
        /// </summary>
        internal List<ScheduleToolBarItem> Items { get; } = new List<ScheduleToolBarItem>();

        /// <summary>
        /// One entry per registration, duplicates included. This list therefore keeps the full
        /// declared order and carries custom content and alignment, which Items cannot.
        /// </summary>
        internal List<ToolbarSegment> Segments { get; } = new List<ToolbarSegment>();

        internal sealed class ToolbarSegment
        {
            internal ScheduleToolBarItem Kind { get; set; }

            internal RenderFragment CustomContent { get; set; }

            internal ItemType Type { get; set; }
        }

        [CascadingParameter]
        internal ISchedule Parent { get; set; }

        /// <summary>
        /// Specifies the child content for rendering.
        /// </summary>
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        /// <summary>
        /// Called by the built-in item components while they initialize. The kind reaches Items at
        /// most once, but each call adds a new segment.
        /// </summary>
        internal void Register(ScheduleToolBarItem item) {
            AddToolbarItems(item);
            this.Segments.Add(new ToolbarSegment { Kind = item });
        }

        /// <summary>
        /// Two custom blocks produce two segments, each with its own fragment and ItemType, but
        /// only one Custom entry in Items.
        /// </summary>
        internal void RegisterCustom(RenderFragment content, ItemType type) {
            AddToolbarItems(ScheduleToolBarItem.Custom);
            this.Segments.Add(new ToolbarSegment { Kind = ScheduleToolBarItem.Custom, CustomContent = content, Type = type });
        }

        private void AddToolbarItems(ScheduleToolBarItem item) {
            if (!this.Items.Contains(item)) {
                this.Items.Add(item);
            }
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync().ConfigureAwait(true);
            // Throws when no scheduler cascades an ISchedule, so the toolbar cannot initialize
            // outside one.
            if (this.Parent == null) {
                throw new InvalidOperationException("ScheduleToolBar must be used within an SfSchedule component.");
            }
            this.Parent.ScheduleToolBarRef = this;
        }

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

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // IsFixed tells Blazor the cascaded value never changes, so children get this instance
            // once and register against it without change tracking.
            builder.OpenComponent<CascadingValue<ScheduleToolBar>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(childBuilder => childBuilder.AddContent(4, ChildContent)));
            builder.CloseComponent();
        }
    }
}
