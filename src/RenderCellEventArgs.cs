using System;
using System.Collections.Generic;
using Syncfusion.Blazor.Internal;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents the arguments of RenderCell Event.
    /// </summary>
    public class RenderCellEventArgs
    {
        /// <summary>
        /// Specifies the value of the current slot date.
        /// </summary>
        public DateTime Date { get; internal set; }
        /// <summary>
        /// Specifies the CSS class name to customize
        /// </summary>
        public List<string> CssClasses { get; set; }
        /// <summary>
        /// Determines the current element type. (i.e.) empty cells, more-indicator, all-day cells and work-cells.
        ///  `EmptyCells` - Typically used at header elements.
        ///  `WorkCells` - Use to perform render cell action at work cells.
        ///  `AllDayCells` - Use to perform render cell action at all day row cells.
        ///  `HeaderCells` - Typically used at timescale header elements.
        ///  `HeaderIndentCells` - Typically used at header indent elements.
        ///  `MoreIndicator` - To perform render cell action at more indicator cells.
        ///  `Resource` - Typically used at header indent elements.
        /// </summary>
        [System.ComponentModel.DefaultValue(ElementType.EmptyCells)]
        public ElementType ElementType { get; internal set; }
        /// <summary>
        /// Determines the current cell's resource group index.
        /// </summary>
        public int? GroupIndex { get; internal set; }
    }
}
