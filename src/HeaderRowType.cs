using System.Text.Json.Serialization;

#nullable enable annotations
namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Specifies the type of header rows.
    /// </summary>
    public enum HeaderRowType
    {
        /// <summary>
        /// Specifies the header row type as year type.
        /// </summary>
        Year = 0,

        /// <summary>
        /// Specifies the header row type as month type.
        /// </summary>
        Month = 1,

        /// <summary>
        /// Specifies the header row type as week type.
        /// </summary>
        Week = 2,

        /// <summary>
        /// Specifies the header row type as date type.
        /// </summary>
        Date = 3,

        /// <summary>
        /// Specifies the header row type as hour type.
        /// </summary>
        Hour = 4
    };
}
