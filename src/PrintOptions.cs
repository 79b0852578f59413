using System.Text.Json.Serialization;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents the print options.
    /// </summary>
    public class PrintOptions
    {
        /// <summary>
        /// Defines the height of the printable window.
        /// </summary>
        [JsonPropertyName("height")]
        public string Height { get; set; }
        /// <summary>
        /// Defines the width of the printable window.
        /// </summary>
        [JsonPropertyName("width")]
        public string Width { get; set; }
    }
}
