/*
 * Holds the preformatted text pieces of one VEVENT. Every property starts empty, so the
 * IsNullOrEmpty checks in ICSBuildVEvent skip unset ones. DTStart, DTEnd and RecurrenceId carry
 * their own parameter prefix.
 */
#nullable disable
#pragma warning disable 1591

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Represents a calendar event with iCalendar export properties.
    /// </summary>
    public class ICalEvent
    {
        public string DTStart { get; set; } = string.Empty;
        public string DTEnd { get; set; } = string.Empty;
        public string UId { get; set; } = string.Empty;
        public string RRule { get; set; } = string.Empty;
        public string CustomField { get; set; } = string.Empty;
        public string Summary { get; set; } = string.Empty;
        public string Location { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        public string EXDATE { get; set; } = string.Empty;
        public string RecurrenceId { get; set; } = string.Empty;
    }
}
