/*
 * Renders the scheduler's root markup and owns the settings, shared state and popup references
 * that the rest of the partial class uses. Each render passes this instance as a cascading value
 * to its child content and to every sub-component. It then picks one view component from the
 * active view name and adds the header, tooltip, editor, alert and popup components only when
 * their settings and the active view options exist. The references captured during rendering are
 * later used by confirmation requests and by disposal, which closes the open tooltips before
 * releasing the component and raising the destroyed event.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Internal;
using Syncfusion.Blazor.Schedule.Internal;
using Syncfusion.Blazor.Spinner;
using System.Text.Json;
using System.Timers;
using static System.Guid;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents the Syncfusion Blazor Scheduler component.
    /// </summary>
    public sealed partial class SfSchedule<TValue> : SfBaseComponent, ISchedule
    {
        /// <summary>
        /// Shared by all instances; it reads JSON property names without regard to case and writes
        /// indented output.
        /// </summary>
        private static readonly JsonSerializerOptions JsonOptions = new()
        {
            PropertyNameCaseInsensitive = true,
            WriteIndented = true
        };

        /// <summary>
        /// Created once per instance, before any parameters are set.
        /// </summary>
        internal ReflectionHelper<TValue> accessor { get; set; } = new ReflectionHelper<TValue>();

        /// <summary>
        /// Starts empty for each instance; it is a list, so repeated results are all kept.
        /// </summary>
        internal List<ValidationResult> ErrorResult { get; set; } = new List<ValidationResult>();

        /// <summary>
        /// Keys are strings and values are untyped, so readers must cast each value to its expected
        /// type.
        /// </summary>
        internal IDictionary<string, object> Position { get; set; } = new Dictionary<string, object>();

        /// <summary>
        /// Holds per-instance UI flags; BuildRenderTree reads IsGroupAdaptive from it to decide
        /// whether the resource toolbar and the resource sidebar are rendered.
        /// </summary>
        internal ScheduleUIState UIStateValues { get; set; } = new ScheduleUIState();

        /// <summary>
        /// Unique per instance because a new Guid is appended. The same value is passed to
        /// WindowInstanceDispose when the component is disposed, so it must not change after the
        /// first render.
        /// </summary>
        internal string dataId = $"sfSchedule-{Guid.NewGuid()}";

        /// <summary>
        /// The hyphens are removed from the Guid's 36-character text, which leaves 32 characters,
        /// so the prefix is "Schedule" followed by 32 hex digits. This keeps the generated toolbar
        /// ids free of hyphens and distinct between instances.
        /// </summary>
        internal string ToolbarIdPrefix = "Schedule" + Guid.NewGuid().ToString().Replace("-", string.Empty, StringComparison.Ordinal);

        /// <summary>
        /// Fixed message text for resource data that does not match the group data.
        /// </summary>
        internal string errorMessage = "Given resource data does not match with the group data";

        /// <summary>
        /// Base CSS classes written to the root div's class attribute on every render; anything
        /// added here appears on the root element.
        /// </summary>
        private string ScheduleClass { get; set; } = "e-schedule e-lib e-control";

        /// <summary>
        /// Empty by default. It is written to the root div's data-sf-style attribute, not to a
        /// style attribute.
        /// </summary>
        private string StyleText { get; set; } = string.Empty;

        /// <summary>
        /// Specifies the number of days to display in agenda view.
        /// @default 7
        /// </summary>
        [Parameter]
        public int AgendaDaysCount { get; set; } = 7;

        /// <summary>
        /// Defines if drag and drop option can be done.
        /// @default true
        /// </summary>
        [Parameter]
        public bool AllowDragAndDrop { get; set; } = true;

        /// <summary>
        /// Defines if keyboard shortcut can be made.
        /// @default true.
        /// </summary>
        [Parameter]
        public bool AllowKeyboardInteraction { get; set; } = true;

        /// <summary>
        /// Defines if multiple cell selection is allowed or not.
        /// @default true.
        /// </summary>
        [Parameter]
        public bool AllowMultiCellSelection { get; set; } = true;

        /// <summary>
        /// Defines if multiple row selection is allowed or not in the resource tree.
        /// @default true.
        /// </summary>
        [Parameter]
        public bool AllowMultiRowSelection { get; set; } = true;

        /// <summary>
        /// Defines if an event can be resized.
        /// @default true
        /// </summary>
        [Parameter]
        public bool AllowResizing { get; set; } = true;

        /// <summary>
        /// Defines the current view of the schedule to display among Day, Week, WorkWeek, Month, Agenda, MonthAgenda, TimelineDay,
        /// TimelineWeek, TimelineWorkWeek, TimelineMonth, Year and TimelineYear.
        /// @default View.Week
        /// </summary>
        [Parameter]
        public View CurrentView { get; set; } = View.Week;

        /// <summary>
        /// Customize the end hour of a Day, Week and WorkWeek views in Scheduler, by default it shows time slots upto 23:30.
        /// @default '24:00'
        /// </summary>
        [Parameter]
        public string EndHour { get; set; } = "24:00";

        /// <summary>
        /// Specifies the first month of the year in the scheduler. The accepted values range from January to December, corresponding to the numbers 1 to 12.
        /// @default 1
        /// </summary>
        [Parameter]
        public int FirstMonthOfYear { get; set; } = 1;

        /// <summary>
        /// Define height of Schedule
        /// @default "auto"
        /// </summary>
        [Parameter]
        public string Height { get; set; } = "auto";

        /// <summary>
        /// When set to `true`, empty date columns in the <code>Agenda</code> view are hidden, displaying only the messages for the selected dates in the current week.
        /// A message such as "No events scheduled for the current week" is displayed in cases where there are no events for the entire week.
        /// When set to `false`, all date columns including the dates without events are displayed on scheduler.
        /// By default, all the empty dates with no events are hidden in <code>Agenda</code> view.
        /// @default true
        /// </summary>
        [Parameter]
        public bool HideEmptyAgendaDays { get; set; } = true;

        /// <summary>
        /// Specifies the maximum allowed date which could be rendered in the component.
        /// The Default value of max Date is 2099/12/31.
        /// @default new DateTime(2099, 12, 31)
        /// </summary>
        [Parameter]
        public DateTime MaxDate { get; set; } = new DateTime(2099, 12, 31, 23, 59, 59);

        /// <summary>
        /// Specifies the minimum allowed date that can be rendered in the component. The Default value of min Date is 1900/1/1.
        /// @default new DateTime(1900, 1, 1)
        /// </summary>
        [Parameter]
        public DateTime MinDate { get; set; } = new DateTime(1900, 1, 1);

        /// <summary>
        /// Defines the component's current date. If not mentioned, current system date will be considered.
        /// @default new DateTime(System.DateTime.Now)
        /// </summary>
        [Parameter]
        public DateTime SelectedDate { get; set; } = DateTime.Now;

        /// <summary>
        /// Defines whether to show or hide the header bar for the scheduler.
        /// @default true
        /// </summary>
        [Parameter]
        public bool ShowHeaderBar { get; set; } = true;

        /// <summary>
        /// Defines whether the quick popup should be shown on event hover on the user interface or not.
        /// @default true.
        /// </summary>
        [Parameter]
        public bool ShowQuickInfo { get; set; } = true;

        /// <summary>
        /// Display along with current time at left position of Day, Week and WorkWeek views when the current date range is in between the displaying time range.
        /// @default true
        /// </summary>
        [Parameter]
        public bool ShowTimeIndicator { get; set; } = true;

        /// <summary>
        /// Defines whether to show or hide the weekend days in schedule.
        /// @default true
        /// </summary>
        [Parameter]
        public bool ShowWeekend { get; set; } = true;

        /// <summary>
        /// Customize the start hour of a Day, Week and WorkWeek views in Scheduler, by default it shows time slots from 00:00.
        /// @default '00:00'
        /// </summary>
        [Parameter]
        public string StartHour { get; set; } = "00:00";

        /// <summary>
        /// Define width of Schedule
        /// @default "auto"
        /// </summary>
        [Parameter]
        public string Width { get; set; } = "auto";

        /// <summary>
        /// Suppress adding event to the overlap events
        /// @default true
        /// </summary>
        [Parameter]
        public bool AllowOverlap { get; set; } = true;

        /// <summary>
        /// Represents the count of months to be rendered in TimelineMonth view.
        /// @default 12.
        /// </summary>
        /// <remarks>
        /// The range of months ends at year end in TimelineMonth View. This method has
        /// no effects otherwise.
        /// </remarks>
        [Parameter]
        public int MonthsCount { get; set; } = 12;

        /// <summary>
        /// Represents the datasource that the timezones will be formed out of.
        /// </summary>
        [Parameter]
        public List<TimezoneFields> TimezoneDataSource { get; set; } = TimezoneHelper.TimezoneDataSource;

        /// <summary>
        /// Defines whether the recurrence of the appointments is validated.
        /// @default true
        /// </summary>
        [Parameter]
        public bool EnableRecurrenceValidation { get; set; } = true;

        /// <summary>
        /// Starts empty for each instance and is shared by any code in this partial class that
        /// collects overlapping appointments.
        /// </summary>
        internal List<TValue> overlapAppointments = new List<TValue>();

        /// <summary>
        /// Refreshes the events of the scheduler.
        /// </summary>
        async void RefreshEvents()
        {
            // The method is async void, so callers cannot await it or observe its exceptions. It
            // starts a refresh with the argument true and returns at the first await.
            await RefreshEventsAsync(true).ConfigureAwait(true);
        }

        /// <summary>
        /// Initialised to true, so a new instance is allowed to render.
        /// </summary>
        private bool shouldRender = true;

        /// <summary>
        /// Lists Blazor as the only primary platform. The same object is passed to
        /// LicenseContextProvider on every render, so its identity stays stable between renders.
        /// </summary>
        private LicenseContext scheduleLicenseContext = new LicenseContext() { PrimaryPlatform = new Syncfusion.Licensing.Platform[] { Syncfusion.Licensing.Platform.Blazor } };

        /// <summary>
        /// Builds the render tree of the scheduler.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // Blazor diffs render trees by sequence number, so every number in this method is a
            // fixed constant tied to its code position and must stay unique and unchanged, even
            // inside branches. The CSP style provider is emitted first on every render, ahead of
            // everything else.
            __builder.OpenComponent<CspStyleSourceProvider>(0);
            __builder.CloseComponent();
            // Adds one only while the shared count is between 0 and 5. For example, 5 becomes 6,
            // but 6 stays 6, and a negative count also stays unchanged, so repeated renders never
            // push it past 6.
            SyncfusionService.ComponentCount += SyncfusionService.ComponentCount < 0 || SyncfusionService.ComponentCount > 5 ? 0 : 1;
            // The flag is shared through SyncfusionService and is set before the component is
            // emitted. Only the first render to see it false outputs ModuleInitComponent; later
            // renders, from this or any other scheduler using that service, skip it.
            if (!SyncfusionService.IsModuleInitComponentInitialized)
            {
                SyncfusionService.IsModuleInitComponentInitialized = true;
                __builder.OpenComponent<ModuleInitComponent>(1);
                __builder.CloseComponent();
            }

            // Everything else the scheduler renders sits inside this provider's ChildContent, so
            // all of it is rendered under scheduleLicenseContext.
            __builder.OpenComponent<LicenseContextProvider>(2);
            __builder.AddComponentParameter(3, "Context", scheduleLicenseContext);
            __builder.AddAttribute(4, "ChildContent", (RenderFragment)(licenseBuilder =>
            {
                // The root div carries the component ID, the CSS classes, the application role and
                // an ARIA label computed on each render.
                licenseBuilder.OpenElement(5, "div");
                licenseBuilder.AddAttribute(6, "id", ID);
                licenseBuilder.AddAttribute(7, "class", ScheduleClass);
                licenseBuilder.AddAttribute(8, "role", "application");
                licenseBuilder.AddAttribute(9, "data-sf-style", StyleText);
                licenseBuilder.AddAttribute(10, "aria-label", GetAriaLabel());
                // Element is assigned only after the renderer attaches the DOM node, so it is not
                // usable before the first render completes.
                licenseBuilder.AddElementReferenceCapture(11, reference => Element = reference);
                // Cascades this instance to all descendants, including ChildContent, so nested
                // components can reach the scheduler without any explicit parameter.
                licenseBuilder.OpenComponent<CascadingValue<SfSchedule<TValue>>>(12);
                licenseBuilder.AddComponentParameter(13, "Value", this);
                licenseBuilder.AddComponentParameter(14, "ChildContent", (RenderFragment)(contentBuilder =>
                {
                    // ChildContent is emitted before all built-in parts, so the user's nested
                    // markup comes first inside the cascading value.
                    contentBuilder.AddContent(15, ChildContent);
                    // The placeholder markup appears only while IsScriptLoaded is false and the
                    // active view enables both virtual scrolling and the virtual mask. Once the
                    // script is loaded, or either option is off, the next render omits it.
                    if (!IsScriptLoaded && ActiveViewOptions != null && ActiveViewOptions.AllowVirtualScrolling && ActiveViewOptions.EnableVirtualMask)
                    {
                        contentBuilder.AddMarkupContent(16,
                            "<div class=\"e-content-placeholder\"><svg xmlns=\"http://www.w3.org/2000/svg\" xmlns:xlink=\"http://www.w3.org/1999/xlink\" width=\"100%\" height=\"70%\" viewBox=\"0 0 905 306\" version=\"1.1\" preserveAspectRatio=\"none\">" +
                            "<defs><linearGradient x1=\"50%\" y1=\"100%\" x2=\"50%\" y2=\"-4.99915166%\" id=\"linearGradient-1\"><stop stop-color=\"#EAECEC\" stop-opacity=\"0.23\" offset=\"0%\"></stop>\r\n                            " +
                            "<stop stop-color=\"#EAECEC\" offset=\"100%\"></stop></linearGradient></defs>\r\n                    " +
                            "<g stroke=\"none\" stroke-width=\"1\" fill=\"none\" fill-rule=\"evenodd\"><path d=\"" +
                            "M85,66 L165,66 L165,78 L85,78 L85,66 Z M15,120 L85,120 L85,132 L15,132 L15,120 Z M15,157 L85,157 L85,169 L15,169 L15,157 Z M15,231 L85,231 L85,243 L15,243 L15,231 Z " +
                            "M15,194 L85,194 L85,206 L15,206 L15,194 Z M15,268 L85,268 L85,280 L15,280 L15,268 Z M205,66 L285,66 L285,78 L205,78 L205,66 Z M85,83 L135,83 L135,95 L85,95 L85,83 Z " +
                            "M205,83 L255,83 L255,95 L205,95 L205,83 Z M325,66 L405,66 L405,78 L325,78 L325,66 Z M325,83 L375,83 L375,95 L325,95 L325,83 Z M445,66 L525,66 L525,78 L445,78 L445,66 Z " +
                            "M445,83 L495,83 L495,95 L445,95 L445,83 Z M565,66 L645,66 L645,78 L565,78 L565,66 Z M565,83 L615,83 L615,95 L565,95 L565,83 Z M685,66 L765,66 L765,78 L685,78 L685,66 Z " +
                            "M685,83 L735,83 L735,95 L685,95 L685,83 Z M805,66 L885,66 L885,78 L805,78 L805,66 Z M805,83 L855,83 L855,95 L805,95 L805,83 Z M85,24 L165,24 L165,36 L85,36 L85,24 Z " +
                            "M25,40 C19.4771525,40 15,35.5228475 15,30 C15,24.4771525 19.4771525,20 25,20 C30.5228475,20 35,24.4771525 35,30 C35,35.5228475 30.5228475,40 25,40 Z " +
                            "M55,40 C49.4771525,40 45,35.5228475 45,30 C45,24.4771525 49.4771525,20 55,20 C60.5228475,20 65,24.4771525 65,30 C65,35.5228475 60.5228475,40 55,40 Z " +
                            "M719,14 L791,14 C793.209139,14 795,15.790861 795,18 L795,42 C795,44.209139 793.209139,46 791,46 L719,46 C716.790861,46 715,44.209139 715,42 L715,18 C715,15.790861 716.790861,14 719,14 Z " +
                            "M539,14 L611,14 C613.209139,14 615,15.790861 615,18 L615,42 C615,44.209139 613.209139,46 611,46 L539,46 C536.790861,46 535,44.209139 535,42 L535,18 C535,15.790861 536.790861,14 539,14 Z " +
                            "M809,14 L881,14 C883.209139,14 885,15.790861 885,18 L885,42 C885,44.209139 883.209139,46 881,46 L809,46 C806.790861,46 805,44.209139 805,42 L805,18 C805,15.790861 806.790861,14 809,14 Z " +
                            "M629,14 L701,14 C703.209139,14 705,15.790861 705,18 L705,42 C705,44.209139 703.209139,46 701,46 L629,46 C626.790861,46 625,44.209139 625,42 L625,18 C625,15.790861 626.790861,14 629,14 Z " +
                            "M215,120 L295,120 L295,162 L215,162 L215,120 Z M325,194 L405,194 L405,236 L325,236 L325,194 Z M565,194 L645,194 L645,236 L565,236 L565,194 Z M805,259 L885,259 L885,301 L805,301 L805,259 Z " +
                            "M445,120 L525,120 L525,162 L445,162 L445,120 Z M685,120 L765,120 L765,162 L685,162 L685,120 Z" +
                            "\" id=\"Combined-Shape\" fill=\"url(#linearGradient-1)\"></path></g></svg></div>");
                    }

                    // The spinner is rendered unconditionally, so SpinnerRef is assigned after the
                    // first render whatever the view settings are.
                    contentBuilder.OpenComponent<SfSpinner>(17);
                    contentBuilder.AddComponentReferenceCapture(18, reference => SpinnerRef = (SfSpinner)reference);
                    contentBuilder.CloseComponent();

                    // The header needs ShowHeaderBar plus non-null ScheduleViews and
                    // ActiveViewOptions. If any of these is missing, HeaderRef is never assigned
                    // by this render.
                    if (ShowHeaderBar && ScheduleViews != null && ActiveViewOptions != null)
                    {
                        contentBuilder.OpenElement(19, "div");
                        contentBuilder.AddAttribute(20, "class", "e-schedule-toolbar-container");
                        contentBuilder.OpenComponent<HeaderRenderer<TValue>>(21);
                        contentBuilder.AddComponentReferenceCapture(22, reference => HeaderRef = (HeaderRenderer<TValue>)reference);
                        contentBuilder.CloseComponent();
                        contentBuilder.CloseElement();
                    }

                    // The resource toolbar requires adaptive grouping, at least one group resource
                    // and a current view other than MonthAgenda. With Resources null or of length
                    // 0 it is skipped.
                    if (UIStateValues.IsGroupAdaptive && ActiveViewOptions != null && (ActiveViewOptions.Group.Resources != null && ActiveViewOptions.Group.Resources.Length != 0 && CurrentView != View.MonthAgenda))
                    {
                        contentBuilder.OpenComponent<Syncfusion.Blazor.Schedule.Internal.ResourceToolbar<TValue>>(23);
                        contentBuilder.CloseComponent();
                    }

                    // When EnableTooltip is false, EventTooltipRef is not assigned by this render,
                    // which is why disposal checks it for null before closing it.
                    if (EventSettings.EnableTooltip)
                    {
                        contentBuilder.OpenComponent<EventTooltip<TValue>>(24);
                        contentBuilder.AddComponentReferenceCapture(25, reference => EventTooltipRef = (EventTooltip<TValue>)reference);
                        contentBuilder.CloseComponent();
                    }

                    // The resource header tooltip exists only when the active view's group defines
                    // a HeaderTooltipTemplate; otherwise ResourceTooltipRef stays unassigned.
                    if (ActiveViewOptions != null && ActiveViewOptions.Group.HeaderTooltipTemplate != null)
                    {
                        contentBuilder.OpenComponent<ResourceHeaderTooltip<TValue>>(26);
                        contentBuilder.AddComponentReferenceCapture(27, reference => ResourceTooltipRef = (ResourceHeaderTooltip<TValue>)reference);
                        contentBuilder.CloseComponent();
                    }

                    // The table container is always emitted, even when no view can be chosen; it
                    // wraps both the chosen view and the adaptive resource sidebar.
                    contentBuilder.OpenElement(28, "div");
                    contentBuilder.AddAttribute(29, "class", "e-table-container");
                    if (ScheduleViews != null && ActiveViewOptions != null)
                    {
                        // The switch uses ViewName, not CurrentView. Several names share a
                        // component: Day, Week and WorkWeek use VerticalView; Month and
                        // MonthAgenda both use MonthView; and the three timeline day and week
                        // names use TimelineView. A value matching no case leaves the container
                        // empty.
                        switch (ViewName)
                        {
                            case View.Day:
                            case View.Week:
                            case View.WorkWeek:
                                contentBuilder.OpenComponent<Syncfusion.Blazor.Schedule.Internal.VerticalView<TValue>>(30);
                                contentBuilder.AddComponentParameter(31, "ActiveViewOptions", ActiveViewOptions);
                                contentBuilder.CloseComponent();
                                break;

                            case View.Month:
                                contentBuilder.OpenComponent<Syncfusion.Blazor.Schedule.Internal.MonthView<TValue>>(32);
                                contentBuilder.AddComponentParameter(33, "ActiveViewOptions", ActiveViewOptions);
                                contentBuilder.CloseComponent();
                                break;

                            case View.Agenda:
                                contentBuilder.OpenComponent<Syncfusion.Blazor.Schedule.Internal.AgendaView<TValue>>(34);
                                contentBuilder.AddComponentParameter(35, "ActiveViewOptions", ActiveViewOptions);
                                contentBuilder.CloseComponent();
                                break;

                            case View.MonthAgenda:
                                contentBuilder.OpenComponent<Syncfusion.Blazor.Schedule.Internal.MonthView<TValue>>(36);
                                contentBuilder.AddComponentParameter(37, "ActiveViewOptions", ActiveViewOptions);
                                contentBuilder.CloseComponent();
                                break;

                            case View.TimelineMonth:
                                contentBuilder.OpenComponent<Syncfusion.Blazor.Schedule.Internal.TimelineMonthView<TValue>>(38);
                                contentBuilder.AddComponentParameter(39, "ActiveViewOptions", ActiveViewOptions);
                                contentBuilder.CloseComponent();
                                break;

                            case View.TimelineDay:
                            case View.TimelineWeek:
                            case View.TimelineWorkWeek:
                                contentBuilder.OpenComponent<Syncfusion.Blazor.Schedule.Internal.TimelineView<TValue>>(40);
                                contentBuilder.AddComponentParameter(41, "ActiveViewOptions", ActiveViewOptions);
                                contentBuilder.CloseComponent();
                                break;

                            case View.Year:
                                contentBuilder.OpenComponent<Syncfusion.Blazor.Schedule.Internal.Year<TValue>>(42);
                                contentBuilder.AddComponentParameter(43, "ActiveViewOptions", ActiveViewOptions);
                                contentBuilder.CloseComponent();
                                break;

                            case View.TimelineYear:
                                contentBuilder.OpenComponent<Syncfusion.Blazor.Schedule.Internal.TimelineYear<TValue>>(44);
                                contentBuilder.AddComponentParameter(45, "ActiveViewOptions", ActiveViewOptions);
                                contentBuilder.CloseComponent();
                                break;
                        }
                    }

                    // Unlike the resource toolbar, the sidebar does not exclude MonthAgenda. It
                    // appears whenever adaptive grouping is on and there is at least one group
                    // resource.
                    if (UIStateValues.IsGroupAdaptive && ActiveViewOptions != null && ActiveViewOptions.Group.Resources != null && ActiveViewOptions.Group.Resources.Length != 0)
                    {
                        contentBuilder.OpenComponent<ResourceSidebar<TValue>>(46);
                        contentBuilder.AddComponentReferenceCapture(47, reference => ResourceSidebarRef = (ResourceSidebar<TValue>)reference);
                        contentBuilder.CloseComponent();
                    }

                    contentBuilder.CloseElement();

                    // The editor window, alert window and popups depend on the same two conditions
                    // as the view. Without them, EditorWindowRef, AlertWindowRef, QuickPopupRef
                    // and MoreEventPopupRef are not assigned by this render.
                    if (ScheduleViews != null && ActiveViewOptions != null)
                    {
                        contentBuilder.OpenComponent<EditorWindow<TValue>>(48);
                        contentBuilder.AddComponentParameter(49, "ActiveViewOptions", ActiveViewOptions);
                        contentBuilder.AddComponentReferenceCapture(50, reference => EditorWindowRef = (EditorWindow<TValue>)reference);
                        contentBuilder.CloseComponent();
                        // Literal whitespace between the editor window and the alert window in the
                        // rendered output.
                        contentBuilder.AddMarkupContent(51, "\r\n            ");
                        contentBuilder.OpenComponent<Syncfusion.Blazor.Schedule.Internal.AlertWindow<TValue>>(52);
                        contentBuilder.AddComponentParameter(53, "ActiveViewOptions", ActiveViewOptions);
                        contentBuilder.AddComponentReferenceCapture(54, reference => AlertWindowRef = (Syncfusion.Blazor.Schedule.Internal.AlertWindow<TValue>)reference);
                        contentBuilder.CloseComponent();
                        // The quick popup's wrapper starts with the e-popup-close class and is
                        // rendered only when ShowQuickInfo is true.
                        if (ShowQuickInfo)
                        {
                            contentBuilder.OpenElement(55, "div");
                            contentBuilder.AddAttribute(56, "class", "e-quick-popup-wrapper e-lib e-popup e-popup-close");
                            contentBuilder.OpenComponent<QuickPopup<TValue>>(57);
                            contentBuilder.AddComponentParameter(58, "ActiveViewOptions", ActiveViewOptions);
                            contentBuilder.AddComponentReferenceCapture(59, reference => QuickPopupRef = (QuickPopup<TValue>)reference);
                            contentBuilder.CloseComponent();
                            contentBuilder.CloseElement();
                        }

                        // The class list for the more-events popup wrapper; the e-device class is
                        // appended only in adaptive mode.
                        var additionalClass = "e-more-popup-wrapper e-lib e-popup e-popup-close";
                        if (IsAdaptive)
                        {
                            additionalClass += " e-device";
                        }

                        // The more-events popup is rendered whenever the editor window is,
                        // whatever ShowQuickInfo is set to.
                        contentBuilder.OpenElement(60, "div");
                        contentBuilder.AddAttribute(61, "class", additionalClass);
                        contentBuilder.OpenComponent<MoreEventPopup<TValue>>(62);
                        contentBuilder.AddComponentReferenceCapture(63, reference => MoreEventPopupRef = (MoreEventPopup<TValue>)reference);
                        contentBuilder.CloseComponent();
                        contentBuilder.CloseElement();
                    }
                }));
                // These closing calls end the cascading value, the root div and the license
                // provider, in the reverse of their opening order, which keeps the render tree
                // balanced.
                licenseBuilder.CloseComponent();
                licenseBuilder.CloseElement();
            }));
            __builder.CloseComponent();
        }

        /// <summary>
        /// The outcome depends on whether the alert window was rendered. If it was, the alert
        /// window's confirm task is returned. If it was not, for example because ActiveViewOptions
        /// was null at render time, an already completed task with false is returned, so callers
        /// can always await a result.
        /// </summary>
        internal Task<bool> RequestWebMcpConfirmationAsync(string command, string prompt)
        {
            if (AlertWindowRef != null)
            {
                return AlertWindowRef.ShowWebMcpConfirmAsync(command, prompt);
            }

            return Task.FromResult(false);
        }

        /// <summary>
        /// Closes the open tooltips and releases the resources of the component.
        /// </summary>
        private async Task DisposeComponentAsync(Task task)
        {
            // Only the tooltip closing is guarded, because those calls may need a live connection
            // to the browser.
            try
            {
                // Closed only when the tooltip was rendered, since EventTooltipRef stays
                // unassigned while EnableTooltip is false.
                if (EventTooltipRef != null)
                {
                    await EventTooltipRef.Close().ConfigureAwait(true);
                }

                if (ResourceTooltipRef != null)
                {
                    // If this call or the event tooltip close throws JSDisconnectedException, the
                    // exception is caught and the rest of disposal still runs.
                    await ResourceTooltipRef.CloseAsync().ConfigureAwait(true);
                }

            }
            catch (JSDisconnectedException)
            {
                // Component disposed
            }
            // Runs after both tooltips are closed or their closing has failed. The base disposal
            // therefore happens whether or not the connection to the browser is still alive.
            base.ComponentDispose();
            // The destroyed callback is raised only when one is bound, and only after the base
            // disposal has completed.
            if (Delegates?.Destroyed.HasDelegate == true)
            {
                await Delegates.Destroyed.InvokeAsync(null).ConfigureAwait(true);
            }

            // The last step releases the per-instance window state registered under dataId, the
            // same identifier generated when the instance was created.
            await WindowInstanceDispose(dataId).ConfigureAwait(true);
        }

        /// <summary>
        /// Refreshes the layout of the scheduler.
        /// </summary>
        private Task RefreshLayout<T>()
        {
            // The type parameter is not used; the call always forwards to RefreshLayout with true.
            return this.RefreshLayout(true);
        }
    }
}
