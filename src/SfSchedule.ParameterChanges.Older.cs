/*
 * Handles the scheduler's reactions to user and data changes: switching the active resource group,
 * reloading event data, saving an edited subject and dispatching appointment clicks. Each path
 * writes shared component state first, such as UIStateValues, ActiveViewOptions, ActiveEventData,
 * CurrentAction and the quick popup reference. Only then does it call user delegates, the CRUD
 * module or JavaScript through InvokeMethod. A click stores the clicked appointment in
 * ActiveEventData.Event, and SaveAppointment later reads it from there. Rendering is requested
 * explicitly with StateHasChanged, and Task.Yield lets a render or a popup close finish before the
 * next step runs.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Text.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Internal;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Spinner;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Schedule.Internal;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// The Scheduler is a fully-featured daily planner, easily configured to display and manage work schedules with multiple views.
    /// Represents the Blazor Schedule component, which visualize all the help you to create modern day planners.
    /// It has built-in support for day, week, work week, month, agenda, year, timeline day, timeline week, timeline Work week, and timeline month,
    /// It also supports for events recurrence, events grouping, crud operation, timezone and drag and drop.
    /// </summary>
    /// <typeparam name="TValue">Specifies the Scheduler data.</typeparam>
    /// <example>
    /// <code>
    /// <SfSchedule TValue="EventModel" EnableTimezone="true">
    ///        <ScheduleEventSettings DataSource="DataSource"></ScheduleEventSettings>
    ///        <ScheduleViews>
    ///            <ScheduleView Option="View.Day"></ScheduleView>
    ///            <ScheduleView Option="View.Week"></ScheduleView>
    ///        </ScheduleViews>
    ///    </SfSchedule>
    /// public class EventModel
    /// {
    ///     public int Id { get; set; }
    ///     public string Subject { get; set; }
    ///     public string Location { get; set; }
    ///     public DateTime StartTime { get; set; }
    ///     public DateTime EndTime { get; set; }
    ///     public bool IsAllDay { get; set; }
    ///     public string RecurrenceRule { get; set; }
    /// }
    /// </code>
    /// </example>
    public sealed partial class SfSchedule<TValue> : SfBaseComponent, ISchedule
    {
        /// <summary>
        /// Sets the active group index
        /// </summary>
        /// <param name="groupIndex">Specifies the group resource index</param>
        /// <returns></returns>
        private async Task SetActiveGroupIndexAsync(int groupIndex)
        {
            UIStateValues.GroupIndex = groupIndex;
            // ActiveViewOptions is recomputed only after GroupIndex has been updated, so the two
            // are set in this order.
            ActiveViewOptions = GetActiveViewOptions();
            // Force resource header and content to re-render with new group index immediately
            StateHasChanged();
            // Yield to allow render cycle to complete before invoking ActionCompleted
            await Task.Yield();

            // ActionCompleted fires with ResourceChange only after the yield, so handlers run
            // after the re-render was queued; without a bound handler the method ends here.
            if (Delegates?.ActionCompleted.HasDelegate == true)
            {
                await Delegates.ActionCompleted.InvokeAsync(new ActionEventArgs<TValue>()
                {
                    ActionType = ActionType.ResourceChange,
                    GroupIndex = groupIndex,
                    Cancel = false,
                });
            }
        }

        /// <summary>
        /// This method is used to refresh the events data in the scheduler
        /// </summary>
        /// <param name="isRefreshResource"></param>
        internal async Task RefreshEventDataAsync(bool isRefreshResource)
        {
            // When IsRefreshEvents is true, the open tooltip, EventsData and the more-events popup
            // list are kept; otherwise they are cleared before the view is reset.
            if (!IsRefreshEvents)
            {
                if (EventTooltipRef != null)
                {
                    await EventTooltipRef.Close();
                }
                EventsData?.Clear();
                MoreEventPopupRef?.CurrentDayEvents?.Clear();
            }
            SetActiveView();
            SetGroupAdaptive();
            // The resource collection is rebuilt only when resources exist and ResourceBase is not
            // null.
            if ((ScheduleResources?.Count > 0) && ResourceBase != null)
            {
                ResourceBase.SetResourceCollection();
                // The virtual-scroll position is reset only when the caller asks for a resource
                // refresh: the horizontal scroll flag goes to false, StartIndex to 0, and expanded
                // resources are cleared.
                if (ActiveViewOptions.AllowVirtualScrolling && isRefreshResource)
                {
                    ResourceBase.isHorizontalScroll = false;
                    ResourceBase.StartIndex = 0;
                    ResourceBase.ExpandedResources?.Clear();
                }
            }
            // InvokeAsync runs StateHasChanged on the renderer's dispatcher, so this method can be
            // awaited from callers that are not on the render context.
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// This method is used to save the event after content template double clicked event
        /// </summary>
        /// <param name="subject">Specifies the string</param>
        /// <returns></returns>
        internal async Task SaveAppointment(string subject)
        {
            // The new subject is written into the value returned by CloneData rather than straight
            // into ActiveEventData.Event, and that result is what gets saved.
            var actualData = ScheduleUtils.CloneData<TValue>(ActiveEventData.Event);
            ScheduleUtils.SetValue<object>(subject, EventFields.Subject, actualData);
            // An appointment counts as an occurrence whenever its RecurrenceRule is non-empty; a
            // null or empty rule saves with a null action.
            var isOccurrence = !string.IsNullOrEmpty(GetValue(EventFields.RecurrenceRule, actualData)?.ToString());
            // If an occurrence still carries its series id, for example Id 5 and RecurrenceID 5,
            // it gets the id returned by GetMaxEventId(0) before saving as EditOccurrence.
            if (isOccurrence && GetValue(EventFields.Id, actualData)?.ToString() == GetValue(EventFields.RecurrenceID, actualData)?.ToString())
            {
                ScheduleUtils.SetValue<object>(EventBase.GetMaxEventId(0), EventFields.Id, actualData);
            }
            await CrudModule?.SaveEvent(actualData, isOccurrence ? CurrentAction.EditOccurrence : null);
         }


        /// <summary>
        /// Invokes after event is created and handles the created event.
        /// </summary>
        /// <returns></returns>
        internal async Task InvokeCreated()
        {
            // Created is raised with null arguments and only when a handler is bound.
            if (Delegates?.Created.HasDelegate == true)
            {
                await Delegates.Created.InvokeAsync(null);
            }
        }
        /// <summary>
        /// This method triggers on event click based on settings and occurrence triggers the event editor and quickinfo in it.
        /// </summary>
        /// <param name="eventGuid">Specifies the Guid</param>
        /// <param name="isServerBinding">Specifies the bool</param>
        /// <param name="mouseArgs">Specifies the MouseEventArgs</param>
        /// <param name="groupIndex">Specifies the group resource index</param>
        /// <param name="invokeAlone">Specify to invoke the alone</param>
        /// <returns></returns>
        internal async Task InvokeEventClickAsync(Guid eventGuid, bool isServerBinding, MouseEventArgs mouseArgs, int groupIndex = 0, bool invokeAlone = false)
        {
            // While the alert window is visible the click is ignored entirely, and
            // CurrentEventGuid keeps its previous value.
            if (AlertWindowRef != null && AlertWindowRef.Visibility)
            {
                return;
            }
            CurrentEventGuid = eventGuid;
            var eventDetails = EventProcessed.FirstOrDefault(e => e.Guid == eventGuid);
            // For a guid missing from EventProcessed, CurrentEventGuid has already changed but
            // ActiveEventData and CurrentAction have not.
            if (eventDetails == null)
            {
                await Task.CompletedTask;
                return;
            }
			// The appointment and CurrentAction are set before OnEventClick runs, so the handler's
			// args carry this appointment.
			ActiveEventData.Event = eventDetails.ActualAppointment;
            var isCancelled = false;
			CurrentAction = CurrentAction.Save;
			if (Delegates?.OnEventClick.HasDelegate == true)
            {
                var args = new EventClickArgs<TValue>()
                {
                    Event = ActiveEventData.Event,
                    MouseEventArgs = mouseArgs,
                    GroupIndex = groupIndex
                };
                await Delegates.OnEventClick.InvokeAsync(args);
                isCancelled = args.Cancel;
                args = null;
            }

            // In tap-hold mode, each click toggles the guid in ActiveAppGuids, and the handler's
            // Cancel flag has no effect on this branch.
            if (QuickPopupRef != null && QuickPopupRef.IsTapHold)
            {
                if (QuickPopupRef.ActiveAppGuids.IndexOf(eventGuid) > -1)
                {
					QuickPopupRef.ActiveAppGuids.Remove(eventGuid);
					// Removing the last selected guid closes the popup and ends the click.
					if (QuickPopupRef.ActiveAppGuids.Count < 1)
					{
						await QuickPopupRef.OnPopupClose();
                        return;
                    }
					else
					{
                        QuickPopupRef.AppointmentData = EventProcessed.FirstOrDefault(e => QuickPopupRef.ActiveAppGuids.Contains(e.Guid));
                    }
                }
                else
                {
                    QuickPopupRef.ActiveAppGuids.Add(eventGuid);
                    QuickPopupRef.AppointmentData = eventDetails;
                }
                // The popup's EditContext is rebuilt from a timezone-processed clone of the
                // current AppointmentData after every toggle.
                QuickPopupRef.AppointmentContext = new EditContext(CrudModule.ProcessTimezone(ScheduleUtils.CloneData<TValue>(QuickPopupRef.AppointmentData.ActualAppointment)));
                QuickPopupRef.PopupType = "event";
                QuickPopupRef.CallStateHasChanged();
            }
            else if (invokeAlone && QuickPopupRef != null)
            {
                await QuickPopupRef.OnPopupClose();
            }
            else if (!isCancelled)
            {
                // Inline editing takes precedence over the quick info popup when both are enabled.
                if (AllowInline)
                {
                    // The script receives whether an event template is set, the guid as a string
                    // and the current subject.
                    await InvokeMethod("sfBlazor.Schedule.inlineEdit", dataId, "Event", ActiveViewOptions.EventTemplate != null, eventGuid.ToString(), isServerBinding, null, eventDetails.Subject.ToString());
                }
                else if (ShowQuickInfo)
                {
                    QuickPopupRef.AppointmentData = EventBase.NonGenericConversion(new List<TValue>() { eventDetails.ActualAppointment }).First();
                    // The quick info popup opens on a one-shot 200 ms timer; Elapsed runs off the
                    // render context and the returned task is discarded.
                    EventClickTimer = new Timer
                    {
                        Interval = 200,
                        AutoReset = false,
                    };
                    EventClickTimer.Elapsed += (s, e) =>
                    {
                        _ = InvokeMethod("sfBlazor.Schedule.quickInfoPopup", isServerBinding, dataId);
                    };
                    EventClickTimer.Start();
                }
            }
            // Close existing popups when event is cancelled
            else if (QuickPopupRef != null)
            {
                // In an in-process JS runtime, the yield lets the popup close finish before the
                // method returns.
                await QuickPopupRef.OnPopupClose();
                if (JSRuntime is IJSInProcessRuntime)
                {
                    // Yield to allow popup to close
                    await Task.Yield();
                }
            }
        }

    }
}
