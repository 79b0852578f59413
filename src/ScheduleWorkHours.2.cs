using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Internal;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents the work hours settings of the Blazor Scheduler.
    /// </summary>
    public class ScheduleWorkHours : SfOwningComponentBase
    {
        /// <summary>
        /// Gets or sets a value indicating the end work hour of the Scheduler.
        /// </summary>
        [Parameter]
        public string End { get; set; } = "18:00";

        /// <summary>
        /// Gets or sets a value indicating whether to highlight the work hours.
        /// </summary>
        [Parameter]
        public bool Highlight { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating the start work hour of the Scheduler.
        /// </summary>
        [Parameter]
        public string Start { get; set; } = "09:00";

        [CascadingParameter]
        private ISchedule Parent { get; set; }

        private string end;
        private bool highlight;
        private string start;

        /// <summary>
        /// On Initialized Async.
        /// </summary>
        protected override async System.Threading.Tasks.Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            Parent.UpdateChildProperties("WorkHours", this);
            end = End;
            highlight = Highlight;
            start = Start;
        }

        /// <summary>
        /// On Parameters Set Async.
        /// </summary>
        protected override async System.Threading.Tasks.Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            if (End != end || Highlight != highlight || Start != start)
            {
                end = End;
                highlight = Highlight;
                start = Start;
                SfBaseUtils.UpdateDictionary("WorkHours", this, ((SfBaseComponent)Parent).PropertyChanges);
                await Parent.PropertyChanged();
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                Parent = null;
            }
        }
    }
}
