/*
 * Holds the schedule's working-hour range as start and end strings, 09:00 to 18:00 by default, and
 * whether those cells are highlighted. On initialization it registers with the schedule under
 * "WorkHours" and copies its three values. When a later parameter pass differs from those copies,
 * it refreshes them, records itself in the schedule's pending changes and calls PropertyChanged.
 */
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Internal;
using System.Threading.Tasks;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents the Scheduler WorkHours.
    /// </summary>
    public class ScheduleWorkHours : SfOwningComponentBase
    {
        private string end;
        private bool highlight;
        private string start;

        /// <summary>
        /// Gets or sets the reference of the component under which the current component is declared.[Needs Cascading Parent]
        /// </summary>
        [CascadingParameter]
        private ISchedule Parent { get; set; }

        /// <summary>
        /// Specifies the end of the work hour.
        /// </summary>
        [Parameter]
        public string End { get; set; } = "18:00";

        /// <summary>
        /// Specifies the range of the work hour. If highlight is false, cells of the work hour range wont be highlighted.
        /// </summary>
        [Parameter]
        public bool Highlight { get; set; } = true;

        /// <summary>
        /// Specifies the start of the work hour.
        /// </summary>
        [Parameter]
        public string Start { get; set; } = "09:00";

        /// <inheritdoc/>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync().ConfigureAwait(true);
            // Parent is dereferenced without a null check, so this component must sit inside a
            // schedule.
            this.Parent.UpdateChildProperties("WorkHours", this);
            this.end = this.End;
            this.highlight = this.Highlight;
            this.start = this.Start;
        }

        /// <inheritdoc/>
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync().ConfigureAwait(true);
            // Start and End are compared as plain strings and not checked as times here, so "9:00"
            // versus "09:00" counts as a change.
            if (this.End != this.end || this.Highlight != this.highlight || this.Start != this.start)
            {
                this.end = this.End;
                this.highlight = this.Highlight;
                this.start = this.Start;
                // The whole component is recorded under "WorkHours" rather than the individual
                // values that changed.
                SfBaseUtils.UpdateDictionary("WorkHours", this, this.Parent.PropertyChanges);
                await this.Parent.PropertyChanged().ConfigureAwait(true);
            }
        }

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                // The schedule reference is dropped only on an explicit dispose, after the base
                // cleanup has run.
                this.Parent = null;
            }
        }
    }
}
