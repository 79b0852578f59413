using System;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Internal;
using System.Text.Json.Serialization;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents the arguments of CellClick Event.
    /// </summary>
    public class CellClickEventArgs
    {
        /// <summary>
        /// Decides whether the current action to be continued further or not based on the conditions.
        /// </summary>
        public bool Cancel { get; set; }
        /// <summary>
        /// Specifies the end time of the current selected cell.
        /// </summary>
        [JsonPropertyName("endTime")]
        public DateTime EndTime { get; set; }
        /// <summary>
        /// Provides the information about the mouse-pointer event of the cell element click.
        /// </summary>
        public MouseEventArgs MouseEventArgs { get; set; }
        /// <summary>
        /// Specifies the resource group row number in which the current action is performed.
        /// </summary>
        [JsonPropertyName("groupIndex")]
        public int GroupIndex { get; set; }
        /// <summary>
        /// Determines whether the selected cell is an all-day cell or not.
        /// </summary>
        [JsonPropertyName("isAllDay")]
        public bool IsAllDay { get; set; }
        /// <summary>
        /// Specifies the start time of the current selected cell.
        /// </summary>
        [JsonPropertyName("startTime")]
        public DateTime StartTime { get; set; }
    }
}
