using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents a configurable element that allows loading views item in ToolBarItems.
    /// </summary>
    /// <example>
    /// <code lang = "cshtml" >
    /// &lt;Block>
    /// &lt;SfSchedule TValue="UserModel" @ref="ScheduleObject">
    ///    &lt;ScheduleToolBar>
    ///       &lt;ScheduleToolBarItems>
    ///           &lt;ScheduleToolBarViews />
    ///       &lt;/ScheduleToolBarItems>
    ///    &lt;/ScheduleToolBar>
    /// &lt;/SfSchedule>
    /// &lt;/Block>
    /// </code>
    /// </example>
    public class ScheduleToolBarViews : SfOwningComponentBase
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
                throw new InvalidOperationException("ScheduleToolBarViews must be used within a ScheduleToolBar component.");
            }

            ParentToolBar.Register(ScheduleToolBarItem.Views);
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
