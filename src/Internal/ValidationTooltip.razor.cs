/*
 * Draws a tooltip for each validation error in the schedule's ErrorResult whose field has an entry
 * in the schedule's Position map, placing it with that position text. Errors without a position
 * are skipped. CallStateHasChanged lets code outside the component request a redraw after the
 * error list changes.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Internal;

namespace Syncfusion.Blazor.Schedule.Internal
{
    public class ValidationTooltip<T> : ComponentBase
    {
        [CascadingParameter] private SfSchedule<T> parent { get; set; }

        /// <summary>
        /// Starts as "none" but is set to empty for the first positioned error and never reset, so
        /// every later render emits an empty display value.
        /// </summary>
        private string display = "none";

        internal void CallStateHasChanged()
        {
            StateHasChanged();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            foreach (ValidationResult result in parent.ErrorResult)
            {
                string fieldName = result.FieldName;
                string position = string.Empty;
                if (parent.Position.ContainsKey(fieldName))
                {
                    position = parent.Position[fieldName].ToString();
                    display = string.Empty;
                    string message = result.Message;
                    builder.OpenElement(0, "div");
                    builder.AddAttribute(1, "class", "e-tooltip-wrap e-lib e-control e-popup e-schedule-error");
                    // The wrapper id is the field name plus "_Error" and the label id is the field
                    // name plus "-info", with the label's for attribute pointing at the field.
                    builder.AddAttribute(2, "id", fieldName + "_Error");
                    builder.AddAttribute(3, "data-sf-style", position + " display: " + display);
                    builder.OpenElement(4, "div");
                    builder.AddAttribute(5, "class", "e-tip-content");
                    builder.OpenElement(6, "label");
                    builder.AddAttribute(7, "class", "e-error e-field-error-message");
                    builder.AddAttribute(8, "for", fieldName);
                    builder.AddAttribute(9, "id", fieldName + "-info");
                    builder.AddContent(10, message);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(12, "<div class=\"e-arrow-tip e-tip-top\"><div class=\"e-arrow-tip-outer e-tip-top\"></div>\r\n                <div class=\"e-arrow-tip-inner e-tip-top\"></div></div>");
                    builder.CloseElement();
                }
            }
        }
    }
}
