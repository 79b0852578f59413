// Stand-in for the maker's spinner: an overlay div.e-spinner-pane over its container, shown by
// ShowAsync and hidden by HideAsync.
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Spinner
{
    /// <summary>
    /// Unlike the library's spinner, this stub takes no Visible, Label or Type parameters: only
    /// ShowAsync and HideAsync change whether it shows.
    /// </summary>
    public class SfSpinner : ComponentBase
    {
        private bool visible;

        public Task ShowAsync() => SetVisible(true);

        public Task HideAsync() => SetVisible(false);

        private Task SetVisible(bool show)
        {
            return InvokeAsync(() =>
            {
                if (visible != show)
                {
                    visible = show;
                    StateHasChanged();
                }
            });
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "e-spinner-pane " + (visible ? "e-spin-show" : "e-spin-hide"));
            builder.AddAttribute(2, "hidden", !visible);
            builder.AddAttribute(3, "role", "progressbar");
            if (visible)
            {
                builder.AddAttribute(4, "style", "position:absolute;inset:0;z-index:1000;display:flex;align-items:center;justify-content:center;background:rgba(255,255,255,.5)");
            }
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "e-spinner-inner");
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
