/*
 * Renders a single appointment, or a "+N more" indicator, for the timeline year view of the
 * cascaded SfSchedule. OnParametersSetAsync does its work only when a different Data object
 * arrives. It computes the date range, builds the attribute dictionary, raises the EventRendered
 * delegate and stores whether that delegate cancelled. BuildRenderTree reads that dictionary and
 * flag to emit either the indicator div or the appointment div with its click handlers, resize
 * handles and template. A plain click goes to the parent schedule, while a Ctrl-click runs the
 * EventClick delegate first and then a JS selection call.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Internal;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// The TimelineYear event template design
    /// </summary>
    public class TimelineYearEvent<TValue> : ComponentBase
    {
        /// <summary>
        /// Members dereference this without null checks, so the component needs a cascading
        /// SfSchedule&lt;TValue&gt; ancestor.
        /// </summary>
        [CascadingParameter]
        private SfSchedule<TValue> parent { get; set; }

        /// <summary>
        /// Rebuilt in OnParametersSetAsync whenever Data changes, then spread onto the root div in
        /// BuildRenderTree.
        /// </summary>
        private Dictionary<string, object> attributes = new Dictionary<string, object>();

        /// <summary>
        /// Reached only through the onmouseover callback, which is added only when the parent has a
        /// tooltip reference.
        /// </summary>
        private void RenderToolTip()
        {
            parent.EventTooltipRef.RenderTooltip(Data);
        }

        /// <summary>
        /// Data carry the appointment data
        /// </summary>
        [Parameter]
        public AppointmentData<TValue> Data { get; set; }

        /// <summary>
        /// Holds the last Data object handled, compared with Data via != so attributes are rebuilt
        /// only for a different object.
        /// </summary>
        private AppointmentData<TValue> data { get; set; }

        /// <summary>
        /// Check whether the appointments are to spanned or not
        /// </summary>
        [Parameter]
        public bool IsSpanned { get; set; }

        /// <summary>
        /// Data.Count as a number in the default numeric format, shown after the "+" in the
        /// indicator.
        /// </summary>
        private string moreIndicatorText => Syncfusion.Blazor.Internal.Intl.GetNumericFormat<int>(Data.Count, null, null, null);

        /// <summary>
        /// Range handed to the more-events popup. By default it runs from the midnight starting
        /// Data.StartTime's day to the next midnight, so the end is exclusive.
        /// </summary>
        private DateTime startDate;
        private DateTime endDate;

        /// <summary>
        /// Always starts with "display: none". With an e-appointment class and Color "#ff0000" it
        /// yields "display: none;background-color:#ff0000"; otherwise only the display rule.
        /// </summary>
        private string styleText
        {
            get
            {
                string style = "display: none";
                if (Data.ClassNames.Contains("e-appointment") && !string.IsNullOrEmpty(Data.Color))
                {
                    style += ";background-color:" + Data.Color;
                }
                return style;
            }
        }

        /// <summary>
        /// True for horizontal views without resources and for vertical views with at least one
        /// resource. Horizontal-with-resources and vertical-without both return false and get
        /// top/bottom handles.
        /// </summary>
        private bool isLeftRightresize
        {
            get
            {
                if (parent.ActiveViewOptions.Orientation == Orientation.Horizontal && parent.ActiveViewOptions.Group.Resources == null)
                {
                    return true;
                }
                else
                {
                    if (parent.ActiveViewOptions.Orientation == Orientation.Vertical && parent.ActiveViewOptions.Group.Resources != null && parent.ActiveViewOptions.Group.Resources.Length > 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }
        /// <summary>
        /// Set from EventRendered's Cancel; when true BuildRenderTree emits nothing for this item.
        /// </summary>
        bool isEventArgsCancel;

        private async Task OnEventClick(Guid guid, MouseEventArgs e)
        {
            // Detail counts consecutive clicks, so the second click of a double click is ignored
            // here and left to the ondblclick handler.
            if (e.Detail > 1)
            {
                return;
            }
            if (e.CtrlKey)
            {
                // If no processed event matches the guid, ActiveEventData.Event keeps its previous
                // value and that is what the delegate receives.
                AppointmentData<TValue> appointment = parent.EventProcessed.FirstOrDefault(x => x.UniqueId.Equals(guid));
                if (appointment != null)
                {
                    parent.ActiveEventData.Event = appointment.ActualAppointment;
                }

                var args = new EventClickArgs<TValue>();
                args.Event = parent.ActiveEventData.Event;
                args.MouseEventArgs = e;
                args.GroupIndex = Data.GroupIndex;
                await SfBaseUtils.InvokeEvent<EventClickArgs<TValue>>(parent.Delegates?.OnEventClick, args);
                // Cancelling the EventClick delegate skips the JS Ctrl-selection call.
                if (!args.Cancel)
                {
                    await parent.InvokeMethod("sfBlazor.Schedule.ctrlKeySelect", new object[] { parent.dataId, guid });
                }
            }
            else
            {
                // Plain clicks are handed to the parent with this item's group index and two fixed
                // flags.
                await parent.TriggerEventClick(guid, e, Data.GroupIndex, false, true);
            }
        }
        private async Task OnDoubleClick(Guid guid, MouseEventArgs e)
        {
            await parent.TriggerEventDoubleClick(guid, e, Data.GroupIndex);
        }
        [Inject]
        private ISyncfusionStringLocalizer Localizer { get; set; }
        private async Task OnMorePopupClick(MouseEventArgs mouseevent)
        {
            // Uses the range computed in OnParametersSetAsync, which widens to whole months when
            // grouped by resources.
            await parent.MoreEventPopupRef.MoreEventClick(mouseevent, startDate, endDate, Data.GroupIndex, null);
        }

        /// <inheritdoc/>
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            // Re-renders with the same Data object keep the previous attributes and cancel flag.
            if (Data != null && Data != data)
            {
                data = Data;
                // Cleared so that a cancel for an earlier appointment does not hide the new one.
                isEventArgsCancel = false;
                string groupIndex = null;
                startDate = Data.StartTime.Date;
                endDate = startDate.AddDays(1);
                // The group index attribute is set only when resources are configured and loaded.
                // Outside adaptive grouping, the range runs from the first day of the start's
                // month to the day after the last day of the month Interval − 1 months later. For
                // example, Interval 3 covers three whole months.
                if (parent.ActiveViewOptions.Group.Resources != null && parent.ActiveViewOptions.Group.Resources.Length > 0 && parent.ResourceCollection.Count > 0)
                {
                    groupIndex = Data.GroupIndex.ToString();
                    if (!parent.UIStateValues.IsGroupAdaptive)
                    {
                        startDate = ScheduleUtils.FirstDateOfMonth(Data.StartTime.Date);
                        endDate = ScheduleUtils.LastDateOfMonth(startDate.AddMonths(parent.ActiveViewOptions.Interval - 1)).AddDays(1);
                    }
                }

                // Indicators get only the e-more-indicator class, and appointments join their
                // ClassNames. data-date is startDate in milliseconds.
                attributes = new Dictionary<string, object>
                {
                    { "class", Data.IsMoreIndicator ? "e-more-indicator" : string.Join(" ", Data.ClassNames.ToArray()) },
                    { "data-group-index", groupIndex },
                    { "data-date", ScheduleUtils.GetMilliSeconds(startDate).ToString() },
                    { "data-total-length", data.Count},
                    { "style", styleText }
                };
                // Indicators become keyboard-focusable buttons whose label reads the count plus
                // the localized "more events" text. data-start and data-end bound the start day,
                // ending one tick before the next midnight.
                if (Data.IsMoreIndicator)
                {
                    attributes["role"] = "button";
                    attributes["aria-label"] = Syncfusion.Blazor.Internal.Intl.GetNumericFormat<int>(Data.Count, null, null, null) + " " + Localizer.GetText("Schedule_MoreEvents");
                    ScheduleUtils.AddOrUpdateItem(this.attributes, "data-start", ScheduleUtils.GetMilliSeconds(Data.StartTime.Date).ToString());
                    ScheduleUtils.AddOrUpdateItem(this.attributes, "data-end", ScheduleUtils.GetMilliSeconds(Data.StartTime.Date.AddDays(1).AddTicks(-1)).ToString());
                }
                // Only real appointments raise EventRendered, and cancelling it suppresses
                // rendering entirely.
                if (parent.Delegates?.EventRendered != null && !Data.IsMoreIndicator)
                {
                    EventRenderedArgs<TValue> args = new EventRenderedArgs<TValue>();
                    args.Data = Data.ActualAppointment;
                    args.GroupIndex = Data.GroupIndex;
                    await SfBaseUtils.InvokeEvent<EventRenderedArgs<TValue>>(parent.Delegates.EventRendered, args);
                    isEventArgsCancel = args.Cancel;
                    if (!args.Cancel)
                    {
                        // Extra CSS classes are appended with a space to the existing class string
                        // rather than replacing it.
                        if (args.CssClasses?.Count > 0)
                        {
                            this.attributes["class"] = this.attributes["class"]?.ToString() + " " + string.Join(" ", args.CssClasses.ToArray());
                        }
                        if (args.Attributes?.Count > 0)
                        {
                            // Merging receives styleText so the style entry can be combined with
                            // user attributes.
                            SfSchedule<TValue>.UpdateAttributes(this.attributes, args, styleText);
                        }
                    }
                }
                // The tooltip callback shows this item's Data when the pointer enters the element.
                if (parent.EventTooltipRef != null)
                {
                    ScheduleUtils.AddOrUpdateItem(attributes, "onmouseover", EventCallback.Factory.Create<MouseEventArgs>(this, () => RenderToolTip()));
                }
            }
        }
        /// <inheritdoc/>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // A cancelled EventRendered means no markup at all, not even the container div.
            if (!isEventArgsCancel)
            {
                if (Data.IsMoreIndicator)
                {
                    // If Event is "More Event Indicator" Render the Indicator template
                    __builder.OpenElement(0, "div");
                    __builder.AddAttribute(1, "class", "e-more-indicator");
                    // Attributes added after this spread, such as onclick and tabindex, override
                    // same-named dictionary entries.
                    __builder.AddMultipleAttributes(2, attributes);
                    __builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, e => OnMorePopupClick(e)));
                    __builder.AddAttribute(4, "tabindex", "0");
                    // Get the Default Template for More Indicator
                    __builder.AddContent(5, "+");
                    __builder.AddContent(6, moreIndicatorText);
                    __builder.AddContent(7, "\u00A0");
                    __builder.AddContent(8, Localizer.GetText("Schedule_More"));
                    __builder.CloseElement();
                }
                else
                {
                    // If Event rendering the Appointment to the Grid
                    bool isResize = parent.AllowResizing && !Data.IsReadonly && !parent.ActiveViewOptions.Readonly && parent.EventSettings.AllowEditing;
                    // Resize handles are drawn only when resizing and editing are allowed and
                    // neither the item nor the view is read-only.
                    __builder.OpenElement(9, "div");
                    __builder.AddMultipleAttributes(10, attributes);
                    __builder.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, e => OnEventClick(Data.UniqueId, e)));
                    __builder.AddAttribute(12, "ondblclick", EventCallback.Factory.Create<MouseEventArgs>(this, e => OnDoubleClick(Data.UniqueId, e)));
                    __builder.AddAttribute(13, "role", "button");
                    __builder.AddAttribute(14, "data-index", Data.Index);
                    // Converts the read-only check to the strings "true" or "false" expected by
                    // ARIA.
                    __builder.AddAttribute(15, "aria-disabled", Boolean.Parse((Data.IsReadonly || parent.ActiveViewOptions.Readonly).ToString()).ToString().ToLower());
                    __builder.AddAttribute(16, "aria-grabbed", "true");
                    __builder.AddAttribute(17, "aria-label", Data.Label);
                    __builder.AddAttribute(18, "data-guid", Data.UniqueId);
                    __builder.AddAttribute(19, "tabindex", "0");
                    // The start-side handle is omitted on a top span, and the end-side handle on a
                    // bottom span (below), so only real edges are resizable.
                    if (isResize && !Data.IsTopSpan)
                    {
                        if (isLeftRightresize)
                        {
                            __builder.AddMarkupContent(20, "<div class=\"e-event-resize e-left-handler\"><div class=\"e-left-right-resize\"></div></div>");
                        }
                        else
                        {
                            __builder.AddMarkupContent(21, "<div class=\"e-event-resize e-top-handler\"><div class=\"e-top-bottom-resize\"></div></div>");
                        }
                    }

                    if (parent.ActiveViewOptions.EventTemplate != null)
                    {
                        // A custom template receives the original user appointment, not the
                        // AppointmentData wrapper.
                        __builder.AddContent(22, parent.ActiveViewOptions.EventTemplate(Data.ActualAppointment));
                    }
                    else
                    {
                        // Render default template if no custom template provided
                        string subject = Data.Subject + (!string.IsNullOrEmpty(Data.Location) ? "; " + Data.Location : string.Empty);
                        // Subject is Data.Subject, plus "; " and the location when one is set,
                        // e.g. "Sync; Room 4".
                        __builder.OpenElement(23, "div");
                        __builder.AddAttribute(24, "class", "e-appointment-details");
                        // A left arrow marks an appointment that continues from before the visible
                        // span.
                        if (IsSpanned && Data.IsTopSpan)
                        {
                            __builder.AddMarkupContent(25, "<div class=\"e-indicator e-icons e-left-icon\"></div>");
                        }
                        // IsAllDay must have a value here. Timed items show start time, subject
                        // and end time, with times formatted by the parent's time format string
                        // and marked e-disable in adaptive mode.
                        if (!Data.IsAllDay.Value)
                        {
                            string className = "e-time" + (parent.IsAdaptive ? " e-disable" : string.Empty);
                            __builder.OpenElement(26, "div");
                            __builder.AddAttribute(27, "class", className);
                            __builder.AddContent(28, Syncfusion.Blazor.Internal.Intl.GetDateFormat(Data.ActualStartTime, parent.FormatedTimeStr, null));
                            __builder.CloseElement();
                            __builder.AddMarkupContent(29, "\r\n                        ");
                            __builder.OpenElement(30, "div");
                            __builder.AddAttribute(31, "class", "e-subject e-text-center");
                            __builder.AddContent(32, subject);
                            __builder.CloseElement();
                            __builder.AddMarkupContent(33, "\r\n                        ");
                            __builder.OpenElement(34, "div");
                            __builder.AddAttribute(35, "class", className);
                            __builder.AddContent(36, Syncfusion.Blazor.Internal.Intl.GetDateFormat(Data.ActualEndTime, parent.FormatedTimeStr, null));
                            __builder.CloseElement();
                        }
                        else
                        {
                            // All-day items show only the centered subject.
                            __builder.OpenElement(37, "div");
                            __builder.AddAttribute(38, "class", "e-subject e-text-center");
                            __builder.AddContent(39, subject);
                            __builder.CloseElement();
                        }
                        // A right arrow marks an appointment that continues past the visible span.
                        if (IsSpanned && Data.IsBottomSpan)
                        {
                            __builder.AddMarkupContent(40, "<div class=\"e-indicator e-icons e-right-icon\"></div>");
                        }

                        __builder.CloseElement();
                    }
                    // Mirrors the start-side check so the end handle matches the orientation
                    // chosen by isLeftRightresize.
                    if (isResize && !Data.IsBottomSpan)
                    {
                        if (isLeftRightresize)
                        {
                            __builder.AddMarkupContent(41, "<div class=\"e-event-resize e-right-handler\"><div class=\"e-left-right-resize\"></div></div>");
                        }
                        else
                        {
                            __builder.AddMarkupContent(42, "<div class=\"e-event-resize e-bottom-handler\"><div class=\"e-top-bottom-resize\"></div></div>");
                        }
                    }
                    // Closes the appointment container opened with all the spread attributes.
                    __builder.CloseElement();
                }
            }
        }
    }
}
