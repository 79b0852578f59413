using System;
using System.Collections.Generic;
using Syncfusion.Blazor.Internal;
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents the arguments of Events.
    /// </summary>
    public class ActionEventArgs<T>
    {
        /// <summary>
        /// Specifies the collection of events which is added.
        /// </summary>
        public System.Collections.Generic.List<T> AddedRecords {get; set; }
        /// <summary>
        /// Decides whether the current action to be continued further or not based on the conditions
        /// </summary>
        public bool Cancel { get; set; }
        /// <summary>
        /// Specifies the type of save action like drag-and-drop, resize and cell click.
        /// </summary>
        public ActionType ActionType { get;internal set; }
        /// <summary>
        /// Specifies the collection of events which is changed or updated.
        /// </summary>
        public System.Collections.Generic.List<T> ChangedRecords { get; set; }
        /// <summary>
        /// Specifies the collection of events which is deleted.
        /// </summary>
        public System.Collections.Generic.List<T> DeletedRecords { get; set; }
        /// <summary>
        /// Specifies the resource group row number in which the current action is performed.
        /// </summary>
        public int GroupIndex { get; set; }
        /// <summary>
        /// Specifies the error while performing the CRUD action (Binding event's Add, Change, or Remove)
        /// </summary>
        public Exception Error { get; set; }
    }
}
