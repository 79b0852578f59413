/*
 * Renders one wrapper div per resource in the parent's collection, each holding that resource's
 * ResourceDetails content. It also offers a re-render method that can be called from outside the
 * component.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Data;

namespace Syncfusion.Blazor.Schedule.Internal
{
    public class ResourceRow : ComponentBase
    {
        [CascadingParameter] private ISchedule parent { get; set; }

        internal async Task CallStateHasChanged()
        {
            // InvokeAsync lets callers outside the renderer's context request the refresh.
            await InvokeAsync(StateHasChanged);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            for (int index = 0; index < parent.ResourceCollection.Count; index++)
            {
                // For example, a Field of Rooms gives the class "e-resources e-Rooms-container".
                string containerClass = "e-resources e-" + parent.ResourceCollection[index].Field + "-container";
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", containerClass);
                builder.AddContent(2, parent.ResourceCollection[index].ResourceDetails);
                builder.CloseElement();
            }
        }
    }
}
