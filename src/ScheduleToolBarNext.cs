/*
 * Adds the Next navigation button to the scheduler's header toolbar. On initialization it
 * registers the Next kind with the cascaded ScheduleToolBar, and the resulting segment keeps the
 * declared position relative to the other toolbar items. It declares no parameters.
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
    /// The Schedule ToolBar Next control to specify header element template.
    /// </summary>
    public class ScheduleToolBarNext : SfOwningComponentBase
    {
        [CascadingParameter]
        internal ScheduleToolBar ParentToolBar { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync().ConfigureAwait(true);
            // Throws when the component is not nested in a ScheduleToolBar, because Register needs
            // that parent.
            if (ParentToolBar == null) {
                throw new InvalidOperationException("ScheduleToolBarNext must be used within a ScheduleToolBar component.");
            }

            ParentToolBar.Register(ScheduleToolBarItem.Next);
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
