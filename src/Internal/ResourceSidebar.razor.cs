/*
 * Wraps a slide-out sidebar that holds the resource tree, plus an overlay div whose class follows
 * the open state. Toggle is called from outside; it flips IsOpen and sets the overlay class. The
 * sidebar's own open and close callbacks, and its IsOpenChanged binding, keep both values in step
 * when it opens or closes by itself. The cascaded schedule supplies the right-to-left setting and
 * decides which container the sidebar covers.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using BlazorRenderTreeBuilder = Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Represents a sidebar component for displaying resource tree views within the Syncfusion Blazor Schedule.
    /// </summary>
    /// <typeparam name="TValue">The type of the value associated with the resource.</typeparam>
    public class ResourceSidebar<TValue> : ComponentBase
    {
        [CascadingParameter]
        private SfSchedule<TValue> Parent { get; set; }

        /// <summary>
        /// Bound two-way to the sidebar's IsOpen parameter, so both Toggle and the sidebar closing
        /// itself update it.
        /// </summary>
        private bool IsOpen { get; set; }

        /// <summary>
        /// Appended to the overlay div's class: "e-enable" while open, empty while closed.
        /// </summary>
        private string popupClass { get; set; }

        private void Open()
        {
            popupClass = "e-enable";
        }

        private void Close()
        {
            popupClass = string.Empty;
        }

        /// <summary>
        /// Toggles the sidebar state.
        /// </summary>
        public void Toggle()
        {
            IsOpen = !IsOpen;
            if (IsOpen)
                Open();
            else
                Close();
        }

        protected override void BuildRenderTree(BlazorRenderTreeBuilder __builder)
        {
            __builder.OpenComponent<Navigations.SfSidebar>(0);
            __builder.AddComponentParameter(1, "Width", "250px");
            __builder.AddComponentParameter(2, "OnClose", RuntimeHelpers.TypeCheck(EventCallback.Factory.Create<Navigations.EventArgs>(this, Close)));
            __builder.AddComponentParameter(3, "OnOpen", RuntimeHelpers.TypeCheck(EventCallback.Factory.Create<Navigations.EventArgs>(this, Open)));
            __builder.AddComponentParameter(4, "EnableRtl", RuntimeHelpers.TypeCheck(Parent.EnableRtl));
            __builder.AddComponentParameter(5, "Type", RuntimeHelpers.TypeCheck(Navigations.SidebarType.Over));
            // The month agenda view covers the wrapper container; every other view covers the
            // table container.
            __builder.AddComponentParameter(6, "Target", RuntimeHelpers.TypeCheck((Parent.CurrentView == View.MonthAgenda) ? ".e-wrapper-container" : ".e-table-container"));
            __builder.AddComponentParameter(7, "IsOpen", RuntimeHelpers.TypeCheck(IsOpen));
            // Writes back the state when the sidebar opens or closes itself, so the next Toggle
            // flips from the real state and not from a stale one.
            __builder.AddComponentParameter(8, "IsOpenChanged", RuntimeHelpers.TypeCheck(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => IsOpen = __value, IsOpen))));
            __builder.AddAttribute(9, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                __builder2.OpenComponent<ResourceTreeView<TValue>>(10);
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(11, "\r\n");
            __builder.OpenElement(12, "div");
            __builder.AddAttribute(13, "class", "e-resource-tree-popup-overlay " + popupClass);
            __builder.CloseElement();
        }
    }
}
