/*
 * Places a block of arbitrary markup in the scheduler's header toolbar with a chosen alignment. On
 * initialization it finds the cascaded ScheduleToolBar and passes its child content and Type to
 * RegisterCustom. That call appends a custom segment at this component's position among the
 * sibling toolbar items, so declaration order decides where the block appears.
 */
namespace Syncfusion.Blazor.Schedule
{
    using System;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using System.Threading.Tasks;
    using Syncfusion.Blazor.Events;
    using Syncfusion.Blazor;
    using Syncfusion.Blazor.Internal;
    using Syncfusion.Blazor.Calendars;
    using Syncfusion.Blazor.Inputs;
    using Syncfusion.Blazor.Navigations;
    using Syncfusion.Blazor.DropDowns;

    /// <summary>
    /// The Schedule ToolBar Custom control to specify header element template.
    /// </summary>
    public class ScheduleToolBarCustom : SfOwningComponentBase
    {
        [CascadingParameter]
        internal ScheduleToolBar ParentToolBar { get; set; }

        /// <summary>
        /// Specifies the child content for rendering.
        /// </summary>
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        /// <summary>
        /// Specifies the location where the item get appended while rendering the items in the toolbar.
        /// Possible values are:
        /// * <see cref="ItemType.Center"/>: The item element gets rendered as center aligned menu items in the toolbar.
        /// * <see cref="ItemType.Left"/>: The item element gets rendered as left aligned scrollable items in the toolbar.
        /// * <see cref="ItemType.Right"/>: The item element gets rendered as right aligned exportable menu items in the toolbar.
        /// </summary>
        [Parameter]
        public ItemType Type { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync().ConfigureAwait(true);
            // Fails fast when placed outside a ScheduleToolBar, because the content would have
            // nowhere to register.
            if (ParentToolBar == null) {
                throw new InvalidOperationException("ScheduleToolBarCustom must be used within a ScheduleToolBar component.");
            }

            // Registration happens only here, once per component instance. The segment keeps the
            // fragment and Type captured at this moment, and later parameter changes are not sent
            // to the toolbar.
            ParentToolBar.RegisterCustom(ChildContent, Type);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                ParentToolBar = null;
                ChildContent = null;
            }
        }
    }
}
