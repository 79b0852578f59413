/*
 * Describes one calendar view, chosen by Option, together with its settings, and feeds them to the
 * scheduler. On initialization it joins the enclosing ScheduleViews list and copies each tracked
 * parameter into a private snapshot field. If it is the current or selected view and has no child
 * content, it asks the scheduler to make it active. On later parameter sets it compares parameters
 * with their snapshots, copies the changes into DirectParameters, posts itself under the
 * ScheduleViews key in the scheduler's PropertyChanges and calls PropertyChanged. Nested
 * components attach their settings through UpdateChildProperties.
 */
namespace Syncfusion.Blazor.Schedule
{
    using System;
    using System.Collections.Generic;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Threading.Tasks;
    using Syncfusion.Blazor.Events;
    using System.ComponentModel;
    using Syncfusion.Blazor;
    using Syncfusion.Blazor.Schedule.Internal;
    using Syncfusion.Blazor.Internal;
    using Syncfusion.Blazor.DropDowns;

    /// <summary>
    /// The Schedule ScheduleView control to specify view elements.
    /// </summary>
    /// <remarks>
    /// The `sfSchedule` requires at least one view to be defined. The available view options are:
    /// <list type="bullet">
    /// <item>Day: Displays events in a single day column with hourly time slots.</item>
    /// <item>Week: Displays events in a 7-day week column with hourly time slots.</item>
    /// <item>WorkWeek: Displays events in a work week column with hourly time slots.</item>
    /// <item>Month: Displays events in a monthly view with date cells.</item>
    /// <item>Agenda: Displays events in a list format.</item>
    /// <item>MonthAgenda: Displays events in a monthly view with an agenda-style list of events.</item>
    /// <item>TimelineDay: Displays events in a single day column with hourly time slots along a horizontal timeline.</item>
    /// <item>TimelineWeek: Displays events in a 7-day timeline column with hourly time slots along a horizontal timeline.</item>
    /// <item>TimelineWorkWeek: Displays events in a work week timeline column with hourly time slots along a horizontal timeline.</item>
    /// <item>TimelineMonth: Displays events in a monthly timeline view with date cells.</item>
    /// <item>TimelineYear: Displays events in a monthly timeline view for the entire year.</item>
    /// </list>
    /// </remarks>
    public class ScheduleView : SfDataBoundComponent
    {
        /// <summary>
        /// Snapshots of the tracked parameters, taken at initialization and refreshed on each
        /// parameter set. OnParametersSetAsync compares each parameter with its snapshot to find
        /// changes. EnableVirtualMask, EnableLazyLoading, NumberOfWeeks, DisplayDate, HeaderRows
        /// and the templates have no snapshot, so changing only those reports no change from here.
        /// </summary>
        private bool allowVirtualScrolling;
        private bool allowOverlap;
        private string dateFormat;
        private string displayName;
        private string endHour;
        private int firstDayOfWeek;
        private int firstMonthOfYear;
        private int interval;
        private bool isSelected;
        private View option;
        private Orientation orientation;
        private bool isReadonly;
        private bool showWeekNumber;
        private bool showWeekend;
        private string startHour;
        private int[] workDays;
        private int maxEventsPerRow;
        private int monthsCount;
        /// <summary>
        /// Nullable to match VirtualResourceCount, so an unset value (null) and 0 stay distinct.
        /// </summary>
        private int? virtualResourceCount;
        private int maxEventStack;

        /// <summary>
        /// The enclosing views container. Initialization uses it without a null check, so this
        /// component only works nested inside ScheduleViews.
        /// </summary>
        [CascadingParameter]
        private ScheduleViews Parent { get; set; }

        /// <summary>
        /// The scheduler, cascaded as ISchedule. It supplies CurrentView, the ScheduleViews list,
        /// ViewIndex and activation, and it receives re-render and change notifications.
        /// </summary>
        [CascadingParameter]
        private ISchedule BaseParent { get; set; }

        /// <summary>
        /// Specifies the child content for rendering.
        /// </summary>
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        /// <summary>
        /// Specifies whether virtual scrolling is enabled.
        /// </summary>
        [Parameter]
        public bool AllowVirtualScrolling { get; set; }

