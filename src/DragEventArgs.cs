using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Internal;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents the arguments of DragStart and Drag Event.
    /// </summary>
    public class DragEventArgs<T>
    {
        /// <summary>
        /// Decides whether the current action to be continued further or not based on the conditions.
        /// </summary>
        [JsonPropertyName("cancel")]
        public bool Cancel { get; set; }
        /// <summary>
        /// Specifies the event data while dragging an event.
        /// </summary>
        [JsonIgnore]
        public T Data { get; set; }
        /// <summary>
        /// Specifies the collection of selected events on view.
        /// </summary>
        [JsonIgnore]
        public List<T> SelectedData { get; set; }
        /// <summary>
        /// Specifies the updated end time of the current event.
        /// </summary>
        [JsonPropertyName("endTime")]
        public DateTime EndTime { get; set; }
        /// <summary>
        /// Specifies a collection of element class names.
        /// </summary>
        [JsonPropertyName("excludeSelectors")]
        public string ExcludeSelectors { get; set; }
        /// <summary>
        /// Specifies the resource group row number in which the current action is performed.
        /// </summary>
        [JsonPropertyName("groupIndex")]
        public int GroupIndex { get; set; }
        /// <summary>
        /// Specifies the interval-value while dragging the event between cells in pixel.
        /// </summary>
        [JsonPropertyName("interval")]
        public int Interval { get; set; }
        /// <summary>
        /// Specifies the auto navigate options while drag a event to the end of the cell.
        /// </summary>
        [JsonPropertyName("navigation")]
        public NavigateOptions Navigation { get; set; }
        /// <summary>
        ///  Specifies the auto scroll options while dragging event.
        /// </summary>
        [JsonPropertyName("scroll")]
        public ScrollOptions Scroll { get; set; }
        /// <summary>
        /// Specifies the start time of the current event.
        /// </summary>
        [JsonPropertyName("startTime")]
        public DateTime StartTime { get; set; }
        /// <summary>
        /// Provides the information about the mouse-pointer event needed to start while event dragging.
        /// </summary>
        [JsonPropertyName("event")]
        public MouseEventArgs MouseEventArgs { get; set; }
    }
}
