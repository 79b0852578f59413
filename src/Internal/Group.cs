using Microsoft.AspNetCore.Components;
using System.Text.Json.Serialization;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Represents the grouping options of a view.
    /// </summary>
    public class Group
    {
        /// <summary>
        /// Gets or sets a value indicating whether group editing is allowed.
        /// </summary>
        public bool AllowGroupEdit { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to group by date.
        /// </summary>
        public bool ByDate { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to group by group ID.
        /// </summary>
        [JsonIgnore]
        public bool ByGroupID { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to enable compact view.
        /// </summary>
        public bool EnableCompactView { get; set; }

        /// <summary>
        /// Gets or sets the header tooltip template.
        /// </summary>
        [JsonIgnore]
        public RenderFragment<TemplateContext>? HeaderTooltipTemplate { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to hide non working days.
        /// </summary>
        [JsonIgnore]
        public bool HideNonWorkingDays { get; set; }

        /// <summary>
        /// Gets or sets the resources.
        /// </summary>
        public string[]? Resources { get; set; }
    }
}
