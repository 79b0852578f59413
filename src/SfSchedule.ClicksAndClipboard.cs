/*
 * Handles the browser script's calls for a schedule: cell clicks, appointment clicks, double
 * clicks, tap holds and resize starts, plus the cut, copy and paste round trip. Most entry points
 * find the appointment in EventProcessed by its unique id and store it in ActiveEventData.Event.
 * They then set CurrentAction and raise the matching user event through Delegates, stopping if the
 * handler sets Cancel. A plain cell click fills the quick popup's EventData and opens the popup
 * after a one-shot 200 ms timer. A paste goes from JSON to the Paste event, then through time and
 * resource adjustment and new ids for copies, and ends in CrudModule add or save.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Timers;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Text.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Schedule.Internal;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Internal;

#nullable enable
namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// The Schedule component is a feature-rich and lightweight scheduling user interface with nested timezone support for day/week/work week/month/timelineDay/timelineWeek/timelineMonth/timelineYear(in Quarter, HalfYear, and Year view), agenda, and yearly view scheduling options.
    /// Schedule component also integrates and binds data to events through data binding.
    /// </summary>
    public sealed partial class SfSchedule<TValue> : Syncfusion.Blazor.SfBaseComponent, ISchedule
    {
        #region External Method
        /// <summary>
        /// Fills QuickPopupRef.EventData with a new TValue that holds resource values and the
        /// cell's start, end, all-day flag and default subject. It then makes ActiveEventData.Event
        /// refer to that same object, so OnCellQuickPopupOpen reports exactly what the popup will
        /// show. In adaptive mode it only asks the script to create the popup, and EventData is
        /// left as it was.
        /// </summary>
        private async Task UpdateCellDetails(CellClickEventArgs data)
        {
            if (IsAdaptive)
            {
                await base.InvokeMethod(
                    "sfBlazor.Schedule.createQuickPopup",
                    dataId,
                    null,
                    false,
                    false,
                    base.DotnetObjectReference
                ).ConfigureAwait(true);
            }
            else
            {
                // Resource values are seeded only when resource definitions exist; otherwise the
                // popup data starts as a bare TValue.
                if (ResourceBase != null && ResourceCollection?.Count > 0)
                {
                    // Without grouping, ResourceBase.SetResourceValues writes the resource fields
                    // onto the fresh object.
                    if (ActiveViewOptions!.Group!.Resources == null)
                    {
                        var resourceObj = Activator.CreateInstance<TValue>();
                        ResourceBase.SetResourceValues(resourceObj);
                        QuickPopupRef!.EventData = resourceObj;
                    }
                    else if (ActiveViewOptions.Group.Resources.Length != 0 && ResourceBase.LastResourceLevel?.Count > 0)
                    {
                        // In the group-adaptive layout the active group comes from UIStateValues,
                        // not the clicked cell. The caller's data.GroupIndex is overwritten so
                        // later code sees the same group.
                        if (UIStateValues.IsGroupAdaptive && EnableAdaptiveUI)
                        {
                            data.GroupIndex = UIStateValues.GroupIndex;
                        }
                        QuickPopupRef!.GroupIndex = data.GroupIndex;
                        var resource = GetResourceByIndex(data.GroupIndex);
                        // The popup's data starts from the clicked group's GroupData, so the time
                        // and subject values below are written over a record that already carries
                        // that group's resource fields.
                        QuickPopupRef.EventData = resource.GroupData!;
                    }
                    else
                    {
                        // Grouping is configured but has no resources or no last level, so no
                        // resource values can be taken.
                        QuickPopupRef!.EventData = Activator.CreateInstance<TValue>();
                    }
                }
                else
                {
                    QuickPopupRef!.EventData = Activator.CreateInstance<TValue>();
                }
                // Values are written through the field names in EventFields, so TValue needs
                // properties under those names for them to land.
                ScheduleUtils.SetValue(data.StartTime, EventFields.StartTime!, QuickPopupRef!.EventData);
                ScheduleUtils.SetValue(data.EndTime, EventFields.EndTime!, QuickPopupRef.EventData);
                ScheduleUtils.SetValue(data.IsAllDay, EventFields.IsAllDay!, QuickPopupRef.EventData);
                // When no default subject is configured, the popup's subject text is cleared and
                // the Subject field on the data is left unset.
                if (EventSettings!.ScheduleField!.FieldSubject!.Default != null)
                {
                    QuickPopupRef.SubjectValue = EventSettings.ScheduleField.FieldSubject.Default;
                    ScheduleUtils.SetValue(EventSettings.ScheduleField.FieldSubject.Default, EventFields.Subject!, QuickPopupRef.EventData);
                }
                else
                {
                    QuickPopupRef.SubjectValue = string.Empty;
                }
                ActiveEventData!.Event = QuickPopupRef.EventData;
            }
        }

        /// <summary>
        /// Raises OnPopupOpen with Type CellPopup and the data built by UpdateCellDetails. It
        /// prepares the popup and switches CurrentAction to Add only when the handler leaves Cancel
        /// false. It runs from the cell click timer's callback.
        /// </summary>
        private async Task OnCellQuickPopupOpen()
        {
            if (QuickPopupRef == null)
            {
                return;
            }
            // OpenQuickInfoPopup raises OnPopupOpen and shows the cell popup unless it is cancelled.
            await ((ISchedule)this).OpenQuickInfoPopup().ConfigureAwait(true);
            this.CurrentAction = CurrentAction.Add;
        }

        /// <summary>
        /// Opens a new event editor window using the specified cell click arguments and event GUID.
        /// </summary>
        /// <param name="args">The cell click event arguments containing information about the clicked cell. If null, no action is performed.</param>
        /// <param name="eventGuid">The unique identifier of the event to be edited. Can be null if editing a new event.</param>
        /// <returns>A task that represents the asynchronous operation of opening the event editor window.</returns>
        [JSInvokable]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public async Task OpenNewEventWindow(CellClickEventArgs? args, Guid? eventGuid = null)
        {
            // Opens the editor in Add mode for a cell. When eventGuid matches a processed
            // appointment, that appointment's start, end and all-day flag replace the cell's, so
            // the new event copies its timing.
            if (args != null)
            {
                var appointment = EventProcessed?.FirstOrDefault(x => x.UniqueId.Equals(eventGuid));
                if (appointment != null)
                {
                    args.StartTime = appointment.StartTime;
                    args.EndTime = appointment.EndTime;
                    // IsAllDay is nullable, and a matched appointment must have it set, because
                    // .Value throws when it is empty.
                    args.IsAllDay = appointment.IsAllDay!.Value;
                }
                await OnOpenEditor(args, "Add").ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Receives notification that the click event is triggered in the schedule cell and updates the event details.
        /// </summary>
        /// <param name="data">The information about the click event in the cells.</param>
        /// <returns>A task that represents the asynchronous operation of triggering the cell click event.</returns>
        [JSInvokable]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public async Task TriggerCellClick(CellClickEventArgs? data)
        {
            if (data != null)
            {
                // SpecifyKind only relabels the kind without shifting the clock value, so a 09:00
                // cell stays 09:00 but counts as local time.
                data.StartTime = DateTime.SpecifyKind(data.StartTime, DateTimeKind.Local);
                data.EndTime = DateTime.SpecifyKind(data.EndTime, DateTimeKind.Local);
                // ActiveCellData is the same object as data. Cancel set by the user handler and
                // the TimelineYear clamping below are therefore both visible through it.
                ActiveCellData = data;
                this.CurrentAction = CurrentAction.Add;
                // The user handler sees the times before any TimelineYear clamping is applied.
                await SfBaseUtils.InvokeEvent<CellClickEventArgs>(Delegates?.OnCellClick, ActiveCellData!).ConfigureAwait(true);
                if (CurrentView == View.TimelineYear)
                {
                    // Clamping applies only in TimelineYear with resource grouping and outside the
                    // group-adaptive layout.
                    if (ActiveViewOptions!.Group?.Resources?.Length > 0 && !UIStateValues.IsGroupAdaptive)
                    {
                        // Start moves to MinDate only when it is earlier and falls in the same
                        // month and year. With MinDate on the 10th, a click on the 1st of that
                        // month starts at MinDate. A click in an earlier month keeps its start and
                        // is left to the range check below.
                        if (data.StartTime < MinDate)
                        {
                            if (data.StartTime.Month == MinDate.Month)
                            {
                                if (data.StartTime.Year == MinDate.Year)
                                {
                                    data.StartTime = MinDate;
                                }
                            }
                        }
                        // End is clamped to MaxDate whenever it runs past it, with no month or
                        // year condition.
                        if (data.EndTime > MaxDate)
                        {
                            data.EndTime = MaxDate;
                        }
                    }
                }
                // Only the start's date is checked against the range; time of day and the end time
                // play no part.
                if (!ScheduleUtils.IsMinMaxDate(data.StartTime.Date, MinDate, MaxDate))
                {
                    return;
                }
                // Cancel set in the OnCellClick handler stops all further handling.
                if (!data.Cancel)
                {
                    // Inline editing takes precedence: when it is enabled, no quick popup or
                    // agenda refresh happens for a cell click.
                    if (AllowInline)
                    {
                        // Stays empty when there are no resources, so the script receives an empty
                        // color.
                        string timelineColor = string.Empty;
                        var appointmentData = new AppointmentData<TValue>();
                        if (ResourceBase != null && ResourceCollection?.Count > 0)
                        {
                            // With grouping, the color comes from the clicked group's data.
                            // Without it, a temporary object is built that carries the first id of
                            // the last resource level's data source.
                            if (ActiveViewOptions!.Group!.Resources?.Length > 0)
                            {
                                var resource = GetResourceByIndex(data.GroupIndex);
                                appointmentData.ActualAppointment = resource.GroupData;
                            }
                            else
                            {
                                var eventObj = Activator.CreateInstance<TValue>();
                                var lastResource = ResourceCollection.Last();
                                // The last resource level must have at least one data source item,
                                // because First() throws on an empty source.
                                ScheduleUtils.SetValue(GetObject(lastResource.IdField!, lastResource.DataSource.First())!, lastResource.Field!, eventObj);
                                appointmentData!.ActualAppointment = eventObj;
                            }
                            timelineColor = ResourceColor(appointmentData);
                        }
                        // The script gets the "Cell" mode, whether an event template is set, and
                        // the resource color for the inline editor.
                        await base.InvokeMethod(
                            "sfBlazor.Schedule.inlineEdit",
                            dataId,
                            "Cell",
                            ActiveViewOptions!.EventTemplate is not null,
                            null,
                            false,
                            timelineColor
                        ).ConfigureAwait(true);
                    }
                    else if (CurrentView == View.MonthAgenda)
                    {
                        // In MonthAgenda, any open quick popup is closed first, then the view
                        // reloads its list for the clicked date.
                        if (ActiveView != null)
                        {
                            if (QuickPopupRef != null)
                            {
                                await QuickPopupRef.OnPopupClose().ConfigureAwait(true);
                            }
                            await ActiveView.DataReady(null, data.StartTime).ConfigureAwait(true);
                        }
                    }
                    else
                    {
                        // When quick info or adding is turned off, the cell is only marked as
                        // selected and no popup data is built.
                        if (!(ShowQuickInfo && EventSettings!.AllowAdding))
                        {
                            await base.InvokeMethod(
                                "sfBlazor.Schedule.addSelectedClass",
                                dataId,
                                base.DotnetObjectReference
                            ).ConfigureAwait(true);
                            return;
                        }
                        // A new one-shot timer is created on every click and stored in
                        // CellClickTimer. The popup opens 200 ms after the click rather than
                        // immediately.
                        CellClickTimer = new Timer
                        {
                            Interval = 200,
                            AutoReset = false
                        };
                        // Popup data is filled before the timer starts, so OnCellQuickPopupOpen
                        // reads the finished values when the timer fires.
                        await UpdateCellDetails(data).ConfigureAwait(true);
                        // Elapsed runs on a thread-pool thread. InvokeAsync moves the popup work
                        // back onto the component's dispatcher so it can touch component state and
                        // render.
                        CellClickTimer.Elapsed += new ElapsedEventHandler(async (sender, e) =>
                        {
                            try
                            {
                                await InvokeAsync(async () =>
                                {
                                    await OnCellQuickPopupOpen().ConfigureAwait(true);
                                }).ConfigureAwait(true);
                            }
                            catch (System.ObjectDisposedException){ } //this exception is thrown by .Net core when inside the below call back, the await next lines is executed after the popup has been closed and disposed.
                        });
                        CellClickTimer.Start();
                    }
                }
            }
        }

        /// <summary>
        /// Gets the serialized details of the events that match the specified unique identifiers.
        /// </summary>
        /// <param name="eventGuid">The unique identifiers of the events.</param>
        /// <returns>A task that represents the asynchronous operation and returns the JSON string of the matching editable events.</returns>
        [JSInvokable]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public async Task<string> GetEventDetailsByGuidsAsync(string[] eventGuid)
        {
            // Readonly appointments are excluded because includeReadonly is false. The matching
            // records are serialized with the component's JsonOptions.
            return JsonSerializer.Serialize(await GetSelectedEventsFromGuid(eventGuid, false).ConfigureAwait(true), JsonOptions);
        }

        /// <summary>
        /// Maps id strings to the stored ActualAppointment records in the order given. Each string
        /// must equal UniqueId.ToString() exactly, case included. Unknown ids are skipped, readonly
        /// ones are skipped unless includeReadonly is true, and a null array yields an empty list.
        /// </summary>
        private async Task<List<TValue>> GetSelectedEventsFromGuid(string[] eventGuid, bool includeReadonly)
        {
            var selectedEvents = new List<TValue>();
            if (eventGuid != null)
            {
                foreach (var guid in eventGuid)
                {
                    var appointment = EventProcessed!.FirstOrDefault(x => x.UniqueId.ToString().Equals(guid, System.StringComparison.Ordinal));
                    if (appointment != null && (includeReadonly || !appointment.IsReadonly))
                    {
                        // The stored record itself is added, not a copy.
                        selectedEvents.Add(appointment.ActualAppointment!);
                    }
                }
            }
            return selectedEvents;
        }

        /// <summary>
        /// Triggers the paste action in Schedule component.
        /// </summary>
        /// <param name="pastedData">The JSON string of data that is being pasted.</param>
        /// <param name="cellDetails">The information about the clicked cell on which the click action is triggered.</param>
        /// <param name="isCut">Determines whether the pasted data is being cut (true) or copied (false).</param>
        /// <returns>A task that represents the asynchronous operation of processing the paste action.</returns>
        [JSInvokable]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public async Task ProcessPasteAsync(string pastedData, CellClickEventArgs? cellDetails, bool isCut)
        {
            // Data starts as an empty list, so the Paste handler still receives a list when the
            // text cannot be parsed as appointments.
            var pasteEventArgs = new PasteEventArgs<TValue>
            {
                ClipboardText = pastedData,
                Data = new List<TValue>(),
                Cancel = false
            };
            try
            {
                pasteEventArgs.Data = JsonSerializer.Deserialize<List<TValue>>(pastedData, JsonOptions)!;
            }
            catch (JsonException)
            {
                // Invalid or non-schedule payload — deliver an empty Data list to user event.
            }
            // The handler may replace Data or set Cancel before anything is changed in the
            // schedule.
            await SfBaseUtils.InvokeEvent<PasteEventArgs<TValue>>(Delegates?.Paste, pasteEventArgs).ConfigureAwait(true);
            if (!pasteEventArgs.Cancel)
            {
                // Only the first item is inspected. Both values are null when the list is empty.
                var initStart = pasteEventArgs.Data.Count > 0 ? (DateTime?)GetValue(EventFields.StartTime!, pasteEventArgs.Data.First()) : null;
                var initEnd = pasteEventArgs.Data.Count > 0 ? (DateTime?)GetValue(EventFields.EndTime!, pasteEventArgs.Data.First()) : null;
                // Pasting stops when the first item has no usable times (both MinValue or both
                // null) or when no target cell was given.
                if ((initStart == DateTime.MinValue && initEnd == DateTime.MinValue) ||
                    (initStart == null && initEnd == null) ||
                    cellDetails == null)
                {
                    return;
                }
                await ProcessEventData(pasteEventArgs, cellDetails, isCut).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Moves the pasted items onto the target cell. Each item has its RecurrenceID cleared, its
        /// times adjusted to the view and, for a non-zero group index, its resource fields
        /// overwritten with the target group's values. PrepareEventData then shifts the items and
        /// renumbers copies. A cut is saved as an update and a copy is added as new events.
        /// </summary>
        private async Task ProcessEventData(PasteEventArgs<TValue> pasteEventArgs, CellClickEventArgs cellDetails, bool isCut)
        {
            var cloneData = new List<TValue>();
            // The cell times are relabelled as local, mirroring the Unspecified kind set before
            // the cell was sent to the script in ProcessPasteAction.
            cellDetails.StartTime = DateTime.SpecifyKind(cellDetails.StartTime, DateTimeKind.Local);
            cellDetails.EndTime = DateTime.SpecifyKind(cellDetails.EndTime, DateTimeKind.Local);
            // Only a grouped view resolves the cell's resource, so items pasted without grouping
            // keep their own resource values.
            var resource = ActiveViewOptions.Group?.Resources?.Length > 0 ? GetResourceByIndex(cellDetails.GroupIndex) : null;
            // The items are changed in place, and the lambda returns each changed item into
            // cloneData.
            cloneData = [.. pasteEventArgs.Data.Select(item =>
            {
                // The item's own all-day flag is read before AdjustPastedEventTime overwrites it.
                // A missing value counts as false.
                var isAllDay = (bool)(GetValue(EventFields.IsAllDay!, item) ?? false);
                ScheduleUtils.SetValue<object>(null!, EventFields.RecurrenceID!, item);
                AdjustPastedEventTime(item, cellDetails.IsAllDay, isAllDay, cellDetails);
                if (resource != null && resource.GroupData != null)
                {
                    foreach (var level in ResourceCollection!)
                    {
                        // Every resource level's field is copied from the target group's data, so
                        // the item moves to that group at every level.
                        ScheduleUtils.SetValue(GetValue(level.Field!, resource.GroupData)!, level.Field!, item);
                    }
                }
                return item;
            })];
            var eventData = PrepareEventData(cloneData, cellDetails, isCut);
            if (isCut)
            {
                // A cut keeps its ids, so saving updates the existing records. A copy gets fresh
                // ids and is added.
                await (CrudModule?.SaveEvents(eventData, CurrentAction.Save)).ConfigureAwait(true);
            }
            else
            {
                await (CrudModule?.AddEvents(eventData)).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// isAllDay is the target cell's flag and itemIsAllDay is the pasted item's own. In Day,
        /// Week or WorkWeek with TimeScale enabled, a paste onto an all-day cell lasts one day from
        /// the original start. An all-day item pasted onto a timed cell becomes midnight plus the
        /// cell's length, and the item then takes the cell's flag. Elsewhere an all-day item keeps
        /// its flag and is moved to midnight with its duration preserved.
        /// </summary>
        private void AdjustPastedEventTime(TValue? eventItem, bool isAllDay, bool itemIsAllDay, CellClickEventArgs cellDetails)
        {
            var sDate = (DateTime)GetValue(EventFields.StartTime!, eventItem!)!;
            var eDate = (DateTime)GetValue(EventFields.EndTime!, eventItem!)!;
            var isTimelineView = ActiveViewOptions!.TimeScale!.Enable;
            if ((CurrentView == View.Day || CurrentView == View.Week || CurrentView == View.WorkWeek) && isTimelineView)
            {
                if (isAllDay && eventItem != null)
                {
                    // The end is measured from the original start, so a 10:00 start gets an end of
                    // 10:00 the next day.
                    ScheduleUtils.SetValue(sDate.AddDays(1), EventFields.EndTime!, eventItem);
                }
                else if (itemIsAllDay && eventItem != null)
                {
                    ScheduleUtils.SetValue(sDate.Date, EventFields.StartTime!, eventItem);
                    // For a 30-minute cell, an all-day item becomes 00:00 to 00:30 on its own
                    // date. PrepareEventData moves it to the cell afterwards.
                    var addHours = cellDetails.EndTime - cellDetails.StartTime;
                    ScheduleUtils.SetValue(sDate.Date.Add(addHours), EventFields.EndTime!, eventItem);
                }
                if (eventItem != null)
                {
                    ScheduleUtils.SetValue(cellDetails.IsAllDay, EventFields.IsAllDay!, eventItem);
                }
            }
            else if (itemIsAllDay && eventItem != null)
            {
                ScheduleUtils.SetValue(true, EventFields.IsAllDay!, eventItem);
                ScheduleUtils.SetValue(sDate.Date, EventFields.StartTime!, eventItem);
                // The duration is taken before the start moves. For example, 08:00 to 08:00 the
                // next day is 24 hours and becomes 00:00 to 00:00 the next day.
                var addHours = eDate - sDate;
                ScheduleUtils.SetValue(sDate.Date.Add(addHours), EventFields.EndTime!, eventItem);
            }
        }

        /// <summary>
        /// The milliseconds by which a pasted item moves: from the first copied item's start to the
        /// start of the target cell.
        /// </summary>
        private static double CalculateTotalDuration(TValue eventData, CellClickEventArgs eventDetails, DateTime initialEventTime)
        {
            return (eventDetails.StartTime - initialEventTime).TotalMilliseconds;
        }

        /// <summary>
        /// Shifts each item by the millisecond offset from CalculateTotalDuration, using the first
        /// item's already adjusted start as the reference. For copies it also assigns sequential
        /// ids starting at the value GetMaxEventId returns. Items with a recurrence rule keep their
        /// times.
        /// </summary>
        private List<TValue> PrepareEventData(List<TValue> selectedEventData, CellClickEventArgs eventDetails, bool isCut)
        {
            // The list is never empty here, because ProcessPasteAsync returns before this point
            // when there are no items.
            var initialEventTime = (DateTime)GetValue(EventFields.StartTime!, selectedEventData.First())!;
            // The maximum id must convert to an int under the invariant culture, otherwise Convert
            // throws.
            int maxEventId = Convert.ToInt32(EventBase!.GetMaxEventId(0), CultureInfo.InvariantCulture);
            return [.. selectedEventData.Select((events, index) =>
            {
                var duration = CalculateTotalDuration(events, eventDetails, initialEventTime);
                var rule = GetValue(EventFields.RecurrenceRule!, events)?.ToString();
                if (string.IsNullOrEmpty(rule))
                {
                    var sDate = (DateTime)GetValue(EventFields.StartTime!, events)!;
                    var eDate = (DateTime)GetValue(EventFields.EndTime!, events)!;
                    // Start and end move by the same amount, so each item's duration is unchanged.
                    ScheduleUtils.SetValue(sDate.AddMilliseconds(duration), EventFields.StartTime!, events);
                    ScheduleUtils.SetValue(eDate.AddMilliseconds(duration), EventFields.EndTime!, events);
                }
                if (!isCut)
                {
                    // If GetMaxEventId returns 12 and three items are copied, they get ids 12, 13
                    // and 14 in list order.
                    ScheduleUtils.SetValue<object>(maxEventId + index, EventFields.Id!, events);
                }
                return events;
            })];
        }

        private async Task ProcessCutCopyAction(bool isCut, TValue? copiedData)
        {
            // The script receives the cut flag, the copied record and the .NET reference it needs
            // to call back later.
            await base.InvokeMethod(
                "sfBlazor.Schedule.processCutCopyAction",
                dataId,
                isCut,
                copiedData!,
                DotnetObjectReference
            ).ConfigureAwait(true);
        }

        private async Task ProcessPasteAction(CellClickEventArgs? cellData)
        {
            // Kinds are set to Unspecified before the cell goes to the script, and
            // ProcessEventData relabels them as Local when they return.
            cellData!.StartTime = DateTime.SpecifyKind(cellData.StartTime, DateTimeKind.Unspecified);
            cellData.EndTime = DateTime.SpecifyKind(cellData.EndTime, DateTimeKind.Unspecified);
            await base.InvokeMethod(
                "sfBlazor.Schedule.processPasteAction",
                dataId,
                cellData,
                DotnetObjectReference
            ).ConfigureAwait(true);
        }

        /// <summary>
        /// Receives notification that the click event is triggered in the schedule appointment, and update the event details.
        /// </summary>
        /// <param name="eventGuid">The id for the corresponding click event.</param>
        /// <param name="mouseArgs">The mouse information on click event.</param>
        /// <param name="groupIndex">The group index on which the click event was triggered.</param>
        /// <param name="invokeAlone">Acts as trigger to call otherevents.</param>
        /// <param name="isServerBinding">Indicates whether server-side data binding is being used.</param>
        /// <returns>A task that represents the asynchronous operation of triggering the event click event.</returns>
        [JSInvokable]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public async Task TriggerEventClick(Guid eventGuid, MouseEventArgs mouseArgs, int groupIndex, bool invokeAlone = false, bool isServerBinding = false)
        {
            // CurrentEventGuid is recorded even when the click is ignored below.
            CurrentEventGuid = eventGuid;
            if (EventProcessed == null)
            {
                return;
            }
            var appointmentData = EventProcessed.FirstOrDefault(x => x.UniqueId.Equals(eventGuid));
            // There is no quick popup for an unknown appointment, a readonly schedule, a readonly
            // appointment, or an event template combined with QuickInfoOnSelectionEnd. In those
            // cases any pending event click timer is closed.
            if (appointmentData == null
                || Readonly
                || appointmentData.IsReadonly
                || (ActiveViewOptions!.EventTemplate != null && QuickInfoOnSelectionEnd)
            )
            {
                EventClickTimer?.Close();
                await Task.CompletedTask.ConfigureAwait(true);
                return;
            }
            ActiveEventData!.Event = appointmentData!.ActualAppointment;
            var args = new EventClickArgs<TValue>() { Event = appointmentData.ActualAppointment!, MouseEventArgs = mouseArgs, GroupIndex = groupIndex};
            CrudModule?.ProcessTimezone(args.Event, true);
            this.CurrentAction = CurrentAction.Save;
            await SfBaseUtils.InvokeEvent<EventClickArgs<TValue>>(Delegates?.OnEventClick, args).ConfigureAwait(true);
            // Readonly is checked again after the user handler. With server binding this check is
            // skipped.
            if (!isServerBinding && appointmentData.IsReadonly)
            {
                return;
            }
            // The popup is suppressed when quick info is off, when adding is disabled (this
            // applies to existing appointments too), or when invokeAlone is set.
            if (!ShowQuickInfo || !EventSettings!.AllowAdding || invokeAlone)
            {
                args.Cancel = true;
            }
            if (args.Cancel)
            {
                // A cancelled click opens nothing; as for a refused click, any pending event click
                // timer is closed.
                EventClickTimer?.Close();
            }
            else
            {
                // Any open popup is closed before the new one opens. In the in-process runtime,
                // Task.Yield gives the close a turn to render first.
                if (QuickPopupRef != null && !isServerBinding)
                {
                    await QuickPopupRef.OnPopupClose().ConfigureAwait(true);
                    if (base.JSRuntime as IJSInProcessRuntime is not null)
                    {
                        await Task.Yield();
                    }
                }
                if (AllowInline)
                {
                    // Inline editing replaces the quick popup, as in OnEventClick: the script puts
                    // an input on the subject and calls SaveInlineAppointment.
                    EventFields.ResourceFields!.Data = EventFields.ResourceFields.PrevData = appointmentData.ActualAppointment!;
                    EventFields.ResourceFields.GroupIndex = groupIndex;
                    await InvokeMethod("sfBlazor.Schedule.inlineEdit", dataId, "Event", ActiveViewOptions!.EventTemplate != null, eventGuid.ToString(), isServerBinding, null, appointmentData.Subject).ConfigureAwait(true);
                    return;
                }

                await OnEventQuickPopupOpen(eventGuid, false, isServerBinding).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Receives notification that the double click event is triggered in the schedule appointment and opens the event editor.
        /// </summary>
        /// <param name="eventGuid">The unique identifier of the double clicked event.</param>
        /// <param name="mouseArgs">The mouse event arguments containing information about the double click.</param>
        /// <param name="groupIndex">The group index on which the double click event was triggered.</param>
        /// <returns>A task that represents the asynchronous operation of triggering the event double click event.</returns>
        [JSInvokable]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public async Task TriggerEventDoubleClick(Guid eventGuid, MouseEventArgs mouseArgs, int groupIndex)
        {
            // A pending event click timer is closed so that a double click does not also run its
            // single click action.
            EventClickTimer?.Close();
            CurrentEventGuid = eventGuid;
            var appointmentData = EventProcessed!.FirstOrDefault(x => x.UniqueId.Equals(eventGuid));
            if (appointmentData == null || Readonly || appointmentData.IsReadonly)
            {
                await Task.CompletedTask.ConfigureAwait(true);
                return;
            }
            ActiveEventData!.Event = appointmentData!.ActualAppointment;
            // The handler gets a clone, so its changes reach the editor through args.Event but not
            // ActiveEventData.Event.
            var args = new EventClickArgs<TValue>() { Event = ScheduleUtils.CloneData(ActiveEventData.Event!), MouseEventArgs = mouseArgs, GroupIndex = groupIndex};
            CrudModule!.ProcessTimezone(args.Event, true, true, true);
            this.CurrentAction = CurrentAction.Save;
            await SfBaseUtils.InvokeEvent<EventClickArgs<TValue>>(Delegates?.OnEventDoubleClick, args).ConfigureAwait(true);
            if (args.Cancel)
            {
                return;
            }
            if (QuickPopupRef != null)
            {
                await QuickPopupRef.OnPopupClose().ConfigureAwait(true);
                if (base.JSRuntime as IJSInProcessRuntime is not null)
                {
                    await Task.Yield();
                }
            }
            // Editing is checked only after the user event has run and the popup has closed, so
            // both still happen when editing is disabled.
            if (!EventSettings!.AllowEditing)
            {
                return;
            }
            // In Agenda and TimelineYear, the script highlights the double-clicked appointment.
            if (CurrentView == View.Agenda || CurrentView == View.TimelineYear)
            {
                await base.InvokeMethod(
                    "sfBlazor.Schedule.addSelectedEventClass",
                    dataId,
                    eventGuid,
                    DotnetObjectReference
                ).ConfigureAwait(true);
            }
            // A non-recurring appointment opens the editor with the handler's clone. A recurring
            // one shows the alert window of type RecurrenceEdit instead.
            if (string.IsNullOrEmpty(appointmentData.RecurrenceRule))
            {
                await OpenEditorAsync(args.Event!, CurrentAction.Save).ConfigureAwait(true);
            }
            else
            {
                AlertWindowRef!.WindowType = "RecurrenceEdit";
                AlertWindowRef.CallStateHasChanged();
            }
        }

        /// <summary>
        /// Opens the event editor popup after the tap hold action.
        /// </summary>
        /// <param name="eventGuid">The unique identifier of the event to be edited.</param>
        /// <param name="isTapHold">Indicates whether the action was triggered by a tap and hold gesture.</param>
        /// <returns>A task that represents the asynchronous operation of opening the event editor popup.</returns>
        [JSInvokable]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public async Task OnTapHold(Guid eventGuid, bool isTapHold)
        {
            CurrentEventGuid = eventGuid;
            if (QuickPopupRef == null)
            {
                return;
            }
            // The popup's appointment and its active id list are set to this single appointment
            // before it opens.
            QuickPopupRef.AppointmentData = EventProcessed!.FirstOrDefault(x => x.UniqueId.Equals(eventGuid));
            if (QuickPopupRef.AppointmentData == null)
            {
                return;
            }
            ActiveEventData!.Event = QuickPopupRef.AppointmentData!.ActualAppointment;
            QuickPopupRef.ActiveAppGuids = [eventGuid];
            this.CurrentAction = CurrentAction.Save;
            await OnEventQuickPopupOpen(eventGuid, isTapHold).ConfigureAwait(true);
        }

        /// <summary>
        /// Opens the quick popup for an existing appointment. With server binding and no match, it
        /// runs CrudModule.ExecuteCommand and looks the appointment up again. The popup gets a
        /// clone with its times written back, parsed into an object for the OnPopupOpen handler.
        /// Timezone processing runs only when the handler does not cancel.
        /// </summary>
        private async Task OnEventQuickPopupOpen(Guid eventGuid, bool isTapHold = false, bool isServerBinding = false)
        {
            // The event popup of ISchedule.OpenEditor raises OnPopupOpen and shows the popup for
            // the appointment, unless it is cancelled.
            QuickPopupRef.AppointmentData = EventProcessed?.FirstOrDefault(x => x.UniqueId.Equals(eventGuid));
            if (QuickPopupRef.AppointmentData == null)
            {
                return;
            }

            await ((ISchedule)this).OpenEditor(eventGuid, isTapHold, isServerBinding).ConfigureAwait(true);
            // Only the tap hold gesture adds the selected style to the appointment.
            if (isTapHold)
            {
                await InvokeMethod("sfBlazor.Schedule.addSelectedEventClass", dataId, eventGuid, DotnetObjectReference).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Writes start and end into appointmentData and converts them to the appointment's
        /// timezones only when isCrud is true. Conversion needs both timezone fields to be
        /// non-null, with at least one non-empty. A start zone with a null end zone therefore skips
        /// conversion.
        /// </summary>
        private void SetUpdatedTime(DateTime actualStartTime, DateTime actualEndTime, TValue appointmentData, bool isCrud = false)
        {
            var eventStartTime = actualStartTime;
            var eventEndTime = actualEndTime;
            var startTimezone = GetValue(EventFields.StartTimezone!, appointmentData)?.ToString();
            var endTimezone = GetValue(EventFields.EndTimezone!, appointmentData)?.ToString();
            var isAllDay = Convert.ToBoolean(GetValue(EventFields.IsAllDay!, appointmentData), CultureInfo.InvariantCulture);
            if (isCrud && startTimezone != null && endTimezone != null)
            {
                if (!string.IsNullOrEmpty(startTimezone) || !string.IsNullOrEmpty(endTimezone))
                {
                    // The end converts with the zone arguments swapped, so each time is taken from
                    // its own field's zone.
                    eventStartTime = EventBase!.ConvertTimeToAppointmentTimezone(actualStartTime, startTimezone, endTimezone, isCrud, isAllDay);
                    eventEndTime = EventBase!.ConvertTimeToAppointmentTimezone(actualEndTime, endTimezone, startTimezone, isCrud, isAllDay);
                }
            }
            if (appointmentData != null)
            {
                ScheduleUtils.SetValue(eventStartTime, EventFields.StartTime!, appointmentData);
                ScheduleUtils.SetValue(eventEndTime, EventFields.EndTime!, appointmentData);
            }
        }

        /// <summary>
        /// Handles the resize start event triggered by the user initiating resize operations.
        /// </summary>
        /// <param name="resizeArgs">The resize case arguments containing information about the ResizeStart action.</param>
        /// <param name="eventGuid">The unique identifier of the event being resized.</param>
        /// <returns>A task that represents the asynchronous operation of resize start and returns a dictionary containing eventdata.</returns>
        [JSInvokable]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public async Task<Dictionary<string, object?>> OnResizeStart(ResizeEventArgs<TValue>? resizeArgs, Guid eventGuid)
        {
            // Returns the arguments under "resizeEventArgs" and, for a found appointment, its
            // times under "startTime" and "endTime". Null arguments give an empty dictionary. An
            // unknown id cancels the resize and returns only the arguments.
            var data = new Dictionary<string, object?>();
            if (resizeArgs != null)
            {
                var eventData = EventProcessed!.FirstOrDefault(x => x.UniqueId.Equals(eventGuid));
                if (eventData == null)
                {
                    resizeArgs.Cancel = true;
                    data.Add("resizeEventArgs", resizeArgs);
                    await Task.CompletedTask.ConfigureAwait(true);
                    return data;
                }
                this.CurrentAction = CurrentAction.Save;
                // The handler and ActiveEventData share a clone of the appointment rather than the
                // stored record.
                ActiveEventData!.Event = ScheduleUtils.CloneData(eventData!.ActualAppointment);
                resizeArgs.Data = ActiveEventData.Event;
                // The handler sees the times as local values.
                resizeArgs.StartTime = DateTime.SpecifyKind(eventData!.StartTime, DateTimeKind.Local);
                resizeArgs.EndTime = DateTime.SpecifyKind(eventData!.EndTime, DateTimeKind.Local);
                await SfBaseUtils.InvokeEvent<ResizeEventArgs<TValue>>(Delegates?.OnResizeStart, resizeArgs).ConfigureAwait(true);
                // The returned times come from the stored appointment as Unspecified values, so
                // changes the handler makes to StartTime or EndTime do not reach them.
                data.Add("startTime", DateTime.SpecifyKind(eventData!.StartTime, DateTimeKind.Unspecified));
                data.Add("endTime", DateTime.SpecifyKind(eventData!.EndTime, DateTimeKind.Unspecified));
                data.Add("resizeEventArgs", resizeArgs);
            }
            return data;
        }
        #endregion External Method
    }
}
#nullable disable
