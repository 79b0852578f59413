using System.Collections.Generic;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Internal;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents the arguments of EventClick Event.
    /// </summary>
    public class EventClickArgs<T>
    {
        /// <summary>
        /// Decides whether the current action to be continued further or not based on the conditions.
        /// </summary>
        public bool Cancel { get; set; }
        /// <summary>
        /// Provides the information about the mouse-pointer event of the element click.
        /// </summary>
        public MouseEventArgs MouseEventArgs { get; internal set; }
        /// <summary>
        /// Specifies the clicked event data from the current view.  
        /// </summary>
        public T Event { get; set; }
        /// <summary>
        /// Specifies the multiple events, if the target event has. 
        /// </summary>
        public List<T> EventCollection { get; set; }
        /// <summary>
        ///  Specifies the resource group row number in which the current action is performed.
        /// </summary>
        public int GroupIndex { get; internal set; }
    }
}
