using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Navigations;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents a configurable element that allows loading custom toolbar items in the ToolbarSettings.
    /// </summary>
    /// <example>
    /// <code lang = "cshtml" >
    ///  &lt;Block>
    /// &lt;SfSchedule TValue="UserModel" @ref="ScheduleObject">
    ///    &lt;ScheduleToolBar>
    ///      &lt;ScheduleToolBarItems>
    ///          &lt;ScheduleToolBarCustom>
    ///              &lt;Element>
    ///                  &lt;div class="e-toolbar-item e-template">&lt;div ...>&lt;/div>&lt;/div>
    ///              &lt;/Element>
    ///          &lt;/ScheduleToolBarCustom>
    ///       &lt;/ScheduleToolBarItems>
    ///    &lt;/ScheduleToolBar>
    /// &lt;/SfSchedule>
    /// &lt;/Block>
    /// </code>
    /// </example>
    public class ScheduleToolBarCustom : SfOwningComponentBase
    {
        [CascadingParameter]
        internal ScheduleToolBar ParentToolBar
        {
            get;
            set;
        }

        /// <summary>
        /// This specifies the Navigation ToolBar components inside the Schedule ToolBarCustomTemplate tags
        /// </summary>
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        /// <summary>
        /// Represents the item type of the custom content rendered in the toolbar.
        /// </summary>
        [Parameter]
        public ItemType Type { get; set; }

        /// <inheritdoc/>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            if (ParentToolBar == null)
            {
                throw new InvalidOperationException("ScheduleToolBarCustom must be used within a ScheduleToolBar component.");
            }

            ParentToolBar.RegisterCustom(ChildContent, Type);
        }

        /// <inheritdoc/>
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
