using System.ComponentModel;
using System.Text.Json.Serialization;

#nullable enable annotations
namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Defines the popup type.
    /// </summary>
    public enum PopupType
    {
        /// <summary>
        /// Defines the editor popup type.
        /// </summary>
        Editor = 0,
        
        /// <summary>
        /// Defines the event container popup.
        /// </summary>
        EventContainer = 1,

        /// <summary>
        /// Defines the quick info popup.
        /// </summary>
        QuickInfo = 2,
        
        /// <summary>
        /// Defines the recurrence alert popup.
        /// </summary>
        RecurrenceAlert = 3,

        /// <summary>
        /// Defines the delete alert popup.
        /// </summary>
        DeleteAlert = 4,

        /// <summary>
        /// Defines the view event info popup.
        /// </summary>
        ViewEventInfo = 5,

        /// <summary>
        /// Defines the edit event info popup.
        /// </summary>
        EditEventInfo = 6,

        /// <summary>
        /// Defines the validation error popup.
        /// </summary>
        ValidationAlert = 7,

        /// <summary>
        /// Defines the recurrence validation error popup.
        /// </summary>
        RecurrenceValidationAlert = 8,

        /// <summary>
        /// Defines the action sheet shown on a tap hold in the adaptive mode.
        /// </summary>
        ActionSheet = 9
    };
}
