using System.Runtime.Serialization;
using System.Text.Json.Serialization;

#nullable enable annotations
namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Specifies the orientation of quick info title, because values of the enum are type `orientation`.
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum Orientation
    {
        /// <summary>
        /// Shows the vertical view of quick info appointment.
        /// </summary>
        [EnumMember(Value = "Vertical")]
        Vertical = 0,

        /// <summary>
        /// Shows the horizontal view of quick info appointment.
        /// </summary>
        [EnumMember(Value = "Horizontal")]
        Horizontal = 1
    };
}
