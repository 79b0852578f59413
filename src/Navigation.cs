using System;
using Syncfusion.Blazor.Internal;
using System.Text.Json.Serialization;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents the arguments of NavigatingEvent Event.
    /// </summary>
    public class NavigatingEventArgs
    {
        /// <summary>
        /// Determines the type of action which made to change the current view display like previous or next button action, header bar date range click action.
        ///  `PreviousClick` - Current view display changed through previous button action on header bar. 
        ///  `NextClick` - Current view display changed through next button action on header bar.
        ///  `DateNavigate` - Current view display changed through header bar date change. 
        /// </summary>
        public ActionType ActionType { get; internal set; }
        /// <summary>
        /// Decides whether the current action to be continued further or not based on the conditions.
        /// </summary>
        public bool Cancel { get; set; }
        /// <summary>
        /// Specifies the current date of the view.
        /// </summary>
        public DateTime CurrentDate { get; set; }
        /// <summary>
        /// Specifies the current view.
        ///  `Day` - Day view
        ///  `Week` - Week view
        ///  `Month` - Month view
        ///  `TimelineDay` - Day view with timeline mode.
        ///  `TimelineWeek` - Week view with timeline mode.
        ///  `TimelineMonth` - Month view with timeline mode. 
        /// </summary>
        public View CurrentView { get; set; }
        /// <summary>
        /// Specifies the previous date of the view.
        /// </summary>
        public DateTime PreviousDate { get; internal set; }
        /// <summary>
        /// Specifies the previous view.
        /// </summary>
        public View PreviousView { get; internal set; }
        /// <summary>
        /// Specifies the current view index.
        /// </summary>
        public int ViewIndex { get; internal set; }
    }
    /// <summary>
    /// Represents the navigate options with auto navigation setttings.
    /// </summary>
    public class NavigateOptions
    {
        /// <summary>
        /// Determines whether the element navigation is enabled or not.
        /// </summary>
        [JsonPropertyName("enable")]
        public bool Enable { get; set; }
        /// <summary>
        /// Specifies the navigation timing to perform auto navigation.
        /// </summary>
        [JsonPropertyName("timeDelay")]
        public int TimeDelay { get; set; }
    }
}
