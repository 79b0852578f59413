using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor;
using System.Text.Json.Serialization;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Represents the active view of scheduler.
    /// </summary>
    public class ActiveView
    {
        /// <summary>
        /// If AllowVirtualScrolling is set to true, schedule can be used to load events continuously in all views like infinite scrolling.
        /// </summary>
        public bool AllowVirtualScrolling { get; set; } = false;

        /// <summary>
        /// If AllowOverlap is set to true, it allows the events overlapping with each other.
        /// Otherwise, events are displaying in column level.
        /// </summary>
        public bool AllowOverlap { get; set; }

        /// <summary>
        /// Gets or sets the cell header template.
        /// </summary>
        [JsonIgnore]
        public RenderFragment<TemplateContext>? CellHeaderTemplate { get; set; }

        /// <summary>
        /// Gets or sets the cell template.
        /// </summary>
        [JsonIgnore]
        public RenderFragment<TemplateContext>? CellTemplate { get; set; }

        /// <summary>
        /// Gets or sets the date format.
        /// </summary>
        [JsonIgnore]
        public string? DateFormat { get; set; }

        /// <summary>
        /// Gets or sets the date range template.
        /// </summary>
        [JsonIgnore]
        public RenderFragment<DateRangeTemplateContext>? DateRangeTemplate { get; set; }

        /// <summary>
        /// Gets or sets the date header template.
        /// </summary>
        [JsonIgnore]
        public RenderFragment<TemplateContext>? DateHeaderTemplate { get; set; }

        /// <summary>
        /// Gets or sets the day header template.
        /// </summary>
        [JsonIgnore]
        public RenderFragment<TemplateContext>? DayHeaderTemplate { get; set; }

        /// <summary>
        /// Gets or sets the month header template.
        /// </summary>
        [JsonIgnore]
        public RenderFragment<TemplateContext>? MonthHeaderTemplate { get; set; }

        /// <summary>
        /// Gets or sets the header indent template.
        /// </summary>
        [JsonIgnore]
        public RenderFragment<TemplateContext>? HeaderIndentTemplate { get; set; }

        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        [JsonIgnore]
        public string? DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the end hour.
        /// </summary>
        public string? EndHour { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to enable virtual mask.
        /// </summary>
        public bool EnableVirtualMask { get; set; }

        /// <summary>
        /// Gets or sets the virtual resource count.
        /// </summary>
        public int? VirtualResourceCount { get; set; }

        /// <summary>
        /// Gets or sets the event template.
        /// </summary>
        [JsonIgnore]
        public RenderFragment<object>? EventTemplate { get; set; }

        /// <summary>
        /// Gets or sets the first day of week.
        /// </summary>
        public int FirstDayOfWeek { get; set; }

        /// <summary>
        /// Gets or sets the number of weeks.
        /// </summary>
        public int NumberOfWeeks { get; set; }

        /// <summary>
        /// Gets or sets the display date.
        /// </summary>
        public DateTime? DisplayDate { get; set; }

        /// <summary>
        /// Gets or sets the first month of year.
        /// </summary>
        public int FirstMonthOfYear { get; set; }

        /// <summary>
        /// Gets or sets the group.
        /// </summary>
        public Group? Group { get; set; }

        /// <summary>
        /// Gets or sets the header rows.
        /// </summary>
        public List<HeaderRowsModel>? HeaderRows { get; set; }

        /// <summary>
        /// Gets or sets the interval.
        /// </summary>
        public int Interval { get; set; }

        /// <summary>
        /// Gets or sets the maximum events per row.
        /// </summary>
        public int MaxEventsPerRow { get; set; } = 0;

        /// <summary>
        /// Gets or sets a value indicating whether is selected.
        /// </summary>
        [JsonIgnore]
        public bool IsSelected { get; set; }

        /// <summary>
        /// Gets or sets the option.
        /// </summary>
        public View Option { get; set; }

        /// <summary>
        /// Gets or sets the orientation.
        /// </summary>
        public Orientation Orientation { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether it is readonly.
        /// </summary>
        public bool Readonly { get; set; }

        /// <summary>
        /// Gets or sets the resource header template.
        /// </summary>
        [JsonIgnore]
        public RenderFragment<TemplateContext>? ResourceHeaderTemplate { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to show week number.
        /// </summary>
        [JsonIgnore]
        public bool ShowWeekNumber { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to show weekend.
        /// </summary>
        public bool ShowWeekend { get; set; }

        /// <summary>
        /// Gets or sets the start hour.
        /// </summary>
        public string? StartHour { get; set; }

        /// <summary>
        /// Gets or sets the timescale.
        /// </summary>
        public TimeScale? TimeScale { get; set; }

        /// <summary>
        /// Gets or sets the work days.
        /// </summary>
        public int[]? WorkDays { get; set; }

        /// <summary>
        /// Gets or sets the months count.
        /// </summary>
        public int MonthsCount { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to enable loading the events on demand during navigation.
        /// </summary>
        public bool EnableLazyLoading { get; set; }
    }
}
