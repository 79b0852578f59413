/*
 * Draws one resource header table cell for the timeline scheduler. When a different CellData
 * arrives, OnParametersSetAsync rebuilds the cached class list, display text, indent style,
 * template context and attribute dictionary, and lets the host's render-cell callback add CSS
 * classes. BuildRenderTree only reads those cached fields. Parent nodes get a clickable
 * expand/collapse icon that hands the toggle to the cascading scheduler. A resource header
 * template, when set, replaces the default text div.
 */
using Syncfusion.Blazor.Schedule.Internal;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Internal;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Resource cell component.
    /// </summary>
    /// <typeparam name="TCell">Type of generic value.</typeparam>
    public class TimelineResourceCell<TCell> : ComponentBase
    {
        /// <summary>
        /// Gets or sets scheduler instance.
        /// </summary>
        [CascadingParameter]
        private SfSchedule<TCell> Parent { get; set; }

        /// <summary>
        /// Gets or sets resource data.
        /// </summary>
        [Parameter]
        public CellData CellData { get; set; }

        // Represents cell data.
        private CellData cellData { get; set; }

        // Stores additional attributes for table cell
        private Dictionary<string, object> attributes = new Dictionary<string, object>();

        // Holds resource display text
        private string resourceText = string.Empty;

        // Stores td style.
        private string style = string.Empty;

        // It invokes when tree view icon in resource tree is clicked.
        private async Task OnTreeIconClick(CellData resource)
        {
            // Under virtual scrolling the client script is called with the scheduler's dataId and
            // false before the toggle, so this call must stay ahead of ExpandcollapseResource.
            if (Parent.ActiveViewOptions.AllowVirtualScrolling)
            {
                await Parent.InvokeMethod("sfBlazor.Schedule.scrollContentReady", new object[2] { Parent.dataId, false });
            }

            // The scheduler does the expanding or collapsing, and this cell keeps no expanded
            // state of its own.
            await Parent.ExpandcollapseResource(resource);
        }

        // Represents template context
        private TemplateContext TemplateData;

        /// <inheritdoc/>
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            // This is a reference comparison, so work is redone only for a new CellData instance.
            // A null parameter keeps the previous state, and changing the same instance in place
            // does not refresh the cached values.
            if (CellData != null && CellData != cellData)
            {
                cellData = CellData;
                // ClassName is copied so that adding classes here leaves the caller's list
                // unchanged.
                List<string> classNames = new List<string>(CellData.ClassName);
                TemplateData = new TemplateContext()
                {
                    Resource = CellData.Resource,
                    ResourceData = CellData.ResourceData
                };
                classNames.Add("e-resource-left-td");
                // The text is looked up in the resource data through the resource's TextField.
                resourceText = Convert.ToString(Parent.GetObject(CellData.Resource.TextField, CellData.ResourceData))!;
                if (CellData.InternalFields != null)
                {
                    // Without InternalFields, style keeps the value from an earlier CellData, or
                    // stays empty on the first set.
                    style = "margin-left: " + CellData.InternalFields.IconLeft;
                }

                // Event callback for RenderCell
                if (Parent.Delegates?.OnRenderCell != null)
                {
                    // Only ElementType and GroupIndex are filled in, and only CssClasses is read
                    // back after the awaited callback.
                    RenderCellEventArgs args = new RenderCellEventArgs();
                    args.ElementType = CellData.Type;
                    args.GroupIndex = CellData.GroupIndex;
                    await SfBaseUtils.InvokeEvent(Parent.Delegates.OnRenderCell, args);

                    if (args.CssClasses?.Count > 0)
                    {
                        classNames.AddRange(args.CssClasses!);
                    }
                }

                // tabindex 0 makes the cell keyboard-focusable. When GroupIndex is null the value
                // is null, and Blazor then leaves data-group-index out.
                attributes = new Dictionary<string, object>()
                {
                    { "class", string.Join(" ", classNames.ToArray()) },
                    { "tabindex", "0" },
                    { "data-group-index", CellData.GroupIndex?.ToString() },
                };
            }
        }

        /// <summary>
        /// Method to build component
        /// </summary>
        /// <param name="__builder">Represents language elements.</param>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "td");
            __builder.AddMultipleAttributes(1, attributes);
            // The icon is drawn only for parent nodes whose InternalFields is non-empty. It is
            // indented by the same IconLeft that sets the text style.
            if (CellData.ClassName.Contains("e-parent-node"))
            {
                if (CellData.InternalFields?.Count > 0)
                {
                    __builder.OpenElement(2, "div");
                    __builder.AddAttribute(3, "class", CellData.InternalFields.TreeIconClass);
                    __builder.AddAttribute(4, "data-sf-style", "margin-left: " + CellData.InternalFields.IconLeft);
                    // Passing this as the receiver makes the component re-render after the click
                    // handler finishes. CellData is read when the click happens, not when the cell
                    // renders.
                    __builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, e => OnTreeIconClick(CellData)));
                    __builder.CloseElement();
                }
            }

            if (Parent.ActiveViewOptions.ResourceHeaderTemplate != null)
            {
                // The template gets the TemplateContext built in OnParametersSetAsync. Its
                // sequence number 6 stays separate from the default branch's 7–10, which keeps
                // render diffing stable.
                __builder.AddContent(6, Parent.ActiveViewOptions.ResourceHeaderTemplate(TemplateData));
            }
            else
            {
                __builder.OpenElement(7, "div");
                __builder.AddAttribute(8, "class", "e-text-ellipsis e-resource-text");
                __builder.AddAttribute(9, "data-sf-style", style);
                __builder.AddContent(10, resourceText);
                __builder.CloseElement();
            }

            __builder.CloseElement();
        }
    }
}
