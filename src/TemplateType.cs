using System.Text.Json.Serialization;

#nullable enable annotations
namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Specifies the template type.
    /// </summary>
    public enum TemplateType
    {
        /// <summary>
        /// Specifies the both cell and events.
        /// </summary>
        Both = 0,

        /// <summary>
        /// Specifies the cell elements.
        /// </summary>
        Cell = 1,

        /// <summary>
        /// Specifies the event elements.
        /// </summary>
        Event = 2
    };
}
