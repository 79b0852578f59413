using System;
using System.Buffers;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Syncfusion.Blazor.Data;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Internal;
using Microsoft.AspNetCore.Components.Web;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents the arguments of ElementInfo
    /// </summary>
    public class ElementInfo<T>
    {
        /// <summary>
        /// Specifies the currently targeted element type (i.e.) cell or event or more indicator or header element.
        /// </summary>
        public ElementType ElementType { get; internal set; }
        /// <summary>
        /// Specifies the end time of the current targeted element.
        /// </summary>
        public DateTime EndTime { get; internal set; }
        /// <summary>
        /// Specifies the event data of the current targeted element. 
        /// </summary>
        public T EventData { get; set; }
        /// <summary>
        /// Shows whether the current targeted element is for full day or not.
        /// </summary>
        public bool IsAllDay { get; internal set; }
        /// <summary>
        /// Specifies the current resource-group row's resource details.
        /// </summary>
        public List<object> ResourceData { get; internal set; }
        /// <summary>
        /// Specifies the start time of the current targeted element.
        /// </summary>
        public DateTime StartTime { get; internal set; }
    }

    internal class ElementInfoArgs
    {   
    	/// <summary>
        /// Specifies the current targeted row index.
        /// </summary> 		
        [JsonPropertyName("rowIndex")]
        public int? RowIndex { get; set; }
        /// <summary>
        /// Specifies the current targeted column index.
        /// </summary>		
        [JsonPropertyName("colIndex")]
        public int? ColumnIndex { get; set; }
        /// <summary>
        /// Specifies the resource group row number in which the current action is performed.
        /// </summary>
        [JsonPropertyName("groupIndex")]
        public int? GroupIndex { get; set; }
        /// <summary>
        /// Specifies the start time of the current targeted element.
        /// </summary>
        [JsonPropertyName("startTime")]
        public DateTime? StartTime { get; set; }
        /// <summary>
        /// Specifies the end time of the current targeted element.
        /// </summary>
        [JsonPropertyName("endTime")]
        public DateTime? EndTime { get; set; }
        /// <summary>
        /// Shows whether the current targeted element is for full day or not.
        /// </summary>
        [JsonPropertyName("isAllDay")]
        public bool IsAllDay { get; set; }
        /// <summary>
        /// Specifies the event data guid of the current targeted element. 
        /// </summary>
        [JsonPropertyName("guid")]
        public string EventGuid { get; set; }
        /// <summary>
        /// Specifies the currently targeted element type (i.e.) cell or event or more indicator or header element.
        /// </summary>
        [JsonPropertyName("elementType")]
        public string ElementType { get; set; }
    }

    /// <summary>
    /// Represents the arguments of DataBinding Event.
    /// </summary>
    public class DataBindingEventArgs<T>
    {
        /// <summary>
        /// Specifies the collection of event which is rendering          
        /// </summary>
        public System.Collections.Generic.List<T> Result { get; set; }
    }
    /// <summary>
    /// Represents the arguments of DataBound Event.
    /// </summary>
    public class DataBoundEventArgs<T>
    {
        /// <summary>
        /// Gets the collection of event which is rendering            
        /// </summary>
        public System.Collections.Generic.List<T> Result { get; internal set; }
    }
}
