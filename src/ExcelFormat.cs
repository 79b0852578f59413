using System.Text.Json.Serialization;

#nullable enable annotations
namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Specifies the format of the scheduler's exported data.
    /// </summary>
    public enum ExcelFormat
    {
        /// <summary>
        /// Specifies the excel format as .csv in exported data of the scheduler.
        /// </summary>
        Csv = 0,

        /// <summary>
        /// Specifies the excel format as .xlsx in exported data of the scheduler.
        /// </summary>
        Xlsx = 1,
    };
}
