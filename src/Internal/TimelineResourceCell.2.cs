/*
 * Renders one left-hand resource cell of a timeline schedule as a table cell, with an optional
 * expand/collapse icon for parent resources, followed by either the view's resource header
 * template or the resource's text. When a new CellData arrives, OnParametersSetAsync rebuilds the
 * cached classes, attributes, text, margin and template context, and the parent's render-cell
 * handler can add CSS classes. BuildRenderTree only reads this cached state. Clicking the icon
 * hands the cell back to the parent schedule to expand or collapse it.
 */
namespace Syncfusion.Blazor.Schedule.Internal
{
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// Represents a timeline resource cell in the Blazor Schedule, providing functionalities for rendering a resource cell with support for hierarchical structures.
    /// </summary>
    /// <typeparam name="TCell">Customized calendar event data type</typeparam>
    public class TimelineResourceCell<TCell> : ComponentBase
    {
        /// <summary>
        /// The cascaded schedule is dereferenced without a null check on every render and parameter
        /// update, so the cell must sit inside an SfSchedule of the same TCell.
        /// </summary>
        [CascadingParameter]
        private SfSchedule<TCell> Parent { get; set; }

        /// <summary>
        /// These attributes are spread onto the td. The dictionary is empty until the first
        /// accepted CellData, then replaced as a whole.
        /// </summary>
        Dictionary<string, object> attributes = new Dictionary<string, object>();

        /// <summary>
        /// CellData
        /// </summary>
        [Microsoft.AspNetCore.Components.Parameter]
        public CellData CellData { get; set; }

        /// <summary>
        /// Holds the last CellData processed. Recomputation happens only when the incoming CellData
        /// differs from it by !=.
        /// </summary>
        private CellData? cellData { get; set; }

        private string resourceText = string.Empty;

        private string style = string.Empty;

        private TemplateContext? TemplateData;

        /// <inheritdoc />
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "td");
            __builder.AddMultipleAttributes(1, attributes);
            // Only parent resources whose InternalFields is non-empty get the tree icon, indented
            // by IconLeft.
            if (CellData.ClassName.Contains("e-parent-node"))
            {
                if (CellData.InternalFields?.Count > 0)
                {
                    __builder.OpenElement(2, "div");
                    __builder.AddAttribute(3, "class", CellData.InternalFields.TreeIconClass);
                    __builder.AddAttribute(4, "style", "margin-left: " + CellData.InternalFields.IconLeft);
                    __builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) => OnTreeIconClick(CellData)));
                    __builder.CloseElement();
                }
            }
            // A resource header template replaces the default text div and receives the
            // TemplateContext built in OnParametersSetAsync.
            if (Parent.ActiveViewOptions.ResourceHeaderTemplate != null)
            {
                __builder.AddContent(6, Parent.ActiveViewOptions.ResourceHeaderTemplate.Invoke(TemplateData));
            }
            else
            {
                __builder.OpenElement(7, "div");
                __builder.AddAttribute(8, "class", "e-text-ellipsis e-resource-text");
                __builder.AddAttribute(9, "style", style);
                __builder.AddContent(10, resourceText);
                __builder.CloseElement();
            }
            __builder.CloseElement();
        }

        private async Task OnTreeIconClick(CellData resource)
        {
            // With virtual scrolling on, the script call is awaited before the parent expands or
            // collapses the resource.
            if (Parent!.ActiveViewOptions.AllowVirtualScrolling == true)
            {
                await Parent.InvokeMethod("sfBlazor.Schedule.scrollContentReady", new object[] { Parent.dataId, false });
            }
            await Parent.ExpandcollapseResource(resource);
        }

        /// <inheritdoc />
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            if (CellData != null && CellData != cellData)
            {
                cellData = CellData;
                // Copies the classes so that appending to them never changes CellData.ClassName
                // itself.
                List<string>? cellClasses = new List<string>(CellData.ClassName);
                TemplateData = new TemplateContext()
                {
                    Resource = CellData.Resource,
                    ResourceData = CellData.ResourceData
                };

                //Default cell class
                cellClasses.Add("e-resource-left-td");

                // The label comes from the resource data via the resource's TextField.
                // Convert.ToString turns a null object into an empty string.
                resourceText = Convert.ToString(Parent.GetObject(CellData.Resource.TextField, CellData.ResourceData))!;
                // Without InternalFields, style keeps whatever value it had from an earlier
                // CellData.
                if (CellData.InternalFields != null)
                {
                    style = "margin-left: " + CellData.InternalFields.IconLeft;
                }

                if (Parent.Delegates?.OnRenderCell != null)
                {
                    RenderCellEventArgs? args = new RenderCellEventArgs()
                    {
                        ElementType = CellData.Type,
                        GroupIndex = CellData.GroupIndex
                    };
                    await Syncfusion.Blazor.Internal.SfBaseUtils.InvokeEvent<RenderCellEventArgs>(Parent.Delegates.OnRenderCell, args);
                    // Handler classes go after the default one. For example, ClassName ["a"] plus
                    // a handler class "x" gives "a e-resource-left-td x".
                    if (args.CssClasses?.Count > 0)
                    {
                        cellClasses.AddRange(args.CssClasses);
                    }
                    args = null;
                }
                // data-group-index is null when GroupIndex is null.
                attributes = new Dictionary<string, object>
                {
                    { "class", string.Join(" ", cellClasses.ToArray()) },
                    { "tabindex", "0" },
                    { "data-group-index", CellData.GroupIndex?.ToString() }
                };
                cellClasses = null;
            }
        }
    }
}
