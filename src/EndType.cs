using System.Text.Json.Serialization;

#nullable enable annotations
namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Specifies the end type to terminate the appointment occurrence.
    /// </summary>
    public enum EndType
    {
        /// <summary>
        /// The recurring appointment will never stop.
        /// </summary>
        Never = 0,

        /// <summary>
        /// Specifies the recurring appointment will stop based on the end date.
        /// </summary>
        Until = 1,

        /// <summary>
        /// Specifies the recurring appointment will stop based on the occurrence(s).
        /// </summary>
        Count = 2
    };
}
