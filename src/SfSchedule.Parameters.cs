/*
 * Holds the scheduler's parameters and copies them into private backing fields at initialization.
 * On each later parameter update, OnScheduleParametersSetAsync compares them again through
 * NotifyPropertyChanges, and the names that changed are recorded in PropertyChanges. Nested
 * settings arrive through UpdateChildProperties, which puts default instances in place of null
 * values. Initialization then builds ResourceBase, EventBase and CrudModule, each bound to this
 * component, and the public add, delete, export and query methods delegate to them. Browser script
 * calls back into the JSInvokable methods to open delete prompts, suppress tooltips and close the
 * quick popup. Selection queries go the other way: they ask the script for the current selection
 * and map the answer back to cells or events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Internal;
using Syncfusion.Blazor.Schedule.Internal;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents the Syncfusion Blazor Scheduler component.
    /// </summary>
    /// <typeparam name="TValue">Specifies the type of the data in the Scheduler.</typeparam>
    /// <exclude/>
    public sealed partial class SfSchedule<TValue> : SfBaseComponent, ISchedule
    {
        /// <summary>
        /// Gets or sets the Id attribute for the scheduler DOM Element.
        /// </summary>
        [Parameter]
        public string ID { get; set; }

        /// <summary>
        /// Gets or sets the content of the scheduler.
        /// </summary>
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        /// <summary>
        /// Gets or sets the schedule event settings.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public IScheduleEventSettings EventSettings { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether inline editing of events is allowed.
        /// </summary>
        [Parameter]
        public bool AllowInline { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the clipboard actions are allowed.
        /// </summary>
        [Parameter]
        public bool AllowClipboard { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether multiple events can be dragged together.
        /// </summary>
        [Parameter]
        public bool AllowMultiDrag { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the all-day row can be scrolled.
        /// </summary>
        [Parameter]
        public bool EnableAllDayScroll { get; set; }

        /// <summary>
        /// It sets the css class name that appended with root element of the Scheduler. One or more custom CSS classes can be added to a Scheduler.
        /// </summary>
        [Parameter]
        public string CssClass { get; set; }

        /// <summary>
        /// Gets or sets the callback that is invoked when the current view changes.
        /// </summary>
        [Parameter]
        public EventCallback<View> CurrentViewChanged { get; set; }

        /// <summary>
        /// Gets or sets the date format used in the Scheduler.
        /// </summary>
        [Parameter]
        public string DateFormat { get; set; }

        /// <summary>
        /// Gets or sets the time format used in the Scheduler.
        /// </summary>
        [Parameter]
        public string TimeFormat { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the state of the Scheduler is persisted.
        /// </summary>
        [Parameter]
        public bool EnablePersistence { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the Scheduler is rendered from right to left.
        /// </summary>
        [Parameter]
        public bool EnableRtl { get; set; }

        /// <summary>
        /// Gets or sets the area within which the events can be dragged.
        /// </summary>
        [Parameter]
        public string EventDragArea { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the adaptive UI is enabled.
        /// </summary>
        [Parameter]
        public bool EnableAdaptiveUI { get; set; }

        /// <summary>
        /// Gets or sets the first day of the week.
        /// </summary>
        [Parameter]
        public int FirstDayOfWeek { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the quick info popup opens at the end of a cell selection.
        /// </summary>
        [Parameter]
        public bool QuickInfoOnSelectionEnd { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the Scheduler is read-only.
        /// </summary>
        [Parameter]
        public bool Readonly { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the rows adjust their height to the events.
        /// </summary>
        [Parameter]
        public bool EnableAutoRowHeight { get; set; }

        /// <summary>
        /// Gets or sets the selected resource.
        /// </summary>
        [Parameter]
        public string SelectedResource { get; set; }

        /// <summary>
        /// Gets or sets the callback that is invoked when the selected date changes.
        /// </summary>
        [Parameter]
        public EventCallback<DateTime> SelectedDateChanged { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the week numbers are shown.
        /// </summary>
        [Parameter]
        public bool ShowWeekNumber { get; set; }

        /// <summary>
        /// Gets or sets the time zone of the Scheduler.
        /// </summary>
        [Parameter]
        public string Timezone { get; set; }

        /// <summary>
        /// Gets or sets the working days of the week.
        /// </summary>
        [Parameter]
        public int[] WorkDays { get; set; }

        /// <summary>
        /// Gets or sets the rule that determines the first week of the year.
        /// </summary>
        [Parameter]
        public CalendarWeekRule WeekRule { get; set; }

        /// <summary>
        /// Gets or sets the group schedule data.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ScheduleGroup ScheduleGroup { get; set; }

        /// <summary>
        /// Gets or sets the schedule header rows.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public List<ScheduleHeaderRow> HeaderRows { get; set; }

        /// <summary>
        /// Gets or sets the quick info templates.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ScheduleQuickInfoTemplates QuickInfoTemplates { get; set; }

        /// <summary>
        /// Gets or sets the schedule resource collection.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public List<Resource> ResourceCollection { get; set; }

        /// <summary>
        /// Gets or sets the resourcedata.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public List<IScheduleResources> ScheduleResources { get; set; }

        /// <summary>
        /// Gets or sets the ResourceRow data.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ResourceRow ResourceRowRef { get; set; }

        /// <summary>
        /// Gets or sets the Scheduler time scale details.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ScheduleTimeScale TimeScale { get; set; }

        /// <summary>
        /// Gets or sets the customized templates for Scheduler cell.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ScheduleTemplates ScheduleTemplates { get; set; }

        /// <summary>
        /// Gets or sets the schedule views.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public List<ScheduleView> ScheduleViews { get; set; }

        /// <summary>
        /// Gets or sets the schedule working hours.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ScheduleWorkHours WorkHours { get; set; }

        /// <summary>
        /// This method gets invoked when any properties that are defined additionally is updated.
        /// </summary>
        /// <param name="key">Specifies the key value.</param>
        /// <param name="propertyValue">Specifies the property value.</param>
        /// <exclude/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void UpdateChildProperties(string key, object propertyValue)
        {
            // Dispatches on the property name sent by a nested settings component. A key not
            // listed here matches no case, and nothing changes. The settings keys replace a null
            // value with a newly built default, so later readers always get an instance. The list
            // keys store whatever value was sent.
            switch (key)
            {
                case "ScheduleViews":
                    // The direct cast throws InvalidCastException when the value is not a
                    // List<ScheduleView>. A null value is stored as null, because casting null to
                    // a reference type succeeds.
                    this.ScheduleViews = (List<ScheduleView>)propertyValue;
                    break;
                case "ScheduleResources":
                    this.ScheduleResources = (List<IScheduleResources>)propertyValue;
                    // Whenever the resource definitions are replaced, ResourceCollection starts
                    // again as an empty list. Entries derived from the previous definitions are
                    // dropped, and the collection has to be built again from the new ones.
                    ResourceCollection = new List<Resource>();
                    break;
                case "HeaderRows":
                    HeaderRows = (List<ScheduleHeaderRow>)propertyValue;
                    break;
                case "EventSettings":
                    IScheduleEventSettings settings;
                    // A missing EventSettings gets a default ScheduleEventSettings typed on
                    // TValue. UpdateFieldsProperties is then called with that object's own
                    // ScheduleField, so the default's field properties are set up before any
                    // helper reads them.
                    if (propertyValue == null)
                    {
                        settings = new ScheduleEventSettings<TValue>();
                        settings.UpdateFieldsProperties(settings.ScheduleField);
                    }
                    else
                    {
                        // A supplied settings object is stored as it is. It is cast to the
                        // interface, and this branch does not call UpdateFieldsProperties.
                        settings = (IScheduleEventSettings)propertyValue;
                    }
                    this.EventSettings = settings;
                    break;
                case "WorkHours":
                    // WorkHours, TimeScale, ScheduleGroup and QuickInfoTemplates all follow the
                    // same rule. Null becomes a new default instance, and any other value is cast
                    // directly, which throws InvalidCastException for a value of another type.
                    ScheduleWorkHours workHours = propertyValue == null ? new ScheduleWorkHours() : (ScheduleWorkHours)propertyValue;
                    this.WorkHours = workHours;
                    break;
                case "TimeScale":
                    ScheduleTimeScale timeScale = propertyValue == null ? new ScheduleTimeScale() : (ScheduleTimeScale)propertyValue;
                    this.TimeScale = timeScale;
                    break;
                case "ScheduleGroup":
                    ScheduleGroup group = propertyValue == null ? new ScheduleGroup() : (ScheduleGroup)propertyValue;
                    this.ScheduleGroup = group;
                    break;
                case "QuickInfoTemplates":
                    this.QuickInfoTemplates = propertyValue == null ? new ScheduleQuickInfoTemplates() : (ScheduleQuickInfoTemplates)propertyValue;
                    break;
                case "WebMcpSettings":
                    // The as cast turns a value of any other type into null instead of throwing.
                    // The change flag is raised in every case, so even a null or mismatched value
                    // marks the tool settings as changed.
                    this.WebMcpSettings = propertyValue as ScheduleWebMcpSettings;
                    this.HasWebMcpToolChanges = true;
                    break;
            }
        }

        /// <summary>
        /// Clamps a date into the inclusive range from MinDate to MaxDate. A date before MinDate
        /// returns MinDate, a date after MaxDate returns MaxDate, and a date strictly between them
        /// is returned unchanged.
        /// </summary>
        private DateTime GetSelectedDate(DateTime date)
        {
            // The lower bound is checked first, and a date equal to a bound returns that same
            // bound. When MinDate is not later than MaxDate, the result therefore always lies
            // within the range.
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

        /// <inheritdoc/>
        protected override async Task OnInitializedAsync()
        {
            // The script modules are set and their loading is awaited before any other step. All
            // remaining initialization therefore runs after the core and schedule scripts have
            // been requested.
            ScriptModules = SfScriptModules.CoreDynamicJS | SfScriptModules.Schedule;
            await this.ScriptModuleLoadingAsync().ConfigureAwait(true);
            // Private fields initialization
            this.agendaDaysCount = this.AgendaDaysCount;
            this.allowDragAndDrop = this.AllowDragAndDrop;
            this.allowKeyboardInteraction = this.AllowKeyboardInteraction;
            this.allowClipboard = this.AllowClipboard;
            this.allowInline = this.AllowInline;
            this.allowResizing = this.AllowResizing;
            this.allowMultiDrag = this.AllowMultiDrag;
            this.allowMultiRowSelection = this.AllowMultiRowSelection;
            this.allowMultiCellSelection = this.AllowMultiCellSelection;
            this.currentView = this.CurrentView;
            this.dateFormat = this.DateFormat;
            this.timeFormat = this.TimeFormat;
            this.enableRtl = this.EnableRtl;
            this.endHour = this.EndHour;
            this.firstDayOfWeek = this.FirstDayOfWeek;
            this.firstMonthOfYear = this.FirstMonthOfYear;
            this.height = this.Height;
            this.hideEmptyAgendaDays = this.HideEmptyAgendaDays;
            this.maxDate = this.MaxDate;
            this.minDate = this.MinDate;
            this.quickInfoOnSelectionEnd = this.QuickInfoOnSelectionEnd;
            this.isReadonly = this.Readonly;
            this.rowAutoHeight = this.EnableAutoRowHeight;
            this.selectedDate = this.SelectedDate;
            // The incoming SelectedDate is first clamped into the allowed range by
            // GetSelectedDate. It is then passed to SfBaseUtils.UpdateProperty together with the
            // previous value and SelectedDateChanged. The result is written to both the parameter
            // and its backing field, so the two agree from the start.
            this.SelectedDate = this.selectedDate = await SfBaseUtils.UpdateProperty(this.GetSelectedDate(this.SelectedDate), this.selectedDate, this.SelectedDateChanged, null, null).ConfigureAwait(true);
            this.showTimeIndicator = this.ShowTimeIndicator;
            this.showWeekNumber = this.ShowWeekNumber;
            this.showWeekend = this.ShowWeekend;
            this.startHour = this.StartHour;
            this.timezone = this.Timezone;
            this.workDays = this.WorkDays;
            this.allowOverlap = this.AllowOverlap;
            this.width = this.Width;
            this.selectedResource = this.SelectedResource;
            // The inline style is built from Width alone at this point, with
            // SfBaseUtils.FormatUnit turning the value into a CSS length string.
            this.StyleText = "width:" + SfBaseUtils.FormatUnit(this.Width);
            this.monthsCount = this.MonthsCount;
            this.timezoneDataSource = this.TimezoneDataSource;
            // The nested settings are passed through UpdateChildProperties with their current
            // values. Any that no child component has supplied are replaced by default instances
            // before the helpers below are created and start reading them.
            UpdateChildProperties("EventSettings", this.EventSettings);
            UpdateChildProperties("ScheduleGroup", this.ScheduleGroup);
            UpdateChildProperties("QuickInfoTemplates", this.QuickInfoTemplates);
            UpdateChildProperties("TimeScale", this.TimeScale);
            UpdateChildProperties("WorkHours", this.WorkHours);
            // An ID is generated only when persistence is off. With persistence on and no ID, the
            // method throws InvalidOperationException, and initialization stops before any helper
            // is created.
            if (string.IsNullOrEmpty(this.ID))
            {
                if (this.EnablePersistence)
                {
                    throw new InvalidOperationException("The ID property of Scheduler must not be null or Empty when using EnablePersistance.");
                }

                ID = SfBaseUtils.GenerateID("Schedule");
            }

            // Time zone information is set first. FormatedTimeStr uses the backing timeFormat, or
            // the short time pattern of the culture returned by Intl.GetCulture when no format is
            // given, for example h:mm tt for en-US.
            this.SetTimezoneInfo();
            this.FormatedTimeStr = timeFormat ?? Intl.GetCulture(null).DateTimeFormat.ShortTimePattern;
            // The order here is ResourceBase, then the event fields, then EventBase and
            // CrudModule. Each helper receives this component and reads the state set above.
            ResourceBase = new ResourceBase<TValue>(this);
            this.SetEventFields();
            EventBase = new EventBase<TValue>(this);
            this.CrudModule = new CrudModule<TValue>(this);
            // The agent tools are served by the adapter; the first render registers them.
            _webMcpAdapter = new WebMcpAdapter<TValue>(this);
            HasWebMcpToolChanges = EnableWebMcp;
            // ActiveEventData starts as an empty EventClickArgs. ProcessDelete writes into it
            // directly and would throw if it were null.
            this.ActiveEventData = new EventClickArgs<TValue>();
            // A base telemetry entry is logged once per initialization. An extra Clipboard entry
            // is logged only when AllowClipboard is on at that moment.
            SchedulerTelemetryHelper.LogTelemetry(false, string.Empty);
            if (this.AllowClipboard)
            {
                SchedulerTelemetryHelper.LogTelemetry(true, "Clipboard");
            }
        }

        /// <summary>
        /// This method gets called by the ParametersSet event and setcomponent properties values.
        /// </summary>
        private void OnScheduleParametersSetAsync()
        {
            // Each call passes the parameter's name, its new value and the backing field's last
            // value, and the returned value becomes the new backing value. Changed names end up in
            // PropertyChanges, which the TimeFormat check at the end of this method relies on.
            this.agendaDaysCount = this.NotifyPropertyChanges(nameof(this.AgendaDaysCount), this.AgendaDaysCount, this.agendaDaysCount);
            this.allowDragAndDrop = this.NotifyPropertyChanges(nameof(this.AllowDragAndDrop), this.AllowDragAndDrop, this.allowDragAndDrop);
            this.allowInline = this.NotifyPropertyChanges(nameof(this.AllowInline), this.AllowInline, this.allowInline);
            this.allowKeyboardInteraction = this.NotifyPropertyChanges(nameof(this.AllowKeyboardInteraction), this.AllowKeyboardInteraction, this.allowKeyboardInteraction);
            this.allowClipboard = this.NotifyPropertyChanges(nameof(this.AllowClipboard), this.AllowClipboard, this.allowClipboard);
            this.allowResizing = this.NotifyPropertyChanges(nameof(this.AllowResizing), this.AllowResizing, this.allowResizing);
            this.allowMultiDrag = this.NotifyPropertyChanges(nameof(this.AllowMultiDrag), this.AllowMultiDrag, this.allowMultiDrag);
            this.allowMultiRowSelection = this.NotifyPropertyChanges(nameof(this.AllowMultiRowSelection), this.AllowMultiRowSelection, this.allowMultiRowSelection);
            this.allowMultiCellSelection = this.NotifyPropertyChanges(nameof(this.AllowMultiCellSelection), this.AllowMultiCellSelection, this.allowMultiCellSelection);
            this.currentView = this.NotifyPropertyChanges(nameof(this.CurrentView), this.CurrentView, this.currentView);
            this.dateFormat = this.NotifyPropertyChanges(nameof(this.DateFormat), this.DateFormat, this.dateFormat);
            this.timeFormat = this.NotifyPropertyChanges(nameof(this.TimeFormat), this.TimeFormat, this.timeFormat);
            this.enableRtl = this.NotifyPropertyChanges(nameof(this.EnableRtl), this.EnableRtl, this.enableRtl);
            this.enableAllDayScroll = this.NotifyPropertyChanges(nameof(this.EnableAllDayScroll), this.EnableAllDayScroll, this.enableAllDayScroll);
            this.endHour = this.NotifyPropertyChanges(nameof(this.EndHour), this.EndHour, this.endHour);
            this.firstDayOfWeek = this.NotifyPropertyChanges(nameof(this.FirstDayOfWeek), this.FirstDayOfWeek, this.firstDayOfWeek);
            this.firstMonthOfYear = this.NotifyPropertyChanges(nameof(this.FirstMonthOfYear), this.FirstMonthOfYear, this.firstMonthOfYear);
            this.height = this.NotifyPropertyChanges(nameof(this.Height), this.Height, this.height);
            this.hideEmptyAgendaDays = this.NotifyPropertyChanges(nameof(this.HideEmptyAgendaDays), this.HideEmptyAgendaDays, this.hideEmptyAgendaDays);
            this.maxDate = this.NotifyPropertyChanges(nameof(this.MaxDate), this.MaxDate, this.maxDate);
            this.minDate = this.NotifyPropertyChanges(nameof(this.MinDate), this.MinDate, this.minDate);
            this.quickInfoOnSelectionEnd = this.NotifyPropertyChanges(nameof(this.QuickInfoOnSelectionEnd), this.QuickInfoOnSelectionEnd, this.quickInfoOnSelectionEnd);
            this.isReadonly = this.NotifyPropertyChanges(nameof(this.Readonly), this.Readonly, this.isReadonly);
            this.rowAutoHeight = this.NotifyPropertyChanges(nameof(this.EnableAutoRowHeight), this.EnableAutoRowHeight, this.rowAutoHeight);
            this.selectedDate = this.NotifyPropertyChanges(nameof(this.SelectedDate), this.SelectedDate, this.selectedDate);
            this.showTimeIndicator = this.NotifyPropertyChanges(nameof(this.ShowTimeIndicator), this.ShowTimeIndicator, this.showTimeIndicator);
            this.showWeekNumber = this.NotifyPropertyChanges(nameof(this.ShowWeekNumber), this.ShowWeekNumber, this.showWeekNumber);
            this.showWeekend = this.NotifyPropertyChanges(nameof(this.ShowWeekend), this.ShowWeekend, this.showWeekend);
            this.startHour = this.NotifyPropertyChanges(nameof(this.StartHour), this.StartHour, this.startHour);
            this.timezone = this.NotifyPropertyChanges(nameof(this.Timezone), this.Timezone, this.timezone);
            this.workDays = this.NotifyPropertyChanges(nameof(this.WorkDays), this.WorkDays, this.workDays);
            this.allowOverlap = this.NotifyPropertyChanges(nameof(this.AllowOverlap), this.AllowOverlap, this.allowOverlap);
            this.width = this.NotifyPropertyChanges(nameof(this.Width), this.Width, this.width);
            this.monthsCount = this.NotifyPropertyChanges(nameof(this.MonthsCount), this.MonthsCount, this.monthsCount);
            this.timezoneDataSource = this.NotifyPropertyChanges(nameof(this.TimezoneDataSource), this.TimezoneDataSource, this.timezoneDataSource);
            this.selectedResource = this.NotifyPropertyChanges(nameof(this.SelectedResource), this.SelectedResource, this.selectedResource);

            // FormatedTimeStr is rebuilt only when TimeFormat is among the recorded changes. If
            // TimeFormat is set back to null, it falls back to the culture's short time pattern,
            // as at initialization.
            if (this.PropertyChanges.ContainsKey(nameof(this.TimeFormat)))
            {
                this.FormatedTimeStr = TimeFormat ?? Intl.GetCulture(null).DateTimeFormat.ShortTimePattern;
            }
        }

        /// <summary>
        /// Processes the deletion of the events with the specified unique ids.
        /// </summary>
        /// <param name="eventGuid">Specifies the unique ids of the events to delete.</param>
        [JSInvokable]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ProcessDelete(List<Guid> eventGuid)
        {
            // Takes only the processed events whose UniqueId is in the list and which are not
            // read-only. Each event is taken at most once, even if its id appears twice. For
            // example, three ids of which one belongs to a read-only event yield two events here.
            List<AppointmentData<TValue>> deleteEvents = this.EventProcessed.Where(data => eventGuid.Contains(data.UniqueId) && !data.IsReadonly).ToList();
            // The candidate collection is rebuilt on every call, and it is filled before the
            // AllowDeleting check. It therefore reflects the latest request even when no prompt
            // opens.
            this.ActiveEventData.EventCollection = new List<TValue>();
            foreach (AppointmentData<TValue> deleteEvent in deleteEvents)
            {
                this.ActiveEventData.EventCollection.Add(deleteEvent.ActualAppointment);
            }

            // No prompt opens when deleting is disabled or no eligible event remains, for example
            // when every id belongs to a read-only event.
            if (!this.EventSettings.AllowDeleting || deleteEvents.Count < 1)
            {
                return;
            }

            // Two or more events open the multi-delete prompt, which works from EventCollection.
            // ActiveEventData.Event is not set on this path and keeps whatever value it had
            // before.
            if (deleteEvents.Count > 1)
            {
                this.AlertWindowRef.WindowType = "MultiDelete";
                this.AlertWindowRef.CallStateHasChanged();
                return;
            }

            // A single event with a non-empty recurrence rule opens the recurrence prompt instead
            // of the plain delete prompt.
            if (!string.IsNullOrEmpty(deleteEvents.First().RecurrenceRule))
            {
                this.AlertWindowRef.WindowType = "RecurrenceDelete";
                this.AlertWindowRef.CallStateHasChanged();
                return;
            }

            // Only a single non-recurring event reaches this point. It is stored as
            // ActiveEventData.Event before CallStateHasChanged, so the plain delete prompt has the
            // event to act on.
            this.AlertWindowRef.WindowType = "Delete";
            this.ActiveEventData.Event = deleteEvents.First().ActualAppointment;
            this.AlertWindowRef.CallStateHasChanged();
        }

        /// <summary>
        /// Supressed tooltip popup.
        /// </summary>
        /// <param name="isScroll">It specifies scroll is executed or not.</param>
        [JSInvokable]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SuppressTooltip(bool isScroll)
        {
            // While scrolling, the tooltip target is cleared. Otherwise it is reset to the
            // appointment elements inside this scheduler's root, for example #schedule1
            // .e-appointment for ID schedule1, so appointments of other schedulers on the page are
            // not matched.
            if (this.EventTooltipRef != null)
            {
                this.EventTooltipRef.target = isScroll ? null : "#" + this.ID + " .e-appointment";
            }
        }

        /// <summary>
        /// Both lookups read a named field through the shared accessor. GetValue takes a typed
        /// event, while GetObject takes any object, such as the resource data records used by the
        /// expand and collapse methods.
        /// </summary>
        internal object GetValue(string fieldName, TValue obj)
        {
            return accessor.GetValue(obj, fieldName);
        }

        internal object GetObject(string fieldName, object obj)
        {
            return accessor.GetValue(obj, fieldName);
        }

        /// <summary>
        /// Add new event.
        /// </summary>
        /// <param name="data">Specifies the Appointment data.</param>
        /// <returns>It returns the task instance.</returns>
        public async Task AddEventAsync(TValue data)
        {
            // Adding a single event is delegated to CrudModule, which is created during
            // initialization.
            await CrudModule?.AddEvent(data);
        }

        /// <summary>
        /// Add the list of events.
        /// </summary>
        /// <param name="data">Specifies the Appointment data.</param>
        /// <returns>It returns the task instance.</returns>
        public async Task AddEventAsync(List<TValue> data)
        {
            // The list overload hands the whole list to CrudModule.AddEvents in one call instead
            // of adding the items one at a time.
            await CrudModule?.AddEvents(data);
        }

        /// <summary>
        /// Dynamically adds one or more approval levels to the Scheduler's resource hierarchy.
        /// This method allows inserting new resource definitions at a specified index within the resource collection,
        /// enabling dynamic updates to the hierarchical resource structure without requiring a full markup change.
        /// </summary>
        /// <typeparam name="T">The data type of the resource objects being added (e.g., a custom class or model).</typeparam>
        /// <param name="resources">A list of resource objects to be inserted into the hierarchy.</param>
        /// <param name="name">The name of the resource level where the resources should be added.</param>
        /// <param name="index">The position in the resource list where the new resources should be inserted.</param>
        /// <example>
        /// This example demonstrates how to add three new custom resource levels (Level 1, Level 2, and Level 3)
        /// to a resource.
        ///
        /// <code>
        /// private bool Triggered { get; set; } = false;
        /// private void AddLevelHandler()
        /// {
        ///     if (!this.Triggered)
        ///     {
        ///         this.Triggered = true;
        ///         scheduleObj.AddResource(new List&lt;UserSAF&gt; { new UserSAF() { Text = "Level 1", Id = 10, GroupID = 1, Color = "#ff9400" },
        ///                                 new UserSAF() { Text = "Level 2", Id = 11, GroupID = 4, Color = "#ff00ff" },
        ///                                 new UserSAF() { Text = "Level 3", Id = 12, GroupID = 6, Color = "#00ff00" } }, "Approval", 1);
        ///     }
        /// }
        /// </code>
        /// </example>
        public void AddResource<T>(List<T> resources, string name, int index)
        {
            // Every resource level whose Name matches receives the new items. A null list skips
            // insertion, but the group index is still reset and the layout is still refreshed
            // below.
            foreach (Resource resourceData in this.ResourceCollection)
            {
                if (resources != null && resourceData.Name == name)
                {
                    for (int i = 0; i < resources.Count; i++)
                    {
                        // The data source is copied to a list and written back after each
                        // insertion, so each pass sees the items inserted before it. With 3
                        // existing items, index 1 and three new items, the new items land at
                        // positions 1, 2 and 3, in their original order.
                        List<object> resourceDatasource = resourceData.DataSource.ToList();
                        // When index exceeds the current count, the count is used and the item
                        // goes to the end. Otherwise the item goes to index plus its position in
                        // the new list.
                        int indexValue = index > resourceDatasource.Count ? resourceDatasource.Count : (index + i);
                        resourceDatasource.Insert(indexValue, resources[i]);
                        resourceData.DataSource = resourceDatasource;
                    }
                }
            }

            // The group index goes back to 0, and a full layout refresh is queued through
            // InvokeAsync. The method returns without waiting for that refresh to finish.
            this.UIStateValues.GroupIndex = 0;
            base.InvokeAsync(() =>
            {
                return RenderLayout(true);
            });
        }

        /// <summary>
        /// Changes the current view of the Scheduler to the specified view.
        /// </summary>
        /// <param name="viewName">The name of the view to switch to (e.g., Day, Week, Month).</param>
        /// <param name="viewIndex">(Optional) The index of the view to switch to in the available views. Defaults to null.</param>
        /// <returns>A Task representing the asynchronous operation.</returns>
        /// <example>
        /// This sample mentions how you can change current view to Day view programmatically using ChangeCurrentView method.
        /// <code>
        /// &lt;SfSchedule&gt;
        ///     &lt;ButtonTemplate&gt;
        ///         &lt;SfButton OnClick="DayView"&gt;Change Day View&lt;/SfButton&gt;
        ///     &lt;/ButtonTemplate&gt;
        /// &lt;SfSchedule&gt;
        ///
        /// @code
        /// {
        ///     public void DayView()
        ///     {
        ///         scheduleObj.ChangeCurrentView(View.Day);
        ///     }
        /// }
        /// </code>
        /// </example>
        public async Task ChangeCurrentViewAsync(View viewName, int? viewIndex = null)
        {
            // The view change runs the same navigation as the header's view buttons.
            await base.InvokeAsync(() => ChangeNavigateView(viewName, viewIndex)).ConfigureAwait(true);
        }

        /// <summary>
        /// Updates the current date of the Scheduler to the specified date.
        /// </summary>
        /// <returns>A Task representing the asynchronous operation.</returns>
        /// <example>
        /// This sample mentions how to update current date of the Scheduler programmatically using ChangeDate method.
        /// <code>
        /// &lt;SfSchedule&gt;
        ///     &lt;ButtonTemplate&gt;
        ///         &lt;SfButton OnClick="ChangeDate"&gt;Change Date&lt;/SfButton&gt;
        ///     &lt;/ButtonTemplate&gt;
        /// &lt;SfSchedule&gt;
        ///
        /// @code
        /// {
        ///     public async Task ChangeDate()
        ///     {
        ///         scheduleObj.ChangeDate(new DateTime(2024, 02, 27));
        ///     }
        /// }
        /// </code>
        /// </example>
        public async Task ChangeDateAsync(DateTime date)
        {
            // Equals compares the full DateTime, including the time of day, so the same day at a
            // different time still goes through the update.
            if (date.Equals(this.SelectedDate))
            {
                return;
            }

            // NewDateWithTime combines the requested date with the time of the current
            // selectedDate; the date change runs the same navigation as the header's buttons.
            await base.InvokeAsync(() => NavigateToDate(SchedulerDateUtil.NewDateWithTime(date, this.selectedDate))).ConfigureAwait(true);
        }

        /// <summary>
        /// Close the editor dialog.
        /// </summary>
        public void CloseEditor()
        {
            this.EditorWindowRef.Dialogvisibility = false;
        }

        /// <summary>
        /// Close the QuickInfoPopup.
        /// </summary>
        /// <returns>A Task representing the asynchronous operation.</returns>
        [JSInvokable]
        public async Task CloseQuickInfoPopupAsync()
        {
            // Callable from both JavaScript and app code. It does nothing when the quick popup
            // reference has not been set.
            if (this.QuickPopupRef != null)
            {
                await this.QuickPopupRef.OnPopupClose().ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Close the EventTooltipPopup.
        /// </summary>
        public async void CloseTooltipAsync()
        {
            if (this.EventTooltipRef != null)
            {
                await this.EventTooltipRef.Close();
            }
        }

        /// <summary>
        /// Collapses a resource in the Scheduler at the specified resource ID and name.
        /// </summary>
        /// <typeparam name="T">The type of the resource ID.</typeparam>
        /// <param name="resourceId">The unique identifier of the resource to collapse.</param>
        /// <param name="name">The name of the resource. Resource can be identified by name in case of multiple resources used.</param>
        /// <returns>A task representing the asynchronous operation.</returns>
        /// <example>
        /// This sample mentions how you can collapse resource programmatically using CollapseResource method.
        /// <code>
        /// &lt;SfSchedule&gt;
        ///     &lt;ButtonTemplate&gt;
        ///         &lt;SfButton OnClick="CollapseResource"&gt;Collapse Resource&lt;/SfButton&gt;
        ///     &lt;/ButtonTemplate&gt;
        /// &lt;SfSchedule&gt;
        ///
        /// @code
        /// {
        ///     public async Task CollapseResource()
        ///     {
        ///         await scheduleObj.CollapseResource(0, "Conference");
        ///     }
        /// }
        /// </code>
        /// </example>
        public async Task CollapseResourceAsync<T>(T resourceId, string name)
        {
            // Only rendered resource cells of the named level are searched. A resource that is not
            // currently in RenderedResource is not found, and nothing happens.
            List<CellData> cellDatas = this.ResourceBase.RenderedResource.FindAll(r => r.Resource.Name == name);
            if (cellDatas.Count > 0)
            {
                // The id field is read from each cell's resource data and compared with
                // object.Equals against the boxed resourceId, so the runtime types must match. For
                // example, a stored int 1 does not equal a long 1 that is passed in.
                var cellData = cellDatas.FirstOrDefault(r => GetObject(r.Resource.IdField, r.ResourceData).Equals(resourceId));
                // The shared toggle runs only when the tree icon class equals this exact string.
                // Any other class, or no matching cell, leaves the resource unchanged.
                // ExpandResourceAsync uses the same toggle behind the opposite class.
                if (cellData?.InternalFields.TreeIconClass == "e-resource-tree-icon e-resource-collapse")
                {
                    await this.ExpandcollapseResource(cellData);
                }
            }
        }

        /// <summary>
        /// Deletes an exiting event from the Scheduler.
        /// </summary>
        /// <param name="eventData">The event details which need to be remove.</param>
        /// <param name="currentAction">An optional parameter indicates how the occurrence should be deleted for recurring events.</param>
        /// <returns>A task representing the asynchronous operation.</returns>
        /// <example>
        /// This sample mentions how to delete an event from the Scheduler programmatically using DeleteEvent method.
        /// <code>
        /// &lt;SfSchedule&gt;
        ///     &lt;ButtonTemplate&gt;
        ///         &lt;SfButton OnClick="DeleteEvent"&gt;Delete Event&lt;/SfButton&gt;
        ///     &lt;/ButtonTemplate&gt;
        /// &lt;SfSchedule&gt;
        ///
        /// @code
        /// {
        ///     public async Task DeleteEvent()
        ///     {
        ///         var data = scheduleObj.EventsData;
        ///         scheduleObj.DeleteEvent(data[0]);
        ///     }
        /// }
        /// </code>
        /// </example>
        public async Task DeleteEventAsync(TValue eventData, CurrentAction? currentAction = null)
        {
            // Deletion by event object is delegated to CrudModule. A currentAction left null is
            // passed on as null.
            await CrudModule?.DeleteEvent(eventData, currentAction);
        }

        /// <summary>
        /// Deletes an exiting event from the Scheduler.
        /// </summary>
        /// <param name="id">The event details which need to be remove.</param>
        /// <param name="currentAction">An optional parameter indicates how the occurrence should be deleted for recurring events.</param>
        /// <returns>A task representing the asynchronous operation.</returns>
        /// <exclude/>
        public async Task DeleteEventAsync<T>(T id, CurrentAction? currentAction = null)
        {
            // This generic overload deletes by id value instead of by event object, through the
            // same CrudModule method name.
            await CrudModule?.DeleteEvent(id, currentAction);
        }

        /// <summary>
        /// Expands a resource in the Scheduler at the specified resource ID and name.
        /// </summary>
        /// <typeparam name="T">The type of the resource ID.</typeparam>
        /// <param name="resourceId">The unique identifier of the resource to expand.</param>
        /// <param name="name">The name of the resource. Resource can be identified by name in case of multiple resources used.</param>
        /// <returns>A task representing the asynchronous operation.</returns>
        /// <example>
        /// This sample mentions how you can expand resource programmatically using ExpandResource method.
        /// <code>
        /// &lt;SfSchedule&gt;
        ///     &lt;ButtonTemplate&gt;
        ///         &lt;SfButton OnClick="ExpandResource"&gt;Expand Resource&lt;/SfButton&gt;
        ///     &lt;/ButtonTemplate&gt;
        /// &lt;SfSchedule&gt;
        ///
        /// @code
        /// {
        ///     public async Task ExpandResource()
        ///     {
        ///         await scheduleObj.ExpandResource(0, "Conference");
        ///     }
        /// }
        /// </code>
        /// </example>
        public async Task ExpandResourceAsync<T>(T resourceId, string name)
        {
            List<CellData> cellDatas = this.ResourceBase.RenderedResource.FindAll(r => r.Resource.Name == name);
            if (cellDatas.Count > 0)
            {
                // Uses the same lookup as CollapseResourceAsync: rendered cells of the named
                // level, matched by id with object.Equals, so the id's runtime type must match the
                // stored one.
                var cellData = cellDatas.FirstOrDefault(r => GetObject(r.Resource.IdField, r.ResourceData).Equals(resourceId));
                // Expanding calls the same ExpandcollapseResource toggle and differs from
                // collapsing only in the class string that must match.
                if (cellData?.InternalFields.TreeIconClass == "e-resource-tree-icon e-resource-expand")
                {
                    await this.ExpandcollapseResource(cellData);
                }
            }
        }

        /// <summary>
        /// Exports all the events currently available in the Scheduler to an Excel file with a default export.
        /// options.
        /// A custom export options object can be passed through exportOptions parameter.
        /// </summary>
        /// <param name="excelExportOptions">This option is used to specify options for customizing the generated document.</param>
        /// <returns>A task representing an asynchronous operation.</returns>
        public async Task ExportToExcelAsync(ExportOptions excelExportOptions = null)
        {
            SchedulerTelemetryHelper.LogTelemetry(true, "Excel Export");
            // A new ExcelExport is created for every call and given this component. Options left
            // null are passed on unchanged.
            ExcelExport<TValue> excelExport = new ExcelExport<TValue>(this);
            await excelExport.InitializeExcelExport(excelExportOptions);
        }

        /// <summary>
        /// Exports the Scheduler events in iCalendar format.
        /// </summary>
        /// <remarks>
        /// To export events between the specific date range, use the custom event data instead of using query.
        /// </remarks>
        /// <param name="fileName">Specifies the ICS file name.</param>
        /// <param name="customData">Specifies the custom event data.</param>
        /// <returns>A task representing the asynchronous operation.</returns>
        /// <example>
        /// This sample mentions how you can export Scheduler events in iCalendar format programmatically using ExportToICalendar method.
        /// <code>
        /// &lt;SfSchedule&gt;
        ///     &lt;ButtonTemplate&gt;
        ///         &lt;SfButton OnClick="ExportToICalendar"&gt;Export To ICalendar&lt;/SfButton&gt;
        ///     &lt;/ButtonTemplate&gt;
        /// &lt;SfSchedule&gt;
        ///
        /// @code
        /// {
        ///     public async Task ExportToICalendar()
        ///     {
        ///         await scheduleObj.ExportToICalendar("Calendar", customEvents:null);
        ///     }
        /// }
        /// </code>
        /// </example>
        public async Task ExportToICalendarAsync(string fileName = null, List<TValue> customData = null)
        {
            SchedulerTelemetryHelper.LogTelemetry(true, "Ics Export");
            // All events are exported unless customData holds at least one item. An empty or null
            // list falls back to EventsData.
            IEnumerable eventsData = this.EventsData;
            if (customData?.Count > 0)
            {
                eventsData = customData ?? this.EventsData;
            }

            string timeZone = this.Timezone;
            // Without a component time zone, the local zone id is used directly when the JS
            // runtime is in-process, as under WebAssembly. Otherwise the id is passed through
            // TimezoneHelper.TimezoneInfoToWindowsTimezone.
            if (string.IsNullOrEmpty(timeZone))
            {
                timeZone = this.JSRuntime is IJSInProcessRuntime ? TimeZoneInfo.Local.Id : TimezoneHelper.TimezoneInfoToWindowsTimezone(TimeZoneInfo.Local.Id);
            }

            // The ICS text is built in .NET from the events, the event field mapping and the zone
            // id, with the local id used if the zone is still null. It is then passed, together
            // with the file name (default Calender), to the exportToICS script function.
            string iCSString = new ICSExport<TValue>(this).ICSFile(eventsData, EventFields, timeZone ?? TimeZoneInfo.Local.Id);
            string file = fileName ?? "Calender";
            await this.InvokeMethod("sfBlazor.Schedule.exportToICS", iCSString, file);
        }

        /// <summary>
        /// Retrieves block events within a specified date range, with optional filtering and recurrence processing.
        /// </summary>
        /// <param name="startDate">The start date of the range to filter block events.If null, no start date filtering is applied.</param>
        /// <param name="endDate">The end date of the range to filter block events. If null, no end date filtering is applied.</param>
        /// <param name="includeOccurrences">If true, processes recurring block events into individual occurrences before filtering
        /// otherwise uses pre-defined recurrence rules.</param>
        /// <returns>It returns list of block events.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public async Task<List<TValue>> GetBlockEventsAsync(DateTime? startDate = null, DateTime? endDate = null, bool? includeOccurrences = null)
        {
            List<TValue> events = new List<TValue>();
            // Only an explicit true expands recurring block events into occurrences. Null and
            // false both use BlockData as stored.
            if (includeOccurrences.HasValue && includeOccurrences.Value)
            {
                events = this.EventBase.GetProcessedEvents(this.BlockData);
            }
            else
            {
                events = this.BlockData;
            }

            // Either list is then narrowed by FilterEventsByRange. Null bounds are passed through
            // unchanged.
            return await this.EventBase.FilterEventsByRange(events, startDate, endDate);
        }

        /// <summary>
        /// Returns the current view dates.
        /// </summary>
        /// <returns>It returns list of dates.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public List<DateTime> GetCurrentViewDates()
        {
            // Returns null, not an empty list, when no view is active yet.
            return this.ActiveView?.RenderDates;
        }

        /// <summary>
        /// Returns the current view events.
        /// </summary>
        /// <returns>It returns list of events.</returns>
        /// <example>
        /// This sample mentions how to get current view events programmatically using GetCurrentViewEvents method.
        /// <code>
        /// &lt;SfSchedule&gt;
        ///     &lt;ButtonTemplate&gt;
        ///         &lt;SfButton OnClick="GetEvents"&gt;Get Current View Events&lt;/SfButton&gt;
        ///     &lt;/ButtonTemplate&gt;
        /// &lt;SfSchedule&gt;
        /// 
        /// @code
        /// {
        ///     public void GetEvents()
        ///     {
        ///         var events = scheduleObj.GetCurrentViewEvents();
        ///     }
        /// }
        /// </code>
        /// </example>
        public List<TValue> GetCurrentViewEvents()
        {
            // Builds a new list on each call by mapping every processed appointment back to its
            // TValue object. The source is EventProcessed, the same collection that ProcessDelete
            // searches.
            return this.EventProcessed.Select(x => x.ActualAppointment).ToList();
        }

        /// <summary>
        /// This method is used to get recurrence date events by ID.
        /// </summary>
        /// <param name="recurrenceData">The recurrence event value.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public List<TValue> GetDeletedOccurrences<T>(T recurrenceData)
        {
            return this.EventBase.GetDeletedOccurrences(recurrenceData);
        }

        /// <summary>
        /// Gets the maximum event id based on the event fields.
        /// </summary>
        /// <typeparam name="T">The type value of the event.</typeparam>
        /// <returns>It returns the task instance.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public async Task<T> GetMaxEventIdAsync<T>()
        {
            // No asynchronous work happens here. The id from GetMaxEventId(0) is cast to T and
            // wrapped in a completed task.
            return await Task.FromResult((T)this.EventBase?.GetMaxEventId(0)).ConfigureAwait(true);
        }

        /// <summary>
        /// Gets the Scheduler normal view events.
        /// </summary>
        /// <returns>It returns list of events.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public async Task<List<TValue>> GetEventsAsync(DateTime? startDate = null, DateTime? endDate = null, bool? includeOccurrences = null)
        {
            // The range and occurrence options are passed unchanged to EventBase.GetEvents.
            return await this.EventBase.GetEvents(startDate, endDate, includeOccurrences);
        }

        /// <summary>
        /// This method is used to get recurrence date events by ID.
        /// </summary>
        /// <param name="eventID">The recurrence event id.</param>
        /// <returns>It returns list of event.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public List<TValue> GetOccurrencesByID<T>(T eventID)
        {
            return this.EventBase.GetOccurrencesById(eventID);
        }

        /// <summary>
        /// This method is used to get recurrence events.
        /// </summary>
        /// <param name="startTime">Specifies the start time.</param>
        /// <param name="endTime">Specifies the end time.</param>
        /// <returns>It returns list of event.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public List<TValue> GetOccurrencesByRange(DateTime startTime, DateTime endTime)
        {
            // Both occurrence lookups, by id and by range, delegate directly to EventBase with
            // their arguments as given.
            return this.EventBase.GetOccurrencesByRange(startTime, endTime);
        }

        /// <summary>
        /// Get the resource details for the specified index.
        /// </summary>
        /// <param name="index">Resource index</param>
        /// <returns>It returns ResourceDetails</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ResourceDetails<TValue> GetResourceByIndex(int index)
        {
            // Returns null when the resource helper or its last level is missing, and for any
            // index outside 0 to count minus 1. With three last-level resources, an index of 3 or
            // -1 gives null.
            if (this.ResourceBase != null && this.ResourceBase.LastResourceLevel != null)
            {
                if (index < 0 || index >= this.ResourceBase.LastResourceLevel.Count)
                {
                    return null;
                }

                CellData lastLevel = this.ResourceBase.LastResourceLevel[index];
                // A new TValue is created through Activator.CreateInstance, which requires a
                // public parameterless constructor. SetResourceValues then fills it for this
                // index, so GroupData is an event object carrying that resource's values.
                TValue groupData = Activator.CreateInstance<TValue>();
                this.ResourceBase.SetResourceValues(groupData, index);
                return new ResourceDetails<TValue> { Resource = lastLevel.Resource, ResourceData = lastLevel.ResourceData, GroupData = groupData };
            }

            return null;
        }

        /// <summary>
        /// Get all the resource collections from schedule.
        /// </summary>
        /// <returns>It returns resource collection data.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public List<Resource> GetResourceCollections()
        {
            // Returns the ResourceCollection list itself, the same list that AddResource and
            // UpdateChildProperties work on.
            return this.ResourceCollection;
        }

        /// <summary>
        /// Gets the current selected cells array from the schedule
        /// </summary>
        /// <returns>It returns a task that represents the asynchronous operation.</returns>
        /// <example>
        /// This sample mentions how to get a selected cells programmatically using GetSelectedCells method.
        /// <code>
        /// &lt;SfSchedule&gt;
        ///     &lt;ButtonTemplate&gt;
        ///         &lt;SfButton OnClick="GetCells"&gt;Get Selected Cells&lt;/SfButton&gt;
        ///     &lt;/ButtonTemplate&gt;
        /// &lt;SfSchedule&gt;
        /// 
        /// @code
        /// {
        ///     public async Task GetCells()
        ///     {
        ///         var cells = await scheduleObj.GetSelectedCells();
        ///     }
        /// }
        /// </code>
        /// </example>
        public async Task<CellClickEventArgs> GetSelectedCellsAsync()
        {
            // The same script function serves both selection queries. Here the last argument is
            // false and the result is read as cell details, while GetSelectedEventsAsync passes
            // true and reads event ids.
            CellClickEventArgs cellDetRet = await this.InvokeMethod<CellClickEventArgs>("sfBlazor.Schedule.getSelectedDetails", true, this.dataId, false);
            if (cellDetRet != null)
            {
                // SpecifyKind only relabels the times as local without shifting them, so 09:00
                // stays 09:00. A null result is returned as null.
                cellDetRet.StartTime = DateTime.SpecifyKind(cellDetRet.StartTime, DateTimeKind.Local);
                cellDetRet.EndTime = DateTime.SpecifyKind(cellDetRet.EndTime, DateTimeKind.Local);
            }

            return cellDetRet;
        }

        /// <summary>
        /// Returns the selected event details.
        /// </summary>
        /// <returns>It returns the task instance.</returns>
        /// <example>
        /// This sample mentions how to get a selected events programmatically using GetSelectedEvents method.
        /// <code>
        /// &lt;SfSchedule&gt;
        ///     &lt;ButtonTemplate&gt;
        ///         &lt;SfButton OnClick="GetEvents"&gt;Get Selected Events&lt;/SfButton&gt;
        ///     &lt;/ButtonTemplate&gt;
        /// &lt;SfSchedule&gt;
        /// 
        /// @code
        /// {
        ///     public async Task GetEvents()
        ///     {
        ///         var eventsCollection = await scheduleObj.GetSelectedEvents();
        ///     }
        /// }
        /// </code>
        /// </example>
        public async Task<List<TValue>> GetSelectedEventsAsync()
        {
            List<TValue> appCollection = new List<TValue>();
            // With the last argument true, the script answers with the selected events' unique ids
            // as strings. GetSelectedEventsFromGuid maps those ids back to events.
            string[] guid = await this.InvokeMethod<string[]>("sfBlazor.Schedule.getSelectedDetails", true, this.dataId, true);
            if (guid != null)
            {
                appCollection = await this.GetSelectedEventsFromGuid(guid, true);
            }

            // When the script returns null, an empty list is returned instead of null.
            return appCollection;
        }
    }
}