        /// <summary>
        /// Specifies whether the virtual mask should be enabled.
        /// </summary>
        [Parameter]
        public bool EnableVirtualMask { get; set; }

        /// <summary>
        /// Specifies whether lazy loading of resources is enabled.
        /// </summary>
        [Parameter]
        public bool EnableLazyLoading { get; set; }

        /// <summary>
        /// Specifies the number of resources to load in virtual scrolling.
        /// </summary>
        [Parameter]
        public int? VirtualResourceCount { get; set; }

        /// <summary>
        /// Specifies whether overlapping of events is allowed.
        /// </summary>
        /// <value>The default value is `true`.</value>
        [Parameter]
        public bool AllowOverlap { get; set; } = true;

        /// <summary>
        /// Specify the CellHeader template of the Schedule.
        /// </summary>
        [Parameter]
        public RenderFragment<TemplateContext> CellHeaderTemplate { get; set; }

        /// <summary>
        /// Specify the Cell template of the Schedule.
        /// </summary>
        [Parameter]
        public RenderFragment<TemplateContext> CellTemplate { get; set; }

        /// <summary>
        /// Represents the current date and time format based on the locale. For example, the date format in the en-US locale is "dd/MM/yyyy", and the time format is "hh:mm a".
        /// </summary>
        [Parameter]
        public string DateFormat { get; set; }

        /// <summary>
        /// A template for displaying the date range in the scheduler. If not specified, the date range is displayed based on the current view.
        /// </summary>
        [Parameter]
        public RenderFragment<DateRangeTemplateContext> DateRangeTemplate { get; set; }

        /// <summary>
        /// Represents the Date Header Template of the Schedule.
        /// </summary>
        [Parameter]
        public RenderFragment<TemplateContext> DateHeaderTemplate { get; set; }

        /// <summary>
        /// Represents the Day Header Template of the Schedule.
        /// </summary>
        [Parameter]
        public RenderFragment<TemplateContext> DayHeaderTemplate { get; set; }

        /// <summary>
        /// Represents the Header Indent Template of the Schedule.
        /// </summary>
        [Parameter]
        public RenderFragment<TemplateContext> HeaderIndentTemplate { get; set; }

        /// <summary>
        /// Specifies the custom display name for a view. If it is not specified, the default display name will be used, such as Day, Week, WorkWeek, Month, Agenda, MonthAgenda, TimelineDay, TimelineWeek, TimelineWorkWeek, TimelineMonth, TimelineYear.
        /// </summary>
        [Parameter]
        public string DisplayName { get; set; }

        /// <summary>
        /// Specifies the end hour of the time range displayed in the view.
        /// </summary>
        /// <value>The default value is `24:00`.</value>
        [Parameter]
        public string EndHour { get; set; } = "24:00";

        /// <summary>
        /// A template for rendering events.
        /// </summary>
        [Parameter]
        public RenderFragment<object> EventTemplate { get; set; }

        /// <summary>
        /// Specifies the first day of the week. If it is not set, the default first day of the week is determined by the current locale.
        /// </summary>
        [Parameter]
        public int FirstDayOfWeek { get; set; }

        /// <summary>
        /// Specifies the first month of the year to be displayed.
        /// </summary>
        /// <value>The default value is `1`.</value>
        [Parameter]
        public int FirstMonthOfYear { get; set; } = 1;

        /// <summary>
        /// Specifies the number of weeks to be displayed in the month view.
        /// </summary>
        [Parameter]
        public int NumberOfWeeks { get; set; }

        /// <summary>
        /// Specifies the date to show on the Schedule when rendering.
        /// </summary>
        /// <remarks>The default display date will be the current date.</remarks>
        [Parameter]
        public DateTime? DisplayDate { get; set; }

        /// <summary>
        /// Set through UpdateChildProperties under the ScheduleGroup key, which a nested
        /// ScheduleViewGroup calls during its initialization. It stays null until a group is
        /// reported.
        /// </summary>
        internal ScheduleViewGroup ScheduleViewGroup { get; set; }

        /// <summary>
        /// Specifies the header rows to be displayed in the Schedule.
        /// </summary>
        [Parameter]
        public List<HeaderRowsModel> HeaderRows { get; set; }

