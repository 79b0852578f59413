using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Internal;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Schedule.Internal;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// The Schedule is a calendar-based component designed to handle and display a large number of events efficiently.
    /// It supports rendering various built-in types of customizable view options including Day, Week, WorkWeek, Month, Year, and Agenda, providing flexibility for different scheduling needs.
    /// <br /><br />Key features of the Schedule component include:
    /// <br />
    /// - Drag and drop functionalities, enabling intuitive event rearrangement across different slots and dates.</br>
    /// - CRUD (Create-Read-Update-Delete) operations for efficient event management.</br>
    /// - Nested resource grouping for versatile organization of events by resources.</br>
    /// - Support for localization and right-to-left (RTL) cultures to cater to diverse user preferences and accessibility requirements.</br>
    /// - Exporting functionalities for seamless integration with other applications or formats.</br>
    /// </summary>
    /// <typeparam name="TValue">The TValue is a model type that defines the schema for data fields and events.</typeparam>
    /// <example>
    /// <code lang="csharp"><![CDATA[
    /// <SfSchedule TValue="AppointmentData">
    ///    <ScheduleEventSettings DataSource="@EventData"></ScheduleEventSettings>
    /// </SfSchedule>
    /// @code{
    ///    private List<AppointmentData> EventData = new List<AppointmentData>()
    ///    {
    ///        new AppointmentData
    ///        {
    ///            Id = 1,
    ///            Subject = "Paris",
    ///            StartTime = new DateTime(2023, 2, 15, 10, 0, 0),
    ///            EndTime = new DateTime(2023, 2, 15, 12, 30, 0)
    ///        }
    ///    };
    ///    public class AppointmentData
    ///    {
    ///        public int Id { get; set; }
    ///        public string Subject { get; set; }
    ///        public DateTime StartTime { get; set; }
    ///        public DateTime EndTime { get; set; }
    ///    }
    /// }
    /// ]]></code>
    /// </example>
    public sealed partial class SfSchedule<TValue> : SfBaseComponent, ISchedule
    {
        /// <summary>
        /// ID of the schedule component.
        /// </summary>
        [Parameter]
        public string ID { get; set; }

        /// <summary>
        /// Sets the child content of the schedule.
        /// </summary>
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        /// <summary>
        /// Bind the local data source to the Schedule events.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public IScheduleEventSettings EventSettings { get; set; }

        /// <summary>
        /// A group of resource objects that can be used to group events by timeline views and vertical views in scheduler (left side).
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ScheduleGroup ScheduleGroup { get; set; }

        /// <summary>
        /// It is used to add customized resource rows between date header and schedule cells.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public List<ScheduleHeaderRow> HeaderRows { get; set; }

        /// <summary>
        /// Specifies the appearance and behavor of elements found in quickInfo popups.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ScheduleQuickInfoTemplates QuickInfoTemplates { get; set; }

        /// <summary>
        /// Defines the collection of resources to group the events based on a specific arbitrary value and can be bound with event objects by setting the name of the respective field.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public List<IScheduleResources> ScheduleResources { get; set; }

        /// <summary>
        /// List of resource objects that can be used to group events by timeline views and vertical views in scheduler (left side).
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public List<Resource> ResourceCollection { get; set; }

        /// <summary>
        /// Object to represent the resource row in the timeline view.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Internal.ResourceRow ResourceRowRef { get; set; }

        /// <summary>
        /// Defines the time slot interval and major and minor ticks in the scheduler time ruler.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ScheduleTimeScale TimeScale { get; set; }

        /// <summary>
        /// The collection of the view options in the Schedule, which determines the view navigation menu items in the toolbar.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public List<ScheduleView> ScheduleViews { get; set; }

        /// <summary>
        /// Internal templates of the Schedule component for customization.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ScheduleTemplates ScheduleTemplates { get; set; }

        /// <summary>
        /// Defines the working days in time slots.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ScheduleWorkHours WorkHours { get; set; }

        /// <summary>
        /// Defines the Schedule's inline editing option. By default, model has been set to false.
        /// </summary>
        [Parameter]
        public bool AllowInline { get; set; }

        /// <summary>
        /// Defines the Schedule event's cut, copy, and paste feature support. By default, model has been set to false.
        /// </summary>
        [Parameter]
        public bool AllowClipboard { get; set; }

        /// <summary>
        /// Defines the multiple event drag support in Schedule. By default, model has been set to false.
        /// </summary>
        [Parameter]
        public bool AllowMultiDrag { get; set; }

        /// <summary>
        /// Defines the arbitrary DOM elements to reference the Schedule events drag or drop action within the container. The selector can also be the DOM element itself.
        /// </summary>
        [Parameter]
        public string EventDragArea { get; set; }

        /// <summary>
        /// Defines the all-day scroll in agenda view support in Schedule. By default, model has been set to false.
        /// </summary>
        [Parameter]
        public bool EnableAllDayScroll { get; set; }

        /// <summary>
        /// Defines single or multiple CSS classes of the Schedule that used to customize the appearances.
        /// </summary>
        [Parameter]
        public string CssClass { get; set; }

        /// <summary>
        /// Triggers when the current view of the Schedule is changed.
        /// </summary>
        [Parameter]
        public EventCallback<View> CurrentViewChanged { get; set; }

        /// <summary>
        /// Sets the date format of the schedule header based on locale for Year, Month, Week, WorkWeek and Day views.
        /// This format will also be applied when showing dates in the editor window and quick info popup.
        /// </summary>
        [Parameter]
        public string DateFormat { get; set; }

        /// <summary>
        /// Determines the time format of a schedule either 12 hours or 24 hours format.
        /// This format will also be applied when showing time in the editor window and quick info popup.
        /// </summary>
        [Parameter]
        public string TimeFormat { get; set; }

        /// <summary>
        /// Defines the schedule component to save its current state. So then state is maintained even after browser reload. By default, property is false.
        /// </summary>
        [Parameter]
        public bool EnablePersistence { get; set; }

        /// <summary>
        /// Adapts the UI for touch interface and prevents default user interaction when used as a touch interface.
        /// </summary>
        [Parameter]
        public bool EnableAdaptiveUI { get; set; }

        /// <summary>
        /// Defines schedule component’s supports to display from right to left direction.
        /// </summary>
        [Parameter]
        public bool EnableRtl { get; set; }

        /// <summary>
        /// Sets first day of week. Besides, (with day number starting from Sunday as 0).
        /// </summary>
        [Parameter]
        public int FirstDayOfWeek { get; set; }

        /// <summary>
        /// Enables auto row height calculation for the rows of the schedule.
        /// </summary>
        [Parameter]
        public bool EnableAutoRowHeight { get; set; }

        /// <summary>
        /// Defines the QuickInfo popup shows on each selection end of cell in the schedule. By default, property is false.
        /// </summary>
        [Parameter]
        public bool QuickInfoOnSelectionEnd { get; set; }

        /// <summary>
        /// Defines the schedule will work as readonly mode. So the UI doesn’t allow the user to modify the events.
        /// </summary>
        [Parameter]
        public bool Readonly { get; set; }

        /// <summary>
        /// Triggers when the selected date of the Schedule changes.
        /// </summary>
        [Parameter]
        public EventCallback<DateTime> SelectedDateChanged { get; set; }

        /// <summary>
        /// Shows/hides the week number of the year in month and schedule view. By default, property is false.
        /// </summary>
        [Parameter]
        public bool ShowWeekNumber { get; set; }

        /// <summary>
        /// Defines the IANA timezone name to display the Schedule UI and events in the specified timezone.
        /// </summary>
        [Parameter]
        public string Timezone { get; set; }

        /// <summary>
        /// Defines the days of the week that are working days.
        /// </summary>
        [Parameter]
        public int[] WorkDays { get; set; }

        /// <summary>
        /// Configures the Schedule to apply the selected rules for the first week of the year.
        /// </summary>
        [Parameter]
        public CalendarWeekRule WeekRule { get; set; }

        /// <summary>
        /// Drag stop event
        /// </summary>
        [JSInvokable, EditorBrowsable(EditorBrowsableState.Never)]
        public async Task OnDragStop(DragEventArgs<TValue> dragArgs, Guid eventGuid, bool isSameResource, bool isAllDay, int[] groupIndices, List<SelectedEventArgs> selectedData)
        {
            CurrentEventGuid = eventGuid;
            if (dragArgs == null)
            {
                return;
            }

            dragArgs.StartTime = DateTime.SpecifyKind(dragArgs.StartTime, DateTimeKind.Local);
            dragArgs.EndTime = DateTime.SpecifyKind(dragArgs.EndTime, DateTimeKind.Local);
            AppointmentData<TValue> eventData = EventProcessed.FirstOrDefault(x => x.UniqueId.Equals(eventGuid));
            if (eventData == null && DraggedData?.Count > 0)
            {
                // Since this branch only executes after all the concatenation works happen on the part of other repeated events,
                // there will be no modifications so its safe to fetch data without being cloned.
                eventData = EventBase.NonGenericConversion(new List<TValue> { DraggedData[0] }, false, true).First();
            }

            if (eventData == null || !ScheduleUtils.IsMinMaxDate(dragArgs.StartTime.Date, MinDate, MaxDate))
            {
                return;
            }

            dragArgs.Data = ScheduleUtils.CloneData(eventData.ActualAppointment);

            UpdateData(dragArgs.StartTime, dragArgs.EndTime, isAllDay, dragArgs.Data);
            if (selectedData?.Count > 0)
            {
                dragArgs.SelectedData = new List<TValue>();
                for (int index = 0; index < selectedData.Count; index++)
                {
                    var item = EventProcessed.FirstOrDefault(x => x.UniqueId.Equals(new Guid(selectedData[index].UniqueId)));
                    if (item == null && DraggedData?.Count > 0)
                    {
                        item = EventBase.NonGenericConversion(new List<TValue> { DraggedData[index] }, false, true).First();
                    }

                    if (item != null)
                    {
                        dragArgs.SelectedData.Add(ScheduleUtils.CloneData(item.ActualAppointment));
                        var selectedDataStartTime = DateTime.SpecifyKind(Convert.ToDateTime(selectedData[index].StartTime.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture), DateTimeKind.Local);
                        var selectedDataEndTime = DateTime.SpecifyKind(Convert.ToDateTime(selectedData[index].EndTime.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture), DateTimeKind.Local);
                        UpdateData(selectedDataStartTime, selectedDataEndTime, selectedData[index].IsAllDay, dragArgs.SelectedData[dragArgs.SelectedData.Count - 1]);
                        ProcessResEventsDrag(selectedData[index].GroupIndex, groupIndices, dragArgs.SelectedData.Last());
                    }
                }
            }
            else
            {
                ProcessResEventsDrag(dragArgs.GroupIndex, groupIndices, dragArgs.Data);
            }

            await SfBaseUtils.InvokeEvent(Delegates?.Dragged, dragArgs);
            if (dragArgs.Cancel)
            {
                return;
            }

            if ((dragArgs.StartTime == eventData.StartTime && dragArgs.EndTime == eventData.EndTime) && isSameResource)
            {
                return;
            }

            List<TValue> events = new List<TValue>();
            if (dragArgs.SelectedData?.Count > 0)
            {
                events = dragArgs.SelectedData.Select(x => ScheduleUtils.CloneData(x)).ToList();
            }
            else
            {
                events.Add(ScheduleUtils.CloneData(dragArgs.Data));
            }

            if (string.IsNullOrEmpty(eventData.RecurrenceRule))
            {
                await CrudModule?.SaveEvents(events, CurrentAction.Save);
            }
            else
            {
                string recurrenceID = GetValue(EventFields.RecurrenceID, dragArgs.Data)?.ToString();
                string eventId = GetValue(EventFields.Id, dragArgs.Data)?.ToString();
                string eventGUID = !string.IsNullOrEmpty(recurrenceID) ? recurrenceID : eventId;
                var saveAction = CurrentAction.Save;
                if (string.Equals(recurrenceID, eventId, StringComparison.Ordinal))
                {
                    bool isOverlap = !ActiveViewOptions.AllowOverlap;
                    if (isOverlap)
                    {
                        isOverlap = await EventBase.IsOverlapRange(new List<TValue> { dragArgs.Data });
                    }

                    if (isOverlap)
                    {
                        await EventBase.ShowOverlapAlert();
                        return;
                    }

                    ScheduleUtils.SetValue(EventBase.GetMaxEventId(0), EventFields.Id, dragArgs.Data);
                    saveAction = CurrentAction.EditOccurrence;
                }

                if (EnableRecurrenceValidation && EditorWindowRef.EditOccurrenceValidation(eventGUID, dragArgs.Data, eventData.ActualAppointment))
                {
                    AlertWindowRef.WindowType = "SameDayAlert";
                    AlertWindowRef.CallStateHasChanged();
                    return;
                }

                await CrudModule?.SaveEvent(ScheduleUtils.CloneData(dragArgs.Data), saveAction);
            }
        }

        /// <summary>
        /// Processes the event drag given the updated dragArgs and any repeated elements that need to be dragged along.
        /// </summary>
        /// <param name="groupIndex">Contains the new group index where the item is dragged to.</param>
        /// <param name="groupIndices">Contains the grouped indices that the item is dragged to. </param>
        /// <param name="selectedData">The event that is dragged.</param>
        private void ProcessResEventsDrag(int groupIndex, int[] groupIndices, TValue selectedData)
        {
            if (ActiveViewOptions.Group.Resources?.Length > 0 && !ActiveViewOptions.Group.AllowGroupEdit)
            {
                var resourceData = GetResourceByIndex(groupIndex);
                foreach (Resource resItem in ResourceCollection)
                {
                    object resItemData = GetValue(resItem.Field, resourceData.GroupData);
                    if (selectedData != null)
                    {
                        ScheduleUtils.SetValue(resItemData, resItem.Field, selectedData);
                    }
                }
            }
            else if (groupIndices != null)
            {
                foreach (KeyValuePair<string, List<string>> indices in CombineGroupedIndices(groupIndices))
                {
                    object currentEvenIndexData = GetValue(indices.Key, selectedData);
                    object changedActorData = GetResourceValue(indices.Value, currentEvenIndexData);
                    if (changedActorData != null && selectedData != null)
                    {
                        ScheduleUtils.SetValue(changedActorData, indices.Key, selectedData);
                    }
                }
            }
        }

        /// <summary>
        /// Combines all the grouped indices that were dragged together.
        /// </summary>
        /// <param name="groupIndices">Contains all the indices that make up the whole resource combination</param>
        /// <returns>Returns a dictionary with a key represented by the fields in ResourceCollection, and a list containing the values for those fields that were dragged.</returns>
        private Dictionary<string, List<string>> CombineGroupedIndices(int[] groupIndices)
        {
            var combinedIndices = new Dictionary<string, List<string>>();
            foreach (int gi in groupIndices)
            {
                List<string> leafResourceOrder = ResourceBase.LastResourceLevel[gi].GroupOrder;
                for (int i = 0, len = leafResourceOrder.Count; i < len; i++)
                {
                    string resourceName = ResourceBase.ResourceCollection[i].Field;
                    if (!combinedIndices.TryGetValue(resourceName, out var list))
                    {
                        combinedIndices[resourceName] = new List<string>();
                    }

                    combinedIndices[resourceName].Add(leafResourceOrder[i]);
                }
            }

            return combinedIndices;
        }

        /// <summary>
        /// Resize stop event.
        /// </summary>
        [JSInvokable, EditorBrowsable(EditorBrowsableState.Never)]
        public async Task OnResizeStop(DateTime startTime, DateTime endTime, Guid eventGuid, int groupIndex)
        {
            CurrentEventGuid = eventGuid;
            startTime = DateTime.SpecifyKind(startTime, DateTimeKind.Local);
            endTime = DateTime.SpecifyKind(endTime, DateTimeKind.Local);
            AppointmentData<TValue> eventData = EventProcessed.FirstOrDefault(x => x.UniqueId.Equals(eventGuid));
            if (eventData == null)
            {
                return;
            }

            DateTime overlapStartTime = eventData.ActualStartTime;
            DateTime overlapEndTime = eventData.ActualEndTime;
            ResizeEventArgs<TValue> resizeArgs = new ResizeEventArgs<TValue>
            {
                Data = eventData.ActualAppointment,
                StartTime = startTime,
                EndTime = endTime,
                GroupIndex = groupIndex,
            };
            SetUpdatedTime(startTime, endTime, eventData.ActualAppointment, true);
            bool isOverlap = !ActiveViewOptions.AllowOverlap;
            if (isOverlap)
            {
                isOverlap = await EventBase.IsOverlapRange(new List<TValue> { resizeArgs.Data });
            }

            if (isOverlap)
            {
                ScheduleUtils.SetValue(overlapStartTime, EventFields.StartTime, eventData.ActualAppointment);
                ScheduleUtils.SetValue(overlapEndTime, EventFields.EndTime, eventData.ActualAppointment);
                await EventBase.ShowOverlapAlert();
                return;
            }

            await SfBaseUtils.InvokeEvent(Delegates?.Resized, resizeArgs);
            if (resizeArgs.Cancel)
            {
                return;
            }

            if (startTime == eventData.StartTime && endTime == eventData.EndTime)
            {
                return;
            }

            if (string.IsNullOrEmpty(eventData.RecurrenceRule))
            {
                await CrudModule?.SaveEvent(ScheduleUtils.CloneData(eventData.ActualAppointment), CurrentAction.Save);
            }
            else
            {
                string recurrenceID = GetValue(EventFields.RecurrenceID, resizeArgs.Data)?.ToString();
                string eventId = GetValue(EventFields.Id, resizeArgs.Data)?.ToString();
                string eventGUID = !string.IsNullOrEmpty(recurrenceID) ? recurrenceID : eventId;
                var saveAction = CurrentAction.Save;
                if (string.Equals(recurrenceID, eventId, StringComparison.Ordinal))
                {
                    ScheduleUtils.SetValue(EventBase.GetMaxEventId(0), EventFields.Id, resizeArgs.Data);
                    saveAction = CurrentAction.EditOccurrence;
                }

                if (EnableRecurrenceValidation && EditorWindowRef.EditOccurrenceValidation(eventGUID, resizeArgs.Data, eventData.ActualAppointment))
                {
                    AlertWindowRef.WindowType = "SameDayAlert";
                    AlertWindowRef.CallStateHasChanged();
                    return;
                }

                await CrudModule?.SaveEvent(ScheduleUtils.CloneData(resizeArgs.Data), saveAction);
            }
        }

        /// <summary>
        /// Selects the agenda date when scrolling through the view.
        /// </summary>
        [JSInvokable, EditorBrowsable(EditorBrowsableState.Never)]
        public async Task AgendaScroll(int dateIndex)
        {
            await ShowSpinnerAsync();
            DateTime date;
            if (HideEmptyAgendaDays)
            {
                date = dateIndex == 0 ? SelectedDate : (dateIndex <= EventProcessed.Count - 1 ? EventProcessed[dateIndex].StartTime.Date : EventProcessed[EventProcessed.Count - 1].StartTime.Date);
            }
            else
            {
                date = (dateIndex == 0) ? SelectedDate : (dateIndex > ActiveView.RenderDates.Count - 1) ? ActiveView.RenderDates.Last() : ActiveView.RenderDates[dateIndex];
            }

            if (ActiveView != null)
            {
                await ActiveView.DataReady(null, date);
            }
        }

        /// <summary>
        /// Inline Appointment add event.
        /// </summary>
        [JSInvokable, EditorBrowsable(EditorBrowsableState.Never)]
        public async Task AddInlineAppointment(TValue newAappointment, int? groupIndex)
        {
            ScheduleUtils.SetValue(EventBase.GetMaxEventId(0), EventFields.Id, newAappointment);
            if (string.IsNullOrEmpty(GetValue(EventFields.Subject, newAappointment).ToString()))
            {
                if (EventSettings.ScheduleField.FieldSubject.Default != null)
                {
                    ScheduleUtils.SetValue(EventSettings.ScheduleField.FieldSubject.Default, EventFields.Subject, newAappointment);
                }
                else
                {
                    ScheduleUtils.SetValue(Localizer.GetText("Schedule_AddTitle"), EventFields.Subject, newAappointment);
                }
            }

            if (groupIndex != null)
            {
                ResourceBase.SetResourceValues(newAappointment, groupIndex.Value);
            }
            else if (ResourceBase != null)
            {
                if (ResourceCollection?.Count > 0 && ActiveViewOptions.Group.Resources == null)
                {
                    ResourceBase.SetResourceValues(newAappointment, null);
                    Resource lastResource = ResourceCollection.Last();
                    ScheduleUtils.SetValue(
                        GetObject(lastResource.IdField, lastResource.DataSource.First()),
                        lastResource.Field,
                        newAappointment);
                }
            }

            await CrudModule?.AddEvent(newAappointment);
        }

        /// <summary>
        /// Inline Appointment save event.
        /// </summary>
        [JSInvokable, EditorBrowsable(EditorBrowsableState.Never)]
        public async Task SaveInlineAppointment(string subject)
        {
            if (ScheduleUtils.IsMinMaxDate(GetValue(EventFields.StartTime, DialogInstance.Element).ToDateTime().Date, MinDate, MaxDate))
            {
                // Contains newly entered user data from the cell.
                TValue newData = ConvertToModel(DialogInstance.Element);
                TValue oldData = ScheduleUtils.CloneData(DialogInstance.Element);
                ScheduleUtils.SetValue(subject, EventFields.Subject, newData);
                if (EditorWindowRef == null)
                {
                    EditorWindowRef = new EditorWindow<TValue>(ActiveView, this);
                }

                bool isAdd = string.IsNullOrEmpty(GetValue(EventFields.Id, oldData).ToString());
                string fieldChanged = isAdd ? string.Empty : EditorWindowRef.GetEditElementFieldName(oldData, newData);
                bool isRecurrenceRule = !string.IsNullOrEmpty(GetValue(EventFields.RecurrenceRule, oldData).ToString());
                bool isReccurenceEditField = isRecurrenceRule && (string.Equals(fieldChanged, EventFields.RecurrenceID, StringComparison.Ordinal) || string.Equals(fieldChanged, EventFields.RecurrenceException, StringComparison.Ordinal));
                var eventObject = EditorEventObject(oldData);
                if (EventSettings.ScheduleField.EditorTemplate == null && (!isRecurrenceRule || isAdd || isReccurenceEditField))
                {
                    int overlapCount = EventBase.FindMaxOverlapCount(newData);
                    EventBase.SetOverlapEvents(newData);
                    if (overlapCount > ActiveView.MaxOverlapCount)
                    {
                        ActiveView.MaxOverlapCount = overlapCount;
                    }
                }

                if (isAdd)
                {
                    await EditorWindowRef?.AddEvent(new List<TValue> { newData });
                }
                else
                {
                    await EditorWindowRef?.DoEventAction(eventObject, new List<TValue> { newData });
                }
            }
        }

        /// <summary>
        /// Navigated event through view.
        /// </summary>
        [JSInvokable, EditorBrowsable(EditorBrowsableState.Never)]
        public async Task OnViewNavigate(DateTime date, View currentView)
        {
            if (ScheduleUtils.IsMinMaxDate(date.Date, MinDate, MaxDate))
            {
                IsDateChanged = true;
                SelectedDate = await SfBaseUtils.UpdateProperty(date, selectedDate, SelectedDateChanged);
                await ChangeCurrentViewAsync(currentView);
            }
        }

        /// <summary>
        /// Navigated event to date.
        /// </summary>
        [JSInvokable, EditorBrowsable(EditorBrowsableState.Never)]
        public async Task OnDateNavigate(string type)
        {
            await ChangeDateAsync(GetNextPreviousDate(type));
        }

        /// <summary>
        /// Triggers on deletion of events.
        /// </summary>
        [JSInvokable, EditorBrowsable(EditorBrowsableState.Never)]
        public void ProcessDelete(List<Guid> eventGuid)
        {
            List<AppointmentData<TValue>> events = EventProcessed.Where(data => eventGuid.Contains(data.UniqueId) && !data.IsReadonly).ToList();
            ActiveEventData.EventCollection = new List<TValue>();
            foreach (var item in events)
            {
                ActiveEventData.EventCollection.Add(item.ActualAppointment);
            }

            if (!EventSettings.AllowDeleting || events.Count < 1)
            {
                return;
            }

            if (events.Count > 1)
            {
                AlertWindowRef.WindowType = "MultiDelete";
                AlertWindowRef.CallStateHasChanged();
                return;
            }

            if (!string.IsNullOrEmpty(events.First().RecurrenceRule))
            {
                AlertWindowRef.WindowType = "RecurrenceDelete";
                AlertWindowRef.CallStateHasChanged();
                return;
            }

            AlertWindowRef.WindowType = "Delete";
            ActiveEventData.Event = events.First().ActualAppointment;
            AlertWindowRef.CallStateHasChanged();
        }

        /// <summary>
        /// Triggers on set crud event.
        /// </summary>
        [JSInvokable, EditorBrowsable(EditorBrowsableState.Never)]
        public async Task TriggerCreatedEvent()
        {
            CurrentEventGuid = default;
            if (ScheduleUtils.IsMinMaxDate(ActiveEventData.Event, MinDate, MaxDate))
            {
                ScheduleUtils.SetValue(Guid.NewGuid(), EventFields.Id, ActiveEventData.Event);
                TValue eventObject = ScheduleUtils.CloneData(ActiveEventData.Event);
                await CrudModule?.SaveEvent(eventObject, CurrentAction.Save);
            }
        }

        /// <summary>
        /// Suppress tooltip for container scroll.
        /// </summary>
        [JSInvokable, EditorBrowsable(EditorBrowsableState.Never)]
        public void SuppressTooltip(bool isScroll)
        {
            if (EventTooltipRef != null)
            {
                EventTooltipRef.target = isScroll ? null : "#" + ID + " .e-appointment";
            }
        }

        /// <summary>
        /// Method to get selected date.
        /// </summary>
        private DateTime GetSelectedDate(DateTime date)
        {
            if (date <= MinDate)
            {
                return MinDate;
            }
            else if (date >= MaxDate)
            {
                return MaxDate;
            }

            return date;
        }

        /// <summary>
        /// Method to update child properties.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void UpdateChildProperties(string key, object propertyValue)
        {
            switch (key)
            {
                case nameof(ScheduleViews):
                    ScheduleViews = (List<ScheduleView>)propertyValue;
                    break;
                case nameof(ScheduleResources):
                    ScheduleResources = (List<IScheduleResources>)propertyValue;
                    ResourceCollection = new List<Resource>();
                    break;
                case nameof(HeaderRows):
                    HeaderRows = (List<ScheduleHeaderRow>)propertyValue;
                    break;
                case nameof(EventSettings):
                    EventSettings = propertyValue == null ? new ScheduleEventSettings<TValue>() : (IScheduleEventSettings)propertyValue;
                    if (propertyValue == null)
                    {
                        EventSettings.UpdateFieldsProperties(EventSettings.ScheduleField);
                    }

                    break;
                case nameof(WorkHours):
                    ScheduleWorkHours workHours = propertyValue == null ? new ScheduleWorkHours() : (ScheduleWorkHours)propertyValue;
                    WorkHours = workHours;
                    break;
                case nameof(TimeScale):
                    ScheduleTimeScale timeScale = propertyValue == null ? new ScheduleTimeScale() : (ScheduleTimeScale)propertyValue;
                    TimeScale = timeScale;
                    break;
                case nameof(ScheduleGroup):
                    ScheduleGroup scheduleGroup = propertyValue == null ? new ScheduleGroup() : (ScheduleGroup)propertyValue;
                    ScheduleGroup = scheduleGroup;
                    break;
                case nameof(QuickInfoTemplates):
                    QuickInfoTemplates = propertyValue == null ? new ScheduleQuickInfoTemplates() : (ScheduleQuickInfoTemplates)propertyValue;
                    break;
            }
        }
    }
}
