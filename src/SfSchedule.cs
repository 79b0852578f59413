/*
 * Partial class of the generic scheduler component that holds its view, date and resource state
 * and turns them into the options of the view on screen. On first render, OnAfterRenderAsync
 * restores a persisted date and view from browser local storage and fills in default views when
 * none are given. It then binds declared resources, maps event field names, resolves ViewIndex and
 * builds ActiveViewOptions, always in that order, because GetActiveViewOptions reads
 * ScheduleViews[ViewIndex] and the bound resource state. When building those options,
 * schedule-level settings are filled in first and then overwritten by the values a ScheduleView
 * set explicitly. The same state feeds the root CSS classes, the screen-reader text for an event
 * and the colour an event takes from its resource.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Internal;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Schedule.Internal;
using Syncfusion.Blazor.Spinner;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// The <c>SfSchedule</c> is a component that represents your appointments or events in a calendar view, and makes scheduling very easy.
    /// </summary>
    /// <typeparam name="TValue">Specifies the event model type.</typeparam>
    public sealed partial class SfSchedule<TValue> : SfBaseComponent, ISchedule
    {
        internal ElementReference Element;

        /// <summary>
        /// The appointment being saved from an inline edit, and whether an inline add or edit is open.
        /// </summary>
        internal TValue EventData;
        internal bool AddOrEditSlot;

        /// <summary>
        /// Base class list that every call to GetCssClass starts from; the optional RTL, device,
        /// adaptive, custom and multi-drag classes are appended to it in that order.
        /// </summary>
        private const string SCHEDULE_CLASS = "e-schedule e-lib e-control";
        private const string RTL = "e-rtl";
        private const string DEVICE = "e-device";
        private const string ADAPTIVE = "e-adaptive";
        private const string MULTI_DRAG = "e-multi-drag";
        /// <summary>
        /// References to child parts of the component; they stay null until assigned, which is why
        /// callers such as UpdateHeader reach them through null checks.
        /// </summary>
        internal HeaderRenderer<TValue> HeaderRef;
        internal QuickPopup<TValue> QuickPopupRef;
        internal AlertWindow<TValue> AlertWindowRef;
        internal MoreEventPopup<TValue> MoreEventPopupRef;
        internal ResourceSidebar<TValue> ResourceSidebarRef;
        internal ResourceToolbar<TValue> ResourceToolbar;
        internal EventTooltip<TValue> EventTooltipRef;
        internal ResourceHeaderTooltip<TValue> ResourceTooltipRef;
        private Syncfusion.Blazor.Schedule.Internal.WebMcpAdapter<TValue> _webMcpAdapter;
        private bool _webMcpToolsRegistered;
        /// <summary>
        /// Backing copies of parameter values. SetViewIndex keeps currentView equal to CurrentView,
        /// and the first-render code gives selectedDate and currentView the restored values and passes
        /// their previous values to SfBaseUtils.UpdateProperty together with the matching Changed
        /// callback.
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
        private string selectedResource;
        private List<TimezoneFields> timezoneDataSource;

        #region WebMCP Parameters

        /// <summary>
        /// Enables or disables WebMCP tool registration at runtime.
        /// </summary>
        [Parameter]
        public bool EnableWebMcp { get; set; }

        /// <summary>
        /// Provides regular settings information for WebMCP tool registration.
        /// Configures the server URL for executing CRUD operations.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ScheduleWebMcpSettings WebMcpSettings { get; set; }

        /// <summary>
        /// Indicates whether the WebMCP tool definitions have changed.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool HasWebMcpToolChanges { get; set; }

        /// <summary>
        /// Event that occurs when a tool is executed.
        /// </summary>
        [Parameter]
        public EventCallback<ScheduleWebMcpExecuteEventArgs> OnWebMcpExecute { get; set; }

        /// <summary>
        /// Registers WebMCP tools on demand when <see cref="EnableWebMcp"/> is enabled.
        /// </summary>
        private Task _webMcpRegistrationTask;

        #endregion WebMCP Parameters

        /// <summary>
        /// Position of the active view in ScheduleViews; GetActiveViewOptions reads
        /// ScheduleViews[ViewIndex] when no view is passed, so this must be resolved first by
        /// SetViewIndex or from the persisted value.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int ViewIndex { get; set; }

        /// <summary>
        /// Merged options of the active view; while it is still null on first render,
        /// OnAfterRenderAsync builds it even when nothing else forces a refresh.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ActiveView ActiveViewOptions { get; set; }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsRefreshEvents { get; set; }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsPreventSave { get; set; }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public ScheduleToolBar ScheduleToolBarRef { get; set; }

        /// <summary>
        /// Copy of the Option of the active view, set each time SetActiveView rebuilds the options.
        /// </summary>
        internal View ViewName { get; set; }

        /// <summary>
        /// When true, GetCssClass adds the device class, and together with the group's
        /// EnableCompactView it makes SetGroupAdaptive switch on the grouped adaptive layout.
        /// </summary>
        internal bool IsAdaptive { get; set; }

        internal bool IsResourceScroll { get; set; }

        internal bool IsScriptLoaded { get; set; }

        internal CrudModule<TValue> CrudModule { get; set; }

        internal IRenderer ActiveView { get; set; }

        internal CurrentAction CurrentAction { get; set; }

        internal List<AppointmentData<TValue>> EventProcessed { get; set; }

        internal List<AppointmentData<TValue>> BlockProcessed { get; set; }

        internal List<TValue> EventsData { get; set; }

        internal CellClickEventArgs ActiveCellData { get; set; }

        internal EventClickArgs<TValue> ActiveEventData { get; set; }

        internal Guid CurrentEventGuid { get; set; }

        internal List<TValue> BlockData { get; set; }

        internal ResourceBase<TValue> ResourceBase { get; set; }

        internal EditorWindow<TValue> EditorWindowRef { get; set; }

        internal bool IsEditor { get; set; }

        internal ScheduleEvents<TValue> Delegates { get; set; }

        internal EventFieldsMapping EventFields { get; set; }

        internal EventBase<TValue> EventBase { get; set; }

        internal SfSpinner SpinnerRef { get; set; }

        /// <summary>
        /// While either navigation flag is set, OnParametersSetAsync skips the property change
        /// handler, drops the pending changes and then clears both flags.
        /// </summary>
        internal bool IsViewChanged { get; set; }

        internal bool IsDateChanged { get; set; }

        internal string FormatedTimeStr { get; set; }

        internal TimeZoneInfo TimezoneInfo { get; set; }

        /// <summary>
        /// Once set, OnParametersSetAsync no longer passes pending property changes to the handler.
        /// </summary>
        internal bool IsDestroyed { get; set; }

        internal ResourceTreeView<TValue> ResourceTreeRef { get; set; }

        internal bool IsUserInitiated { get; set; }

        private bool HasSpinner { get; set; }

        /// <summary>
        /// Builds the map from event roles to property names on TValue, taking each configured name
        /// and falling back to the default name when it is null; for example, a null
        /// FieldSubject.Name maps Subject to "Subject". An empty configured name is not null, so it
        /// is kept as given. The first render calls this before any view options are built.
        /// </summary>
        internal void SetEventFields()
        {
            EventFields = new EventFieldsMapping
            {
                Id = this.EventSettings.ScheduleField.Id ?? "Id",
                IsBlock = this.EventSettings.ScheduleField.IsBlock ?? "IsBlock",
                Subject = this.EventSettings.ScheduleField.FieldSubject.Name ?? "Subject",
                StartTime = this.EventSettings.ScheduleField.FieldStartTime.Name ?? "StartTime",
                EndTime = this.EventSettings.ScheduleField.FieldEndTime.Name ?? "EndTime",
                BufferBefore = this.EventSettings.ScheduleField.BufferBefore ?? "BufferBefore",
                BufferAfter = this.EventSettings.ScheduleField.BufferAfter ?? "BufferAfter",
                StartTimezone = this.EventSettings.ScheduleField.FieldStartTimezone.Name ?? "StartTimezone",
                EndTimezone = this.EventSettings.ScheduleField.FieldEndTimezone.Name ?? "EndTimezone",
                Location = this.EventSettings.ScheduleField.FieldLocation.Name ?? "Location",
                Description = this.EventSettings.ScheduleField.FieldDescription.Name ?? "Description",
                IsAllDay = this.EventSettings.ScheduleField.FieldIsAllDay.Name ?? "IsAllDay",
                RecurrenceID = this.EventSettings.ScheduleField.FieldRecurrenceId.Name ?? "RecurrenceID",
                RecurrenceRule = this.EventSettings.ScheduleField.FieldRecurrenceRule.Name ?? "RecurrenceRule",
                RecurrenceException = this.EventSettings.ScheduleField.FieldRecurrenceException.Name ?? "RecurrenceException",
                IsReadonly = this.EventSettings.ScheduleField.IsReadonly ?? "IsReadonly",
                FollowingID = this.EventSettings.ScheduleField.FollowingID ?? "FollowingID",
                CssClass = this.EventSettings.ScheduleField.CssClass ?? "CssClass",
            };
        }

        /// <summary>
        /// Redraws the toolbar without forcing a rerender, then refreshes the resource toolbar and
        /// the resource tree only when a last resource level exists, so both are left alone until
        /// resources have been bound.
        /// </summary>
        internal void UpdateHeader()
        {
            this.HeaderRef?.RefreshToolbar(refresh: false);
            if (this.ResourceBase?.LastResourceLevel != null && this.ResourceToolbar != null)
            {
                this.ResourceToolbar.ResourceRender();
            }

            if (this.ResourceBase?.LastResourceLevel != null && this.ResourceTreeRef != null)
            {
                this.ResourceTreeRef.UpdateTreeData();
            }
        }

        /// <summary>
        /// Overwrites the schedule-level values already set on the freshly built view options with
        /// the values a ScheduleView set directly, and does the same for its Group and TimeScale
        /// children, each into its own nested object. For example, if the view lists "Readonly"
        /// among its directParamKeys, its Readonly value replaces the schedule's.
        /// </summary>
        private static void CombineViewOptions(ActiveView scheduleOptions, ScheduleView viewOption)
        {
            // Merge options from direct child parameters of ScheduleView
            MergeDirectParams(scheduleOptions, viewOption.directParamKeys, viewOption);
            if (viewOption.ScheduleViewGroup != null)
            {
                MergeDirectParams(scheduleOptions.Group, viewOption.ScheduleViewGroup.directParamKeys,
                    viewOption.ScheduleViewGroup);
            }

            if (viewOption.ScheduleViewTimeScale != null)
            {
                MergeDirectParams(scheduleOptions.TimeScale, viewOption.ScheduleViewTimeScale.directParamKeys,
                    viewOption.ScheduleViewTimeScale);
            }
        }

        /// <summary>
        /// Copies, by reflection, each listed property from the source onto the same-named property
        /// of the target. Keys for the nested ChildContent, Group and TimeScale are skipped,
        /// because group and time scale are merged on their own by CombineViewOptions. A target
        /// with no such property, or only a read-only one, is left unchanged. When the source has
        /// no property of that name, the ?. yields null and null is written to the target.
        /// </summary>
        private static void MergeDirectParams(object target, List<string> keys, object from)
        {
            if (keys.Count == 0)
            {
                return;
            }

            var sourceType = from.GetType();

            foreach (var key in keys)
            {
                if (key == "ChildContent" || key == "Group" || key == "TimeScale")
                {
                    continue;
                }

                var prop = target.GetType().GetProperty(key);
                if (prop != null && prop.CanWrite)
                {
                    prop.SetValue(target, sourceType.GetProperty(key)?.GetValue(from));
                }
            }
        }

        /// <summary>
        /// Returns the position of the first ScheduleViews entry whose Option matches, or -1 when
        /// none does; with views Day, Week and Month, asking for Month gives 2.
        /// </summary>
        private int GetViewIndex(View currentView)
        {
            var result = -1;
            var index = 0;
            foreach (var view in this.ScheduleViews)
            {
                if (view.Option == currentView)
                {
                    result = index;
                    break;
                }
                else
                {
                    index = index + 1;
                }
            }

            return result;
        }

        /// <summary>
        /// True only when resources are declared but neither ResourceCollection nor ResourceBase's
        /// collection holds any entry yet, that is, while they are declared but not yet bound. If
        /// ResourceBase is null, the lifted comparison null == 0 is false, so the result is false.
        /// </summary>
        private bool IsResourceCollectionEmpty()
        {
            if (this.ScheduleResources?.Count > 0)
            {
                if (ResourceCollection?.Count == 0)
                {
                    return ResourceBase?.ResourceCollection?.Count == 0;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds the options of one view, or of ScheduleViews[ViewIndex] when none is passed. It
        /// first fills in schedule-level settings, then lets CombineViewOptions apply the view's
        /// explicit values, and last decides on virtual scrolling. Group resources are passed on
        /// only when ScheduleGroup names some and resources are not still waiting to be bound;
        /// otherwise they stay null, so the view renders ungrouped. ByDate is likewise forced to
        /// false while binding is pending.
        /// </summary>
        private ActiveView GetActiveViewOptions(ScheduleView viewOption = null)
        {
            var isResourceCollectionEmpty = this.IsResourceCollectionEmpty();
            string[] resourceCollection = null;
            if (this.ScheduleGroup.Resources != null && this.ScheduleGroup.Resources.Length != 0 && !isResourceCollectionEmpty)
            {
                resourceCollection = this.ScheduleGroup.Resources;
            }
            else if (ResourceCollection?.Count > 0 && !isResourceCollectionEmpty)
            {
                resourceCollection = null;
            }

            var scheduleTimeScale = new Syncfusion.Blazor.Schedule.TimeScale
            {
                Enable = TimeScale.Enable,
                Interval = TimeScale.Interval,
                SlotCount = TimeScale.SlotCount,
                MajorSlotTemplate = TimeScale.MajorSlotTemplate,
                MinorSlotTemplate = TimeScale.MinorSlotTemplate,
            };
            var group = new Syncfusion.Blazor.Schedule.Group
            {
                ByDate = !isResourceCollectionEmpty && this.ScheduleGroup.ByDate,
                ByGroupID = this.ScheduleGroup.ByGroupID,
                AllowGroupEdit = this.ScheduleGroup.AllowGroupEdit,
                Resources = resourceCollection,
                HeaderTooltipTemplate = this.ScheduleGroup.HeaderTooltipTemplate,
                EnableCompactView = this.ScheduleGroup.EnableCompactView,
                HideNonWorkingDays=this.ScheduleGroup.HideNonWorkingDays,
            };

            viewOption ??= this.ScheduleViews[ViewIndex];

            // Created when missing, because several template properties are read from it in the
            // initializer below.
            this.ScheduleTemplates ??= new ScheduleTemplates();

            // Copies each header row into its model; the list stays empty when HeaderRows is null.
            var headerRows = new List<HeaderRowsModel>();

            if (this.HeaderRows != null)
            {
                foreach (var row in this.HeaderRows)
                {
                    var eachheaderRows = new HeaderRowsModel
                    {
                        Option = row.Option,
                        Template = row.Template,
                    };

                    headerRows.Add(eachheaderRows);
                }
            }

            // WorkDays falls back to 1 to 5 when null, that is Monday to Friday under the
            // DayOfWeek numbering where Sunday is 0.
            var view = new Syncfusion.Blazor.Schedule.ActiveView
            {
                DateFormat = this.DateFormat,
                EndHour = this.EndHour,
                IsSelected = false,
                Option = viewOption.Option,
                Readonly = this.Readonly,
                StartHour = this.StartHour,
                AllowVirtualScrolling = viewOption.AllowVirtualScrolling,
                AllowOverlap = this.AllowOverlap,
                CellHeaderTemplate = this.ScheduleTemplates.CellHeaderTemplate,
                CellTemplate = this.ScheduleTemplates.CellTemplate,
                EventTemplate = this.EventSettings.Template,
                BufferTemplate = this.EventSettings.BufferTemplate,
                DateRangeTemplate = this.ScheduleTemplates.DateRangeTemplate,
                DateHeaderTemplate = this.ScheduleTemplates.DateHeaderTemplate,
                DayHeaderTemplate = this.ScheduleTemplates.DayHeaderTemplate,
                MonthHeaderTemplate = this.ScheduleTemplates.MonthHeaderTemplate,
                ResourceHeaderTemplate = this.ScheduleTemplates.ResourceHeaderTemplate,
                HeaderIndentTemplate = this.ScheduleTemplates.HeaderIndentTemplate,
                FirstDayOfWeek = this.FirstDayOfWeek,
                FirstMonthOfYear = this.FirstMonthOfYear,
                MonthsCount = this.MonthsCount,
                WorkDays = this.WorkDays ?? [1, 2, 3, 4, 5],
                ShowWeekend = this.ShowWeekend,
                ShowWeekNumber = this.ShowWeekNumber,
                DisplayName = viewOption.DisplayName,
                Interval = viewOption.Interval,
                Orientation = viewOption.Orientation,
                TimeScale = scheduleTimeScale,
                Group = group,
                HeaderRows = headerRows,
                MaxEventsPerRow = viewOption.MaxEventsPerRow,
                MaxEventStack = viewOption.MaxEventStack,
                EnableVirtualMask = viewOption.EnableVirtualMask,
                VirtualResourceCount = viewOption.VirtualResourceCount,
                NumberOfWeeks = viewOption.NumberOfWeeks,
                DisplayDate = viewOption.DisplayDate,
                EnableLazyLoading = viewOption.EnableLazyLoading,
            };

            // Must run after the initializer above, so that values the view set explicitly win
            // over the schedule-level ones just filled in.
            CombineViewOptions(view, viewOption);

            // Determine whether lazy loading should be activated based on the view and resource configuration
            if (view.EnableLazyLoading && !UIStateValues.IsGroupAdaptive && view.Group.Resources?.Length > 0)
            {
                // Lazy loading turns on virtual scrolling only for grouped views when the grouped
                // adaptive layout is off. It does so for every view outside this list, and for
                // TimelineYear only when it is vertical. For example, TimelineWeek with lazy
                // loading and one grouped resource gets virtual scrolling, while a horizontal
                // TimelineYear or Agenda does not. IsGroupAdaptive is read here as set by the
                // previous SetGroupAdaptive call.
                var virtualEnableViews = new List<View>()
                {
                        View.Agenda,
                        View.MonthAgenda,
                        View.Year,
                        View.TimelineYear,
                };

                if (!virtualEnableViews.Contains(view.Option) || (view.Option == View.TimelineYear && view.Orientation == Orientation.Vertical))
                {
                    view.AllowVirtualScrolling = true;
                }
            }

            return view;
        }

        private string GetCssClass()
        {
            var scheduleClassName = SCHEDULE_CLASS;

            // The RTL class is added when either this component or the global service options ask
            // for right-to-left.
            if (this.EnableRtl || this.SyncfusionService.options.EnableRtl)
            {
                scheduleClassName = SfBaseUtils.AddClass(scheduleClassName, RTL);
            }

            if (this.IsAdaptive)
            {
                scheduleClassName = SfBaseUtils.AddClass(scheduleClassName, DEVICE);
            }

            if (this.EnableAdaptiveUI)
            {
                scheduleClassName = SfBaseUtils.AddClass(scheduleClassName, ADAPTIVE);
            }

            if (!String.IsNullOrEmpty(this.CssClass))
            {
                scheduleClassName = SfBaseUtils.AddClass(scheduleClassName, CssClass);
            }

            if (this.AllowMultiDrag)
            {
                scheduleClassName = SfBaseUtils.AddClass(scheduleClassName, MULTI_DRAG);
            }

            return scheduleClassName;
        }

        /// <summary>
        /// Resolves ViewIndex in this order: the first view marked IsSelected, whose Option also
        /// becomes CurrentView; then the position of CurrentView; then the first view, with
        /// CurrentView reset to its Option. For example, with views Day, Week (selected) and Month
        /// and CurrentView Month, the index becomes 1 and CurrentView becomes Week. On an empty
        /// ScheduleViews, First throws, and the first-render caller turns that into an
        /// InvalidOperationException.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SetViewIndex()
        {
            var index = -1;
            var i = 0;
            var option = this.CurrentView;
            foreach (var view in this.ScheduleViews)
            {
                if (view.IsSelected)
                {
                    index = i;
                    option = view.Option;
                    break;
                }

                i += 1;
            }

            if (index == -1)
            {
                index = GetViewIndex(CurrentView);
                if (index == -1)
                {
                    option = CurrentView = currentView = this.ScheduleViews.First().Option;
                    index = 0;
                }
            }

            // Sets both the parameter and its backing field so the two stay equal.
            if (option != CurrentView)
            {
                CurrentView = currentView = option;
            }

            ViewIndex = index;
        }

        /// <summary>
        /// Rebuilds ActiveViewOptions and ViewName and refreshes the inline width and height style.
        /// Group adaptivity is recomputed here only when a view is passed; the first-render path
        /// calls SetGroupAdaptive itself right afterwards.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SetActiveView(ScheduleView scheduleView = null)
        {
            this.ActiveViewOptions = this.GetActiveViewOptions(scheduleView);
            this.ViewName = this.ActiveViewOptions.Option;
            this.StyleText = "width:" + SfBaseUtils.FormatUnit(this.Width) + ";height:" + SfBaseUtils.FormatUnit(this.Height);
            if (scheduleView != null)
            {
                this.SetGroupAdaptive();
            }
        }

        /// <summary>
        /// Pushes new resource file into existing resource collection with schedule instance.
        /// </summary>
        /// <param name="resource">Defines new resource</param>
        /// <returns>Returns void operation.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public async Task AddResourceCollection(IScheduleResources resource)
        {
            // Ignored when the resource is null or ResourceBase has not been created yet.
            if (resource != null && this.ResourceBase != null)
            {
                await this.ResourceBase.AddResourceCollection(resource).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Queues a render, and when RuntimeService is set, yields so the caller resumes later and
        /// other queued work, such as that render, gets a chance to run first.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public async Task CallStateHasChanged()
        {
            StateHasChanged();
            if (this.RuntimeService != null)
            {
                await Task.Yield();
            }
        }

        internal void SetGroupAdaptive()
        {
            // True only when the active view groups by at least one resource and either the
            // adaptive UI is enabled, or the device is adaptive and the group asks for a compact
            // view. A null Group or Resources makes the lifted comparison false.
            UIStateValues.IsGroupAdaptive = this.ActiveViewOptions.Group?.Resources?.Length > 0
                && (this.EnableAdaptiveUI || (this.IsAdaptive && this.ActiveViewOptions.Group.EnableCompactView));
        }

        /// <summary>
        /// Merges the attributes a handler set on the rendered-event args into the element's
        /// attributes. Styles are stored under data-sf-style, not style: the given styleText comes
        /// first, then any data-sf-style and any style from the args, each joined with ";". For
        /// example, "top:10px" plus an args style of "color:red" gives "top:10px;color:red". A
        /// custom class is appended with a space to the existing class, and every other attribute
        /// is added or overwritten as is.
        /// </summary>
        internal static void UpdateAttributes(Dictionary<string, object> attributes, EventRenderedArgs<TValue> args, string styleText)
        {
            if (args.Attributes.TryGetValue("data-sf-style", out object dataStyleText))
            {
                styleText += ";" + $"{dataStyleText}";
            }

            if (args.Attributes.TryGetValue("style", out object defaultStyle))
            {
                styleText += ";" + $"{defaultStyle}";
            }

            if (!String.IsNullOrEmpty(styleText))
            {
                ScheduleUtils.AddOrUpdateItem(attributes, "data-sf-style", styleText);
            }

            if (args.Attributes.TryGetValue("class", out object customClass))
            {
                var updatedClass = attributes["class"]?.ToString() + " " + customClass?.ToString();
                ScheduleUtils.AddOrUpdateItem(attributes, "class", updatedClass);
            }

            foreach (var attribute in args.Attributes)
            {
                if (attribute.Key != "style" && attribute.Key != "data-sf-style" && attribute.Key != "class")
                {
                    ScheduleUtils.AddOrUpdateItem(attributes, attribute.Key, attribute.Value);
                }
            }
        }

        /// <summary>
        /// Builds the text read out for an event: the subject (the override when it is non-empty),
        /// the localized start and end phrases with both times in the current culture's full date
        /// and time pattern ("F"), then the location when present. The recurring-event phrase is
        /// added only when the event has a recurrence rule and EventBase.IsRecurrenceEdit returns
        /// false for it.
        /// </summary>
        internal string GetAnnouncementString(AppointmentData<TValue> eventData, string subject = null)
        {
            var eventSubject = String.IsNullOrEmpty(subject) ? eventData.Subject : subject;
            var startTime = eventData.ActualStartTime.ToString("F", CultureInfo.CurrentCulture);
            var endTime = eventData.ActualEndTime.ToString("F", CultureInfo.CurrentCulture);
            var announce = eventSubject + ' ' + this.Localizer.GetText("Schedule_BeginFrom") + ' ' + startTime + ' '
                + this.Localizer.GetText("Schedule_EndAt") + ' ' + endTime;
            if (!String.IsNullOrEmpty(eventData.Location))
            {
                announce = announce + ' ' + this.Localizer.GetText("Schedule_Location") + ' ' + eventData.Location;
            }

            if (!String.IsNullOrEmpty(eventData.RecurrenceRule) && !EventBase.IsRecurrenceEdit(eventData))
            {
                announce = announce + ' ' + this.Localizer.GetText("Schedule_RecurringEvent");
            }

            return announce;
        }

        /// <summary>
        /// Finds the colour of the resource an event belongs to, and returns an empty string when
        /// resources are not declared or bound, or when no resource entry matches. The resource
        /// level used defaults to the deepest one: when grouped, one less than the length of the
        /// event group's order; otherwise the last collection. ResourceColorField can replace that
        /// level by name. For example, with Rooms and Owners grouped and a group order of length 2,
        /// the index is 1, so the Owners colour is used.
        /// </summary>
        internal string ResourceColor(AppointmentData<TValue> eventData)
        {
            string color = string.Empty;
            List<string> resourceOrder = null;
            if (this.ResourceCollection?.Count > 0)
            {
                if (ResourceBase?.ResourceCollection?.Count > 0)
                {
                    if (this.ActiveViewOptions.Group.Resources?.Length > 0)
                    {
                        resourceOrder = ResourceBase.LastResourceLevel?[eventData.GroupIndex].GroupOrder;
                    }

                    var colorIndex = resourceOrder?.Count > 0 ? resourceOrder.Count - 1 : ResourceBase.ResourceCollection.Count - 1;

                    // In the Year view with group editing on and a resource level that allows
                    // multiple values, null is returned, which is distinct from the empty string
                    // returned when there is no match.
                    if (this.CurrentView == View.Year && this.ActiveViewOptions.Group.AllowGroupEdit && ResourceBase.ResourceCollection[colorIndex].AllowMultiple)
                    {
                        return null;
                    }

                    // If resource-specific color field is defined, find the matching resource
                    if (this.EventSettings.ResourceColorField != null)
                    {
                        // Looks up the collection whose Name equals ResourceColorField; the
                        // default index is kept when none matches.
                        colorIndex = this.GetColorIndex(colorIndex);
                    }

                    var field = ResourceBase.ResourceCollection[colorIndex].Field;
                    var id = this.GetValue(field, eventData.ActualAppointment);
                    List<object> dataSource = ResourceBase.ResourceCollection[colorIndex].DataSource.ToList();
                    if (this.ActiveViewOptions.Group != null && this.ActiveViewOptions.Group.AllowGroupEdit && this.ResourceBase.LastResourceLevel != null
                        && this.ActiveViewOptions.Group.Resources != null)
                    {
                        // With group editing, the resource id comes from the rendered group cells
                        // rather than from the event. Timeline views use RenderedResource unless
                        // the grouped adaptive layout is on, and all other views use
                        // LastResourceLevel.
                        var cellData = this.CurrentView.ToString().Contains("Timeline", StringComparison.Ordinal) && !UIStateValues.IsGroupAdaptive
                            ? ResourceBase.RenderedResource
                            : ResourceBase.LastResourceLevel;
                        // Under virtual scrolling, the group is found by its GroupIndex; otherwise
                        // GroupIndex is used directly as a list position.
                        id = this.ActiveViewOptions.AllowVirtualScrolling
                            ? cellData.FirstOrDefault(e => e.GroupIndex == eventData.GroupIndex)?.GroupOrder[colorIndex]
                            : cellData[eventData.GroupIndex].GroupOrder[colorIndex];
                        foreach (var data in dataSource)
                        {
                            var idField = this.GetObject(ResourceBase.ResourceCollection[colorIndex].IdField, data);
                            bool isIdMatch = false;
                            // An array id matches when any of its elements equals the resource's
                            // id field; a single id is compared as a string below.
                            if (id is Array idArray)
                            {
                                for (int j = 0; j < idArray.Length; j++)
                                {
                                    if (idArray.GetValue(j).Equals(idField))
                                    {
                                        isIdMatch = true;
                                        break;
                                    }
                                }
                            }

                            if (idField.ToString() == id?.ToString() || isIdMatch)
                            {
                                color = this.GetObject(ResourceBase.ResourceCollection[colorIndex].ColorField, data)
                                ?.ToString();
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Without group editing, the id is read from the event's own field. For an
                        // array value only its first element is matched, so an event with owners 3
                        // and 5 takes the colour of owner 3.
                        Array idArray = id as Array;
                        object resourceData = idArray != null && idArray.Length > 0
                            ? dataSource.FirstOrDefault(x => idArray.GetValue(0).Equals(this.GetObject(ResourceBase.ResourceCollection[colorIndex].IdField, x)))
                            : dataSource.FirstOrDefault(x => id != null && id.Equals(this.GetObject(ResourceBase.ResourceCollection[colorIndex].IdField, x)));

                        if (resourceData != null)
                        {
                            color = this.GetObject(ResourceBase.ResourceCollection[colorIndex].ColorField, resourceData)?.ToString();
                        }
                    }
                }
            }

            return color;
        }

        /// <summary>
        /// Returns the index of the first resource collection whose Name equals ResourceColorField,
        /// or the given index unchanged when none matches; with Rooms and Owners and a field of
        /// "Owners", the result is 1.
        /// </summary>
        private int GetColorIndex(int colorIndex)
        {
            for (int i = 0; i <= ResourceBase.ResourceCollection.Count - 1; i++)
            {
                if (this.EventSettings.ResourceColorField == ResourceBase.ResourceCollection[i].Name)
                {
                    colorIndex = i;
                    break;
                }
            }

            return colorIndex;
        }
        /// <summary>
        /// Opens the Day view for a clicked resource group. It turns the grouped adaptive layout
        /// off, points ViewIndex at the Day view and flags both a view and a date navigation. It
        /// then sets SelectedDate to the first day of the year given by the group's first order
        /// value converted to an integer, and rerenders.
        /// </summary>
        internal async Task OnResourceClick(int groupIndex)
        {
            CurrentView = View.Day;
            UIStateValues.IsGroupAdaptive = false;
            ViewIndex = GetViewIndex(CurrentView);
            IsDateChanged = false;
            CurrentAction = CurrentAction.None;
            // Under virtual scrolling, RenderedResource holds only some groups, so the group is
            // looked up by GroupIndex instead of by position.
            var groupOrder = ActiveViewOptions.AllowVirtualScrolling ? ResourceBase.RenderedResource.Where(group => group.GroupIndex == groupIndex).FirstOrDefault()?.GroupOrder : ResourceBase.RenderedResource[groupIndex].GroupOrder;
            SelectedDate = new DateTime(Convert.ToInt32(groupOrder[0]), 1, 1);
            await InvokeAsync(StateHasChanged).ConfigureAwait(true);
        }

        internal void SetResourceTreeInstance(ResourceTreeView<TValue> resourceTreeInstance)
        {
            // Kept so that UpdateHeader can refresh the tree once resources are bound.
            ResourceTreeRef = resourceTreeInstance;
        }

        /// <inheritdoc />
        protected override async Task OnParametersSetAsync()
        {
            // The base call runs first so PropertyChanges is filled before it is read below; the
            // root class list is then recomputed on every parameter set.
            await base.OnParametersSetAsync().ConfigureAwait(true);

            this.ScheduleClass = GetCssClass();
            this.OnScheduleParametersSetAsync();

            if (this.PropertyChanges.Count != 0 && !this.IsDestroyed)
            {
                // Pending changes are handled once the component has rendered, or earlier when
                // EventSettings or ScheduleResources changed, and never while a date or view
                // change is in progress.
                bool canHandleChanges = this.IsRendered || this.PropertyChanges.ContainsKey(nameof(EventSettings))
                    || this.PropertyChanges.ContainsKey(nameof(ScheduleResources));

                if (canHandleChanges && !this.IsDateChanged && !this.IsViewChanged)
                {
                    await this.OnPropertyChangeHandler().ConfigureAwait(true);
                    this.PropertyChanges.Clear();
                }
            }

            // Changes that arrive with a date or view navigation are dropped instead of handled,
            // and both flags are reset so the next parameter set is processed normally.
            if (this.IsDateChanged || this.IsViewChanged)
            {
                this.PropertyChanges.Clear();
                this.IsDateChanged = this.IsViewChanged = false;
            }
        }

        /// <inheritdoc />
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // First-render setup: restore persisted state, supply default views, bind resources,
            // map event fields, then resolve the view index and build the active view. Each step
            // that changes that state sets isForceRefresh so the options are rebuilt and rendered.
            if (firstRender)
            {
                this.HasSpinner = true;
                bool isForceRefresh = false;
                bool isSetViewIndex = false;

                if (this.EnablePersistence)
                {
                    // Reads the saved state from browser local storage under the component's ID,
                    // or under an empty key when ID is null.
                    var oldProperties = await this.InvokeMethod<string>("window.localStorage.getItem", false, this.ID ?? "").ConfigureAwait(true);
                    if (!String.IsNullOrEmpty(oldProperties))
                    {
                        // Values come back as JsonElement objects, which is why each one is turned
                        // into a string before being converted. The date is parsed with the
                        // invariant culture, and a negative saved viewIndex leaves ViewIndex
                        // unchanged.
                        var persistProp = JsonSerializer.Deserialize<Dictionary<string, object>>(oldProperties.ToString());
                        // The backing fields take the stored values before the host hears of
                        // them, so the host's answering render records no change.
                        var oldDate = selectedDate;
                        this.SelectedDate = selectedDate = Convert.ToDateTime(persistProp?["selectedDate"].ToString(), CultureInfo.InvariantCulture);
                        await SfBaseUtils.UpdateProperty<DateTime>(SelectedDate, oldDate, SelectedDateChanged).ConfigureAwait(true);
                        var oldView = currentView;
                        this.CurrentView = currentView = Enum.Parse<View>(persistProp["currentView"].ToString());
                        await SfBaseUtils.UpdateProperty<View>(CurrentView, oldView, CurrentViewChanged).ConfigureAwait(true);
                        if (persistProp["viewIndex"] != null)
                        {
                            var index = Convert.ToInt32(persistProp["viewIndex"].ToString(), CultureInfo.InvariantCulture);
                            ViewIndex = index > -1 ? index : ViewIndex;
                            // Marks the index as restored so that SetViewIndex below does not
                            // replace it.
                            isSetViewIndex = true;
                        }

                        isForceRefresh = true;
                    }
                }

                // Without declared views, Day, Week, WorkWeek, Month and Agenda are used and
                // registered as the child property value.
                if (this.ScheduleViews == null)
                {
                    isForceRefresh = true;
                    this.ScheduleViews = [
                        new() { Option = View.Day },
                        new() { Option = View.Week },
                        new() { Option = View.WorkWeek },
                        new() { Option = View.Month },
                        new() { Option = View.Agenda },
                    ];
                    this.UpdateChildProperties(nameof(this.ScheduleViews), this.ScheduleViews);
                }

                // Bind the resources
                if (this.ScheduleResources?.Count > 0)
                {
                    // Binds declared resources once, only when none are held yet, and forces the
                    // view options to be rebuilt afterwards.
                    if (ResourceCollection?.Count == 0)
                    {
                        await this.ResourceBase.BindResourcesData().ConfigureAwait(true);
                        isForceRefresh = true;
                    }
                }

                this.SetEventFields();

                if (isForceRefresh || this.ActiveViewOptions == null)
                {
                    this.IsRefreshEvents = false;
                    if (!isSetViewIndex)
                    {
                        // SetViewIndex throws when ScheduleViews is empty; any exception here is
                        // rethrown as an InvalidOperationException with a message asking for at
                        // least one view.
                        try
                        {
                            this.SetViewIndex();
                        }
                        catch
                        {
                            throw new InvalidOperationException("Atleast one ScheduleView should present inside ScheduleViews");
                        }
                    }

                    // Runs after the index is resolved, because the options are built from
                    // ScheduleViews[ViewIndex]; group adaptivity is computed from the freshly
                    // built options right after.
                    this.SetActiveView();
                    this.SetGroupAdaptive();
                    if (this.ResourceCollection != null)
                    {
                        this.ResourceBase?.SetResourceCollection();
                    }

                    await this.CallStateHasChanged().ConfigureAwait(true);
                    // With the in-process JS runtime used by Blazor WebAssembly, an extra yield
                    // lets the queued render run before setup continues.
                    if (this.JSRuntime is IJSInProcessRuntime)
                    {
                        await Task.Yield();
                    }
                }

                // In the adaptive UI, a resource chosen up front is applied once the views exist.
                if (this.EnableAdaptiveUI && !string.IsNullOrEmpty(this.SelectedResource))
                {
                    await this.ChangeSelectedResource(this.SelectedResource).ConfigureAwait(true);
                }
            }

            // Re-register WebMCP tools only when tool-affecting properties changed.
            await this.ReRegisterWebMcpIfChangedAsync().ConfigureAwait(true);

            // The base handler runs last, after both the first-render setup and the WebMCP
            // re-registration.
            await base.OnAfterRenderAsync(firstRender).ConfigureAwait(true);
        }
    }
}
