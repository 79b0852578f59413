using System.Text.Json.Serialization;

#nullable enable annotations
namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Specifies the editor action that is currently being performed. The editor action is an operation by which the editor window is rendered or event record is saved.
    /// </summary>
    public enum CurrentAction
    {
        /// <summary>
        /// Raised when the event add action.
        /// </summary>
        Add = 0,

        /// <summary>
        /// Raised when the event save action.
        /// </summary>
        Save = 1,

        /// <summary>
        /// Raised when the event occurrence delete action.
        /// </summary>
        Delete = 2,

        /// <summary>
        /// Raised when delete occurrence the events.
        /// </summary>
        DeleteOccurrence = 3,

        /// <summary>
        /// Raised when delete series the events.
        /// </summary>
        DeleteSeries = 4,

        /// <summary>
        /// Raised when occurrence edit the events.
        /// </summary>
        EditOccurrence = 5,

        /// <summary>
        /// Raised when series edit the events.
        /// </summary>
        EditSeries = 6,

        /// <summary>
        /// Raised when following edit the events.
        /// </summary>
        EditFollowingEvents = 7,

        /// <summary>
        /// Raised when following delete the events.
        /// </summary>
        DeleteFollowingEvents = 8,

        /// <summary>
        /// Raised when the event editing or adding operation has been cancelled.
        /// </summary>
        Cancel = 9,

        /// <summary>
        /// No action is in progress.
        /// </summary>
        None = 10
    };
}
