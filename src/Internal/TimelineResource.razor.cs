/*
 * Renders the resource column of the timeline as a table with one row per rendered resource; each
 * row carries the resource's hidden-row class and a TimelineResourceCell. When a new resource list
 * arrives, SetAttributes recomputes the table classes and the data attributes on the wrapper div,
 * which record the last rendered group index and, under virtual scrolling, the expanded resource
 * count and last expanded index.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Collections.Generic;
using System.Linq;
using static Syncfusion.Blazor.Schedule.Internal.ScheduleUtils;
namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// `TimelineResource` module is used to handle rendering of the resource column in timeline view of Schedule component.
    /// </summary>
    /// <typeparam name="TCell">Model class name.</typeparam>
    public class TimelineResource<TCell> : ComponentBase
    {
        [CascadingParameter]
        private SfSchedule<TCell> Parent { get; set; }

        [Parameter]
        public List<CellData> RenderedResource { get; set; }
        /// <summary>
        /// Last list processed; OnParametersSet compares by reference, so attributes are rebuilt
        /// only for a new list instance.
        /// </summary>
        private List<CellData> renderedResource { get; set; }
        private string classNames = string.Empty;
        /// <summary>
        /// Extra attributes on the wrapper div, cleared and refilled by SetAttributes.
        /// </summary>
        private IDictionary<string, object> attributes = new Dictionary<string, object>();

        /// <summary>
        /// Renders one row per rendered resource.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "e-resource-column-wrap");
            builder.AddMultipleAttributes(2, attributes);
            builder.OpenElement(3, "table");
            builder.AddAttribute(4, "role", "presentation");
            builder.AddAttribute(5, "class", classNames);
            builder.OpenElement(6, "tbody");
            foreach (CellData resource in RenderedResource)
            {
                builder.OpenElement(7, "tr");
                builder.AddAttribute(8, "class", resource.InternalFields.HiddenRowClass);
                builder.OpenComponent<TimelineResourceCell<TCell>>(9);
                builder.AddComponentParameter(10, "CellData", resource);
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// The table always gets the base schedule classes, plus e-auto-height when auto row height
        /// applies to non-adaptive grouping or when virtual scrolling is on.
        /// </summary>
        private void SetAttributes()
        {
            attributes.Clear();
            List<string> isContentDisplay = new List<string> { "e-schedule-table", "e-resource-column-table" };
            if (!Parent.UIStateValues.IsGroupAdaptive && Parent.EnableAutoRowHeight)
            {
                var isResourceEnabled = Parent.ActiveViewOptions.Group.Resources != null && Parent.ActiveViewOptions.Group.Resources.Length > 0;
                if (isResourceEnabled)
                {
                  AddOrSkip(isContentDisplay, "e-auto-height");
                }
            }
            // An empty resource list makes LastOrDefault return null; that failure, or any other
            // here, is rethrown as InvalidOperationException carrying the parent's error message.
            try
            {
                AddOrUpdateItem(attributes, "data-rendered-index", RenderedResource.LastOrDefault().GroupIndex.ToString());
            }
            catch
            {
                throw new System.InvalidOperationException(Parent.errorMessage);
            }

            // Virtual scrolling also records how many resources are expanded and the group index
            // of the last one.
            if (Parent.ActiveViewOptions.AllowVirtualScrolling)
            {
                AddOrSkip(isContentDisplay, "e-auto-height");
                AddOrUpdateItem(attributes, "data-expanded-count", Parent.ResourceBase.ExpandedResources?.Count.ToString());
                AddOrUpdateItem(attributes, "data-expanded-index", Parent.ResourceBase.ExpandedResources?.LastOrDefault().GroupIndex.ToString());
            }
            classNames = string.Join(" ", isContentDisplay.ToArray());
        }

        protected override void OnParametersSet()
        {
            base.OnParametersSet();
            if (RenderedResource != null && RenderedResource != renderedResource)
            {
                renderedResource = RenderedResource;
                SetAttributes();
            }
        }
    }
}
