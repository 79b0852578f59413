/*
 * Renders one scheduler tile as a Blazor component, and its output depends on what the cascaded
 * appointment data describes: a "+N more" indicator, a blocked slot, or a regular event with time,
 * subject, location, recurrence marker, span arrows, resize handles and buffer blocks.
 * OnParametersSetAsync builds an attribute dictionary once for each new Data object and lets the
 * host's EventRendered callback add classes and attributes or cancel the tile. BuildRenderTree
 * then spreads that dictionary onto the outer element and picks one of the three layouts. The
 * dictionary and the cancel flag carry state from the parameter step to rendering, so rendering
 * depends on the parameter step having run for the current Data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Schedule.Internal;
using Syncfusion.Blazor.Schedule;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Internal;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Navigations;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// View of timeline  events.
    /// </summary>
    /// <typeparam name="TValue">Defines the type.</typeparam>
    public class TimelineViewEvent<TValue> : ComponentBase
    {
        /// <summary>
        /// Cascaded from the enclosing schedule. Nearly every member dereferences it without a null
        /// check, so the component only works when rendered inside that schedule.
        /// </summary>
        [CascadingParameter]
        private SfSchedule<TValue> Parent { get; set; }

        [Parameter]
        public AppointmentData<TValue> Data { get; set; }

        /// <summary>
        /// Holds the last Data object the attributes were built for. OnParametersSetAsync compares
        /// it by reference, so the dictionary and the EventRendered call are rebuilt only when a
        /// different object arrives, not on every parent re-render.
        /// </summary>
        private AppointmentData<TValue> data { get; set; }

        /// <summary>
        /// Attributes spread onto the outermost element of every layout. The whole dictionary is
        /// replaced for each new Data, then may be extended by the tooltip handler and by the
        /// EventRendered arguments.
        /// </summary>
        private Dictionary<string, object> attributes = new Dictionary<string, object>();

        private string recurrenceIcon
        {
            get
            {
                // Uses the edited-occurrence icon when the event base reports this item as a
                // recurrence edit, and the plain recurrence icon otherwise.
                bool isRecurrenceEdit = Parent.EventBase.IsRecurrenceEdit(this.Data);
                return !isRecurrenceEdit ? "e-icons e-recurrence-icon" : "e-icons e-recurrence-edit-icon";
            }
        }

        private bool isRecurrenceApp
        {
            get
            {
                // True whenever the mapped RecurrenceID field of the underlying appointment holds
                // any non-null value, and that alone decides whether an icon is drawn.
                return Parent.GetValue(Parent.EventFields.RecurrenceID, this.Data.ActualAppointment) != null;
            }
        }

        [Inject]
        private ISyncfusionStringLocalizer Localizer { get; set; }

        private string moreIndicatorText
        {
            get
            {
                // For a Count of 3 this yields "+3 " followed by the localized "more" text. In
                // adaptive mode the text is left out and only "+3 " with its trailing space
                // remains.
                return "+" + Intl.GetNumericFormat<int>(this.Data.Count, null, null, null) + " " + (this.Parent.IsAdaptive ? string.Empty : this.Localizer.GetText("Schedule_More"));
            }
        }

        private string styleText
        {
            get
            {
                string styleText = string.Empty;
                // A color is applied only to tiles carrying the e-appointment class. The leading
                // semicolon lets the text be appended to other style content, so a Color of "red"
                // gives ";background-color:red", and an empty Color gives an empty string.
                if (this.Data.ClassNames.Contains("e-appointment") && !string.IsNullOrEmpty(this.Data.Color))
                {
                    styleText += ";background-color:" + this.Data.Color;
                }
                return styleText;
            }
        }

        private bool isStartTimeOnly
        {
            get
            {
                // Compares the actual duration with 24 hours. For example, 09:00 to 17:00 is 8
                // hours, so the value is true and the month layout shows only the start time; a
                // duration of exactly 24 hours or more is false and shows both start and end.
                return this.Data.ActualEndTime - this.Data.ActualStartTime < new TimeSpan(24, 0, 0);
            }
        }

        /// <summary>
        /// Set from the EventRendered result. When it is true, BuildRenderTree emits nothing for
        /// this tile. It is cleared for each new Data and set again only when that callback runs.
        /// </summary>
        private bool isEventArgsCancel { get; set; }

        /// <summary>
        /// Reads a buffer length in minutes from the mapped field of the underlying appointment and
        /// accepts any value whose string form parses as a non-negative integer. For example, "15"
        /// gives 15, while "-5", "15.5", a null value or an empty field name all give 0, and 0
        /// means no buffer block is drawn.
        /// </summary>
        private int GetBufferValue(string fieldName)
        {
            object value = string.IsNullOrEmpty(fieldName) ? null : this.Parent.GetValue(fieldName, this.Data.ActualAppointment);
            if (value != null && int.TryParse(value.ToString(), out int buffer) && buffer >= 0)
            {
                return buffer;
            }
            return 0;
        }

        /// <summary>
        /// Returns null when the schedule has no resources, so buffer templates get a null Resource
        /// in ungrouped schedules. Otherwise it looks up the resource for this tile's group index.
        /// </summary>
        private ResourceDetails<TValue> GetResourceDetails()
        {
            if (Parent?.ResourceCollection == null || Parent.ResourceCollection.Count == 0)
            {
                return null;
            }

            return Parent.GetResourceByIndex(Data.GroupIndex);
        }

        private async Task OnMorePopupClick(MouseEventArgs mouseevent)
        {
            // Opens the more-events popup for the indicator's start and end range and its group
            // index.
            await this.Parent.MoreEventPopupRef.MoreEventClick(mouseevent, this.Data.StartTime, this.Data.EndTime, this.Data.GroupIndex, null);
        }

        /// <summary>
        /// Runs the callback only for a new Data object. Each time it rebuilds the attributes from
        /// scratch, so classes or attributes the host added for the previous item do not carry
        /// over.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            if (this.Data != null && (this.Data != this.data))
            {
                this.data = this.Data;
                this.isEventArgsCancel = false;
                // A group index is emitted only when the active view groups by at least one
                // resource. Otherwise it stays null, and Blazor omits attributes whose value is
                // null, as it also does for data-end in the month view.
                string groupIndex = null;
                if (this.Parent.ActiveViewOptions.Group.Resources != null && this.Parent.ActiveViewOptions.Group.Resources.Length > 0)
                {
                    groupIndex = this.Data.GroupIndex.ToString();
                }
                // Copies the list so that appending e-hidden-event does not change
                // Data.ClassNames, which styleText and the block-appointment check read later.
                var classList = new List<string>(this.Data.ClassNames);
                classList.Add("e-hidden-event");
                // Start and end go out as millisecond values through ScheduleUtils. IsAllDay must
                // hold a value here, because .Value is read directly.
                attributes = new Dictionary<string, object>()
                    {
                        { "class", this.Data.IsMoreIndicator ? "e-more-indicator e-hidden-event" : String.Join(" ", classList.ToArray()) },
                        {"data-index", this.Data.Index},
                        {"tabindex", "0"},
                        { "data-total-length" , this.Data.Count },
                        { "data-all-day" , this.Data.IsAllDay.Value.ToString().ToLower() },
                        { "data-start", ScheduleUtils.GetMilliSeconds(this.Data.StartTime).ToString() },
                        { "data-end", this.Parent.CurrentView ==  View.Month ? null : ScheduleUtils.GetMilliSeconds(this.Data.EndTime).ToString()},
                        { "data-group-index", groupIndex},
                        { "data-sf-style" , this.styleText}
                    };
                if (this.Data.IsMoreIndicator)
                {
                    // A more indicator acts as a button, and its aria-label combines the formatted
                    // count with the localized "more events" text.
                    attributes["role"] = "button";
                    attributes["aria-label"] = Intl.GetNumericFormat<int>(this.Data.Count, null, null, null) + " " + this.Localizer.GetText("Schedule_MoreEvents");
                }
                if (this.Parent.EventTooltipRef != null)
                {
                    // The hover handler is registered only when a tooltip component exists, and it
                    // asks that tooltip to render for this tile's data.
                    ScheduleUtils.AddOrUpdateItem(attributes, "onmouseover", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                    {
                        this.Parent.EventTooltipRef.RenderTooltip(this.Data);
                    }));
                }

                // The host callback never runs for more indicators or block icons, so those tiles
                // cannot be cancelled or restyled through it.
                if (!this.Data.IsMoreIndicator && (this.Parent.Delegates?.EventRendered != null) && !this.Data.IsBlockIcon)
                {
                    EventRenderedArgs<TValue> argsData = new EventRenderedArgs<TValue>() { Data = this.Data.ActualAppointment };
                    // Tiles carrying the e-block-appointment class are reported as
                    // BlockEvent, and all others as Event.
                    argsData.AppointmentType = this.Data.ClassNames.Contains("e-block-appointment") ? AppointmentType.BlockEvent : AppointmentType.Event;
                    argsData.GroupIndex = this.Data.GroupIndex;
                    await SfBaseUtils.InvokeEvent(this.Parent.Delegates.EventRendered, argsData);
                    this.isEventArgsCancel = argsData.Cancel;
                    if (!argsData.Cancel)
                    {
                        if (argsData.CssClasses?.Count > 0)
                        {
                            // Host classes are appended after the existing class string and
                            // separated by spaces, so built-in classes such as e-hidden-event are
                            // kept.
                            this.attributes["class"] = attributes["class"]?.ToString() + " " + String.Join(" ", argsData.CssClasses.ToArray());
                        }
                        if (argsData.Attributes?.Count > 0)
                        {
                            // Receives the current styleText together with the host attributes, so
                            // the color style can be taken into account when the host also
                            // supplies attributes.
                            SfSchedule<TValue>.UpdateAttributes(this.attributes, argsData, this.styleText);
                        }
                    }
                }
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // A tile cancelled by the host produces no markup at all, not even an empty wrapper.
            if (this.isEventArgsCancel)
            {
                return;
            }
            if (this.Data.IsMoreIndicator)
            {
                // The click on the indicator is forwarded to OnMorePopupClick. Because the
                // dictionary is spread after this attribute, a host-supplied onclick in it would
                // take precedence.
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) => OnMorePopupClick(e)));
                builder.AddMultipleAttributes(2, this.attributes);
                builder.AddContent(3, this.moreIndicatorText);
                builder.CloseElement();
                return;
            }
            if (this.Data.IsBlock)
            {
                // A blocked slot gets the same accessibility attributes as an event but none of
                // the time, buffer or resize markup.
                builder.OpenElement(4, "div");
                builder.AddMultipleAttributes(5, this.attributes);
                builder.AddAttribute(6, "data-guid", (object)this.Data.UniqueId);
                builder.AddAttribute(7, "aria-grabbed", "false");
                builder.AddAttribute(8, "role", "button");
                // Marked disabled when either the item itself or the whole active view is
                // readonly.
                bool isBlockDisabled = this.Data.IsReadonly || this.Parent.ActiveViewOptions.Readonly;
                builder.AddAttribute(9, "aria-disabled", isBlockDisabled.ToString().ToLower());
                builder.AddAttribute(10, "aria-label", this.Data.Label);
                // A block icon renders an empty element. Otherwise the event template, if set,
                // replaces the built-in subject.
                if (!this.Data.IsBlockIcon)
                {
                    if (this.Parent.ActiveViewOptions.EventTemplate != null)
                    {
                        builder.AddContent(11, this.Parent.ActiveViewOptions.EventTemplate(this.Data.ActualAppointment));
                    }
                    else
                    {
                        builder.OpenElement(12, "div");
                        builder.AddAttribute(13, "class", "e-subject");
                        builder.AddContent(14, this.Data.Subject);
                        builder.CloseElement();
                    }
                }
                builder.CloseElement();
                return;
            }

            // Buffers are drawn only in timeline day, week and work-week views with the time scale
            // enabled, and never for all-day items.
            bool isTimelineView = this.Parent.CurrentView == View.TimelineDay || this.Parent.CurrentView == View.TimelineWeek || this.Parent.CurrentView == View.TimelineWorkWeek;
            bool canRenderBuffer = this.Parent.EventSettings.EnableBuffer && this.Parent.ActiveViewOptions.TimeScale.Enable && isTimelineView && !this.Data.IsAllDay.Value && !this.Data.IsBlock;
            // No buffer is drawn before a tile flagged IsTopSpan, which gets a left arrow instead,
            // or when the data says the before buffer should not render. The same rule holds for
            // the after buffer with IsBottomSpan.
            int bufferBefore = canRenderBuffer && !this.Data.IsTopSpan && this.Data.CanRenderBufferBefore ? GetBufferValue(this.Parent.EventFields.BufferBefore) : 0;
            int bufferAfter = canRenderBuffer && !this.Data.IsBottomSpan && this.Data.CanRenderBufferAfter ? GetBufferValue(this.Parent.EventFields.BufferAfter) : 0;
            // Resizing requires schedule-level resizing, editing enabled in the event settings,
            // and neither the item nor the view being readonly.
            bool canResize = this.Parent.AllowResizing && !this.Data.IsReadonly && !this.Parent.ActiveViewOptions.Readonly && this.Parent.EventSettings.AllowEditing;

            builder.OpenElement(15, "div");
            builder.AddMultipleAttributes(16, this.attributes);
            builder.AddAttribute(17, "data-guid", (object)this.Data.UniqueId);
            builder.AddAttribute(18, "aria-grabbed", "false");
            builder.AddAttribute(19, "role", "button");
            bool isDisabled = this.Data.IsReadonly || this.Parent.ActiveViewOptions.Readonly;
            builder.AddAttribute(20, "aria-disabled", isDisabled.ToString().ToLower());
            builder.AddAttribute(21, "aria-label", this.Data.Label);
            // The buffer block sits inside the outer element, ahead of the left handle and the
            // details. It exposes its length in minutes through data-buffer-duration and the
            // aria-label.
            if (bufferBefore > 0)
            {
                builder.OpenElement(22, "div");
                builder.AddAttribute(23, "class", "e-event-buffer e-event-buffer-before");
                builder.AddAttribute(24, "data-buffer-duration", (object)bufferBefore);
                builder.AddAttribute(25, "aria-label", "Buffer before: " + bufferBefore.ToString() + " minutes");
                if (this.Parent.ActiveViewOptions.BufferTemplate != null)
                {
                    // The template context gives the host the appointment, the side of the buffer,
                    // its minutes and the resource for the group, or null when the schedule has no
                    // resources.
                    BufferTemplateContext<TValue> beforeContext = new BufferTemplateContext<TValue>()
                    {
                        Appointment = this.Data.ActualAppointment,
                        IsBefore = true,
                        Duration = bufferBefore,
                        GroupIndex = this.Data.GroupIndex,
                        Resource = GetResourceDetails()
                    };
                    builder.OpenElement(26, "div");
                    builder.AddAttribute(27, "class", "e-event-buffer-template");
                    builder.AddAttribute(28, "role", "presentation");
                    builder.AddAttribute(29, "aria-label", "Buffer before template: " + bufferBefore.ToString() + " minutes");
                    builder.AddContent(30, this.Parent.ActiveViewOptions.BufferTemplate(beforeContext));
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            // No left handle is drawn for a top-span tile, because its start lies outside the
            // tile.
            if (canResize && !this.Data.IsTopSpan)
            {
                builder.AddMarkupContent(31, "<div class=\"e-event-resize e-left-handler\"><div class=\"e-left-right-resize\"></div></div>");
            }
            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "e-appointment-details");
            if (this.Data.IsTopSpan)
            {
                builder.AddMarkupContent(34, "<div class=\"e-indicator e-icons e-left-icon\"></div>");
            }
            // A custom event template replaces all built-in time, subject and location text, but
            // the recurrence icon and span arrows are still added around it.
            if (this.Parent.ActiveViewOptions.EventTemplate != null)
            {
                builder.AddContent(35, this.Parent.ActiveViewOptions.EventTemplate(this.Data.ActualAppointment));
            }
            else
            {
                // Joins subject and location, so "Standup" at "Room 4" becomes "Standup; Room 4".
                // Without a location, only the subject is shown.
                string subjectText = this.Data.Subject + (string.IsNullOrEmpty(this.Data.Location) ? string.Empty : "; " + this.Data.Location);
                if (this.Parent.CurrentView == View.Month)
                {
                    // Month layout choices: all-day items show only the centered subject, items
                    // shorter than 24 hours show the start time and then the subject, and longer
                    // items show start, subject and end.
                    if (this.Data.IsAllDay.Value)
                    {
                        builder.OpenElement(36, "div");
                        builder.AddAttribute(37, "class", "e-subject e-text-center");
                        builder.AddContent(38, subjectText);
                        builder.CloseElement();
                    }
                    else if (this.isStartTimeOnly)
                    {
                        builder.OpenElement(39, "div");
                        builder.AddAttribute(40, "class", "e-time");
                        builder.AddContent(41, Intl.GetDateFormat<DateTime>(this.Data.ActualStartTime, this.Parent.FormatedTimeStr, null));
                        builder.CloseElement();
                        // Only whitespace text between the two elements; it has no effect on the
                        // data shown.
                        builder.AddMarkupContent(42, "\r\n                            ");
                        builder.OpenElement(43, "div");
                        builder.AddAttribute(44, "class", "e-subject");
                        builder.AddContent(45, subjectText);
                        builder.CloseElement();
                    }
                    else
                    {
                        builder.OpenElement(46, "div");
                        builder.AddAttribute(47, "class", "e-time");
                        builder.AddContent(48, Intl.GetDateFormat<DateTime>(this.Data.ActualStartTime, this.Parent.FormatedTimeStr, null));
                        builder.CloseElement();
                        builder.AddMarkupContent(49, "\r\n                            ");
                        builder.OpenElement(50, "div");
                        builder.AddAttribute(51, "class", "e-subject e-text-center");
                        builder.AddContent(52, subjectText);
                        builder.CloseElement();
                        builder.AddMarkupContent(53, "\r\n                            ");
                        builder.OpenElement(54, "div");
                        builder.AddAttribute(55, "class", "e-time");
                        builder.AddContent(56, Intl.GetDateFormat<DateTime>(this.Data.ActualEndTime, this.Parent.FormatedTimeStr, null));
                        builder.CloseElement();
                    }
                }
                else
                {
                    // Other views share one layout: the subject, then either the localized all-day
                    // text or a start - end range, and then the location on its own line when
                    // present.
                    builder.OpenElement(57, "div");
                    builder.AddAttribute(58, "class", "e-inner-wrap");
                    builder.OpenElement(59, "div");
                    builder.AddAttribute(60, "class", "e-subject");
                    builder.AddContent(61, subjectText);
                    builder.CloseElement();
                    if (this.Data.IsAllDay.Value)
                    {
                        builder.OpenElement(62, "div");
                        builder.AddAttribute(63, "class", "e-time");
                        builder.AddContent(64, this.Localizer.GetText("Schedule_AllDay"));
                        builder.CloseElement();
                    }
                    else
                    {
                        builder.OpenElement(65, "div");
                        builder.AddAttribute(66, "class", "e-time");
                        builder.AddContent(67, Intl.GetDateFormat<DateTime>(this.Data.ActualStartTime, this.Parent.FormatedTimeStr, null));
                        builder.AddContent(68, " - ");
                        builder.AddContent(69, Intl.GetDateFormat<DateTime>(this.Data.ActualEndTime, this.Parent.FormatedTimeStr, null));
                        builder.CloseElement();
                    }
                    if (!string.IsNullOrEmpty(this.Data.Location))
                    {
                        builder.OpenElement(70, "div");
                        builder.AddAttribute(71, "class", "e-location");
                        builder.AddContent(72, this.Data.Location);
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                }
            }
            // The recurrence icon is placed inside the details wrapper, after the template or
            // text.
            if (this.isRecurrenceApp)
            {
                builder.OpenElement(73, "div");
                builder.AddAttribute(74, "class", this.recurrenceIcon);
                builder.CloseElement();
            }
            if (this.Data.IsBottomSpan)
            {
                // A bottom-span tile gets a right arrow, and the right resize handle and after
                // buffer are left out below.
                builder.AddMarkupContent(75, "<div class=\"e-indicator e-icons e-right-icon\"></div>");
            }
            builder.CloseElement();
            // Mirrors the left handle: it is skipped on bottom-span tiles because their end lies
            // outside the tile.
            if (canResize && !this.Data.IsBottomSpan)
            {
                builder.AddMarkupContent(76, "<div class=\"e-event-resize e-right-handler\"><div class=\"e-left-right-resize\"></div></div>");
            }
            // The after buffer follows the right handle as the last child, so the outer element's
            // order is before-buffer, left handle, details, right handle, after-buffer.
            if (bufferAfter > 0)
            {
                builder.OpenElement(77, "div");
                builder.AddAttribute(78, "class", "e-event-buffer e-event-buffer-after");
                builder.AddAttribute(79, "data-buffer-duration", (object)bufferAfter);
                builder.AddAttribute(80, "aria-label", "Buffer after: " + bufferAfter.ToString() + " minutes");
                if (this.Parent.ActiveViewOptions.BufferTemplate != null)
                {
                    BufferTemplateContext<TValue> afterContext = new BufferTemplateContext<TValue>()
                    {
                        Appointment = this.Data.ActualAppointment,
                        IsBefore = false,
                        Duration = bufferAfter,
                        GroupIndex = this.Data.GroupIndex,
                        Resource = GetResourceDetails()
                    };
                    builder.OpenElement(81, "div");
                    builder.AddAttribute(82, "class", "e-event-buffer-template");
                    builder.AddAttribute(83, "role", "presentation");
                    builder.AddAttribute(84, "aria-label", "Buffer after template: " + bufferAfter.ToString() + " minutes");
                    builder.AddContent(85, this.Parent.ActiveViewOptions.BufferTemplate(afterContext));
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            // Closes the outer element opened with the shared attribute dictionary.
            builder.CloseElement();
        }
    }
}
