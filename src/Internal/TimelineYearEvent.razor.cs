/*
 * Renders one timeline-year appointment, or a "+N more" indicator, as a Blazor component that
 * reads layout and settings from the cascading schedule parent. OnParametersSetAsync does the
 * heavy work only when a new Data instance arrives: it works out the date range, builds the
 * attribute dictionary, runs the EventRendered hook and wires the tooltip hover. BuildRenderTree
 * then reads that dictionary and the cancel flag, so it relies on parameters having been processed
 * first. Plain clicks and double-clicks go to parent trigger methods. Ctrl-clicks raise
 * OnEventClick here and then call the ctrlKeySelect script. The indicator's click opens the
 * parent's more-events popup with the range computed earlier.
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
    /// Represents a timeline year event component in the Schedule calendar.
    /// Renders appointment details for the timeline year view including subject, times, spanning indicators, and more-events indicator.
    /// </summary>
    /// <typeparam name="TValue">The type of the appointment data.</typeparam>
    public class TimelineYearEvent<TValue> : ComponentBase
    {
        /// <summary>
        /// Gets or sets the cascading reference to the parent <see cref="SfSchedule{TValue}"/> component.
        /// </summary>
        [CascadingParameter]
        private SfSchedule<TValue> parent { get; set; }

        /// <summary>
        /// Gets or sets the processed appointment data to be rendered.
        /// </summary>
        [Parameter]
        public AppointmentData<TValue> Data { get; set; }

        /// <summary>
        /// Last Data instance processed, compared with Data using != so attribute building reruns
        /// only when a different instance is supplied.
        /// </summary>
        private AppointmentData<TValue> data { get; set; }
        /// <summary>
        /// Rebuilt as a whole for each new Data and spread onto the root div. Entries added here
        /// come after the fixed class attribute, so this dictionary's class value is the one
        /// rendered.
        /// </summary>
        private Dictionary<string, object> attributes = new Dictionary<string, object>();
        /// <summary>
        /// Start of the range sent to the more-events popup and written as data-date; it is the
        /// start day by default, or a month span under non-adaptive resource grouping.
        /// </summary>
        private DateTime startDate;
        private DateTime endDate;
        /// <summary>
        /// Cleared for each new Data and set by the EventRendered handler; while true,
        /// BuildRenderTree renders nothing at all.
        /// </summary>
        private bool isEventArgsCancel;

        [Inject]
        private ISyncfusionStringLocalizer Localizer { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the event spans multiple cells in the timeline year view.
        /// </summary>
        [Parameter]
        public bool IsSpanned { get; set; }

        /// <summary>
        /// Data.Count in the localized numeric format, shown after the "+" of the indicator.
        /// </summary>
        private string moreIndicatorText => Intl.GetNumericFormat<int>(Data.Count);

        /// <summary>
        /// Yields a background colour only for items carrying the e-appointment class that have a
        /// Color; for example "#ff0000" gives ";background-color:#ff0000" with its leading
        /// separator, and anything else gives an empty string.
        /// </summary>
        private string styleText
        {
            get
            {
                string style = string.Empty;
                if (Data.ClassNames.Contains("e-appointment") && !string.IsNullOrEmpty(Data.Color))
                {
                    style += ";background-color:" + Data.Color;
                }

                return style;
            }
        }

        /// <summary>
        /// Chooses left/right handles for horizontal views without resources and for vertical views
        /// with resources; all other cases get top/bottom handles, including vertical views whose
        /// Resources is null, since the null comparison is false.
        /// </summary>
        private bool isLeftRightresize => (parent.ActiveViewOptions.Orientation == Orientation.Horizontal && parent.ActiveViewOptions.Group.Resources == null) || (parent.ActiveViewOptions.Orientation == Orientation.Vertical && parent.ActiveViewOptions.Group.Resources?.Length > 0);

        private async Task OnEventClick(Guid guid, MouseEventArgs e)
        {
            // A Detail above 1 is the second click of a double-click; it is ignored here so only
            // the ondblclick handler acts on it.
            if (e.Detail > 1)
            {
                return;
            }

            if (e.CtrlKey)
            {
                // Finds the processed appointment by its guid; if none matches,
                // ActiveEventData.Event keeps its previous value and that value is what the
                // handler receives.
                AppointmentData<TValue> data = parent.EventProcessed.FirstOrDefault(x => x.UniqueId.Equals(guid));
                if (data != null)
                {
                    parent.ActiveEventData.Event = data.ActualAppointment;
                }

                EventClickArgs<TValue> args = new EventClickArgs<TValue>()
                {
                    Event = parent.ActiveEventData.Event,
                    MouseEventArgs = e,
                    GroupIndex = Data.GroupIndex,
                };
                await SfBaseUtils.InvokeEvent(parent.Delegates?.OnEventClick, args);
                // A handler that sets Cancel stops the script-side ctrl selection.
                if (!args.Cancel)
                {
                    await parent.InvokeMethod("sfBlazor.Schedule.ctrlKeySelect", parent.dataId, guid);
                }

                return;
            }

            // Clicks without ctrl are handled entirely by the parent, including selection and any
            // popup.
            await parent.TriggerEventClick(guid, e, Data.GroupIndex);
        }

        private async Task OnDoubleClick(Guid guid, MouseEventArgs e)
        {
            await parent.TriggerEventDoubleClick(guid, e, Data.GroupIndex);
        }

        private async Task OnMorePopupClick(MouseEventArgs mouseevent)
        {
            // Uses the startDate/endDate range and group index fixed in OnParametersSetAsync, so
            // the popup lists the same span the indicator covers.
            await parent.MoreEventPopupRef.MoreEventClick(mouseevent, startDate, endDate, Data.GroupIndex);
        }

        /// <inheritdoc/>
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();

            if (Data != null && Data != data)
            {
                data = Data;
                isEventArgsCancel = false;
                string groupIndex = null;
                startDate = Data.StartTime.Date;
                // For a start of 14 March 10:30, startDate is 14 March 00:00 and endDate is 15
                // March 00:00.
                endDate = startDate.AddDays(1);
                if (parent.ActiveViewOptions.Group.Resources?.Length > 0
                    && parent.ResourceCollection.Count > 0)
                {
                    groupIndex = Data.GroupIndex.ToString();
                    if (!parent.UIStateValues.IsGroupAdaptive)
                    {
                        startDate = ScheduleUtils.FirstDateOfMonth(Data.StartTime.Date);
                        // For Interval 3 and a start on 14 March, startDate becomes 1 March, and
                        // endDate is the day after LastDateOfMonth(1 May).
                        endDate = ScheduleUtils.LastDateOfMonth(startDate.AddMonths(parent.ActiveViewOptions.Interval - 1)).AddDays(1);
                    }
                }

                // Copies the class names so adding e-hidden-event does not change Data.ClassNames.
                List<string> cls = new List<string>(Data.ClassNames);
                cls.Add("e-hidden-event");
                attributes = new Dictionary<string, object>()
                {
                    { "class", Data.IsMoreIndicator ? "e-more-indicator e-hidden-event" : string.Join(" ", cls.ToArray()) },
                    { "data-group-index", groupIndex },
                    { "data-date", ScheduleUtils.GetMilliSeconds(startDate).ToString() },
                    { "data-total-length", data.Count },
                    { "data-sf-style", styleText },
                };

                if (Data.IsMoreIndicator)
                {
                    attributes["role"] = "button";
                    attributes["aria-label"] = Intl.GetNumericFormat<int>(Data.Count) + " " + Localizer.GetText("Schedule_MoreEvents");
                    ScheduleUtils.AddOrUpdateItem(attributes, "data-start", ScheduleUtils.GetMilliSeconds(Data.StartTime.Date).ToString());
                    // The indicator covers its whole start day: for 14 March, data-start is
                    // midnight and data-end is one tick before midnight of 15 March, both in
                    // milliseconds.
                    ScheduleUtils.AddOrUpdateItem(attributes, "data-end", ScheduleUtils.GetMilliSeconds(Data.StartTime.Date.AddDays(1).AddTicks(-1)).ToString());
                }

                // The hook runs only for real appointments, never for the more indicator.
                if (parent.Delegates?.EventRendered != null && !Data.IsMoreIndicator)
                {
                    EventRenderedArgs<TValue> args = new EventRenderedArgs<TValue>();
                    args.Data = Data.ActualAppointment;
                    args.GroupIndex = Data.GroupIndex;
                    await SfBaseUtils.InvokeEvent(parent.Delegates.EventRendered, args);
                    isEventArgsCancel = args.Cancel;

                    if (!args.Cancel)
                    {
                        if (args.CssClasses?.Count > 0)
                        {
                            // Extra classes from the handler go after the built-in ones, so
                            // e-hidden-event and the data classes stay present.
                            attributes["class"] = attributes["class"]?.ToString() + " " + string.Join(" ",
                                args.CssClasses.ToArray());
                        }

                        if (args.Attributes?.Count > 0)
                        {
                            // The parent merges the handler's attributes into this dictionary,
                            // receiving styleText so the computed colour can be combined with any
                            // style supplied.
                            SfSchedule<TValue>.UpdateAttributes(attributes, args, styleText);
                        }
                    }

                    args = null;
                }

                if (parent.EventTooltipRef != null)
                {
                    // The closure reads the Data property when the hover happens, so the tooltip
                    // shows whatever appointment the component holds at that moment.
                    ScheduleUtils.AddOrUpdateItem(attributes, "onmouseover", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                    {
                        parent.EventTooltipRef.RenderTooltip(Data);
                    }));
                }
            }
        }

        /// <inheritdoc/>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (isEventArgsCancel)
            {
                return;
            }

            if (Data.IsMoreIndicator)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "e-more-indicator");
                builder.AddMultipleAttributes(2, attributes);
                // The indicator's content is "+", the formatted count, a non-breaking space and
                // the localized "more" text.
                builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) => OnMorePopupClick(e)));
                builder.AddAttribute(4, "tabindex", "0");
                builder.AddContent(5, "+");
                builder.AddContent(6, moreIndicatorText);
                builder.AddContent(7, "\u00A0");
                builder.AddContent(8, Localizer.GetText("Schedule_More"));
                builder.CloseElement();
                return;
            }

            // Resizing needs the schedule, the view and the event settings all to allow editing,
            // and the appointment itself not to be read-only.
            bool isResizable = parent.AllowResizing && !Data.IsReadonly && !parent.ActiveViewOptions.Readonly && parent.EventSettings.AllowEditing;
            builder.OpenElement(9, "div");
            builder.AddMultipleAttributes(10, attributes);
            builder.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) => OnEventClick(Data.UniqueId, e)));
            builder.AddAttribute(12, "ondblclick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) => OnDoubleClick(Data.UniqueId, e)));
            builder.AddAttribute(13, "role", "button");
            builder.AddAttribute(14, "data-index", Data.Index);
            // Gives "true" or "false" in lowercase as ARIA expects; resizing permissions do not
            // affect it.
            builder.AddAttribute(15, "aria-disabled", (Data.IsReadonly || parent.ActiveViewOptions.Readonly).ToString().ToLower());
            builder.AddAttribute(16, "aria-grabbed", "true");
            builder.AddAttribute(17, "aria-label", Data.Label);
            builder.AddAttribute(18, "data-guid", Data.UniqueId);
            builder.AddAttribute(19, "tabindex", "0");

            // The start-side handle is left out on IsTopSpan pieces, where the left arrow icon may
            // be drawn instead.
            if (isResizable && !Data.IsTopSpan)
            {
                if (isLeftRightresize)
                {
                    builder.AddMarkupContent(20, "<div class=\"e-event-resize e-left-handler\"><div class=\"e-left-right-resize\"></div></div>");
                }
                else
                {
                    builder.AddMarkupContent(21, "<div class=\"e-event-resize e-top-handler\"><div class=\"e-top-bottom-resize\"></div></div>");
                }
            }

            // A view template replaces the built-in details, while the resize handles are still
            // rendered around it.
            if (parent.ActiveViewOptions.EventTemplate != null)
            {
                builder.AddContent(22, parent.ActiveViewOptions.EventTemplate(Data.ActualAppointment));
            }
            else
            {
                // The location is appended after a semicolon when present, for example "Review;
                // Room 4"; otherwise only the subject is shown.
                string subject = Data.Subject + (!string.IsNullOrEmpty(Data.Location) ? "; " + Data.Location : string.Empty);
                builder.OpenElement(23, "div");
                builder.AddAttribute(24, "class", "e-appointment-details");
                if (IsSpanned && Data.IsTopSpan)
                {
                    builder.AddMarkupContent(25, "<div class=\"e-indicator e-icons e-left-icon\"></div>");
                }

                // Requires IsAllDay to have a value. Timed events show start time, subject and end
                // time, while all-day events show only the subject.
                if (!Data.IsAllDay.Value)
                {
                    // In adaptive mode the time elements stay in the markup but carry e-disable.
                    string timeClass = "e-time" + (parent.IsAdaptive ? " e-disable" : string.Empty);
                    builder.OpenElement(26, "div");
                    builder.AddAttribute(27, "class", timeClass);
                    builder.AddContent(28, Intl.GetDateFormat<DateTime>(Data.ActualStartTime, parent.FormatedTimeStr));
                    builder.CloseElement();
                    // Whitespace-only markup between the time and subject elements, matching the
                    // spacing of a template-authored layout.
                    builder.AddMarkupContent(29, "\r\n                        ");
                    builder.OpenElement(30, "div");
                    builder.AddAttribute(31, "class", "e-subject e-text-center");
                    builder.AddContent(32, subject);
                    builder.CloseElement();
                    builder.AddMarkupContent(33, "\r\n                        ");
                    builder.OpenElement(34, "div");
                    builder.AddAttribute(35, "class", timeClass);
                    builder.AddContent(36, Intl.GetDateFormat<DateTime>(Data.ActualEndTime, parent.FormatedTimeStr));
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(37, "div");
                    builder.AddAttribute(38, "class", "e-subject e-text-center");
                    builder.AddContent(39, subject);
                    builder.CloseElement();
                }

                if (IsSpanned && Data.IsBottomSpan)
                {
                    builder.AddMarkupContent(40, "<div class=\"e-indicator e-icons e-right-icon\"></div>");
                }

                builder.CloseElement();
            }

            // The end-side handle is left out on IsBottomSpan pieces, mirroring the start-side
            // rule.
            if (isResizable && !Data.IsBottomSpan)
            {
                if (isLeftRightresize)
                {
                    builder.AddMarkupContent(41, "<div class=\"e-event-resize e-right-handler\"><div class=\"e-left-right-resize\"></div></div>");
                }
                else
                {
                    builder.AddMarkupContent(42, "<div class=\"e-event-resize e-bottom-handler\"><div class=\"e-top-bottom-resize\"></div></div>");
                }
            }

            builder.CloseElement();
        }
    }
}
