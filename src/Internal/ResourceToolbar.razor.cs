/*
 * Shows the resource toolbar. It holds a menu icon that toggles the resource sidebar and the chain
 * of resource names for the current selection, with arrow icons between them. At initialization
 * the component stores itself on the cascaded schedule. ResourceRender rebuilds the cached name
 * list from the resource base and forces a re-render. Nothing is drawn until the resource base has
 * a non-empty last resource level.
 */
using System.Collections.Generic;
using BlazorRenderTreeBuilder = Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder;
using Microsoft.AspNetCore.Components;
namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Represents a toolbar component for displaying and managing resource headers in the Schedule.
    /// </summary>
    /// <typeparam name="TValue">The type of the value associated with the resource.</typeparam>
    public class ResourceToolbar<TValue> : ComponentBase
    {
        [CascadingParameter]
        private SfSchedule<TValue> Parent { get; set; }

        /// <summary>
        /// The cached names shown in the title. It is null until ResourceRender first finds a last
        /// resource level, and the title stays empty until then.
        /// </summary>
        private List<string> resourceHeaderText { get; set; }

        /// <summary>
        /// Renders the resource header based on the current resource levels.
        /// </summary>
        public void ResourceRender()
        {
            // With no last level the previous list is kept, but the component still re-renders
            // below.
            if (Parent.ResourceBase?.LastResourceLevel != null)
            {
                resourceHeaderText = Parent.ResourceBase.RenderResourceHeaderText();
            }

            StateHasChanged();
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            // Stores this instance on the schedule so it can be reached as Parent.ResourceToolbar.
            Parent.ResourceToolbar = this;
        }

        protected override void BuildRenderTree(BlazorRenderTreeBuilder __builder)
        {
            if (Parent.ResourceBase?.LastResourceLevel?.Count > 0)
            {
                __builder.OpenElement(0, "div");
                __builder.AddAttribute(1, "class", "e-schedule-resource-toolbar-container");
                __builder.OpenElement(2, "div");
                __builder.AddAttribute(3, "class", "e-schedule-resource-toolbar");
                __builder.OpenElement(4, "div");
                // A last level with exactly one entry marks the menu "e-disable"; two or more
                // leave it enabled.
                __builder.AddAttribute(5, "class", "e-resource-menu" + ((Parent.ResourceBase.LastResourceLevel?.Count == 1) ? " e-disable" : string.Empty));
                __builder.OpenElement(6, "div");
                __builder.AddAttribute(7, "class", "e-icons e-icon-menu");
                // The menu click goes straight to the schedule's sidebar reference, which must
                // already be set when the icon is clicked.
                __builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, Parent.ResourceSidebarRef.Toggle));
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.AddMarkupContent(9, "\r\n            ");
                __builder.OpenElement(10, "div");
                __builder.AddAttribute(11, "class", "e-resource-level-title");

                if (resourceHeaderText != null)
                {
                    for (int i = 0; i < resourceHeaderText.Count; i++)
                    {
                        __builder.OpenElement(12, "div");
                        __builder.AddAttribute(13, "class", "e-resource-name");
                        __builder.AddContent(14, resourceHeaderText[i]);
                        __builder.CloseElement();
                        // Arrows go only between names. For ["A", "B", "C"] this gives A > B > C,
                        // with two arrows and none after C.
                        if (i != (resourceHeaderText.Count - 1))
                        {
                            __builder.AddMarkupContent(15, "<div class=\"e-icons e-icon-next\"></div>");
                        }
                    }
                }
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
            }
        }
    }
}
