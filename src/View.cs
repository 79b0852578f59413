using System.Text.Json.Serialization;
using System.Runtime.Serialization;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Specifies the view of the ScheduleView.
    /// </summary>
    /// <remarks>
    /// Possible values are:
    /// * Day
    /// * Week
    /// * WorkWeek
    /// * Month
    /// * Year
    /// </remarks>
	[JsonConverter(typeof(JsonStringEnumConverter))]
    public enum View
    {
        /// <summary>
        /// Specifies the value as Day. It displays day view in scheduler
        /// </summary>
        [EnumMember(Value = "Day")]
        Day,

        /// <summary>
        /// Specifies the value as Week. It displays week view in scheduler
        /// </summary>
        [EnumMember(Value = "Week")]
        Week,

        /// <summary>
        /// Specifies the value as WorkWeek. It displays workweek view in scheduler
        /// </summary>
        [EnumMember(Value = "WorkWeek")]
        WorkWeek,

        /// <summary>
        /// Specifies the value as Month. It displays month view in scheduler
        /// </summary>
        [EnumMember(Value = "Month")]
        Month,

        /// <summary>
        /// Specifies the value as Year. It displays year view in scheduler
        /// </summary>
        [EnumMember(Value = "Year")]
        Year,

        /// <summary>
        /// Specifies the value as Agenda. It displays agenda view in scheduler
        /// </summary>
        [EnumMember(Value = "Agenda")]
        Agenda,

        /// <summary>
        /// Specifies the value as MonthAgenda. It displays month-agenda view in scheduler
        /// </summary>
        [EnumMember(Value = "MonthAgenda")]
        MonthAgenda,

        /// <summary>
        /// Specifies the value as TimelineDay. It displays time-line day view in scheduler
        /// </summary>
        [EnumMember(Value = "TimelineDay")]
        TimelineDay,

        /// <summary>
        /// Specifies the value as TimelineWeek. It displays time-line week view in scheduler
        /// </summary>
        [EnumMember(Value = "TimelineWeek")]
        TimelineWeek,

        /// <summary>
        /// Specifies the value as TimelineWorkWeek. It displays time-line work week view in scheduler
        /// </summary>
        [EnumMember(Value = "TimelineWorkWeek")]
        TimelineWorkWeek,

        /// <summary>
        /// Specifies the value as TimelineMonth. It displays time-line month view in scheduler
        /// </summary>
        [EnumMember(Value = "TimelineMonth")]
        TimelineMonth,

        /// <summary>
        /// Specifies the value as TimelineYear. It displays time-line year view in scheduler
        /// </summary>
        [EnumMember(Value = "TimelineYear")]
        TimelineYear,
    }
}
