/*
 * Renders one date's block of agenda appointments, choosing among three layouts from the current
 * view, resource grouping and HideEmptyAgendaDays, with one AgendaEvent child per appointment.
 * OnInitialized fixes the no-events text and the view class once. OnParametersSet rebuilds the
 * date attributes and cell classes only when EventDate changes, and BuildRenderTree applies them
 * to the table cell or the month-agenda container.
 */
using Microsoft.AspNetCore.Components;
using System.Collections.Generic;
using System;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Represents the render of the Agenda Events.
    /// </summary>
    /// <typeparam name="TValue">Represents the value-type.</typeparam>
    public class AgendaEventWrapper<TValue> : ComponentBase
    {
        /// <summary>
        /// Represents the cascading parameter instance SfSchedule.
        /// </summary>
        [CascadingParameter]
        public SfSchedule<TValue> Parent { get; set; } = default!;

        /// <summary>
        /// Represents the agenda event collection.
        /// </summary>
        [Parameter]
        public List<AppointmentData<TValue>>? EventCollection { get; set; }

        /// <summary>
        /// Represents the date of the agenda events.
        /// </summary>
        [Parameter]
        public DateTime EventDate { get; set; }

        /// <summary>
        /// Represents the localization instance.
        /// </summary>
        [Inject]
        private ISyncfusionStringLocalizer Localizer { get; set; } = default!;

        /// <summary>
        /// Holds data-date and, without grouping, aria-colindex; spread onto the table cell in both
        /// table layouts.
        /// </summary>
        private IDictionary<string, object> attributes = new Dictionary<string, object>();
        private string classNames { get; set; } = string.Empty;
        private string emptyEventsText { get; set; } = string.Empty;
        private string monthAgendaClass { get; set; } = string.Empty;
        private string viewClass { get; set; } = string.Empty;
        /// <summary>
        /// Last EventDate processed, so attributes and classes are recomputed only when the date
        /// actually changes.
        /// </summary>
        private DateTime eventDate { get; set; }

        /// <summary>
        /// Represents the builder render of the component.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // In month agenda without resource grouping, or with adaptive grouping, a container
            // div with a list is rendered only when there are events; an empty or null collection
            // renders nothing.
            if (Parent.CurrentView == View.MonthAgenda && (Parent.ActiveViewOptions.Group.Resources == null || Parent.UIStateValues.IsGroupAdaptive))
            {
                if (this.EventCollection?.Count > 0)
                {
                    __builder.OpenElement(0, "div");
                    __builder.AddAttribute(1, "class", this.monthAgendaClass);

                    __builder.OpenElement(2, "ul");
                    __builder.AddAttribute(3, "class", "e-agenda-parent e-ul e-month-agenda-view");
                    __builder.AddAttribute(4, "role", "presentation");

                    for (int i = 0; i < this.EventCollection.Count; i++)
                    {
                        __builder.OpenComponent<AgendaEvent<TValue>>(5);
                        __builder.AddComponentParameter(6, "Event", this.EventCollection[i]);
                        __builder.CloseComponent();
                    }

                    __builder.CloseElement();

                    __builder.CloseElement();
                }
            }
            else if ((this.EventCollection != null && (this.EventCollection.Count > 0 || (this.EventCollection.Count == 0 && !Parent.HideEmptyAgendaDays))) || Parent.CurrentView == View.MonthAgenda)
            {
                __builder.OpenElement(7, "td");
                __builder.AddAttribute(8, "class", classNames);
                __builder.AddMultipleAttributes(9, attributes);

                __builder.OpenElement(10, "ul");
                __builder.AddAttribute(11, "class", "e-agenda-parent e-ul " + this.viewClass);
                __builder.AddAttribute(12, "role", "presentation");

                // An empty collection produces a single no-events item; in month agenda this
                // happens even when HideEmptyAgendaDays is set.
                if (this.EventCollection!.Count == 0 && (!Parent.HideEmptyAgendaDays || Parent.CurrentView == View.MonthAgenda))
                {
                    __builder.OpenElement(13, "li");
                    __builder.AddAttribute(14, "class", "e-agenda-item " + this.viewClass + " e-level-1");
                    __builder.AddAttribute(15, "role", "presentation");

                    __builder.OpenElement(16, "div");
                    __builder.AddAttribute(17, "class", "e-empty-event");
                    __builder.AddContent(18, this.emptyEventsText);
                    __builder.CloseElement();
                    __builder.CloseElement();
                }
                else
                {
                    for (int i = 0; i < this.EventCollection.Count; i++)
                    {
                        __builder.OpenComponent<AgendaEvent<TValue>>(19);
                        __builder.AddComponentParameter(20, "Event", this.EventCollection[i]);
                        __builder.CloseComponent();
                    }
                }

                __builder.CloseElement();

                __builder.CloseElement();
            }
            else
            {
                // Reached outside month agenda when the collection is null, or empty while
                // HideEmptyAgendaDays is set; the cell still shows the no-events text, without a
                // list.
                __builder.OpenElement(21, "td");
                __builder.AddAttribute(22, "class", "e-agenda-cells");
                __builder.AddMultipleAttributes(23, attributes);

                __builder.OpenElement(24, "div");
                __builder.AddAttribute(25, "class", "e-empty-event");
                __builder.AddContent(26, emptyEventsText);

                __builder.CloseElement();

                __builder.CloseElement();
            }
        }

        /// <inheritdoc/>
        protected override void OnInitialized()
        {
            base.OnInitialized();
            emptyEventsText = this.Localizer.GetText("Schedule_NoEvents");
            viewClass = Parent.CurrentView == View.Agenda ? "e-agenda-view" : "e-month-agenda-view";
        }

        /// <inheritdoc/>
        protected override void OnParametersSet()
        {
            base.OnParametersSet();
            // EventDate is a value type, so this is a plain date comparison that skips
            // recomputation when the same day is passed again.
            if (this.EventDate != eventDate)
            {
                eventDate = this.EventDate;
                attributes = new Dictionary<string, object>()
                {
                    { "data-date", ScheduleUtils.GetMilliSeconds(this.EventDate.Date).ToString() }
                };
                List<string> classes = new List<string>() { "e-agenda-cells", "e-day-border" };
                monthAgendaClass = "e-appointment-container";
                if (Parent.ActiveViewOptions.Group.Resources == null)
                {
                    // The column index counts days from SelectedDate, rounded up, plus one: the
                    // selected day itself gives 1 and a date three days later gives 4.
                    string totalValue = ((int)Math.Ceiling((this.EventDate.Date - Parent.SelectedDate).TotalDays) + 1).ToString();
                    ScheduleUtils.AddOrUpdateItem(attributes, "aria-colindex", totalValue);
                }

                // Grouping by date and month agenda both add day padding; month agenda with
                // resources also gives the container a day border.
                if (Parent.ActiveViewOptions.Group.ByDate || Parent.CurrentView == View.MonthAgenda)
                {
                    ScheduleUtils.AddOrSkip(classes, "e-day-padding");
                    monthAgendaClass = (Parent.ActiveViewOptions.Group.Resources != null && Parent.ActiveViewOptions.Group.Resources.Length != 0) ? (monthAgendaClass + " e-day-border") : monthAgendaClass;
                }

                classNames = string.Join(" ", classes);
            }
        }
    }
}
