using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Property that holds the calendar views
    /// </summary>
    public class ActiveView
    {
        /// <summary>
        /// Specifies whether allow virtual scrolling
        /// </summary>
        public bool AllowVirtualScrolling { get; set; }

        /// <summary>
        /// Specifies whether the events cannot be allowed to have overlapping
        /// </summary>
        public bool AllowOverlap { get; set; }

        /// <summary>
        /// Defines the template for cell header
        /// </summary>
        [JsonIgnore]
        public RenderFragment<TemplateContext> CellHeaderTemplate { get; set; }

        /// <summary>
        /// Defines the cell template
        /// </summary>
        [JsonIgnore]
        public RenderFragment<TemplateContext> CellTemplate { get; set; }

        /// <summary>
        /// Defines the date format for each view
        /// </summary>
        [JsonIgnore]
        public string DateFormat { get; set; }

        /// <summary>
        /// Defines the template for date range
        /// </summary>
        [JsonIgnore]
        public RenderFragment<DateRangeTemplateContext> DateRangeTemplate { get; set; }

        /// <summary>
        /// Defines the date header template
        /// </summary>
        [JsonIgnore]
        public RenderFragment<TemplateContext> DateHeaderTemplate { get; set; }

        /// <summary>
        /// Defines the template for day header
        /// </summary>
        [JsonIgnore]
        public RenderFragment<TemplateContext> DayHeaderTemplate { get; set; }

        /// <summary>
        /// Defines the template for month header
        /// </summary>
        [JsonIgnore]
        public RenderFragment<TemplateContext> MonthHeaderTemplate { get; set; }

        /// <summary>
        /// Defines the header indent template
        /// </summary>
        [JsonIgnore]
        public RenderFragment<TemplateContext> HeaderIndentTemplate { get; set; }

        /// <summary>
        /// Gets or sets an alternate name that can be used to customize the default view names that are being shown in the user
        /// interface.
        /// </summary>
        [JsonIgnore]
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the end hour to be shown in the active view.
        /// </summary>
        public string EndHour { get; set; }

        /// <summary>
        /// Applicable only to resource view. Shows the virtual scroll mask element while the new resources get data.
        /// </summary>
        public bool EnableVirtualMask { get; set; }

        /// <summary>
        /// Applicable only to resource view. Sets the resource count which needs to be rendered in view port.
        /// </summary>
        public int? VirtualResourceCount { get; set; }

        /// <summary>
        /// Defines the template to render the appointments or events in active view
        /// </summary>
        [JsonIgnore]
        public RenderFragment<object> EventTemplate { get; set; }

        /// <summary>
        /// Defines the template for the buffer time in appointments or events for Day, Week, WorkWeek and Month view.
        /// </summary>
        [JsonIgnore]
        public RenderFragment<object> BufferTemplate { get; set; }

        /// <summary>
        /// Gets or sets the first day of week number to be shown in the view.
        /// By Default, active view will consider first day of week from global culture.
        /// </summary>
        public int FirstDayOfWeek { get; set; }

        /// <summary>
        /// Gets or sets the number of weeks to be displayed in a month. The maximum and minimum number of weeks to be displayed
        /// are 6 and 1 respectively.
        /// It consist of values [ 1, 2, 3, 4, 5, 6 ].
        /// </summary>
        public int NumberOfWeeks { get; set; }

        /// <summary>
        /// Gets or sets the date value which denotes the date to be displayed on the initial rendering of schedule view.
        /// By default, it takes current date.
        /// </summary>
        public DateTime? DisplayDate { get; set; }

        /// <summary>
        /// Gets or sets the month name which needs to shown as the first month of the year view.
        /// </summary>
        public int FirstMonthOfYear { get; set; }

        /// <summary>
        /// Specifies the model for grouping appointments with resources.
        /// </summary>
        public Group Group { get; set; }

        /// <summary>
        /// Gets or sets the customized header rows for timeline view.
        /// </summary>
        public List<HeaderRowsModel> HeaderRows { get; set; }

        /// <summary>
        /// Gets or sets the interval value number which defines the number of views to be shown in the calendar.
        /// For example, it can be used to display “3 days” of view.
        /// </summary>
        public int Interval { get; set; }

        /// <summary>
        /// Gets or sets the maximum number of events shown in a single row a day cell of a month.
        /// </summary>
        public int MaxEventsPerRow { get; set; }

        /// <summary>
        /// Gets or sets the maximum number of events shown in a single day cell of a month.
        /// </summary>
        public int MaxEventStack { get; set; }

        /// <summary>
        /// Internally handling the view selection in case of multiple same named views.
        /// </summary>
        [JsonIgnore]
        public bool IsSelected { get; set; }

        /// <summary>
        /// Gets or sets the name of the view to be shown on initial Schedule loading.
        /// </summary>
        public View Option { get; set; }

        /// <summary>
        /// Gets or sets the orientation of the Day, Work Week, and Week views from horizontal (default) to vertical.
        /// </summary>
        public Orientation Orientation { get; set; }

        /// <summary>
        /// Specifies whether allow editing and deletion of events in the view.
        /// </summary>
        public bool Readonly { get; set; }

        /// <summary>
        /// Defines the template for resource header in timeline views
        /// </summary>
        [JsonIgnore]
        public RenderFragment<TemplateContext> ResourceHeaderTemplate { get; set; }

        /// <summary>
        /// Gets or sets whether the week number for day cells will show in month view or cells will be shown.
        /// </summary>
        [JsonIgnore]
        public bool ShowWeekNumber { get; set; }

        /// <summary>
        /// Specifies whether weekend days need to be shown or hidden on the scheduler.
        /// </summary>
        public bool ShowWeekend { get; set; }

        /// <summary>
        /// Gets or sets the start hour to be shown on the scheduler.
        /// </summary>
        public string StartHour { get; set; }

        /// <summary>
        /// Property that helps to configure time slots by specifying slot count.
        /// </summary>
        public TimeScale TimeScale { get; set; }

        /// <summary>
        /// Gets or sets the working days which are to be shown in the scheduler.
        /// </summary>
        public int[] WorkDays { get; set; }

        /// <summary>
        /// Gets or sets the range of month that will be loaded in monthly view initially in each scroll iteration.
        /// </summary>
        public int MonthsCount { get; set; }

        /// <summary>
        /// Gets or sets whether to enable lazy loading. Loads next set of months (in month view) as the schedule body is scrolled.
        /// </summary>
        public bool EnableLazyLoading { get; set; }
    }

    /// <summary>
    /// Property that helps to configure time slots by specifying slot count
    /// </summary>
    public class TimeScale
    {
        /// <summary>
        /// Specifies whether timescale needs to be shown or hidden in active view of scheduler
        /// </summary>
        public bool Enable { get; set; }

        /// <summary>
        /// Gets or sets interval value for time slots, combination of slotCount and interval values determines the active view major
        /// and minor time slot duration
        /// </summary>
        public int Interval { get; set; }

        /// <summary>
        /// Defines the template for major slot of time scale
        /// </summary>
        [JsonIgnore]
        public RenderFragment<TemplateContext> MajorSlotTemplate { get; set; }

        /// <summary>
        /// Defines the template for minor slot of time scale
        /// </summary>
        [JsonIgnore]
        public RenderFragment<TemplateContext> MinorSlotTemplate { get; set; }

        /// <summary>
        /// Gets or sets slotCount value for time slots, combination of slotCount and interval values determines the active view
        /// major and minor time slot duration
        /// </summary>
        public int SlotCount { get; set; }
    }

    /// <summary>
    /// Property that holds the group model
    /// </summary>
    public class Group
    {
        /// <summary>
        /// Specifies whether allow editing the event fields in the group
        /// </summary>
        public bool AllowGroupEdit { get; set; }

        /// <summary>
        /// Specifies whether the resources are grouped by date
        /// </summary>
        public bool ByDate { get; set; }

        /// <summary>
        /// Specifies a flag to determine whether allow grouping resources by its groupId
        /// </summary>
       [JsonIgnore]
        public bool ByGroupID { get; set; }

        /// <summary>
        /// Specifies whether to enable compact view to hide the padding between the resources
        /// </summary>
        public bool EnableCompactView { get; set; }

        /// <summary>
        /// Defines the template for the resource header tooltip.
        /// </summary>
        [JsonIgnore]
        public RenderFragment<TemplateContext> HeaderTooltipTemplate { get; set; }

        /// <summary>
        /// Specifies whether hide the non-working days
        /// </summary>
        [JsonIgnore]
        public bool HideNonWorkingDays { get; set; }

        /// <summary>
        /// Specifies the resource collection text which needs to be grouped
        /// </summary>
        public string[] Resources { get; set; }
    }
}
