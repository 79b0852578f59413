using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Internal;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Syncfusion.Blazor.Schedule.Internal;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents the individual view options in the Schedule component.
    /// </summary>
    public class ScheduleView : SfDataBoundComponent
    {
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
        private int? virtualResourceCount;

        /// <summary>
        /// Specifies the child component of Sf Schedule block for adding views using custom tags in Razor files.
        /// </summary>
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        [CascadingParameter]
        private ScheduleViews Parent { get; set; }

        [CascadingParameter]
        private ISchedule BaseParent { get; set; }


        internal void UpdateChildProperties(string key, object value)
        {
            if (key == "TimeScale")
            {
                ScheduleViewTimeScale viewTimeScale = value != null ? (ScheduleViewTimeScale)value : new ScheduleViewTimeScale();
                ScheduleViewTimeScale = viewTimeScale;
            }

            else if (key == "ScheduleGroup")
            {
                ScheduleViewGroup viewGroup = value != null ? (ScheduleViewGroup)value : new ScheduleViewGroup();
                ScheduleViewGroup = viewGroup;
            }

            SfBaseUtils.UpdateDictionary(key, value, DirectParameters);
        }

        /// <summary>
        /// If it is set to true, the Scheduler will render appointments only on scrolling inside the Scheduler.
        /// </summary>
        /// <default>false</default>
        [Parameter]
        public bool AllowVirtualScrolling { get; set; }

        /// <summary>
        /// If it is set to true, appointments will appear in multiple rows when there is an overlap between the appointments.
        /// </summary> 
        /// <default>true</default>
        [Parameter]
        public bool AllowOverlap { get; set; } = true;

        /// <summary>
        /// If it is set to true, a mask will be displayed on both sides of the top of the Scheduler during virtual scrolling.
        /// </summary>
        /// <default>false</default>
        [Parameter]
        public bool EnableVirtualMask { get; set; }

        /// <summary>
        /// If it is set to true, the appointments and resource header will load lazily as per scrolling.
        /// </summary>
        /// <default>false</default>
        [Parameter]
        public bool EnableLazyLoading { get; set; }

        /// <summary>
        /// Specifies the count of resources to be loaded for virtualization while grouping
        /// </summary>
        /// <default>null</default>
        [Parameter]
        public int? VirtualResourceCount { get; set; }

        /// <summary>
        /// Allows to customize the layout of the schedule work cells header.
        /// </summary>
        [Parameter]
        public RenderFragment<TemplateContext> CellHeaderTemplate { get; set; }

        /// <summary>
        /// Allows to customize the layout of the schedule work cells.
        /// </summary>
        [Parameter]
        public RenderFragment<TemplateContext> CellTemplate { get; set; }

        /// <summary>
        /// The date format to customize the display format of the date-time content inside the editor fields.
        /// We can use any combinations of the following characters:
        /// <para>
        /// d  -   Displays the date as numeral without leading zeroes (1–9).<br />
        /// dd -   Displays the date as numeral with leading zeroes (01–09).<br />
        /// ddd -  Displays the day as abbreviated name (Sun–Sat).<br />
        /// dddd - Displays the day as full name (Sunday–Saturday).<br />
        /// f  -   Displays the tenths of a second in a date and time value.<br />
        /// ff -   Displays the hundredths of a second in a date and time value.<br />
        /// fff -  Displays the milliseconds in a date and time value.<br />
        /// F  -   Displays the tenths of a second in a date and time value.<br />
        /// FF -   Displays the hundredths of a second in a date and time value.<br />
        /// FFF -  Displays the milliseconds in a date and time value.<br />
        /// g  -   Displays the time as A.D.<br />
        /// gg -   Displays the time as A.D.<br />
        /// h  -   Displays the hour as numeral without leading zeroes (1–12).<br />
        /// hh -   Displays the hour as numeral with leading zeroes (01–12).<br />
        /// H  -   Displays the hour as numeral without leading zeroes (0–23).<br />
        /// HH -   Displays the hour as numeral with leading zeroes (00–23).<br />
        /// m  -   Displays the minute as numeral without leading zeroes (0–59).<br />
        /// mm -   Displays the minute as numeral with leading zeroes (00–59).<br />
        /// M  -   Displays the month as numeral without leading zeroes (1–12).<br />
        /// MM -   Displays the month as numeral with leading zeroes (01–12).<br />
        /// MMM -  Displays the month as abbreviated name (Jan–Dec).<br />
        /// MMMM - Displays the month as full name (January–December).<br />
        /// s  -   Displays the seconds as numeral without leading zeroes (0–59).<br />
        /// ss -   Displays the seconds as numeral with leading zeroes (00–59).<br />
        /// tt -   Displays the A.M/P.M designator.<br />
        /// y  -   Displays the year as numeral without leading zeroes (0–9).<br />
        /// yy -   Displays the year as numeral, with leading zeroes (00–99).<br />
        /// yyy -  Displays the year as numeral, with leading zeroes (000–999).
        /// </para>
        /// </summary>
        /// <default>null</default>
        [Parameter]
        public string DateFormat { get; set; }

        /// <summary>
        /// Allows to customize the layout of the toolbar actionsheet header.
        /// </summary>
        [Parameter]
        public RenderFragment<DateRangeTemplateContext> DateRangeTemplate { get; set; }

        /// <summary>
        /// Allows to customize the layout of the work cells date content present in the schedule’s heading part.
        /// </summary>
        [Parameter]
        public RenderFragment<TemplateContext> DateHeaderTemplate { get; set; }

        /// <summary>
        /// Allows to customize the layout of the work cells day content present in the schedule’s heading part.
        /// </summary>
        [Parameter]
        public RenderFragment<TemplateContext> DayHeaderTemplate { get; set; }

        /// <summary>
        /// Allows to customize the layout of the header indent
        /// </summary>
        [Parameter]
        public RenderFragment<TemplateContext> HeaderIndentTemplate { get; set; }

        /// <summary>
        /// Represents the display name of the view.
        /// </summary>
        [Parameter]
        public string DisplayName { get; set; }

        /// <summary>
        /// Allows to create an embedded template for the event content.
        /// </summary>
        [Parameter]
        public RenderFragment<object> EventTemplate { get; set; }

        /// <summary>
        /// Specifies the first day of the week.
        /// </summary>
        /// <default>0</default>
        [Parameter]
        public int FirstDayOfWeek { get; set; }

        /// <summary>
        /// Specifies the first month of the year shown in the view.
        /// </summary>
        /// <default>1</default>
        [Parameter]
        public int FirstMonthOfYear { get; set; } = 1;

        /// <summary>
        /// Specifies the number of weeks to display when MonthViewType is Week.
        /// </summary>
        [Parameter]
        public int NumberOfWeeks { get; set; }

        /// <summary>
        /// Specifies the number of the time length to be scaled.
        /// </summary>
        /// <default> 1 </default>
        [Parameter]
        public int Interval { get; set; } = 1;

        /// <summary>
        /// DisplayDate option of view can set specific initial date for the scheduler.
        /// If this property is not set, the Scheduler automatically sets the current date instead.
        /// </summary>
        [Parameter]
        public DateTime? DisplayDate { get; set; }

        internal ScheduleViewGroup ScheduleViewGroup { get; set; }

        /// <summary>
        /// Allows to change the header elements time notations to any desired string.
        /// </summary>
        [Parameter]
        public List<HeaderRowsModel> HeaderRows { get; set; }

        /// <summary>
        /// Specifies whether the view IsSelected or not (false by default).
        /// </summary>
        /// <default>false</default>
        [Parameter]
        public bool IsSelected { get; set; }

        /// <summary>
        /// Allows to customize the layout of the month header.
        /// </summary>
        [Parameter]
        public RenderFragment<TemplateContext> MonthHeaderTemplate { get; set; }

        /// <summary>
        /// Specifies the current view type of the component (Day by default).
        /// </summary>
        /// <default>Day</default>
        [Parameter]
        public View Option { get; set; }

        /// <summary>
        /// Specifies the orientation of the resource header.
        /// </summary>
        /// <default>Horizontal</default>
        [Parameter]
        public Orientation Orientation { get; set; } = Orientation.Horizontal;

        /// <summary>
        /// If it is set to true, the component becomes readonly and the editor window and quick info dialog will not show.
        /// In this mode the user cannot drag and resize as well as edit the events.
        /// </summary>
        /// <default>false</default>
        [Parameter]
        public bool Readonly { get; set; }

        /// <summary>
        /// Allows the customization by adding a template to the resource header content.
        /// </summary>
        [Parameter]
        public RenderFragment<TemplateContext> ResourceHeaderTemplate { get; set; }

        /// <summary>
        /// ShowWeekNumber toggles the visibility of week numbers in the schedule month and year header cells.
        /// </summary>
        /// <default>false</default>
        [Parameter]
        public bool ShowWeekNumber { get; set; }

        /// <summary>
        /// If it is set to false, the Schedule weekend dates will be hidden (true by default).
        /// </summary>
        /// <default>true</default>
        [Parameter]
        public bool ShowWeekend { get; set; } = true;

        /// <summary>
        /// Specifies the start hour of Schedule.
        /// </summary>
        /// <default>"00:00"</default>
        [Parameter]
        public string StartHour { get; set; } = "00:00";

        /// <summary>
        /// Specifies the end hour of Schedule.
        /// </summary>
        /// <default>"24:00"</default>
        [Parameter]
        public string EndHour { get; set; } = "24:00";

        internal ScheduleViewTimeScale ScheduleViewTimeScale { get; set; }

        /// <summary>
        /// Specifies the count of the events to be displayed in timeline week/work week/month agenda view per resource.
        /// </summary>
        /// <default>1</default>
        [Parameter]
        public int MaxEventsPerRow { get; set; } = 1;

        /// <summary>
        /// Allows to change the working days of the week.
        /// </summary>
        [Parameter]
        public int[] WorkDays { get; set; }

        /// <summary>
        /// Specifies the number of months to display via a vertical scroll in Month View.
        /// </summary>
        /// <default>12</default>
        [Parameter]
        public int MonthsCount { get; set; } = 12;

        /// <inheritdoc/>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            Parent.UpdateChildProperty(this);
            allowVirtualScrolling = AllowVirtualScrolling;
            allowOverlap = AllowOverlap;
            dateFormat = DateFormat;
            displayName = DisplayName;
            endHour = EndHour;
            firstDayOfWeek = FirstDayOfWeek;
            firstMonthOfYear = FirstMonthOfYear;
            interval = Interval;
            isSelected = IsSelected;
            option = Option;
            orientation = Orientation;
            isReadonly = Readonly;
            showWeekNumber = ShowWeekNumber;
            showWeekend = ShowWeekend;
            startHour = StartHour;
            workDays = WorkDays;
            maxEventsPerRow = MaxEventsPerRow;
            monthsCount = MonthsCount;
            virtualResourceCount = VirtualResourceCount;
            if (Option == BaseParent.CurrentView || IsSelected)
            {
                if (ChildContent == null)
                {
                    int oldIndex = BaseParent.ScheduleViews.IndexOf(this);
                    BaseParent.SetViewIndex();
                    if (oldIndex == BaseParent.ViewIndex)
                    {
                        BaseParent.SetActiveView(this);
                    }
                }
            }

            await BaseParent.CallStateHasChanged();
        }

        /// <inheritdoc/>
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            allowVirtualScrolling = NotifyPropertyChanges(nameof(this.AllowVirtualScrolling), this.AllowVirtualScrolling, allowVirtualScrolling);
            dateFormat = NotifyPropertyChanges(nameof(this.DateFormat), this.DateFormat, dateFormat);
            displayName = NotifyPropertyChanges(nameof(this.DisplayName), this.DisplayName, displayName);
            allowOverlap = NotifyPropertyChanges(nameof(this.AllowOverlap), this.AllowOverlap, allowOverlap);
            endHour = NotifyPropertyChanges(nameof(this.EndHour), this.EndHour, endHour);
            firstDayOfWeek = NotifyPropertyChanges(nameof(this.FirstDayOfWeek), this.FirstDayOfWeek, firstDayOfWeek);
            firstMonthOfYear = NotifyPropertyChanges(nameof(this.FirstMonthOfYear), this.FirstMonthOfYear, firstMonthOfYear);
            interval = NotifyPropertyChanges(nameof(this.Interval), this.Interval, interval);
            isSelected = NotifyPropertyChanges(nameof(this.IsSelected), this.IsSelected, isSelected);
            option = NotifyPropertyChanges(nameof(this.Option), this.Option, option);
            orientation = NotifyPropertyChanges(nameof(this.Orientation), this.Orientation, orientation);
            isReadonly = NotifyPropertyChanges(nameof(this.Readonly), this.Readonly, isReadonly);
            showWeekNumber = NotifyPropertyChanges(nameof(this.ShowWeekNumber), this.ShowWeekNumber, showWeekNumber);
            showWeekend = NotifyPropertyChanges(nameof(this.ShowWeekend), this.ShowWeekend, showWeekend);
            startHour = NotifyPropertyChanges(nameof(this.StartHour), this.StartHour, startHour);
            workDays = NotifyPropertyChanges(nameof(this.WorkDays), this.WorkDays, workDays);
            maxEventsPerRow = NotifyPropertyChanges(nameof(this.MaxEventsPerRow), this.MaxEventsPerRow, maxEventsPerRow);
            monthsCount = NotifyPropertyChanges(nameof(this.MonthsCount), this.MonthsCount, monthsCount);
            virtualResourceCount = NotifyPropertyChanges(nameof(this.VirtualResourceCount), this.VirtualResourceCount, virtualResourceCount);
            if (PropertyChanges.Count > 0)
            {
                foreach (KeyValuePair<string, object> keyValue in PropertyChanges)
                {
                    SfBaseUtils.UpdateDictionary(keyValue.Key, keyValue.Value, DirectParameters);
                }

                SfBaseUtils.UpdateDictionary(nameof(BaseParent.ScheduleViews), this, ((SfBaseComponent)BaseParent).PropertyChanges);
                PropertyChanges.Clear();
                await BaseParent.PropertyChanged();
            }
        }

        /// <inheritdoc/>
        internal override void ComponentDispose()
        {
            base.ComponentDispose();
            Parent = null;
            BaseParent = null;
            ChildContent = null;
        }

        /// <inheritdoc/>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<ScheduleView>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(childBuilder => childBuilder.AddContent(4, ChildContent)));
            builder.CloseComponent();
        }
    }
}
