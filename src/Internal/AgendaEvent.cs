/*
 * Renders one appointment as a list item in the agenda or month-agenda list and routes its click
 * and double-click to the parent scheduler. Each time a different Event object arrives,
 * OnParametersSetAsync rebuilds the attribute set for the inner div: classes, ARIA state, group
 * index, border colour and an optional tooltip hover handler. It then lets the EventRendered
 * delegate add classes or attributes, or cancel the item. BuildRenderTree reads that stored state
 * and renders nothing when the item was cancelled. Otherwise it shows the view's event template,
 * or the subject, location, recurrence icon and a time string built from the start, end, day index
 * and day count.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using System.Collections.Generic;
using System.Threading.Tasks;
using System;
using Syncfusion.Blazor.Internal;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Represents the render of the AgendaEvent.
    /// </summary>
    /// <typeparam name="TValue">Represents the value-type.</typeparam>
    public class AgendaEvent<TValue>: ComponentBase
    {
        /// <summary>
        /// Represents the cascading parameter instance SfSchedule.
        /// </summary>
        [CascadingParameter]
        public SfSchedule<TValue> Parent { get; set; } = default!;

        /// <summary>
        /// Represents the AgendaEvent object.
        /// </summary>
        [Parameter]
        public AppointmentData<TValue> Event { get; set; } = default!;

        /// <summary>
        /// Represents the localization instance.
        /// </summary>
        [Inject]
        private ISyncfusionStringLocalizer Localizer { get; set; } = default!;

        /// <summary>
        /// Spread onto the inner div and replaced wholesale whenever a new Event object arrives, so
        /// changes made by EventRendered last only until the next new event.
        /// </summary>
        private Dictionary<string, object> attributes = new Dictionary<string, object>();
        /// <summary>
        /// Last Event instance processed, compared by reference so the rebuild and the
        /// EventRendered call run once per new appointment object rather than on every parameter
        /// set.
        /// </summary>
        private AppointmentData<TValue>? eventData { get; set; }
        private string itemClass { get; set; } = string.Empty;
        /// <summary>
        /// Copied from the EventRendered handler's Cancel flag; while true, the whole list item is
        /// left out of the render tree.
        /// </summary>
        private bool isEventArgsCancel;

        /// <summary>
        /// Represents the builder render of the component.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            if (!isEventArgsCancel)
            {
                __builder.OpenElement(0, "li");
                __builder.AddAttribute(1, "class", itemClass);
                __builder.AddAttribute(2, "role", "presentation");
                __builder.OpenElement(3, "div");
                __builder.AddMultipleAttributes(4, attributes);
                // The closures read Event.UniqueId when the click happens, so they always target
                // the appointment currently bound, not the one bound at first render.
                __builder.AddAttribute(5, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, (Microsoft.AspNetCore.Components.Web.MouseEventArgs e) => { return OnEventClick(Event.UniqueId, e); }));
                __builder.AddAttribute(6, "ondblclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, (Microsoft.AspNetCore.Components.Web.MouseEventArgs e) => { return OnDoubleClick(Event.UniqueId, e); }));
                // With a template, the recurrence icon is placed before the template content,
                // because the template replaces the subject wrapper that otherwise holds the icon.
                if (Parent.ActiveViewOptions.EventTemplate != null)
                {
                    if (Event.RecurrenceRule != null)
                    {
                        __builder.OpenElement(7, "div");
                        __builder.AddAttribute(8, "class", recurrenceIcon);
                        __builder.CloseElement();
                    }

                    __builder.AddContent(9, Parent.ActiveViewOptions.EventTemplate(Event.ActualAppointment!));
                }
                else
                {
                    __builder.OpenElement(10, "div");
                    __builder.AddAttribute(11, "class", "e-subject-wrap");
                    __builder.OpenElement(12, "div");
                    __builder.AddAttribute(13, "class", "e-subject");
                    // The subject gets a trailing comma only when a location div follows it.
                    __builder.AddContent(14, Event.Subject + (Event.Location != string.Empty ? "," : string.Empty));
                    __builder.CloseElement();
                    if (Event.Location != string.Empty)
                    {
                        __builder.OpenElement(15, "div");
                        __builder.AddAttribute(16, "class", "e-location");
                        __builder.AddContent(17, Event.Location);
                        __builder.CloseElement();
                    }

                    if (Event.RecurrenceRule != null)
                    {
                        __builder.OpenElement(18, "div");
                        __builder.AddAttribute(19, "class", recurrenceIcon);
                        __builder.CloseElement();
                    }

                    __builder.CloseElement();

                    __builder.AddMarkupContent(20, "\r\n                ");

                    __builder.OpenElement(21, "div");
                    __builder.AddAttribute(22, "class", "e-date-time");
                    __builder.AddContent(23, this.timeString);

                    __builder.CloseElement();
                }

                __builder.CloseElement();

                __builder.CloseElement();

            }
        }

        /// <summary>
        /// Gives the coloured side border, for example Color "#f00" gives "border-left-color:#f00",
        /// or "border-right-color:#f00" under RTL; empty when the event has no colour.
        /// </summary>
        private string styleText
        {
            get
            {
                string style = string.Empty;
                if (!string.IsNullOrEmpty(Event.Color))
                {
                    style = Parent.EnableRtl ? ("border-right-color:" + Event.Color) : ("border-left-color:" + Event.Color);
                }

                return style;
            }
        }

        /// <summary>
        /// Builds the "start - end" range in the scheduler's time format, or day text for events
        /// that span days or are all-day.
        /// </summary>
        private string timeString
        {
            get
            {
                string time = Intl.GetDateFormat(Event.StartTime, Parent.FormatedTimeStr) + " - " + Intl.GetDateFormat(Event.EndTime, Parent.FormatedTimeStr);
                string allDayText = Localizer.GetText("Schedule_AllDay");
                // A non-negative Index with a positive Count marks one day of an event that spans
                // several days.
                if (Event.Count > 0 && Event.Index >= 0)
                {
                    double duration = (Event.EndTime - Event.StartTime).TotalMilliseconds;
                    
                    if (TimeZoneInfo.Local.GetUtcOffset(Event.EndTime) != TimeZoneInfo.Local.GetUtcOffset(Event.StartTime))
                    {
                        // When start and end fall under different local UTC offsets, one hour
                        // (3,600,000 ms) is added before the check against a full day (86,400,000
                        // ms).
                        duration = duration + 3600000;
                    }

                    // Note: (StartTime and EndTime) == (12:00 AM & Next day 12:00 AM) considered as multiple days
                    var formatText = duration / 86400000 >= 1 ? allDayText : time;
                    // For example, 09:00 to 09:00 the next day with Index 1 and Count 2 gives the
                    // all-day text followed by " (Day 1/2)", using the localized words.
                    allDayText = formatText + " (" + Localizer.GetText("Schedule_Day") + " " + Event.Index.ToString() + "/" + Event.Count.ToString() + ")";
                }

                // A single-day event that is not all-day shows the plain range; any other event
                // uses allDayText, which for a one-day all-day event is just the localized all-day
                // text.
                time = (Event.Count <= 0 || Event.Index < 0) && (Event.IsAllDay == null || Event.IsAllDay == false) ? time : allDayText;

                return time;
            }
        }

        private string recurrenceIcon
        {
            get
            {
                // Shows the edit icon when EventBase reports the appointment as an edited
                // occurrence of a series.
                return (!Parent.EventBase!.IsRecurrenceEdit(Event)) ? "e-icons e-recurrence-icon" : "e-icons e-recurrence-edit-icon";
            }
        }

        private async Task OnEventClick(Guid guid, MouseEventArgs e)
        {
            // Detail is the browser's click count, so the second click of a double click is
            // dropped here and only ondblclick handles it.
            if (e.Detail > 1)
            {
                return;
            }

            await Parent.TriggerEventClick(guid, e, Event.GroupIndex, false, true);
        }

        private async Task OnDoubleClick(Guid guid, MouseEventArgs e)
        {
            await Parent.TriggerEventDoubleClick(guid, e, Event.GroupIndex);
        }

        /// <inheritdoc/>
        protected override void OnInitialized()
        {
            base.OnInitialized();
            // Chosen once, so the item keeps this class even if the scheduler's view changes after
            // this component was created.
            itemClass = Parent.CurrentView == View.Agenda ? "e-agenda-item e-agenda-view e-level-1" : "e-agenda-item e-month-agenda-view e-level-1";
        }

        /// <inheritdoc/>
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();

            if (Event != null && Event != eventData)
            {
                eventData = Event;
                string? groupIndex = null;
                // Without resource grouping, groupIndex stays null and the data-group-index entry
                // is added with a null value.
                if (Parent.ActiveViewOptions.Group.Resources != null && Parent.ActiveViewOptions.Group.Resources.Length != 0)
                {
                    groupIndex = Event.GroupIndex.ToString();
                }

                if (Parent.ActiveViewOptions.EventTemplate != null)
                {
                    // Adds the template marker to the event's own ClassNames before they are
                    // joined into the class attribute below.
                    ScheduleUtils.AddOrSkip(Event.ClassNames, "e-template");
                }

                attributes = new Dictionary<string, object>()
                {
                    { "class", string.Join(" ", Event.ClassNames.ToArray()) },
                    { "data-guid", Event.UniqueId! },
                    { "role", "button" },
                    { "aria-disabled", ((Event.IsReadonly || Parent.ActiveViewOptions.Readonly)).ToString().ToLower()},
                    { "tabindex", "0" },
                    { "aria-grabbed", "true" },
                    { "aria-label", Event.Label! },
                    { "data-group-index", groupIndex! },
                    { "style", styleText },
                };

                // The hover handler is attached only if a tooltip exists when the parameters are
                // set, and it hands the tooltip the current Event.
                if(Parent.EventTooltipRef != null)
                {
                    ScheduleUtils.AddOrUpdateItem(attributes, "onmouseover", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => 
                    { 
                        Parent.EventTooltipRef?.RenderTooltip(this.Event); 
                    }));
                }

                // EventRendered runs after the default attributes are in place, so its classes are
                // appended to them and its attributes are merged on top.
                if (Parent.Delegates?.EventRendered != null)
                {
                    EventRenderedArgs<TValue> eventArgs = new EventRenderedArgs<TValue>()
                    {
                        Data = Event.ActualAppointment,
                        GroupIndex = Event.GroupIndex,
                        AppointmentType = AppointmentType.Event,
                    };

                    await Parent.Delegates.EventRendered.InvokeAsync(eventArgs);
                    // Stored for BuildRenderTree, which skips the whole item when the handler
                    // cancels.
                    isEventArgsCancel = eventArgs.Cancel;
                    if(!eventArgs.Cancel)
                    {
                        if (eventArgs.CssClasses?.Count > 0)
                        {
                            attributes["class"] = attributes["class"] + " " + string.Join(" ", eventArgs.CssClasses);
                        }

                        if (eventArgs.Attributes?.Count > 0)
                        {
                            // styleText is passed along with the handler's attributes so the
                            // border colour is available while the two sets are merged.
                            SfSchedule<TValue>.UpdateAttributes(attributes, eventArgs, styleText);
                        }
                    }
                }
            }
        }
    }
}
