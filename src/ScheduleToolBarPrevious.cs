/*
 * Adds the Previous navigation button to the scheduler's header toolbar. On initialization it
 * registers the Previous kind with the cascaded ScheduleToolBar, which adds a segment in
 * declaration order. The item kind is recorded once however many times it is declared.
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
    /// The Schedule ToolBar Previous control to specify header element template.
    /// </summary>
    public class ScheduleToolBarPrevious : SfOwningComponentBase
    {
        [CascadingParameter]
        internal ScheduleToolBar ParentToolBar { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync().ConfigureAwait(true);
            // Throws when there is no enclosing ScheduleToolBar, so the button cannot be placed
            // elsewhere.
            if (ParentToolBar == null) {
                throw new InvalidOperationException("ScheduleToolBarPrevious must be used within a ScheduleToolBar component.");
            }

            ParentToolBar.Register(ScheduleToolBarItem.Previous);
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
