using System.Text.Json.Serialization;

#nullable enable annotations
namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Specifies the tooolbar items.
    /// </summary>
    internal enum ScheduleToolBarItem
    {
        /// <summary>
        /// Specifies the tooolbar item as daterange in scheduler.
        /// </summary>
        DateRange = 0,

        /// <summary>
        /// Specifies the tooolbar item as today in scheduler.
        /// </summary>
        Today = 1,

        /// <summary>
        /// Specifies the tooolbar item as newevent in scheduler.
        /// </summary>
        NewEvent = 2,

        /// <summary>
        /// Specifies the tooolbar item as previous in scheduler.
        /// </summary>
        Previous = 3,

        /// <summary>
        /// Specifies the tooolbar item as next in scheduler.
        /// </summary>
        Next = 4,

        /// <summary>
        /// Specifies the tooolbar item as views in scheduler.
        /// </summary>
        Views = 5,

        /// <summary>
        /// Specifies the tooolbar item as custom in scheduler.
        /// </summary>
        Custom = 6
    };
}
