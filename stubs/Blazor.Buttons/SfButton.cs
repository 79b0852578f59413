// Stand-in for the maker's button: a <button type="button"> with an optional icon and Content,
// carrying CssClass and the caller's attributes (an "onclick" among them is used as given);
// OnClick, when set, handles the click.
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Syncfusion.Blazor.Buttons
{
    public class SfButton : ComponentBase
    {
        [Parameter]
        public string Content { get; set; }

        [Parameter]
        public string CssClass { get; set; }

        [Parameter]
        public string IconCss { get; set; }

        [Parameter]
        public bool IsPrimary { get; set; }

        // A toggle button reports aria-pressed from the "e-active" class its owner sets.
        [Parameter]
        public bool IsToggle { get; set; }

        [Parameter]
        public bool Disabled { get; set; }

        [Parameter]
        public bool EnableRtl { get; set; }

        [Parameter]
        public EventCallback<MouseEventArgs> OnClick { get; set; }

        [Parameter(CaptureUnmatchedValues = true)]
        public Dictionary<string, object> Attributes { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            string css = "e-control e-btn e-lib" + (IsPrimary ? " e-primary" : null) + (EnableRtl ? " e-rtl " : " ") + CssClass;
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "type", "button");
            builder.AddAttribute(2, "class", css.Trim());
            builder.AddAttribute(3, "disabled", Disabled);
            if (IsToggle)
            {
                builder.AddAttribute(4, "aria-pressed", CssClass != null && CssClass.Contains("e-active") ? "true" : "false");
            }
            builder.AddMultipleAttributes(5, Attributes);
            if (OnClick.HasDelegate)
            {
                builder.AddAttribute(6, "onclick", OnClick);
            }
            if (!string.IsNullOrEmpty(IconCss))
            {
                builder.OpenElement(7, "span");
                builder.AddAttribute(8, "class", "e-btn-icon " + IconCss);
                builder.CloseElement();
            }
            builder.AddContent(9, Content);
            builder.CloseElement();
        }
    }
}
