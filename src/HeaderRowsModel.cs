using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Internal;
using System.Text.Json.Serialization;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents the header rows models for month view.
    /// </summary>
    public class HeaderRowsModel
    {
        /// <summary>
        /// Specifies the option to choose the type of header row to be displayed in Month view.
        /// The options available are,
        /// Date - Display date header row
        /// Week - Display week header row
        /// </summary>
        [JsonPropertyName("option")]
        [JsonConverter(typeof(JsonStringEnumConverter))]
        public HeaderRowType Option { get; set; } = HeaderRowType.Date;
        /// <summary>
        /// Specifies the template to render the custom content in the header row.
        /// </summary>
        [JsonIgnore]
        public RenderFragment<TemplateContext> Template { get; set; }

    }
}
