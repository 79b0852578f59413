/*
 * Renders one scheduler appointment, either as a timed block in the day/week grid or as a bar in
 * the all-day row, as a div whose attributes are built once for each new Data object.
 * OnParametersSetAsync fills the attribute dictionary from the appointment. For timed blocks it
 * adds the duration and the offset from the schedule start. It hooks a mouseover tooltip when the
 * parent has one, then lets the parent's EventRendered delegate cancel the render or add classes
 * and attributes. BuildRenderTree reads that dictionary and the cancel flag and picks its markup
 * by ClassName; any other ClassName renders nothing.
 */
#nullable disable
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Syncfusion.Blazor.Internal;
using System.Linq;
using System.Threading.Tasks;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Internal.Localization;



namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// VerticalEvents has been used to render the week and day events in scheduler.
    /// </summary>
    /// <typeparam name="TValue">Accepts the user defined model</typeparam>
    public class VerticalEvents<TValue> : ComponentBase
    {
        /// <summary>
        /// Every member reads Parent without a null check, so this component only works inside the
        /// cascading SfSchedule.
        /// </summary>
        [CascadingParameter]
        private SfSchedule<TValue> Parent { get; set; }

        [Inject]
        private ISyncfusionStringLocalizer Localizer { get; set; }

        /// <summary>
        /// Specifies the class name of the events.
        /// </summary>
        [Parameter]
        public string ClassName { get; set; }

        /// <summary>
        /// Specifies the last index value.
        /// </summary>
        [Parameter]
        public int LastIndex { get; set; }

        /// <summary>
        /// Specifies the event data.
        /// </summary>
        [Parameter]
        public AppointmentData<TValue> Data { get; set; }
        /// <summary>
        /// Holds the last Data object handled, so the attribute work in OnParametersSetAsync runs
        /// again only when a different Data is passed in.
        /// </summary>
        private AppointmentData<TValue> data {get;set;}
        /// <summary>
        /// Spread onto the outer div; OnParametersSetAsync replaces it whole rather than editing
        /// it.
        /// </summary>
        private Dictionary<string, object> attributes = new Dictionary<string, object>();
        /// <summary>
        /// Uses the edit-icon class when EventBase.IsRecurrenceEdit reports true for Data,
        /// otherwise the plain recurrence icon.
        /// </summary>
        private string recurrenceIcon { get { return Parent.EventBase.IsRecurrenceEdit(Data) ? "e-icons e-recurrence-edit-icon" : "e-icons e-recurrence-icon"; } }
        /// <summary>
        /// The count shown in the "+N more" label is LastIndex minus two; for example, LastIndex 5
        /// gives "3".
        /// </summary>
        private string moreIndicatorText { get { return Syncfusion.Blazor.Internal.Intl.GetNumericFormat<int>(LastIndex - 2); } }
        /// <summary>
        /// True when the appointment's RecurrenceID field has any non-null value, which adds the
        /// recurrence icon to either layout.
        /// </summary>
        private bool isRecurrenceApp { get { return Parent.GetValue(Parent.EventFields.RecurrenceID, Data.ActualAppointment) != null; } }
        /// <summary>
        /// Always starts hidden with display: none; a Color of "#ff0000" gives "display:
        /// none;background-color:#ff0000".
        /// </summary>
        private string styleText { get { string style = "display: none"; if (!string.IsNullOrEmpty(Data.Color)) {style += ";background-color:" + Data.Color;} return style; } }

        /// <summary>
        /// Set from the EventRendered result and read by BuildRenderTree; it keeps its value until
        /// a different Data is processed.
        /// </summary>
        private bool isEventArgsCancel { get; set; }
        /// <inheritdoc/>
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            // A null Data or the same object as before skips everything, leaving the previous
            // attributes and cancel flag in place.
            if (Data != null && Data != data)
            {
                data = Data;
                // Stays null unless the active view groups by resources, so the group index is
                // only written for grouped views.
                string groupIndex = null;
                if (Parent.ActiveViewOptions.Group.Resources?.Length > 0)
                {
                    groupIndex = Data.GroupIndex.ToString();
                }
                // aria-disabled becomes "true" or "false" in lower case, true when either the
                // event or the whole view is read-only.
                attributes = new Dictionary<string, object>
                {
                    { "class", string.Join(" ", Data.ClassNames.ToArray()) },
                    { "data-guid", Data.UniqueId },
                    { "aria-grabbed", "false" },
                    { "tabindex", "0" },
                    { "role", "button" },
                    { "data-group-index", groupIndex },
                    { "aria-disabled", (Data.IsReadonly || Parent.ActiveViewOptions.Readonly).ToString().ToLower() },
                    { "aria-label", Data.Label },
                    { "style", styleText }
                };
                if (ClassName == "e-day-wrapper")
                {
                    // The duration is in milliseconds; 09:00 to 10:30 gives 5400000.
                    ScheduleUtils.AddOrUpdateItem(attributes, "data-duration", (Data.EndTime - Data.StartTime).TotalMilliseconds.ToString());
                    // This is the offset from that day's schedule start time; with ScheduleStart
                    // 08:00 and StartTime 09:30 it is 5400000, and it is negative when the event
                    // starts earlier.
                    double start = (Data.StartTime - Data.StartTime.Date.Add(Parent.EventBase.ScheduleStart)).TotalMilliseconds;
                    ScheduleUtils.AddOrUpdateItem(attributes, "data-top-start-duration", start.ToString());
                }
                if ((Parent.EventTooltipRef) != null)
                {
                    // The callback reads this.Data when the hover happens, so the tooltip shows
                    // whatever appointment the component holds then.
                    ScheduleUtils.AddOrUpdateItem(attributes, "onmouseover", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () =>
               {
                   Parent.EventTooltipRef.RenderTooltip(this.Data);
               }));
                }
                if (Parent.Delegates?.EventRendered != null)
                {
                    // The type is BlockGroup when the class list holds "e-block-appointment",
                    // otherwise Default.
                    EventRenderedArgs<TValue> args = new EventRenderedArgs<TValue>()
                    {
                        Data = Data.ActualAppointment,
                        AppointmentType = Data.ClassNames.Contains("e-block-appointment") ? AppointmentType.BlockGroup : AppointmentType.Default,
                        GroupIndex = Data.GroupIndex
                    };

                    await Parent.Delegates.EventRendered.InvokeAsync(args);
                    // Stored before the Cancel check, so a cancelled event makes BuildRenderTree
                    // render nothing at all.
                    isEventArgsCancel = args.Cancel;
                    if (!args.Cancel)
                    {
                        if (args.CssClasses?.Count > 0)
                        {
                            // Handler classes are appended after the built-in ones, separated by a
                            // space.
                            attributes["class"] = $"{attributes["class"]?.ToString()} {string.Join(" ", args.CssClasses.ToArray())}";
                        }

                        if (args.Attributes?.Count > 0)
                        {
                            // styleText is passed along, so the merge can keep the hidden display
                            // and the color alongside any style the handler supplies.
                            SfSchedule<TValue>.UpdateAttributes(attributes, args, styleText);
                        }
                    }

                    // Clears the data object
                    args = null;
                }
            }
        }

        /// <summary>
        /// Build the event render <see cref="RenderTreeBuilder"/>
        /// </summary>
        /// <param name="__builder"> Specifies the <see cref="RenderTreeBuilder"/>.</param>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // A cancelled EventRendered produces no markup, not even the wrapper div.
            if (isEventArgsCancel)
            {
                return;
            }

            // Resize handles need resizing allowed on the schedule, editing allowed in event
            // settings, and neither the event nor the view read-only.
            bool isResizable = Parent.AllowResizing && !Data.IsReadonly && !Parent.ActiveViewOptions.Readonly && Parent.EventSettings.AllowEditing;
            if (ClassName == "e-day-wrapper")
            {
                // Each builder call keeps a fixed sequence number, and the two layouts use
                // separate ranges, so Blazor's diff can match the same frames across renders.
                __builder.OpenElement(0, "div");
                __builder.AddMultipleAttributes(1, attributes);
                __builder.AddAttribute(2, "data-columns", Data.Index);
                __builder.AddAttribute(3, "data-columns-count", Data.MaxPositions);
                // Block appointments never get resize handles, even when the other resize
                // conditions hold.
                if (isResizable && !Data.IsBlock)
                {
                    __builder.AddMarkupContent(4, "<div class=\"e-event-resize e-top-handler\"><div class=\"e-top-bottom-resize\"></div></div>");
                }
                // The up arrow marks an event that continues from before the visible range;
                // IsBottomSpan adds the down arrow later.
                if (Data.IsTopSpan)
                {
                    __builder.AddMarkupContent(5, "<div class=\"e-indicator e-icons e-up-icon\"></div>");
                }
                __builder.OpenElement(6, "div");
                __builder.AddAttribute(7, "class", "e-appointment-details");
                // A view EventTemplate replaces the subject, time and location markup but stays
                // inside the details div.
                if (Parent.ActiveViewOptions.EventTemplate != null)
                {
                    __builder.AddContent(8, Parent.ActiveViewOptions.EventTemplate(Data.ActualAppointment));
                }
                else
                {
                    __builder.OpenElement(9, "div");
                    __builder.AddAttribute(10, "class", "e-subject");
                    __builder.AddContent(11, Data.Subject);
                    __builder.CloseElement();
                    if (!Data.IsBlock)
                    {
                        __builder.OpenElement(12, "div");
                        __builder.AddAttribute(13, "class", "e-time");
                        // The labels use ActualStartTime and ActualEndTime, while the duration
                        // attribute uses StartTime and EndTime.
                        __builder.AddContent(14, Syncfusion.Blazor.Internal.Intl.GetDateFormat<DateTime>(Data.ActualStartTime, Parent.FormatedTimeStr));
                        __builder.AddContent(15, " - ");
                        __builder.AddContent(16, Syncfusion.Blazor.Internal.Intl.GetDateFormat<DateTime>(Data.ActualEndTime, Parent.FormatedTimeStr));
                        __builder.CloseElement();
                        // A literal whitespace node between the time and location divs.
                        __builder.AddMarkupContent(17, "\r\n                        ");
                        __builder.OpenElement(18, "div");
                        __builder.AddAttribute(19, "class", "e-location");
                        __builder.AddContent(20, Data.Location ?? string.Empty);
                        __builder.CloseElement();
                    }
                }
                __builder.CloseElement();
                // The recurrence icon sits after the details div, inside the wrapper.
                if (isRecurrenceApp)
                {
                    __builder.OpenElement(21, "div");
                    __builder.AddAttribute(22, "class", recurrenceIcon);
                    __builder.CloseElement();
                }
                if (Data.IsBottomSpan)
                {
                    __builder.AddMarkupContent(23, "<div class=\"e-indicator e-icons e-down-icon\"></div>");
                }
                if (isResizable && !Data.IsBlock)
                {
                    __builder.AddMarkupContent(24, "<div class=\"e-event-resize e-bottom-handler\"><div class=\"e-top-bottom-resize\"></div></div>");
                }
                __builder.CloseElement();
            }
            else if (ClassName == "e-all-day-appointment-wrapper")
            {
                // All-day bars carry their row index and total length instead of column data.
                __builder.OpenElement(25, "div");
                __builder.AddMultipleAttributes(26, attributes);
                __builder.AddAttribute(27, "data-row-index", Data.Index);
                __builder.AddAttribute(28, "data-total-length", Data.Count);
                // Unlike timed blocks, the all-day handles are not withheld for block
                // appointments.
                if (isResizable)
                {
                    __builder.AddMarkupContent(29, "<div class=\"e-event-resize e-left-handler\"><div class=\"e-left-right-resize\"></div></div>");
                }
                __builder.OpenElement(30, "div");
                __builder.AddAttribute(31, "class", "e-appointment-details");
                // In the all-day layout the span arrows point left and right and sit inside the
                // details div.
                if (Data.IsTopSpan)
                {
                    __builder.AddMarkupContent(32, "<div class=\"e-indicator e-icons e-left-icon\"></div>");
                }
                if (Parent.ActiveViewOptions.EventTemplate != null)
                {
                    __builder.AddContent(33, Parent.ActiveViewOptions.EventTemplate(Data.ActualAppointment));
                }
                else
                {
                    // All-day events show only the subject; timed events in this row show start
                    // time, centered subject and end time.
                    if (Data.IsAllDay.Value)
                    {
                        __builder.OpenElement(34, "div");
                        __builder.AddAttribute(35, "class", "e-subject");
                        __builder.AddContent(36, Data.Subject);
                        __builder.CloseElement();
                    }
                    else
                    {
                        __builder.OpenElement(37, "div");
                        __builder.AddAttribute(38, "class", "e-time");
                        __builder.AddContent(39, Syncfusion.Blazor.Internal.Intl.GetDateFormat<DateTime>(Data.ActualStartTime, Parent.FormatedTimeStr));
                        __builder.CloseElement();
                        __builder.AddMarkupContent(40, "\r\n                        ");
                        __builder.OpenElement(41, "div");
                        __builder.AddAttribute(42, "class", "e-subject e-text-center");
                        __builder.AddContent(43, Data.Subject);
                        __builder.CloseElement();
                        __builder.AddMarkupContent(44, "\r\n                        ");
                        __builder.OpenElement(45, "div");
                        __builder.AddAttribute(46, "class", "e-time");
                        __builder.AddContent(47, Syncfusion.Blazor.Internal.Intl.GetDateFormat<DateTime>(Data.ActualEndTime, Parent.FormatedTimeStr));
                        __builder.CloseElement();
                    }
                }
                if (Data.IsBottomSpan)
                {
                    __builder.AddMarkupContent(48, "<div class=\"e-indicator e-icons e-right-icon\"></div>");
                }
                if (isRecurrenceApp)
                {
                    __builder.OpenElement(49, "div");
                    __builder.AddAttribute(50, "class", recurrenceIcon);
                    __builder.CloseElement();
                }
                __builder.CloseElement();
                // The right handle is added after the details div closes, so it is a sibling of
                // the details.
                if (isResizable)
                {
                    __builder.AddMarkupContent(51, "<div class=\"e-event-resize e-right-handler\"><div class=\"e-left-right-resize\"></div></div>");
                }
                __builder.CloseElement();
                // The "+N more" indicator is a sibling after the appointment div. It appears only
                // when the row index is above 2 and IsMoreIndicator is set.
                if (Data.Index > 2 && Data.IsMoreIndicator)
                {
                    __builder.OpenElement(52, "div");
                    __builder.AddAttribute(53, "class", "e-row-count-wrapper");
                    __builder.OpenElement(54, "div");
                    __builder.AddAttribute(55, "class", "e-more-indicator");
                    __builder.AddContent(56, "+");
                    __builder.AddContent(57, moreIndicatorText);
                    __builder.AddContent(58, "\u00A0");
                    // The label text comes from the "Schedule_More" key in the injected localizer.
                    __builder.AddContent(59, Localizer.GetText("Schedule_More"));
                    __builder.CloseElement();
                    __builder.CloseElement();
                }
            }
        }
    }
}
