using System.Text.Json.Serialization;

#nullable enable annotations
namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Specifies the type of event rendering when event duration is spanned one day.
    /// </summary>
    public enum SpannedEventPlacement
    {
        /// <summary>
        /// There is no row that user can interact with. So background events will be rendered in a proper hour row as the same as events.
        /// </summary>
        AllDayRow = 0,

        /// <summary>
        /// As underneath the each hour row there is a row that user can interact with and also the events are getting into there and stay even on scroll. 
        /// </summary>
        TimeSlot = 1
    };
}
