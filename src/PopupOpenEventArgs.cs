using System;
using System.Collections.Generic;
using Syncfusion.Blazor.Internal;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents the arguments of PopupOpen Event.
    /// </summary>
    public class PopupOpenEventArgs<T>
    {
        /// <summary>
        /// Decides whether to continue or not the current opening of popup based on the conditions.
        /// </summary>
        public bool Cancel { get; set; }
        /// <summary>
        /// Specifies the current event data while popup opens.
        /// </summary>
        public T Data { get; set; }
        /// <summary>
        /// Specifies the collection of events from current view.
        /// </summary>
        public List<T> DataCollection { get; set; }
        /// <summary>
        /// Specifies the time (in milliseconds) to popup.
        /// </summary>
        public int Duration { get; set; }
        /// <summary>
        /// Specifies the type of popup to be opening. 
        /// </summary>
        public PopupType Type { get; internal set; }
        /// <summary>
        /// Specifies the event data already reserved time slot of the event.
        /// </summary>
        public List<T> OverlapCollection { get; set; }
    }
}
