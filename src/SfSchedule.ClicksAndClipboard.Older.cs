/*
 * Handles clicks, clipboard work and the start of drag and resize for the Schedule, mostly in
 * methods the browser script calls through JS interop. A paste goes from ProcessPasteAsync (parse
 * the clipboard JSON, raise Paste) to ProcessEventData (re-time each item and set its resource
 * fields from the target cell's group). PrepareEventData then shifts times and assigns ids, and
 * the CRUD module saves a cut or adds a copy. Cell clicks, double clicks, tap-holds, drags and
 * resizes all write the event being worked on into ActiveEventData.Event and most set
 * CurrentAction to Save. Drag and resize starts return plain dictionaries of times and arguments
 * to the script, with Unspecified kind.
 */
#pragma warning disable
using System;
using System.Buffers;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Internal;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Spinner;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Schedule.Internal;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// The Schedule component is a form of planner that displays events corresponding to a single
    /// or multiple calendars. It visualizes in separate view modes and allows the user to manage
    /// the events.
    /// </summary>
    /// <typeparam name="TValue">Specifies the type of event data item</typeparam>
    public sealed partial class SfSchedule<TValue> : SfBaseComponent, ISchedule
    {
        /// <summary>
        /// Builds the new-event template the quick popup shows for a clicked cell. The template's
        /// resource values depend on how grouping is configured, and its start, end and all-day
        /// values are copied from the cell.
        /// </summary>
        private async Task UpdateCellDetails(CellClickEventArgs data)
        {
            if (IsAdaptive)
            {
                // In adaptive mode the popup is created on the client, and no event data is built
                // or made active here.
                await InvokeMethod("sfBlazor.Schedule.createQuickPopup", new object[] { dataId, null, false, false, DotnetObjectReference });
            }
            else
            {
                if (ResourceBase != null)
                {
                    if (ResourceCollection?.Count > 0)
                    {
                        // Resources exist but the active view is not grouped, so a fresh instance
                        // is filled with resource values by SetResourceValues.
                        if (ActiveViewOptions.Group.Resources == null)
                        {
                            TValue eventData = Activator.CreateInstance<TValue>();
                            ResourceBase.SetResourceValues(eventData);
                            QuickPopupRef.EventData = eventData;
                        }
                        else if (ActiveViewOptions.Group.Resources.Length == 0 || !(ResourceBase.LastResourceLevel?.Count > 0))
                        {
                            QuickPopupRef.EventData = Activator.CreateInstance<TValue>();
                        }
                        else
                        {
                            // In the grouped adaptive UI, the group index sent with the click is
                            // replaced by the group currently shown.
                            if (UIStateValues.IsGroupAdaptive && EnableAdaptiveUI)
                            {
                                data.GroupIndex = UIStateValues.GroupIndex;
                            }
                            QuickPopupRef.GroupIndex = data.GroupIndex;
                            ResourceDetails<TValue> currentResource = GetResourceByIndex(data.GroupIndex);
                            // The group's GroupData object becomes the template. ProcessEventData
                            // reads resource field values from the same GroupData, so this object
                            // is where a group's resource values come from.
                            QuickPopupRef.EventData = currentResource.GroupData;
                        }

                    }
                    else
                    {
                        QuickPopupRef.EventData = Activator.CreateInstance<TValue>();
                    }
                }
                else
                {
                    QuickPopupRef.EventData = Activator.CreateInstance<TValue>();
                }

                // These three writes apply whichever branch chose the template. The clicked cell
                // decides the event's times and all-day flag.
                ScheduleUtils.SetValue(data.StartTime, EventFields.StartTime, QuickPopupRef.EventData);
                ScheduleUtils.SetValue(data.EndTime, EventFields.EndTime, QuickPopupRef.EventData);
                ScheduleUtils.SetValue(data.IsAllDay, EventFields.IsAllDay, QuickPopupRef.EventData);
                // A configured subject default fills both the popup's subject text and the event.
                // Otherwise the popup's subject text is reset to empty.
                if (EventSettings.ScheduleField.FieldSubject.Default != null)
                {
                    QuickPopupRef.SubjectValue = EventSettings.ScheduleField.FieldSubject.Default;
                    ScheduleUtils.SetValue(EventSettings.ScheduleField.FieldSubject.Default, EventFields.Subject, QuickPopupRef.EventData);
                }
                else
                {
                    QuickPopupRef.SubjectValue = string.Empty;
                }
                // The active event and the popup data are the same object, so later edits through
                // either one are seen by the other.
                ActiveEventData.Event = QuickPopupRef.EventData;
            }
        }

        /// <summary>
        /// Get the event details for the specified GUIDs
        /// </summary>
        /// <param name="eventGuid">Event GUIDs for which the data to be retrieved</param>
        /// <returns>Returns string</returns>
        [JSInvokable]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public async Task<string> GetEventDetailsByGuidsAsync(string[] eventGuid)
        {
            // Passes includeReadonly as false, so read-only events are left out of the JSON. A
            // null array serializes as an empty list.
            var result = await GetSelectedEventsFromGuid(eventGuid, false);

            return JsonSerializer.Serialize(result, JsonOptions);
        }

        /// <summary>
        /// Resolves each GUID by a linear scan of EventProcessed, keeping the input order. Unknown
        /// GUIDs are skipped and a repeated GUID adds the same appointment twice.
        /// </summary>
        private async Task<List<TValue>> GetSelectedEventsFromGuid(string[] eventGuid, bool includeReadonly)
        {
            List<TValue> selectedData = new List<TValue>();
            if (eventGuid != null)
            {
                foreach (string guid in eventGuid)
                {
                    // Matches on the string form of UniqueId with ordinal comparison. The caller's
                    // text must equal Guid.ToString() exactly, which is lowercase and hyphenated.
                    AppointmentData<TValue> eventItem = EventProcessed.FirstOrDefault(x => x.UniqueId.ToString().Equals(guid, StringComparison.Ordinal));
                    if (eventItem != null && (includeReadonly || !eventItem.IsReadonly))
                    {
                        selectedData.Add(eventItem.ActualAppointment);
                    }
                }
            }

            return selectedData;
        }

        /// <summary>
        /// Method invoked when pasting data in another location.
        /// </summary>
        /// <param name="pastedData">Pasted data from clipboard as a string.</param>
        /// <param name="cellDetails">Hovered over cell details.</param>
        /// <param name="isCut">Represents whether the paste action is triggered from cut action or not.</param>
        /// <returns>Returns void</returns>
        [JSInvokable]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public async Task ProcessPasteAsync(string pastedData, CellClickEventArgs cellDetails, bool isCut)
        {
            // Data starts as an empty list, so a clipboard text that does not parse still reaches
            // the Paste handler with its raw ClipboardText and no items.
            PasteEventArgs<TValue> pasteArgs = new PasteEventArgs<TValue>() { ClipboardText = pastedData, Data = new List<TValue>(), Cancel = false };

            // Text that is not a JSON array of TValue, such as plain text from another program,
            // throws JsonException. The exception is swallowed here so the Paste event still
            // fires.
            try
            {
                pasteArgs.Data = JsonSerializer.Deserialize<List<TValue>>(pastedData, JsonOptions);
            }
            catch (JsonException)
            {
            }

            // The Paste handler may cancel, or may replace Data with its own items before they are
            // placed.
            await SfBaseUtils.InvokeEvent(Delegates?.Paste, pasteArgs);

            // The JSON literal null deserializes to a null list. That case, a cancelled event and
            // an empty list all end the paste here.
            if (pasteArgs.Cancel || pasteArgs.Data == null || pasteArgs.Data.Count == 0)
            {
                return;
            }
            // Only the first item is checked, and its start and end values must be DateTime. The
            // paste is dropped when both equal DateTime.MinValue, or when no target cell was
            // given.
            bool isStartTimeDefault = (DateTime)GetValue(EventFields.StartTime, pasteArgs.Data[0]) == DateTime.MinValue;
            bool isEndTimeDefault = (DateTime)GetValue(EventFields.EndTime, pasteArgs.Data[0]) == DateTime.MinValue;

            if ((isStartTimeDefault && isEndTimeDefault) || cellDetails == null)
            {
                return;
            }

            await ProcessEventData(pasteArgs, cellDetails, isCut);
        }

        private async Task ProcessEventData(PasteEventArgs<TValue> pasteEventArgs, CellClickEventArgs cellDetails, bool isCut)
        {
            // ProcessPasteAction sent the cell times as Unspecified, so they are relabelled as
            // Local on their way back without changing the clock reading.
            cellDetails.StartTime = DateTime.SpecifyKind(cellDetails.StartTime, DateTimeKind.Local);
            cellDetails.EndTime = DateTime.SpecifyKind(cellDetails.EndTime, DateTimeKind.Local);

            // A target group is resolved only in a grouped view with resources and a non-empty
            // last level. Otherwise resource fields keep their pasted values.
            ResourceDetails<TValue> resource = ActiveViewOptions?.Group?.Resources?.Length > 0 && ResourceBase?.LastResourceLevel?.Count > 0 ? GetResourceByIndex(cellDetails.GroupIndex) : null;

            List<TValue> editData = pasteEventArgs.Data.Select(item =>
            {
                // A missing or null IsAllDay counts as false.
                bool isAllDay = (bool)(GetValue(EventFields.IsAllDay, item) ?? false);
                // Each pasted item has its RecurrenceID cleared before it is placed.
                ScheduleUtils.SetValue<object>(null, EventFields.RecurrenceID, item);
                // The target cell's all-day flag is passed as isAllDay, and the item's own flag as
                // itemIsAllDay.
                AdjustPastedEventTime(item, cellDetails.IsAllDay, isAllDay, cellDetails);
                if (resource != null && resource.GroupData != null)
                {
                    // Every resource level's field is copied from the group data into the item, so
                    // the pasted event lands in the group of the target cell.
                    foreach (Resource level in ResourceCollection)
                    {
                        ScheduleUtils.SetValue(GetValue(level.Field, resource.GroupData), level.Field, item);
                    }
                }

                return item;
            }).ToList();

            // Times are shifted only after every item has been adjusted. PrepareEventData anchors
            // on the first item's adjusted start.
            List<TValue> saveData = PrepareEventData(editData, cellDetails, isCut);

            // A cut saves the items as edits of existing events and keeps their ids. A copy adds
            // them as new events with the fresh ids from PrepareEventData.
            if (isCut)
            {
                await CrudModule?.SaveEvents(saveData, CurrentAction.Save);
            }
            else
            {
                await CrudModule?.AddEvents(saveData);
            }
        }

        /// <summary>
        /// Both item times are read before any write, so every calculation below uses the item's
        /// original values.
        /// </summary>
        private void AdjustPastedEventTime(TValue eventItem, bool isAllDay, bool itemIsAllDay, CellClickEventArgs cellDetails)
        {
            DateTime itemStartTime = (DateTime)GetValue(EventFields.StartTime, eventItem);
            DateTime itemEndTime = (DateTime)GetValue(EventFields.EndTime, eventItem);
            bool isTimeScaleEnabled = ActiveViewOptions.TimeScale.Enable;


            // Day, Week and WorkWeek with a time scale have a separate all-day row. In these views
            // the target cell's all-day flag decides the result.
            if ((CurrentView == View.Day || CurrentView == View.Week || CurrentView == View.WorkWeek) && isTimeScaleEnabled)
            {
                // An item pasted into the all-day row keeps its start and ends one day later. For
                // example, 09:00–11:00 becomes 09:00 to 09:00 on the next day.
                if (isAllDay && eventItem != null)
                {
                    ScheduleUtils.SetValue(itemStartTime.AddDays(1), EventFields.EndTime, eventItem);
                }
                else if (itemIsAllDay && eventItem != null)
                {
                    // An all-day item dropped on a timed cell starts at midnight and takes the
                    // cell's length. With a 10:00–10:30 cell, it becomes 00:00–00:30 on its own
                    // date.
                    ScheduleUtils.SetValue(itemStartTime.Date, EventFields.StartTime, eventItem);
                    TimeSpan timeDifference = cellDetails.EndTime - cellDetails.StartTime;
                    DateTime newEndDateTime = itemStartTime.Date.Add(timeDifference);
                    ScheduleUtils.SetValue(newEndDateTime, EventFields.EndTime, eventItem);
                }

                if (eventItem != null)
                {
                    // After either case the item takes the cell's all-day flag, so an all-day item
                    // pasted into a timed cell stops being all-day.
                    ScheduleUtils.SetValue(cellDetails.IsAllDay, EventFields.IsAllDay, eventItem);
                }
            }
            else
            {
                // In other views only all-day items change. They keep their length but start at
                // midnight, so 09:00–17:00 becomes 00:00–08:00 with IsAllDay set to true.
                if (itemIsAllDay && eventItem != null)
                {
                    ScheduleUtils.SetValue(true, EventFields.IsAllDay, eventItem);
                    ScheduleUtils.SetValue(itemStartTime.Date, EventFields.StartTime, eventItem);
                    TimeSpan timeDifference = itemEndTime - itemStartTime;
                    DateTime newEndDateTime = itemStartTime.Date.Add(timeDifference);
                    ScheduleUtils.SetValue(newEndDateTime, EventFields.EndTime, eventItem);
                }
            }
        }

        /// <summary>
        /// The list is never empty here, because ProcessPasteAsync returns early on an empty Data
        /// list. The first item's start is the anchor that CalculateTotalDuration measures each
        /// item against.
        /// </summary>
        private List<TValue> PrepareEventData(List<TValue> selectedEventData, CellClickEventArgs eventDetails, bool isCut)
        {
            DateTime initialEventTime = (DateTime)GetValue(EventFields.StartTime, selectedEventData[0]);
            // The id value must convert to Int32. If GetMaxEventId returns 10, a copy of three
            // items gets ids 10, 11 and 12.
            int maxEventId = Convert.ToInt32(EventBase.GetMaxEventId(0), CultureInfo.InvariantCulture);
            
            return selectedEventData.Select((events, index) =>
            {
                // The offset is computed for every item but applied only to items without a
                // recurrence rule. It is added as milliseconds to both start and end, so each item
                // keeps its length.
                var totalDuration = CalculateTotalDuration(events, eventDetails, initialEventTime);

                if (string.IsNullOrEmpty(GetValue(EventFields.RecurrenceRule, events)?.ToString()))
                {
                    DateTime eventStartTime = (DateTime)GetValue(EventFields.StartTime, events);
                    DateTime eventEndTime = (DateTime)GetValue(EventFields.EndTime, events);

                    ScheduleUtils.SetValue(eventStartTime.AddMilliseconds(totalDuration), EventFields.StartTime, events);
                    ScheduleUtils.SetValue(eventEndTime.AddMilliseconds(totalDuration), EventFields.EndTime, events);
                }

                if (!isCut)
                {
                    // Ids are assigned only for a copy. A cut keeps each item's original id so
                    // SaveEvents can match the existing events.
                    ScheduleUtils.SetValue<object>(maxEventId + index, EventFields.Id, events);
                }

                return events;
            }).ToList();
        }

        private async Task ProcessCutCopyAction(bool isCut, TValue copiedData)
        {
            // Sends the cut or copied event to the client script. The script calls
            // ProcessPasteAsync back with the clipboard text when the user pastes.
            await InvokeMethod("sfBlazor.Schedule.processCutCopyAction", new object[] { dataId, isCut, copiedData, DotnetObjectReference });
        }

        private async Task ProcessPasteAction(CellClickEventArgs cellData)
        {
            // Both times are set to Unspecified kind before the cell data goes to the script, so
            // the clock reading is sent as is. ProcessEventData sets them back to Local.
            cellData.StartTime = DateTime.SpecifyKind(cellData.StartTime, DateTimeKind.Unspecified);
            cellData.EndTime = DateTime.SpecifyKind(cellData.EndTime, DateTimeKind.Unspecified);

            await InvokeMethod("sfBlazor.Schedule.processPasteAction", new object[] { dataId, cellData, DotnetObjectReference });
        }


        /// <summary>
        /// This method is triggered when event double click is detected, to invoke event double click event
        /// </summary>
        /// <param name="eventGuid">Represent the event GUID</param>
        /// <param name="mouseArgs">Data that contains information about the cursors position</param>
        /// <param name="groupIndex">Represents the resource group index</param>
        /// <returns>Returns void</returns>
        [JSInvokable]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public async Task TriggerEventDoubleClick(Guid eventGuid, MouseEventArgs mouseArgs, int groupIndex)
        {
            // Stops any pending EventClickTimer before the double click is handled.
            EventClickTimer?.Close();
            
            CurrentEventGuid = eventGuid;
            AppointmentData<TValue> appointment = EventProcessed.FirstOrDefault(x => x.UniqueId.Equals(eventGuid));

            // An unknown GUID, a read-only Scheduler or a read-only event ends the call before
            // OnEventDoubleClick is raised.
            if (appointment == null || Readonly || appointment.IsReadonly)
            {
                await Task.CompletedTask;
                return;
            }

            ActiveEventData.Event = appointment.ActualAppointment;
            // The handler receives a clone, and the editor is later opened with that same clone.
            // Changes the handler makes to args.Event therefore reach the editor, while the stored
            // appointment is left untouched.
            EventClickArgs<TValue> args = new EventClickArgs<TValue>()
            {
                Event = ScheduleUtils.CloneData(ActiveEventData.Event),
                MouseEventArgs = mouseArgs,
                GroupIndex = groupIndex
            };
            CrudModule.ProcessTimezone(args.Event, true, true, true);
            CurrentAction = CurrentAction.Save;
            await SfBaseUtils.InvokeEvent(Delegates?.OnEventDoubleClick, args);
            if (args.Cancel)
            {
                return;
            }

            // The quick popup is closed first. With an in-process JS runtime, yielding lets that
            // close take effect before the editor opens.
            if (QuickPopupRef != null)
            {
                await QuickPopupRef.OnPopupClose();
                if (JSRuntime is IJSInProcessRuntime)
                {
                    await Task.Yield();
                }
            }


            // With editing disabled, the handler has already run and the popup has closed, but no
            // editor opens.
            if (!EventSettings.AllowEditing)
            {
                return;
            }

            // Call JS interop method to add selected event class for Agenda and TimelineYear view.
            if (CurrentView == View.Agenda || CurrentView == View.TimelineYear)
            {
                await InvokeMethod("sfBlazor.Schedule.addSelectedEventClass", new object[] { dataId, eventGuid, DotnetObjectReference });
            }

            // A non-recurring event opens the editor directly. A recurring one shows the
            // RecurrenceEdit alert window instead.
            if (string.IsNullOrEmpty(appointment.RecurrenceRule))
            {
                await OpenEditorAsync(args.Event, CurrentAction.Save);
            }
            else
            {
                AlertWindowRef.WindowType = "RecurrenceEdit";
                AlertWindowRef.CallStateHasChanged();
            }
        }

        /// <summary>
        /// Invokes while tap la long press on an event on mobile devices
        /// </summary>
        /// <param name="eventGuid">Specifies the event GUID</param>
        /// <param name="isTapHold">Represents whether the method has been invoked by long press or not</param>
        /// <returns>Returns void</returns>
        [JSInvokable]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public async Task OnTapHold(Guid eventGuid, bool isTapHold)
        {
            // CurrentEventGuid is recorded even when there is no quick popup or the GUID matches
            // no event.
            CurrentEventGuid = eventGuid;
            if (QuickPopupRef == null)
            {
                return;
            }
            AppointmentData<TValue> tapHoldAppointment = EventProcessed.FirstOrDefault(x => x.UniqueId.Equals(eventGuid));
            if (tapHoldAppointment == null)
            {
                return;
            }
            // The tapped appointment becomes both the popup's data and the active event. It is the
            // only entry in ActiveAppGuids.
            QuickPopupRef.AppointmentData = tapHoldAppointment;
            ActiveEventData.Event = QuickPopupRef.AppointmentData.ActualAppointment;
            QuickPopupRef.ActiveAppGuids = new List<Guid> { eventGuid };
            CurrentAction = CurrentAction.Save;
            await OnEventQuickPopupOpen(eventGuid, isTapHold, false);
        }

        /// <summary>
        /// Times are converted only for CRUD calls where both timezone fields are non-null and at
        /// least one of them is non-empty. In every other case the given times are written as they
        /// are.
        /// </summary>
        private void SetUpdatedTime(DateTime actualStartTime, DateTime actualEndTime, TValue appointmentData, bool isCrud = false)
        {
            DateTime updatedStartTime = actualStartTime;
            DateTime updatedEndTime = actualEndTime;
            string startTimezone = GetValue(EventFields.StartTimezone, appointmentData)?.ToString();
            string endTimezone = GetValue(EventFields.EndTimezone, appointmentData)?.ToString();
            // A missing IsAllDay value converts to false.
            bool isAllDay = Convert.ToBoolean(GetValue(EventFields.IsAllDay, appointmentData), CultureInfo.InvariantCulture);
            if (isCrud && startTimezone != null && endTimezone != null)
            {
                if (!string.IsNullOrEmpty(startTimezone) || !string.IsNullOrEmpty(endTimezone))
                {
                    // The start and end conversions pass the two timezones in opposite order. Each
                    // time is converted with its own field's timezone first.
                    updatedStartTime = EventBase.ConvertTimeToAppointmentTimezone(actualStartTime, startTimezone, endTimezone, isCrud, isAllDay);
                    updatedEndTime = EventBase.ConvertTimeToAppointmentTimezone(actualEndTime, endTimezone, startTimezone, isCrud, isAllDay);
                }
            }
            if (appointmentData != null)
            {
                ScheduleUtils.SetValue(updatedStartTime, EventFields.StartTime, appointmentData);
                ScheduleUtils.SetValue(updatedEndTime, EventFields.EndTime, appointmentData);
            }
        }

        /// <summary>
        /// Invokes while resizing the event on begins
        /// </summary>
        /// <param name="resizeArgs">Holds the resize event arguments</param>
        /// <param name="eventGuid">Represents the event GUID</param>
        /// <returns>Returns Task</returns>
        [JSInvokable]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public async Task<Dictionary<string, object>> OnResizeStart(ResizeEventArgs<TValue> resizeArgs, Guid eventGuid)
        {
            // The returned dictionary goes back to the script. If the GUID is unknown, it holds
            // only the cancelled resize arguments.
            Dictionary<string, object> data = new Dictionary<string, object>();
            if (resizeArgs != null)
            {
                AppointmentData<TValue> eventData = EventProcessed.FirstOrDefault(x => x.UniqueId.Equals(eventGuid));
                if (eventData == null)
                {
                    resizeArgs.Cancel = true;
                    data.Add("resizeEventArgs", resizeArgs);
                    await Task.CompletedTask;
                    return data;
                }

                CurrentAction = CurrentAction.Save;
                // The handler works on a clone, so edits made during the resize do not touch the
                // stored appointment.
                ActiveEventData.Event = ScheduleUtils.CloneData(eventData.ActualAppointment);
                resizeArgs.Data = ActiveEventData.Event;
                resizeArgs.StartTime = DateTime.SpecifyKind(eventData.StartTime, DateTimeKind.Local);
                resizeArgs.EndTime = DateTime.SpecifyKind(eventData.EndTime, DateTimeKind.Local);
                await SfBaseUtils.InvokeEvent(Delegates?.OnResizeStart, resizeArgs);
                // These times come from the stored appointment after the handler ran, so the
                // handler cannot change them. Only the returned resizeArgs carries its edits.
                data.Add("startTime", DateTime.SpecifyKind(eventData.StartTime, DateTimeKind.Unspecified));
                data.Add("endTime", DateTime.SpecifyKind(eventData.EndTime, DateTimeKind.Unspecified));
                data.Add("resizeEventArgs", resizeArgs);
            }

            return data;
        }

        /// <summary>
        /// Invokes while dragging the event on begins
        /// </summary>
        /// <param name="dragArgs">Holds the drag event arguments</param>
        /// <param name="eventGuid">Represents the event GUID</param>
        /// <param name="eventGuids">Represents the event GUIDs</param>
        /// <returns>Returns Task</returns>
        [JSInvokable]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public async Task<Dictionary<string, object>> OnDragStart(DragEventArgs<TValue> dragArgs, Guid eventGuid, Guid[] eventGuids)
        {
            // Yields before doing any work.
            await Task.Yield();
            Dictionary<string, object> data = new Dictionary<string, object>();
            if (dragArgs != null)
            {
                AppointmentData<TValue> eventData = EventProcessed.FirstOrDefault(x => x.UniqueId.Equals(eventGuid));
                if (eventData == null)
                {
                    dragArgs.Cancel = true;
                    data.Add("dragEventArgs", dragArgs);
                    await Task.CompletedTask;
                    return data;
                }

                CurrentAction = CurrentAction.Save;
                // DraggedData is reset on every drag start, so data from an earlier drag does not
                // remain.
                DraggedData = new List<TValue>();
                ActiveEventData.Event = ScheduleUtils.CloneData(eventData.ActualAppointment);
                dragArgs.Data = ActiveEventData.Event;
                dragArgs.StartTime = DateTime.SpecifyKind(eventData.StartTime, DateTimeKind.Local);
                dragArgs.EndTime = DateTime.SpecifyKind(eventData.EndTime, DateTimeKind.Local);
                List<AppointmentData<TValue>> eventsData = new List<AppointmentData<TValue>>();
                // SelectedData is built only when GUIDs are given. Unknown GUIDs are skipped, and
                // each found event is cloned for the handler.
                if (eventGuids != null && eventGuids.Length > 0)
                {
                    dragArgs.SelectedData = new List<TValue>();
                    foreach (Guid appGuid in eventGuids)
                    {
                        AppointmentData<TValue> appointmentData = EventProcessed.FirstOrDefault(x => x.UniqueId.Equals(appGuid));
                        if (appointmentData == null)
                        {
                            continue;
                        }
                        eventsData.Add(appointmentData);
                        dragArgs.SelectedData.Add(ScheduleUtils.CloneData(appointmentData.ActualAppointment));
                    }
                }
                await SfBaseUtils.InvokeEvent(Delegates?.OnDragStart, dragArgs);
                GenerateData(data, eventData);
                data.Add("dragEventArgs", dragArgs);
                // The dragged items are kept when the handler leaves navigation enabled, or in a
                // lazy-loaded, virtually scrolled grouped view. If the handler cleared
                // SelectedData, the single dragged Data is kept instead.
                if (dragArgs.Navigation.Enable || (ActiveViewOptions != null && ActiveViewOptions.EnableLazyLoading && ActiveViewOptions.AllowVirtualScrolling && ActiveViewOptions.Group.Resources?.Length > 0))
                {
                    DraggedData = dragArgs.SelectedData ?? new List<TValue> { dragArgs.Data };
                }

                // A selectedData entry is added only when at least one selected GUID resolved. It
                // uses the same key layout as the main event entry.
                if (eventsData.Count > 0)
                {
                    List<Dictionary<string, object>> selectedData = new List<Dictionary<string, object>>();
                    foreach (AppointmentData<TValue> appointmentData in eventsData)
                    {
                        Dictionary<string, object> appointmentsData = new Dictionary<string, object>();
                        GenerateData(appointmentsData, appointmentData);
                        selectedData.Add(appointmentsData);
                    }
                    data.Add("selectedData", selectedData);
                }
            }

            return data;
        }

        /// <summary>
        /// Writes times as Unspecified, and adds the isAllDay key only when the appointment has a
        /// value for it.
        /// </summary>
        private static void GenerateData(Dictionary<string, object> data, AppointmentData<TValue> eventData)
        {
            data.Add("startTime", DateTime.SpecifyKind(eventData.StartTime, DateTimeKind.Unspecified));
            data.Add("endTime", DateTime.SpecifyKind(eventData.EndTime, DateTimeKind.Unspecified));
            if (eventData.IsAllDay != null)
            {
                data.Add("isAllDay", eventData.IsAllDay);
            }
            data.Add("guid", eventData.UniqueId);
        }

        /// <summary>
        /// Converts a list of strings into an array of the same type as toObject. toObject supplies
        /// only the target type and its contents are ignored. For example, int[] with ["1","2"]
        /// gives {1, 2}. Types other than int[], string[], Guid[] and long[] return null, and text
        /// that does not parse throws.
        /// </summary>
        private static object GetResourceValue(List<string> targetList, object toObject)
        {
            object result = null;
            int[] intArray = toObject as int[];
            string[] stringArray = toObject as string[];
            Guid[] guidArray = toObject as Guid[];
            long[] longArray = toObject as long[];
            if (intArray != null)
            {
                result = Array.ConvertAll(targetList.ToArray(), int.Parse );
            }

            if (stringArray != null)
            {
                result = targetList.ToArray();
            }

            if (guidArray != null)
            {
                result = Array.ConvertAll(targetList.ToArray(), Guid.Parse);
            }

            if (longArray != null)
            {
                result = Array.ConvertAll(targetList.ToArray(), long.Parse);
            }

            return result;
        }

        private void UpdateData(DateTime startTime, DateTime endTime, bool isAllDay, TValue eventData)
        {
            // isCrud is true, so timezone conversion applies when the event carries timezone
            // fields. The all-day flag is written after the times.
            SetUpdatedTime(startTime, endTime, eventData, true);
            ScheduleUtils.SetValue(isAllDay, EventFields.IsAllDay, eventData);
        }
    }
}
