/*
 * Exposes the schedule component's public operations, most of which send a request to the
 * browser-side schedule script through InvokeMethod with this instance's dataId and then map the
 * result back onto server-side state. Hit testing (GetElementInfoAsync, GetTargetCellAsync,
 * GetTargetEventAsync) returns GUIDs or cell data from the browser, and these are resolved against
 * the processed event lists EventProcessed and BlockProcessed and against the resource levels in
 * ResourceBase. Editor, quick popup, save, copy, cut and paste calls set shared state such as
 * IsEditor, ActiveEventData, CurrentEventGuid and QuickPopupRef.AppointmentData before handing off
 * to the editor window, CrudModule or the popup handlers, so that state must be set first. The
 * WebMCP methods share _webMcpRegistrationTask and _webMcpToolsRegistered so that register,
 * unregister and dispose calls wait for any registration still in flight and keep the registered
 * flag consistent.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Schedule.Internal;
using Syncfusion.Blazor.Spinner;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Syncfusion.Blazor.Schedule
{
    public sealed partial class SfSchedule<TValue> : SfBaseComponent, ISchedule
    {

        /// <summary>
        /// Retrieves information about the schedule element at the specified page position.
        /// </summary>
        /// <param name="left">X position relative to the document (from the left).</param>
        /// <param name="top">Y position relative to the document (from the top).</param>
        /// <returns>Returns a task that resolves to the element information object of the schedule.</returns>
        /// <example>
        /// <code>
        /// &lt;SfSchedule&gt;&lt;/SfSchedule&gt;
        ///
        /// @code {
        ///     SfSchedule&lt;ScheduleEvent&gt; ScheduleRef;
        ///
        ///     async Task RetrieveElementInfo()
        ///     {
        ///         var elementInfo = await ScheduleRef.GetElementInfoAsync(300, 150);
        ///     }
        /// }
        /// </code>
        /// </example>
        public async Task<ElementInfo<TValue>> GetElementInfoAsync(int left, int top)
        {
            // Starts unassigned because the null check below can return before any ElementInfo is
            // built.
            ElementInfo<TValue> result;
            // Passing true with the position asks the browser script which element lies under the
            // document point, and the answer comes back as a loosely typed ElementInfoArgs with a
            // string ElementType.
            var returnValue = await InvokeMethod<ElementInfoArgs>("sfBlazor.Schedule.getElementInfo", true, dataId, left, top).ConfigureAwait(true);
            ElementInfoArgs value = returnValue;
            // A null reply means nothing the schedule knows about was found at that point, so the
            // caller gets null rather than an empty ElementInfo.
            if (value == null)
            {
                return null;
            }
            // Created before the switch so that element type strings with no case still return an
            // ElementInfo, with every field left at its default.
            result = new ElementInfo<TValue>();
            switch (value.ElementType)
            {
                // For an appointment the browser returns only the GUID of its rendered element,
                // which is matched against each processed event's UniqueId to recover the bound
                // TValue.
                case "event":
                    // An event element without a GUID yields a fresh ElementInfo, so ElementType
                    // keeps its default instead of being reported as Event.
                    if (string.IsNullOrEmpty(value.EventGuid))
                    {
                        result = new ElementInfo<TValue>();
                    }
                    else
                    {
                        // UniqueId is turned into a string and compared ordinally, so the match
                        // depends on the browser returning the GUID in the same text format that
                        // Guid.ToString produces.
                        var app = EventProcessed.FirstOrDefault(x => x.UniqueId.ToString().Equals(value.EventGuid, StringComparison.Ordinal));
                        if (app != null)
                        {
                            result.EventData = app.ActualAppointment;
                            result.ElementType = ElementType.Event;
                        }
                    }
                    break;
                // All five cell-like element kinds share this branch and are first tagged as
                // WorkCells; the checks after the switch then narrow four of them to their own
                // ElementType.
                case "workCell":
                case "allDayCell":
                case "headerCell":
                case "minorSlot":
                case "majorSlot":
                    // SpecifyKind only relabels the times as Local and leaves the clock value
                    // unchanged, so a 09:00 slot stays 09:00 in the result.
                    result.StartTime = DateTime.SpecifyKind(value.StartTime.Value, DateTimeKind.Local);
                    result.EndTime = DateTime.SpecifyKind(value.EndTime.Value, DateTimeKind.Local);
                    result.IsAllDay = value.IsAllDay;
                    result.ElementType = ElementType.WorkCells;
                    // GroupIndex is present only when the schedule is grouped by resources, and
                    // ResourceData is left null otherwise.
                    if (value.GroupIndex != null)
                    {
                        // Day, Week, WorkWeek and Month look the group index up in
                        // LastResourceLevel, while every other view uses RenderedResource, so the
                        // same index can map to different lists depending on currentView.
                        if (currentView == View.Day || currentView == View.Week || currentView == View.WorkWeek || currentView == View.Month)
                        {
                            result.ResourceData = GetResourcesFromGroupOrder(ResourceBase.LastResourceLevel[value.GroupIndex.Value].GroupOrder);
                        }
                        else
                        {
                            result.ResourceData = GetResourcesFromGroupOrder(ResourceBase.RenderedResource[value.GroupIndex.Value].GroupOrder);
                        }
                    }
                    break;
                // A resource header yields its resource data but no times.
                case "resource":
                    result.ElementType = ElementType.ResourceHeader;
                    // The header is found by group index when the browser supplies one, and
                    // otherwise by its row and column position in the active view's cell grid.
                    var data = value.GroupIndex.HasValue ? ActiveView.GetCellData(value.GroupIndex.Value, 0) : ActiveView.GetCellData(value.RowIndex.Value, value.ColumnIndex.Value);
                    if (data != null)
                    {
                        result.ResourceData = GetResourcesFromGroupOrder(data.GroupOrder);
                    }

                    break;
            }
            // These checks run after the switch and override the WorkCells type set above;
            // workCell itself keeps WorkCells.
            if (value.ElementType == "allDayCell")
            {
                result.ElementType = ElementType.AllDayCells;
            }
            if (value.ElementType == "headerCell")
            {
                result.ElementType = ElementType.DateHeader;
            }
            if (value.ElementType == "minorSlot")
            {
                result.ElementType = ElementType.MinorSlot;
            }
            if (value.ElementType == "majorSlot")
            {
                result.ElementType = ElementType.MajorSlot;
            }
            return result;
        }

        /// <summary>
        /// Rebuilds the resource objects for one group path, where groupOrder[i] holds the ID text
        /// of the resource chosen at level i of ResourceCollection.
        /// </summary>
        private List<object> GetResourcesFromGroupOrder(List<string> groupOrder)
        {
            // Returns null when the active view has no grouping resources or the group path is
            // null or empty, so callers leave ResourceData unset.
            if (ActiveViewOptions.Group.Resources.Length != 0 && groupOrder != null && groupOrder.Count > 0)
            {
                var resourceList = new List<object>();
                // Example: for groupOrder ["2","5"] the loop picks the item whose IdField value
                // prints as "2" from ResourceCollection[0], then the item printing as "5" from
                // ResourceCollection[1].
                for (int i = 0; i < groupOrder.Count; i++)
                {
                    // IDs are compared through ToString, so a numeric ID 2 in the data matches the
                    // text "2" that comes back from the browser.
                    var resourceData = ResourceCollection[i].DataSource.FirstOrDefault(resData =>
                        GetObject(ResourceCollection[i].IdField, resData).ToString() == groupOrder[i]);

                    // A level with no matching item is skipped rather than filled with null, so
                    // the returned list can be shorter than groupOrder.
                    if (resourceData != null)
                    {
                        resourceList.Add(resourceData);
                    }
                }
                return resourceList;
            }
            return null;
        }

        /// <summary>
        /// Retrieves empty CellClickEventArgs based on the specified page position.
        /// </summary>
        /// <param name="left">X position relative to the document (from the left).</param>
        /// <param name="top">Y position relative to the document (from the top).</param>
        /// <returns>Returns a task that resolves to the CellClickEventArgs.</returns>
        /// <example>
        /// <code>
        /// &lt;SfSchedule TValue="MonthEvents"&gt;&lt;/SfSchedule&gt;
        ///
        /// @code {
        ///     SfSchedule&lt;ScheduleEvents&gt; ScheduleRef;
        ///
        ///     async Task GetEmptyCellDetails()
        ///     {
        ///         var emptyCellDetails = await ScheduleRef.GetTargetCellAsync(300, 150);
        ///     }
        /// }
        /// </code>
        /// </example>
        public async Task<CellClickEventArgs> GetTargetCellAsync(int left, int top)
        {
            // The "cell" mode asks the browser only for the empty cell under the point; a null
            // reply, meaning no cell there, is passed through unchanged.
            var returnValue = await InvokeMethod<CellClickEventArgs>("sfBlazor.Schedule.getTargetDetails", true, dataId, left, top, "cell").ConfigureAwait(true);
            if (returnValue != null)
            {
                // The browser's times are relabelled as Local without shifting them, which matches
                // how GetElementInfoAsync treats cell times.
                returnValue.StartTime = DateTime.SpecifyKind(returnValue.StartTime, DateTimeKind.Local);
                returnValue.EndTime = DateTime.SpecifyKind(returnValue.EndTime, DateTimeKind.Local);

            }
            return returnValue;
        }

        /// <summary>
        /// Retrieves event information of the schedule element at the specified page position.
        /// </summary>
        /// <param name="left">  X position relative to the document (from the left).</param>
        /// <param name="top"> Y position relative to the document (from the top).</param>
        /// <returns>Returns a task that resolves to the TValue.</returns>
        /// <example>
        /// <code>
        /// &lt;SfSchedule&gt;&lt;/SfSchedule&gt;
        ///
        /// @code {
        ///     SfSchedule&lt;ScheduleEvent&gt; ScheduleRef;
        ///
        ///     async Task GetTargetEventDetails()
        ///     {
        ///         await ScheduleRef.GetTargetEventAsync(300, 150);
        ///     }
        /// }
        /// </code>
        /// </example>
        public async Task<TValue> GetTargetEventAsync(int left, int top)
        {
            // The "event" mode returns only the GUID string of the appointment element under the
            // point, or empty when there is none.
            var eventGuid = await InvokeMethod<string>("sfBlazor.Schedule.getTargetDetails", true, dataId, left, top, "event").ConfigureAwait(true);
            if (string.IsNullOrEmpty(eventGuid))
            {
                // When nothing is under the point, the result is a new default TValue, so callers
                // cannot use null to detect a miss.
                return Activator.CreateInstance<TValue>();
            }
            // Regular appointments are looked up first; GUIDs not found there are searched in
            // BlockProcessed, the processed block events.
            var eventData = EventProcessed.FirstOrDefault(x => x.UniqueId.ToString().Equals(eventGuid, StringComparison.Ordinal));
            if (eventData == null)
            {
                var repeatEvent = BlockProcessed.FirstOrDefault(x => x.UniqueId.ToString().Equals(eventGuid, StringComparison.Ordinal));
                return repeatEvent != null ? repeatEvent.ActualAppointment : Activator.CreateInstance<TValue>();
            }
            return eventData.ActualAppointment;
        }

        /// <summary>
        /// Hides the loading indicator.
        /// </summary>
        /// <returns>Returns a task that resolves to the nothing.</returns>
        /// <example>
        ///<code>
        /// &lt;SfSchedule TValue="MonthEvents" @ref="ScheduleRef"&gt;&lt;/SfSchedule&gt;
        ///
        /// @code {
        ///     SfSchedule&lt;ScheduleEvents&gt; ScheduleRef;
        ///     async Task OpenEvents()
        ///     {
        ///         await ScheduleRef.HideSpinnerAsync();
        ///     }
        /// }
        /// </code>
        /// </example>
        public async Task HideSpinnerAsync()
        {
            // Without HasSpinner the call does nothing, even if a spinner reference exists.
            if (HasSpinner)
            {
                await (SpinnerRef?.HideAsync()).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Imports events from an iCalendar (.ics) file content and adds them to the scheduler.
        /// </summary>
        /// <param name="fileContent">The iCalendar (.ics) file content as a string.</param>
        /// <returns>Returns a task that resolves to the nothing.</returns>
        /// <example>
        /// <code>
        /// &lt;SfSchedule&gt;&lt;/SfSchedule&gt;
        ///
        /// @code {
        ///     SfSchedule&lt;ScheduleEvent&gt; ScheduleRef;
        ///
        ///     async Task ImportICalendarAjaxrequest()
        ///     {
        ///         var fileContent = "your ICS file content here";
        ///         await ScheduleRef.ImportICalendarAsync(fileContent);
        ///     }
        /// }
        /// </code>
        /// </example>
        public async Task ImportICalendarAsync(string fileContent)
        {
            // Records the import as a telemetry action before any parsing.
            SchedulerTelemetryHelper.LogTelemetry(true, "Import Ics");
            // ICSImport is given this schedule so that it can build TValue items for it.
            var icsImport = new ICSImport<TValue>(this);
            // The .ics text is parsed into appointments whose properties are set through the
            // configured EventFields mapping, so custom field names are respected.
            var importedICS = icsImport.RenderingImportAppointments(fileContent, EventFields);
            // Imported items go through CrudModule.AddEvents, the same add path as other
            // additions, rather than being written into the data source directly.
            await CrudModule.AddEvents(importedICS).ConfigureAwait(true);
        }

        /// <summary>
        /// Determines whether the specified event data can be scheduled.
        /// Checks for scheduling conflicts based on resource and group availability.
        /// </summary>
        /// <param name="eventData">The event data to check for scheduling availability.</param>
        /// <returns>A task that resolves to true if the slot is available; otherwise, false.</returns>
        /// <example>
        /// <code>
        /// &lt;SfSchedule&gt;&lt;/SfSchedule&gt;
        ///
        /// @code {
        ///     SfSchedule&lt;ScheduleEvent&gt; ScheduleRef;
        ///
        ///     async Task CheckScheduleSlotAvailable()
        ///     {
        ///         var eventData = new ScheduleEvent();
        ///         snoble =await ScheduleRef.IsSlotAvailableAsync(eventData);
        ///     }
        /// }
        /// </code>
        /// </example>
        public async Task<bool> IsSlotAvailableAsync(TValue eventData)
        {
            // Start and end are read through the EventFields mapping and converted with the
            // invariant culture, so string values must use an invariant date format.
            DateTime eventStart = Convert.ToDateTime(GetValue(EventFields.StartTime, eventData), CultureInfo.InvariantCulture);
            DateTime eventEnd = Convert.ToDateTime(GetValue(EventFields.EndTime, eventData), CultureInfo.InvariantCulture);
            // Unlike the DateTime overload, this one passes the event's own Id on to
            // EventBase.IsSlotAvailable.
            object eventId = GetValue(EventFields.Id, eventData);
            // Without resource grouping the check runs against group 0.
            int? groupIndex = 0;
            // Only the last (innermost) resource level is used to find the event's group; its
            // Field names the property of eventData that holds the resource ID.
            if (ResourceBase?.LastResourceLevel?.Count > 0)
            {
                string levelName = ResourceCollection[ResourceCollection.Count - 1].Name;
                var resourceId = GetValue(ResourceCollection[ResourceCollection.Count - 1].Field, eventData);
                // Takes RenderedResource when it exists and otherwise LastResourceLevel, keeping
                // only the cells that belong to the innermost resource.
                List<CellData> level = (ResourceBase.RenderedResource ?? ResourceBase.LastResourceLevel).FindAll(r => r.Resource.Name == levelName);
                if (level.Count > 0)
                {
                    // With group editing one event can belong to several resources, so the
                    // resource field is treated as an array and every ID in it is checked.
                    if (ActiveViewOptions.Group.AllowGroupEdit)
                    {
                        // Example: resource IDs [1,3] check the slot for group 1 and then group 3;
                        // if group 1 is busy the method returns false without checking group 3.
                        foreach (var currentId in (Array)resourceId)
                        {
                            groupIndex = EventBase.GetGroupIndexFromEvent(currentId, eventData);
                            var available = await EventBase.IsSlotAvailable(eventStart, eventEnd, groupIndex, eventId).ConfigureAwait(true);
                            if (!available)
                            {
                                return available;
                            }
                        }
                        // Reached only when every resource in the array had the slot free.
                        return true;
                    }
                    // Without group editing the single resource ID is matched by object.Equals
                    // against each cell's resource ID, so the ID types must match exactly (an int
                    // 2 does not equal a long 2).
                    groupIndex = level.FirstOrDefault(r => object.Equals(GetObject(r.Resource.IdField, r.ResourceData), resourceId))?.GroupIndex;
                }
            }
            // This is the final check for ungrouped schedules and for single-resource events.
            return await EventBase.IsSlotAvailable(eventStart, eventEnd, groupIndex, eventId).ConfigureAwait(true);
        }

        /// <summary>
        /// Determines whether a specific time slot is available for scheduling events.
        /// </summary>
        /// <param name="startTime">The start time of the event to check.</param>
        /// <param name="endTime">The end time of the event to check (optional).</param>
        /// <param name="groupIndex">The group index of the resource (optional).</param>
        /// <returns>A task that resolves to true if the slot is available; otherwise, false.</returns>
        /// <example>
        /// <code>
        /// &lt;SfSchedule&gt;&lt;/SfSchedule&gt;
        ///
        /// @code {
        ///     SfSchedule&lt;ScheduleEvent&gt; ScheduleRef;
        ///
        ///     async Task CheckScheduleSlotAvailable()
        ///     {
        ///         DateTime startTime = new DateTime(2025, 10, 22, 9, 0, 0);
        ///         DateTime endTime = new DateTime(2025, 10, 22,10, 0, 0);
        ///         snoble =await ScheduleRef.IsSlotAvailableAsync(startTime,endTime);
        ///     }
        /// }
        /// </code>
        /// </example>
        public async Task<bool> IsSlotAvailableAsync(DateTime startTime, DateTime? endTime = null, int? groupIndex = null)
        {
            // The event Id is passed as null, so no existing event is excluded from the check, and
            // endTime and groupIndex are forwarded unchanged, including when they are null.
            return await EventBase.IsSlotAvailable(startTime, endTime, groupIndex, null).ConfigureAwait(true);
        }

        /// <summary>
        /// Opens the event editor, if the event editor is already open, then the method will do nothing.
        /// </summary>
        /// <param name="data"> Specifies the cell data for which the editor need to be opened.</param>
        /// <param name="action"> Specifies the current action for which the editor need to be opened.</param>
        /// <param name="repeatType"> Allows to specify the repeat options to be opened in editor popup.</param>
        /// <returns>Returns a task that resolves to the nothing.</returns>
        /// <example>
        ///<code>
        /// &lt;SfSchedule TValue="ScheduleEvents"&gt;&lt;/SfSchedule&gt;
        ///
        /// @code {
        ///     SfSchedule&lt;ScheduleEvents&gt; ScheduleRef;
        ///
        ///     async Task OpenEvents()
        ///     {
        ///         // Open editor based on active cell details
        ///         var activeCell = new CellClickEventArgs();
        ///         await ScheduleRef.OpenEditorAsync(activeCell);
        ///     }
        /// }
        /// </code>
        /// </example>
        public async Task OpenEditorAsync(CellClickEventArgs data, CurrentAction action, RepeatType? repeatType = null)
        {
            // A null cell is ignored, and IsEditor stays unchanged.
            if (data == null)
            {
                return;
            }

            // IsEditor is set before the editor opens so that code running during the open can see
            // that the editor, rather than the quick popup, is active.
            IsEditor = true;
            // When no editor window reference exists yet, this await receives null instead of
            // opening anything.
            await (EditorWindowRef?.OpenEditorServer(data, action, repeatType)).ConfigureAwait(true);
        }

        /// <summary>
        /// Opens the event editor, if the event editor is already open, then the method will do nothing.
        /// </summary>
        /// <param name="data">Specifies the event data for which the editor need to be opened.</param>
        /// <param name="action"> Specifies the current action for which the editor need to be opened.</param>
        /// <example>
        ///<code>
        /// &lt;SfSchedule @ref="ScheduleRef"&gt;&lt;/SfSchedule&gt;
        ///
        /// @code {
        ///     SfSchedule&lt;ScheduleEvent&gt; ScheduleRef;
        ///
        ///     async Task OpenEditorWithParam()
        ///     {
        ///         var data = new ScheduleEvent();
        ///         await ScheduleRef.OpenEditorAsync(data, CurrentAction.Add);
        ///     }
        /// }
        /// </code>
        /// </example>
        /// <returns>Returns a task that resolves to the nothing.</returns>
        public async Task OpenEditorAsync(TValue data, CurrentAction action)
        {
            IsEditor = true;
            // Several processed entries can share one Id, so for an occurrence edit the entry is
            // matched by both Id and start time to find the exact occurrence the caller means.
            if (action == CurrentAction.EditOccurrence)
            {
                // Example: Id 7 with start 2025-01-08 09:00 picks the processed entry for that day
                // only, even if entries with Id 7 exist on other days.
                var eventsData = EventProcessed.Find(eventsData => GetValue(EventFields.Id, data).Equals(GetValue(EventFields.Id, eventsData.ActualAppointment)) && Convert.ToDateTime(GetValue(EventFields.StartTime, data), CultureInfo.InvariantCulture) == Convert.ToDateTime(GetValue(EventFields.StartTime, eventsData.ActualAppointment), CultureInfo.InvariantCulture));
                if (eventsData != null)
                {
                    // An empty UniqueId is not stored, so CurrentEventGuid keeps its previous
                    // value in that case.
                    if (eventsData.UniqueId != Guid.Empty)
                    {
                        CurrentEventGuid = eventsData.UniqueId;
                    }
                }
            }
            // With CurrentAction.None, ActiveEventData keeps the previous event while the editor
            // is still opened with the new data.
            if (action != CurrentAction.None)
            {
                ActiveEventData.Event = data;
            }

            await (EditorWindowRef?.OpenEditorServer(data, action)).ConfigureAwait(true);
        }

        /// <summary>
        /// Prints the associated schedule element.
        /// </summary>
        /// <returns></returns>
        /// <example>
        /// <code>
        /// &lt;SfSchedule TValue="ScheduleEvents" @bind-SelectedDate="CurrentDate"&gt;&lt;/SfSchedule&gt;
        ///
        /// @code {
        ///     SfSchedule&lt;ScheduleEvents&gt; ScheduleRef;
        ///
        ///     async Task OpenPrintWindow()
        ///     {
        ///         await ScheduleRef.PrintAsync();
        ///     }
        /// }
        /// </code>
        /// </example>
        public async Task PrintAsync()
        {
            // Prints with the browser's current rendering and no options, so no .NET reference is
            // passed.
            SchedulerTelemetryHelper.LogTelemetry(true, "Print");
            await InvokeMethod("sfBlazor.Schedule.printSchedule", dataId).ConfigureAwait(true);
        }

        /// <summary>
        /// Prints the schedule contents with specified options for date range, view type, and event inclusion.
        /// </summary>
        /// <param name="options">Options for printing such as date range, view type, and whether to include events.</param>
        /// <example>
        /// <code>
        /// &lt;SfSchedule&gt;&lt;/SfSchedule&gt;
        /// @code {
        ///     SfSchedule&lt;ScheduleEvent&gt; ScheduleRef;
        ///
        ///     async Task PrintWithOptions()
        ///     {
        ///         var printOptions = new PrintOptions();
        ///         await ScheduleRef.PrintAsync(printOptions);
        ///     }
        /// }
        /// </code>
        /// </example>
        public async Task PrintAsync(PrintOptions options)
        {
            SchedulerTelemetryHelper.LogTelemetry(true, "Print");
            // DotnetObjectReference is passed along with the options so that the browser print
            // routine can call back into this component.
            await InvokeMethod("sfBlazor.Schedule.printWithOptions", dataId, DotnetObjectReference, options).ConfigureAwait(true);
        }

        /// <summary>
        /// Refreshes the events of the scheduler.
        /// </summary>
        /// <param name="isRemoteRefresh">  Specify the data refresh mode either it should be server or client side. If not given then refreshes will be on client-side.</param>
        /// <returns>Returns a task that resolves to the nothing.</returns>
        /// <example>
        /// <code>
        /// &lt;SfSchedule &gt;&lt;/SfSchedule&gt;
        /// @code{
        ///     SfSchedule&lt;ScheduleEvent&gt; ScheduleRef;
        ///
        ///     async Task RefreshScheduleEvents()
        ///     {
        ///         await ScheduleRef.RefreshEventsAsync(false);
        ///     }
        /// }
        /// </code>
        /// </example>
        public async Task RefreshEventsAsync(bool isRemoteRefresh = true)
        {
            // With the default true, the data manager is queried again; false only re-runs the
            // data-ready processing on data already held.
            if (isRemoteRefresh)
            {
                await EventBase.RefreshDataManager().ConfigureAwait(true);
            }
            else
            {
                await OnDataReady().ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Re-renders the layout; isRefreshEvents is stored inverted in IsRefreshEvents for the
        /// duration of the render.
        /// </summary>
        public async Task RefreshAsync(bool isRefreshEvents = true)
        {
            // Example: with the default true the flag is false during the render; passing false
            // sets it to true while RenderLayout runs.
            IsRefreshEvents = !isRefreshEvents;
            // The finally block resets the flag to false after the render task finishes, whatever
            // its outcome, so it never stays set for later renders.
            try
            {
                await RenderLayout(false).ConfigureAwait(true);
            }
            finally
            {
                IsRefreshEvents = false;
            }
        }

        /// <summary>
        /// Removes specific resources from the scheduler.
        /// </summary>
        /// <typeparam name="T">Type of the resource ID.</typeparam>
        /// <param name="resourceIDList">List of resource IDs to be removed.</param>
        /// <param name="name">Name of the resource to remove.</param>
        /// <returns> Removes the resources.</returns>
        /// <example>
        /// <code>
        /// &lt;SfSchedule&gt;&lt;/SfSchedule&gt;
        /// @code{
        ///     SfSchedule&lt;ScheduleEvent&gt; ScheduleRef;
        ///
        ///     async Task RemovingResources()
        ///     {
        ///         List&lt;int&gt; rooms = new List&lt;int&gt; { 1, 2 }
        ///         await ScheduleRef.RemoveResource(rooms,"Rooms");
        ///     }
        /// }
        /// </code>
        /// </example>
        public void RemoveResource<T>(List<T> resourceIDList, string name)
        {
            // Get the resource based on the name
            foreach (Resource resource in ResourceCollection)
            {
                // Checking whether the resource ID and name of the resource are not null, and the resource name is the same as the specified name
                if ((resourceIDList != null) && (resource.Name == name))
                {
                    // Each ID builds a new list from DataSource, removes the matching item and
                    // assigns the list back, so DataSource ends up as a List even if it started as
                    // another IEnumerable.
                    foreach (T removeObj in resourceIDList)
                    {
                        //Remove the specified resource
                        var init = resource.DataSource.ToList();
                        // IDs are compared as Int32 after converting both sides, unless the stored ID
                        // is a string, in which case the ID's text is compared with
                        // the property value through Equals; the property is read by reflection,
                        // so IdField must name a public property.
                        var removeItem = init.Find(data => data.GetType().GetProperty(resource.IdField).GetValue(data, null) is string ? removeObj.ToString().Equals(data.GetType().GetProperty(resource.IdField).GetValue(data, null)) : Convert.ToInt32(removeObj, CultureInfo.InvariantCulture) == Convert.ToInt32(data.GetType().GetProperty(resource.IdField).GetValue(data, null)));
                        // When no item matches, Find returns the default, and removing it leaves
                        // the list unchanged.
                        init.Remove(removeItem);
                        resource.DataSource = init;
                    }
                }
            }

            // The group index is reset to 0 because removing resources can shift group positions;
            // this runs even when no resource was removed.
            UIStateValues.GroupIndex = 0;
            // The resource refresh is queued through InvokeAsync and not awaited, so this method
            // returns before the resource rows are rebuilt.
            InvokeAsync(() => RenderLayout(true));
        }

        /// <summary>
        /// Reset the work hours in scheduler.
        /// </summary>
        ///<param name="dates">The date collection for which to reset the work hours. Pass null to reset for all dates.</param>
        /// <param name="start">Time from which the work hours will start. Pass null to use the existing start time.</param>
        /// <param name="end">Time at which the work hours will end. Pass null to use the existing end time.</param>
        /// <param name="groupIndex">The group index number of the resource group to reset the work hours for the specified resource. Pass null to reset for all resources.</param>
        /// <returns> Reset the workhours in scheduler.</returns>
        /// <example>
        /// <code>
        /// &lt;SfSchedule TValue="ScheduleEvent"&gt;&lt;/SfSchedule&gt;
        /// @code{
        ///     SfSchedule&lt;ScheduleEvent&gt; ScheduleRef;
        ///
        ///     async Task ResetTheWorkHours()
        ///     {
        ///         List&lt;DateTime&gt; dates = new List&lt;DateTime&gt; { DateTime.Today, DateTime.Today.AddDays(1) };
        ///         await ScheduleRef.ResetWorkHoursAsync(dates,"07:00","17:00");
        ///     }
        /// }
        /// </code>
        /// </example>
        public async Task ResetWorkHoursAsync(List<DateTime> dates, string start = null, string end = null, int? groupIndex = null)
        {
            // All arguments go to the browser unchanged; unlike SetWorkHoursAsync the dates keep
            // their DateTimeKind, and null values are sent as nulls.
            await InvokeMethod("sfBlazor.Schedule.resetWorkHours", dataId, dates, start, end, groupIndex).ConfigureAwait(true);
        }

        /// <summary>
        /// Saves the event details actively.
        /// </summary>
        /// <param name="data">  Specifies the event data that needs to be saved.</param>
        /// <param name="currentAction">Specifies the current active of the editor.</param>
        /// <returns>Returns a task that resolves to the nothing.</returns>
        /// <example>
        /// <code>
        /// &lt;SfSchedule TValue="ScheduleEvent" @ref="ScheduleRef"&gt;&lt;/SfSchedule&gt;
        /// @code{
        ///     SfSchedule&lt;ScheduleEvent&gt; ScheduleRef;
        ///
        ///     async Task OnClick()
        ///     {
        ///          var eventData = new ScheduleEvent();
        ///          await ScheduleRef.SaveEventAsync(eventData);
        ///     }
        /// }
        /// </code>
        /// </example>
        public async Task SaveEventAsync(TValue data, CurrentAction? currentAction = null)
        {
            // A single save is handed straight to CrudModule; with currentAction null, CrudModule
            // decides the action from the data.
            await (CrudModule?.SaveEvent(data, currentAction)).ConfigureAwait(true);
        }

        /// <summary>
        /// Saves all given events details as recurrence series base only if all passed events are valid as a series.
        /// </summary>
        /// <param name="data">  Specifies the event data that needs to be saved.</param>
        /// <param name="currentAction">Specifies the current active of the editor.</param>
        /// <returns>Returns a task that resolves to the nothing.</returns>
        /// <example>
        /// <code>
        /// &lt;SfSchedule&gt;&lt;/SfSchedule&gt;
        /// @code{
        ///     SfSchedule&lt;ScheduleEvent&gt; ScheduleRef;
        ///
        ///     async Task OnClick()
        ///     {
        ///          var mainEvent = new ScheduleEvent();
        ///          var occuranceEvent = new ScheduleEvent();
        ///          await ScheduleRef.SaveEventAsync(new List&lt;ScheduleEvent&gt; { mainEvent, occuranceEvent});
        ///     }
        /// }
        /// </code>
        /// </example>
        public async Task SaveEventAsync(List<TValue> data, CurrentAction? currentAction = null)
        {
            // A null list throws before CrudModule is reached, while an empty list is passed on.
            ArgumentNullException.ThrowIfNull(data, nameof(data));
            await (CrudModule?.SaveEvents(data, currentAction)).ConfigureAwait(true);
        }

        /// <summary>
        /// Saves the event details actively.
        /// </summary>
        /// <param name="data">  Specifies the event data that needs to be saved.</param>
        /// <param name="currentAction">Specifies the current active of the editor.</param>
        /// <param name="editingData">Specifies the event data that needs to be updated with the values passed in data.</param>
        /// <returns>Returns a task that resolves to the nothing.</returns>
        /// <example>
        /// <code>
        /// &lt;SfSchedule TValue="ScheduleEvent" @ref="ScheduleRef"&gt;&lt;/SfSchedule&gt;
        /// @code{
        ///     SfSchedule&lt;ScheduleEvent&gt; ScheduleRef;
        ///
        ///     async Task OnClick(ActionEventArgs&lt;ScheduleEvent&gt; args)
        ///     {
        ///          await ScheduleRef.SaveEventAsync(args.Data, args.CurrentAction, args.ModifiedEventInfo.Event);
        ///     }
        /// }
        /// </code>
        /// </example>
        public async Task SaveEventAsync(TValue data, CurrentAction currentAction, TValue editingData)
        {
            // The Id is compared as text with RecurrenceID to tell whether data still carries its
            // series Id.
            string eventId = GetValue(EventFields.Id, data)?.ToString();
            // If both are null they compare equal, so data with neither Id nor RecurrenceID also
            // takes this branch.
            if (GetValue(EventFields.RecurrenceID, data)?.ToString() == eventId)
            {
                // Example: Id 5 with RecurrenceID 5 gets the next free Id from GetMaxEventId,
                // while RecurrenceID stays 5, so the saved item is stored under its own Id and
                // still refers to series 5.
                ScheduleUtils.SetValue(EventBase.GetMaxEventId(0), EventFields.Id, data);
            }
            else
            {
                // When RecurrenceID already differs from the Id, the caller's action is replaced
                // with Save.
                currentAction = CurrentAction.Save;
            }
            // The processed entry is located from editingData, the event before changes, by Id and
            // start time, because data may already hold new times.
            var eventsData = EventProcessed.Find(eventsData => GetValue(EventFields.Id, editingData).Equals(GetValue(EventFields.Id, eventsData.ActualAppointment)) && Convert.ToDateTime(GetValue(EventFields.StartTime, editingData), CultureInfo.InvariantCulture) == Convert.ToDateTime(GetValue(EventFields.StartTime, eventsData.ActualAppointment), CultureInfo.InvariantCulture));
            if (eventsData != null)
            {
                if (eventsData.UniqueId != Guid.Empty)
                {
                    // CurrentEventGuid is set to the rendered entry being replaced so that
                    // CrudModule works on that exact entry.
                    CurrentEventGuid = eventsData.UniqueId;
                }
            }
            await (CrudModule?.SaveEvent(data, currentAction)).ConfigureAwait(true);
        }

        /// <summary>
        /// Scrolls to the specified time in the Day, Week, or WorkWeek calendar views.
        /// </summary>
        /// <param name="hour">The time to scroll to (e.g., "09:00").</param>
        /// <param name="scrollDate">Optional. The date to scroll to. Required for Agenda view when AllowVirtualScrolling is true.</param>
        /// <returns>A task that resolves when the scroll operation completes.</returns>
        /// <example>
        /// Scroll to a specific time in Day view
        /// <code>
        /// await Schedule.ScrollToAsync("10:00");
        /// </code>
        /// </example>
        /// <example>
        /// Navigate and scroll to a specific date and time (virtual agenda)
        /// <code>
        /// var selectedDate = new DateTime(2023, 7, 7);
        /// await Schedule.ScrollToAsync("12:00 PM", selectedDate);
        /// </code>
        /// </example>
        public async Task ScrollToAsync(string hour, DateTime? scrollDate = null)
        {
            // Only a virtually scrolled Agenda view changes the date instead of scrolling, because
            // dates outside the loaded range are not rendered.
            var shouldChangeDate = (CurrentView == View.Agenda) && ActiveViewOptions.AllowVirtualScrolling && scrollDate != null
                && (
                    !HideEmptyAgendaDays
                    || (await GetEventsAsync(scrollDate, scrollDate.Value.AddDays(1), true).ConfigureAwait(true)).Count > 0
                );

            if (shouldChangeDate)
            {
                // Changing the date replaces the scroll, and the time in hour is not applied on
                // this path.
                await ChangeDateAsync(scrollDate.Value.Date).ConfigureAwait(true);
                return;
            }

            // hour is sent as given; its format is read by the browser script, and scrollDate may
            // be null.
            await InvokeMethod("sfBlazor.Schedule.scrollTo", dataId, hour, scrollDate).ConfigureAwait(true);
        }

        /// <summary>
        /// Scrolls the Schedule to a specific resource based on its ID.
        /// </summary>
        /// <typeparam name="T">The data type of the resource ID.</typeparam>
        /// <param name="resourceId">The unique ID of the resource to scroll to.</param>
        /// <param name="groupName">The group name of the resource (optional).</param>
        /// <returns>A task that resolves when the scroll operation completes.</returns>
        /// <example>
        /// <code>
        /// &lt;SfSchedule &gt;&lt;/SfSchedule&gt;
        /// @code{
        ///     SfSchedule&lt;ScheduleEvent&gt; ScheduleRef;
        ///
        ///     async Task ClickEvent()
        ///     {
        ///         await ScheduleRef.ScrollToResourceAsync(1);
        ///     }
        /// }
        /// </code>
        /// </example>
        public async Task ScrollToResourceAsync<T>(T resourceId, string groupName = null)
        {
            // Adaptive mode and the list-style views Agenda, MonthAgenda and Year do not scroll to
            // a resource, so the call is ignored there.
            if (IsAdaptive  || CurrentView == View.Agenda || CurrentView == View.MonthAgenda || CurrentView == View.Year)
            {
                return;
            }
            // Check if resources and their render updates to the DataSource are available
            if (ResourceBase != null && ResourceBase.LastResourceLevel != null)
            {
                // Get the resource name if specified, otherwise use the last resource name
                string levelName = groupName ?? ResourceCollection.LastOrDefault().Name;
                // Set the group index to the end of the level
                int groupIndex = ResourceCollection.Count - 1;
                // The value above is always overwritten here; IndexOf gives the level's position
                // in ResourceCollection, or -1 when no level has that name.
                var resource = ResourceCollection.FirstOrDefault(resource => resource.Name == levelName);
                groupIndex = ResourceCollection.IndexOf(resource);
                // Get the specific element within the group level
                if (groupIndex < 0) { return; }
                // The active view finds where the resource ID sits within that level; a negative
                // value means it is not rendered, and then no scroll happens.
                var index = ActiveView.GetGroupIndex(resourceId, groupIndex, resource);
                if (index >= 0)
                {
                    await InvokeMethod("sfBlazor.Schedule.scrollToResource", dataId, index, groupIndex).ConfigureAwait(true);
                }
            }
        }

        /// <summary>
        /// Sets work hours in scheduler for specified dates and optional group.
        /// </summary>
        /// <param name="dates">The date collection for which work hours needs to be set.</param>
        /// <param name="start">Time from which the work hours will start.</param>
        /// <param name="end">Time at which the work hours will end.</param>
        /// <param name="groupIndex">The group index number of the resource group to set work hours for the specified resource.</param>
        /// <returns>Returns a task that resolves to the nothing.</returns>
        /// <example>
        /// <code>
        ///&lt;SfSchedule TValue="ScheduleEvent"&gt;&lt;/SfSchedule&gt;
        /// @code{
        ///     SfSchedule&lt;ScheduleEvent&gt; ScheduleRef;
        ///     async Task OnClick()
        ///     {
        ///          List&lt;DateTime&gt; dates = new List&lt;DateTime&gt; { Convert.ToDateTime("2025/01/01 10:00AM"),
        ///          Convert.ToDateTime("2025/01/02 10:00AM") };
        ///          await ScheduleRef.SetWorkHoursAsync(dates, "08:00", "12:00");
        ///     }
        /// }
        /// </code>
        /// </example>
        public async Task SetWorkHoursAsync(List<DateTime> dates, string start, string end, int? groupIndex = null)
        {
            // Built before the null check; null dates return with nothing sent to the browser.
            List<DateTime> dateList = new List<DateTime> { };
            if (dates == null)
            {
                return;
            }
            foreach (DateTime dt in dates)
            {
                // Marking each date Unspecified keeps the serialized value free of a time zone
                // offset or Z suffix, so the browser reads the same wall-clock date.
                dateList.Add(DateTime.SpecifyKind(dt, DateTimeKind.Unspecified));
            }
            await InvokeMethod("sfBlazor.Schedule.setWorkHours", dataId, dateList, start, end, groupIndex).ConfigureAwait(true);
        }

        /// <summary>
        /// Sets the specified dates as work days in the scheduler. These dates will be treated as working days across the schedule.
        /// </summary>
        /// <param name="dates">List of dates to be set as work days, without affecting existing work day configurations.</param>
        /// <param name="groupIndex">Optional group index to apply the work day configuration for a specific resource group. If null, applies for all groups.</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        /// <example>
        /// <code>
        ///&lt;SfSchedule TValue="ScheduleEvent"&gt;&lt;/SfSchedule&gt;
        /// @code {
        ///     SfSchedule&lt;ScheduleEvent&gt; ScheduleRef;
        ///
        ///       async void OnClickWorkDates()
        ///     {
        ///         List&lt;DateTime&gt; dates = new List&lt;DateTime&gt;()
        ///         {
        ///             new DateTime(2025,06,05),
        ///             new DateTime(2025,06,06),
        ///         };
        ///         await ScheduleRef.SetWorkDaysAsync(dates);
        ///     }
        /// }
        /// </code>
        /// </example>
        public async Task SetWorkDaysAsync(List<DateTime> dates, int? groupIndex = null)
        {
            // Dates are sent with their original DateTimeKind; a null groupIndex applies the days
            // to all groups.
            await InvokeMethod("sfBlazor.Schedule.setWorkDays", dataId, dates, groupIndex).ConfigureAwait(true);
        }

        /// <summary>
        /// Resets the specified work days in the scheduler. These dates will be treated as non-working days across the schedule.
        /// </summary>
        /// <param name="dates">List of dates to be removed from the current work days. Pass null to clear all specified work days settings.</param>
        /// <param name="groupIndex">Optional group index to apply the work day configuration for a specific resource group. If null, applies for all groups.</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        /// <example>
        /// <code>
        ///&lt;SfSchedule TValue="ScheduleEvent"&gt;&lt;/SfSchedule&gt;
        /// @code {
        ///     SfSchedule&lt;ScheduleEvent&gt; ScheduleRef;
        ///
        ///       async void OnClickWorkDates()
        ///     {
        ///         List&lt;DateTime&gt; dates = new List&lt;DateTime&gt;()
        ///         {
        ///             new DateTime(2025,06,05),
        ///             new DateTime(2025,06,06),
        ///         };
        ///         await ScheduleRef.ResetWorkDaysAsync(dates);
        ///     }
        /// }
        /// </code>
        /// </example>
        public async Task ResetWorkDaysAsync(List<DateTime> dates = null, int? groupIndex = null)
        {
            // A null dates value is sent as null to clear every custom work-day setting; the dates
            // are not normalized before sending.
            await InvokeMethod("sfBlazor.Schedule.resetWorkDays", dataId, dates, groupIndex).ConfigureAwait(true);
        }

        /// <summary>
        /// Opens the QuickInfo popup based on the specified cell data.
        /// </summary>
        /// <param name="data">The cell data used to determine the QuickInfo popup content.</param>
        /// <returns>A task that resolves to the nothing.</returns>
        /// <example>
        /// <code>
        /// &lt;SfSchedule &gt;&lt;/SfSchedule&gt;
        /// @code{
        ///     SfSchedule&lt;ScheduleEvent&gt; ScheduleRef;
        ///
        ///     async Task OpenCellQuickInfoAsync()
        ///     {
        ///        var cellData = new CellClickEventArgs();
        ///        await ScheduleRef.OpenQuickInfoPopupAsync(cellData);
        ///     }
        /// }
        /// </code>
        /// </example>
        public async Task OpenQuickInfoPopupAsync(CellClickEventArgs data)
        {
            // The popup opens only if quick info is shown and adding is allowed; a null cell is
            // ignored as well.
            if (!ShowQuickInfo || !EventSettings.AllowAdding || data == null)
            {
                return;
            }

            // The cell details must be stored before the popup opens, so that the popup shows the
            // given cell and not a previous one.
            await UpdateCellDetails(data).ConfigureAwait(true);
            await OnCellQuickPopupOpen().ConfigureAwait(true);
        }

        /// <summary>
        /// Opens the QuickInfo popup based on the specified event data.
        /// </summary>
        /// <param name="data">The event data used to determine the QuickInfo popup content.</param>
        /// <returns>A task that resolves to the nothing.</returns>
        /// <example>
        /// <code>
        /// &lt;SfSchedule &gt;&lt;/SfSchedule&gt;
        /// @code{
        ///     SfSchedule&lt;ScheduleEvent&gt; ScheduleRef;
        ///
        ///     async Task OpenEventQuickInfoAsync()
        ///     {
        ///        var eventData = new ScheduleEvent();
        ///        await ScheduleRef.OpenQuickInfoPopupAsync(eventData);
        ///     }
        /// }
        /// </code>
        /// </example>
        public async Task OpenQuickInfoPopupAsync(TValue data)
        {
            // Unlike the cell overload, this one does not check AllowAdding.
            if (!ShowQuickInfo)
            {
                return;
            }

            // The first lookup uses Equals on the bound object, which is reference equality unless
            // TValue overrides it, so passing the same instance the schedule holds matches
            // directly.
            QuickPopupRef.AppointmentData = EventProcessed.FirstOrDefault(x => x.ActualAppointment.Equals(data));

            if (QuickPopupRef.AppointmentData == null)
            {
                // The fallback matches Id, start and end, so a copy of the event with the same
                // values finds its rendered entry; a changed time finds nothing.
                QuickPopupRef.AppointmentData = EventProcessed.Find(eventsData => GetValue(EventFields.Id, data).Equals(GetValue(EventFields.Id, eventsData.ActualAppointment)) && Convert.ToDateTime(GetValue(EventFields.StartTime, data), CultureInfo.InvariantCulture) == Convert.ToDateTime(GetValue(EventFields.StartTime, eventsData.ActualAppointment), CultureInfo.InvariantCulture) && Convert.ToDateTime(GetValue(EventFields.EndTime, data), CultureInfo.InvariantCulture) == Convert.ToDateTime(GetValue(EventFields.EndTime, eventsData.ActualAppointment), CultureInfo.InvariantCulture));
            }
            // When neither lookup matches, the popup does not open, and CurrentEventGuid keeps its
            // old value.
            if (QuickPopupRef.AppointmentData != null)
            {
                // CurrentEventGuid is set before the popup opens so that actions from the popup
                // work on this entry.
                CurrentEventGuid = QuickPopupRef.AppointmentData.UniqueId;
                await OnEventQuickPopupOpen(QuickPopupRef.AppointmentData.UniqueId).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// The current action being performed in the Scheduler (e.g., drag, resize, edit).
        /// </summary>
        /// <returns>Return current action of schedule.</returns>
        /// <example>
        /// <code>
        ///&lt;SfSchedule TValue="ScheduleEvent"&gt;&lt;/SfSchedule&gt;
        /// @code {
        ///     SfSchedule&lt;ScheduleEvent&gt; ScheduleRef;
        ///     void GetCurrentActionAsync()
        ///     {
        ///        var context = ScheduleRef.GetCurrentAction();
        ///     }
        /// }
        /// </code>
        /// </example>
        public CurrentAction GetCurrentAction()
        {
            // Returns the CurrentAction property as it is when called, with no call to the
            // browser.
            return CurrentAction;
        }

        /// <summary>
        /// Shows the loading indicator during data fetching or processing operations.
        /// </summary>
        /// <returns>Returns a task that resolves to the nothing.</returns>
        /// <example>
        /// <code>
        /// &lt;SfSchedule &gt;&lt;/SfSchedule&gt;
        ///
        /// @code {
        ///     SfSchedule&lt;ScheduleEvent&gt; ScheduleRef;
        ///
        ///     async Task ShowSchedulerLoader()
        ///     {
        ///         await ScheduleRef.ShowSpinnerAsync();
        ///     }
        /// }
        /// </code>
        /// </example>
        public async Task ShowSpinnerAsync()
        {
            // Lists the views in which the loading spinner is still shown when virtual masking is
            // on.
            var virtualMaskViewCondition = new List<View> { View.Agenda, View.MonthAgenda, View.Year };

            // With virtual scrolling and virtual mask both on, the spinner is skipped in every
            // view outside that list; for example Week returns here, while Agenda goes on to show
            // the spinner.
            if (ActiveViewOptions.AllowVirtualScrolling && ActiveViewOptions.EnableVirtualMask
                && ((virtualMaskViewCondition.IndexOf(currentView) == -1)
                || (currentView == View.TimelineYear && ActiveViewOptions.Orientation == Orientation.Horizontal)))
            {
                return;
            }

            // Like HideSpinnerAsync, the spinner is shown only when HasSpinner is true.
            if (HasSpinner)
            {
                await (SpinnerRef?.ShowAsync()).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Gets the group index for the specified resource ID.
        /// </summary>
        /// <typeparam name="T">Type of the resource ID.</typeparam>
        /// <param name="resourceId">Resource ID to find the index for.</param>
        /// <param name="groupName">Name of the resource group.</param>
        /// <returns>The group index for the specified resource.</returns>
        /// <example>
        /// <code>
        /// &lt;SfSchedule &gt;&lt;/SfSchedule&gt;
        /// @code{
        ///     SfSchedule&lt;ScheduleEvent&gt; ScheduleRef;
        ///
        ///     async Task ClickEvent()
        ///     {
        ///         var index = ScheduleRef.GetGroupIndex(1);
        ///     }
        /// }
        /// </code>
        /// </example>
        public int GetGroupIndex<T>(T resourceId, string groupName = null)
        {
            // 0 is the result when resources are not rendered, there is no active view, or the
            // level name is unknown, so these cases return the same value as the first group.
            var index = 0;
            if (ResourceBase?.LastResourceLevel != null && ActiveView != null)
            {
                // With no groupName, the last (innermost) resource level is used.
                string levelName = groupName ?? ResourceCollection.LastOrDefault().Name;
                int groupIndex = ResourceCollection.Count - 1;
                var resource = ResourceCollection.FirstOrDefault(resource => resource.Name == levelName);
                // The value set above is always replaced by the level's position, or -1 when the
                // name matches no level.
                groupIndex = ResourceCollection.IndexOf(resource);
                if (groupIndex < 0) { return index; }
                // The returned value comes directly from the active view's lookup, which can
                // differ between views.
                index = ActiveView.GetGroupIndex(resourceId, groupIndex, resource);
            }
            return index;
        }

        /// <summary>
        /// Copies the specified event data programmatically.
        /// </summary>
        /// <param name="copiedData">The event data to be copied.</param>
        /// <returns>Returns a task that resolves to the nothing.</returns>
        /// <example>
        /// <code>
        /// &lt;SfSchedule&gt;&lt;/SfSchedule&gt;
        /// @code{
        ///     SfSchedule&lt;ScheduleEvent&gt; ScheduleRef;
        ///
        ///     async Task CopyEventAsync()
        ///     {
        ///         var eventData = new ScheduleEvent();
        ///         await ScheduleRef.CopyAsync(eventData);
        ///     }
        /// }
        /// </code>
        /// </example>
        public async Task CopyAsync(TValue copiedData)
        {
            // Copy and cut share ProcessCutCopyAction; false marks a copy, so the source event is
            // kept.
            await ProcessCutCopyAction(false, copiedData).ConfigureAwait(true);
        }

        /// <summary>
        /// Cuts the specified event data programmatically.
        /// </summary>
        /// <param name="copiedData">The event data to be cut.</param>
        /// <returns>Returns a task that resolves to the nothing.</returns>
        /// <example>
        /// <code>
        /// &lt;SfSchedule TValue="ScheduleEvent" @ref="ScheduleRef"&gt;&lt;/SfSchedule&gt;
        /// @code{
        ///     SfSchedule&lt;ScheduleEvent&gt; ScheduleRef;
        ///
        ///     async Task CutEventAsync()
        ///     {
        ///         var eventData = new ScheduleEvent();
        ///         await ScheduleRef.CutAsync(eventData);
        ///     }
        /// }
        /// </code>
        /// </example>
        public async Task CutAsync(TValue copiedData)
        {
            // true marks a cut, as opposed to the copy path above.
            await ProcessCutCopyAction(true, copiedData).ConfigureAwait(true);
        }

        /// <summary>
        /// Pastes the data programmatically on a specified cell.
        /// </summary>
        /// <param name="cellData">The cell data where the event should be pasted.</param>
        /// <returns>Returns a task that resolves to the nothing.</returns>
        /// <example>
        /// <code>
        /// &lt;SfSchedule TValue="ScheduleEvent" @ref="ScheduleRef"&gt;&lt;/SfSchedule&gt;
        /// @code{
        ///     SfSchedule&lt;ScheduleEvent&gt; ScheduleRef;
        ///
        ///     async Task PasteEventAsync()
        ///     {
        ///         var cellData = new CellClickEventArgs();
        ///         await ScheduleRef.PasteAsync(cellData);
        ///     }
        /// }
        /// </code>
        /// </example>
        public async Task PasteAsync(CellClickEventArgs cellData)
        {
            // A null target cell is ignored, and whatever was copied or cut is kept for a later
            // paste.
            if (cellData == null)
            {
                return;
            }
            await ProcessPasteAction(cellData).ConfigureAwait(true);
        }

        /// <summary>
        /// Gets AI tools for use with Microsoft.Extensions.AI.
        /// </summary>
        /// <param name="toolNames">Optional tool names to filter. Pass null for all tools.</param>
        /// <returns>List of AI tool wrappers.</returns>
        /// <example>
        /// <code>
        ///&lt;SfSchedule&gt;&lt;/SfSchedule&gt;
        /// @code{
        ///     SfSchedule&lt;Appointment&gt; ScheduleRef;
        ///
        ///     async Task GetTools()
        ///     {
        ///         // Get all Schedule AI tools
        ///         List&lt;IWebMcpTool&gt; allTools = await ScheduleRef.GetWebMcpToolsAsync();
        ///
        ///         // Get a single tool by name
        ///         List&lt;IWebMcpTool&gt; resizeTool = await ScheduleRef.GetWebMcpToolsAsync(new[] { "get_appointments" });
        ///     }
        /// }
        /// </code>
        /// </example>
        public Task<List<IWebMcpTool>> GetWebMcpToolsAsync(IEnumerable<string> toolNames = null)
        {
            // Without an adapter there are no tools, so an empty list is returned rather than
            // null.
            if (_webMcpAdapter == null)
            {
                return Task.FromResult(new List<IWebMcpTool>());
            }

            var allTools = _webMcpAdapter.GetTools();

            // Both a null and an empty name list return every tool.
            if (toolNames == null)
            {
                return Task.FromResult(allTools.ToList());
            }

            // The list is reused when the argument already is one, so the names are not copied
            // again before filtering.
            var allowedToolNames = toolNames as List<string> ?? toolNames.ToList();
            if (allowedToolNames.Count == 0)
            {
                return Task.FromResult(allTools.ToList());
            }

            // Names are matched case-sensitively; duplicates collapse in the set, and unknown
            // names simply match nothing.
            var allowList = new HashSet<string>(allowedToolNames, StringComparer.Ordinal);
            // Example: ["get_appointments", "unknown"] returns only the tool named
            // get_appointments, in the adapter's original order.
            var filteredTools = allTools.Where(t => allowList.Contains(t.Name)).ToList();
            return Task.FromResult(filteredTools);
        }

        /// <summary>
        /// Registers WebMCP tools on the client via JS interop.
        /// </summary>
        /// <param name="prefix">Optional tool name prefix.</param>
        /// <returns>A task representing the asynchronous operation.</returns>
        internal async Task RegisterWebMcpToolsAsync(string prefix = null)
        {
            // Registration runs only with WebMCP enabled and an adapter present; otherwise the
            // call does nothing.
            if (!EnableWebMcp || _webMcpAdapter == null)
            {
                return;
            }

            // An earlier registration still in flight is awaited first, so that two overlapping
            // calls do not both send a registration to the browser.
            var existingRegistration = _webMcpRegistrationTask;
            if (existingRegistration != null && !existingRegistration.IsCompleted)
            {
                try
                {
                    // Errors from that earlier attempt are swallowed here, because this call
                    // checks the flag below and retries if needed.
                    await existingRegistration.ConfigureAwait(true);
                }
                catch (Exception ex) when (ex is JSException or JSDisconnectedException or InvalidOperationException or OperationCanceledException)
                {
                }
            }

            // When the earlier attempt or any prior call succeeded, the tools are already
            // registered and nothing more is sent.
            if (_webMcpToolsRegistered)
            {
                return;
            }

            var tools = _webMcpAdapter.GetRegistrationTools();
            // An explicit prefix wins; otherwise GetStableToolPrefix builds one from the settings
            // name, the ID or the dataId.
            var toolPrefix = prefix ?? GetStableToolPrefix();
            var registrationTask = InvokeMethod("sfBlazor.Schedule.registerWebMcpTools", dataId, tools, toolPrefix);
            // The task is stored before it is awaited so that concurrent register and unregister
            // calls can wait on it.
            _webMcpRegistrationTask = registrationTask;

            try
            {
                await registrationTask.ConfigureAwait(true);
                // The flag is set only after the browser has confirmed the registration.
                _webMcpToolsRegistered = true;
            }
            catch (Exception ex) when (ex is JSException or JSDisconnectedException or InvalidOperationException or OperationCanceledException)
            {
                // On failure the flag is cleared and the exception is rethrown, so a later call
                // will try again.
                _webMcpToolsRegistered = false;
                System.Diagnostics.Debug.WriteLine($"[WebMCP] Tool registration failed for dataId={dataId}: {ex.Message}. Local state rolled back; a later render will retry.");
                throw;
            }
            finally
            {
                // The field is cleared only if it still holds this call's task, so a newer
                // registration started meanwhile is not lost.
                if (ReferenceEquals(_webMcpRegistrationTask, registrationTask))
                {
                    _webMcpRegistrationTask = null;
                }
            }
        }

        /// <summary>
        /// Unregisters WebMCP tools on the client via JS interop.
        /// </summary>
        internal async Task UnregisterWebMcpToolsAsync()
        {
            if (!EnableWebMcp)
            {
                return;
            }

            // Waiting for a registration still in flight ensures the unregister does not arrive at
            // the browser before that registration.
            var existingRegistration = _webMcpRegistrationTask;
            if (existingRegistration != null && !existingRegistration.IsCompleted)
            {
                try
                {
                    await existingRegistration.ConfigureAwait(true);
                }
                catch (Exception ex) when (ex is JSException or JSDisconnectedException or InvalidOperationException or OperationCanceledException)
                {
                }
            }

            try
            {
                await InvokeMethod("sfBlazor.Schedule.unregisterWebMcpTools", dataId).ConfigureAwait(true);
                // The flag is cleared only after the browser confirms the removal, so it stays
                // accurate if the call fails.
                _webMcpToolsRegistered = false;
            }
            catch (Exception ex) when (ex is JSException or JSDisconnectedException or InvalidOperationException or OperationCanceledException)
            {
                // On failure the flag keeps its value and the exception reaches the caller.
                System.Diagnostics.Debug.WriteLine($"[WebMCP] Tool unregistration failed for dataId={dataId}: {ex.Message}. Local state preserved; re-registration will retry.");
                throw;
            }
        }

        /// <summary>
        /// Best-effort unregister during control disposal. JS-interop errors are
        /// swallowed and <see cref="_webMcpToolsRegistered"/> is always cleared.
        /// </summary>
        internal async Task UnregisterWebMcpToolsOnDisposeAsync()
        {
            if (!EnableWebMcp)
            {
                return;
            }

            // As in the other paths, a registration still in flight is awaited first, and its
            // errors are ignored.
            var existingRegistration = _webMcpRegistrationTask;
            if (existingRegistration != null && !existingRegistration.IsCompleted)
            {
                try
                {
                    await existingRegistration.ConfigureAwait(true);
                }
                catch (Exception ex) when (ex is JSException or JSDisconnectedException or InvalidOperationException or OperationCanceledException)
                {
                }
            }

            try
            {
                // Any of the listed interop errors is logged and swallowed here, so disposal does
                // not throw for them.
                await InvokeMethod("sfBlazor.Schedule.unregisterWebMcpTools", dataId).ConfigureAwait(true);
            }
            catch (Exception ex) when (ex is JSException or JSDisconnectedException or InvalidOperationException or OperationCanceledException)
            {
                System.Diagnostics.Debug.WriteLine($"[WebMCP] Disposal unregister failed for dataId={dataId}: {ex.Message}. Best-effort cleanup continues.");
            }
            finally
            {
                // The flag is cleared in finally, whether or not the browser call succeeded.
                _webMcpToolsRegistered = false;
            }
        }

        /// <summary>
        /// Picks the first non-empty value in this order: the argument, WebMcpSettings.Name, the
        /// component ID, then "SfSchedule-" followed by dataId.
        /// </summary>
        internal string GetStableToolPrefix(string prefix = null)
        {
            if (!string.IsNullOrEmpty(prefix))
            {
                return prefix;
            }

            if (!string.IsNullOrEmpty(WebMcpSettings?.Name))
            {
                return WebMcpSettings.Name;
            }

            if (!string.IsNullOrEmpty(ID))
            {
                return ID;
            }

            // Example: with no prefix, settings name or ID, and a dataId of "abc", the prefix
            // becomes "SfSchedule-abc".
            return "SfSchedule-" + dataId;
        }
    }
}
