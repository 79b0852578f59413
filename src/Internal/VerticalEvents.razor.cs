/*
 * Builds the HTML attributes and derived values for one appointment element, which the markup then
 * renders. OnParametersSetAsync rebuilds the attribute dictionary only when a different Data
 * instance arrives. It adds timing data for day columns and a tooltip hover handler, then raises
 * the host's EventRendered callback. A Cancel from the host suppresses the element; otherwise the
 * host's classes and attributes are merged in. Helper properties supply the recurrence icon class,
 * the "more" count text and buffer lengths read from the appointment's own fields.
 */
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Internal;
using Microsoft.AspNetCore.Components.Web;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Threading.Tasks;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Represents vertical events component of Schedule
    /// </summary>
    /// <typeparam name="TValue">Generic type parameter</typeparam>
    public partial class VerticalEvents<TValue> : ComponentBase
    {
        /// <summary>
        /// Gets or sets the instance property of the SfSchedule
        /// </summary>
        [CascadingParameter]
        private SfSchedule<TValue> Parent { get; set; } = null!;

        /// <summary>
        /// Specifies the class name of the vertical event
        /// </summary>
        [Parameter]
        public string ClassName { get; set; } = null!;

        /// <summary>
        /// Specifies a value that is used last index event
        /// </summary>
        [Parameter]
        public int LastIndex { get; set; }

        /// <summary>
        /// Specifies a value that indicates the data of a vertical event
        /// </summary>
        [Parameter]
        public AppointmentData<TValue> Data { get; set; } = null!;

        /// <summary>
        /// Holds the last Data instance processed. It is compared by reference, so changing fields
        /// on the same instance does not rebuild the attributes.
        /// </summary>
        private AppointmentData<TValue> data { get; set; } = null!;

        private string recurrenceIcon
        {
            get
            {
                return this.Parent.EventBase.IsRecurrenceEdit(this.Data) ? "e-icons e-recurrence-edit-icon" : "e-icons e-recurrence-icon";
            }
        }

        private string moreIndicatorText
        {
            get
            {
                // Shows LastIndex minus two as a formatted number; for example, a LastIndex of 5
                // gives "3".
                return Syncfusion.Blazor.Internal.Intl.GetNumericFormat<int>(this.LastIndex - 2, null, null, null);
            }
        }

        private bool isRecurrenceApp
        {
            get
            {
                // True whenever the appointment's recurrence ID field holds any non-null value.
                return this.Parent.GetValue(this.Parent.EventFields.RecurrenceID, this.Data.ActualAppointment) != null;
            }
        }

        private string styleText
        {
            get
            {
                // The result starts with a semicolon so it can be appended to other style text; a
                // Color of "#f00" gives ";background-color:#f00", and no color gives an empty
                // string.
                var style = string.Empty;
                if (!string.IsNullOrEmpty(this.Data.Color))
                {
                    style += ";background-color:" + this.Data.Color;
                }

                return style;
            }
        }

        private int GetBufferValue(string fieldName)
        {
            var bufferValue = string.IsNullOrEmpty(fieldName) ? null : Parent.GetValue(fieldName, this.Data.ActualAppointment);
            // An empty field name, a missing value, non-integer text or a negative number all
            // yield 0; "15" gives 15, while "-5" and "7.5" give 0.
            if (bufferValue != null && int.TryParse(bufferValue.ToString(), out int parsedBufferValue) && parsedBufferValue >= 0)
            {
                return parsedBufferValue;
            }

            return 0;
        }

        private ResourceDetails<TValue>? GetResourceDetails()
        {
            // With no resources configured this returns null, so buffer template contexts then
            // carry a null Resource.
            if (this.Parent?.ResourceCollection == null || this.Parent.ResourceCollection.Count == 0)
            {
                return null;
            }

            return this.Parent.GetResourceByIndex(this.Data.GroupIndex);
        }

        /// <summary>
        /// Set from the host's EventRendered arguments; while it is true the markup renders
        /// nothing. It changes only when Data changes and an EventRendered delegate exists.
        /// </summary>
        private bool isEventArgsCancel { get; set; } = false;

        private Dictionary<string, object> attributes = new Dictionary<string, object>();

        private async System.Threading.Tasks.Task OnMorePopupClick(MouseEventArgs mouseevent)
        {
            // Passes this appointment's start, end and group index to the more-events popup.
            await this.Parent.MoreEventPopupRef.MoreEventClick(mouseevent, this.Data.StartTime, this.Data.EndTime, this.Data.GroupIndex);
        }

        /// <summary>
        /// Invokes after the parameters set async
        /// </summary>
        /// <returns>Returns the task</returns>
        protected async override Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();

            // Rebuild the attributes only when the data changes.
            if (this.Data != null && (this.Data != this.data))
            {
                this.data = this.Data;
                // The group index is written only when the active view groups by resources;
                // otherwise the attribute value stays null.
                string? data = null;
                if (this.Parent.ActiveViewOptions.Group.Resources?.Length > 0)
                {
                    data = this.Data!.GroupIndex!.ToString();
                }

                // Appointments carrying an "e-appointment-hide" class get tabindex -1, which
                // removes them from keyboard tab order.
                var indicator = this.Data!.ClassNames!.Any(c => !string.IsNullOrEmpty(c) && c.Contains("e-appointment-hide", System.StringComparison.Ordinal)) ? "-1" : "0";

                var cssClasses = new List<string>(this.Data.ClassNames);
                cssClasses.Add("e-hidden-event");

                this.attributes = new Dictionary<string, object>()
                {
                    { "class", string.Join(" ", cssClasses.ToArray()) },
                    { "data-guid", this.Data!.UniqueId! },
                    { "aria-grabbed", "false" },
                    { "tabindex", indicator },
                    { "role", "button" },
                    { "data-group-index", data! },
                    { "aria-disabled", (this.Data.IsReadonly || this.Parent.ActiveViewOptions.Readonly).ToString().ToLower() },
                    { "aria-label", this.Data!.Label! },
                    { "data-sf-style", this.styleText }
                };
                // Day-column elements carry their duration and their offset from the schedule's
                // day start, both in milliseconds. With ScheduleStart at 08:00, a 09:30–10:00
                // event gets 1800000 and 5400000.
                if (this.ClassName == "e-day-wrapper")
                {
                    ScheduleUtils.AddOrUpdateItem(this.attributes, "data-duration", (this.Data.EndTime - this.Data.StartTime).TotalMilliseconds.ToString());
                    var topStartDuration = (this.Data.StartTime - this.Data.StartTime.Date.Add(this.Parent.EventBase.ScheduleStart)).TotalMilliseconds;
                    ScheduleUtils.AddOrUpdateItem(this.attributes, "data-top-start-duration", topStartDuration.ToString());
                }

                if (this.Parent.EventTooltipRef != null)
                {
                    ScheduleUtils.AddOrUpdateItem(this.attributes, "onmouseover", EventCallback.Factory.Create<MouseEventArgs>(this, () => this.Parent.EventTooltipRef.RenderTooltip(this.Data)));
                }

                if (this.Parent.Delegates?.EventRendered != null)
                {
                    // The appointment is reported as BlockEvent only when its class list contains
                    // "e-block-appointment".
                    var args = new EventRenderedArgs<TValue>()
                    {
                        Data = this.Data.ActualAppointment,
                        AppointmentType = this.Data!.ClassNames!.Contains("e-block-appointment") ? AppointmentType.BlockEvent : AppointmentType.Event,
                        GroupIndex = this.Data.GroupIndex
                    };
                    await this.Parent.Delegates.EventRendered.InvokeAsync(args);
                    // Cancel is stored before anything is merged, so a cancelled render skips both
                    // merges below.
                    this.isEventArgsCancel = args.Cancel;

                    if (!args.Cancel)
                    {
                        if (args.CssClasses?.Count > 0)
                        {
                            // Host classes are appended after the built class string,
                            // "e-hidden-event" included.
                            this.attributes["class"] += " " + string.Join(" ", args.CssClasses.ToArray());
                        }

                        if (args.Attributes?.Count > 0)
                        {
                            SfSchedule<TValue>.UpdateAttributes(this.attributes, args, this.styleText);
                        }
                    }
                }
            }
        }
    }
}
