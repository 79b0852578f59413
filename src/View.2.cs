using System.Runtime.Serialization;
using System.Text.Json.Serialization;

#nullable enable annotations
namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Specifies the view of a scheduler control.
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum View
    {
        /// <summary>
        /// Describes the Day view.
        /// </summary>
        [EnumMember(Value = "Day")]
        Day = 0,

        /// <summary>
        /// Describes the Week view.
        /// </summary>
        [EnumMember(Value = "Week")]
        Week = 1,

        /// <summary>
        /// Describes the WorkWeek view.
        /// </summary>
        [EnumMember(Value = "WorkWeek")]
        WorkWeek = 2,

        /// <summary>
        /// Describes the Month view.
        /// </summary>
        [EnumMember(Value = "Month")]
        Month = 3,

        /// <summary>
        /// Describes the Year view.
        /// </summary>
        [EnumMember(Value = "Year")]
        Year = 4,

        /// <summary>
        /// Describes the Agenda view.
        /// </summary>
        [EnumMember(Value = "Agenda")]
        Agenda = 5,

        /// <summary>
        /// Describes the MonthAgenda view.
        /// </summary>
        [EnumMember(Value = "MonthAgenda")]
        MonthAgenda = 6,

        /// <summary>
        /// Describes the TimelineDay view.
        /// </summary>
        [EnumMember(Value = "TimelineDay")]
        TimelineDay = 7,

        /// <summary>
        /// Describes the TimelineWeek view.
        /// </summary>
        [EnumMember(Value = "TimelineWeek")]
        TimelineWeek = 8,

        /// <summary>
        /// Describes the TimelineWorkWeek view.
        /// </summary>
        [EnumMember(Value = "TimelineWorkWeek")]
        TimelineWorkWeek = 9,

        /// <summary>
        /// Describes the TimelineMonth view.
        /// </summary>
        [EnumMember(Value = "TimelineMonth")]
        TimelineMonth = 10,

        /// <summary>
        /// Describes the TimelineYear view.
        /// </summary>
        [EnumMember(Value = "TimelineYear")]
        TimelineYear = 11
    };
}
