/*
 * Distinguishes three tool-call failures; with no explicit values, UnknownTool is zero, the enum's
 * default.
 */
namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Error code for tool execution failures.
    /// </summary>
    internal enum WebMcpErrorCode
    {
        UnknownTool,
        InvalidArgument,
        ExecutionFailed
    }
}
