/*
 * Holds the header, content and footer templates for the quick pop-ups. It registers itself with
 * the schedule under "QuickInfoTemplates" once it initializes. It does not track later parameter
 * changes, and without a render override it draws nothing itself. The templates reach the schedule
 * only through the registered instance.
 */
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Internal;
using System;
using System.Threading.Tasks;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Specifies the header, content and footer templates of quick info.
    /// </summary>
    ///  <example>
    /// <code>
    /// @using Syncfusion.Blazor.Schedule
    /// &lt;SfSchedule  TValue="AppointmentData" @bind-SelectedDate="@CurrentDate" Width="100%" Height="450px" @bind-CurrentView="CurrentView"&gt;
    /// &lt;ScheduleQuickInfoTemplates&gt;
    ///      &lt;HeaderTemplate&gt;${data.Subject}&lt;/HeaderTemplate&gt;
    ///      &lt;ContentTemplate&gt;Test&lt;/ContentTemplate&gt;
    ///      &lt;FooterTemplate&gt;${data.Subject}&lt;/FooterTemplate&gt;
    /// &lt;/ScheduleQuickInfoTemplates&gt;
    /// &lt;/SfSchedule&gt;
    /// </code>
    /// </example>
    public class ScheduleQuickInfoTemplates : SfOwningComponentBase
    {
        /// <summary>
        /// Cascaded by the schedule. Initialization calls it unconditionally, so this component
        /// must sit inside a schedule.
        /// </summary>
        [CascadingParameter]
        private ISchedule Parent { get; set; }

        /// <summary>
        /// Specifies the child content of the component , which can used to render the components's child portions like HeaderTemplate, ContentTemplate and so on.
        /// </summary>
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        /// <summary>
        /// Specifies header template of quick info.
        /// </summary>
        [Parameter]
        public RenderFragment<object> HeaderTemplate { get; set; }

        /// <summary>
        /// Specifies content template of quick info.
        /// </summary>
        [Parameter]
        public RenderFragment<object> ContentTemplate { get; set; }

        /// <summary>
        /// Specifies footer template of quick info.
        /// </summary>
        [Parameter]
        public RenderFragment<object> FooterTemplate { get; set; }

        /// <summary>
        /// Specifies the template type of quick info.
        /// </summary>
        [Parameter]
        public TemplateType TemplateType { get; set; }

        /// <inheritdoc/>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync().ConfigureAwait(true);
            // The instance itself is registered. Template parameters set on it by later renders
            // are therefore reachable through the same reference without a new registration.
            Parent.UpdateChildProperties("QuickInfoTemplates", this);
        }

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                // Drops the references only on an explicit dispose, after base cleanup.
                Parent = null;
                ChildContent = null;
            }
        }
    }
}