        /// <summary>
        /// Specifies the number of days, weeks or months to be displayed in the view.
        /// </summary>
        /// <value>The default value is `1`.</value>
        [Parameter]
        public int Interval { get; set; } = 1;

        /// <summary>
        /// Specifies whether this view will be shown as the active view when the Schedule initially loads.
        /// </summary>
        [Parameter]
        public bool IsSelected { get; set; }

        /// <summary>
        /// Specifies the maximum number of events to be displayed per row.
        /// </summary>
        /// <value>The default value is `1`.</value>
        [Parameter]
        public int MaxEventsPerRow { get; set; } = 1;

        /// <summary>
        /// Specifies the Month Header Template of the Schedule.
        /// </summary>
        [Parameter]
        public RenderFragment<TemplateContext> MonthHeaderTemplate { get; set; }

        /// <summary>
        /// Specifies the number of months to be displayed.
        /// </summary>
        /// <value>The default value is `12`.</value>
        [Parameter]
        public int MonthsCount { get; set; } = 12;

        /// <summary>
        /// Specifies the option to be used to display as a view in the Schedule.
        /// </summary>
        [Parameter]
        public View Option { get; set; }

        /// <summary>
        /// Specifies the orientation of the view.
        /// </summary>
        /// <value>The default value is `Horizontal`.</value>
        [Parameter]
        public Orientation Orientation { get; set; } = Orientation.Horizontal;

        /// <summary>
        /// Specifies whether adding, and deleting of events are restricted in the Schedule.
        /// </summary>
        /// <value>The default value is `false`.</value>
        [Parameter]
        public bool Readonly { get; set; }

        /// <summary>
        /// Specifies the Resource Header Template of the Schedule.
        /// </summary>
        [Parameter]
        public RenderFragment<TemplateContext> ResourceHeaderTemplate { get; set; }

        /// <summary>
        /// Specifies whether the week number of the year should be shown on the Day, Week, WorkWeek, TimelineDay, TimelineWeek and TimelineWorkWeek.
        /// </summary>
        [Parameter]
        public bool ShowWeekNumber { get; set; }

        /// <summary>
        /// Specifies whether the weekend days are shown in the view.
        /// </summary>
        /// <value>The default value is `true`.</value>
        [Parameter]
        public bool ShowWeekend { get; set; } = true;

        /// <summary>
        /// Specifies the start hour of the time range displayed in the view.
        /// </summary>
        /// <value>The default value is `00:00`.</value>
        [Parameter]
        public string StartHour { get; set; } = "00:00";

        /// <summary>
        /// Set only through UpdateChildProperties under the TimeScale key. It stays null until that
        /// key is reported.
        /// </summary>
        internal ScheduleViewTimeScale ScheduleViewTimeScale { get; set; }

        /// <summary>
        /// Specifies the work days of the week to be displayed in the Schedule.
        /// </summary>
        /// <value>By default, the Schedule displays the work days of the week from Monday to Friday based on the first day of the week.<list type="bullet">
        /// <item><see cref="DayOfWeek.Sunday"/> = 0</item>
        /// <item><see cref="DayOfWeek.Monday"/> = 1</item>
        /// <item><see cref="DayOfWeek.Tuesday"/> = 2</item>
        /// <item><see cref="DayOfWeek.Wednesday"/> = 3</item>
        /// <item><see cref="DayOfWeek.Thursday"/> = 4</item>
        /// <item><see cref="DayOfWeek.Friday"/> = 5</item>
        /// <item><see cref="DayOfWeek.Saturday"/> = 6</item>
        /// </list>
        /// </value>
        [Parameter]
        public int[] WorkDays { get; set; }

        /// <summary>
        /// Gets or sets the number of events to display in each row stack.
        /// </summary>
        /// <remarks>
        /// Use this property to control the density of event rows in the schedule view.
        /// Increasing this value allows more events to be shown in a single row, while
        /// decreasing it increases the number of rows used. This setting applies to all
        /// schedule views and affects automatic row height calculation.
        /// </remarks>
        [Parameter]
        public int MaxEventStack { get; set; }

