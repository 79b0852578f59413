using Syncfusion.Blazor.Internal;
using Microsoft.AspNetCore.Components;
using System.Threading.Tasks;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents the recurrence editor event callback Component for Blazor.
    /// </summary>
   public class RecurrenceEditorEvents : SfBaseComponent
    {
        [CascadingParameter]
        private SfRecurrenceEditor Parent { get; set; }

        /// <summary>
        /// Triggers when changing the recurrence rule in the recurrence editor.
        /// </summary>
        [Parameter]
        public EventCallback<RecurrenceEditorChangeEventArgs> OnChange { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            Parent.Delegates = this;
        }
    }
}
