using Microsoft.AspNetCore.Components.Web;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents the TooltipOpen event arguments.
    /// </summary>
    public class TooltipOpenEventArgs<T>
    {
        /// <summary>
        /// Defines the current event data of the Schedule component.
        /// </summary>
        public T Data { get; internal set; }
        /// <summary>
        /// Prevent the current open action.
        /// </summary>
        public bool Cancel { get; set; }
    }      
}
