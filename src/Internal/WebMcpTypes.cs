/*
 * Defines the error, tool-description and response types used when schedule actions are exposed as
 * WebMCP tools, plus dictionary helpers that read and validate tool arguments. A tool call's
 * arguments arrive as a string-keyed dictionary. The helpers pull strings, dates or raw objects
 * out of it and throw WebMcpException with the InvalidArgument code when a value is missing or
 * unusable. The exception carries a failure code and tool name only when it is built through the
 * internal constructors; the public ones leave both at their defaults. Tool and response
 * properties map to fixed camelCase JSON names through JsonPropertyName attributes, so renaming a
 * C# property does not change the serialized shape.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using System.Globalization;
using System.Dynamic;
using System.Linq.Expressions;
using System.Timers;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Data;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Schedule;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Schedule.Internal;
using Microsoft.AspNetCore.Components.Forms;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Represents an error thrown by the Schedule WebMCP façade.
    /// </summary>
    public sealed class WebMcpException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WebMcpException"/> class.
        /// </summary>
        public WebMcpException()
        {
        }

        /// <summary>
        /// Initializes a new instance with a message.
        /// </summary>
        /// <param name="message">Error message.</param>
        public WebMcpException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance with a message and inner exception.
        /// </summary>
        /// <param name="message">Error message.</param>
        /// <param name="innerException">Inner exception.</param>
        public WebMcpException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Gets the failure category.
        /// </summary>
        internal WebMcpErrorCode Code { get; }

        /// <summary>
        /// Gets the tool name associated with the failure.
        /// </summary>
        internal string ToolName { get; }

        /// <summary>
        /// Initializes a categorized WebMCP exception.
        /// </summary>
        /// <param name="code">Failure category.</param>
        /// <param name="toolName">Tool name.</param>
        /// <param name="message">Error message.</param>
        internal WebMcpException(WebMcpErrorCode code, string toolName, string message)
            : base(message)
        {
            // Code and ToolName are get-only, so they can be assigned only here in a constructor
            // and are fixed from then on.
            Code = code;
            ToolName = toolName;
        }

        /// <summary>
        /// Initializes a categorized WebMCP exception with an inner cause.
        /// </summary>
        /// <param name="code">Failure category.</param>
        /// <param name="toolName">Tool name.</param>
        /// <param name="message">Error message.</param>
        /// <param name="inner">Inner exception.</param>
        internal WebMcpException(WebMcpErrorCode code, string toolName, string message, Exception inner)
            : base(message, inner)
        {
            // Same assignments as the three-argument constructor, with the inner cause passed to
            // the base exception.
            Code = code;
            ToolName = toolName;
        }
    }

    /// <summary>
    /// Internal projection of a registered WebMCP tool.
    /// </summary>
    internal sealed class WebMcpTool : IWebMcpTool
    {
        /// <summary>
        /// Gets or sets the registered tool name.
        /// </summary>
        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the human-readable tool description.
        /// </summary>
        [JsonPropertyName("description")]
        public string Description { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the input schema for parameters.
        /// </summary>
        [JsonPropertyName("inputSchema")]
        public string InputSchema { get; set; }

        /// <summary>
        /// Gets or sets the optional output schema.
        /// </summary>
        [JsonPropertyName("outputSchema")]
        public object OutputSchema { get; set; }

        /// <summary>
        /// Gets or sets the tool annotations.
        /// </summary>
        [JsonPropertyName("annotations")]
        public object Annotations { get; set; }
    }

    /// <summary>
    /// Internal JSON response envelope returned by WebMCP tool execution.
    /// </summary>
    internal sealed class WebMcpToolResponse
    {
        /// <summary>
        /// Gets or sets the content entries.
        /// </summary>
        [JsonPropertyName("content")]
        public List<ContentItem> Content { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the response is an error.
        /// </summary>
        [JsonPropertyName("isError")]
        public bool IsError { get; set; }

        /// <summary>
        /// Internal content projection.
        /// </summary>
        internal sealed class ContentItem
        {
            /// <summary>
            /// Gets or sets the content item type.
            /// </summary>
            [JsonPropertyName("type")]
            public string Type { get; set; }

            /// <summary>
            /// Gets or sets the text payload.
            /// </summary>
            [JsonPropertyName("text")]
            public string Text { get; set; }
        }
    }
}

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Argument readers for tool calls; each treats a null dictionary exactly like a missing key.
    /// </summary>
    internal static class ScheduleDictionaryExtensions
{
    /// <summary>
    /// A key that is present but maps to null fails just like a missing key, and the message names
    /// both the key and the tool.
    /// </summary>
    public static void ValidateRequired(this IDictionary<string, object> args, string toolName, string key)
    {
        if (args == null || !args.TryGetValue(key, out var value) || value == null)
        {
            throw new WebMcpException(WebMcpErrorCode.InvalidArgument, toolName, $"Argument '{key}' is required for tool '{toolName}'.");
        }
    }

    /// <summary>
    /// Never returns null: a missing or null value gives defaultValue, or an empty string when that
    /// is null too. Non-string values are formatted with the invariant culture, so 2.5 becomes
    /// "2.5" regardless of the server's locale.
    /// </summary>
    public static string GetString(this IDictionary<string, object> args, string key, string defaultValue = null)
    {
        if (args != null && args.TryGetValue(key, out var value) && value != null)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture) ?? defaultValue ?? string.Empty;
        }

        return defaultValue ?? string.Empty;
    }

    public static DateTime GetDateTime(this IDictionary<string, object> args, string key)
    {
        if (args != null && args.TryGetValue(key, out var value) && value != null)
        {
            // A DateTime value keeps its clock reading but is relabelled as Local without
            // conversion; for example, 10:00 UTC comes back as 10:00 Local.
            if (value is DateTime dateTime)
            {
                return DateTime.SpecifyKind(dateTime, DateTimeKind.Local);
            }

            // Other values are formatted as text and parsed with the invariant culture. A string
            // without an offset is taken as local time, while one carrying an offset or Z is
            // converted to local time.
            if (DateTime.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out var parsed))
            {
                return parsed;
            }
        }

        // Missing, null and unparsable values all end here; unlike ValidateRequired, the key is
        // passed in the tool-name position.
        throw new WebMcpException(WebMcpErrorCode.InvalidArgument, key, $"Argument '{key}' must be an ISO-8601 date string.");
    }

    /// <summary>
    /// Unlike the other readers, a key that is present with a null value returns null; only an
    /// absent key or a null dictionary throws.
    /// </summary>
    internal static object GetObjectAsObject(this IDictionary<string, object> args, string key)
    {
        if (args != null && args.TryGetValue(key, out var value))
        {
            return value;
        }

        throw new WebMcpException(WebMcpErrorCode.InvalidArgument, key, $"Argument '{key}' is required.");
    }
}
}
