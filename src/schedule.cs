/*
 * Keeps the schedule's time zone, selected date and navigation target in step, rebuilds the
 * rendered layout and answers calls coming back from the browser script. SetTimezoneInfo must run
 * before GetCurrentTime is useful, because the conversion is skipped while TimezoneInfo is null.
 * RenderLayout drives RefreshLayout, then UpdateLayout only when resources are refreshed, then the
 * header overflow check. ExpandcollapseResource runs ISchedule.ExpandCollapse; SetRenderedCount
 * and OnContentUpdate end in ResourceBase.ContentUpdate. Popup resource text is read from
 * ResourceCollection and ResourceBase.LastResourceLevel, and disposal releases element references
 * before starting script clean-up without waiting for it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;
using System.Timers;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Internal;
using Syncfusion.Blazor.Schedule.Internal;
using Syncfusion.Blazor.Spinner;
namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// The Blazor Schedule component visualizes capability for planning, scheduling and managing of events, supporting views such as day, week, work week, timeline, month and agenda. It supports CRUD, drag-and-drop, resource scheduling, recurring events, and more.
    /// </summary>
    /// <typeparam name="TValue">A type that specifies either a class that represents event items in schedule or an "ExpandoObject" that represents data fields dynamically assigned at run time. If a class is assigned as a value for the DataSource, that class must contain properties to represent fields in the underlying data source.</typeparam>
    /// <remarks>
    /// <list type="bullet">
    /// <item><description>The Schedule can be bound to local as well as remote data sources (via "Query" and 3rd party OData Services or native Web API calls).</description></item>
    /// <item><description>It has built-in support to handle recurrence events.</description></item>
    /// <item><description>It can be populated with thousands of appointments with a minimum initial load time.</description></item>
    /// <item><description>It can be easily differentiated with appointments using ResourceHeader feature, which allows you to filter schedule appointments based on resources.</description></item>
    /// </list>
    /// </remarks>
    /// <example>
    /// The following example shows how to initialize the Sfschedule with templates from a list of entity objects.
    /// <code lang="cs"><![CDATA[@using Syncfusion.Blazor.Schedule
    /// <SfSchedule Width="1000px" Height="450px">
    /// <ScheduleEvents TValue="EventData" Group="Dates" Date="Date" StartTime="StartTime" EndTime="EndTime" Subject="Subject" Description="Description" AllDay="AllDay">
    /// </ScheduleEvents>
    /// </SfSchedule>
    /// @code{
    /// public class EventData : Syncfusion.Blazor.Schedule.ScheduleEventData
    /// {
    ///     public int Id { get; set; }
    ///     public string Subject { get; set; }
    ///     public string Location { get; set; }
    ///     public string StartTimezone { get; set; }
    ///     public string EndTimezone { get; set; }
    ///     public string RecurrenceRule { get; set; }
    ///     public string RecurrenceException { get; set; }
    /// }
    /// }]]></code>
    /// </example>
    public sealed partial class SfSchedule<TValue> : SfBaseComponent, ISchedule
    {
        /// <summary>
        /// Holds the List instance of the dragged elements.
        /// </summary>
        private List<TValue> DraggedData
        {
            get;
            set;
        }

        /// <summary>
        /// holds a timer instance for the multiple cell click scenario of the schedule
        /// </summary>
        internal System.Timers.Timer CellClickTimer { get; set; }

        /// <summary>
        /// holds a timer instance for the multiple event click scenario of the schedule
        /// </summary>
        internal System.Timers.Timer EventClickTimer { get; set; }

        /// <summary>
        /// Filled by dependency injection; GetAriaLabel reads localized view names from it by keys
        /// such as Schedule_Week.
        /// </summary>
        [Inject] private ISyncfusionStringLocalizer Localizer { get; set; }

        /// <summary>
        /// Re-registers Schedule-owned WebMCP tools when tab-scoped root membership or Schedule
        /// tool-visible state changed.
        /// Keeps unregister/register synchronization owned by the component while the page-level
        /// initializer still owns refresh orchestration.
        /// </summary>
        private async Task ReRegisterWebMcpIfChangedAsync()
        {
            // Early-exit when WebMCP is disabled or the adapter is unavailable.
            if (!EnableWebMcp || _webMcpAdapter == null)
            {
                return;
            }

            // Early-exit when no Schedule-specific MCP state changed.
            if (!HasWebMcpToolChanges)
            {
                return;
            }

            // Only reset the dirty flag after both unregister and register succeed. If
            // either step fails, preserve HasWebMcpToolChanges for a later retry.
            try
            {
                // Tools are removed before they are added again, so each pass replaces the
                // previous registration rather than adding to it.
                await UnregisterWebMcpToolsAsync().ConfigureAwait(true);
            }
            catch (Exception ex) when (ex is JSException or JSDisconnectedException or InvalidOperationException or OperationCanceledException)
            {
                // Only the four listed exception kinds are caught; any other exception leaves the
                // method and reaches the caller with the dirty flag still set.
                Debug.WriteLine($"[WebMCP] Re-registration aborted: unregister failed for dataId={dataId}: {ex.Message}. HasWebMcpToolChanges preserved for a later retry.");
                // Returning here also skips the register step, so a failed unregister never leads
                // to a second registration on top of the old one.
                return;
            }

            try
            {
                await RegisterWebMcpToolsAsync().ConfigureAwait(true);
            }
            catch (Exception ex) when (ex is JSException or JSDisconnectedException or InvalidOperationException or OperationCanceledException)
            {
                Debug.WriteLine($"[WebMCP] Re-registration aborted: register failed for dataId={dataId}: {ex.Message}. HasWebMcpToolChanges preserved for a later retry.");
                return;
            }

            // Reached only when both calls completed, so a later call with no new changes exits
            // early at the HasWebMcpToolChanges check.
            HasWebMcpToolChanges = false;
        }

        /// <summary>
        /// Gets the timezone info object for specific time zone id.
        /// </summary>
        internal static TimeZoneInfo GetTimezoneInfo(string timezoneId)
        {
            // Unknown or invalid zone ids come back as null instead of throwing, which lets
            // SetTimezoneInfo try a second id.
            try
            {
                return TimeZoneInfo.FindSystemTimeZoneById(timezoneId);
            }
            catch (TimeZoneNotFoundException)
            {
                return null;
            }
            catch (InvalidTimeZoneException)
            {
                return null;
            }
        }

        /// <summary>
        /// Picks the zone id: the machine's local zone when Timezone is null or empty; otherwise
        /// Timezone as given when the script runtime is in-process (IJSInProcessRuntime), or the
        /// result of TimezoneHelper.TimezoneInfoToOlsonTimezone when it is not. The chosen id is
        /// then resolved through GetTimezoneInfo.
        /// </summary>
        internal void SetTimezoneInfo()
        {
            string id;

            if (string.IsNullOrEmpty(Timezone))
            {
                id = TimeZoneInfo.Local.Id;
            }
            else
            {
                id = (JSRuntime is IJSInProcessRuntime) ? Timezone : TimezoneHelper.TimezoneInfoToOlsonTimezone(Timezone);
            }

            // An empty id from the conversion leaves TimezoneInfo null, so GetCurrentTime then
            // returns dates unchanged.
            if (string.IsNullOrEmpty(id))
            {
                TimezoneInfo = null;
                return;
            }

            TimezoneInfo = GetTimezoneInfo(id);
            // Fallback: if the converted id is not a zone known on this machine, the raw Timezone
            // string is looked up instead. If both lookups fail, TimezoneInfo stays null.
            TimezoneInfo = TimezoneInfo ?? GetTimezoneInfo(Timezone);
        }

        internal DateTime GetCurrentTime(DateTime currentDate)
        {
            // Converts only when Timezone is non-null and resolved to a zone. An empty but
            // non-null Timezone still converts, using the local zone that SetTimezoneInfo picked.
            // TimeZoneInfo.ConvertTime treats an Unspecified Kind as local time.
            return (Timezone != null && TimezoneInfo != null) ? TimeZoneInfo.ConvertTime(currentDate, TimezoneInfo) : currentDate;
        }

        /// <summary>
        /// internal method to update selectedDate value.
        /// </summary>
        internal async Task SetSelectedDateAsync(DateTime date)
        {
            // Only the calendar day is compared, so a new time on the same day changes nothing and
            // raises no SelectedDateChanged.
            var newDate = this.SelectedDate;
            if (newDate.Date != date.Date)
            {
                newDate = await SfBaseUtils.UpdateProperty(date, this.selectedDate, SelectedDateChanged).ConfigureAwait(true);
                // The value returned by UpdateProperty is written to both the property and its
                // backing field, so the two stay equal.
                this.SelectedDate = this.selectedDate = newDate;
            }
        }

        /// <summary>
        /// Returns whether to set the schedule should rendered or not
        /// </summary>
        /// <returns>Returns the value of shouldRender that is customer set</returns>
        protected override bool ShouldRender()
        {
            // Works as a one-shot switch: PreventRender suppresses exactly the next render, and
            // later renders proceed again.
            var renderNow = this.shouldRender;
            // Clearing the value to re render the component as default.
            this.shouldRender = true;
            return renderNow;
        }

        /// <summary>
        /// Specifies to prevent or allow with custom scenario to customer. Particularly used when customer configured custom resource with sorting option.
        /// </summary>
        /// <param name="preventRender"></param>
        public void PreventRender(bool preventRender = true)
        {
            // PreventRender(true) stores false and PreventRender(false) stores true; in both cases
            // ShouldRender consumes the value once.
            this.shouldRender = !preventRender;
        }

        internal ScheduleClientOptions GetClientOption()
        {
            // Builds the settings snapshot that UpdateLayout sends to the script. RTL is on when
            // either this component or the global service options enable it. SelectedDate is
            // rebuilt from its ticks, which keeps the value but sets Kind to Unspecified.
            // TimeFormat falls back to FormatedTimeStr when unset. IsCreated is false when no
            // Created delegate is attached.
            ScheduleClientOptions option = new ScheduleClientOptions
            {
                Width = Width,
                Height = Height,
                EnableRtl = this.EnableRtl || this.SyncfusionService.options.EnableRtl,
                ShowTimeIndicator = ShowTimeIndicator,
                WorkHours = WorkHours,
                SelectedDate = new DateTime(SelectedDate.Ticks),
                CurrentView = CurrentView,
                AllowKeyboardInteraction = AllowKeyboardInteraction,
                AllowClipboard = AllowClipboard,
                AllowMultiCellSelection = AllowMultiCellSelection,
                AllowMultiRowSelection = AllowMultiRowSelection,
                QuickInfoOnSelectionEnd = QuickInfoOnSelectionEnd,
                EventDragArea = EventDragArea,
                EnableAutoRowHeight = EnableAutoRowHeight,
                AllowDragAndDrop = AllowDragAndDrop,
                AllowOverlap = AllowOverlap,
                AllowResizing = AllowResizing,
                AllowInline = AllowInline,
                MinDate = MinDate,
                MaxDate = MaxDate,
                TimeFormat = TimeFormat ?? FormatedTimeStr,
                Locale = CultureInfo.CurrentCulture.ToString(),
                EnableIndicator = EventSettings.EnableIndicator,
                EnableMaxHeight = EventSettings.EnableMaxHeight,
                IgnoreWhitespace = EventSettings.IgnoreWhitespace,
                EnablePersistence = EnablePersistence,
                AllowMultiDrag = AllowMultiDrag,
                EnableAllDayScroll = EnableAllDayScroll,
                IsGroupAdaptive = UIStateValues.IsGroupAdaptive,
                Timezone = Timezone,
                ViewIndex = ViewIndex,
                IsCreated = Delegates?.Created.HasDelegate ?? false,
                EnableTooltip = EventSettings.EnableTooltip,
                EnableBuffer = EventSettings.EnableBuffer
            };

            return option;
        }

        internal override async Task OnAfterScriptRendered()
        {
            this.IsScriptLoaded = true;
            bool isMobile = await this.SyncfusionService.IsDevice();
            this.IsAdaptive = isMobile;
            if (!this.IsAdaptive)
            {
                var result = await SfBaseUtils.InvokeMethod<DeviceMode>(this.JSRuntime, "sfBlazor.isDevice", Array.Empty<object>());
                if (result != null)
                {
                    this.IsAdaptive = result.IsDevice;
                }
            }
            if (this.IsAdaptive)
            {
                this.ScheduleClass = SfBaseUtils.AddClass(this.ScheduleClass, DEVICE);
                bool prevIsGroupAdaptive = this.UIStateValues.IsGroupAdaptive;
                SetGroupAdaptive();
                if (this.UIStateValues.IsGroupAdaptive != prevIsGroupAdaptive)
                {
                    this.IsRefreshEvents = false;
                    // As a navigation does: the root draws the device class and the compact
                    // resource toolbar, and the view lays out the one resource it shows.
                    await this.RenderLayout();
                }
                else
                {
                    this.HeaderRef?.RefreshToolbar(refresh: true);
                    this.EventTooltipRef?.CallStateHasChanged();
                    await this.CallStateHasChanged();
                }
            }
            if (this.SyncfusionService.IsFirstBaseResource && CultureInfo.CurrentCulture.Name != "en-US")
            {
                this.SyncfusionService.IsFirstBaseResource = false;
                await this.InvokeMethod("sfBlazor.Schedule.loadCldr", GlobalizeJsonGenerator.GetGlobalizeJsonString(CultureInfo.CurrentCulture));
            }
            if (this.IsRefreshEvents)
            {
                await this.EventBase.RefreshDataManager();
                this.IsRefreshEvents = false;
            }
            await Task.Yield();
            if (!IsDestroyed)
            {
                await this.InvokeMethod("sfBlazor.Schedule.initialize", dataId, Element, GetClientOption(), this.ActiveViewOptions, this.DotnetObjectReference);
                await this.OnCreated().ConfigureAwait(true);
            }
            if (this.HeaderRef != null)
            {
                await this.HeaderRef.RefreshOverflow();
            }
        }

        async Task ISchedule.PropertyChanged()
        {
            // Lets holders of the ISchedule interface rerun the full OnParametersSetAsync logic,
            // as if new parameters had arrived.
            await OnParametersSetAsync().ConfigureAwait(true);
        }

        internal async Task RefreshLayout(bool isRefreshResource = true)
        {
            // The active view re-renders its dates, resource headers and content through its own
            // CallStateHasChanged; resource columns are rebuilt first when asked for and the view
            // is grouped by resources (an ungrouped view has no resource tree to build them from).
            if (ResourceBase != null && isRefreshResource && ActiveViewOptions.Group?.Resources?.Length > 0)
            {
                // IsResourceScroll stays false on this full-refresh path; UpdateContent is the
                // path that sets it to true.
                IsResourceScroll = false;
                if (ResourceBase.ResourceTreeLevel != null && (ResourceBase.LastResourceLevel?.Count ?? 0) < 2)
                {
                    ResourceBase.CreateResourceColumn();
                }
            }

            if (ActiveView != null)
            {
                await ActiveView.CallStateHasChanged().ConfigureAwait(true);
            }
        }

        internal async Task UpdateContent(int? index = default!, bool isRefresh = false)
        {
            // Marks the update as scroll-driven, rebuilds resource columns from index (null when
            // omitted) and re-renders the view, without raising the content flags that
            // RefreshLayout sets.
            IsResourceScroll = true;
            ResourceBase.CreateResourceColumn(index, isRefresh);
            await ActiveView.CallStateHasChanged().ConfigureAwait(true);
        }

        /// <summary>
        /// Element references of the view markup, captured by the views and released on dispose.
        /// </summary>
        internal ElementReference? ScrollContentLeftRef, ScrollLeftClientRef, TimeScaleContainerRef, ScrollContentRightRef, MonthHeaderRef, ScrollContainerRef,
            PreventableScrollRef, MonthEventsLeftRef, MonthEventsRightRef, DateHeaderRef, ScrollTopRef, EventTableClientRef, ScrollClientRef;

        /// <inheritdoc/>
        internal override async void ComponentDispose()
        {
            // Each element reference is released through DisposeProperty, which takes the field by
            // reference.
            ElementReferenceExtensions.DisposeProperty(ref this.ScrollContentLeftRef!);
            ElementReferenceExtensions.DisposeProperty(ref this.ScrollLeftClientRef!);
            ElementReferenceExtensions.DisposeProperty(ref this.TimeScaleContainerRef!);
            ElementReferenceExtensions.DisposeProperty(ref this.ScrollContentRightRef!);
            ElementReferenceExtensions.DisposeProperty(ref this.MonthHeaderRef!);
            ElementReferenceExtensions.DisposeProperty(ref this.ScrollContainerRef!);
            ElementReferenceExtensions.DisposeProperty(ref this.PreventableScrollRef!);
            ElementReferenceExtensions.DisposeProperty(ref this.MonthEventsLeftRef!);
            ElementReferenceExtensions.DisposeProperty(ref this.MonthEventsRightRef!);
            ElementReferenceExtensions.DisposeProperty(ref this.DateHeaderRef!);
            ElementReferenceExtensions.DisposeProperty(ref this.ScrollTopRef!);
            ElementReferenceExtensions.DisposeProperty(ref this.EventTableClientRef!);
            ElementReferenceExtensions.DisposeProperty(ref this.ScrollClientRef!);
            try
            {
                // UnregisterToolsAsync is started but not awaited, so this catch sees only
                // exceptions thrown before its first await; later failures are not observed here.
                _webMcpAdapter?.UnregisterToolsAsync();
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"[WebMCP] Unregister on Dispose failed for dataId={dataId}: {ex.Message}");
            }

            // Fire-and-forget so the JS calls do not block dispose.
            _ = ((Func<Task>)(async () =>
            {
                // Unregister and destroy share one try, so a failure in unregistering also skips
                // destroy.
                try
                {
                // Unregister Schedule-owned WebMCP tools before the JS component references are deleted.
                if (EnableWebMcp)
                {
                    await UnregisterWebMcpToolsAsync().ConfigureAwait(true);
                }

                // Without a dataId there is no script instance id to pass, so destroy is skipped.
                if (dataId != null)
                {
                    await InvokeMethod("sfBlazor.Schedule.destroy", new object[] { this.dataId }).ConfigureAwait(true);
                }
                }
                catch (Exception ex) when (ex is JSException or JSDisconnectedException or InvalidOperationException or ObjectDisposedException or OperationCanceledException)
                {
                    // JS runtime disconnected or transient teardown errors must not surface from fire-and-forget disposal.
                    Debug.WriteLine($"[WebMCP] JS disconnect during Dispose for dataId={dataId}: {ex.Message}");
                }

                await DisposeComponentAsync(null).ConfigureAwait(true);
            }))();

        }

        internal async Task ExpandcollapseResource(CellData resource)
        {
            // The tree icon of a resource row expands or collapses it through the same action as
            // the cell components use, with OnActionBegin and ActionCompleted raised around it.
            await ((ISchedule)this).ExpandCollapse(resource, default).ConfigureAwait(true);
        }

        internal async Task CalendarPopup()
        {
            // Asks the script to build the calendar popup for this instance, addressed by dataId.
            await InvokeMethod("sfBlazor.Schedule.createCalendarPopup", new object[] { this.dataId }).ConfigureAwait(true);
        }

        /// <summary>
        /// internal method to update the rendered content layout
        /// </summary>
        private async Task UpdateLayout()
        {
            // Nothing is sent until IsScriptLoaded is true.
            if (!IsScriptLoaded)
            {
                return;
            }

            var isMonthRender = false;
            if (HeaderRef != null)
            {
                // A pending "Today" navigation from the header is reported to the script as
                // isMonthRender. PreviousNextType is then reset to "Next", so the flag is used by
                // one layout call only.
                isMonthRender = HeaderRef.PreviousNextType == "Today";
                HeaderRef.PreviousNextType = "Next";
            }

            try
            {
                // Sends dataId, the GetClientOption snapshot, the active view options and the
                // month flag in that order.
                await InvokeMethod("sfBlazor.Schedule.updateLayout", new object[] { this.dataId, this.GetClientOption(), ActiveViewOptions, isMonthRender }).ConfigureAwait(true);
            }
            catch (Exception ex) when (ex is TaskCanceledException or JSDisconnectedException)
            {
                return; // Catch block for cancelling the pending task while load component and navigate another page immediately.
            }
        }

        internal DateTime GetNextPreviousDate(string type)
        {
            // type is compared only with "Today" and "Next"; any other string, such as "Previous",
            // moves backwards. "Today" ignores both the view and SelectedDate.
            if (type == "Today")
            {
                return DateTime.Today;
            }
            var selectedDate = SelectedDate.Date;
            // Day views that show weekends move by Interval days; for example, Interval 2 from day
            // 10 gives day 12 for Next and day 8 otherwise.
            if (CurrentView == View.Day || CurrentView == View.TimelineDay)
            {
                int start;
                if (ActiveViewOptions.ShowWeekend)
                {
                    start = type == "Next" ? ActiveViewOptions.Interval : -ActiveViewOptions.Interval;
                    return selectedDate.AddDays(start);
                }
                DateTime value;
                if (type == "Next")
                {
                    // Without weekends, Next starts the day after the last rendered date and
                    // skips non-work days. For example, a last rendered Friday with a
                    // Monday-to-Friday work week gives Monday.
                    value = ActiveView.RenderDates.LastOrDefault().AddDays(1);
                    while (!ScheduleUtils.IsWorkDay(value, ActiveViewOptions.WorkDays))
                    {
                        value = value.AddDays(1);
                    }
                }
                else
                {
                    // Previous walks back from the day before the first rendered date, counting
                    // work days until it reaches the Interval-th one. For example, Interval 1 from
                    // a first rendered Monday passes Sunday and Saturday and stops on Friday. The
                    // loop ends only when Interval is at least one and some weekday is a work day.
                    value = ActiveView.RenderDates.FirstOrDefault().AddDays(-1);
                    var interval = 0;
                    do
                    {
                        if (ScheduleUtils.IsWorkDay(value, ActiveViewOptions.WorkDays))
                        {
                            interval++;
                        }
                        if (ActiveViewOptions.Interval != interval)
                        {
                            value = value.AddDays(-1);
                        }
                    } while (ActiveViewOptions.Interval != interval);
                }
                return value;
            }
            else if (CurrentView == View.Month || CurrentView == View.TimelineMonth || CurrentView == View.MonthAgenda)
            {
                // A custom month steps by weeks from the rendered range. Next goes to the week
                // start of the last rendered date plus 7 days. Previous goes to the week start of
                // the first rendered date minus NumberOfWeeks weeks, or 6 weeks when that is 0;
                // for example, NumberOfWeeks 4 moves back 28 days.
                if (IsCustomMonth())
                {
                    var renderDates = GetCurrentViewDates();
                    var nextDate = ScheduleUtils.GetWeekFirstDate(type == "Next" ? renderDates[renderDates.Count - 1] : renderDates[0], ActiveViewOptions.FirstDayOfWeek);
                    return nextDate.AddDays(type == "Next" ?
                        7 :
                        -((ActiveViewOptions.NumberOfWeeks > 0 ? ActiveViewOptions.NumberOfWeeks : 6) * 7));
                }
                // Plain month views move by Interval months, and AddMonths clamps the day, so day
                // 31 becomes the last day of a 30-day month.
                var start = type == "Next" ? ActiveViewOptions.Interval : -ActiveViewOptions.Interval;
                return selectedDate.AddMonths(start);
            }
            else if (CurrentView == View.Year || CurrentView == View.TimelineYear)
            {
                // Year views always move one year and the agenda always moves one day, whatever
                // Interval is.
                return selectedDate.AddYears(type == "Next" ? 1 : -1);
            }
            else if (CurrentView == View.Agenda)
            {
                return selectedDate.AddDays(type == "Next" ? 1 : -1);
            }
            else
            {
                // Every remaining view, such as the week views, moves 7 days times Interval; for
                // example, Interval 2 gives 14 days.
                var direction = type == "Next" ? 7 : -7;
                return selectedDate.AddDays(direction * ActiveViewOptions.Interval);
            }
        }

        internal bool IsCustomMonth()
        {
            // Only the Month view can be custom, and only when DisplayDate is set or NumberOfWeeks
            // is positive. A null ActiveViewOptions gives false.
            return (CurrentView == View.Month && ActiveViewOptions != null) ? (ActiveViewOptions.DisplayDate != null || ActiveViewOptions.NumberOfWeeks > 0) : false;
        }

        internal async Task OnDataReady()
        {
            try
            {
                if (IsScriptLoaded)
                {
                    // Yielding lets the pending render finish before the script is told that data
                    // is ready.
                    await Task.Yield();
                    await InvokeMethod("sfBlazor.Schedule.dataReady", new object[] { this.dataId, UIStateValues.IsGroupAdaptive }).ConfigureAwait(true);
                }
                // The spinner is hidden even when the script has not loaded yet.
                await HideSpinnerAsync().ConfigureAwait(true);
            }
            catch (Exception ex) when (ex is TaskCanceledException or JSDisconnectedException)
            {
                return; // Catch block for cancelling the pending task while load component and navigate another page immediately.
            }
        }

        private string GetResourceName<T>(T[] currentId)
        {
            // Each id is matched to a record of the last resource collection by comparing ToString
            // values, so an int id 3 matches a record id "3". The TextField values are joined with
            // commas in id order, for example two ids giving "A,C".
            var names = new string[currentId.Length];
            for (var i = 0; i < currentId.Length; i++)
            {
                var resCollection = ResourceCollection.Last();
                var id = currentId[i];
                var dataSource = resCollection.DataSource.FirstOrDefault(ResData => GetObject(resCollection.IdField, ResData).ToString() == id.ToString());
                names[i] = GetObject(resCollection.TextField, dataSource)?.ToString();
            }
            return string.Join(",", names);
        }

        private string SetResourceName<T>(T[] currentId, TValue eventData)
        {
            // Each id is turned into a group index through EventBase.GetGroupIndexFromEvent, and
            // its text is read from that LastResourceLevel entry. A negative or too-large index
            // falls back to the last entry.
            var names = new string[currentId.Length];
            for (var i = 0; i < currentId.Length; i++)
            {
                int groupIndex = this.EventBase.GetGroupIndexFromEvent(currentId[i], eventData);
                var resourceDetails = (groupIndex >= 0 && groupIndex < ResourceBase.LastResourceLevel?.Count) ? ResourceBase.LastResourceLevel[groupIndex] : ResourceBase.LastResourceLevel?.Last();
                names[i] = GetObject(resourceDetails.Resource.TextField, resourceDetails.ResourceData).ToString();
            }
            return string.Join(",", names);
        }

        internal string GetResourceText(TValue eventData, string PopupType)
        {
            string resName = string.Empty;
            // Only empty collections return early; a null ResourceCollection or LastResourceLevel
            // does not, because comparing null with 0 is false.
            if (ResourceCollection?.Count == 0 || ResourceBase?.LastResourceLevel?.Count == 0)
            {
                return resName;
            }
            // Ungrouped view: for event popups, the id is read from the last resource's Field on
            // the event and resolved against that resource's data. Non-event popups fall through
            // to the checks below.
            if (ActiveViewOptions.Group.Resources == null && ResourceBase != null)
            {
                if (ResourceCollection?.Count > 0 && PopupType == "event")
                {
                    var field = ResourceCollection.LastOrDefault().Field;
                    var id = GetValue(field, eventData);
                    if (id == null)
                    {
                        return resName;
                    }
                    // The typed array cases resolve each id in turn. Any other value, a single id
                    // or an array of another type, goes to default, which compares its ToString
                    // with each record's id.
                    switch (id)
                    {
                        case int[] intId:
                            resName = this.GetResourceName(intId);
                            break;
                        case string[] stId:
                            resName = this.GetResourceName(stId);
                            break;
                        case Guid[] guidId:
                            resName = this.GetResourceName(guidId);
                            break;
                        case long[] lgId:
                            resName = this.GetResourceName(lgId);
                            break;
                        default:
                            var resCollection = ResourceCollection.Last();
                            var dataSource = resCollection.DataSource.FirstOrDefault(ResData => GetObject(resCollection.IdField, ResData).ToString() == id.ToString());
                            // No matching record leaves the empty string.
                            resName = dataSource != null ? GetObject(resCollection.TextField, dataSource).ToString() : resName;
                            break;
                    }
                    return resName;
                }
            }
            // With group editing, an event can carry several resource ids. If the last resource's
            // field is empty and there are several levels, the levels are searched from the last
            // down to the first, and the first non-null value is used.
            if (ActiveViewOptions.Group.AllowGroupEdit && PopupType == "event")
            {
                var field = ResourceCollection.LastOrDefault().Field;
                var groupResources = GetValue(field, eventData);
                if (groupResources == null && ResourceCollection.Count > 1)
                {
                    for (var i = ResourceCollection.Count - 1; i >= 0; i--)
                    {
                        if (eventData != null)
                        {
                            groupResources = GetObject(ResourceCollection[i].Field, eventData as object);
                        }
                        if (groupResources != null)
                        {
                            break;
                        }
                    }
                }
                // Only int, string, Guid and long arrays produce text here; a single non-array
                // value leaves the result empty.
                switch (groupResources)
                {
                    case int[] intResources:
                        if (intResources != null)
                            resName = this.SetResourceName(intResources, eventData);
                        break;
                    case string[] strResources:
                        if (strResources != null)
                            resName = this.SetResourceName(strResources, eventData);
                        break;
                    case Guid[] guidResources:
                        resName = this.SetResourceName(guidResources, eventData);
                        break;
                    case long[] longResources:
                        if (longResources != null)
                            resName = this.SetResourceName(longResources, eventData);
                        break;
                }
            }
            else
            {
                // Otherwise one LastResourceLevel entry is chosen. Event popups use the event's
                // group index and also store it on QuickPopupRef, while other popups use index 0,
                // the first entry.
                int groupIndex = 0;
                if (PopupType == "event")
                {
                    if (eventData != null)
                    {
                        groupIndex = this.EventBase.GetGroupIndexFromEvent(eventData);
                    }
                    if (this.QuickPopupRef != null)
                    {
                        this.QuickPopupRef.GroupIndex = groupIndex;
                    }
                }

                // A negative or too-large index falls back to the last entry.
                var resourceDetails = (groupIndex >= 0 && groupIndex < ResourceBase.LastResourceLevel?.Count) ? ResourceBase.LastResourceLevel[groupIndex] : ResourceBase.LastResourceLevel?.Last();
                resName = GetObject(resourceDetails.Resource.TextField, resourceDetails.ResourceData).ToString();
            }
            return resName;
        }

        internal string GetAriaLabel()
        {
            // Most views are labelled with their localized name followed by the selected date in
            // dd MMMM, yyyy form.
            string WithViewName(string key) => Localizer.GetText(key) + " " + Intl.GetDateFormat(SelectedDate, "dd MMMM, yyyy");

            string label = string.Empty;
            // Day and Month use only a formatted date, and Year uses its localized name plus the
            // year. Any view not listed gives an empty label.
            switch (currentView)
            {
                case View.TimelineWeek:
                    label = WithViewName("Schedule_TimelineWeek");
                    break;
                case View.TimelineWorkWeek:
                    label = WithViewName("Schedule_TimelineWorkWeek");
                    break;
                case View.TimelineDay:
                    label = WithViewName("Schedule_TimelineDay");
                    break;
                case View.Week:
                    label = WithViewName("Schedule_Week");
                    break;
                case View.WorkWeek:
                    label = WithViewName("Schedule_WorkWeek");
                    break;
                case View.Day:
                    label = Intl.GetDateFormat(SelectedDate, "dddd, dd MMMM yyyy");
                    break;
                case View.Month:
                    label = Intl.GetDateFormat(SelectedDate, "MMMM yyyy");
                    break;
                case View.MonthAgenda:
                    label = WithViewName("Schedule_MonthAgenda");
                    break;
                case View.Agenda:
                    label = WithViewName("Schedule_Agenda");
                    break;
                case View.TimelineMonth:
                    label = WithViewName("Schedule_TimelineMonth");
                    break;
                case View.TimelineYear:
                    label = WithViewName("Schedule_TimelineYear");
                    break;
                case View.Year:
                    label = Localizer.GetText("Schedule_Year") + " " + Intl.GetDateFormat(SelectedDate, "yyyy");
                    break;
            }
            return label;
        }

        /// <Summary>
        /// internal method to set the adaptive state via interop.
        /// </Summary>
        /// <param name="isAdaptive">Specifies whether the schedule is in adaptive mode.</param>
        [JSInvokable, EditorBrowsable(EditorBrowsableState.Never)]
        public void SetAdaptive(bool isAdaptive)
        {
            // Called from the browser script; it only stores the flag and does not request a
            // render.
            IsAdaptive = isAdaptive;
        }

        /// <Summary>
        /// internal method to calls when ContentUpdate triggered that time.
        /// </Summary>
        /// <param name="index">Specifies the index value here.</param>
        /// <returns></returns>
        [JSInvokable, EditorBrowsable(EditorBrowsableState.Never)]
        public async Task OnContentUpdate(int index)
        {
            // Called from the script; it forwards the index to ResourceBase.ContentUpdate without
            // the refresh flag that other callers here pass.
            await ResourceBase.ContentUpdate(index).ConfigureAwait(true);
        }

        /// <Summary>
        /// internal method to set rendered count via interop.
        /// </Summary>
        /// <param name="renderedCount">Specifies the count of rendered value here.</param>
        /// <returns></returns>
        [JSInvokable, EditorBrowsable(EditorBrowsableState.Never)]

        public async Task SetRenderedCount(int renderedCount)
        {
            // Accepted only when VirtualResourceCount is unset or smaller than renderedCount. The
            // count is then always stored, but content is rebuilt from index 0 only when it grew:
            // 10 to 20 refreshes, while 20 to 15 just records 15.
            if (this.ResourceBase != null && this.ActiveViewOptions != null &&
                (this.ActiveViewOptions.VirtualResourceCount == null || this.ActiveViewOptions.VirtualResourceCount < renderedCount))
            {
                var oldRenderedCount = ResourceBase.RenderedCount;
                ResourceBase.RenderedCount = renderedCount;

                if (oldRenderedCount < renderedCount)
                {
                    await ResourceBase.ContentUpdate(0, true).ConfigureAwait(true);
                }
            }
        }

        /// <Summary>
        /// internal method to open editor while double click of cell.
        /// </Summary>
        /// <param name="args">event argument to this method as string.</param>
        /// <param name="activeAction">Specifies the active action.</param>
        /// <returns></returns>
        [JSInvokable, EditorBrowsable(EditorBrowsableState.Never)]
        public async Task OnOpenEditor(CellClickEventArgs args, string activeAction)
        {
            // Closes any pending single-cell-click timer before handling the double click.
            CellClickTimer?.Close();
            if (args != null)
            {
                CurrentAction = CurrentAction.Add;
                // Times from the script are relabelled as Local Kind without shifting their value,
                // so 09:00 stays 09:00.
                args.StartTime = DateTime.SpecifyKind(args.StartTime, DateTimeKind.Local);
                args.EndTime = DateTime.SpecifyKind(args.EndTime, DateTimeKind.Local);
                // The OnCellDoubleClick handler runs before any check, so it fires even for dates
                // outside MinDate and MaxDate and when adding is disabled. The handler can set
                // Cancel to stop the editor.
                await SfBaseUtils.InvokeEvent(Delegates?.OnCellDoubleClick, args).ConfigureAwait(true);

                // Only the start date is checked against MinDate and MaxDate.
                if (!ScheduleUtils.IsMinMaxDate(args.StartTime.Date, MinDate, MaxDate))
                {
                    return;
                }

                if (!args.Cancel)
                {
                    if (!EventSettings.AllowAdding)
                    {
                        return;
                    }

                    // The quick popup closes first. With an in-process runtime, a yield lets that
                    // close render before the editor opens.
                    if (QuickPopupRef != null)
                    {
                        await QuickPopupRef.OnPopupClose().ConfigureAwait(true);
                        if (this.JSRuntime is IJSInProcessRuntime)
                        {
                            await Task.Yield();
                        }
                    }
                    await InvokeMethod("sfBlazor.Schedule.addSelectedClass", new object[] { dataId, DotnetObjectReference }).ConfigureAwait(true);
                    // Enum.Parse throws for a string that is not a CurrentAction name; by then
                    // CurrentAction has already been set to Add.
                    var action = Enum.Parse<CurrentAction>(activeAction);
                    await OpenEditorAsync(args, action).ConfigureAwait(true);
                }
            }
        }

        /// <Summary>
        /// internal method to position error message near to the element.
        /// </Summary>
        /// <param name="position">Specifies the position to position the error here.</param>
        /// <param name="isQuickPopup">Specifies the value to differenciate editor window and quick popup.</param>
        /// <returns></returns>
        [JSInvokable, EditorBrowsable(EditorBrowsableState.Never)]
        public void ErrorPositioning(Dictionary<string, object> position, bool isQuickPopup)
        {
            // Entries are merged into Position one key at a time. A null dictionary leaves
            // Position as it is but still refreshes the validation display below.
            if (position != null)
            {
                foreach (KeyValuePair<string, object> data in position)
                {
                    ScheduleUtils.AddOrUpdateItem(Position, data.Key, data.Value);
                }
            }

            // The editor window's validation is refreshed when isQuickPopup is false, and the
            // quick popup's validation otherwise; a null EditorContentRef or QuickPopupRef is
            // skipped.
            if (!isQuickPopup)
            {
                this.EditorWindowRef.EditorContentRef?.ValidationRef.CallStateHasChanged();
            }
            else
            {
                QuickPopupRef?.ValidationRef.CallStateHasChanged();
            }
        }

        /// <Summary>
        /// internal method to change the Selected resource.
        /// </Summary>
        /// <param name="resourceId">Specifies the resource id value here.</param>
        /// <returns></returns>
        private async Task ChangeSelectedResource(string resourceId)
        {
            // Early return if adaptive UI is not enabled
            if (!EnableAdaptiveUI)
            {
                return;
            }

            // Early return if resourceId is null or empty
            if (string.IsNullOrEmpty(resourceId))
            {
                return;
            }

            // Find the resource index by matching resourceId
            int groupIndex = this.FindResourceIndex(resourceId);

            // If no matching resource is found, return without updating
            if (groupIndex < 0)
            {
                return;
            }

            // Open resource content using the found index
            await this.OnResourceClick(groupIndex).ConfigureAwait(true);
            // After the resource opens, the resource tree, if present, reloads its data.
            this.ResourceTreeRef?.UpdateTreeData();
        }

        /// <Summary>
        /// Finds the resource index by matching the resourceId with LastResourceLevel items.
        /// </Summary>
        /// <param name="resourceId">The resource ID to search for.</param>
        /// <returns>The index of the matching resource, or -1 if not found.</returns>
        private int FindResourceIndex(string resourceId)
        {
            if (string.IsNullOrEmpty(resourceId))
            {
                return -1;
            }

            // Validate ResourceBase and LastResourceLevel are available
            if (ResourceBase?.LastResourceLevel == null || ResourceBase.LastResourceLevel.Count == 0)
            {
                return -1;
            }

            // Validate ResourceCollection is available
            if (ResourceBase?.ResourceCollection == null || ResourceBase.ResourceCollection.Count == 0)
            {
                return -1;
            }

            // lastResource holds the last ResourceCollection entry, and its IdField names the id
            // property. Ids are read by reflection, so a record must expose the id as a public CLR
            // property; a dynamic or dictionary-backed record gives null here and never matches.
            var lastResource = ResourceBase.ResourceCollection.LastOrDefault();

            // Iterate through LastResourceLevel to find a match
            for (int index = 0; index < ResourceBase.LastResourceLevel.Count; index++)
            {
                CellData cellData = ResourceBase.LastResourceLevel[index];
                if (cellData?.ResourceData != null && lastResource != null)
                {
                    if (!string.IsNullOrEmpty(lastResource.IdField))
                    {
                        var idProperty = cellData.ResourceData.GetType().GetProperty(lastResource.IdField);
                        if (idProperty != null)
                        {
                            var idValue = idProperty.GetValue(cellData.ResourceData);
                            // Ids are compared as strings, so an int id 7 matches "7".
                            if (idValue != null && idValue.ToString() == resourceId)
                            {
                                // The first match wins, so duplicate ids resolve to the lowest
                                // index.
                                return index;
                            }
                        }
                    }
                }
            }

            return -1;
        }
    }
}
