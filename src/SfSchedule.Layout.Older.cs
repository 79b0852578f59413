/*
 * Sets up and drives the Scheduler's layout and user interaction. After the browser script loads,
 * it detects adaptive (device) mode, loads culture data, refreshes events and initializes the
 * client-side scheduler with the option snapshot built by GetClientOption. Layout refreshes go
 * through the active view's RefreshLayout, and UpdateLayout then pushes the current options to the
 * script. Navigation dates are worked out per view by GetNextPreviousDate, and resource names for
 * the quick popup are read from the resource collections. JS-invokable methods receive cell
 * clicks, double clicks and scroll updates. A single cell click starts a 200 ms one-shot timer,
 * and a double click closes that timer before the quick popup can open.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Internal;
using Syncfusion.Blazor.Schedule.Internal;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents the Blazor Scheduler component.
    /// </summary>
    /// <typeparam name="TValue">Defines the model class type of the data source.</typeparam>
    /// <example>
    /// <code lang="cshtml">
    /// &lt;SfSchedule TValue="AppointmentData"&gt;
    ///      &lt;ScheduleViews&gt;
    ///          &lt;ScheduleView Option="View.Month"&gt;&lt;/ScheduleView&gt;
    ///      &lt;/ScheduleViews&gt;
    /// &lt;/SfSchedule&gt;
    /// @code {
    ///     public class AppointmentData
    ///     {
    ///      public int Id { get; set; }
    ///      public string Subject { get; set; }
    ///      public string Location { get; set; }
    ///      public string Description { get; set; }
    ///      public DateTime StartTime { get; set; }
    ///      public DateTime EndTime { get; set; }
    ///     }
    /// }
    /// </code>
    /// </example>
    public sealed partial class SfSchedule<TValue> : SfBaseComponent, ISchedule
    {
        #region DI

        /// <summary>
        /// Used by GetAriaLabel to look up localized view names by key, such as "Schedule_Week".
        /// </summary>
        [Inject]
        private ISyncfusionStringLocalizer Localizer { get; set; }

        #endregion

        #region properties

        /// <summary>
        /// Returns list of appointment data.
        /// </summary>
        /// <returns></returns>        
        private List<TValue> DraggedData { get; set; }

        /// <summary>
        /// TimeCell click timer
        /// </summary>
        internal System.Timers.Timer CellClickTimer { get; set; }

        /// <summary>
        /// Event click timer
        /// </summary>
        internal System.Timers.Timer EventClickTimer { get; set; }
        #endregion

        /// <summary>
        /// Runs after the component script has loaded. Adaptive detection and the CSS class update
        /// come first, so the options and group-adaptive state are settled before the script's
        /// initialize call receives them.
        /// </summary>
        internal override async Task OnAfterScriptRendered()
        {
            // Set first because UpdateLayout and OnDataReady only call into the script once this
            // flag is true.
            this.IsScriptLoaded = true;
            // The service check is tried first. The browser is asked through interop only when the
            // service reports no device, and a null interop result leaves the false value in
            // place.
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
                this.ScheduleClass = SfBaseUtils.AddClass(this.ScheduleClass, Constants.DEVICE);
                // The previous group-adaptive state is kept so a change can be detected. Grouped
                // resources render differently in adaptive mode, so a change rebuilds the whole
                // layout instead of only refreshing the toolbar.
                bool prevIsGroupAdaptive = this.UIStateValues.IsGroupAdaptive;
                SetGroupAdaptive();
                if (this.UIStateValues.IsGroupAdaptive != prevIsGroupAdaptive)
                {
                    // Cleared before the rebuild so the event data refresh further down is
                    // skipped, unless the layout refresh sets the flag again.
                    this.IsRefreshEvents = false;
                    await this.RefreshLayout();
                }
                else
                {
                    // With no change in grouping, only the toolbar and tooltip need to rerender
                    // for adaptive mode.
                    this.HeaderRef?.RefreshToolbar(isAdaptive: true);
                    this.EventTooltipRef?.CallStateHasChanged();
                }
            }
            // Culture data is sent only for cultures other than en-US. The service flag is cleared
            // before the call, so a later run with the same service skips the load.
            if (this.SyncfusionService.IsFirstBaseResource && CultureInfo.CurrentCulture.Name != "en-US")
            {
                this.SyncfusionService.IsFirstBaseResource = false;
                await this.InvokeMethod("sfBlazor.Schedule.loadCldr", GlobalizeJsonGenerator.GetGlobalizeJsonString(CultureInfo.CurrentCulture));
            }
            // Pending event data is reloaded here, and the flag is reset so the reload happens
            // once per request.
            if (this.IsRefreshEvents)
            {
                await this.EventBase.RefreshDataManager();
                this.IsRefreshEvents = false;
            }
            // The yield lets pending rendering finish before the script is initialized.
            // IsDestroyed is checked afterwards because ComponentDispose may have run during the
            // yield.
            await Task.Yield();
            if (!IsDestroyed)
            {
                await this.InvokeMethod("sfBlazor.Schedule.initialize", dataId, Element, GetClientOption(), this.ActiveViewOptions, this.DotnetObjectReference);
            }
            if (this.HeaderRef != null)
            {
                // Overflow is measured after initialize so the toolbar reflects the rendered
                // element sizes.
                await this.HeaderRef.RefreshOverflow();
            }
        }

        #region Layout rendering

        /// <summary>
        /// Render suppression is one-shot: the stored value is returned and then reset to true. For
        /// example, after PreventRender() the next render check returns false, and the check after
        /// that returns true again.
        /// </summary>
        protected override bool ShouldRender()
        {
            bool render = this.shouldRender;
            this.shouldRender = true;
            return render;
        }

        /// <summary>
        /// The ShouldRender property can be set to a false value to prevent visualization.
        /// </summary>
        /// <param name="preventRender">The preventRender property can be set to a false value to prevent visualization.</param>
        public void PreventRender(bool preventRender = true)
        {
            // The default argument true sets the flag to false and skips one render, while
            // PreventRender(false) leaves rendering enabled.
            this.shouldRender = !preventRender;
        }

        #endregion

        /// <summary>
        /// Gets the GetclientOption
        /// </summary>
        /// <returns>The ScheduleClientOptions</returns>
        internal ScheduleClientOptions GetClientOption()
        {
            // Builds a fresh snapshot on each call, so the script always sees current values. RTL
            // is on if either the component or the global service options enable it. TimeFormat
            // falls back to FormatedTimeStr when unset. SelectedDate is rebuilt from its ticks,
            // which gives a DateTime of unspecified kind with the same clock time.
            return new ScheduleClientOptions
            {
                Width = this.Width,
                Height = this.Height,
                EnableRtl = this.EnableRtl || this.SyncfusionService.options.EnableRtl,
                ShowTimeIndicator = this.ShowTimeIndicator,
                WorkHours = this.WorkHours,
                SelectedDate = new DateTime(this.SelectedDate.Ticks),
                CurrentView = this.CurrentView,
                AllowKeyboardInteraction = this.AllowKeyboardInteraction,
                AllowClipboard = this.AllowClipboard,
                AllowMultiCellSelection = this.AllowMultiCellSelection,
                AllowMultiRowSelection = this.AllowMultiRowSelection,
                QuickInfoOnSelectionEnd = this.QuickInfoOnSelectionEnd,
                EventDragArea = this.EventDragArea,
                EnableAutoRowHeight = this.EnableAutoRowHeight,
                AllowDragAndDrop = this.AllowDragAndDrop,
                AllowOverlap = this.AllowOverlap,
                AllowResizing = this.AllowResizing,
                AllowInline = this.AllowInline,
                MinDate = this.MinDate,
                MaxDate = this.MaxDate,
                TimeFormat = this.TimeFormat ?? this.FormatedTimeStr,
                Locale = CultureInfo.CurrentCulture.ToString(),
                EnableIndicator = this.EventSettings.EnableIndicator,
                EnableMaxHeight = this.EventSettings.EnableMaxHeight,
                IgnoreWhitespace = this.EventSettings.IgnoreWhitespace,
                EnablePersistence = this.EnablePersistence,
                AllowMultiDrag = this.AllowMultiDrag,
                EnableAllDayScroll = this.EnableAllDayScroll,
                IsGroupAdaptive = this.UIStateValues.IsGroupAdaptive,
                Timezone = this.Timezone,
                ViewIndex = ViewIndex,
            };
        }

        /// <summary>
        /// Triggers when the component state has been changed.
        /// </summary>        
        /// <returns>The return type of the method is <seealso cref="Task" />.</returns>
        async Task ISchedule.PropertyChanged()
        {
            // Property changes rerun the full parameter-set pipeline instead of patching
            // individual values.
            await this.OnParametersSetAsync();
        }

        #region Internal methods

        /// <summary>
        /// Method to triggers if the window resized.
        /// </summary>
        /// <returns></returns>
        internal async Task OnPropertyChangeHandler()
        {
            // Reuses the parameter-set pipeline, so a resize goes through the same path as a
            // parameter change.
            await this.OnParametersSetAsync();
        }

        /// <summary>
        /// Rebuilds the active view, then yields so that render completes. The updated options are
        /// pushed to the script only when resources were refreshed. Toolbar overflow is
        /// recalculated last.
        /// </summary>
        internal async Task RenderLayout(bool isRefreshResource = true)
        {
            await this.RefreshLayout(isRefreshResource);
            await Task.Yield();
            if (isRefreshResource)
            {
                await this.UpdateLayout();
            }
            if (this.HeaderRef != null)
            {
                await this.HeaderRef.RefreshOverflow();
            }
        }

        /// <summary>
        /// Refreshes the Schedule layout.
        /// </summary>
        /// <param name="isRefreshResource">Boolean value indicating whether to refresh the resource or not.</param>
        /// <returns></returns>
        internal async Task RefreshLayout(bool isRefreshResource = true)
        {
            // The active view owns its own layout, so the component only forwards the resource
            // flag.
            await this.ActiveView.RefreshLayout(isRefreshResource);
        }

        /// <summary>
        /// IsResourceScroll is set before the resource columns are rebuilt from the given index, so
        /// the following rerender of the active view can see that this came from resource
        /// scrolling.
        /// </summary>
        internal async Task UpdateContent(int? index = null, bool isRefresh = false)
        {
            this.IsResourceScroll = true;
            this.ResourceBase.CreateResourceColumn(index, isRefresh);
            await this.ActiveView.CallStateHasChanged();
        }

        /// <summary>
        /// Dispose the schedule component,
        /// Dispose the object which is created for scheduler.
        /// </summary>
        internal override void ComponentDispose()
        {
            // Set first so an OnAfterScriptRendered call that is waiting at its yield skips script
            // initialization.
            this.IsDestroyed = true;
            // Once rendered, the script-side instance is destroyed and window-instance disposal is
            // chained after that call. An unrendered component only needs the base disposal.
            if (this.IsRendered)
            {
                this.InvokeMethod("sfBlazor.Schedule.destroy", dataId).ContinueWith(async t =>
                {
                    await this.WindowInstanceDispose(dataId);
                }, TaskScheduler.Current);
                this.WindowInstanceDispose(dataId).ConfigureAwait(false);
            }
            else
            {
                base.ComponentDispose();
            }
            // Disposed objects are set to null so later null-conditional calls, such as
            // CellClickTimer?.Close() in OnOpenEditor, find nothing to act on.
            if (this.accessor != null)
            {
                this.accessor.Dispose();
                this.accessor = null;
            }
            if (this.CellClickTimer != null)
            {
                this.CellClickTimer?.Dispose();
                this.CellClickTimer = null;
            }
            if (this.EventClickTimer != null)
            {
                this.EventClickTimer?.Dispose();
                this.EventClickTimer = null;
            }
        }

        /// <summary>
        /// Method to handle the event expanded and collapsed action in resource.
        /// </summary>
        /// <param name="resource">The resource in for which events are trigger.</param>
        /// <returns></returns>
        internal async Task ExpandcollapseResource(CellData resource)
        {
            // The stored expand flag is toggled only on expansion. The script is told about both
            // expansion and collapse.
            var groupIndex = resource.Resource.GroupIndex;
            var toExpand = resource.Resource.IsExpand;
            if (toExpand)
            {
                var parentData = ActiveViewOptions.Group.Resources?.Length > 0 && groupIndex.Value > 0 ? 
                    this.ResourceBase.ResourceCollection[groupIndex.Value - 1].DataSource :
                    this.ResourceBase.ResourceCollection[groupIndex.Value].DataSource;
                var resCollection = ResourceCollection[groupIndex.Value];
                // Falls back to "IsExpanded" when the resource defines no ExpandedField.
                var prop = resCollection.ExpandedField ?? "IsExpanded";
                var currentResourceData = resCollection.DataSource[resource.Index].Data;
                var prevStateValue = currentResourceData[prop];
                // The stored value is inverted and written back, so false becomes true. It must be
                // a bool, or the cast fails.
                this.UpdateState(currentResourceData, prop, !(bool)prevStateValue, resCollection.Field);
            }
            var selectedValue = toExpand ? "Expanded" : "Collapsed";
            await this.InvokeMethod("sfBlazor.Schedule.resourceExpandCollapse", this.dataId, this.ActiveViewOptions, this.UIStateValues.IsGroupAdaptive, selectedValue);
        }

        /// <summary>
        /// Method to Invokes the calendar popup.
        /// </summary>
        /// <returns></returns>
        internal async Task CalendarPopup()
        {
            // The calendar popup is built entirely on the script side for this instance.
            await this.InvokeMethod("sfBlazor.Schedule.createCalendarPopup", dataId);
        }

        private async Task UpdateLayout()
        {
            // Before the script has loaded there is no client instance to update, and initialize
            // later sends the current options anyway.
            if (this.IsScriptLoaded)
            {
                var isRestore = false;
                if (this.HeaderRef != null)
                {
                    // isRestore is true only right after a "Today" navigation. The type is then
                    // reset to "Next", so the restore applies to a single layout update.
                    isRestore = this.HeaderRef.PreviousNextType == "Today";
                    this.HeaderRef.PreviousNextType = "Next";
                }
                await this.InvokeMethod("sfBlazor.Schedule.updateLayout", this.dataId, GetClientOption(), this.ActiveViewOptions, isRestore);
            }
        }

        /// <summary>
        /// Gets the next previous date.
        /// </summary>
        /// <param name="type">Specifies the type of the view next or previous.</param>
        /// <returns>The return type of the method is <see cref="DateTime"/></returns>
        internal DateTime GetNextPreviousDate(string type)
        {
            // "Today" short-circuits every view. Any other value besides "Next" moves backward in
            // the branches below.
            if (type == "Today")
            {
                return DateTime.Today;
            }
            var selectedDate = this.SelectedDate.Date;
            if (CurrentView == View.Day || CurrentView == View.TimelineDay)
            {
                // With weekends shown, the day views step Interval days. For example, Interval 3
                // with Next moves Mon 10 to Thu 13.
                if (ActiveViewOptions.ShowWeekend)
                {
                    var interval = type == "Next" ? ActiveViewOptions.Interval : -ActiveViewOptions.Interval;
                    return selectedDate.AddDays(interval);
                }
                DateTime nextdate;
                if (type == "Next")
                {
                    // Without weekends, Next starts the day after the last rendered date and skips
                    // non-work days. With Mon–Fri work days, Fri moves to Sat, then Sun, and stops
                    // on Mon.
                    nextdate = ActiveView.RenderDates.LastOrDefault().AddDays(1);
                    while (!ScheduleUtils.IsWorkDay(nextdate, this.ActiveViewOptions.WorkDays))
                    {
                        nextdate = nextdate.AddDays(1);
                    }
                }
                else
                {
                    // Previous walks back from the day before the first rendered date, counting
                    // work days until Interval of them are found, and stops on the last one. For
                    // Interval 2, a first rendered Mon and Mon–Fri work days, it visits Sun, Sat,
                    // Fri (count 1) and Thu (count 2), and returns Thu.
                    nextdate = ActiveView.RenderDates.FirstOrDefault().AddDays(-1);
                    var validDateCount = 0;
                    do
                    {
                        if (ScheduleUtils.IsWorkDay(nextdate, this.ActiveViewOptions.WorkDays))
                        {
                            validDateCount++;
                        }
                        if (ActiveViewOptions.Interval != validDateCount)
                        {
                            nextdate = nextdate.AddDays(-1);
                        }
                    } while (ActiveViewOptions.Interval != validDateCount);
                }
                return nextdate;
            }
            else if ((CurrentView == View.Month || CurrentView == View.TimelineMonth || CurrentView == View.MonthAgenda))
            {
                // Custom months move by whole weeks from the visible range. Next goes to the week
                // start of the last visible date plus 7 days. Previous goes to the week start of
                // the first visible date minus NumberOfWeeks×7 days, using 6 weeks when unset. For
                // example, 4 weeks gives minus 28 days.
                if (IsCustomMonth())
                {
                    var dates = GetCurrentViewDates();
                    var startDate = type == "Next" ? dates[^1] : dates[0];
                    startDate = ScheduleUtils.GetWeekFirstDate(startDate, ActiveViewOptions.FirstDayOfWeek);
                    return startDate.AddDays(type == "Next" ? 7 : -((ActiveViewOptions.NumberOfWeeks > 0 ? ActiveViewOptions.NumberOfWeeks : 6) * 7));
                }
                // Standard months step Interval months. AddMonths clamps the day, so Jan 31 plus 1
                // month gives the last day of February.
                var interval = type == "Next" ? ActiveViewOptions.Interval : -ActiveViewOptions.Interval;
                return selectedDate.AddMonths(interval);
            }
            else if (CurrentView == View.Year || CurrentView == View.TimelineYear)
            {
                // Year views step exactly one year, whatever the Interval.
                return selectedDate.AddYears(type == "Next" ? 1 : -1);
            }
            else if (CurrentView == View.Agenda)
            {
                // Agenda steps one day at a time.
                return selectedDate.AddDays(type == "Next" ? 1 : -1);
            }
            else
            {
                // The remaining views, such as week, work week and timeline week, step 7×Interval
                // days. Interval 2 with Previous goes back 14 days.
                var intervalMultiplier = type == "Next" ? 7 : -7;
                return selectedDate.AddDays(intervalMultiplier * ActiveViewOptions.Interval);
            }
        }

        /// <summary>
        /// Checks whether the month view uses a custom display date or number of weeks.
        /// </summary>
        /// <returns>True if the month view is customized; otherwise, false.</returns>
        internal bool IsCustomMonth()
        {
            // Only the plain Month view counts, not TimelineMonth or MonthAgenda. Null view
            // options give false.
            if (this.CurrentView == View.Month && this.ActiveViewOptions != null)
            {
                return this.ActiveViewOptions.DisplayDate != null || this.ActiveViewOptions.NumberOfWeeks > 0;
            }
            return false;
        }

        internal async Task OnDataReady()
        {
            // The script is notified only when loaded, but the spinner is hidden in every case so
            // it cannot stay visible before the script is ready.
            if (this.IsScriptLoaded)
            {
                await Task.Yield();
                await this.InvokeMethod("sfBlazor.Schedule.dataReady", dataId, this.UIStateValues.IsGroupAdaptive);
            }
            await this.HideSpinnerAsync();
        }

        #endregion

        #region Schedule Quick Popup

        /// <summary>
        /// Each id is matched against the last resource collection by comparing string forms of its
        /// IdField value. For ids [1, 3] with texts "A" and "C", the result is "A,C". An unmatched
        /// id adds an empty entry between the commas.
        /// </summary>
        private string GetResourceName<T>(T[] currentId)
        {
            var resourceNames = new string[currentId.Length];
            for (var i = 0; i < currentId.Length; i++)
            {
                // Every id is resolved against the innermost resource level only.
                var resCollection = ResourceCollection.Last();
                var resource = resCollection.DataSource.FirstOrDefault(resData => GetObject(resCollection.IdField, resData)?.ToString() == currentId[i]?.ToString());
                resourceNames[i] = GetObject(resCollection.TextField, resource)?.ToString();
            }
            return string.Join(",", resourceNames);
        }

        /// <summary>
        /// For grouped popups each id is mapped to a group index. An index outside
        /// LastResourceLevel falls back to its last entry, and that entry's text is used.
        /// </summary>
        private string SetResourceName<T>(T[] currentId, TValue eventData)
        {
            var resourceNames = new string[currentId.Length];
            for (var index = 0; index < currentId.Length; index++)
            {
                var groupIndex = EventBase.GetGroupIndexFromEvent(currentId[index], eventData);
                var resource = groupIndex >= 0 && groupIndex < ResourceBase.LastResourceLevel?.Count
                    ? ResourceBase.LastResourceLevel[groupIndex] : ResourceBase.LastResourceLevel?.Last();
                resourceNames[index] = GetObject(resource.Resource.TextField, resource.ResourceData).ToString();
            }
            return string.Join(",", resourceNames);
        }

        /// <summary>
        /// Returns an empty string when a resource list is present but empty.
        /// </summary>
        internal string GetResourceText(TValue eventData, string PopupType)
        {
            var resourceText = string.Empty;
            if (ResourceCollection?.Count == 0 || ResourceBase?.LastResourceLevel?.Count == 0)
            {
                return resourceText;
            }
            // The ungrouped path applies only to event popups. The resource field may hold an
            // array of int, string, Guid or long ids, or a single value.
            if (ActiveViewOptions.Group.Resources == null && ResourceBase != null)
            {
                if (ResourceCollection?.Count > 0 && PopupType == "event")
                {
                    var id = ResourceCollection.LastOrDefault().Field;
                    object resourceId = GetValue(id, eventData); // singleresource
                    if (resourceId == null)
                    {
                        return resourceText;
                    }
                    if (resourceId is int[])
                    {
                        var resId = (int[])resourceId;
                        resourceText = this.GetResourceName<int>(resId);
                    }
                    else if (resourceId is string[])
                    {
                        var resId = (string[])resourceId;
                        resourceText = this.GetResourceName<string>(resId);
                    }
                    else if (resourceId is Guid[])
                    {
                        var resId = (Guid[])resourceId;
                        resourceText = this.GetResourceName<Guid>(resId);
                    }
                    else if (resourceId is long[])
                    {
                        var resId = (long[])resourceId;
                        resourceText = this.GetResourceName<long>(resId);
                    }
                    else
                    {
                        // A single id is matched by its string form, and no match leaves the text
                        // empty.
                        var resCollection = ResourceCollection.Last();
                        var resource = resCollection.DataSource.FirstOrDefault(ResData => GetObject(resCollection.IdField, ResData).ToString() == resourceId.ToString());
                        resourceText = resource != null ? GetObject(resCollection.TextField, resource).ToString() : resourceText;
                    }
                    return resourceText;
                }
            }
            // With group editing, the last collection's field is read first. If it is null and
            // there are several collections, fields are tried from last to first until one is
            // non-null. Only array values produce text, so a scalar or null leaves the text empty.
            if (ActiveViewOptions.Group.AllowGroupEdit && PopupType == "event")
            {
                var id = ResourceCollection.LastOrDefault().Field;
                object resourceId = GetValue(id, eventData); // multiresource
                if (resourceId == null && ResourceCollection.Count > 1)
                {
                    for (var i = ResourceCollection.Count - 1; i >= 0; i--)
                    {
                        if (eventData != null)
                        {
                            resourceId = GetObject(ResourceCollection[i].Field, eventData);
                        }
                        if (resourceId != null)
                        {
                            break;
                        }
                    }
                }
                switch (resourceId)
                {
                    case int[] resId:
                        resourceText = this.SetResourceName<int>(resId, eventData);
                        break;
                    case string[] resIds:
                        resourceText = this.SetResourceName<string>(resIds, eventData);
                        break;
                    case Guid[] guidRes:
                        resourceText = this.SetResourceName<Guid>(guidRes, eventData);
                        break;
                    case long[] longres:
                        resourceText = this.SetResourceName<long>(longres, eventData);
                        break;
                }
            }
            else
            {
                // For a cell popup the index stays 0. For an event popup it comes from the event's
                // group and is also stored on the quick popup so the popup knows the group.
                int localIndex = 0;
                if (PopupType == "event")
                {
                    if (eventData != null)
                    {
                        localIndex = EventBase.GetGroupIndexFromEvent(eventData, null);
                    }
                    if (this.QuickPopupRef != null)
                    {
                        this.QuickPopupRef.GroupIndex = localIndex;
                    }
                }
                var resources = localIndex >= 0 && localIndex < ResourceBase.LastResourceLevel?.Count
                    ? ResourceBase.LastResourceLevel[localIndex] : ResourceBase.LastResourceLevel?.Last();
                resourceText = GetObject(resources.Resource.TextField, resources.ResourceData).ToString();
            }
            return resourceText;
        }

        #endregion

        /// <summary>
        /// Gets the aria-label based on the current view
        /// </summary>
        /// <returns>The aria-label</returns>
        internal string GetAriaLabel()
        {
            // Most views get their localized name followed by the selected date. Day and Month use
            // only the formatted date, Year uses only the year, and a view outside these cases
            // gives an empty label.
            var ariaLabel = string.Empty;
            switch (this.currentView)
            {
                case View.TimelineWeek:
                    ariaLabel = $"{Localizer.GetText("Schedule_TimelineWeek")} {Intl.GetDateFormat<DateTime>(this.SelectedDate, "dd MMMM, yyyy", null)}";
                    break;
                case View.TimelineWorkWeek:
                    ariaLabel = $"{Localizer.GetText("Schedule_TimelineWorkWeek")} {Intl.GetDateFormat<DateTime>(this.SelectedDate, "dd MMMM, yyyy", null)}";
                    break;
                case View.TimelineDay:
                    ariaLabel = $"{Localizer.GetText("Schedule_TimelineDay")} {Intl.GetDateFormat<DateTime>(this.SelectedDate, "dd MMMM, yyyy", null)}";
                    break;
                case View.Week:
                    ariaLabel = $"{Localizer.GetText("Schedule_Week")} {Intl.GetDateFormat<DateTime>(this.SelectedDate, "dd MMMM, yyyy", null)}";
                    break;
                case View.WorkWeek:
                    ariaLabel = $"{Localizer.GetText("Schedule_WorkWeek")} {Intl.GetDateFormat<DateTime>(this.SelectedDate, "dd MMMM, yyyy", null)}";
                    break;
                case View.Day:
                    ariaLabel = $"{Intl.GetDateFormat<DateTime>(this.SelectedDate, "dddd, dd MMMM yyyy", null)}";
                    break;
                case View.Month:
                    ariaLabel = $"{Intl.GetDateFormat<DateTime>(this.SelectedDate, "MMMM yyyy", null)}";
                    break;
                case View.MonthAgenda:
                    ariaLabel = $"{Localizer.GetText("Schedule_MonthAgenda")} {Intl.GetDateFormat<DateTime>(this.SelectedDate, "dd MMMM, yyyy", null)}";
                    break;
                case View.Agenda:
                    ariaLabel = $"{Localizer.GetText("Schedule_Agenda")} {Intl.GetDateFormat<DateTime>(this.SelectedDate, "dd MMMM, yyyy", null)}";
                    break;
                case View.TimelineMonth:
                    ariaLabel = $"{Localizer.GetText("Schedule_TimelineMonth")} {Intl.GetDateFormat<DateTime>(this.SelectedDate, "dd MMMM, yyyy", null)}";
                    break;
                case View.TimelineYear:
                    ariaLabel = $"{Localizer.GetText("Schedule_TimelineYear")} {Intl.GetDateFormat<DateTime>(this.SelectedDate, "dd MMMM, yyyy", null)}";
                    break;
                case View.Year:
                    ariaLabel = $"{Localizer.GetText("Schedule_Year")} {Intl.GetDateFormat<DateTime>(this.SelectedDate, "yyyy", null)}";
                    break;
            }
            return ariaLabel;
        }

        #region Interop methods
        /// <summary>
        /// Interop method to update the property change in schedule.
        /// </summary>
        /// <param name="isAdaptive">Specifies whether the device adaptive schedule or not.</param>
        /// <returns></returns>        
        [JSInvokable, EditorBrowsable(EditorBrowsableState.Never)]
        public void SetAdaptive(bool isAdaptive)
        {
            // Only the flag is stored, and no rerender or layout refresh is triggered here.
            this.IsAdaptive = isAdaptive;
        }

        /// <summary>
        /// Interop method to update content on scroll resource.
        /// </summary>
        /// <param name="index">Resource row/column index.</param>
        /// <returns></returns>        
        [JSInvokable, EditorBrowsable(EditorBrowsableState.Never)]
        public async Task OnContentUpdate(int index)
        {
            // The scroll index from the script is forwarded to the resource renderer, which
            // rebuilds the visible rows or columns.
            await this.ResourceBase.ContentUpdate(index);
        }

        /// <summary>
        /// Method to set the rendered count in scroll
        /// </summary>
        /// <param name="renderedCount"></param>
        /// <returns></returns>
        [JSInvokable, EditorBrowsable(EditorBrowsableState.Never)]
        public async Task SetRenderedCount(int renderedCount)
        {
            // Applied only when VirtualResourceCount is unset or smaller than the new count.
            // Content is refreshed only when the count grows: previous 10 and new 15 refreshes,
            // while new 8 is stored without a refresh.
            if (this.ResourceBase != null && ActiveViewOptions != null && (ActiveViewOptions.VirtualResourceCount == null || ActiveViewOptions.VirtualResourceCount < renderedCount))
            {
                var prev = ResourceBase.RenderedCount;
                this.ResourceBase.RenderedCount = renderedCount;
                if (prev < renderedCount)
                {
                    await this.ResourceBase.ContentUpdate(init: true);
                }
            }
        }

        /// <summary>
        /// Handled the open editor on double click action on cell.
        /// </summary>
        /// <param name="args">It holds the details of clicked cell details.</param>
        /// <param name="activeAction">Specifies the activeAction</param>
        /// <returns></returns>
        [JSInvokable, EditorBrowsable(EditorBrowsableState.Never)]
        public async Task OnOpenEditor(CellClickEventArgs args, string activeAction)
        {
            // Stops the pending single-click timer so a double click does not also open the quick
            // popup.
            this.CellClickTimer?.Close();
            if (args != null)
            {
                CurrentAction = CurrentAction.Add;
                // SpecifyKind relabels the values as local without shifting the clock time.
                args.StartTime = DateTime.SpecifyKind(args.StartTime, DateTimeKind.Local);
                args.EndTime = DateTime.SpecifyKind(args.EndTime, DateTimeKind.Local);
                // The user handler runs first and may cancel the action or change StartTime. The
                // range check below uses the possibly changed value.
                await SfBaseUtils.InvokeEvent(Delegates?.OnCellDoubleClick, args);
                if (!ScheduleUtils.IsMinMaxDate(args.StartTime.Date, MinDate, MaxDate))
                {
                    return;
                }
                if (!args.Cancel)
                {
                    if (!this.EventSettings.AllowAdding)
                    {
                        return;
                    }
                    // The quick popup is closed before the editor opens. With an in-process JS
                    // runtime the yield lets that close render first.
                    if (this.QuickPopupRef != null)
                    {
                        await this.QuickPopupRef.OnPopupClose();
                        if (this.JSRuntime is IJSInProcessRuntime)
                        {
                            await Task.Yield();
                        }
                    }
                    await this.InvokeMethod("sfBlazor.Schedule.addSelectedClass", dataId, this.DotnetObjectReference);
                    // activeAction must be a CurrentAction member name such as "Add", or
                    // Enum.Parse throws.
                    var action = Enum.Parse<CurrentAction>(activeAction);
                    await this.OpenEditorAsync(args, action);
                }
            }
        }

        /// <summary>
        /// Handled the error positioning
        /// </summary>
        /// <param name="position">The position</param>
        /// <param name="isQuickPopup">It return true if use the quick popup element</param>
        [JSInvokable, EditorBrowsable(EditorBrowsableState.Never)]
        public void ErrorPositioning(Dictionary<string, object> position, bool isQuickPopup)
        {
            // Script-measured positions are merged into Position. Then only the validation
            // component of the editor or of the quick popup rerenders to use them.
            if (position != null)
            {
                foreach (KeyValuePair<string, object> pair in position)
                {
                    this.Position.AddOrUpdateItem(pair.Key, pair.Value);
                }
            }
            if (!isQuickPopup)
            {
                this.EditorWindowRef.EditorContentRef?.ValidationRef.CallStateHasChanged();
            }
            else
            {
                this.QuickPopupRef?.ValidationRef.CallStateHasChanged();
            }
        }

        /// <summary>
        /// Handled the trigger cell click action
        /// </summary>
        /// <param name="data"><see cref="CellClickEventArgs"/></param>
        /// <returns></returns>
        [JSInvokable, EditorBrowsable(EditorBrowsableState.Never)]
        public async Task TriggerCellClick(CellClickEventArgs data)
        {
            if (data != null)
            {
                // The times are relabeled as local, kept as the active cell, and the action is set
                // to Add before the user's click handler runs.
                data.StartTime = DateTime.SpecifyKind(data.StartTime, DateTimeKind.Local);
                data.EndTime = DateTime.SpecifyKind(data.EndTime, DateTimeKind.Local);
                this.ActiveCellData = data;
                this.CurrentAction = CurrentAction.Add;
                await SfBaseUtils.InvokeEvent(Delegates?.OnCellClick, this.ActiveCellData);
                if (this.CurrentView == View.TimelineYear)
                {
                    // In grouped TimelineYear the start is raised to MinDate only within the same
                    // month and year, and the end is capped at MaxDate. With MinDate 15 Mar, a 1
                    // Mar cell starts on 15 Mar, while a February cell is left for the range check
                    // below.
                    if (this.ActiveViewOptions.Group?.Resources?.Length > 0 && !this.UIStateValues.IsGroupAdaptive)
                    {
                        if (data.StartTime < this.MinDate)
                        {
                            if (data.StartTime.Month == this.MinDate.Month)
                            {
                                if (data.StartTime.Year == this.MinDate.Year)
                                {
                                    data.StartTime = this.MinDate;
                                }
                            }
                        }
                        if (data.EndTime > this.MaxDate)
                        {
                            data.EndTime = this.MaxDate;
                        }
                    }
                } 
                if (!ScheduleUtils.IsMinMaxDate(data.StartTime.Date, MinDate, MaxDate))
                {
                    return;
                }
                if (!data.Cancel)
                {
                    // There are three outcomes: inline editing, a MonthAgenda refresh of the
                    // clicked day, or the quick popup after the click timer.
                    if (this.AllowInline)
                    {
                        // The color comes from the resource: the cell's group when grouped.
                        // Otherwise a blank TValue carrying the first resource's id in the
                        // resource field is built, so ResourceColor resolves that resource's
                        // color.
                        var color = string.Empty;
                        var resourceData = new AppointmentData<TValue>();
                        if (this.ResourceBase != null)
                        {
                            if (ResourceCollection?.Count > 0)
                            {
                                if (this.ActiveViewOptions.Group.Resources?.Length > 0)
                                {
                                    var currentResource = this.GetResourceByIndex(data.GroupIndex);
                                    resourceData.ActualAppointment = currentResource.GroupData;
                                }
                                else
                                {
                                    var newData = new TValue();
                                    var resCollection = this.ResourceCollection[^1];
                                    ScheduleUtils.SetValue<object>(GetObject(resCollection.IdField, resCollection.DataSource.First()), resCollection.Field, newData);
                                    resourceData.ActualAppointment = newData;
                                }
                                color = this.ResourceColor(resourceData);
                            }
                        }
                        await this.InvokeMethod("sfBlazor.Schedule.inlineEdit", dataId, "Cell", this.ActiveViewOptions.EventTemplate != null, null, false, color);
                    }
                    else if ((this.CurrentView == View.MonthAgenda))
                    {
                        // MonthAgenda shows the clicked day's events in place, so any open popup
                        // is closed first.
                        if (this.ActiveView != null)
                        {
                            if (this.QuickPopupRef != null)
                            {
                                await this.QuickPopupRef.OnPopupClose();
                            }
                            await this.ActiveView.DataReady(startTime: data.StartTime);
                        }
                    }
                    else
                    {
                        // Without quick info or adding, the click only marks the cell as selected.
                        if (!this.ShowQuickInfo || !this.EventSettings.AllowAdding)
                        {
                            await this.InvokeMethod("sfBlazor.Schedule.addSelectedClass", dataId, this.DotnetObjectReference);
                            return;
                        }
                        // The one-shot 200 ms timer delays the popup so a double click can cancel
                        // it. Its Elapsed handler runs on a thread-pool thread, so InvokeAsync
                        // moves the popup call back to the component's dispatcher.
                        CellClickTimer = new System.Timers.Timer
                        {
                            Interval = 200,
                            AutoReset = false,
                        };
                        // Cell details are stored before the timer starts so the popup reads the
                        // clicked cell's values.
                        await this.UpdateCellDetails(data);
                        CellClickTimer.Elapsed += new ElapsedEventHandler(async (sender, e) =>
                        {
                            await this.InvokeAsync(async () =>
                            {
                                await this.OnCellQuickPopupOpen();
                            });
                        });
                        CellClickTimer.Start();
                    }
                }
            }
        }

        /// <summary>
        /// Open new event window for given parameter in cell click action
        /// </summary>
        /// <param name="args">Cell click event args</param>
        /// <param name="eventGuid">Cell click event event Guid </param>
        /// <returns></returns>
        [JSInvokable, EditorBrowsable(EditorBrowsableState.Never)]
        public async Task OpenNewEventWindow(CellClickEventArgs args, Guid? eventGuid = null)
        {
            // If an event with the given UniqueId exists in EventProcessed, its start, end and
            // all-day values replace those in args. The editor is then opened in Add mode in every
            // case.
            if (args != null)
            {
                var eventData = EventProcessed?.FirstOrDefault(x => x.UniqueId.Equals(eventGuid));
                if (eventData != null)
                {
                    args.StartTime = eventData.StartTime;
                    args.EndTime = eventData.EndTime;
                    args.IsAllDay = (bool)eventData.IsAllDay;
                }
                await this.OnOpenEditor(args, activeAction: nameof(CurrentAction.Add));
            }
        }
        #endregion
    }
}
