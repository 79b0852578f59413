/*
 * Renders the schedule's resource tree inside a 250px sidebar and keeps a separate overlay div's
 * class in step with whether that sidebar is open. Toggle flips IsOpen and then sets popupClass
 * through Open or Close. The sidebar's own OnOpen and OnClose callbacks call those same two
 * methods, and IsOpenChanged writes back into IsOpen, so a change from either side updates the
 * same two private properties. The cascaded Parent supplies right-to-left mode and the current
 * view, and the view decides which container the sidebar attaches to.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Navigations;
namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Generic only so it can receive the cascaded SfSchedule&lt;TValue&gt; and pass the type on to
    /// ResourceTreeView&lt;TValue&gt;.
    /// </summary>
    public class ResourceSidebar<TValue> : ComponentBase
    {
        #region Parameter
        /// <summary>
        /// Adding cascading parameter in SfSchedule
        /// </summary>
        [CascadingParameter]
        private SfSchedule<TValue> Parent { get; set; }
        #endregion
        #region Public Methods
        /// <summary>
        /// Resource Sidebar Toggle
        /// </summary>
        public void Toggle()
        {
            // IsOpen is flipped before the branch, so the branch sees the new state: a closed
            // sidebar (false) becomes true and takes the Open path.
            IsOpen = !IsOpen;
            if (IsOpen)
            {
                this.Open();
            }
            else
            {
                this.Close();
            }
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Held here and passed to the sidebar as its IsOpen parameter; the IsOpenChanged callback
        /// copies the sidebar's value back, so both stay in agreement.
        /// </summary>
        private bool IsOpen { get; set; }
        /// <summary>
        /// Starts as null until Open or Close runs; appending null to the base class string adds
        /// nothing, so the overlay first renders with only its base class and a trailing space.
        /// </summary>
        private string popupClass { get; set; }
        /// <summary>
        /// To open the sidebar.
        /// </summary>
        private void Open()
        {
            // Appended to the overlay div's class list while the sidebar is open.
            this.popupClass = "e-enable";
        }
        /// <summary>
        /// To close the sidebar.
        /// </summary>
        private void Close()
        {
            // An empty string removes the extra overlay class again.
            this.popupClass = string.Empty;
        }
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<SfSidebar>(0);
            __builder.AddComponentParameter(1, "Width", "250px");
            // When the sidebar reports that it has closed, Close runs so the overlay class is
            // cleared even when Toggle was not the cause.
            __builder.AddComponentParameter(2, "OnClose", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Syncfusion.Blazor.Navigations.EventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.EventArgs>((object)this, new System.Action(this.Close))));
            __builder.AddComponentParameter(3, "OnOpen", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Syncfusion.Blazor.Navigations.EventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.EventArgs>((object)this, new System.Action(this.Open))));
            // Parent is read without a null check, so this component has to be rendered inside an
            // SfSchedule that cascades itself.
            __builder.AddComponentParameter(4, "EnableRtl", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(Parent.EnableRtl));
            __builder.AddComponentParameter(5, "Type", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Syncfusion.Blazor.Navigations.SidebarType>(Syncfusion.Blazor.Navigations.SidebarType.Over));
            // The MonthAgenda view attaches the sidebar to ".e-wrapper-container"; every other
            // view uses ".e-table-container".
            __builder.AddComponentParameter(6, "Target", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>((Parent.CurrentView == View.MonthAgenda) ? ".e-wrapper-container" : ".e-table-container"));
            __builder.AddComponentParameter(7, "IsOpen", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(IsOpen));
            // The sidebar writes its new open state back through this lambda, which keeps the
            // two-way binding on IsOpen.
            __builder.AddComponentParameter(8, "IsOpenChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback((object)this, new System.Action<bool>((bool __value) => {
                IsOpen = __value;
            }), IsOpen))));
            // The sidebar's only content is the resource tree, and it receives the same TValue.
            __builder.AddAttribute(9, "ChildContent", (RenderFragment)((__builder2) => {
                __builder2.OpenComponent<ResourceTreeView<TValue>>(10);
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
            __builder.AddMarkupContent(11, "\r\n");
            // The overlay div is a sibling of the sidebar, not a child, and it only gains
            // "e-enable" through popupClass.
            __builder.OpenElement(12, "div");
            __builder.AddAttribute(13, "class", "e-resource-tree-popup-overlay " + popupClass);
            __builder.CloseElement();
        }
        #endregion
    }
}
