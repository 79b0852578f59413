using System.Text.Json.Serialization;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents the scroll options for DragEventArgs and ResizeEventArgs while event drag-and-drop.
    /// </summary>
    public class ScrollOptions
    {
        /// <summary>
        /// Determines whether the scroll need to be performed or not.
        /// </summary>      
        [JsonPropertyName("enable")]
        public bool Enable { get; set; }
        /// <summary>
        /// Specifies the width to scroll while drag a event to near end cells.
        /// </summary>      
        [JsonPropertyName("scrollBy")]
        public int ScrollBy { get; set; }
        /// <summary>
        /// Specifies the delay time in milliseconds while auto scrolling.  
        /// </summary>     
        [JsonPropertyName("timeDelay")]
        public int TimeDelay { get; set; }
    }
}
