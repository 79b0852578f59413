/*
 * Names the agent tool a ScheduleWebMcpTool declaration stands for. None is the unset default and
 * fails validation; Custom marks a host-defined tool. Each built-in member carries its fixed tool
 * name in [EnumMember], which the adapter reads by reflection to map names to commands and back.
 */
using System.Runtime.Serialization;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Defines the built-in WebMCP tools of the Scheduler, plus Custom for an app-defined tool.
    /// </summary>
    public enum ScheduleWebMcpToolCommand
    {
        /// <summary>
        /// No command set; such a tool is not registered.
        /// </summary>
        None,

        /// <summary>
        /// A command that is not known; configured entries with it never match a call.
        /// </summary>
        Unknown,

        /// <summary>
        /// An app-defined tool with its own Name, Description and InputSchema, answered by OnWebMcpExecute.
        /// </summary>
        Custom,

        /// <summary>
        /// Creates a new event.
        /// </summary>
        [EnumMember(Value = "createEvent")]
        AddEvent,

        /// <summary>
        /// Updates an existing event.
        /// </summary>
        [EnumMember(Value = "updateEvent")]
        UpdateEvent,

        /// <summary>
        /// Deletes an existing event.
        /// </summary>
        [EnumMember(Value = "deleteEvent")]
        DeleteEvent,

        /// <summary>
        /// Switches the active view.
        /// </summary>
        [EnumMember(Value = "changeView")]
        ChangeView,

        /// <summary>
        /// Navigates to a date.
        /// </summary>
        [EnumMember(Value = "navigateDate")]
        NavigateDate,
    }
}
