using Syncfusion.ExcelExport;
namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents the event args when initiating export action.
    /// </summary>
    public class ExcelExportEventArgs:System.EventArgs
    {
        /// <summary>
        /// Defines the worksheet property.
        /// </summary>
        public Worksheet Worksheet { get; set; }
        /// <summary>
        /// Defines the action needs to be performed or not while exporting.
        /// </summary>
        public bool Cancel { get; set; } = false;
    }
}
