/*
 * Adds the New Event button to the scheduler's header toolbar. During initialization it registers
 * the NewEvent kind with the enclosing ScheduleToolBar, which appends a segment at this
 * component's place among its siblings. Declaring it twice adds two segments but only one NewEvent
 * entry in the toolbar's distinct item list.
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
    /// The <see cref="ScheduleToolBarNewEvent"/> component represents the 'New Event' button in the Schedule ToolBar.
    /// </summary>
    public class ScheduleToolBarNewEvent : SfOwningComponentBase
    {
        [CascadingParameter]
        internal ScheduleToolBar ParentToolBar { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync().ConfigureAwait(true);
            // Fails with InvalidOperationException when used outside a ScheduleToolBar, because
            // there is no toolbar to register with.
            if (ParentToolBar == null) {
                throw new InvalidOperationException("ScheduleToolBarNewEvent must be used within a ScheduleToolBar component.");
            }

            ParentToolBar.Register(ScheduleToolBarItem.NewEvent);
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
