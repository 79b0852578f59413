using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Represents the TimelineYearWrapper class
    /// </summary>
    /// <typeparam name="TValue">TValue</typeparam>
    public class TimelineYearWrapper<TValue> : ComponentBase
    {
        [CascadingParameter]
        private SfSchedule<TValue> Parent { get; set; }

        /// <summary>
        /// Specifies the number of appointment wrappers rendered in timeline year.
        /// </summary>
        [Parameter]
        public int Index { get; set; }

        /// <summary>
        /// Specifies the index of the rendered resource in timeline year.
        /// </summary>
        [Parameter]
        public int ResourceCount { get; set; }

        /// <summary>
        /// Specifies the events rendered in timeline year.
        /// </summary>
        [Parameter]
        public List<List<AppointmentData<TValue>>> Events { get; set; }

        /// <summary>
        /// Specifies the number of event rows rendered in each wrapper.
        /// </summary>
        public int Row { get; set; }

        /// <summary>
        /// Specifies the events of the row being rendered.
        /// </summary>
        public List<AppointmentData<TValue>> Dates { get; set; }
        private string className = string.Empty;

        /// <summary>
        /// Renders the appointment container of timeline year.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "e-appointment-container " + this.className);
            for (int wrapperIndex = 0; wrapperIndex < this.Index; wrapperIndex++)
            {
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "e-appointment-wrapper");
                if (this.Events != null)
                {
                    for (int rowIndex = 0; rowIndex < this.Row; rowIndex++)
                    {
                        if (this.Parent.ActiveViewOptions.Group.Resources != null && this.Parent.ActiveViewOptions.Group.Resources.Count() > 0 && !this.Parent.UIStateValues.IsGroupAdaptive && this.Parent.ResourceCollection.Count > 0)
                        {
                            this.Dates = this.Events[wrapperIndex];
                            if (this.Parent.ActiveViewOptions.Orientation == Orientation.Horizontal)
                            {
                                this.ResourceCount = wrapperIndex;
                            }
                        }
                        else
                        {
                            this.Dates = this.Events[rowIndex];
                        }

                        for (int eventIndex = 0; eventIndex < this.Dates.Count; eventIndex++)
                        {
                            AppointmentData<TValue> eventData = this.Dates[eventIndex];
                            builder.OpenComponent<TimelineYearEvent<TValue>>(4);
                            builder.AddAttribute(5, "GroupCount", "ResourceCount");
                            builder.AddAttribute(6, "Index", "j");
                            builder.AddAttribute(7, "EventsCount", this.Dates.Count);
                            builder.AddAttribute(8, "Event", eventData);
                            builder.CloseComponent();
                        }
                    }
                }

                builder.CloseElement();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// Updates the row count and the class name of the container when parameters are set.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            if (this.Parent.ActiveViewOptions.Group.Resources != null && this.Parent.ActiveViewOptions.Group.Resources.Count() > 0 && !this.Parent.UIStateValues.IsGroupAdaptive && this.Parent.ResourceCollection.Count > 0)
            {
                this.Row = 1;
                if (this.Parent.ResourceBase.RenderedResource?.Count > this.ResourceCount && this.Parent.ActiveViewOptions.Orientation == Orientation.Horizontal)
                {
                    this.className = this.Parent.ResourceBase.RenderedResource[this.ResourceCount].InternalFields.HiddenRowClass;
                }
            }
            else
            {
                this.Index = 1;
                this.Row = this.Events.Count;
            }
        }
    }
}
