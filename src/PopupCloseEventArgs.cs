using System;
using Syncfusion.Blazor.Internal;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents the arguments of PopupClose Event
    /// </summary>
    public class PopupCloseEventArgs<T>
    {
        /// <summary>
        /// Decides whether the current action to be continued further or not based on the conditions.
        /// </summary>
        public bool Cancel { get; set; }
        /// <summary>
        /// Specifies the current popup action.
        /// </summary>
        public CurrentAction CurrentAction { get; internal set; }
        /// <summary>
        /// Specifies the current event data.
        /// </summary>
        public T Data { get; set; }
        /// <summary>
        /// Specifies the type of popup to be close.
        /// </summary>
        public PopupType Type { get; internal set; }
    }
}
