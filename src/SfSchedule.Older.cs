/*
 * Holds the state shared by the schedule's child renderers: the active cell and event, processed
 * event lists, and references to the header, popups, tooltips and resource panels. It also builds
 * the effective view configuration and drives the parameter and render lifecycle. On first render
 * it may restore the selected date and view from browser localStorage, supply a default view list,
 * bind resources and map event field names. It then resolves the view index with SetViewIndex and
 * builds ActiveViewOptions with SetActiveView, in that order, because the second reads the index
 * the first sets. Smaller helpers compose CSS classes, merge event-rendered attributes, build
 * screen-reader announcements, pick resource colors and resolve the time zone used for the current
 * time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Schedule.Internal;
using Syncfusion.ExcelExport;
using Syncfusion.XlsIO;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Spinner;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Internal;
using Microsoft.AspNetCore.Components.Forms;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Popups;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents the Blazor Schedule component.
    /// </summary>
    /// <typeparam name="TValue">Specifies the type of resource records bound to the schedule control.</typeparam>
    /// <example>
    /// <code>
    /// <![CDATA[
    /// <SfSchedule TValue="AppointmentData">
    /// </SfSchedule>
    /// 
    /// <script>
    ///     public class AppointmentData
    ///     {
    ///        public int Id { get; set; }
    ///        public string Subject { get; set; }
    ///        public DateTime StartTime { get; set; }
    ///        public DateTime EndTime { get; set; }
    ///     }
    /// </script>
    /// ]]>
    /// </code>
    /// </example>
#pragma warning disable BL0005 // Component parameter should not be set outside of its component.
    public sealed partial class SfSchedule<TValue> : SfBaseComponent, ISchedule
    {
        internal CellClickEventArgs ActiveCellData { get; set; }

        internal EventClickArgs<TValue> ActiveEventData { get; set; }

        internal Guid CurrentEventGuid { get; set; }

        /// <summary>
        /// Starts as null rather than an empty list, so readers have to null-check it before use.
        /// </summary>
        internal List<TValue> BlockData { get; set; } = null;

        internal ResourceBase<TValue> ResourceBase { get; set; }

        internal EditorWindow<TValue> EditorWindowRef { get; set; }

        internal bool IsEditor { get; set; } = false;

        internal ScheduleEvents<TValue> Delegates { get; set; }

        /// <summary>
        /// The base classes that every rendered schedule carries; GetCssClass appends the optional
        /// ones to this string.
        /// </summary>
        private const string SCHEDULE_CLASS = "e-schedule e-lib e-control";
        private const string RTL = "e-rtl";
        private const string DEVICE = "e-device";

        private const string ADAPTIVE = "e-adaptive";

        private const string MULTI_DRAG = "e-multi-drag";

        /// <summary>
        /// Private backing copies of the public parameters. Code below compares the public value
        /// against its copy (currentView in SetViewIndex, selectedDate in SetSelectedDateAsync) and
        /// writes both together when it changes one.
        /// </summary>
        private int agendaDaysCount;
        private bool allowDragAndDrop;
        private bool allowInline;
        private bool allowKeyboardInteraction;
        private bool allowClipboard;
        private bool allowResizing;
        private bool allowMultiDrag;
        private bool allowOverlap;
        private bool quickInfoOnSelectionEnd;
        private bool allowMultiRowSelection;
        private bool allowMultiCellSelection;
        private View currentView;
        private string dateFormat;
        private string timeFormat;
        private bool enableRtl;
        private bool enableAllDayScroll;
        private string endHour;
        private int firstDayOfWeek;
        private int firstMonthOfYear;
        private string height;
        private string width;
        private bool hideEmptyAgendaDays;
        private DateTime maxDate;
        private DateTime minDate;
        private bool isReadonly;
        private bool rowAutoHeight;
        private DateTime selectedDate;
        private bool showTimeIndicator;
        private bool showWeekNumber;
        private bool showWeekend;
        private string startHour;
        private string timezone;
        private int[] workDays;
        private int monthsCount;
        private List<TimezoneFields> timezoneDataSource;

        /// <summary>
        /// While this flag or IsDateChanged is set, OnParametersSetAsync skips the property-change
        /// handler, then clears pending changes and resets both flags.
        /// </summary>
        internal bool IsViewChanged { get; set; }

        internal bool IsDateChanged { get; set; }

        internal string FormatedTimeStr { get; set; }

        /// <summary>
        /// Set by SetTimezoneInfo and null when no id could be resolved; GetCurrentTime then
        /// returns its input unchanged.
        /// </summary>
        internal TimeZoneInfo TimezoneInfo { get; set; }

        /// <summary>
        /// Specifies the index of the schedule view to be displayed.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int ViewIndex { get; set; }

        /// <summary>
        /// Specifies the active schedule view.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ActiveView ActiveViewOptions { get; set; }

        /// <summary>
        /// Refreshes the events data source to update events in the schedule.
        /// </summary>
        /// <example>
        /// <code>
        /// <![CDATA[
        /// @using Syncfusion.Blazor.Schedule;
        /// <SfSchedule TValue="AppointmentData">
        /// </SfSchedule>
        /// <script>
        ///     public class AppointmentData {
        ///         // ...
        ///     }
        ///     
        ///    // To refresh the schedule
        ///    (schedule as ISchedule).IsRefreshEvents = true;
        ///</script>
        /// ]]>
        /// </code>
        /// </example>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsRefreshEvents { get; set; } = false;

        /// <summary>
        /// Prevents the default save operation when performing event create, update or delete.
        /// </summary>
        /// <example>
        /// <code>
        /// <![CDATA[
        /// @using Syncfusion.Blazor.Schedule;
        /// <SfSchedule TValue="AppointmentData">
        /// </SfSchedule>
        /// <script>
        ///     public class AppointmentData {
        ///         // ...
        ///     }
        ///     
        ///    // To disable the save operation of schedule
        ///    (schedule as ISchedule).IsPreventSave = true;
        ///</script>
        /// ]]>
        /// </code>
        /// </example>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsPreventSave { get; set; } = false;

        internal View ViewName { get; set; }

        internal bool IsAdaptive { get; set; }

        internal bool IsResourceScroll { get; set; }

        internal bool IsScriptLoaded { get; set; } = false;

        /// <summary>
        /// Null until assigned elsewhere, so callers must null-check it.
        /// </summary>
        internal CrudModule<TValue> CrudModule { get; set; } = null;

        internal IRenderer ActiveView { get; set; }

        /// <summary>
        /// Starts at None.
        /// </summary>
        internal CurrentAction CurrentAction { get; set; } = CurrentAction.None;

        internal List<AppointmentData<TValue>> EventProcessed { get; set; }

        internal List<AppointmentData<TValue>> BlockProcessed { get; set; }

        internal List<TValue> EventsData { get; set; } = null;

        internal EventFieldsMapping EventFields { get; set; }

        internal EventBase<TValue> EventBase { get; set; }

        internal ElementReference Element;

        internal HeaderRenderer<TValue> HeaderRef;

        internal QuickPopup<TValue> QuickPopupRef;

        internal AlertWindow<TValue> AlertWindowRef;

        internal MoreEventPopup<TValue> MoreEventPopupRef;

        internal ResourceSidebar<TValue> ResourceSidebarRef;

        internal ResourceToolbar<TValue> ResourceToolbar;

        internal EventTooltip<TValue> EventTooltipRef;

        internal ResourceHeaderTooltip<TValue> ResourceTooltipRef;

        internal SfSpinner SpinnerRef { get; set; }

        internal bool IsDestroyed { get; set; } = false;

        /// <summary>
        /// Specifies the header and quick popup toolbar items configuration of the schedule.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ScheduleToolBar ScheduleToolBarRef { get; set; }

        internal ResourceTreeView<TValue> ResourceTreeRef { get; set; }

        /// <summary>
        /// Set to true on the first render.
        /// </summary>
        private bool HasSpinner { get; set; }

        /// <summary>
        /// Builds the mapping from schedule concepts to property names on the bound model. Each
        /// unset name falls back to the conventional one; for example, a null FieldSubject.Name
        /// maps Subject to "Subject". OnAfterRenderAsync calls this on first render before the
        /// active view is built.
        /// </summary>
        internal void SetEventFields()
        {
            var ScheduleField = EventSettings.ScheduleField;
            EventFields = new EventFieldsMapping()
            {
                Id = ScheduleField.Id ?? "Id",
                IsBlock = ScheduleField.IsBlock ?? "IsBlock",
                Subject = ScheduleField.FieldSubject.Name ?? "Subject",
                StartTime = ScheduleField.FieldStartTime.Name ?? "StartTime",
                EndTime = ScheduleField.FieldEndTime.Name ?? "EndTime",
                StartTimezone = ScheduleField.FieldStartTimezone.Name ?? "StartTimezone",
                EndTimezone = ScheduleField.FieldEndTimezone.Name ?? "EndTimezone",
                Location = ScheduleField.FieldLocation.Name ?? "Location",
                Description = ScheduleField.FieldDescription.Name ?? "Description",
                IsAllDay = ScheduleField.FieldIsAllDay.Name ?? "IsAllDay",
                RecurrenceID = ScheduleField.FieldRecurrenceId.Name ?? "RecurrenceID",
                RecurrenceRule = ScheduleField.FieldRecurrenceRule.Name ?? "RecurrenceRule",
                RecurrenceException = ScheduleField.FieldRecurrenceException.Name ?? "RecurrenceException",
                IsReadonly = ScheduleField.IsReadonly ?? "IsReadonly",
                FollowingID = ScheduleField.FollowingID ?? "FollowingID",
                CssClass = ScheduleField.CssClass ?? "CssClass"
            };
        }

        /// <summary>
        /// Always refreshes the header toolbar. The resource toolbar and resource tree are
        /// refreshed only when resource grouping has produced a LastResourceLevel and the matching
        /// panel reference exists.
        /// </summary>
        internal void UpdateHeader()
        {
            HeaderRef?.RefreshToolbar();
            if (ResourceBase?.LastResourceLevel != null && ResourceToolbar != null)
            {
                ResourceToolbar.ResourceRender();
            }
            if (ResourceBase?.LastResourceLevel != null && ResourceTreeRef != null)
            {
                ResourceTreeRef.UpdateTreeData();
            }
        }

        /// <summary>
        /// Overlays the parameters explicitly set on one view onto the freshly built ActiveView.
        /// The view's nested group and time-scale settings are then merged into the ActiveView's
        /// own Group and TimeScale objects, not swapped in wholesale.
        /// </summary>
        private static void CombineViewOptions(ActiveView scheduleOptions, ScheduleView viewOption)
        {
            MergeDirectParams(scheduleOptions, viewOption.directParamKeys, viewOption);

            if (viewOption.ScheduleViewGroup != null)
            {
                MergeDirectParams(scheduleOptions.Group, viewOption.ScheduleViewGroup.directParamKeys, viewOption.ScheduleViewGroup);
            }

            if (viewOption.ScheduleViewTimeScale != null)
            {
                MergeDirectParams(scheduleOptions.TimeScale, viewOption.ScheduleViewTimeScale.directParamKeys, viewOption.ScheduleViewTimeScale);
            }
        }

        /// <summary>
        /// Copies each named property from the source to the same-named property on the target by
        /// reflection. Nothing is copied when the key list is empty. Keys that are missing or
        /// read-only on the target are skipped. A key missing on the source writes null, because
        /// the getter lookup yields null.
        /// </summary>
        private static void MergeDirectParams(object target, List<string> keys, object from)
        {
            if (keys.Count == 0)
            {
                return;
            }
            var type = from.GetType();
            foreach (var key in keys)
            {
                // ChildContent is never copied. Group and TimeScale are excluded because
                // CombineViewOptions merges them through their own nested calls.
                if (key != "ChildContent" && key != "Group" && key != "TimeScale")
                {
                    var prop = target.GetType().GetProperty(key);
                    if (prop != null && prop.CanWrite)
                    {
                        prop.SetValue(target, type.GetProperty(key)?.GetValue(from), null);
                    }
                }
            }
        }

        /// <summary>
        /// Linear search that returns the position of the first view whose Option matches, or -1.
        /// With views Day, Week and Month and a request for Month, the result is 2.
        /// </summary>
        private int GetViewIndex(View currentView)
        {
            int viewIndex = -1;
            int i = 0;
            foreach (ScheduleView viewOption in ScheduleViews)
            {
                if (viewOption.Option == currentView)
                {
                    viewIndex = i;
                    break;
                }
                i++;
            }
            return viewIndex;
        }

        /// <summary>
        /// Builds the effective settings for one view, which defaults to ScheduleViews[ViewIndex].
        /// TimeScale and Group are copied into new objects first, so the later per-view merge
        /// writes into these copies and leaves the component-level TimeScale and ScheduleGroup
        /// untouched.
        /// </summary>
        private ActiveView GetActiveViewOptions(ScheduleView viewOption = null)
        {
            TimeScale timeScale = new()
            {
                Enable = TimeScale.Enable,
                Interval = TimeScale.Interval,
                SlotCount = TimeScale.SlotCount,
                MajorSlotTemplate = TimeScale.MajorSlotTemplate,
                MinorSlotTemplate = TimeScale.MinorSlotTemplate
            };
            Group group = new()
            {
                ByDate = ScheduleGroup.ByDate,
                ByGroupID = ScheduleGroup.ByGroupID,
                AllowGroupEdit = ScheduleGroup.AllowGroupEdit,
                Resources = ScheduleGroup.Resources,
                HeaderTooltipTemplate = ScheduleGroup.HeaderTooltipTemplate,
                EnableCompactView = ScheduleGroup.EnableCompactView,
                HideNonWorkingDays = ScheduleGroup.HideNonWorkingDays
            };

            // Without an argument this indexes ScheduleViews with ViewIndex, so SetViewIndex must
            // already have set a valid index.
            viewOption = viewOption ?? ScheduleViews[ViewIndex];
            // Creates an empty template holder when none was given, so the template reads in the
            // initializer below cannot hit a null.
            ScheduleTemplates ??= new ScheduleTemplates();
            var headerRows = new List<HeaderRowsModel>();
            // Converts declared header rows into plain models. With no header rows the view gets
            // an empty list, not null.
            if (HeaderRows != null)
            {
                foreach (ScheduleHeaderRow row in HeaderRows)
                {
                    var model = new HeaderRowsModel()
                    {
                        Option = row.Option,
                        Template = row.Template
                    };
                    headerRows.Add(model);
                }
            }

            // Component-level values go in first and view-level values are taken from viewOption.
            // Anything explicitly set on the view is overlaid afterwards by CombineViewOptions.
            // WorkDays falls back to { 1, 2, 3, 4, 5 } when unset.
            var activeView = new ActiveView()
            {
                DateFormat = DateFormat,
                EndHour = EndHour,
                IsSelected = false,
                Option = viewOption.Option,
                Readonly = Readonly,
                StartHour = StartHour,
                AllowVirtualScrolling = viewOption.AllowVirtualScrolling,
                AllowOverlap = AllowOverlap,
                CellHeaderTemplate = ScheduleTemplates.CellHeaderTemplate,
                CellTemplate = ScheduleTemplates.CellTemplate,
                EventTemplate = EventSettings.Template,
                DateRangeTemplate = ScheduleTemplates.DateRangeTemplate,
                DateHeaderTemplate = ScheduleTemplates.DateHeaderTemplate,
                DayHeaderTemplate = ScheduleTemplates.DayHeaderTemplate,
                MonthHeaderTemplate = ScheduleTemplates.MonthHeaderTemplate,
                ResourceHeaderTemplate = ScheduleTemplates.ResourceHeaderTemplate,
                HeaderIndentTemplate = ScheduleTemplates.HeaderIndentTemplate,
                FirstDayOfWeek = FirstDayOfWeek,
                FirstMonthOfYear = FirstMonthOfYear,
                MonthsCount = MonthsCount,
                WorkDays = WorkDays ?? new int[] { 1, 2, 3, 4, 5 },
                ShowWeekend = ShowWeekend,
                ShowWeekNumber = ShowWeekNumber,
                DisplayName = viewOption.DisplayName,
                Interval = viewOption.Interval,
                Orientation = viewOption.Orientation,
                TimeScale = timeScale,
                Group = group,
                HeaderRows = headerRows,
                MaxEventsPerRow = viewOption.MaxEventsPerRow,
                EnableVirtualMask = viewOption.EnableVirtualMask,
                VirtualResourceCount = viewOption.VirtualResourceCount,
                NumberOfWeeks = viewOption.NumberOfWeeks,
                DisplayDate = viewOption.DisplayDate,
                EnableLazyLoading = viewOption.EnableLazyLoading
            };

            // Must run after the object is built, so that explicitly set view parameters win over
            // component-level defaults.
            CombineViewOptions(activeView, viewOption);

            // Lazy loading forces virtual scrolling when the layout is not group-adaptive, the
            // group has at least one resource, and the view is not Agenda, MonthAgenda, Year or
            // TimelineYear. Horizontal TimelineYear is the one exception that still qualifies. For
            // example, TimelineWeek with lazy loading and one grouped resource ends with
            // AllowVirtualScrolling true even if the view set false. The IsGroupAdaptive read here
            // is the value from before this rebuild, since SetGroupAdaptive runs after it.
            if (activeView.EnableLazyLoading && !UIStateValues.IsGroupAdaptive &&
                activeView.Group.Resources != null && activeView.Group.Resources.Length > 0
                && (new List<View> { View.Agenda, View.MonthAgenda, View.Year, View.TimelineYear}
                             .Contains(activeView.Option) == false ||
                    (activeView.Option == View.TimelineYear && activeView.Orientation == Orientation.Horizontal)))
            {
                activeView.AllowVirtualScrolling = true;
            }

            return activeView;
        }

        /// <summary>
        /// Composes the root class list in a fixed order: base, RTL, device, adaptive, the user's
        /// CssClass, then multi-drag. RTL applies when either the component or the global service
        /// options enable it. OnParametersSetAsync calls this on every parameter pass, so class
        /// changes follow parameter changes.
        /// </summary>
        private string GetCssClass()
        {
            string cssClass = SCHEDULE_CLASS;
            if (EnableRtl || SyncfusionService.options.EnableRtl)
            {
                cssClass = SfBaseUtils.AddClass(cssClass, RTL);
            }
            if (IsAdaptive)
            {
                cssClass = SfBaseUtils.AddClass(cssClass, DEVICE);
            }
            if (EnableAdaptiveUI)
            {
                cssClass = SfBaseUtils.AddClass(cssClass, ADAPTIVE);
            }
            if (!string.IsNullOrEmpty(CssClass))
            {
                cssClass = SfBaseUtils.AddClass(cssClass, CssClass);
            }
            if (AllowMultiDrag)
            {
                cssClass = SfBaseUtils.AddClass(cssClass, MULTI_DRAG);
            }
            return cssClass;
        }

        /// <summary>
        /// Chooses the active view index. The first view flagged IsSelected wins; failing that, the
        /// view matching CurrentView; failing that, the first view. With views Day, Week
        /// (IsSelected) and Month and CurrentView Month, the index becomes 1 and CurrentView
        /// becomes Week. An empty view list makes First() throw, which OnAfterRenderAsync turns
        /// into its own InvalidOperationException.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SetViewIndex()
        {
            int viewIndex = -1;
            int i = 0;
            var currentView = CurrentView;
            foreach (ScheduleView viewOption in ScheduleViews)
            {
                if (viewOption.IsSelected)
                {
                    viewIndex = i;
                    currentView = viewOption.Option;
                    break;
                }
                i++;
            }
            if (viewIndex == -1)
            {
                viewIndex = GetViewIndex(CurrentView);
                if (viewIndex == -1)
                {
                    // Writes the public value and the backing field together, so the comparison
                    // below sees them in agreement.
                    CurrentView = this.currentView = ScheduleViews.First().Option;
                    currentView = this.currentView;
                    viewIndex = 0;
                }
            }
            if (currentView != CurrentView)
            {
                CurrentView = this.currentView = currentView;
            }
            ViewIndex = viewIndex;
        }

        /// <summary>
        /// Rebuilds ActiveViewOptions and ViewName, and the inline width and height style from the
        /// Width and Height parameters. The group-adaptive flag is recomputed here only when a
        /// specific view is passed; the first-render path calls SetGroupAdaptive separately after
        /// this.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SetActiveView(ScheduleView scheduleView = null)
        {
            ActiveViewOptions = GetActiveViewOptions(scheduleView);
            ViewName = ActiveViewOptions.Option;
            StyleText = "width:" + SfBaseUtils.FormatUnit(Width) + ";height:" + SfBaseUtils.FormatUnit(Height);
            if (scheduleView != null)
            {
                SetGroupAdaptive();
            }
        }

        /// <summary>
        /// Forwards only when both the resource and ResourceBase exist; otherwise the call does
        /// nothing.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public async Task AddResourceCollection(IScheduleResources resource)
        {
            if (resource != null && ResourceBase != null)
            {
                await ResourceBase.AddResourceCollection(resource);
            }
        }

        /// <summary>
        /// True only when the active view groups by at least one resource and either the adaptive
        /// UI is enabled, or the device layout is active with compact view. For example, IsAdaptive
        /// true, EnableAdaptiveUI false and EnableCompactView false gives false.
        /// </summary>
        internal void SetGroupAdaptive()
        {
            UIStateValues.IsGroupAdaptive = ActiveViewOptions.Group?.Resources?.Length > 0 && (EnableAdaptiveUI || (IsAdaptive && ActiveViewOptions.Group.EnableCompactView));
        }

        /// <summary>
        /// Merges attributes supplied through the event-rendered arguments into an event element's
        /// attributes. A custom style is appended after styleText with a semicolon; "top:0px" plus
        /// "color:red" gives "top:0px;color:red". A custom class is appended after the existing
        /// class with a space, which requires attributes to already hold a "class" entry. Every
        /// other key is added or overwritten as given.
        /// </summary>
        internal static void UpdateAttributes(Dictionary<string, object> attributes, EventRenderedArgs<TValue> args, string styleText)
        {
            if (args.Attributes.TryGetValue("style", out object customStyle))
            {
                styleText = $"{styleText};{customStyle}";
                ScheduleUtils.AddOrUpdateItem(attributes, "style", styleText);
            }

            if (args.Attributes.TryGetValue("class", out object customClass))
            {
                string className = attributes["class"]?.ToString() + " " + customClass?.ToString();
                ScheduleUtils.AddOrUpdateItem(attributes, "class", className);
            }

            foreach (var arg in args.Attributes)
            {
                if (arg.Key != "style" && arg.Key != "class")
                {
                    ScheduleUtils.AddOrUpdateItem(attributes, arg.Key, arg.Value);
                }
            }
        }

        /// <summary>
        /// Builds the spoken description of an event: subject, localized begin text, start,
        /// localized end text, end, then optional location and recurring markers. A non-empty
        /// subject argument replaces the event's own subject. Times use the current culture's full
        /// date and time pattern ("F").
        /// </summary>
        internal string GetAnnouncementString(AppointmentData<TValue> eventData, string subject = null)
        {
            string eventSubject = string.IsNullOrEmpty(subject) ? eventData.Subject : subject;
            string begin = eventData.ActualStartTime.ToString("F", CultureInfo.CurrentCulture);
            string end = eventData.ActualEndTime.ToString("F", CultureInfo.CurrentCulture);
            string announcement = eventSubject + " " + Localizer.GetText("Schedule_BeginFrom") +
                " " + begin + " " + Localizer.GetText("Schedule_EndAt") + " " + end;

            if (!string.IsNullOrEmpty(eventData.Location))
            {
                announcement = announcement + " " + Localizer.GetText("Schedule_Location") +
                    " " + eventData.Location;
            }
            // The recurring marker is added only when the event has a rule and
            // EventBase.IsRecurrenceEdit returns false for it.
            if (!string.IsNullOrEmpty(eventData.RecurrenceRule) && !EventBase.IsRecurrenceEdit(eventData))
            {
                announcement = announcement + " " + Localizer.GetText("Schedule_RecurringEvent");
            }
            return announcement;
        }

        /// <summary>
        /// Returns the color of the resource an event belongs to, or an empty string when there are
        /// no resources or no match. It returns null for Year view with group edit when the chosen
        /// resource allows multiple values. By default the deepest resource level is used.
        /// ResourceColorField can pick a level by name instead.
        /// </summary>
        internal string ResourceColor(AppointmentData<TValue> eventData)
        {
            string colorCode = string.Empty;
            if (ResourceCollection?.Count > 0)
            {
                if (ResourceBase?.ResourceCollection?.Count > 0)
                {
                    List<string> groupOrder = null;
                    if (ActiveViewOptions.Group.Resources != null && ActiveViewOptions.Group.Resources.Length > 0)
                    {
                        groupOrder = ResourceBase.LastResourceLevel?[eventData.GroupIndex].GroupOrder;
                    }
                    // Picks the deepest level: a two-entry group order gives index 1, and with no
                    // grouping and three resources the index is 2.
                    int colorIndex = groupOrder?.Count > 0 ? groupOrder.Count - 1 : ResourceBase.ResourceCollection.Count - 1;
                    if (this.CurrentView == View.Year && ActiveViewOptions.Group.AllowGroupEdit && ResourceBase.ResourceCollection[colorIndex].AllowMultiple)
                    {
                        return null;
                    }
                    if (this.EventSettings.ResourceColorField != null)
                    {
                        colorIndex = GetColorIndex(colorIndex);
                    }
                    string field = ResourceBase.ResourceCollection[colorIndex].Field;
                    // Outside group edit, the resource id is read from the event's own mapped
                    // field.
                    object id = GetValue(field, eventData.ActualAppointment);
                    List<object> objectCollection = ResourceBase.ResourceCollection[colorIndex].DataSource.ToList();
                    // With group edit, the id comes from the group order of the event's group
                    // instead. Timeline views that are not group-adaptive take it from
                    // RenderedResource. With virtual scrolling the group is found by matching
                    // GroupIndex rather than by list position.
                    if (ActiveViewOptions.Group != null && ActiveViewOptions.Group.AllowGroupEdit
                        && ResourceBase.LastResourceLevel != null && ActiveViewOptions.Group.Resources != null)
                    {
                        var lastResourceLevel = (this.CurrentView.ToString().Contains("Timeline", StringComparison.Ordinal) && !UIStateValues.IsGroupAdaptive) ? ResourceBase.RenderedResource
                                            : ResourceBase.LastResourceLevel;
                        id = ActiveViewOptions.AllowVirtualScrolling ? lastResourceLevel.FirstOrDefault(e => e.GroupIndex == eventData.GroupIndex)?.GroupOrder[colorIndex]
                                                                    : lastResourceLevel[eventData.GroupIndex].GroupOrder[colorIndex];
                        foreach (object resource in objectCollection)
                        {
                            object value = GetObject(ResourceBase.ResourceCollection[colorIndex].IdField, resource);
                            bool isValueFound = false;
                            // An array id matches a resource when any of its elements equals that
                            // resource's id.
                            if (id is Array array)
                            {
                                for (int index = 0; index < array.Length; index++)
                                {
                                    var desVal = array.GetValue(index);
                                    if (desVal.Equals(value))
                                    {
                                        isValueFound = true;
                                        break;
                                    }
                                }
                            }
                            // Compares text forms, so an int 1 and a long 1 still match here.
                            if (value.ToString() == id?.ToString() || isValueFound)
                            {
                                colorCode = GetObject(ResourceBase.ResourceCollection[colorIndex].ColorField, resource)?.ToString();
                                break;
                            }
                        }
                    }
                    else
                    {
                        // For an array id outside group edit, only the first element decides the
                        // resource.
                        if (id is Array idArray && idArray.Length > 0)
                        {
                            object resourceData = objectCollection.FirstOrDefault(x => (idArray.GetValue(0)).Equals(GetObject(ResourceBase.ResourceCollection[colorIndex].IdField, x)));
                            if (resourceData != null)
                            {
                                colorCode = GetObject(ResourceBase.ResourceCollection[colorIndex].ColorField, resourceData)?.ToString();
                            }
                        }
                        else
                        {
                            // A scalar id is matched with Equals, so the types must agree: an int
                            // 1 does not equal a long 1 here.
                            object resourceData = objectCollection.FirstOrDefault(x => id != null && id.Equals(GetObject(ResourceBase.ResourceCollection[colorIndex].IdField, x)));
                            if (resourceData != null)
                            {
                                colorCode = GetObject(ResourceBase.ResourceCollection[colorIndex].ColorField, resourceData)?.ToString();
                            }
                        }
                    }
                }
            }
            return colorCode;
        }

        /// <summary>
        /// Returns the index of the first resource whose Name equals ResourceColorField, or the
        /// given index unchanged when none matches.
        /// </summary>
        private int GetColorIndex(int colorIndex)
        {
            for (int i = 0; i <= this.ResourceBase.ResourceCollection.Count - 1; i++)
            {
                if (this.EventSettings.ResourceColorField == this.ResourceBase.ResourceCollection[i].Name)
                {
                    colorIndex = i;
                    break;
                }
            }
            return colorIndex;
        }

        internal void SetResourceTreeInstance(ResourceTreeView<TValue> resourceTreeInstance)
        {
            ResourceTreeRef = resourceTreeInstance;
        }

        /// <summary>
        /// This method is invoked  when component parameters are set.
        /// </summary>
        protected async override Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            // Recomputed on every parameter pass, so changes to RTL, adaptive or CssClass
            // parameters reach the root element.
            ScheduleClass = GetCssClass();
            OnScheduleParametersSetAsync();
            // Pending changes are handled only when there are any and the component is not
            // destroyed. They also require the component to be rendered, or the events or
            // resources to be among the changes. A date or view navigation in progress defers them
            // to the reset below.
            if (PropertyChanges.Count != 0 && !IsDestroyed)
            {
                if (IsRendered || PropertyChanges.ContainsKey("EventSettings") ||
                PropertyChanges.ContainsKey("ScheduleResources"))
                {
                    if (!this.IsDateChanged && !this.IsViewChanged)
                    {
                        await OnPropertyChangeHandler();
                        PropertyChanges.Clear();
                    }
                }
            }
            // After a date or view change, pending changes are dropped and both flags are reset,
            // so the next parameter pass is processed normally.
            if (this.IsDateChanged || this.IsViewChanged)
            {
                PropertyChanges.Clear();
                this.IsDateChanged = this.IsViewChanged = false;
            }
        }

        /// <summary>
        /// This method is invoked after the component has rendered.
        /// </summary>
        /// <param name="firstRender">Set to `true`, if it is the first render; otherwise `false`.</param>
        protected async override Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // Setting this flag is the first step of the first-render path.
                HasSpinner = true;
                bool isForceRefresh = false;
                bool isSetViewIndex = false;
                // Restores the saved selection from localStorage under the component ID (empty
                // when ID is null). Each of "selectedDate", "currentView" and "viewIndex" is read
                // through the dictionary indexer, so all three must be present.
                if (EnablePersistence)
                {
                    string tempModel = await InvokeMethod<string>("window.localStorage.getItem", false, ID ?? "");
                    if (!string.IsNullOrEmpty(tempModel))
                    {
                        Dictionary<string, object> persistProp = JsonSerializer.Deserialize<Dictionary<string, object>>(tempModel.ToString());
                        // Parsed with the invariant culture, so the stored text does not depend on
                        // the user's locale.
                        SelectedDate = Convert.ToDateTime(persistProp?["selectedDate"].ToString(), CultureInfo.InvariantCulture);
                        await SfBaseUtils.UpdateProperty(SelectedDate, selectedDate, SelectedDateChanged);
                        CurrentView = Enum.Parse<View>(persistProp["currentView"].ToString());
                        await SfBaseUtils.UpdateProperty(CurrentView, currentView, CurrentViewChanged);
                        // A negative stored index keeps the current ViewIndex. Any stored index
                        // means SetViewIndex is skipped below.
                        if (persistProp["viewIndex"] != null)
                        {
                            int viewIndex = Convert.ToInt32(persistProp["viewIndex"].ToString(), CultureInfo.InvariantCulture);
                            ViewIndex = viewIndex > -1 ? viewIndex : ViewIndex;
                            isSetViewIndex = true;
                        }
                        isForceRefresh = true;
                    }
                }

                // With no views declared, supplies Day, Week, WorkWeek, Month and Agenda, and
                // forces the view to be rebuilt.
                if (this.ScheduleViews == null)
                {
                    isForceRefresh = true;
                    this.ScheduleViews = new List<ScheduleView>()
                    {
                        new() { Option = View.Day },
                        new() { Option = View.Week },
                        new() { Option = View.WorkWeek },
                        new() { Option = View.Month },
                        new() { Option = View.Agenda },
                    };
                    UpdateChildProperties(nameof(ScheduleViews), this.ScheduleViews);
                }
                // Resources are declared but none are bound yet, so they are bound now and the
                // view is rebuilt.
                if (this.ScheduleResources?.Count > 0)
                {
                    if (ResourceCollection?.Count == 0)
                    {
                        await this.ResourceBase.BindResourcesData();
                        isForceRefresh = true;
                    }
                }

                // Field mapping must exist before the active view and events are built.
                SetEventFields();
                // The view is rebuilt only when something above changed or no active view exists
                // yet.
                if (isForceRefresh || ActiveViewOptions == null)
                {
                    IsRefreshEvents = false;
                    if (!isSetViewIndex)
                    {
                        // Any failure while picking the view, such as an empty view list, is
                        // reported as an InvalidOperationException with its own message.
                        try
                        {
                            SetViewIndex();
                        }
                        catch
                        {
                            throw new InvalidOperationException("Atleast one ScheduleView should present inside ScheduleViews");
                        }
                    }
                    SetActiveView();
                    SetGroupAdaptive();
                    if (ResourceCollection != null)
                    {
                        ResourceBase?.SetResourceCollection();
                    }
                    await CallStateHasChanged();
                    // On an in-process runtime, Task.Yield lets the queued render proceed before
                    // this method continues.
                    if (JSRuntime is IJSInProcessRuntime)
                    {
                        await Task.Yield();
                    }
                }
            }
            await base.OnAfterRenderAsync(firstRender);
        }

        /// <summary>
        /// Resolves the schedule time zone. An empty Timezone uses the local system zone. Otherwise
        /// the name is used directly on an in-process runtime, or converted through TimezoneHelper
        /// on other runtimes. If the converted id fails to resolve, the raw Timezone name is tried.
        /// TimezoneInfo stays null when both fail.
        /// </summary>
        internal void SetTimezoneInfo()
        {
            var jsRuntime = JSRuntime as IJSInProcessRuntime;
            string timezoneId;
            if (string.IsNullOrEmpty(Timezone))
            {
                timezoneId = TimeZoneInfo.Local.Id;
            }
            else
            {
                timezoneId = jsRuntime != null ? Timezone : TimezoneHelper.TimezoneInfoToOlsonTimezone(Timezone);
            }
            if (string.IsNullOrEmpty(timezoneId))
            {
                TimezoneInfo = null;
                return;
            }
            TimezoneInfo = GetTimezoneInfo(timezoneId);
            TimezoneInfo = TimezoneInfo ?? GetTimezoneInfo(Timezone);
        }

        /// <summary>
        /// Returns null instead of throwing when the id is unknown or its data is invalid; other
        /// exceptions still propagate.
        /// </summary>
        internal static TimeZoneInfo GetTimezoneInfo(string timezoneId)
        {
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
        /// Converts only when a Timezone is set and was resolved. TimeZoneInfo.ConvertTime treats
        /// an input of Unspecified kind as local time.
        /// </summary>
        internal DateTime GetCurrentTime(DateTime currentDate)
        {
            if (Timezone != null && TimezoneInfo != null)
            {
                return TimeZoneInfo.ConvertTime(currentDate, TimezoneInfo);
            }
            return currentDate;
        }

        /// <summary>
        /// Compares calendar dates only, so moving from 09:00 to 17:00 on the same day changes
        /// nothing. Otherwise the value returned by UpdateProperty is written to both the public
        /// property and its backing field.
        /// </summary>
        internal async Task SetSelectedDateAsync(DateTime date)
        {
            var currentValue = SelectedDate;
            if (currentValue.Date != date.Date)
            {
                currentValue = await SfBaseUtils.UpdateProperty(date, selectedDate, SelectedDateChanged);
                SelectedDate = selectedDate = currentValue;
            }
        }
    }
#pragma warning restore BL0005 // Component parameter should not be set outside of its component.
}
