/*
 * Collects the events hidden behind a crowded schedule cell, shows them in a dialog, and keeps
 * that list current. MoreEventClick raises the MoreEventsClicked and OnPopupOpen callbacks and
 * filters the processed events for the clicked range and group. It then renders the list and asks
 * the browser script to show the popup; if a handler turns IsPopupOpen off, it navigates to that
 * date instead. RefreshMoreEventPopup reuses the CurrentDate, EndDate, ResourceData and
 * OriginalHiddenEvents stored by the last click, so it only gives a meaningful list after
 * MoreEventClick has run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Schedule.Internal;
using Syncfusion.Blazor.Internal;
using static Syncfusion.Blazor.Internal.SfBaseUtils;
using Syncfusion.Blazor.Inputs;
using System.Collections;
using System.Globalization;
using static Syncfusion.Blazor.Internal.EventUtility;
using System.Runtime.ExceptionServices;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Microsoft.AspNetCore.Components.Routing;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Internal;
using Syncfusion.Blazor.Spinner;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Navigations.Internal;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Represents the More Event Popup component in the Syncfusion Blazor Schedule.
    /// </summary>
    public class MoreEventPopup<TValue> : ComponentBase
    {
        /// <summary>
        /// Events listed in the popup; it stays null until the first filtering, and while it is
        /// null BuildRenderTree renders nothing.
        /// </summary>
        internal List<AppointmentData<TValue>> CurrentDayEvents;
        /// <summary>
        /// Gets or sets a value holding original hidden more event list.
        /// </summary>
        internal List<AppointmentData<TValue>> OriginalHiddenEvents;
        /// <summary>
        /// Gets or sets a value holding other attributes other than class.
        /// </summary>
        private IDictionary<string, object> closeButtonAttributes { get; set; } = new Dictionary<string, object>();
        /// <summary>
        /// Gets or sets a value holding other attributes other than class.
        /// </summary>
        private IDictionary<string, object> navigateAttribute { get; set; } = new Dictionary<string, object>();
        /// <summary>
        /// Gets or sets the cascading parameter.
        /// </summary>
        [CascadingParameter] private SfSchedule<TValue> parent { get; set; }// used to refer the schedule
        /// <summary>
        /// Resource cell the popup was opened for. Outside Year view every click resets it to an
        /// empty CellData or the clicked group's cell; in Year view it keeps whatever an earlier
        /// click left.
        /// </summary>
        internal CellData ResourceData;
        /// <summary>
        /// Start and end of the clicked range, kept so that RefreshMoreEventPopup can filter the
        /// same range again.
        /// </summary>
        private DateTime CurrentDate;
        private DateTime EndDate;

        /// <summary>
        /// Represents the event occurs on more event click.
        /// </summary>
        /// <param name="mouseEvent">The mouse event arguments.</param>
        /// <param name="startDate">The start date of the event.</param>
        /// <param name="endDate">The end date of the event.</param>
        /// <param name="groupIndex">The index of the group.</param>
        /// <param name="clsName">The class name for selected more event cell.</param>
        /// <returns>A task representing the asynchronous operation.</returns>
        public async Task MoreEventClick(MouseEventArgs mouseEvent, DateTime startDate, DateTime endDate, int groupIndex, string clsName = null)
        {
            navigateAttribute = new Dictionary<string, object>
            {
                { "tabindex", "0" },
            };
            EndDate = endDate;
            if (parent.CurrentView != View.Year)
            {
                ResourceData = new CellData();
                // Outside Year view the caller's clsName is replaced, so a passed selector is only
                // used in Year view. With grouping, groupIndex 2 narrows it to "e-content-wrap
                // tbody tr td[data-group-index='2']".
                clsName = "e-content-wrap tbody tr td";
                if (parent.ActiveViewOptions.Group?.Resources?.Length > 0)
                {
                    ResourceData = parent.ResourceBase.LastResourceLevel[groupIndex];
                    clsName += "[data-group-index='" + groupIndex + "']";
                }
            }

            MoreEventsClickArgs moreEventsClickArgs = new MoreEventsClickArgs()
            {
                ViewName = parent.ActiveViewOptions.Option,
                StartTime = startDate,
                EndTime = endDate,
                GroupIndex = groupIndex,
                IsPopupOpen = true
            };
            // Handlers may cancel or switch IsPopupOpen off before any filtering or rendering
            // happens.
            await InvokeEvent<MoreEventsClickArgs>(parent.Delegates?.MoreEventsClicked, moreEventsClickArgs);
            if (moreEventsClickArgs.Cancel)
            {
                return;
            }
            if (moreEventsClickArgs.IsPopupOpen)
            {
                // Outside Year view, filtering is skipped when no events are processed, and
                // CurrentDayEvents keeps its previous value.
                if (parent.EventProcessed?.Count > 0 || parent.CurrentView == View.Year)
                {
                    CurrentDayEvents = await parent.EventBase.FilterEvents(startDate, endDate,
                        parent.EventProcessed, ResourceData);

                    if (CurrentDayEvents?.Count > 0)
                    {
                        // With grouped resources, one color taken from the first event's resource
                        // is applied to every listed event; otherwise the color is cleared to
                        // null.
                        string color = parent.CurrentView != View.Year &&
                            parent.ActiveViewOptions.Group?.Resources?.Length > 0
                                ? parent.ResourceColor(CurrentDayEvents.First())
                                : null;
                        if(parent.ActiveViewOptions.TimeScale.Enable)
                        {
                            if (parent.CurrentView == View.Week || parent.CurrentView == View.WorkWeek || parent.CurrentView == View.Day)
                            {
                                // In time-scale Day, Week and WorkWeek views, only events carrying
                                // a class "e-hidden-more-event_" followed by a yyyyMMddHHmm stamp
                                // equal to startDate are kept. For example, a slot starting at
                                // 09:30 needs a stamp ending in "0930".
                                CurrentDayEvents = CurrentDayEvents.Where(x => x.ClassNames != null && x.ClassNames.Count > 0 &&
                                    x.ClassNames.Any(cls => cls.StartsWith("e-hidden-more-event_") && DateTime.TryParseExact(
                                        cls["e-hidden-more-event_".Length..], "yyyyMMddHHmm", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime dt
                                        ) && dt == startDate)).ToList();
                                // A copy of the hidden set, so a later refresh can limit the list
                                // to these same events by Id.
                                OriginalHiddenEvents = new List<AppointmentData<TValue>>(CurrentDayEvents);
                            }
                        }
                        // Sets the group index, color and appointment classes directly on the
                        // filtered AppointmentData objects.
                        CurrentDayEvents.ForEach(x =>
                        {
                            x.GroupIndex = groupIndex;
                            x.Color = color;
                            parent.EventBase.SetAppointmentClass(x);
                        });
                    }
                }
                CurrentDate = startDate;
                ScheduleUtils.AddOrUpdateItem(navigateAttribute, "data-date", ScheduleUtils.GetMilliSeconds(CurrentDate).ToString());
                // Rendering, then yielding, lets the list reach the DOM before OnPopupOpen runs
                // and the script positions the popup.
                StateHasChanged();
                await Task.Yield();
                // OnPopupOpen receives the underlying appointments. Cancelling it stops the script
                // call, but the content has already been rendered.
                PopupOpenEventArgs<TValue> popupOpenEventArgs = new PopupOpenEventArgs<TValue>() { Type = PopupType.EventContainer, DataCollection = CurrentDayEvents.Select(x => x.ActualAppointment).ToList() };
                await InvokeEvent<PopupOpenEventArgs<TValue>>(parent.Delegates?.OnPopupOpen, popupOpenEventArgs);
                if (popupOpenEventArgs.Cancel)
                {
                    return;
                }

                // The script locates the cell from the selector and the start time in
                // milliseconds, and receives the .NET reference for calls back.
                await parent.InvokeMethod("sfBlazor.Schedule.createMoreEventPopup", parent.dataId, clsName, ScheduleUtils.GetMilliSeconds(startDate).ToString(), parent.DotnetObjectReference);
            }
            else if(parent.CurrentView != View.Year)
            {
                // The popup was declined but not cancelled, so the schedule moves to the handler's
                // ViewName at startDate; in Year view nothing further happens.
                await parent.OnViewNavigate(startDate, moreEventsClickArgs.ViewName);
            }
        }

        /// <summary>
        /// Re-filters the stored range after events change. In time-scale day and week views it
        /// keeps only events whose Id matches one in OriginalHiddenEvents, then re-renders.
        /// </summary>
        public async Task RefreshMoreEventPopup()
        {
            CurrentDayEvents = await parent.EventBase.FilterEvents(CurrentDate, EndDate,
            parent.EventProcessed, ResourceData);
            if (parent.ActiveViewOptions.TimeScale.Enable)
            {
                if (parent.CurrentView == View.Week || parent.CurrentView == View.WorkWeek || parent.CurrentView ==
                    View.Day)
                {
                    // When no hidden set was saved, every filtered event is kept. Events whose Id
                    // value is null are always dropped.
                    if (OriginalHiddenEvents?.Count > 0)
                    {
                        if (CurrentDayEvents?.Count > 0)
                        {
                            CurrentDayEvents = CurrentDayEvents.Where(x => OriginalHiddenEvents.Any(originalEvent =>
                            {
                                var newEventId = parent.GetValue(parent.EventFields.Id, x.ActualAppointment);
                                var originalEventId = parent.GetValue(parent.EventFields.Id, originalEvent.ActualAppointment);
                                return newEventId != null && newEventId.Equals(originalEventId);
                            })).ToList();
                        }
                    }
                }
            }
            CurrentDayEvents?.ForEach(x =>
            {
                // Group index comes from ResourceData, or 0 when it is null. A color is only
                // computed for events that have none yet.
                x.GroupIndex = ResourceData?.GroupIndex ?? default;
                x.Color ??= parent.ResourceColor(x);
                parent.EventBase.SetAppointmentClass(x);
            });
            StateHasChanged();
        }

        /// <summary>
        /// Represents the event occurs while closing popup.
        /// </summary>
        internal async Task OnPopupClose()
        {
            // Hiding the popup is left entirely to the browser script.
            await parent.InvokeMethod("sfBlazor.Schedule.moreEventPopupClose", parent.dataId, parent.DotnetObjectReference);
        }

        private async Task OnNavigationClick(DateTime currentDate)
        {
            // Dates outside the schedule's MinDate and MaxDate are ignored, and the popup stays
            // open.
            if (ScheduleUtils.IsMinMaxDate(currentDate.Date, parent.MinDate, parent.MaxDate))
            {
                await OnPopupClose();
                View view = View.Day;
                // Timeline views keep the timeline style: TimelineMonth and TimelineYear go to
                // TimelineMonth, other timeline views go to TimelineDay, and all other views go to
                // Day.
                if (parent.CurrentView.ToString().IndexOf("Timeline") != -1)
                {
                    view = parent.CurrentView == View.TimelineMonth || parent.CurrentView == View.TimelineYear ?
                        View.TimelineMonth : View.TimelineDay;
                }
                await parent.OnViewNavigate(currentDate, view);
            }
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            // Built once at initialization, so the localized close title is read only once.
            closeButtonAttributes = new Dictionary<string, object>
            {
                { "title", Localizer.GetText("Schedule_Close") },
                { "type", "button" },
                { "tabindex", "0" },
            };
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Nothing is rendered before the first click has filtered events.
            if (CurrentDayEvents == null)
            {
                return;
            }
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "e-more-event-popup");
            builder.AddAttribute(2, "role", "dialog");
            // The localized label template receives the long form of CurrentDate.
            builder.AddAttribute(3, "aria-label", string.Format(Localizer.GetText("Schedule_MoreEventPopupLabel"), Intl.GetDateFormat(CurrentDate, "dddd MMMM d, yyyy", null)));

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "e-more-event-header");

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "e-more-event-close e-control e-btn e-lib e-round e-icon-btn");
            builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnPopupClose));
            builder.AddMultipleAttributes(9, closeButtonAttributes);
            builder.AddMarkupContent(10, "<span class=\"e-icons e-close-icon e-btn-icon\"></span>");
            builder.CloseElement();

            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "e-more-event-date-header");
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "e-header-day");
            builder.AddContent(15, Intl.GetDateFormat(CurrentDate, "ddd", null));
            builder.CloseElement();
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "e-header-date e-navigate");
            builder.AddMultipleAttributes(18, navigateAttribute);
            // The lambda reads CurrentDate when it is clicked, so it always navigates to the date
            // currently shown.
            builder.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) => OnNavigationClick(CurrentDate)));
            builder.AddContent(20, Intl.GetDateFormat(CurrentDate.Day, null, null));
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();

            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "e-more-event-content");
            // Each event is rendered by a MoreEvent child component; an empty list shows the
            // localized empty-container text instead.
            if (CurrentDayEvents.Count > 0)
            {
                builder.OpenElement(23, "div");
                builder.AddAttribute(24, "class", "e-more-appointment-wrapper");
                foreach (AppointmentData<TValue> item in CurrentDayEvents)
                {
                    builder.OpenComponent<MoreEvent<TValue>>(25);
                    builder.AddComponentParameter(26, "Data", item);
                    builder.CloseComponent();
                }
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(27, "div");
                builder.AddAttribute(28, "class", "e-more-event-content");
                builder.AddContent(29, Localizer.GetText("Schedule_EmptyContainer"));
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.CloseElement();
        }

        #region Dependency Injection
        /// <summary>
        /// Gets or sets the injected Localizer.
        /// </summary>
        [Inject] private ISyncfusionStringLocalizer Localizer { get; set; }
        #endregion

    }
} 
