/*
 * Shows a hover card for schedule appointments by wrapping an SfTooltip built in code. The card
 * targets appointment elements inside the schedule's container. On desktop, RenderTooltip finds
 * the hovered appointment among the parent's processed events, computes the date and time text
 * through ShowTooltip, and re-renders. In adaptive mode the tooltip's OnRender callback instead
 * asks the browser which event lies under the touch point. The chosen appointmentData,
 * tooltipDetails and tooltipTime are shared state read later by RenderTooltipContent and
 * OnTooltipOpen, so they must be set before the content renders.
 */
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Internal;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

using System.Runtime.CompilerServices;
#pragma warning disable CA1050
namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// To set event tooltip and render the tooltip for appointment.
    /// </summary>
    public class EventTooltip<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicProperties)]TValue> : ComponentBase
    {
        /// <summary>
        /// Assigned by the reference capture in AddTooltip once the tooltip has rendered; Close
        /// uses it to dismiss the open tooltip.
        /// </summary>
        private SfTooltip SfTooltipRef;

        /// <summary>
        /// Specifies the animation model for tooltip.
        /// </summary>
        private AnimationModel animation { get; set; } = new AnimationModel();

        /// <summary>
        /// Specifies the parent schedule.
        /// </summary>

        [CascadingParameter]
        private SfSchedule<TValue> parent { get; set; }

        /// <summary>
        /// Specifies the tooltip content.
        /// </summary>
        private AppointmentData<TValue> appointmentData { get; set; }

        /// <summary>
        /// Specifies the tooltip details content.
        /// </summary>
        private string tooltipDetails { get; set; }

        /// <summary>
        /// Specifies the tooltip time content.
        /// </summary>
        private string tooltipTime { get; set; }


        /// <summary>
        /// Supplies the localized "Schedule_AllDay" label that ShowTooltip uses for all-day
        /// appointments.
        /// </summary>
        [Inject]
        private ISyncfusionStringLocalizer Localizer { get; set; }

        /// <summary>
        /// Specifies the tooltip target
        /// </summary>
        internal string target { get; set; }

        /// <inheritdoc/>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // The two branches use different sequence numbers (0 and 1), so the renderer treats
            // the desktop and adaptive tooltips as distinct components, and a change in IsAdaptive
            // replaces the tooltip rather than updating it.
            if (!parent.IsAdaptive)
            {
                AddTooltip(__builder, 0, false);
            }
            else
            {
                AddTooltip(__builder, 1, true);
            }
        }

        /// <summary>
        /// Adds the tooltip component with its parameters.
        /// </summary>
        private void AddTooltip(RenderTreeBuilder builder, int sequence, bool isAdaptive)
        {
            // Parameter sequence numbers are fixed literals so diffing stays stable across
            // renders; number 9 is skipped on desktop, which is allowed because sequences need
            // only increase.
            builder.OpenComponent<SfTooltip>(sequence);
            builder.AddComponentParameter(2, "OpensOn", "Hover");
            builder.AddComponentParameter(3, "Position", Position.BottomRight);
            builder.AddComponentParameter(4, "MouseTrail", !parent.IsAdaptive);
            builder.AddComponentParameter(5, "Target", target);
            // Limits the tooltip to targets inside the schedule element whose id is parent.ID.
            builder.AddComponentParameter(6, "TargetContainer", "#" + parent.ID);
            builder.AddComponentParameter(7, "OffsetY", 10d);
            builder.AddComponentParameter(8, "ShowTipPointer", false);
            if (isAdaptive)
            {
                // Only adaptive mode hooks OnRender, because there is no hover call to
                // RenderTooltip there; OnRender resolves the appointment under the touch point
                // before the content renders.
                builder.AddComponentParameter(9, "OnRender", EventCallback.Factory.Create<TooltipEventArgs>(this, OnRender));
            }
            builder.AddComponentParameter(10, "CssClass", parent.CssClass + " e-schedule-event-tooltip");
            builder.AddComponentParameter(11, "EnableRtl", parent.EnableRtl);
            builder.AddComponentParameter(12, "Animation", animation);
            // Window collision is turned on only when a custom TooltipTemplate is configured.
            builder.AddComponentParameter(13, "WindowCollision", parent.EventSettings.TooltipTemplate != null);
            // OnOpen runs in both modes, which gives TooltipOpening handlers the chance to cancel.
            builder.AddComponentParameter(14, "OnOpen", EventCallback.Factory.Create<TooltipEventArgs>(this, OnTooltipOpen));
            // The content delegate reads appointmentData when it renders, so it always shows the
            // latest selection.
            builder.AddAttribute(15, "ContentTemplate", (RenderFragment)RenderTooltipContent);
            builder.AddComponentReferenceCapture(16, value => SfTooltipRef = (SfTooltip)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders the content of the tooltip.
        /// </summary>
        private void RenderTooltipContent(RenderTreeBuilder builder)
        {
            // Nothing renders until an appointment is selected, or after an adaptive lookup found
            // none.
            if (appointmentData == null)
            {
                return;
            }

            // A template receives the user's original appointment object and replaces the default
            // rows entirely; in that case ShowTooltip skips computing any text.
            if (parent.EventSettings.TooltipTemplate != null)
            {
                builder.AddContent(0, parent.EventSettings.TooltipTemplate.Invoke(appointmentData.ActualAppointment));
                return;
            }

            builder.OpenElement(1, "div");
            AddTooltipRow(builder, "e-subject", appointmentData.Subject);
            // A null location still renders an empty row.
            AddTooltipRow(builder, "e-location", appointmentData.Location ?? string.Empty);
            AddTooltipRow(builder, "e-details", tooltipDetails);
            // This row holds either the all-day label or the time range, whichever ShowTooltip
            // chose.
            AddTooltipRow(builder, "e-all-day", tooltipTime);
            builder.CloseElement();
        }

        /// <summary>
        /// Adds a single row of the default tooltip content.
        /// </summary>
        private static void AddTooltipRow(RenderTreeBuilder builder, string cssClass, string text)
        {
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", cssClass);
            builder.AddContent(4, text);
            builder.CloseElement();
        }

        /// <summary>
        /// To Close the open tooltip
        /// </summary>
        internal async Task Close()
        {
            await SfTooltipRef?.CloseAsync(null);
        }

        /// <summary>
        /// Called a method for rendering the tooltip.
        /// </summary>
        /// <param name="data">Specifies the appointment data</param>
        internal void RenderTooltip(AppointmentData<TValue> data)
        {
            if (parent.IsAdaptive)
            {
                return;
            }

            // Looks the appointment up by UniqueId in EventProcessed; if nothing matches,
            // appointmentData becomes null and the content renders empty.
            appointmentData = parent.EventProcessed.FirstOrDefault(x => x.UniqueId.Equals(data.UniqueId));
            if (appointmentData == null)
            {
                return;
            }

            ShowTooltip();
            // Re-renders so the content template picks up the new appointment and text.
            this.StateHasChanged();
        }

        /// <summary>
        /// To trigger the tooltip open event before the rendering of tooltip.
        /// </summary>
        /// <param name="args">Specifies the tooltip event argument</param>
        private async Task OnTooltipOpen(TooltipEventArgs args)
        {
            // Event arguments are built only when a handler is registered and an appointment is
            // known.
            if (parent.Delegates?.TooltipOpening != null && appointmentData != null)
            {
                TooltipOpenEventArgs<TValue> eventArgs = new TooltipOpenEventArgs<TValue>
                {
                    Data = appointmentData.ActualAppointment,
                    Cancel = false
                };
                await SfBaseUtils.InvokeEvent<TooltipOpenEventArgs<TValue>>(parent.Delegates?.TooltipOpening, eventArgs);
                // Only ever sets args.Cancel to true and never resets it.
                if (eventArgs.Cancel)
                {
                    args.Cancel = true;
                }
            }
        }

        /// <summary>
        /// To trigger the tooltip open trigger for mobile before the rendering of tooltip.
        /// </summary>
        /// <param name="args">Specifies the touch event argument</param>
        private async Task OnRender(TooltipEventArgs args)
        {
            if (parent.IsAdaptive)
            {
                // The browser returns the UniqueId string of the event under the touch coordinates
                // args.Left and args.Top; a null or empty string means no event was found.
                string guid = await parent.InvokeMethod<string>("sfBlazor.Schedule.getTargetDetails", true, parent.dataId, args.Left, args.Top, "event");
                appointmentData = string.IsNullOrEmpty(guid) ? null : parent.EventProcessed.FirstOrDefault(x => x.UniqueId.Equals(Guid.Parse(guid)));
                if (appointmentData != null)
                {
                    ShowTooltip();
                }
                else
                {
                    // Cancelling suppresses the tooltip when the touch did not land on an event.
                    args.Cancel = true;
                }
            }
        }

        /// <summary>
        /// To calculate the tooltip content and params.
        /// </summary>
        private void ShowTooltip()
        {
            // When a template is used or tooltips are disabled, nothing is recomputed, and
            // tooltipDetails and tooltipTime keep their previous values.
            if (parent.EventSettings.TooltipTemplate == null && appointmentData != null && parent.EventSettings.EnableTooltip)
            {
                DateTime startTime = appointmentData.StartTime;
                DateTime endTime = appointmentData.EndTime;
                // An end time at midnight marks the end of the previous day. Subtracting one
                // second pulls it back, so an event from 00:00 on the 3rd to 00:00 on the 4th ends
                // at 23:59:59 on the 3rd and is shown as a single date.
                if (endTime.Hour == 0 && endTime.Minute == 0)
                {
                    endTime = endTime.AddMilliseconds(-1000);
                }
                string startDate = Intl.GetDateFormat(startTime, "MMM d, yyy");
                // If the start and the adjusted end fall on the same calendar day, only one date
                // is shown.
                if (startTime.Date.Ticks == endTime.Date.Ticks)
                {
                    tooltipDetails = startDate;
                }
                else
                {
                    string secondDate = Intl.GetDateFormat(startTime, "MMM d");
                    string lastDate = Intl.GetDateFormat(endTime, "MMM d, yyy");
                    // Within the same year the first date leaves out the year (for example "Mar 3
                    // - Mar 5, " followed by the year); across years both dates carry it.
                    tooltipDetails = startTime.Year == endTime.Date.Year ? secondDate + " - " + lastDate : startDate + " - " + lastDate;
                }
                // All-day events show the localized label. Otherwise the start and the adjusted
                // end are formatted with parent.FormatedTimeStr and joined with " - ".
                tooltipTime = appointmentData.IsAllDay.Value ? Localizer.GetText("Schedule_AllDay") : Intl.GetDateFormat(startTime, parent.FormatedTimeStr) + " - " + Intl.GetDateFormat(endTime, parent.FormatedTimeStr);
            }
        }

        /// <summary>
        /// To re-render the event tooltip when needed externaly.
        /// </summary>
        internal void CallStateHasChanged()
        {
            StateHasChanged();
        }

        /// <inheritdoc/>
        protected override void OnInitialized()
        {
            base.OnInitialized();
            // Closing has no animation, so the tooltip disappears at once; the open animation
            // stays at its default.
            animation.Close = new TooltipAnimationSettings() { Effect = Effect.None };
            // OnInitialized runs before the first BuildRenderTree, so AddTooltip always sees this
            // selector, which matches every .e-appointment inside the schedule.
            target = "#" + parent.ID + " .e-appointment";
        }
    }
}
#pragma warning restore CA1050
