using System;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Internal;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents the arguments of ResizeStart and Resizing Events.
    /// </summary>
    public class ResizeEventArgs<T>
    {
        /// <summary>
        /// Decides whether the current action to be continued further or not based on the conditions.
        /// </summary>
        [JsonPropertyName("cancel")]
        public bool Cancel { get; set; }
        /// <summary>
        /// Specifies the event data.
        /// </summary>
        [JsonIgnore]
        public T Data { get; set; }
        /// <summary>
        /// Specifies the updated end time of the current resized event.
        /// </summary>
        [JsonPropertyName("endTime")]
        public DateTime EndTime { get; set; }
        /// <summary>
        /// Specifies the resource group row number in which the current action is performed.
        /// </summary>
        [JsonPropertyName("groupIndex")]
        public int GroupIndex { get; set; }
        /// <summary>
        /// Specifies the interval-value while resizing the event between cells in pixel.
        /// </summary>
        [JsonPropertyName("interval")]
        public int Interval { get; set; }
        /// <summary>
        /// Specifies the auto scroll options while dragging event.
        /// </summary>
        [JsonPropertyName("scroll")]
        public ScrollOptions Scroll { get; set; }
        /// <summary>
        /// Specifies the start time of the current event.
        /// </summary>
        [JsonPropertyName("startTime")]
        public DateTime StartTime { get; set; }
        /// <summary>
        /// Provides the information about the mouse-pointer event needed to start while event resizing.
        /// </summary>
        [JsonPropertyName("event")]
        public MouseEventArgs MouseEventArgs { get; set; }
    }
}
