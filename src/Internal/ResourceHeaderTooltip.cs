/*
 * Shows a hover tooltip over the schedule's resource header cells, filled from the active view's
 * group header tooltip template. When the tooltip is about to render, a JavaScript call maps the
 * pointer position to a header cell index. That index selects the cell whose resource data feeds
 * the template. The chosen context is kept in a field that the content template reads when it
 * renders.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Popups;
using System;
using System.Threading.Tasks;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Represents the ResourceHeaderTooltip
    /// </summary>
    /// <typeparam name="TValue">Specifies the model class</typeparam>
    public class ResourceHeaderTooltip<TValue> : ComponentBase
    {

        [CascadingParameter]
        private SfSchedule<TValue> parent { get; set; }

        /// <summary>
        /// Its close effect is set to none in OnInitialized.
        /// </summary>
        private AnimationModel animation { get; set; } = new AnimationModel();

        /// <summary>
        /// Context handed to the header tooltip template. It stays null until a resource cell is
        /// resolved, and a lookup that finds no cell keeps the previous context.
        /// </summary>
        private TemplateContext resources { get; set; }

        /// <summary>
        /// Selector built in OnInitialized that limits the tooltip to resource cells inside this
        /// schedule's element. For a schedule ID of "schedule1" it becomes "#schedule1
        /// .e-resource-cells".
        /// </summary>
        private string target { get; set; }

        /// <summary>
        /// Renders the tooltip for the resource header cells
        /// </summary>
        /// <param name="builder">Specifies the render tree builder</param>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfTooltip>(0);
            builder.AddComponentParameter(1, "Position", Syncfusion.Blazor.Popups.Position.BottomRight);
            builder.AddComponentParameter(2, "OpensOn", "Hover");
            // The tooltip follows the pointer, except in adaptive mode.
            builder.AddComponentParameter(3, "MouseTrail", !this.parent.IsAdaptive);
            builder.AddComponentParameter(4, "OffsetY", 10d);
            builder.AddComponentParameter(5, "ShowTipPointer", false);
            builder.AddComponentParameter(6, "OnRender", EventCallback.Factory.Create<TooltipEventArgs>(this, this.RenderTooltip));
            builder.AddComponentParameter(7, "CssClass", this.parent.CssClass + " e-schedule-event-tooltip");
            builder.AddComponentParameter(8, "Target", this.target);
            builder.AddComponentParameter(9, "TargetContainer", "#" + this.parent.ID);
            builder.AddComponentParameter(10, "EnableRtl", this.parent.EnableRtl);
            builder.AddComponentParameter(11, "Animation", this.animation);
            builder.AddAttribute(12, "ContentTemplate", (RenderFragment)(contentBuilder =>
            {
                // Renders nothing when no template is set or no cell has been resolved yet.
                if (this.parent.ActiveViewOptions.Group.HeaderTooltipTemplate != null && this.resources != null)
                {
                    contentBuilder.AddContent(13, this.parent.ActiveViewOptions.Group.HeaderTooltipTemplate(this.resources));
                }
            }));
            builder.AddComponentReferenceCapture(14, tooltip => this.tooltipRef = (SfTooltip)tooltip);
            builder.CloseComponent();
        }

        private SfTooltip tooltipRef;

        /// <summary>
        /// Closes the open resource header tooltip.
        /// </summary>
        internal async Task CloseAsync()
        {
            if (this.tooltipRef != null)
            {
                await this.tooltipRef.CloseAsync(null);
            }
        }

        /// <summary>
        /// Renders the tooltip template
        /// </summary>
        /// <param name="args">Specifies the tooltip event args</param>
        /// <returns>Returns the render tasks</returns>
        private async Task RenderTooltip(TooltipEventArgs args)
        {
            // The pointer coordinates are truncated to whole pixels and sent with the schedule's
            // data id. The call returns the cell index as a string, and an empty result leads to
            // no cell below.
            string index = await this.parent.InvokeMethod<string>("sfBlazor.Schedule.getTargetDetails", true, this.parent.dataId, (int)args.Left.Value, (int)args.Top.Value, "resource");
            CellData cellData;
            // With more than one resource collection, non-timeline views and the horizontal
            // timeline year view stack resource headers in rows. A second call then finds the row,
            // and the cell comes from colLevels[row][index]; row "1" with index "3" gives
            // colLevels[1][3]. All other cases index the last resource level directly.
            if (this.parent.ResourceCollection.Count > 1 && (this.parent.CurrentView.ToString().IndexOf("Timeline") == -1 || (this.parent.CurrentView == View.TimelineYear && this.parent.ActiveViewOptions.Orientation == Orientation.Horizontal)))
            {
                string rowIndex = await this.parent.InvokeMethod<string>("sfBlazor.Schedule.getRowIndex", true, this.parent.dataId, (int)args.Left.Value, (int)args.Top.Value);
                cellData = !string.IsNullOrEmpty(rowIndex) && !string.IsNullOrEmpty(index) ? this.parent.ActiveView.colLevels[int.Parse(rowIndex)][int.Parse(index)] : null;
            }
            else
            {
                cellData = !string.IsNullOrEmpty(index) ? this.parent.ResourceBase.LastResourceLevel[int.Parse(index)] : null;
            }
            if (cellData != null)
            {
                // Only the resource and its resource data are copied into the template context.
                this.resources = new TemplateContext() { ResourceData = cellData.ResourceData, Resource = cellData.Resource };
            }
        }

        /// <summary>
        /// Invoke after component get initialized
        /// </summary>
        protected override void OnInitialized()
        {
            base.OnInitialized();
            this.animation.Close = new TooltipAnimationSettings() { Effect = Effect.None };
            this.target = "#" + this.parent.ID + " .e-resource-cells";
        }
    }
}