        /// <summary>
        /// Entry point for nested components to attach their settings. The two known keys are cast
        /// to their typed properties. A null value is replaced with a new default instance, so
        /// these properties are never null once a key has been reported. Every key, including those
        /// two, is also passed to SfBaseUtils.UpdateDictionary for DirectParameters, with the value
        /// exactly as given rather than the substituted default.
        /// </summary>
        internal void UpdateChildProperties(string key, object value)
        {
            switch (key)
            {
                case "TimeScale":
                    // A value of any other type makes the cast throw InvalidCastException before
                    // DirectParameters is touched.
                    ScheduleViewTimeScale = (ScheduleViewTimeScale)(value ?? new ScheduleViewTimeScale());
                    break;
                case "ScheduleGroup":
                    ScheduleViewGroup = (ScheduleViewGroup)(value ?? new ScheduleViewGroup());
                    break;
            }

            // Runs for unknown keys too, so other settings can reach DirectParameters without a
            // typed property here.
            SfBaseUtils.UpdateDictionary(key, value, DirectParameters);
        }

        /// <summary>
        /// Order matters in this method. The view registers with the container, snapshots are
        /// taken, activation is checked, and only then is the scheduler asked to re-render.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync().ConfigureAwait(true);
            // Appends this view to the list that ScheduleViews passed to the scheduler under the
            // ScheduleViews name. Sibling views therefore appear in the order they initialize.
            this.Parent.UpdateChildProperty(this);
            // Snapshots are taken after base initialization. Blazor calls OnParametersSetAsync
            // right after OnInitializedAsync, and that first pass finds every parameter equal to
            // its snapshot.
            this.allowVirtualScrolling = this.AllowVirtualScrolling;
            this.allowOverlap = this.AllowOverlap;
            this.dateFormat = this.DateFormat;
            this.displayName = this.DisplayName;
            this.endHour = this.EndHour;
            this.firstDayOfWeek = this.FirstDayOfWeek;
            this.firstMonthOfYear = this.FirstMonthOfYear;
            this.interval = this.Interval;
            this.isSelected = this.IsSelected;
            this.option = this.Option;
            this.orientation = this.Orientation;
            this.isReadonly = this.Readonly;
            this.showWeekNumber = this.ShowWeekNumber;
            this.showWeekend = this.ShowWeekend;
            this.startHour = this.StartHour;
            this.workDays = this.WorkDays;
            this.maxEventsPerRow = this.MaxEventsPerRow;
            this.maxEventStack = this.MaxEventStack;
            this.monthsCount = this.MonthsCount;
            this.virtualResourceCount = this.VirtualResourceCount;
            // A view qualifies when its Option equals the scheduler's CurrentView or it has
            // IsSelected set. Example: with Week then Month declared and CurrentView set to Month,
            // only Month qualifies here, and it becomes active only if its position in the
            // scheduler's ScheduleViews, 1, equals the ViewIndex that SetViewIndex produces.
            if (this.Option == this.BaseParent.CurrentView || this.IsSelected) {
                // Views with child content skip activation here. A nested ScheduleViewGroup runs
                // the same check itself and activates this view after adding its group settings.
                if (ChildContent == null) {
                    int activeIndex = this.BaseParent.ScheduleViews.IndexOf(this);
                    // ViewIndex is recomputed just before the comparison, so activation uses the
                    // index derived from the views registered at this point.
                    this.BaseParent.SetViewIndex();
                    if (activeIndex == this.BaseParent.ViewIndex) {
                        this.BaseParent.SetActiveView(this);
                    }
                }
            }

            // Usage events are sent through SchedulerTelemetryHelper: one for virtual scrolling
            // when it is enabled, and one named after the view Option on every initialization.
            if (this.AllowVirtualScrolling)
            {
                SchedulerTelemetryHelper.LogTelemetry(true, "VirtualScrolling");
            }
            SchedulerTelemetryHelper.LogTelemetry(true, this.Option.ToString());
            // Asks the scheduler to re-render so it shows the newly registered view and any change
            // of active view.
            await this.BaseParent.CallStateHasChanged().ConfigureAwait(true);
        }

