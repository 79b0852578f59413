/*
 * Renders one appointment element for a schedule view, which is either a "more" indicator, a
 * block-time element, or a full event with resize handles, span indicators, details and a
 * recurrence icon. OnParametersSetAsync rebuilds the shared attribute dictionary only when a
 * different Data object arrives. That rebuild raises the parent's EventRendered callback, which
 * can cancel the output or add classes and attributes. BuildRenderTree then spreads that
 * dictionary onto the root div of whichever branch applies. The computed properties read Data and
 * the cascaded Parent every time they are used, so they always reflect the current values.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Internal;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Timeline views events
    /// </summary>
    public class TimelineViewEvent<TValue> : ComponentBase
    {
        /// <summary>
        /// SfSchedule Component as cascading parameter
        /// </summary> 
        [CascadingParameter]
        private SfSchedule<TValue> Parent { get; set; }


        /// <summary>
        /// Gets and sets the localization object.
        /// </summary>
        [Inject]
        private ISyncfusionStringLocalizer Localizer { get; set; }


        /// <summary>
        /// Parameter of appointment data
        /// </summary>    
        [Parameter]
        public AppointmentData<TValue> Data { get; set; }
        /// <summary>
        /// Holds the last Data instance that OnParametersSetAsync processed; comparing against it
        /// by reference keeps the rebuild and the EventRendered call from running on every parent
        /// re-render.
        /// </summary>
        private AppointmentData<TValue> data { get; set; }

        private string recurrenceIcon
        {
            get
            {
                // Uses the edit icon class when Parent.EventBase.IsRecurrenceEdit returns true for
                // Data, and the plain recurrence icon class otherwise.
                return !Parent.EventBase.IsRecurrenceEdit(Data) ? "e-icons e-recurrence-icon" : "e-icons e-recurrence-edit-icon";
            }
        }

        private bool isRecurrenceApp
        {
            get
            {
                // True whenever the actual appointment has a non-null value in the field the
                // parent maps as RecurrenceID, which is what makes BuildRenderTree add the icon
                // div.
                return Parent.GetValue(Parent.EventFields.RecurrenceID, Data.ActualAppointment) != null;
            }
        }
        private string moreIndicatorText
        {
            get
            {
                // For example, a Count of 3 gives "+3 " followed by the localized Schedule_More
                // text; in adaptive mode only "+3 " remains, with its trailing space.
                return "+" + Intl.GetNumericFormat<int>(Data.Count) + " " + (Parent.IsAdaptive ? string.Empty : Localizer.GetText("Schedule_More"));
            }
        }

        private string styleText
        {
            get
            {
                // The inline style always starts with display: none; a background color is
                // appended only when the class list contains e-appointment and Color is non-empty,
                // giving for example "display: none;background-color:red".
                string display = "display: none";
                if (Data.ClassNames.Contains("e-appointment") && !string.IsNullOrEmpty(Data.Color))
                    display = display + ";background-color:" + Data.Color;
                return display;
            }
        }

        private bool isStartTimeOnly
        {
            get
            {
                // Strictly under 24 hours, so an event lasting exactly one day counts as not
                // start-time-only; month view uses this to choose between the two-part and the
                // three-part layout.
                return (Data.ActualEndTime - Data.ActualStartTime) < new TimeSpan(24, 0, 0);
            }
        }

        /// <summary>
        /// Copied from the EventRendered result and checked first in BuildRenderTree; it stays set
        /// until a later Data instance runs the callback again.
        /// </summary>
        private bool isEventArgsCancel { get; set; }

        private async Task OnMorePopupClick(MouseEventArgs mouseevent)
        {
            // Passes the indicator's own start, end and group index to the parent's more-event
            // popup, with null as the last argument.
            await Parent.MoreEventPopupRef.MoreEventClick(mouseevent, Data.StartTime, Data.EndTime, Data.GroupIndex, null);
        }

        /// <summary>
        /// Shared by all three root-element branches; it starts empty, so a render before the first
        /// rebuild emits no extra attributes.
        /// </summary>
        private Dictionary<string, object> attributes = new Dictionary<string, object>();

        /// <inheritdoc/>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // A canceled EventRendered removes the element entirely, including its handles and
            // template output.
            if (isEventArgsCancel)
            {
                return;
            }

            // Its class, role and aria-label come from the dictionary, which OnParametersSetAsync
            // fills with e-more-indicator values for indicators.
            if (Data.IsMoreIndicator)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnMorePopupClick));
                builder.AddMultipleAttributes(2, attributes);
                builder.AddContent(3, moreIndicatorText);
                builder.CloseElement();
                return;
            }

            // Produces the lowercase "true" or "false" that aria-disabled expects; it is disabled
            // when either the event or the active view is read-only.
            string isDisabled = (Data.IsReadonly || Parent.ActiveViewOptions.Readonly).ToString().ToLower();

            // Block elements get no resize handles and no time text, and block icons render only
            // the bare attributed div.
            if (Data.IsBlock)
            {
                builder.OpenElement(4, "div");
                builder.AddMultipleAttributes(5, attributes);
                builder.AddAttribute(6, "data-guid", Data.UniqueId);
                builder.AddAttribute(7, "aria-grabbed", "false");
                builder.AddAttribute(8, "role", "button");
                builder.AddAttribute(9, "aria-disabled", isDisabled);
                builder.AddAttribute(10, "aria-label", Data.Label);
                if (!Data.IsBlockIcon)
                {
                    // The custom template receives the user's own appointment object rather than
                    // the internal wrapper.
                    if (Parent.ActiveViewOptions.EventTemplate != null)
                    {
                        builder.AddContent(11, Parent.ActiveViewOptions.EventTemplate(Data.ActualAppointment));
                    }
                    else
                    {
                        builder.OpenElement(12, "div");
                        builder.AddAttribute(13, "class", "e-subject");
                        builder.AddContent(14, Data.Subject);
                        builder.CloseElement();
                    }
                }
                builder.CloseElement();
                return;
            }

            // Both resize handles require all four conditions: resizing allowed, the event and the
            // view both writable, and editing enabled.
            bool isResizable = Parent.AllowResizing && !Data.IsReadonly && !Parent.ActiveViewOptions.Readonly && Parent.EventSettings.AllowEditing;
            builder.OpenElement(15, "div");
            builder.AddMultipleAttributes(16, attributes);
            builder.AddAttribute(17, "data-guid", Data.UniqueId);
            builder.AddAttribute(18, "aria-grabbed", "false");
            builder.AddAttribute(19, "role", "button");
            builder.AddAttribute(20, "aria-disabled", isDisabled);
            builder.AddAttribute(21, "aria-label", Data.Label);
            // When IsTopSpan is set, the left handle is left out and a left indicator icon is
            // placed inside the details instead.
            if (isResizable && !Data.IsTopSpan)
            {
                builder.AddMarkupContent(22, "<div class=\"e-event-resize e-left-handler\"><div class=\"e-left-right-resize\"></div></div>");
            }
            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "e-appointment-details");
            if (Data.IsTopSpan)
            {
                builder.AddMarkupContent(25, "<div class=\"e-indicator e-icons e-left-icon\"></div>");
            }
            if (Parent.ActiveViewOptions.EventTemplate != null)
            {
                builder.AddContent(26, Parent.ActiveViewOptions.EventTemplate(Data.ActualAppointment));
            }
            else
            {
                // For example, subject "Review" with location "Room 1" becomes "Review; Room 1";
                // an empty location adds nothing.
                string subject = Data.Subject + (string.IsNullOrEmpty(Data.Location) ? string.Empty : "; " + Data.Location);
                string startTime = Intl.GetDateFormat<DateTime>(Data.ActualStartTime, Parent.FormatedTimeStr);
                // Month view picks one of three layouts: a centered subject for all-day events,
                // start time plus subject for events under a day, or start time, centered subject
                // and end time.
                if (Parent.CurrentView == View.Month)
                {
                    // IsAllDay is read with .Value here and in OnParametersSetAsync, so it must
                    // have a value for any event that reaches these branches.
                    if (Data.IsAllDay.Value)
                    {
                        builder.OpenElement(27, "div");
                        builder.AddAttribute(28, "class", "e-subject e-text-center");
                        builder.AddContent(29, subject);
                        builder.CloseElement();
                    }
                    else if (isStartTimeOnly)
                    {
                        builder.OpenElement(30, "div");
                        builder.AddAttribute(31, "class", "e-time");
                        builder.AddContent(32, startTime);
                        builder.CloseElement();
                        builder.AddMarkupContent(33, "\r\n                            ");
                        builder.OpenElement(34, "div");
                        builder.AddAttribute(35, "class", "e-subject");
                        builder.AddContent(36, subject);
                        builder.CloseElement();
                    }
                    else
                    {
                        builder.OpenElement(37, "div");
                        builder.AddAttribute(38, "class", "e-time");
                        builder.AddContent(39, startTime);
                        builder.CloseElement();
                        builder.AddMarkupContent(40, "\r\n                            ");
                        builder.OpenElement(41, "div");
                        builder.AddAttribute(42, "class", "e-subject e-text-center");
                        builder.AddContent(43, subject);
                        builder.CloseElement();
                        builder.AddMarkupContent(44, "\r\n                            ");
                        builder.OpenElement(45, "div");
                        builder.AddAttribute(46, "class", "e-time");
                        builder.AddContent(47, Intl.GetDateFormat<DateTime>(Data.ActualEndTime, Parent.FormatedTimeStr));
                        builder.CloseElement();
                    }
                }
                else
                {
                    // Other views stack the subject, then either the all-day label or a "start -
                    // end" range, then the location only when one exists, all inside e-inner-wrap.
                    builder.OpenElement(48, "div");
                    builder.AddAttribute(49, "class", "e-inner-wrap");
                    builder.OpenElement(50, "div");
                    builder.AddAttribute(51, "class", "e-subject");
                    builder.AddContent(52, subject);
                    builder.CloseElement();
                    if (Data.IsAllDay.Value)
                    {
                        builder.OpenElement(53, "div");
                        builder.AddAttribute(54, "class", "e-time");
                        builder.AddContent(55, Localizer.GetText("Schedule_AllDay"));
                        builder.CloseElement();
                    }
                    else
                    {
                        builder.OpenElement(56, "div");
                        builder.AddAttribute(57, "class", "e-time");
                        builder.AddContent(58, startTime);
                        builder.AddContent(59, " - ");
                        builder.AddContent(60, Intl.GetDateFormat<DateTime>(Data.ActualEndTime, Parent.FormatedTimeStr));
                        builder.CloseElement();
                    }
                    if (!string.IsNullOrEmpty(Data.Location))
                    {
                        builder.OpenElement(61, "div");
                        builder.AddAttribute(62, "class", "e-location");
                        builder.AddContent(63, Data.Location);
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                }
            }
            // The icon div is placed inside the details container after the content, whether the
            // template or the default layout was used.
            if (isRecurrenceApp)
            {
                builder.OpenElement(64, "div");
                builder.AddAttribute(65, "class", recurrenceIcon);
                builder.CloseElement();
            }
            // The right indicator mirrors the top-span case and closes out the details container.
            if (Data.IsBottomSpan)
            {
                builder.AddMarkupContent(66, "<div class=\"e-indicator e-icons e-right-icon\"></div>");
            }
            builder.CloseElement();
            // When IsBottomSpan is set, the right handle is left out, just as the left handle is
            // for IsTopSpan.
            if (isResizable && !Data.IsBottomSpan)
            {
                builder.AddMarkupContent(67, "<div class=\"e-event-resize e-right-handler\"><div class=\"e-left-right-resize\"></div></div>");
            }
            builder.CloseElement();
        }

        /// <inheritdoc/>
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            // A null Data skips the rebuild, and the previous attributes stay in use.
            if (Data != null && Data != data)
            {
                data = Data;
                string groupIndex = null;
                // The group index is filled only when grouping resources are configured; otherwise
                // it stays null, and Blazor leaves out attributes whose value is null.
                if (Parent.ActiveViewOptions.Group.Resources?.Length > 0)
                {
                    groupIndex = Data.GroupIndex.ToString();
                }
                // data-start is always emitted in milliseconds, while data-end becomes null, and
                // is therefore omitted, in month view.
                attributes = new Dictionary<string, object>()
                    {
                        { "class", Data.IsMoreIndicator ? "e-more-indicator" : string.Join(" ", Data.ClassNames.ToArray()) },
                        { "data-index", Data.Index },
                        { "tabindex", "0" },
                        { "data-total-length", Data.Count },
                        { "data-all-day", Data.IsAllDay.Value.ToString().ToLower() },
                        { "data-start", ScheduleUtils.GetMilliSeconds(Data.StartTime).ToString() },
                        { "data-end", (Parent.CurrentView != View.Month) ? ScheduleUtils.GetMilliSeconds(Data.EndTime).ToString() : null },
                        { "data-group-index", groupIndex },
                        { "style", styleText },
                    };

                // Indicators get a button role and a label built from the count, for example "3 "
                // plus the localized Schedule_MoreEvents text.
                if (Data.IsMoreIndicator)
                {
                    attributes["role"] = "button";
                    attributes["aria-label"] = Intl.GetNumericFormat<int>(Data.Count) + " " + Localizer.GetText("Schedule_MoreEvents");
                }

                // Hovering renders the parent's tooltip for this Data; the callback is registered
                // only when a tooltip reference exists.
                if (Parent.EventTooltipRef != null)
                {
                    ScheduleUtils.AddOrUpdateItem(attributes, "onmouseover", EventCallback.Factory.Create<MouseEventArgs>(this, () => Parent.EventTooltipRef.RenderTooltip(Data)));
                }
                // EventRendered is raised only for real events and blocks, never for more
                // indicators or block icons.
                if (!Data.IsMoreIndicator && Parent.Delegates?.EventRendered != null && !Data.IsBlockIcon)
                {
                    EventRenderedArgs<TValue> eventargs = new EventRenderedArgs<TValue>()
                    {
                        Data = Data.ActualAppointment,
                        AppointmentType = Data.ClassNames.Contains("e-block-appointment") ? AppointmentType.Appointment : AppointmentType.Event,
                        GroupIndex = Data.GroupIndex,
                    };
                    // The event is awaited before the cancel flag and the customizations are read,
                    // so handlers must finish their changes before returning.
                    await SfBaseUtils.InvokeEvent<EventRenderedArgs<TValue>>(Parent.Delegates.EventRendered, eventargs);
                    // The flag is stored before the check so that BuildRenderTree can suppress
                    // output even though the attributes were already rebuilt.
                    isEventArgsCancel = eventargs.Cancel;
                    if (!eventargs.Cancel)
                    {
                        if (eventargs.CssClasses?.Count > 0)
                        {
                            // Classes from the handler are appended after the built-in classes,
                            // separated by a space, so the original classes are kept.
                            attributes["class"] = attributes["class"]?.ToString() + " " + string.Join(" ", eventargs.CssClasses.ToArray());
                        }
                        if (eventargs.Attributes?.Count > 0)
                        {
                            // The handler's attributes are merged through the parent's
                            // UpdateAttributes, which also receives the computed style text.
                            SfSchedule<TValue>.UpdateAttributes(attributes, eventargs, styleText);
                        }
                    }
                }
            }
        }
    }
}
