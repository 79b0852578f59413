/*
 * Adds the date range picker to the scheduler's header toolbar by registering the DateRange kind
 * with the enclosing ScheduleToolBar during initialization. The toolbar records a segment for it,
 * so its position among sibling item components sets where it appears. The class declares no
 * parameters of its own.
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
    using Syncfusion.Blazor.Popups;
    using Syncfusion.Blazor.Navigations;
    using Syncfusion.Blazor.DropDowns;

    /// <summary>
    /// Represents the ScheduleToolBarDateRange component that renders a date range picker in the Schedule header toolbar.
    /// </summary>
    public class ScheduleToolBarDateRange : SfOwningComponentBase
    {
        [CascadingParameter]
        internal ScheduleToolBar ParentToolBar { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync().ConfigureAwait(true);
            // Throws when no ScheduleToolBar is cascaded, so this item cannot be declared directly
            // under the scheduler.
            if (ParentToolBar == null) {
                throw new InvalidOperationException("ScheduleToolBarDateRange must be used within a ScheduleToolBar component.");
            }

            ParentToolBar.Register(ScheduleToolBarItem.DateRange);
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
