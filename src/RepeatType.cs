using System.Text.Json.Serialization;

#nullable enable annotations
namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Specifies the repeat type to choose repeat options.
    /// </summary>
    public enum RepeatType
    {
        /// <summary>
        /// Specifies the recurring appointment is not repeating.
        /// </summary>
        None = 0,

        /// <summary>
        /// Sets the recurring frequency as daily basis to repeat the occurrences.
        /// </summary>
        Daily = 1,

        /// <summary>
        /// Sets the recurring frequency as weekly basis to repeat the occurrences.
        /// </summary>
        Weekly = 2,

        /// <summary>
        /// Sets the recurring frequency as monthly basis to repeat the occurrences.
        /// </summary>
        Monthly = 3,

        /// <summary>
        /// Sets the recurring frequency as yearly basis to repeat the occurrences.
        /// </summary>
        Yearly = 4
    };
}
