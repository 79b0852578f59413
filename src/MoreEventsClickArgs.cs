using System;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Components.Web;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents the arguments of MoreEventsClick Event.
    /// </summary>
    public class MoreEventsClickArgs
    {
        /// <summary>
        /// Decides whether the current action to be continued further or not based on the conditions.
        /// </summary>
        public bool Cancel { get; set; }
        /// <summary>
        /// Specifies the end datetime value of the current data selection.
        /// </summary>
        public DateTime EndTime { get; internal set; }
        /// <summary>
        /// Specifies the resource group row number in which the current action is performed.
        /// </summary>
        public int GroupIndex { get; internal set; }
        /// <summary>
        /// Defines the current consition of event more indicator popup.
        /// </summary>
        public bool IsPopupOpen { get; set; }
        /// <summary>
        /// Specifies the start datetime value of the current data selection.
        /// </summary>
        public DateTime StartTime { get; internal set; }
        /// <summary>
        /// Define the standard view to change.
        /// </summary>
        [JsonConverter(typeof(JsonStringEnumConverter))]
        public View ViewName { get; set; }
    }
}
