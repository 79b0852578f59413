using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Renders the colgroup in the table body.
    /// </summary>
    public class ColGroupRender : ComponentBase
    {
        /// <summary>
        /// Specifies the last level cells of the table.
        /// </summary>
        [Parameter]
        public List<CellData> LastLevel { get; set; }

        private List<CellData> lastLevel { get; set; }
        private int? length { get; set; }

        /// <summary>
        /// Updates the render values based on the provided.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            if(LastLevel!=null && LastLevel != lastLevel)
            {
                lastLevel = LastLevel;
                length = LastLevel.Count;
                if (LastLevel.First() != null)
                {
                    if (LastLevel.First().ColSpan!=null)
                    {
                            length = LastLevel.Select(value => value.ColSpan).Aggregate((int? prev, int? next) => {
                                int? prevs = prev;
                                int? nexts = next;
                                return (prevs.HasValue && nexts.HasValue) ? prevs.GetValueOrDefault() + (int?)nexts.GetValueOrDefault() : null;
                            });
                    }
                }

            }

        }

        /// <summary>
        /// Defines the build-in render for the ColGrop.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "colgroup");
            for (var i = 0; i < length; i++)
            {
                __builder.AddMarkupContent(1, "<col>");
            }

            __builder.CloseElement();
        }
    }
}
