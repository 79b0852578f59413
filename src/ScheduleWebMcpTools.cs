/*
 * Renders only its child content, adding no markup and no state. It serves as a grouping element
 * for tool declarations.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents the Schedule buit in WebMCP Tools.
    /// </summary>
    public class ScheduleWebMcpTools : ComponentBase
    {
        /// <summary>
        /// Gets or sets a value to add the properties of the custom tools.
        /// </summary>
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        /// <inheritdoc/>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddContent(0, this.ChildContent);
        }
    }
}
