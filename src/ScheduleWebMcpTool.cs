/*
 * Declares one agent tool, either a built-in command or a custom contract with a name, a
 * description and a JSON input schema. When its parameters first arrive and whenever they change,
 * it validates them and keeps the result, which IsValidForRegistration exposes. An invalid setup
 * sends a warning to the browser console instead of throwing. On initialization the tool adds
 * itself to the cascading settings, and on dispose it removes itself. Each change raises the
 * pending-change flags on the settings and on the schedule.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Configures a Scheduler WebMCP tool. Use a built-in Command for framework-supplied schemas, or Command="Custom" to provide an explicit tool contract.
    /// </summary>
    public class ScheduleWebMcpTool : SfDataBoundComponent
    {
        /// <summary>
        /// This starts as Valid so that Validation reads something sensible before the first check
        /// runs.
        /// </summary>
        private ToolValidationResult _validation = ToolValidationResult.Valid;
        /// <summary>
        /// These five fields are the baseline that lets OnParametersSet skip revalidation when
        /// nothing tracked has changed.
        /// </summary>
        private ScheduleWebMcpToolCommand _lastCommand;
        private string _lastName;
        private string _lastDescription;
        private string _lastInputSchema;
        private bool _lastEnabled;

        /// <summary>
        /// Gets or sets the parent settings component.
        /// </summary>
        [CascadingParameter]
        private ScheduleWebMcpSettings ParentSettings { get; set; }

        /// <summary>
        /// Gets or sets the reference of the component under which the current component is declared.[Needs Cascading Parent]
        /// </summary>
        [CascadingParameter]
        private ISchedule GrandParent { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this tool should be registered. The default value is true.
        /// </summary>
        [Parameter]
        public bool Enabled { get; set; } = true;

        /// <summary>
        /// Gets or sets the built-in tool, such as AddEvent, or Custom for an app-defined contract.
        /// </summary>
        [Parameter]
        public ScheduleWebMcpToolCommand Command { get; set; }

        /// <summary>
        /// Gets or sets the browser-visible WebMCP tool name when Command is Custom.
        /// </summary>
        [Parameter]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the agent-facing description when Command is Custom.
        /// </summary>
        [Parameter]
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the JSON Schema object for custom tool arguments.
        /// </summary>
        [Parameter]
        public string InputSchema { get; set; }

        /// <inheritdoc/>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync().ConfigureAwait(true);

            // Validation runs before the tool is added to the settings list, so its result is
            // already set when the list is first read.
            this._validation = this.ValidateConfiguration();

            if (!this._validation.IsValid)
            {
                // The warning task is discarded rather than awaited, so initialization does not
                // wait on JS interop. Listed interop failures are caught inside the helper.
                _ = this.InvokeConsoleWarnAsync(this._validation.Warning);
            }

            // With no enclosing settings component the tool is never added to any list, although
            // it still validates and raises the schedule flag.
            this.ParentSettings?.UpdateChildProperty(this);

            this._lastCommand = this.Command;
            this._lastName = this.Name;
            this._lastDescription = this.Description;
            this._lastInputSchema = this.InputSchema;
            this._lastEnabled = this.Enabled;

            if (this.GrandParent != null)
            {
                this.GrandParent.HasWebMcpToolChanges = true;
            }
        }

        /// <summary>
        /// Sends the message to console.warn through JS interop. If interop throws one of the
        /// listed exception types, the message and the failure reason go to debug output instead.
        /// </summary>
        private async Task InvokeConsoleWarnAsync(string message)
        {
            try
            {
                await this.JSRuntime.InvokeVoidAsync("console.warn", message).ConfigureAwait(true);
            }
            catch (Exception ex) when (
                ex is JSException ||
                ex is JSDisconnectedException ||
                ex is System.InvalidOperationException ||
                ex is OperationCanceledException)
            {
                // Fallback for server-side pre-render scenarios when JS interop is unavailable.
                Debug.WriteLine(message);
                Debug.WriteLine($"[WebMCP] console.warn dispatch failed: {ex.Message}");
            }
        }

        internal ToolValidationResult Validation => this._validation;

        internal bool IsValidForRegistration => this._validation.IsValid;

        /// <inheritdoc/>
        protected override void OnParametersSet()
        {
            base.OnParametersSet();

            // All five tracked parameters must match their stored copies for an early return. So a
            // warning is logged once per change, not on every render.
            if (EqualityComparer<ScheduleWebMcpToolCommand>.Default.Equals(this.Command, this._lastCommand)
                && string.Equals(this.Name, this._lastName, StringComparison.Ordinal)
                && string.Equals(this.Description, this._lastDescription, StringComparison.Ordinal)
                && string.Equals(this.InputSchema, this._lastInputSchema, StringComparison.Ordinal)
                && this.Enabled == this._lastEnabled)
            {
                return;
            }

            // Snapshots are refreshed before validation, so an invalid value is not reported again
            // on the next parameter pass.
            this._lastCommand = this.Command;
            this._lastName = this.Name;
            this._lastDescription = this.Description;
            this._lastInputSchema = this.InputSchema;
            this._lastEnabled = this.Enabled;

            // Recompute validation when parameters change after initialization.
            this._validation = this.ValidateConfiguration();

            if (!this._validation.IsValid)
            {
                _ = this.InvokeConsoleWarnAsync(this._validation.Warning);
            }

            // The tool is not re-added here, so its position in the settings list stays the same.
            // Only the unresolved flag is raised.
            if (this.ParentSettings != null)
            {
                this.ParentSettings.HasUnresolvedChanges = true;
            }

            if (this.GrandParent != null)
            {
                this.GrandParent.HasWebMcpToolChanges = true;
            }
        }

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            // Removal happens only on an explicit dispose, and only if the tool was registered
            // under settings.
            if (disposing && this.ParentSettings != null)
            {
                this.ParentSettings.RemoveChildProperty(this);
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The checks run in a fixed order and the first failure wins. Command None is always
        /// invalid. Custom needs a non-blank Name, Description and InputSchema, and the schema must
        /// parse with an object root. A built-in command must leave InputSchema blank; for example,
        /// Command=AddEvent with InputSchema "{}" is rejected.
        /// </summary>
        private ToolValidationResult ValidateConfiguration()
        {
            if (this.Command == ScheduleWebMcpToolCommand.None)
            {
                return new ToolValidationResult(
                    false,
                    "[WebMCP] Skipping invalid custom tool: Command is required. " +
                    "Set Command to a built-in member or to Custom. The Scheduler will continue rendering and other tools will still register.");
            }

            if (this.Command == ScheduleWebMcpToolCommand.Custom)
            {
                if (string.IsNullOrWhiteSpace(this.Name))
                {
                    return new ToolValidationResult(
                        false,
                        "[WebMCP] Skipping invalid custom tool: Name is required. " +
                        "The Scheduler will continue rendering and other tools will still register.");
                }

                if (string.IsNullOrWhiteSpace(this.Description))
                {
                    return new ToolValidationResult(
                        false,
                        "[WebMCP] Skipping invalid custom tool: Description is required. " +
                        "The Scheduler will continue rendering and other tools will still register.");
                }

                if (string.IsNullOrWhiteSpace(this.InputSchema))
                {
                    return new ToolValidationResult(
                        false,
                        "[WebMCP] Skipping invalid custom tool: InputSchema is required. " +
                        "The Scheduler will continue rendering and other tools will still register.");
                }

                // The parser's own message is placed inside the warning, which also names the
                // tool.
                if (!TryParseInputSchemaObject(this.InputSchema, out string inputSchemaError))
                {
                    return new ToolValidationResult(
                        false,
                        $"[WebMCP] Skipping invalid custom tool '{this.Name}': InputSchema is not a valid object-rooted JSON document. {inputSchemaError} " +
                        $"The Scheduler will continue rendering and other tools will still register.");
                }

                return ToolValidationResult.Valid;
            }

            // A whitespace-only schema counts as unset here, so it is accepted for built-in
            // commands.
            if (!string.IsNullOrWhiteSpace(this.InputSchema))
            {
                return new ToolValidationResult(
                    false,
                    $"[WebMCP] Skipping invalid custom tool: InputSchema is set but " +
                    $"Command=\"{this.Command}\" is a built-in. InputSchema only applies to Command=\"Custom\". " +
                    $"The tool will not be registered.");
            }

            return ToolValidationResult.Valid;
        }

        /// <summary>
        /// Returns true with error left null only for text that parses as JSON and has an object
        /// root. The blank check repeats the caller's so the method also stands on its own.
        /// </summary>
        private static bool TryParseInputSchemaObject(string value, out string error)
        {
            error = null;
            if (string.IsNullOrWhiteSpace(value))
            {
                error = "InputSchema is empty.";
                return false;
            }

            JsonDocument document = null;
            try
            {
                // Malformed text raises JsonException, which becomes a false result carrying the
                // parser's message.
                document = JsonDocument.Parse(value);
            }
            catch (JsonException ex)
            {
                error = "InputSchema is not valid JSON: " + ex.Message;
                return false;
            }

            // The parsed document is disposed once the root kind has been read, since nothing else
            // keeps it.
            using (document)
            {
                JsonElement root = document.RootElement;
                // Valid JSON with a non-object root is rejected. For example, "[]" reports "got
                // Array" and "42" reports "got Number".
                if (root.ValueKind != JsonValueKind.Object)
                {
                    error = $"InputSchema root must be a JSON object; got {root.ValueKind}.";
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Pairs the validity flag with its warning text. Warning is empty when the result is
        /// valid.
        /// </summary>
        internal readonly struct ToolValidationResult
        {
            public ToolValidationResult(bool isValid, string warning)
            {
                this.IsValid = isValid;
                this.Warning = warning;
            }

            public bool IsValid { get; }

            public string Warning { get; }

            /// <summary>
            /// A single shared instance represents every valid result.
            /// </summary>
            public static ToolValidationResult Valid { get; } = new ToolValidationResult(true, string.Empty);
        }
    }
}
