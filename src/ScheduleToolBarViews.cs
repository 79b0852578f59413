/*
 * Adds the view switcher to the scheduler's header toolbar. On initialization it registers the
 * Views kind with the cascaded ScheduleToolBar, which records a segment at this component's
 * declared position among the other items. Configuration of the views themselves happens in
 * ScheduleView components.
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
    using Syncfusion.Blazor.Navigations;
    using Syncfusion.Blazor.DropDowns;
    using Syncfusion.Blazor.Calendars;
    using Syncfusion.Blazor.Inputs;
    using Syncfusion.Blazor.Popups;

    /// <summary>
    /// The Schedule ToolBar Views control to specify header element template.
    /// </summary>
    public class ScheduleToolBarViews : SfOwningComponentBase
    {
        [CascadingParameter]
        internal ScheduleToolBar ParentToolBar { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync().ConfigureAwait(true);
            // Throws InvalidOperationException when the component sits outside a ScheduleToolBar,
            // since registration needs that parent.
            if (ParentToolBar == null) {
                throw new InvalidOperationException("ScheduleToolBarViews must be used within a ScheduleToolBar component.");
            }

            ParentToolBar.Register(ScheduleToolBarItem.Views);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                ParentToolBar = null;
            }
        }
    }
}
