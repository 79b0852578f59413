using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Threading.Tasks;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// The Resource Row is a component used to visualize a group of resources as a row in the Scheduler resource area.
    /// </summary>
    public class ResourceRow : ComponentBase
    {
        /// <summary>
        /// Gets or sets the cascaded instance of Scheduler class.
        /// </summary>
        [CascadingParameter]
        private ISchedule parent{ get; set; }

        /// <inheritdoc/>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            for (int resIndex = 0; resIndex < parent.ResourceCollection.Count; resIndex++)
            {
                string cssClass = "e-resources e-" + parent.ResourceCollection[resIndex].Field + "-container";
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", cssClass);
                builder.AddContent(2, parent.ResourceCollection[resIndex].ResourceDetails);
                    builder.CloseElement();
            }
        }

        internal async Task CallStateHasChanged()
        {
            await InvokeAsync(StateHasChanged);
        }
    }
}
