// Stand-in for the maker's library: the licence check around a component. This stand-in accepts
// no key and always refuses: it renders a visible "no valid licence" notice and the component's
// content under it. Nothing turns the notice off.
namespace Syncfusion.Blazor.Internal
{
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;

    public class LicenseContextProvider : ComponentBase
    {
        [Parameter]
        public LicenseContext Context { get; set; }

        [Parameter]
        public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "e-license-notice");
            builder.AddAttribute(2, "role", "alert");
            builder.AddContent(3, "No valid licence was found for this component.");
            builder.CloseElement();
            builder.AddContent(4, ChildContent);
        }
    }
}
