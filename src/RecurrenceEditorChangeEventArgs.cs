using Syncfusion.Blazor.Data;

namespace Syncfusion.Blazor.Schedule
{
    #region Recurrence Editor Event Callback Interface
    /// <summary>
    /// Represents the recurrence editor event callback interface for Blazor.
    /// </summary>
    public class RecurrenceEditorChangeEventArgs
    {
        /// <summary>
        /// Specifies the value of the recurrence rule string which is updated while changing the recurrence fields.
        /// </summary>
        public string Value { get; internal set; }

    }
    #endregion
}
