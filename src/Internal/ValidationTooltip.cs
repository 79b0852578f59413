/*
 * Renders one error tooltip for each validation result in the parent schedule's ErrorResult whose
 * field name has an entry in the parent's Position map; results without a position render nothing.
 * Each tooltip carries ids derived from the field name and an arrow tip; CallStateHasChanged lets
 * the owner re-render it after it updates errors or positions.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Internal;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Represents the ValidationTooltip for event.
    /// </summary>
    /// <typeparam name="T">Specifies the TValue</typeparam>
    public class ValidationTooltip<T> : ComponentBase
    {
        /// <summary>
        /// Gets or sets the cascaded instance of Schedule class.
        /// </summary>
        [CascadingParameter]
        private SfSchedule<T> parent { get; set; }

        /// <summary>
        /// Starts as "none" and becomes empty once any tooltip is built; nothing here sets it back.
        /// </summary>
        private string display = "none";

        internal void CallStateHasChanged()
        {
            StateHasChanged();
        }

        /// <inheritdoc/>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Entries in ErrorResult with no matching Position are skipped.
            foreach (ValidationResult item in parent.ErrorResult)
            {
                string fieldName = item.FieldName;
                string position = string.Empty;
                if (parent.Position.ContainsKey(fieldName))
                {
                    // The position value is written as is at the start of the style attribute,
                    // ahead of the display rule.
                    position = parent.Position[fieldName].ToString();
                    display = string.Empty;
                    string content = item.Message;
                    builder.OpenElement(0, "div");
                    builder.AddAttribute(1, "class", "e-tooltip-wrap e-lib e-control e-popup e-schedule-error");
                    // The ids are formed from the field name. For example, "Subject" gives
                    // "Subject_Error" for the wrapper and "Subject-info" for the label.
                    builder.AddAttribute(2, "id", fieldName + "_Error");
                    builder.AddAttribute(3, "style", position + " display: " + display);
                    builder.OpenElement(4, "div");
                    builder.AddAttribute(5, "class", "e-tip-content");
                    builder.OpenElement(6, "label");
                    builder.AddAttribute(7, "class", "e-error e-field-error-message");
                    builder.AddAttribute(8, "for", fieldName);
                    builder.AddAttribute(9, "id", fieldName + "-info");
                    builder.AddContent(10, content);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(11, "\r\n\r\n            ");
                    builder.AddMarkupContent(12, "<div class=\"e-arrow-tip e-tip-top\"><div class=\"e-arrow-tip-outer e-tip-top\"></div>\r\n                <div class=\"e-arrow-tip-inner e-tip-top\"></div></div>");
                    builder.CloseElement();
                }
            }
        }
    }
}
