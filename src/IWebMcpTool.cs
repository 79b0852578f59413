/*
 * A WebMCP tool as the Scheduler exposes it to agents: its registered name, the description the
 * agent reads and the JSON input schema of its arguments.
 */
namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents a WebMCP tool exposed by the Scheduler.
    /// </summary>
    public interface IWebMcpTool
    {
        /// <summary>
        /// Gets the registered tool name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the agent-facing tool description.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Gets the JSON Schema of the tool arguments, as JSON text.
        /// </summary>
        string InputSchema { get; }
    }
}
