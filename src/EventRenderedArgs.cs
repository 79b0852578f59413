using System.Collections.Generic;
using Syncfusion.Blazor.Internal;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents the arguments of EventRendered event.
    /// </summary>
    public class EventRenderedArgs<T>
    {
        /// <summary>
        /// Decides whether the selected event to be rendered or not based on the conditions.
        /// </summary>
        public bool Cancel { get; set; }
        /// <summary>
        /// Defines the event data currently rendering.
        /// </summary>
        public T Data { get; set; }
        /// <summary>
        /// Specifies the CSS class name while render the event.
        /// </summary>
        public List<string> CssClasses { get; set; }
        /// <summary>
        /// Specifies the resource group row number in which the current action is performed.
        /// </summary>
        public int GroupIndex { get; internal set; }
        /// <summary>
        /// Specifies the type of event to be render. The possible values are,
        /// `Timeline` - Indicates time line events.
        /// `AllDay` - Indicates allDay events.
        /// `Time` - Indicates time events.
        /// `QuickInfo` - Indicates quick info events.
        /// </summary>
        public AppointmentType AppointmentType { get; internal set; }
        /// <summary>
        /// Specifies the attribute of the element dictionary object while rendering.
        /// </summary>
        public Dictionary<string, object> Attributes { get; set; }

    }
}
