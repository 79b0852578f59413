/*
 * Arguments of the OnWebMcpExecute callback, raised before a tool call runs. The host sees which
 * tool was called and with which arguments, and may cancel the call (with its own message),
 * answer it with a result in place of the built-in handler, or skip the confirmation dialog.
 */
using System.Collections.Generic;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Holds the arguments of the OnWebMcpExecute event.
    /// </summary>
    public class ScheduleWebMcpExecuteEventArgs
    {
        /// <summary>
        /// Gets the command the called tool stands for; Custom for an app-defined tool.
        /// </summary>
        public ScheduleWebMcpToolCommand Command { get; internal set; }

        /// <summary>
        /// Gets the called tool name, without the registration prefix.
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// Gets the tool arguments as plain values: objects as dictionaries, arrays as lists.
        /// </summary>
        public IReadOnlyDictionary<string, object> Arguments { get; internal set; }

        /// <summary>
        /// Gets or sets a value indicating whether the call is cancelled.
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// Gets or sets the message returned to the agent when the call is cancelled.
        /// </summary>
        public string CancellationResponse { get; set; }

        /// <summary>
        /// Gets or sets a result returned to the agent in place of the built-in handling.
        /// </summary>
        public object Result { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the user is asked to confirm the call. The default value is true.
        /// </summary>
        public bool ShowConfirmationDialog { get; set; } = true;
    }
}
