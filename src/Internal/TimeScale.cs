using Microsoft.AspNetCore.Components;
using System.Text.Json.Serialization;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Represents the time scale.
    /// </summary>
    public class TimeScale
    {
        /// <summary>
        /// Gets or sets a value indicating whether to enable.
        /// </summary>
        public bool Enable { get; set; }

        /// <summary>
        /// Gets or sets the interval.
        /// </summary>
        public int Interval { get; set; }

        /// <summary>
        /// Gets or sets the major slot template.
        /// </summary>
        [JsonIgnore]
        public RenderFragment<TemplateContext>? MajorSlotTemplate { get; set; }

        /// <summary>
        /// Gets or sets the minor slot template.
        /// </summary>
        [JsonIgnore]
        public RenderFragment<TemplateContext>? MinorSlotTemplate { get; set; }

        /// <summary>
        /// Gets or sets the slot count.
        /// </summary>
        public int SlotCount { get; set; }
    }
}
