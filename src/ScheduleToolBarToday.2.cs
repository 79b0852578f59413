using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents a configurable element that allows loading Today item in ToolBarItems.
    /// </summary>
    /// <example>
    /// <code lang = "cshtml" >
    ///  &lt;Block>
    /// &lt;SfSchedule TValue="UserModel" @ref="ScheduleObject">
    ///    &lt;ScheduleToolBar>
    ///       &lt;ScheduleToolBarItems>
    ///           &lt;ScheduleToolBarToday />
    ///       &lt;/ScheduleToolBarItems>
    ///    &lt;/ScheduleToolBar>
    /// &lt;/SfSchedule>
    /// &lt;/Block>
    /// </code>
    /// </example>
    public class ScheduleToolBarToday : SfOwningComponentBase
    {
        [CascadingParameter]
        internal ScheduleToolBar ParentToolBar
        {
            get;
            set;
        }

        /// <inheritdoc/>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            if (ParentToolBar == null)
            {
                throw new InvalidOperationException("ScheduleToolBarToday must be used within a ScheduleToolBar component.");
            }

            ParentToolBar.Register(ScheduleToolBarItem.Today);
        }

        /// <inheritdoc/>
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
