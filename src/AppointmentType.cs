using System.Text.Json.Serialization;

#nullable enable annotations
namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Event type for an event.
    /// </summary>
    public enum AppointmentType
    {
        /// <summary>
        /// Events with appointment type.
        /// </summary>
		Event = 0,

        /// <summary>
        /// Event with block type.
        /// </summary>
		BlockEvent = 1
    };
}
