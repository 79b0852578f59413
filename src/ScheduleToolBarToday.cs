/*
 * Adds the Today button to the scheduler's header toolbar. During initialization it registers the
 * Today kind with the enclosing ScheduleToolBar, and the segment this creates follows the order in
 * which sibling item components are declared. It declares no parameters.
 */
namespace Syncfusion.Blazor.Schedule
{
    using System;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using System.Threading.Tasks;
    using Syncfusion.Blazor;
    using Syncfusion.Blazor.Events;
    using Syncfusion.Blazor.Internal;
    using Syncfusion.Blazor.Calendars;
    using Syncfusion.Blazor.Inputs;
    using Syncfusion.Blazor.Popups;
    using Syncfusion.Blazor.Navigations;
    using Syncfusion.Blazor.DropDowns;

    /// <summary>
    /// The Schedule ToolBar Today control to specify header element template.
    /// </summary>
    public class ScheduleToolBarToday : SfOwningComponentBase
    {
        [CascadingParameter]
        internal ScheduleToolBar ParentToolBar { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync().ConfigureAwait(true);
            // Fails fast when not nested in a ScheduleToolBar, because Register needs that parent.
            if (ParentToolBar == null) {
                throw new InvalidOperationException("ScheduleToolBarToday must be used within a ScheduleToolBar component.");
            }

            ParentToolBar.Register(ScheduleToolBarItem.Today);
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
