/*
 * Renders one appointment as a compact div that shows either the view's event template or the
 * subject, followed by a recurrence icon when the appointment carries a recurrence ID. Each time a
 * different Data object arrives, OnParametersSetAsync rebuilds the div's attributes, including a
 * background colour and an optional tooltip hover handler. It then lets the EventRendered delegate
 * extend or cancel them, and a cancelled item renders nothing. No click or double-click handlers
 * are attached here.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Internal;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Represents the render of the more event component.
    /// </summary>
    /// <typeparam name="TValue">Represents the value-type.</typeparam>
    public class MoreEvent<TValue> : ComponentBase
    {
        [CascadingParameter]
        private SfSchedule<TValue> parent { get; set; } = default!;

        /// <summary>
        /// Represents the single event data.
        /// </summary>
        [Parameter]
        public AppointmentData<TValue> Data { get; set; } = default!;

        private Dictionary<string, object> attributes = new Dictionary<string, object>();
        /// <summary>
        /// Last Data instance processed, compared by reference so the rebuild and the EventRendered
        /// call run once per new appointment object.
        /// </summary>
        private AppointmentData<TValue> data { get; set; } = default!;
        /// <summary>
        /// Copied from the handler's Cancel flag; while true, BuildRenderTree emits no markup for
        /// this appointment.
        /// </summary>
        private bool isEventArgsCancel;

        /// <summary>
        /// Represents the builder render of the component.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            if (!isEventArgsCancel)
            {
                __builder.OpenElement(0, "div");

                __builder.AddMultipleAttributes(1, attributes);

                if (parent.ActiveViewOptions.EventTemplate != null)
                {
                    __builder.AddContent(2, parent.ActiveViewOptions.EventTemplate(Data.ActualAppointment!));
                }
                else
                {
                    __builder.OpenElement(3, "div");
                    __builder.AddAttribute(4, "class", "e-subject");
                    __builder.AddContent(5, Data.Subject);
                    __builder.CloseElement();
                }

                // Unlike the agenda item, the recurrence icon follows the content in both the
                // template and the subject layout.
                if (isRecurrenceApp)
                {
                    __builder.OpenElement(6, "div");
                    __builder.AddAttribute(7, "class", recurrenceIcon);
                    __builder.CloseElement();
                }

                __builder.CloseElement();
            }
        }

        private string recurrenceIcon
        {
            get
            {
                return (!parent.EventBase!.IsRecurrenceEdit(Data)) ? "e-icons e-recurrence-icon" : "e-icons e-recurrence-edit-icon";
            }
        }

        /// <summary>
        /// True when the raw appointment has any non-null value in the field mapped as
        /// RecurrenceID, read through the scheduler's field lookup.
        /// </summary>
        private bool isRecurrenceApp
        {
            get
            {
                return parent.GetValue(parent.EventFields.RecurrenceID, Data.ActualAppointment!) != null;
            }
        }

        /// <inheritdoc/>
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            if (Data != null && Data != data)
            {
                data = Data;
                string? groupIndex = null;
                // In Year view no group index is written, even when resources are grouped.
                if (parent.CurrentView != View.Year)
                {
                    if (parent.ActiveViewOptions.Group.Resources != null && parent.ActiveViewOptions.Group.Resources.Length != 0)
                    {
                        groupIndex = Data.GroupIndex.ToString();
                    }
                }

                var eventColor = string.Empty;
                if (!string.IsNullOrEmpty(Data.Color))
                {
                    // For example, Color "#00f" gives "background-color:#00f"; with no colour, the
                    // style stays empty.
                    eventColor = "background-color:" + Data.Color;
                }

                attributes = new Dictionary<string, object>()
                {
                     { "class", string.Join(" ", Data.ClassNames.ToArray()) },
                     { "tabindex", "0" },
                     { "data-guid", Data.UniqueId! },
                     { "aria-disabled",(Data.IsReadonly || parent.ActiveViewOptions.Readonly).ToString().ToLower()},
                     { "aria-label", Data.Label! },
                     { "data-group-index", groupIndex! },
                     { "style", eventColor },
                };

                // The hover handler is attached only if a tooltip exists when the parameters are
                // set, and it renders the tooltip for the current Data.
                if(parent.EventTooltipRef != null)
                {
                    ScheduleUtils.AddOrUpdateItem(attributes, "onmouseover", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => 
                    { 
                        parent.EventTooltipRef?.RenderTooltip(this.Data); 
                    }));
                }

                if (parent.Delegates?.EventRendered != null)
                {
                    EventRenderedArgs<TValue> eventArgs = new EventRenderedArgs<TValue>()
                    {
                        Data = Data.ActualAppointment,
                        AppointmentType = AppointmentType.Event,
                        GroupIndex = Data.GroupIndex,
                    };

                    await parent.Delegates.EventRendered.InvokeAsync(eventArgs);
                    // Stored for BuildRenderTree; handler classes and attributes are applied only
                    // when the item is not cancelled.
                    isEventArgsCancel = eventArgs.Cancel;
                    if(!eventArgs.Cancel)
                    {
                        if (eventArgs.CssClasses?.Count > 0)
                        {
                            attributes["class"] = attributes["class"] + " " + string.Join(" ", eventArgs.CssClasses);
                        }

                        if (eventArgs.Attributes?.Count > 0)
                        {
                            // The background-colour style is passed along so it is available while
                            // the handler's attributes are merged into the defaults.
                            SfSchedule<TValue>.UpdateAttributes(attributes, eventArgs, eventColor);
                        }
                    }
                }
            }
        }
    }
}
