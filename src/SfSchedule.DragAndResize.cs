/*
 * Handles the calls the browser script makes into the scheduler: drag start and stop, resize stop,
 * agenda scrolling, inline add and save, header and button navigation, and tool command execution.
 * Drag and resize handlers find the touched appointment in EventProcessed by its Guid, write the
 * new times and resource values into its ActualAppointment or a clone of it, raise the user's
 * event, and, unless it is cancelled, pass the result to CrudModule. OnDragStart fills
 * DraggedData, which OnDragStop uses to rebuild appointments it can no longer find in
 * EventProcessed, so the start call must come first. Appointments with a recurrence rule go
 * through overlap and occurrence checks and may be saved with a new id as an edited occurrence.
 * The inline handlers share EventFields.ResourceFields.Data and PrevData with the inline editing
 * flow and clear them when they finish.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Syncfusion.Blazor.Internal;
using global::System.Linq.Expressions;
using System.ComponentModel;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System.Diagnostics.CodeAnalysis;
using Syncfusion.Blazor.Schedule.Internal;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Inputs;

#nullable enable
#pragma warning disable
namespace Syncfusion.Blazor.Schedule
{
    /// <summary>Represents the Blazor Schedule component.</summary>
    ////<typeparam name="TValue">TValue is the only applicable for static Schedule to bind your event data <see cref="Syncfusion.Blazor.Schedule.AppointmentData"/>.</typeparam>
    /// <example>
    /// <para><b>Schedule Component</b></para>
    /// <para>The following example demonstrates the simple schedule component using static datasource.</para>
    ///  <code>
    ///    @using Syncfusion.Blazor.Schedule
    ///     &lt;SfSchedule TValue="AppointmentData"&gt;&lt;/SfSchedule&gt;
    /// </code>
    /// </example>
    public sealed partial class SfSchedule<TValue> : SfBaseComponent, ISchedule
    {
        /// <summary>
        /// Invoked from JavaScript when user initiates a drag action.
        /// </summary>
        /// <param name="dragArgs">Drag event arguments.</param>
        /// <param name="eventGuid">Unique identifier of the dragged appointment.</param>
        /// <param name="eventGuids">Unique identifiers of all selected appointments.</param>
        /// <returns>Information about the drag action.</returns>
        [JSInvokable]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public async Task<Dictionary<string, object?>?> OnDragStart(DragEventArgs<TValue>? dragArgs, Guid eventGuid, Guid[]? eventGuids)
        {
            // Yields once, so the rest of the handler runs as a continuation after the interop
            // call has been dispatched.
            await Task.Yield();
            var data = new Dictionary<string, object?>();
            // A null dragArgs returns an empty dictionary with no drag arguments in it.
            if (dragArgs != null)
            {
                AppointmentData<TValue>? eventData = EventProcessed.FirstOrDefault(x => x.UniqueId.Equals(eventGuid));
                // If the Guid matches no processed appointment, the drag is cancelled and only the
                // cancelled arguments are returned, with no time or guid entries.
                if (eventData == null)
                {
                    dragArgs.Cancel = true;
                    data.Add("dragEventArgs", dragArgs);
                    await Task.CompletedTask.ConfigureAwait(true);
                    return data;
                }
                // DraggedData is reset here and refilled only in the navigation or lazy-loading
                // case below, so a list from an earlier drag never reaches OnDragStop.
                CurrentAction = CurrentAction.Save;
                DraggedData = new List<TValue>();
                // The drag works on a clone, so the user's handler can change dragArgs.Data
                // without touching the stored appointment.
                ActiveEventData.Event = ScheduleUtils.CloneData<TValue>(eventData.ActualAppointment);
                dragArgs.Data = ActiveEventData.Event;
                // The handler sees Local times, while the reply dictionary built by GenerateData
                // carries the same times with Unspecified kind.
                dragArgs.StartTime = DateTime.SpecifyKind(eventData.StartTime, DateTimeKind.Local);
                dragArgs.EndTime = DateTime.SpecifyKind(eventData.EndTime, DateTimeKind.Local);
                List<AppointmentData<TValue>?> eventsData = new List<AppointmentData<TValue>?>();
                // Each selected Guid is resolved and cloned into SelectedData in order, and
                // eventsData keeps the matching processed entries in the same order for the
                // selectedData reply.
                if (eventGuids is { Length: > 0 })
                {
                    dragArgs.SelectedData = new List<TValue>();
                    foreach (Guid appGuid in eventGuids)
                    {
                        AppointmentData<TValue>? p = EventProcessed.FirstOrDefault(x => x.UniqueId.Equals(appGuid));
                        if (p == null)
                        {
                            continue;
                        }
                        eventsData.Add(p);
                        dragArgs.SelectedData.Add(ScheduleUtils.CloneData<TValue>(p!.ActualAppointment));
                    }
                }

                // The user's handler runs before the reply is built, so its changes to dragArgs,
                // such as Cancel or Navigation, are what the script receives.
                await SfBaseUtils.InvokeEvent<DragEventArgs<TValue>>(Delegates?.OnDragStart, dragArgs).ConfigureAwait(true);
                GenerateData(data, eventData);
                data.Add("dragEventArgs", dragArgs);
                // DraggedData is kept only when drag navigation is enabled, or when lazy loading
                // and virtual scrolling are both on with resource grouping. OnDragStop falls back
                // to this list when the dropped Guid is no longer found in EventProcessed.
                if (dragArgs.Navigation.Enable || ActiveViewOptions != null && ActiveViewOptions.EnableLazyLoading && ActiveViewOptions.AllowVirtualScrolling && ActiveViewOptions.Group.Resources?.Length > 0)
                {
                    // The whole selection is preferred, and a single drag is wrapped as a one-item
                    // list.
                    List<TValue> eventCollection = dragArgs.SelectedData ?? new List<TValue> { dragArgs.Data };
                    DraggedData = eventCollection;
                }

                // For a multi-selection, the reply gains a selectedData list with one time,
                // all-day and guid dictionary per selected appointment, in selection order.
                if (eventsData.Count > 0)
                {
                    List<Dictionary<string, object?>> appointments = new();
                    foreach (AppointmentData<TValue>? data1 in eventsData)
                    {
                        Dictionary<string, object?> selectedEventData = new();
                        GenerateData(selectedEventData, data1);
                        appointments.Add(selectedEventData);
                    }
                    data.Add("selectedData", appointments);
                }
            }
            return data;
        }

#pragma warning disable CA1307
#pragma warning disable CA1305
        /// <summary>
        /// Writes the appointment's start, end, optional all-day flag and Guid into the reply under
        /// the keys the script reads. Times get Unspecified kind, so no Local or UTC marker goes
        /// with them. The isAllDay key is left out when the flag is null. Dictionary.Add throws on
        /// a repeated key, so each call needs a dictionary that does not hold these keys yet.
        /// </summary>
        private static void GenerateData(Dictionary<string, object?> data, AppointmentData<TValue>? eventData)
        {
            data.Add("startTime", DateTime.SpecifyKind(eventData!.StartTime, DateTimeKind.Unspecified));
            data.Add("endTime", DateTime.SpecifyKind(eventData.EndTime, DateTimeKind.Unspecified));
            if (eventData.IsAllDay != null)
            {
                data.Add("isAllDay", eventData.IsAllDay);
            }

            data.Add("guid", eventData.UniqueId);
        }

        /// <summary>
        /// Turns the string ids gathered by CombineGroupedIndices into an array of the element type
        /// the appointment's resource field already holds, picked by testing toObject against int,
        /// string, Guid and long arrays. For example, targetList ["1", "3"] with an int[] field
        /// gives int[] {1, 3}. Any other field type, including a single non-array value, gives
        /// null, and the caller then leaves that field unchanged. Each Parse call throws on text
        /// that does not fit the type.
        /// </summary>
        private static object? GetResourceValue(List<string> targetList, object toObject)
        {
            int[]? intValues = toObject as int[];
            string[]? stringValues = toObject as string[];
            Guid[]? guidValues = toObject as Guid[];
            long[]? longValues = toObject as long[];
            object? targetData = null;
            if (intValues != null)
            {
                targetData = Array.ConvertAll(targetList.ToArray(), int.Parse);
            }

            if (stringValues != null)
            {
                targetData = targetList.ToArray();
            }

            if (guidValues != null)
            {
                targetData = Array.ConvertAll(targetList.ToArray(), Guid.Parse);
            }

            if (longValues != null)
            {
                targetData = Array.ConvertAll(targetList.ToArray(), long.Parse);
            }

            return targetData;
        }
#pragma warning restore CA1305

        /// <summary>
        /// Writes the new times and the all-day flag into the given appointment object in place, so
        /// the drag path passes clones rather than stored appointments.
        /// </summary>
        private void UpdateData(DateTime startTime, DateTime endTime, bool isAllDay, TValue eventData)
        {
            SetUpdatedTime(startTime, endTime, eventData, true);
            ScheduleUtils.SetValue(isAllDay, EventFields.IsAllDay, eventData);
        }
#pragma warning restore CA1307

        /// <summary>
        /// Invoked when the appointment drag-and-drop processing completed.
        /// </summary>
        /// <param name="dragArgs">The drag arguments such as start and end time of the dragged appointment.</param>
        /// <param name="eventGuid">The unique identifier of the dragged appointment.</param>
        /// <param name="isSameResource">This represents whether the dragged appointment has the same resource.</param>
        /// <param name="isAllDay">This represents whether the dragged appointment is an all day event.</param>
        /// <param name="groupIndices">The index of the resource grouping level.</param>
        /// <param name="selectedData">The appointments that were dragged when drag multi-appointment at a time.</param>
        /// <returns>A task that represents the asynchronous drag-and-drop processing operation.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [JSInvokable]
        public async Task OnDragStop(DragEventArgs<TValue>? dragArgs, Guid eventGuid, bool isSameResource, bool isAllDay, int[]? groupIndices, List<SelectedEventArgs>? selectedData)
        {
            // Recorded before the null and range checks, so it is set even when the drop is then
            // ignored.
            CurrentEventGuid = eventGuid;
            if (dragArgs == null)
            {
                return;
            }

            // Incoming times are taken as local wall-clock values, matching the Local kind used in
            // OnDragStart.
            dragArgs.StartTime = DateTime.SpecifyKind(dragArgs.StartTime, DateTimeKind.Local);
            dragArgs.EndTime = DateTime.SpecifyKind(dragArgs.EndTime, DateTimeKind.Local);
            AppointmentData<TValue>? eventData = EventProcessed.FirstOrDefault(x => x.UniqueId.Equals(eventGuid));
            // Falls back to the first appointment kept by OnDragStart when the Guid is no longer
            // in EventProcessed, converting it into processed form.
            if (eventData == null && DraggedData?.Count > 0)
            {
                eventData = EventBase.NonGenericConversion(new List<TValue>() { DraggedData[0] }, false, true)
                    .First();
            }

            // A drop that cannot be resolved, or whose start date lies outside MinDate to MaxDate,
            // is dropped without raising Dragged or saving.
            if (eventData == null || !ScheduleUtils.IsMinMaxDate(dragArgs.StartTime.Date, MinDate, MaxDate))
            {
                return;
            }

            // A fresh clone of the original appointment receives the dropped times, so the stored
            // appointment keeps its old values until CrudModule saves.
            dragArgs.Data = ScheduleUtils.CloneData<TValue>(eventData.ActualAppointment);
            UpdateData(dragArgs.StartTime, dragArgs.EndTime, isAllDay, dragArgs.Data);
            // For a multi-selection, each entry is resolved by its Guid, or from DraggedData at
            // the same index, which relies on the script sending entries in the order OnDragStart
            // stored them.
            if (selectedData?.Count > 0)
            {
                dragArgs.SelectedData = new List<TValue>();
                for (int index = 0; index < selectedData.Count; index++)
                {
                    AppointmentData<TValue>? d = EventProcessed.FirstOrDefault(x => x.UniqueId.Equals(new Guid(selectedData[index].UniqueId)));
                    if (d == null && DraggedData?.Count > 0)
                    {
                        d = EventBase.NonGenericConversion(new List<TValue>() { DraggedData[index] }, false, true)
                            .First();
                    }

                    if (d != null)
                    {
                        dragArgs.SelectedData.Add(ScheduleUtils.CloneData<TValue>(d.ActualAppointment));
                        // Each entry's time is formatted and read back with the invariant culture,
                        // then marked Local, so the culture cannot change how it is read.
                        var startTime = DateTime.SpecifyKind(Convert.ToDateTime(
                                selectedData[index].StartTime.ToString(CultureInfo.InvariantCulture),
                                CultureInfo.InvariantCulture),
                            DateTimeKind.Local);
                        var endTime = DateTime.SpecifyKind(Convert.ToDateTime(
                                selectedData[index].EndTime.ToString(CultureInfo.InvariantCulture),
                                CultureInfo.InvariantCulture),
                            DateTimeKind.Local);
                        // Both [^1] and Last() point at the clone just added, so the times and the
                        // resource values land on the same appointment.
                        UpdateData(startTime, endTime, selectedData[index].IsAllDay, dragArgs.SelectedData[^1]);
                        ProcessResEventsDrag(selectedData[index].GroupIndex, groupIndices!, dragArgs.SelectedData.Last());
                    }
                }
            }
            else
            {
                // A single drag takes its target resource from dragArgs.GroupIndex.
                ProcessResEventsDrag(dragArgs.GroupIndex, groupIndices!, dragArgs.Data);
            }

            // The Dragged handler can still change the times or data, or set Cancel to stop the
            // save.
            await SfBaseUtils.InvokeEvent<DragEventArgs<TValue>>(Delegates?.Dragged, dragArgs).ConfigureAwait(true);
            if (!dragArgs.Cancel)
            {
                // Compares the possibly handler-edited times with the processed appointment. With
                // unchanged times in the same resource, nothing is saved.
                if (dragArgs.StartTime == eventData.StartTime && dragArgs.EndTime == eventData.EndTime && isSameResource)
                {
                    return;
                }

                List<TValue> events = new();
                if (dragArgs.SelectedData?.Count > 0)
                {
                    // Every selected appointment is cloned again before saving, so later edits to
                    // dragArgs do not reach the saved objects.
                    events = dragArgs.SelectedData.Select(x => ScheduleUtils.CloneData(x)).ToList();
                }
                else
                {
                    events.Add(ScheduleUtils.CloneData(dragArgs.Data));
                }

                // Appointments without a recurrence rule are saved together in one SaveEvents
                // call, with no overlap check in this handler.
                if (string.IsNullOrEmpty(eventData.RecurrenceRule))
                {
                    await (CrudModule?.SaveEvents(events, CurrentAction.Save)).ConfigureAwait(true);
                }
                else
                {
                    // eventId is the series id when RecurrenceID is set and the appointment's own
                    // id otherwise, and it is what the occurrence check compares against.
                    string? recurrenceId = GetValue(EventFields.RecurrenceID, dragArgs.Data)?.ToString();
                    string? id = GetValue(EventFields.Id, dragArgs.Data)?.ToString();
                    string eventId = !string.IsNullOrEmpty(recurrenceId) ? recurrenceId : id!;
                    CurrentAction currentAction = CurrentAction.Save;
                    // When RecurrenceID equals Id, the appointment passes the buffer and plain
                    // overlap checks (unless overlap is allowed), gets a new id from GetMaxEventId
                    // and is saved with EditOccurrence. Any other case is saved with Save.
                    if (string.Equals(recurrenceId, id, StringComparison.Ordinal))
                    {
                        // The buffer overlap check runs before the plain one, and either hit shows
                        // the overlap alert and saves nothing.
                        if (!ActiveViewOptions!.AllowOverlap && await EventBase.IsBufferOverlapRange(new() { dragArgs.Data }).ConfigureAwait(true))
                        {
                            await EventBase.ShowOverlapAlert().ConfigureAwait(true);
                            return;
                        }

                        if (!ActiveViewOptions.AllowOverlap && await EventBase.IsOverlapRange(new() { dragArgs.Data }).ConfigureAwait(true))
                        {
                            await EventBase.ShowOverlapAlert().ConfigureAwait(true);
                            return;
                        }

                        ScheduleUtils.SetValue(EventBase.GetMaxEventId(), EventFields.Id, dragArgs.Data);
                        currentAction = CurrentAction.EditOccurrence;
                    }

                    // When recurrence validation is on and EditOccurrenceValidation reports a
                    // conflict, the same-day alert is shown instead of saving.
                    if (EnableRecurrenceValidation && EditorWindowRef!.EditOccurrenceValidation(eventId, dragArgs.Data, eventData.ActualAppointment))
                    {
                        AlertWindowRef.WindowType = "SameDayAlert";
                        AlertWindowRef.CallStateHasChanged();
                        return;
                    }

                    // Only the primary dragged appointment is saved on this recurrence path, as a
                    // clone.
                    await (CrudModule?.SaveEvent(ScheduleUtils.CloneData(dragArgs.Data), currentAction)).ConfigureAwait(true);
                }
            }
        }
#pragma warning restore CA1307

        /// <summary>
        /// Sets the resource fields of a dropped appointment. With resource grouping and no group
        /// edit, every resource field is copied from the group at groupIndex, replacing what the
        /// appointment held. Otherwise, the target groupIndices are merged per field and converted
        /// to the field's array type. A null groupIndices leaves the resources unchanged.
        /// </summary>
        private void ProcessResEventsDrag(int groupIndex, int[] groupIndices, TValue selectedData)
        {
            if (ActiveViewOptions!.Group.Resources?.Length > 0 && !ActiveViewOptions.Group.AllowGroupEdit)
            {
                ResourceDetails<TValue> data = GetResourceByIndex(groupIndex);
                foreach (Resource res in ResourceCollection!)
                {
                    object? resData = GetValue(res.Field, data.GroupData!);
                    if (selectedData != null)
                    {
                        ScheduleUtils.SetValue(resData, res.Field, selectedData!);
                    }
                }
            }
            else
            {
                if (groupIndices != null)
                {
                    Dictionary<string, List<string>> resDetails = CombineGroupedIndices(groupIndices);
                    foreach (KeyValuePair<string, List<string>> res in resDetails)
                    {
                        object? hierarchyResData = GetValue(res.Key, selectedData!);
                        object? targetResourceData = GetResourceValue(res.Value, hierarchyResData!);
                        if (targetResourceData != null && selectedData != null)
                        {
                            ScheduleUtils.SetValue(targetResourceData, res.Key, selectedData);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a map from resource field to target ids. For each index into LastResourceLevel,
        /// entry i of its GroupOrder belongs to resource i in ResourceCollection. For example,
        /// indices [0, 2] whose GroupOrder lists are ["1","5"] and ["2","7"] give field0 ["1","2"]
        /// and field1 ["5","7"]. Repeated ids are kept.
        /// </summary>
        private Dictionary<string, List<string>> CombineGroupedIndices(int[] groupIndices)
        {
            Dictionary<string, List<string>> resourceData = new();
            foreach (int lastGroupIndex in groupIndices)
            {
                var groupOrder = ResourceBase.LastResourceLevel![lastGroupIndex].GroupOrder;
                for (int i = 0, count = groupOrder.Count; i < count; i++)
                {
                    string field = ResourceBase.ResourceCollection![i].Field;
                    if (!resourceData.TryGetValue(field, out List<string>? values))
                    {
                        resourceData[field] = new();
                    }

                    resourceData[field].Add(groupOrder[i]);
                }
            }

            return resourceData;
        }

        /// <summary>
        /// Invoked when the appointment resizing process completed.
        /// </summary>
        /// <param name="startTime">The updated start time of the appointment.</param>
        /// <param name="endTime">The updated end time of the appointment.</param>
        /// <param name="eventGuid">The unique identifier of the resized appointment.</param>
        /// <param name="groupIndex">The current resource group index.</param>
        /// <returns>A task that represents the asynchronous resizing process operation.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [JSInvokable]
        public async Task OnResizeStop(DateTime startTime, DateTime endTime, Guid eventGuid, int groupIndex)
        {
            // Recorded before the lookup, so it is set even when the Guid is not found and the
            // resize is ignored.
            CurrentEventGuid = eventGuid;
            startTime = DateTime.SpecifyKind(startTime, DateTimeKind.Local);
            endTime = DateTime.SpecifyKind(endTime, DateTimeKind.Local);
            if ((EventProcessed.FirstOrDefault(x => x.UniqueId.Equals(eventGuid)) is not AppointmentData<TValue> eventData))
            {
                return;
            }

            // The old times are kept for rollback, because SetUpdatedTime below writes straight
            // into the stored ActualAppointment rather than a clone.
            var overlapStartTime = eventData.ActualStartTime;
            var overlapEndTime = eventData.ActualEndTime;
            // resizeArgs.Data is the stored appointment object itself, so the handler and the
            // overlap checks see the resized times.
            var resizeArgs = new ResizeEventArgs<TValue> { Data = eventData.ActualAppointment, StartTime = startTime, EndTime = endTime, GroupIndex = groupIndex };
            SetUpdatedTime(startTime, endTime, eventData.ActualAppointment, true);
            // On a buffer overlap or a plain overlap, the stored start and end are restored, the
            // alert is shown and Resized is never raised.
            if (!ActiveViewOptions!.AllowOverlap && await EventBase.IsBufferOverlapRange(new() { resizeArgs.Data }).ConfigureAwait(true))
            {
                ScheduleUtils.SetValue(overlapStartTime, EventFields.StartTime, eventData.ActualAppointment);
                ScheduleUtils.SetValue(overlapEndTime, EventFields.EndTime, eventData.ActualAppointment);
                await EventBase.ShowOverlapAlert().ConfigureAwait(true);
                return;
            }

            if (!ActiveViewOptions.AllowOverlap && await EventBase.IsOverlapRange(new() { resizeArgs.Data }).ConfigureAwait(true))
            {
                ScheduleUtils.SetValue(overlapStartTime, EventFields.StartTime, eventData.ActualAppointment);
                ScheduleUtils.SetValue(overlapEndTime, EventFields.EndTime, eventData.ActualAppointment);
                await EventBase.ShowOverlapAlert().ConfigureAwait(true);
                return;
            }

            // Resized is raised only after both overlap checks pass, and the handler can set
            // Cancel to skip the save.
            await SfBaseUtils.InvokeEvent<ResizeEventArgs<TValue>>(Delegates?.Resized, resizeArgs).ConfigureAwait(true);
            // The save works on a clone and the stored times are restored, so a cancelled or
            // refused (blocked) resize leaves no new times in the stored appointment.
            resizeArgs.Data = ScheduleUtils.CloneData(resizeArgs.Data);
            ScheduleUtils.SetValue(overlapStartTime, EventFields.StartTime, eventData.ActualAppointment);
            ScheduleUtils.SetValue(overlapEndTime, EventFields.EndTime, eventData.ActualAppointment);
            if (!resizeArgs.Cancel)
            {
                // Times equal to the processed appointment's start and end mean the resize changed
                // nothing, so nothing is saved.
                if (startTime == eventData.StartTime && endTime == eventData.EndTime)
                {
                    return;
                }

                // A non-recurring appointment is saved as a clone with Save.
                if (string.IsNullOrEmpty(eventData.RecurrenceRule))
                {
                    await (CrudModule?.SaveEvent(ScheduleUtils.CloneData(resizeArgs.Data), CurrentAction.Save)).ConfigureAwait(true);
                }
                else
                {
                    string? recurrenceId = GetValue(EventFields.RecurrenceID, resizeArgs.Data)?.ToString();
                    string? id = GetValue(EventFields.Id, resizeArgs.Data)?.ToString();
                    string eventId = !string.IsNullOrEmpty(recurrenceId) ? recurrenceId : id!;
                    CurrentAction currentAction = CurrentAction.Save;
                    // Same occurrence rule as the drop handler: when RecurrenceID equals Id, the
                    // appointment gets a new id and is saved with EditOccurrence. The overlap
                    // checks have already run above.
                    if (string.Equals(recurrenceId, id, StringComparison.Ordinal))
                    {
                        ScheduleUtils.SetValue(EventBase.GetMaxEventId(), EventFields.Id, resizeArgs.Data);
                        currentAction = CurrentAction.EditOccurrence;
                    }

                    if (EnableRecurrenceValidation && EditorWindowRef!.EditOccurrenceValidation(eventId, resizeArgs.Data, eventData.ActualAppointment))
                    {
                        AlertWindowRef.WindowType = "SameDayAlert";
                        AlertWindowRef.CallStateHasChanged();
                        return;
                    }

                    await (CrudModule?.SaveEvent(ScheduleUtils.CloneData(resizeArgs.Data), currentAction)).ConfigureAwait(true);
                }
            }
        }

        /// <summary>
        /// Invoked while agenda scrolling for update current date layout.
        /// </summary>
        /// <param name="dateIndex">The current rendering date index.</param>
        /// <returns>A task that represents the asynchronous agenda scrolling operation.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [JSInvokable]
        public async Task AgendaScroll(int dateIndex)
        {
            // Picks the date to render for the scrolled agenda position. Index 0 always gives
            // SelectedDate. With HideEmptyAgendaDays, the index points into EventProcessed start
            // dates; otherwise it points into ActiveView.RenderDates. An index past the end clamps
            // to the last entry: index 5 with three processed appointments gives the third one's
            // date.
            await ShowSpinnerAsync().ConfigureAwait(true);
            DateTime selectedDate;
            if (HideEmptyAgendaDays)
            {
                selectedDate = dateIndex == 0 ? SelectedDate : dateIndex <= EventProcessed.Count - 1 ? EventProcessed[dateIndex].StartTime.Date
                    : EventProcessed[^1].StartTime.Date;
            }
            else
            {
                selectedDate = dateIndex == 0 ? SelectedDate : dateIndex > ActiveView.RenderDates!.Count - 1 ? ActiveView.RenderDates.Last() : ActiveView.RenderDates[dateIndex];
            }

            // The chosen date goes to the active view's DataReady, which rebuilds the agenda
            // around it.
            if (ActiveView != null)
            {
                await ActiveView.DataReady(null, selectedDate).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Invoked while adding the inline appointment.
        /// </summary>
        /// <param name="newAappointment">The data of the appointment being added, to pass API name.</param>
        /// <param name="groupIndex">The index of the resource which is used to add the appointment.</param>
        /// <returns>A task that represents the asynchronous add inline appointment operation.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [JSInvokable]
        public async Task AddInlineAppointment(TValue newAappointment, int? groupIndex)
        {
            // The typed appointment always gets a fresh id from GetMaxEventId before anything
            // else.
            ScheduleUtils.SetValue(EventBase.GetMaxEventId(), EventFields.Id, newAappointment);
            // An empty subject is filled with the configured default subject, or with the
            // localized add-title text when no default is set.
            if (string.IsNullOrEmpty(GetValue(EventFields.Subject, newAappointment)?.ToString()))
            {
                if (EventSettings!.ScheduleField!.FieldSubject!.Default != null)
                {
                    ScheduleUtils.SetValue(EventSettings.ScheduleField.FieldSubject.Default, EventFields.Subject, newAappointment);
                }
                else
                {
                    ScheduleUtils.SetValue<string>(Localizer.GetText("Schedule_AddTitle"), EventFields.Subject, newAappointment);
                }
            }

            // With a group index, resource values come from that group. Without one, and when
            // resources exist but the view is not grouped, the last resource field is set to the
            // IdField of the first item in its data source.
            if (groupIndex != null)
            {
                ResourceBase.SetResourceValues(newAappointment, groupIndex.Value);
            }
            else
            {
                if (ResourceBase != null && ResourceCollection?.Count > 0 && ActiveViewOptions!.Group.Resources == null)
                {
                    ResourceBase.SetResourceValues(newAappointment);
                    Resource res = ResourceCollection.Last();
                    ScheduleUtils.SetValue(GetObject(res.IdField!, res.DataSource!.First())!, res.Field!, newAappointment);
                }
            }

            // The completed appointment is handed to CrudModule as an add.
            await (CrudModule?.AddEvent(newAappointment)).ConfigureAwait(true);
        }

        /// <summary>
        /// Invoked while saving the inline appointment.
        /// </summary>
        /// <param name="subject">The subject of the inline editing appointment.</param>
        /// <returns>A task that represents the asynchronous save inline appointment operation.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [JSInvokable]
        public async Task SaveInlineAppointment(string? subject)
        {
            // In a grouped view, the resource values for the stored group index are written into
            // PrevData before the subject is applied.
            if (ResourceBase != null && ResourceCollection?.Count > 0 && ActiveViewOptions!.Group.Resources?.Length > 0)
            {
                ResourceBase.SetResourceValues(EventFields.ResourceFields!.PrevData!, EventFields.ResourceFields.GroupIndex);
            }

            // The previous subject and all-day flag are read before the new subject overwrites
            // them, because the branches below depend on both.
            var data = EventFields.ResourceFields!.Data;
            var previousSubject = GetValue(EventFields.Subject, data);
            var eventType = GetValue(EventFields.IsAllDay, data);
            ScheduleUtils.SetValue(subject, EventFields.Subject, EventFields.ResourceFields.Data);
            // A changed subject is saved one of two ways. If the time scale interval text equals
            // SCHEDULE_DATE_MIN_VALUE, the time scale is off and the appointment is not all-day,
            // it gets a new id and is added. Otherwise it is saved as an edit. An unchanged
            // subject, such as "Meeting" retyped as "Meeting", saves nothing. A null previous
            // subject compares as an empty string.
            if ((subject != (previousSubject != null ? previousSubject.ToString() : string.Empty))
                && string.Equals(ActiveViewOptions!.TimeScale.Interval.ToString(CultureInfo.InvariantCulture), UtilityHelper.SCHEDULE_DATE_MIN_VALUE, StringComparison.Ordinal) && !ActiveViewOptions.TimeScale.Enable && !(bool)eventType!)
            {
                ScheduleUtils.SetValue(EventBase.GetMaxEventId(), EventFields.Id, data);
                await (CrudModule?.AddEvent(data)).ConfigureAwait(true);
            }
            else if (subject != (previousSubject != null ? previousSubject.ToString() : string.Empty))
            {
                // The inline state is cleared before SaveEvent is awaited, and EventData holds the
                // appointment being saved.
                EventData = data;
                EventFields.ResourceFields.Data = null!;
                EventFields.ResourceFields.PrevData = null!;
                AddOrEditSlot = false;
                if (ActiveView != null)
                {
                    ActiveView.IsInlineAddClick = false;
                }
                await (CrudModule?.SaveEvent(data, CurrentAction.Save)).ConfigureAwait(true);
            }
            // Runs after every branch, so the inline editing state and CurrentAction are always
            // reset even when nothing was saved.
            EventData = default;
            EventFields.ResourceFields.Data = null!;
            EventFields.ResourceFields.PrevData = null!;
            AddOrEditSlot = false;
            CurrentAction = CurrentAction.None;
        }

        /// <summary>
        /// Invoked when the navigation header text is clicked.
        /// </summary>
        /// <param name="date">The date which is clicked in the header text.</param>
        /// <param name="currentView">The current active view.</param>
        /// <returns>A task that represents the asynchronous view navigate operation.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [JSInvokable]
        public async Task OnViewNavigate(DateTime date, View currentView)
        {
            // Dates outside MinDate to MaxDate are ignored, and neither the date nor the view
            // changes.
            if (ScheduleUtils.IsMinMaxDate(date.Date, MinDate, MaxDate))
            {
                IsDateChanged = true;
                // UpdateProperty applies the clicked date through SelectedDateChanged, and its
                // result becomes SelectedDate before the view switches.
                var undate = await SfBaseUtils.UpdateProperty(date, selectedDate, SelectedDateChanged).ConfigureAwait(true);
                this.SelectedDate = undate;
                await ChangeCurrentViewAsync(currentView).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Invoked from JavaScript when WebMCP requests tool execution.
        /// </summary>
        [JSInvokable]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public async Task<string> InvokeWebMcpToolExecute(string command, string argsJson)
        {
            // A null command throws, and every other failure comes back as a structured error
            // string. With no adapter, a disabled error is returned without reading the arguments.
            ArgumentNullException.ThrowIfNull(command);

            if (_webMcpAdapter == null) return Internal.WebMcpAdapter<TValue>.CreateDisabledErrorResponse(command);

            Dictionary<string, object?>? args;
            try
            {
                // Empty argument text, or JSON that deserializes to null, gives an empty
                // case-insensitive dictionary.
                args = !string.IsNullOrEmpty(argsJson)
                    ? System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, object?>>(argsJson, Internal.WebMcpAdapter<TValue>.ArgsJsonOptions)
                        ?? new Dictionary<string, object?>(StringComparer.OrdinalIgnoreCase)
                    : new Dictionary<string, object?>(StringComparer.OrdinalIgnoreCase);
            }
            catch (Exception ex) when (ex is System.Text.Json.JsonException or NotSupportedException or ArgumentException)
            {
                return Internal.WebMcpAdapter<TValue>.CreateStructuredErrorResponse(
                    Internal.WebMcpErrorCode.InvalidArgument,
                    command,
                    "Failed to parse arguments: " + ex.Message);
            }

            try
            {
                return await _webMcpAdapter.ExecuteHandler(command, args).ConfigureAwait(true);
            }
            catch (Internal.WebMcpException ex)
            {
                return Internal.WebMcpAdapter<TValue>.CreateStructuredErrorResponse(ex.Code, ex.ToolName ?? command, ex.Message);
            }
            catch (Exception ex) when (ex is not OutOfMemoryException)
            {
                return Internal.WebMcpAdapter<TValue>.CreateStructuredErrorResponse(
                    Internal.WebMcpErrorCode.ExecutionFailed, command, ex.Message);
            }
        }

        /// <summary>
        /// Method trigerred onclick of the Previous, Next and Today navigation button
        /// </summary>
        /// <param name="type">string</param>
        [JSInvokable]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public async Task OnDateNavigate(string type)
        {
            // The button type selects the date GetNextPreviousDate computes, and ChangeDateAsync
            // then applies it to the schedule.
            DateTime value = this.GetNextPreviousDate(type);
            await ChangeDateAsync(value).ConfigureAwait(true);
        }
    }
}
