using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Components.Web;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents the arguments of Scroll Event.
    /// </summary>
    public class ScrollEventArgs<T>
    {
        //Number
        /// <summary>
        /// Specifies the end index number of tab or grouped resource.           
        /// </summary>
        public int EndIndex { get; internal set; }
        //DateTime
        /// <summary>
        /// Specifies the end date value of the current scrolling.
        /// </summary>
        public DateTime EndDate { get; internal set; }
        //Number
        /// <summary>
        /// Specifies the start index number of tab or grouped resource.
        /// </summary>
        public int StartIndex { get; internal set; }
        //Date
        /// <summary>
        /// Specifies the start date value of the current scrolling. This value is valid for timeline views only.
        /// </summary>
        public DateTime StartDate { get; internal set; }
        /// <summary>
        /// Specifies the resource details of scrolled view events. 
        /// </summary>
        public IEnumerable<object> ResourceData { get; internal set; }
        /// <summary>
        /// Specifies the collection of events within the displayed window. 
        /// </summary>
        public IEnumerable<T> EventData { get; set; }
    }
}