        /// <summary>
        /// Each NotifyPropertyChanges call receives the current parameter and its snapshot, and its
        /// result is stored back as the snapshot. Differences show up in PropertyChanges, which is
        /// read below. A change to Option or IsSelected is reported like any other setting, and
        /// this method does not repeat the activation check from initialization.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync().ConfigureAwait(true);
            this.allowVirtualScrolling = NotifyPropertyChanges(nameof(this.AllowVirtualScrolling), this.AllowVirtualScrolling, this.allowVirtualScrolling);
            this.dateFormat = NotifyPropertyChanges(nameof(this.DateFormat), this.DateFormat, this.dateFormat);
            this.displayName = NotifyPropertyChanges(nameof(this.DisplayName), this.DisplayName, this.displayName);
            this.allowOverlap = NotifyPropertyChanges(nameof(this.AllowOverlap), this.AllowOverlap, this.allowOverlap);
            this.endHour = NotifyPropertyChanges(nameof(this.EndHour), this.EndHour, this.endHour);
            this.firstDayOfWeek = NotifyPropertyChanges(nameof(this.FirstDayOfWeek), this.FirstDayOfWeek, this.firstDayOfWeek);
            this.firstMonthOfYear = NotifyPropertyChanges(nameof(this.FirstMonthOfYear), this.FirstMonthOfYear, this.firstMonthOfYear);
            this.interval = NotifyPropertyChanges(nameof(this.Interval), this.Interval, this.interval);
            this.isSelected = NotifyPropertyChanges(nameof(this.IsSelected), this.IsSelected, this.isSelected);
            this.option = NotifyPropertyChanges(nameof(this.Option), this.Option, this.option);
            this.orientation = NotifyPropertyChanges(nameof(this.Orientation), this.Orientation, this.orientation);
            this.isReadonly = NotifyPropertyChanges(nameof(this.Readonly), this.Readonly, this.isReadonly);
            this.showWeekNumber = NotifyPropertyChanges(nameof(this.ShowWeekNumber), this.ShowWeekNumber, this.showWeekNumber);
            this.showWeekend = NotifyPropertyChanges(nameof(this.ShowWeekend), this.ShowWeekend, this.showWeekend);
            this.startHour = NotifyPropertyChanges(nameof(this.StartHour), this.StartHour, this.startHour);
            this.workDays = NotifyPropertyChanges(nameof(this.WorkDays), this.WorkDays, this.workDays);
            this.maxEventsPerRow = NotifyPropertyChanges(nameof(this.MaxEventsPerRow), this.MaxEventsPerRow, this.maxEventsPerRow);
            this.maxEventStack = NotifyPropertyChanges(nameof(this.MaxEventStack), this.MaxEventStack, this.maxEventStack);
            this.monthsCount = NotifyPropertyChanges(nameof(this.MonthsCount), this.MonthsCount, this.monthsCount);
            this.virtualResourceCount = NotifyPropertyChanges(nameof(this.VirtualResourceCount), this.VirtualResourceCount, this.virtualResourceCount);
            // Acts only when something changed. Each change is copied into this view's
            // DirectParameters, and the whole view is posted under the ScheduleViews key so the
            // scheduler can see which view changed.
            if (this.PropertyChanges.Count != 0) {
                foreach (KeyValuePair<string, object> item in this.PropertyChanges)
                {
                    SfBaseUtils.UpdateDictionary(item.Key, item.Value, this.DirectParameters);
                }

                // The cast requires the cascaded ISchedule to also be an SfBaseComponent.
                // Otherwise it throws InvalidCastException.
                SfBaseUtils.UpdateDictionary("ScheduleViews", this, ((SfBaseComponent)this.BaseParent).PropertyChanges);
                // Cleared before the scheduler is notified, so these changes are not copied again
                // on the next parameter set.
                this.PropertyChanges.Clear();
                await this.BaseParent.PropertyChanged().ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Releases the cascaded parents and child content after the base cleanup has run.
        /// </summary>
        internal override void ComponentDispose()
        {
            base.ComponentDispose();
            this.Parent = null;
            this.BaseParent = null;
            this.ChildContent = null;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Cascades this view with IsFixed, so nested components such as ScheduleViewGroup
            // receive it once as their Parent.
            builder.OpenComponent<CascadingValue<ScheduleView>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(childBuilder => childBuilder.AddContent(4, ChildContent)));
            builder.CloseComponent();
        }
    }
}
