using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Internal;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Represents the YearHeaderCell class
    /// </summary>
    /// <typeparam name="TCell">TCell</typeparam>
    public class YearHeaderCell<TCell> : ComponentBase
    {
        /// <summary>
        /// Cascading parameter that inherits the schedule component to current component.
        /// </summary>
        [CascadingParameter]
        public SfSchedule<TCell> Parent { get; set; }

        /// <summary>
        /// Specifies the date shown in the YearHeaderCell.
        /// </summary>
        [Parameter]
        public DateTime HeaderDate { get; set; }

        private DateTime headerDate { get; set; }

        private List<string> classList { get; set; }

        private string classNames = string.Empty;

        /// <summary>
        /// Renders the month title of the year header cell.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "e-header e-month");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", this.classNames);
            builder.AddContent(4, Intl.GetDateFormat(this.HeaderDate, "MMMM yyyy", null));
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Updates the classes of the YearHeaderCell when parameters are set.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            if (this.HeaderDate != this.headerDate)
            {
                this.classList = new List<string> { "e-day", "e-title" };
                if (this.Parent.Delegates?.OnRenderCell != null)
                {
                    var eventarg = new RenderCellEventArgs();
                    eventarg.Date = this.HeaderDate.Date;
                    eventarg.ElementType = ElementType.YearHeader;
                    await SfBaseUtils.InvokeEvent(this.Parent.Delegates?.OnRenderCell, eventarg);
                    if (eventarg.CssClasses != null && eventarg.CssClasses.Count > 0)
                    {
                        this.classList.AddRange(eventarg.CssClasses);
                    }
                    eventarg = null;
                }

                this.headerDate = this.HeaderDate;
                this.classNames = string.Join(" ", this.classList.ToArray());
            }
        }
    }
}
