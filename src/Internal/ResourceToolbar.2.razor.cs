/*
 * Renders the resource navigation bar: a menu icon that toggles the resource sidebar, followed by
 * a trail of resource header names separated by "next" icons. OnInitialized registers the
 * component on the cascaded schedule so the schedule can call ResourceRender later. ResourceRender
 * takes the header text list from ResourceBase and asks for a re-render. Nothing is drawn unless
 * the last resource level has at least one entry.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Generic only so it can receive the cascaded SfSchedule&lt;TValue&gt;.
    /// </summary>
    public class ResourceToolbar<TValue> : ComponentBase
    {
        #region Parameter
        /// <summary>
        /// Adding cascading parameter in SfSchedule
        /// </summary>
        [CascadingParameter]
        private SfSchedule<TValue> Parent { get; set; }
        #endregion
        #region Private Members
        /// <summary>
        /// Remains null until ResourceRender runs while a last resource level exists; while it is
        /// null, the title area renders empty.
        /// </summary>
        private List<string> resourceHeaderText { get; set; }
        #endregion
        #region Public Methods
        /// <summary>
        /// Load the resource header and refresh UI
        /// </summary>
        public void ResourceRender()
        {
            // When there is no last resource level, the previous header list is kept, but the
            // component still re-renders.
            if (Parent.ResourceBase?.LastResourceLevel != null)
            {
                this.resourceHeaderText = Parent.ResourceBase.RenderResourceHeaderText();
            }
            StateHasChanged();
        }
        /// <summary>
        /// Initialize resource toolbar component
        /// </summary>
        protected override void OnInitialized()
        {
            base.OnInitialized();
            // Stores this instance on the schedule so the schedule can reach ResourceRender.
            Parent.ResourceToolbar = this;
        }
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // A null ResourceBase or LastResourceLevel makes the lifted comparison false, so the
            // whole toolbar is omitted in the same way as for an empty level.
            if (Parent.ResourceBase?.LastResourceLevel?.Count > 0)
            {
                __builder.OpenElement(0, "div");
                __builder.AddAttribute(1, "class", "e-schedule-resource-toolbar-container");
                __builder.OpenElement(2, "div");
                __builder.AddAttribute(3, "class", "e-schedule-resource-toolbar");
                __builder.OpenElement(4, "div");
                // When the level holds exactly one entry, the menu is marked "e-disable", because
                // there is nothing to switch between.
                __builder.AddAttribute(5, "class", "e-resource-menu" + ((Parent.ResourceBase.LastResourceLevel?.Count == 1) ? " e-disable" : string.Empty));
                __builder.OpenElement(6, "div");
                __builder.AddAttribute(7, "class", "e-icons e-icon-menu");
                // The click is bound to the sidebar instance the schedule holds at render time,
                // and it toggles that sidebar open or closed.
                __builder.AddAttribute(8, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, Parent.ResourceSidebarRef.Toggle));
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.AddMarkupContent(9, "\r\n            ");
                __builder.OpenElement(10, "div");
                __builder.AddAttribute(11, "class", "e-resource-level-title");
                if (resourceHeaderText != null)
                {
                    // For a list such as ["A", "B", "C"] this renders A, next icon, B, next icon,
                    // C: three names and two separators.
                    for (int i = 0; i < resourceHeaderText.Count; i++)
                    {
                        __builder.OpenElement(12, "div");
                        __builder.AddAttribute(13, "class", "e-resource-name");
                        __builder.AddContent(14, resourceHeaderText[i]);
                        __builder.CloseElement();
                        // No separator is added after the last name.
                        if (i != resourceHeaderText.Count - 1)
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
        #endregion
    }
}
