using Microsoft.JSInterop;
using Syncfusion.Blazor.Schedule.Internal;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using static Syncfusion.Blazor.Internal.SfBaseUtils;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>Schedule component</summary>
    /// <typeparam name="TValue">Specifies the type of Scheduler's Data</typeparam>
    /// <example>
    /// <code>
    /// &lt;SfSchedule @ref="@ScheduleObj"&gt;
    /// &lt;/SfSchedule&gt;
    /// </code>
    /// </example>
    public sealed partial class SfSchedule<TValue> : SfBaseComponent, ISchedule // to create the Schedule component
    {
        /// <summary>Initiate the Schedule control rendering for the first time</summary>
        /// <returns>Return the Task of OnInitializedAsync</returns>
        protected override async Task OnInitializedAsync()
        { // When the page navigates to Schedule, this method will initialize the schedule rendering.
            ScriptModules = Syncfusion.Blazor.Internal.SfScriptModules.Popup | Syncfusion.Blazor.Internal.SfScriptModules.Schedule | Syncfusion.Blazor.Internal.SfScriptModules.Splitters;
            await ux();
            agendaDaysCount = AgendaDaysCount;
            allowDragAndDrop = AllowDragAndDrop;
            allowKeyboardInteraction = AllowKeyboardInteraction;
            allowClipboard = AllowClipboard;
            allowInline = AllowInline;
            allowResizing = AllowResizing;
            allowMultiDrag = AllowMultiDrag;
            currentView = CurrentView;
            dateFormat = DateFormat;
            timeFormat = TimeFormat;
            enableRtl = EnableRtl;
            endHour = EndHour;
            firstDayOfWeek = FirstDayOfWeek;
            firstMonthOfYear = FirstMonthOfYear;
            height = Height;
            hideEmptyAgendaDays = HideEmptyAgendaDays;
            maxDate = MaxDate;
            minDate = MinDate;
            quickInfoOnSelectionEnd = QuickInfoOnSelectionEnd;

            isReadonly = Readonly;
            rowAutoHeight = EnableAutoRowHeight;

            selectedDate = SelectedDate;
            selectedDate = SelectedDate = await UpdateProperty(GetSelectedDate(SelectedDate), selectedDate, SelectedDateChanged);

            showTimeIndicator = ShowTimeIndicator;
            showWeekNumber = ShowWeekNumber;
            showWeekend = ShowWeekend;
            startHour = StartHour;
            timezone = Timezone;
            workDays = WorkDays;
            allowOverlap = AllowOverlap;
            width = Width;
            StyleText = "width:" + Syncfusion.Blazor.Internal.SfBaseUtils.FormatUnit(Width);
            monthsCount = MonthsCount;
            timezoneDataSource = TimezoneDataSource;


            UpdateChildProperties(nameof(EventSettings), EventSettings);
            UpdateChildProperties(nameof(ScheduleGroup), this.ScheduleGroup);
            UpdateChildProperties(nameof(QuickInfoTemplates), QuickInfoTemplates);
            UpdateChildProperties(nameof(TimeScale), TimeScale);
            UpdateChildProperties(nameof(WorkHours), WorkHours);

            if (string.IsNullOrEmpty(ID))
            {
                if (EnablePersistence)
                {
                    throw new InvalidOperationException("The ID property of Scheduler must not be null or Empty when using EnablePersistance.");
                }

                ID = Syncfusion.Blazor.Internal.SfBaseUtils.GenerateID("Schedule");
            }

            SetTimezoneInfo();
            FormatedTimeStr = timeFormat ?? Syncfusion.Blazor.Internal.Intl.GetCulture().DateTimeFormat.ShortTimePattern;
            ResourceBase = new ResourceBase<TValue>(this);
            SetEventFields();
            EventBase = new EventBase<TValue>(this);
            CrudModule = new CrudModule<TValue>(this);
            ActiveEventData = new EventClickArgs<TValue>();
        }

        /// <summary>This method called when the setParameters get updated, used to perform the any action for any modified values</summary>
        /// <returns>None</returns>
        private void OnScheduleParametersSetAsync()
        {
            // Checking any property value was updated, if updated the respective value will return, else it will return the old value.
            agendaDaysCount = NotifyPropertyChanges(nameof(AgendaDaysCount), AgendaDaysCount, agendaDaysCount);
            allowDragAndDrop = NotifyPropertyChanges(nameof(AllowDragAndDrop), AllowDragAndDrop, allowDragAndDrop);
            allowInline = NotifyPropertyChanges(nameof(AllowInline), AllowInline, allowInline);
            allowKeyboardInteraction = NotifyPropertyChanges(nameof(AllowKeyboardInteraction), AllowKeyboardInteraction, allowKeyboardInteraction);
            allowClipboard = NotifyPropertyChanges(nameof(AllowClipboard), AllowClipboard, allowClipboard);
            allowResizing = NotifyPropertyChanges(nameof(AllowResizing), AllowResizing, allowResizing);
            allowMultiDrag = NotifyPropertyChanges(nameof(AllowMultiDrag), AllowMultiDrag, allowMultiDrag);
            allowMultiRowSelection = NotifyPropertyChanges(nameof(AllowMultiRowSelection), AllowMultiRowSelection, allowMultiRowSelection);
            allowMultiCellSelection = NotifyPropertyChanges(nameof(AllowMultiCellSelection), AllowMultiCellSelection, allowMultiCellSelection);
            currentView = NotifyPropertyChanges(nameof(CurrentView), CurrentView, currentView);
            dateFormat = NotifyPropertyChanges(nameof(DateFormat), DateFormat, dateFormat);
            timeFormat = NotifyPropertyChanges(nameof(TimeFormat), TimeFormat, timeFormat);
            enableRtl = NotifyPropertyChanges(nameof(EnableRtl), EnableRtl, enableRtl);
            enableAllDayScroll = NotifyPropertyChanges(nameof(EnableAllDayScroll), EnableAllDayScroll, enableAllDayScroll);
            endHour = NotifyPropertyChanges(nameof(EndHour), EndHour, endHour);
            firstDayOfWeek = NotifyPropertyChanges(nameof(FirstDayOfWeek), FirstDayOfWeek, firstDayOfWeek);
            firstMonthOfYear = NotifyPropertyChanges(nameof(FirstMonthOfYear), FirstMonthOfYear, firstMonthOfYear);
            height = NotifyPropertyChanges(nameof(Height), Height, height);
            hideEmptyAgendaDays = NotifyPropertyChanges(nameof(HideEmptyAgendaDays), HideEmptyAgendaDays, hideEmptyAgendaDays);
            maxDate = NotifyPropertyChanges(nameof(MaxDate), MaxDate, maxDate);
            minDate = NotifyPropertyChanges(nameof(MinDate), MinDate, minDate);
            quickInfoOnSelectionEnd = NotifyPropertyChanges(nameof(QuickInfoOnSelectionEnd), QuickInfoOnSelectionEnd, quickInfoOnSelectionEnd);
            isReadonly = NotifyPropertyChanges(nameof(Readonly), Readonly, isReadonly);
            rowAutoHeight = NotifyPropertyChanges(nameof(EnableAutoRowHeight), EnableAutoRowHeight, rowAutoHeight);
            selectedDate = NotifyPropertyChanges(nameof(SelectedDate), SelectedDate, selectedDate);
            showTimeIndicator = NotifyPropertyChanges(nameof(ShowTimeIndicator), ShowTimeIndicator, showTimeIndicator);
            showWeekNumber = NotifyPropertyChanges(nameof(ShowWeekNumber), ShowWeekNumber, showWeekNumber);
            showWeekend = NotifyPropertyChanges(nameof(ShowWeekend), ShowWeekend, showWeekend);
            startHour = NotifyPropertyChanges(nameof(StartHour), StartHour, startHour);
            timezone = NotifyPropertyChanges(nameof(Timezone), Timezone, timezone);
            workDays = NotifyPropertyChanges(nameof(WorkDays), WorkDays, workDays);
            allowOverlap = NotifyPropertyChanges(nameof(AllowOverlap), AllowOverlap, allowOverlap);
            width = NotifyPropertyChanges(nameof(Width), Width, width);
            monthsCount = NotifyPropertyChanges(nameof(MonthsCount), MonthsCount, monthsCount);
            timezoneDataSource = NotifyPropertyChanges(nameof(TimezoneDataSource), TimezoneDataSource, timezoneDataSource);
            if (PropertyChanges.ContainsKey(nameof(TimeFormat)))
            {
                FormatedTimeStr = TimeFormat ?? Syncfusion.Blazor.Internal.Intl.GetCulture().DateTimeFormat.ShortTimePattern;
            }
        }

        /// <summary>This method used to get the field value from the provided Data.</summary>
        /// <param name="fieldName">Specifies the name of the field.</param>
        /// <param name="obj">Specifies the data about which the value is get.</param>
        /// <returns>Returns the value for corresponding field.</returns>
        internal object GetValue(string fieldName, TValue obj)
        {
            return accessor.GetValue(obj, fieldName);
        }

        /// <summary>This method used to get the field value from the provided Data.</summary>
        /// <param name="fieldName">Specifies the name of the field.</param>
        /// <param name="obj">Specifies the data about which the value is get.</param>
        /// <returns>Returns the value for corresponding field.</returns>
        internal object GetObject(string fieldName, object obj)
        {
            return propertyAccessor.GetValue(obj, fieldName);
        }

        /// <summary>This method is used to add data.</summary>
        /// <param name="data">Specifies the data to be added to the Events collection.</param>
        public async Task AddEventAsync(TValue data)
        {
            await CrudModule?.AddEvent(data);
        }

        /// <summary>This method is used to add data collection</summary>
        /// <param name="data">Specifies the data collection to add to the Events collection.</param>
        public async Task AddEventAsync(List<TValue> data)
        {
            await CrudModule?.AddEvents(data);
        }

        /// <summary>This method used to add resource dynamically at the specified location.</summary>
        /// <param name="resources">Specifies the resource object to add to the DataSource collection.</param>
        /// <param name="name">Specifies the name of the resource.</param>
        /// <param name="index">Specifies the index to insert the resource.</param>
        public void AddResource<T>(List<T> resources, string name, int index)
        {
            foreach (Resource resource in ResourceCollection)
            {
                if (resources != null && resource.Name == name)
                {
                    for (int i = 0; i < resources.Count; i++)
                    {
                        List<object> resourceDataSource = resource.DataSource.ToList();
                        int insertionPoint = index > resourceDataSource.Count ? resourceDataSource.Count : index + i;
                        resourceDataSource.Insert(insertionPoint, resources[i]);
                        resource.DataSource = resourceDataSource;
                    }
                }
            }

            UIStateValues.GroupIndex = 0;
            InvokeAsync(() =>
            {
                return RefreshLayout(true);
            });
        }

        /// <summary>The method used to close the editor window of the <see cref="SfSchedule{TValue}"/>.</summary>
        public void CloseEditor()
        {
            EditorWindowRef.Dialogvisibility = false;
        }

        /// <summary>Used to Close the QuickPopUp</summary>
        /// <returns>Return the Task of CloseQuickInfoPopupAsync</returns>
        [JSInvokable]
        public async Task CloseQuickInfoPopupAsync()
        {
            if (QuickPopupRef != null)
            {
                await QuickPopupRef.OnPopupClose();
            }
        }

        /// <summary>The method used to close the tooltip of the <see cref="SfSchedule{TValue}"/>.</summary>
        public async void CloseTooltipAsync()
        {
            if (EventTooltipRef != null)
            {
                await EventTooltipRef.Close();
            }
        }

        /// <summary>This method used to collapse the specific <see cref="Resource"/>.</summary>
        /// <param name="resourceId">Specifies the resource Id of the instance.</param>
        /// <param name="name">Specifies the resource name.</param>
        public async Task CollapseResourceAsync<T>(T resourceId, string name)
        {
            List<CellData> renderedResource = ResourceBase.RenderedResource.FindAll(r => r.Resource.Name == name);
            if (renderedResource.Count > 0)
            {
                CellData targetResource = renderedResource.FirstOrDefault(r => GetObject(r.Resource.IdField, r.ResourceData).Equals(resourceId));
                if (targetResource?.InternalFields.TreeIconClass == "e-resource-tree-icon e-resource-collapse")
                {
                    await ExpandcollapseResource(targetResource);
                }
            }
        }

        /// <summary>This method is used to delete Event.</summary>
        /// <param name="eventData">Specifies the event data to be deleted from schedule.</param>
        /// <param name="currentAction">Specifies the action to do the current event.</param>
        /// <returns>Return the Task of DeleteEventAsync.</returns>
        public async Task DeleteEventAsync(TValue eventData, CurrentAction? currentAction = default)
        {
            await CrudModule?.DeleteEvent(eventData, currentAction);
        }

        /// <summary>This method is used to delete Event.</summary>
        /// <param name="id">Specifies the id value of the data to be removed from the Events collection.</param>
        /// <param name="currentAction">Specifies the action to do the current event.</param>
        /// <returns>Return the Task of DeleteEventAsync.</returns>
        public async Task DeleteEventAsync<T>(T id, CurrentAction? currentAction = default)
        {
            await CrudModule?.DeleteEvent(id, currentAction);
        }

        /// <summary>This method used to expand the specific resource.</summary>
        /// <param name="resourceId">Specifies the resource id of the instance</param>
        /// <param name="name">Specifies the resource name</param>
        public async Task ExpandResourceAsync<T>(T resourceId, string name)
        {
            List<CellData> renderedResource = ResourceBase.RenderedResource.FindAll(r => r.Resource.Name == name);
            if (renderedResource.Count > 0)
            {
                CellData targetResource = renderedResource.FirstOrDefault(r => GetObject(r.Resource.IdField, r.ResourceData).Equals(resourceId));
                if (targetResource?.InternalFields.TreeIconClass == "e-resource-tree-icon e-resource-expand")
                {
                    await ExpandcollapseResource(targetResource);
                }
            }
        }

        /// <summary>This method is used to export the scheduler data to excel form.</summary>
        /// <param name="excelExportOptions">Specifies the options used to export the data in form of excel.</param>
        /// <returns>Return the Task of ExportToExcelAsync.</returns>
        public async Task ExportToExcelAsync(ExportOptions excelExportOptions = default)
        {
            var excelExport = new ExcelExport<TValue>(this);
            await excelExport.InitializeExcelExport(excelExportOptions);
        }

        /// <summary>This method used to export the scheduler data to iCalendar form.</summary>
        /// <param name="fileName">Specifies the file name of the exported iCalendar file.</param>
        /// <param name="customData">Specifies the custom event objects that needs to be exported</param>
        /// <returns>Return the Task of ExportToICalendarAsync.</returns>
        public async Task ExportToICalendarAsync(string fileName = null, List<TValue> customData = null)
        {
            IEnumerable data = EventsData;
            if (customData?.Count > 0)
            {
                data = customData ?? EventsData;
            }

            string timezoneId = Timezone;
            if (string.IsNullOrEmpty(timezoneId))
            {
                timezoneId = JSRuntime is IJSInProcessRuntime ? TimeZoneInfo.Local.Id : TimezoneHelper.TimezoneInfoToWindowsTimezone(TimeZoneInfo.Local.Id);
            }

            var icsExport = new ICSExport<TValue>(this);
            string content = icsExport.ICSFile(data, EventFields, timezoneId??TimeZoneInfo.Local.Id);

            await InvokeMethod("sfBlazor.Schedule.exportToICS", content, fileName ?? "Calender");
        }

        /// <summary>This method used to retrieve the block events.</summary>
        /// <param name="startDate">Specifies the start date needs to be returned.</param>
        /// <param name="endDate">Specifies the end date needs to be returned.</param>
        /// <param name="includeOccurrences">Specifies whether the return values should include the occurrence block events or not</param>
        /// <returns>Return the Task of GeBlocktEventsAsync</returns>
        public async Task<List<TValue>> GetBlockEventsAsync(DateTime? startDate = default, DateTime? endDate = default, bool? includeOccurrences = default)
        {
            List<TValue> data = new List<TValue>();
            if (includeOccurrences.HasValue && includeOccurrences.Value)
            {
                data = EventBase.GetProcessedEvents(BlockData);
            }
            else
            {
                data = BlockData;
            }

            return await EventBase.FilterEventsByRange(data, startDate, endDate);
        }

        /// <summary>This method used to get the range of the current screen displayed.</summary>
        public List<DateTime> GetCurrentViewDates()
        {
            return ActiveView?.RenderDates;
        }

        /// <summary>This method used to get the displayed events of <see cref="SfSchedule{TValue}"/></summary>
        /// <returns>Returns the events data that are rendered.</returns>
        public List<TValue> GetCurrentViewEvents()
        {
            return EventProcessed.Select(x => x.ActualAppointment).ToList();
        }

        /// <summary>This method used to get the list of deleted event occurrences by given recurrence event</summary>
        /// <param name="recurrenceData">Specifies the recurrence event</param>
        /// <returns>Return the deletes occurrences for the provides recurrence event.</returns>
        public List<TValue> GetDeletedOccurrences<T>(T recurrenceData)
        {
            return EventBase.GetDeletedOccurrences(recurrenceData);
        }

        /// <summary>This method used to get the maximum event id</summary>
        public async Task<T> GetMaxEventIdAsync<T>()
        {
            return await Task.FromResult((T)EventBase?.GetMaxEventId(0));
        }

        /// <summary>This method used to retrieve the normal events.</summary>
        /// <param name="startDate">Specifies the start date needs to be returned.</param>
        /// <param name="endDate">Specifies the end date needs to be returned.</param>
        /// <param name="includeOccurrences">Specifies whether the return values should include the occurrence events or not</param>
        /// <returns>Return the Task of GeEventsAsync</returns>
        public async Task<List<TValue>> GetEventsAsync(DateTime? startDate = default, DateTime? endDate = default, bool? includeOccurrences = default)
        {
            return await EventBase.GetEvents(startDate, endDate, includeOccurrences);
        }

        /// <summary>This method used to get the list of event occurrences by given event id</summary>
        /// <param name="eventID">Specifies the id of the recurring event</param>
        /// <returns>Return the occurrences list for given event id</returns>
        public List<TValue> GetOccurrencesByID<T>(T eventID)
        {
            return EventBase.GetOccurrencesById(eventID);
        }

        /// <summary>This method used to get the list of event occurrences by given time range</summary>
        /// <param name="startTime">Specifies the start date and time of the range</param>
        /// <param name="endTime">Specifies the end date and time of the range</param>
        /// <returns>Return the occurrences list for given time range.</returns>
        public List<TValue> GetOccurrencesByRange(DateTime startTime, DateTime endTime)
        {
            return EventBase.GetOccurrencesByRange(startTime, endTime);
        }

        /// <summary>This method used to get the resource details using the index</summary>
        /// <param name="index">Specifies the index of the resource</param>
        /// <returns>Return the resource instance for the specified index.</returns>
        public ResourceDetails<TValue> GetResourceByIndex(int index)
        {
            if (ResourceBase != null && ResourceBase.LastResourceLevel != null)
            {
                if (index < 0 || index >= ResourceBase.LastResourceLevel.Count)
                {
                    return null;
                }

                CellData resourceRow = ResourceBase.LastResourceLevel[index];
                TValue groupObj = Activator.CreateInstance<TValue>();
                ResourceBase.SetResourceValues(groupObj, index);
                return new ResourceDetails<TValue> { Resource = resourceRow.Resource, ResourceData = resourceRow.ResourceData, GroupData = groupObj };
            }

            return null;
        }

        /// <summary>This method used to retrieve the Resource Collections which is initialized in <see cref="Schedule"/>.</summary>
        public List<Resource> GetResourceCollections()
        {
            return ResourceCollection;
        }

        /// <summary>This method used to get the selected cells from the scheduler</summary>
        /// <returns>Return the details for the selected cells</returns>
        public async Task<CellClickEventArgs> GetSelectedCellsAsync()
        {
            CellClickEventArgs selectedCellsData = await InvokeMethod<CellClickEventArgs>("sfBlazor.Schedule.getSelectedDetails", true, dataId, false);
            if (selectedCellsData != null)
            {
                selectedCellsData.StartTime = DateTime.SpecifyKind(selectedCellsData.StartTime, DateTimeKind.Local);
                selectedCellsData.EndTime = DateTime.SpecifyKind(selectedCellsData.EndTime, DateTimeKind.Local);
            }

            return selectedCellsData;
        }

        /// <summary>This method used to get the selected elements from the scheduler</summary>
        /// <returns>Return the details for the selected elements</returns>
        public async Task<List<TValue>> GetSelectedEventsAsync()
        {
            List<TValue> appCollection = new List<TValue>();
            string[] eventGuid = await InvokeMethod<string[]>("sfBlazor.Schedule.getSelectedDetails", true, dataId, true);
            if (eventGuid != null)
            {
                appCollection = await GetSelectedEventsFromGuid(eventGuid, true);
            }

            return appCollection;
        }

        /// <summary>This method used to retrieve the element details using the point.</summary>
        /// <param name="left">Specifies the left (x-axis) point value.</param>
        /// <param name="top">Specifies the top (y-axis) point value.</param>
        /// <returns>Return the element details that are in specified point.</returns>
        public async Task<ElementInfo<TValue>> GetElementInfoAsync(int left, int top)
        {
            ElementInfoArgs data = await InvokeMethod<ElementInfoArgs>("sfBlazor.Schedule.getElementInfo", true, dataId, left, top);

            if (data == null)
            {
                return null;
            }

            ElementInfo<TValue> targetData = new ElementInfo<TValue>();


            switch (data.ElementType)
            {
                case "event":
                    if (string.IsNullOrEmpty(data.EventGuid))
                    {
                        targetData = new ElementInfo<TValue>();
                    }
                    else
                    {
                        AppointmentData<TValue> appointmentData = EventProcessed.FirstOrDefault(x => x.UniqueId.ToString().Equals(data.EventGuid, StringComparison.Ordinal));
                        targetData.EventData = appointmentData.ActualAppointment;
                        targetData.ElementType = ElementType.Event;
                    }

                    break;
                case "workCell":
                case "allDayCell":
                case "headerCell":
                case "minorSlot":
                case "majorSlot":
                    targetData.StartTime = DateTime.SpecifyKind(data.StartTime.Value, DateTimeKind.Local);
                    targetData.EndTime = DateTime.SpecifyKind(data.EndTime.Value, DateTimeKind.Local);
                    targetData.IsAllDay = data.IsAllDay;
                    targetData.ElementType = ElementType.WorkCells;
                    if (data.GroupIndex.HasValue)
                    {
                        if (currentView == View.Day || currentView == View.Week || currentView == View.WorkWeek || currentView == View.Month)
                        {
                            targetData.ResourceData = GetResourcesFromGroupOrder(ResourceBase.LastResourceLevel[data.GroupIndex.Value].GroupOrder);
                        }
                        else
                        {
                            targetData.ResourceData = GetResourcesFromGroupOrder(ResourceBase.RenderedResource[data.GroupIndex.Value].GroupOrder);
                        }
                    }

                    break;
                case "resource":
                    targetData.ElementType = ElementType.ResourceHeader;
                    CellData cellData = data.GroupIndex == null ? ActiveView.GetCellData(data.RowIndex.Value, data.ColumnIndex.Value) : ActiveView.GetCellData(data.GroupIndex.Value, 0);
                    if (cellData != null)
                    {
                        targetData.ResourceData = GetResourcesFromGroupOrder(cellData.GroupOrder);
                    }

                    break;
            }

            if (data.ElementType == "allDayCell")
            {
                targetData.ElementType = ElementType.AllDayCells;
            }

            if (data.ElementType == "headerCell")
            {
                targetData.ElementType = ElementType.DateHeader;
            }

            if (data.ElementType == "minorSlot")
            {
                targetData.ElementType = ElementType.MinorSlot;
            }

            if (data.ElementType == "majorSlot")
            {
                targetData.ElementType = ElementType.MajorSlot;
            }

            return targetData;
        }

        private List<object> GetResourcesFromGroupOrder(List<string> groupOrder)
        {
            if (ActiveViewOptions.Group.Resources.Length > 0 && groupOrder != null && groupOrder.Count > 0)
            {
                List<object> resources = new List<object>();
                for (int i = 0; i < groupOrder.Count; i++)
                {
                    object resourceData = ResourceCollection[i].DataSource.FirstOrDefault((resData) => GetObject(ResourceCollection[i].IdField, resData).ToString() == groupOrder[i]);
                    if (resourceData != null)
                    {
                        resources.Add(resourceData);
                    }
                }

                return resources;
            }

            return null;
        }

        /// <summary>This method used to get the details of an element from the scheduler</summary>
        /// <returns>Return the Task of GetTargetCellAsync</returns>
        public async Task<CellClickEventArgs> GetTargetCellAsync(int left, int top)
        {
            CellClickEventArgs targetCellData = await InvokeMethod<CellClickEventArgs>("sfBlazor.Schedule.getTargetDetails", true, dataId, left, top, "cell");
            if (targetCellData != null)
            {
                targetCellData.StartTime = DateTime.SpecifyKind(targetCellData.StartTime, DateTimeKind.Local);
                targetCellData.EndTime = DateTime.SpecifyKind(targetCellData.EndTime, DateTimeKind.Local);
            }

            return targetCellData;
        }

        /// <summary>This method used to get the details of an element from the scheduler</summary>
        /// <returns>Return the Task of GetTargetEventAsync</returns>
        public async Task<TValue> GetTargetEventAsync(int left, int top)
        {
            string uniqueId = await InvokeMethod<string>("sfBlazor.Schedule.getTargetDetails", true, dataId, left, top, "event");
            if (string.IsNullOrEmpty(uniqueId))
            {
                return Activator.CreateInstance<TValue>();
            }

            AppointmentData<TValue> appointmentData = EventProcessed.FirstOrDefault(x => x.UniqueId.ToString().Equals(uniqueId, StringComparison.Ordinal));
            AppointmentData<TValue> blockAppointmentData;
            if (appointmentData == null)
            {
                blockAppointmentData = BlockProcessed.FirstOrDefault(x => x.UniqueId.ToString().Equals(uniqueId, StringComparison.Ordinal));
                return blockAppointmentData.ActualAppointment;
            }

            return appointmentData.ActualAppointment;
        }

        /// <summary>This method used to hide the spinner</summary>
        /// <returns>Return the Task of HideSpinnerAsync.</returns>
        public async Task HideSpinnerAsync()
        {
            if (HasSpinner)
            {
                await SpinnerRef?.HideAsync();
            }
        }

        /// <summary>This method used to import .ics file content into Scheduler</summary>
        /// <param name="fileContent">Specifies the ics content need to imported</param>
        /// <returns>Return the Task of ImportICalendarAsync.</returns>
        public async Task ImportICalendarAsync(string fileContent)
        {
            var icsImport = new ICSImport<TValue>(this);
            List<TValue> formattedData = icsImport.RenderingImportAppointments(fileContent, EventFields);
            await CrudModule.AddEvents(formattedData);
        }

        /// <summary>This method used to indicate whether the given slot(event) is available.</summary>
        /// <param name="eventData">Specifies the event to identify available slot</param>
        /// <returns>Return the Task of IsSlotAvailableAsync.</returns>
        public async Task<bool> IsSlotAvailableAsync(TValue eventData)
        {
            DateTime eventStart = Convert.ToDateTime(GetValue(EventFields.StartTime, eventData), CultureInfo.InvariantCulture);
            DateTime eventEnd = Convert.ToDateTime(GetValue(EventFields.EndTime, eventData), CultureInfo.InvariantCulture);
            object eventId = GetValue(EventFields.Id, eventData);
            int? index = 0;
            if (ResourceBase?.LastResourceLevel?.Count > 0)
            {
                ////Gets the lastlevel resource details.
                string levelName = ResourceCollection[ResourceCollection.Count - 1].Name;
                object resourceId = GetValue(ResourceCollection[ResourceCollection.Count - 1].Field, eventData);

                List<CellData> lastResource = (ResourceBase.RenderedResource ?? ResourceBase.LastResourceLevel).FindAll(r => r.Resource.Name == levelName);
                if (lastResource.Count > 0)
                {
                    if (ActiveViewOptions.Group.AllowGroupEdit)
                    {
                        bool available = true;
                        foreach (var id in (Array)resourceId)
                        {
                            index = EventBase.GetGroupIndexFromEvent(id, eventData);
                            available = await EventBase.IsSlotAvailable(eventStart, eventEnd, index, eventId);
                            if (!available)
                            {
                                break;
                            }
                        }

                        return available;
                    }
                    else
                    {
                        index = lastResource.FirstOrDefault(r => Equals(GetObject(r.Resource.IdField, r.ResourceData), resourceId))?.GroupIndex;
                    }
                }
            }

            return await EventBase.IsSlotAvailable(eventStart, eventEnd, index, eventId);
        }

        /// <summary>This method used to indicate whether the given slot is available.</summary>
        /// <param name="startTime">Specifies the start time of the slot.</param>
        /// <param name="endTime">Specifies the end time of the slot.</param>
        /// <param name="groupIndex">Specifies the resource index.</param>
        /// <returns>Return the Task of IsSlotAvailableAsync.</returns>
        public async Task<bool> IsSlotAvailableAsync(DateTime startTime, DateTime? endTime = default, int? groupIndex = default)
        {
            return await EventBase.IsSlotAvailable(startTime, endTime, groupIndex, null);
        }

        /// <summary>The method used to open the editor window of the <see cref="SfSchedule{TValue}"/>.</summary>
        /// <param name="data">Specifies the quick popup cell details on which the editor will populated.</param>
        /// <param name="action">Specifies the current action type to perform editor window needs to be open.</param>
        /// <param name="repeatType">Specifies the repeat type of the event</param>
        public async Task OpenEditorAsync(CellClickEventArgs data, CurrentAction action, RepeatType? repeatType = default)
        {
            if (data == null)
            {
                return;
            }

            IsEditor = true;
            await EditorWindowRef?.OpenEditorServer(data, action, repeatType);
        }

        /// <summary>The method used to open the editor window of the <see cref="SfSchedule{TValue}"/>.</summary>
        /// <param name="data">Specifies the event data which displayed on editor fields.</param>
        /// <param name="action">Specifies the current action type to perform editor window needs to be open.</param>
        /// <returns>Return the Task of OpenEditorAsync.</returns>
        public async Task OpenEditorAsync(TValue data, CurrentAction action)
        {
            IsEditor = true;

            ////To set CurrentEventGuid value basesd on eventid and starttime of the event data. Because GetMaxOccurenceDate() value is calculated with this guid value in QuickPopup component.
            if (action == CurrentAction.EditOccurrence)
            {
                var appData = EventProcessed.Find(eventsData => GetValue(EventFields.Id, data).Equals(GetValue(EventFields.Id, eventsData.ActualAppointment)) && Convert.ToDateTime(GetValue(EventFields.StartTime, data), CultureInfo.InvariantCulture) == Convert.ToDateTime(GetValue(EventFields.StartTime, eventsData.ActualAppointment), CultureInfo.InvariantCulture));
                if (appData != null)
                {
                    if (appData.UniqueId != default)
                    {
                        CurrentEventGuid = appData.UniqueId;
                    }
                }
            }

            if (action != CurrentAction.Add)
            {
                ActiveEventData.Event = data;
            }

            await EditorWindowRef?.OpenEditorServer(data, action);
        }

        /// <summary>This method used to print the scheduler.</summary>
        /// <returns>Return the Task of PrintAsync.</returns>
        public async Task PrintAsync()
        {
            await InvokeMethod("sfBlazor.Schedule.printSchedule", dataId);
        }

        /// <summary>This method used to print the scheduler with options like HTML content, stylesheet links, client window title, and header title. It initializes a print operation with the provided options.</summary>
        /// <param name="options">Specifies the configuration for the print operation, including HTML content, stylesheet links, client window title, header title, and enable print collection.</param>
        /// <returns>Return the Task of PrintAsync.</returns>
        public async Task PrintAsync(PrintOptions options)
        {
            await InvokeMethod("sfBlazor.Schedule.printWithOptions", dataId, DotnetObjectReference, options);
        }

        /// <summary>This method is used to refresh Scheduler with event data source.</summary>
        /// <param name="isRemoteRefresh">Specifies whether need to remote refresh or not.</param>
        /// <returns>Return the Task of RefreshEventsAsync.</returns>
        public async Task RefreshEventsAsync(bool isRemoteRefresh = true)
        {
            if (isRemoteRefresh)
            {
                await EventBase.RefreshDataManager();
            }
            else
            {
                await OnDataReady();
            }
        }

        /// <summary>This method is used to refresh the layout of the schedule.</summary>
        /// <param name="isRefreshEvents">Specifies whether data should load remote. When passing newly datasource for Resource use false.</param>
        /// <returns>Return the Task of RefreshAsync.</returns>
        public async Task RefreshAsync(bool isRefreshEvents = true)
        {
            IsRefreshEvents = !isRefreshEvents;
            await RenderLayout().ContinueWith(t => IsRefreshEvents = false);
        }
    }
}
