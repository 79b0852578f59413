/*
 * Exposes a scheduler component to AI agents as a small set of callable tools and runs those tools
 * against it. A static catalog of five built-in tool definitions, each with a JSON input schema,
 * is built once per event type. ResolveEffectiveTools merges that catalog with the host's
 * settings, which can disable, rename or add custom tools, and caches the result per settings
 * object. ExecuteHandler finds the effective tool for a command name, lets the host's
 * OnWebMcpExecute hook cancel or answer the call, asks the user to confirm, then dispatches to a
 * handler. Each handler checks permissions, validates the event payload, maps it onto TValue
 * through the scheduler's field mapping and calls the scheduler. Outcomes come back as serialized
 * response envelopes; only a WebMcpException thrown by the hook escapes to the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Provides the built-in WebMCP tool registry and tool execution logic for <see cref="Syncfusion.Blazor.Schedule.SfSchedule{TValue}"/>.
    /// </summary>
    /// <typeparam name="TValue">Specifies the scheduler event type.</typeparam>
    internal sealed class WebMcpAdapter<TValue>
    {
        // Canonical uppercase-initial event-data fields recognized inside the WebMCP tool-argument
        // contract. These names are independent of the scheduler's mapped TValue property names.
        internal static readonly IReadOnlySet<string> IdentificationEventFields = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "Subject",
            "StartTime",
            "EndTime",
        };

        /// <summary>
        /// Fields the updateEvent tool accepts for changing an event. The New prefix keeps them
        /// apart from the identification fields Subject, StartTime and EndTime, so SplitPayload can
        /// route each key by set membership alone. Location, Description and IsAllDay have no
        /// identification twin and always count as updates.
        /// </summary>
        internal static readonly IReadOnlySet<string> UpdateEventFields = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "NewSubject",
            "NewStartTime",
            "NewEndTime",
            "Location",
            "Description",
            "IsAllDay",
        };

        /// <summary>
        /// Fields accepted by createEvent. NormalizeCanonicalEventPayload and EnsureFieldAllowed
        /// reject any other key, matched case-insensitively, with an InvalidArgument error that
        /// lists this set.
        /// </summary>
        internal static readonly IReadOnlySet<string> CreateEventFields = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "Subject",
            "StartTime",
            "EndTime",
            "Location",
            "Description",
            "IsAllDay",
        };

        /// <summary>
        /// Maps each event tool to the fields it accepts: updateEvent takes the union of
        /// identification and update fields (nine names), and deleteEvent takes only the three
        /// identification fields. changeView and navigateDate have no entry, so
        /// GetAllowedFieldsForTool throws UnknownTool for them. Static initializers run in textual
        /// order, so this must stay below the sets it references or they would still be null here.
        /// </summary>
        internal static readonly IReadOnlyDictionary<string, IReadOnlySet<string>> AllowedFieldsByTool = new Dictionary<string, IReadOnlySet<string>>(StringComparer.OrdinalIgnoreCase)
        {
            ["createEvent"] = CreateEventFields,
            ["updateEvent"] = MergeSets(IdentificationEventFields, UpdateEventFields),
            ["deleteEvent"] = IdentificationEventFields,
        };

        // Declared MCP arguments required by each built-in tool.
        private static readonly string[] RequiredEventData = new[] { "eventData" };
        private static readonly string[] RequiredViewName = new[] { "viewName" };
        private static readonly string[] RequiredDate = new[] { "date" };
        /// <summary>
        /// Sent as the JSON enum for changeView's viewName. HandleChangeView does not consult this
        /// array: it parses the name against the View enum and then checks it against the views the
        /// scheduler actually renders.
        /// </summary>
        private static readonly string[] ViewNameEnum = new[]
        {
            "Day", "Week", "WorkWeek", "Month", "Year", "Agenda", "MonthAgenda",
            "TimelineDay", "TimelineWeek", "TimelineWorkWeek", "TimelineMonth", "TimelineYear",
        };

        // Serializes the input schemas of the built-in tools into compact JSON strings.
        private static readonly JsonSerializerOptions InputSchemaJsonOptions = new JsonSerializerOptions
        {
            WriteIndented = false,
            IncludeFields = false,
        };

        /// <summary>
        /// The built-in catalog, filled once by InitializeTools from the static constructor and
        /// only read after that. Because it is static on a generic class, each closed
        /// WebMcpAdapter&lt;TValue&gt; type holds its own list, shared by every adapter of that
        /// type. It is returned directly, wrapped read-only, when no settings are configured.
        /// </summary>
        private static readonly List<IWebMcpTool> webMcpTools = new List<IWebMcpTool>();

        /// <summary>
        /// Builds a case-insensitive union of two sets into a new set, leaving both inputs
        /// unchanged.
        /// </summary>
        private static HashSet<string> MergeSets(IReadOnlySet<string> left, IReadOnlySet<string> right)
        {
            HashSet<string> merged = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (string item in left)
            {
                merged.Add(item);
            }

            foreach (string item in right)
            {
                merged.Add(item);
            }

            return merged;
        }

        // Small builders for readable input/output schema definitions of built-in Schedule WebMCP tools.
        private static Dictionary<string, object?> StringField(string description)
            => new Dictionary<string, object?> { ["type"] = "string", ["description"] = description };

        private static Dictionary<string, object?> BoolField(string description)
            => new Dictionary<string, object?> { ["type"] = "boolean", ["description"] = description };

        /// <summary>
        /// Copies both property maps into a new dictionary, with the right-hand map winning on
        /// duplicate keys. The inputs are not modified, which matters because
        /// eventIdentificationProperties is reused on its own for the deleteEvent schema.
        /// </summary>
        private static Dictionary<string, object?> MergeProperties(Dictionary<string, object?> left, Dictionary<string, object?> right)
        {
            Dictionary<string, object?> merged = new Dictionary<string, object?>();
            foreach (KeyValuePair<string, object?> kv in left)
            {
                merged[kv.Key] = kv.Value;
            }

            foreach (KeyValuePair<string, object?> kv in right)
            {
                merged[kv.Key] = kv.Value;
            }

            return merged;
        }

        // Shared output schema for the built-in tools.
        private static Dictionary<string, object?> OutputSchema() => new Dictionary<string, object?>
        {
            ["type"] = "object",
            ["properties"] = new Dictionary<string, object?>
            {
                ["success"] = new Dictionary<string, object?> { ["type"] = "boolean" },
                ["message"] = new Dictionary<string, object?> { ["type"] = "string" },
            },
            ["required"] = new[] { "success", "message" },
        };

        // Only the deleteEvent tool emits this hint.
        private static Dictionary<string, object?> ConsequentialToolAnnotations() => new Dictionary<string, object?>
        {
            ["consequentialHint"] = true,
        };

        /// <summary>
        /// Input schemas are stored on each tool as compact JSON text, while output schemas and
        /// annotations stay as dictionary objects.
        /// </summary>
        private static string SerializeInputSchema(object schema) => JsonSerializer.Serialize(schema, InputSchemaJsonOptions);


        /// <summary>
        /// Builds the five built-in definitions in a fixed order: createEvent, updateEvent,
        /// deleteEvent, changeView, navigateDate. Every resolved tool list keeps the built-ins in
        /// this order. Only deleteEvent carries annotations.
        /// </summary>
        private static void InitializeTools()
        {
            // Returns early once the catalog holds entries, so a repeated call cannot append
            // duplicate tools.
            if (webMcpTools.Count > 0)
            {
                return;
            }

            // Shared identification fields used to locate an existing event by subject plus optional timing.
            Dictionary<string, object?> eventIdentificationProperties = new Dictionary<string, object?>
            {
                ["Subject"] = StringField("Event subject/title used to identify an existing event. Required."),
                ["StartTime"] = StringField("Existing event start date-time in ISO-8601 format. Optional narrowing for events that share a Subject."),
                ["EndTime"] = StringField("Existing event end date-time in ISO-8601 format. Optional narrowing for events that share a Subject."),
            };

            // Mutation-only fields used to apply changes to an existing event after identification.
            Dictionary<string, object?> eventUpdateProperties = new Dictionary<string, object?>
            {
                ["NewSubject"] = StringField("Updated title of the event."),
                ["NewStartTime"] = StringField("Updated event start date-time in ISO-8601 format."),
                ["NewEndTime"] = StringField("Updated event end date-time in ISO-8601 format."),
                ["Location"] = StringField("Updated event location."),
                ["Description"] = StringField("Updated event description or notes."),
                ["IsAllDay"] = BoolField("Updated all-day flag."),
            };

            // Full caller-supplied event payload used when creating a new event.
            Dictionary<string, object?> eventData = new Dictionary<string, object?>
            {
                ["Subject"] = StringField("Event subject/title."),
                ["StartTime"] = StringField("Event start date-time in ISO-8601 format."),
                ["EndTime"] = StringField("Event end date-time in ISO-8601 format."),
                ["Location"] = StringField("Event location."),
                ["Description"] = StringField("Event description or notes."),
                ["IsAllDay"] = BoolField("Marks the event as all-day."),
            };

            // Input schema for creating a new Scheduler event.
            Dictionary<string, object?> createEventInputSchema = new Dictionary<string, object?>
            {
                ["type"] = "object",
                ["properties"] = new Dictionary<string, object?>
                {
                    ["eventData"] = new Dictionary<string, object?>
                    {
                        ["type"] = "object",
                        ["properties"] = eventData,
                        ["required"] = new[] { "Subject", "StartTime", "EndTime" },
                    },
                },
                ["required"] = RequiredEventData,
            };

            // Input schema for locating and updating an existing Scheduler event.
            Dictionary<string, object?> updateEventInputSchema = new Dictionary<string, object?>
            {
                ["type"] = "object",
                ["properties"] = new Dictionary<string, object?>
                {
                    ["eventData"] = new Dictionary<string, object?>
                    {
                        ["type"] = "object",
                        ["properties"] = MergeProperties(eventIdentificationProperties, eventUpdateProperties),
                        ["required"] = new[] { "Subject" },
                    },
                },
                ["required"] = RequiredEventData,
            };

            // Input schema for locating and deleting an existing Scheduler event.
            Dictionary<string, object?> deleteEventInputSchema = new Dictionary<string, object?>
            {
                ["type"] = "object",
                ["properties"] = new Dictionary<string, object?>
                {
                    ["eventData"] = new Dictionary<string, object?>
                    {
                        ["type"] = "object",
                        ["properties"] = eventIdentificationProperties,
                        ["required"] = new[] { "Subject" },
                    },
                },
                ["required"] = RequiredEventData,
            };

            // Registers the createEvent tool exposed by the Scheduler to the host-side WebMCP bridge.
            webMcpTools.Add(new WebMcpTool
            {
                Name = "createEvent",
                Description = "Create a new Scheduler event. Provide Subject, StartTime and EndTime; Location, Description and IsAllDay are optional.",
                InputSchema = SerializeInputSchema(createEventInputSchema),
                OutputSchema = OutputSchema(),
            });

            // Registers the updateEvent tool exposed by the Scheduler to the host-side WebMCP bridge.
            webMcpTools.Add(new WebMcpTool
            {
                Name = "updateEvent",
                Description = "Update an existing Scheduler event. Identify the event with Subject (StartTime and EndTime are optional narrowers). Apply changes with NewSubject, NewStartTime, NewEndTime, Location, Description, and IsAllDay.",
                InputSchema = SerializeInputSchema(updateEventInputSchema),
                OutputSchema = OutputSchema(),
            });

            // Registers the deleteEvent tool exposed by the Scheduler to the host-side WebMCP bridge.
            webMcpTools.Add(new WebMcpTool
            {
                Name = "deleteEvent",
                Description = "Delete an existing Scheduler event. Identify the event with Subject (StartTime and EndTime are optional narrowers).",
                InputSchema = SerializeInputSchema(deleteEventInputSchema),
                OutputSchema = OutputSchema(),
                Annotations = ConsequentialToolAnnotations(),
            });

            // Input schema for switching the Scheduler's active view.
            Dictionary<string, object?> changeViewInputSchema = new Dictionary<string, object?>
            {
                ["type"] = "object",
                ["properties"] = new Dictionary<string, object?>
                {
                    ["viewName"] = new Dictionary<string, object?>
                    {
                        ["type"] = "string",
                        ["enum"] = ViewNameEnum,
                        ["description"] = "Target view name.",
                    },
                    ["viewIndex"] = new Dictionary<string, object?>
                    {
                        ["type"] = "integer",
                        ["description"] = "Optional view index override. If supplied, takes precedence over viewName.",
                    },
                },
                ["required"] = RequiredViewName,
            };

            // Registers the changeView tool exposed by the Scheduler to the host-side WebMCP bridge.
            webMcpTools.Add(new WebMcpTool
            {
                Name = "changeView",
                Description = "Switch the active view of the scheduler after verifying that the requested view is rendered in the current ScheduleViews collection.",
                InputSchema = SerializeInputSchema(changeViewInputSchema),
                OutputSchema = OutputSchema(),
            });

            // Input schema for navigating the Scheduler content area to a specific date.
            Dictionary<string, object?> navigateDateInputSchema = new Dictionary<string, object?>
            {
                ["type"] = "object",
                ["properties"] = new Dictionary<string, object?>
                {
                    ["date"] = new Dictionary<string, object?>
                    {
                        ["type"] = "string",
                        ["description"] = "ISO-8601 date string (e.g. '2026-10-15' or '2026-10-15T09:00:00').",
                    },
                },
                ["required"] = RequiredDate,
            };

            // Registers the navigateDate tool exposed by the Scheduler to the host-side WebMCP bridge.
            webMcpTools.Add(new WebMcpTool
            {
                Name = "navigateDate",
                Description = "Navigate the scheduler to a specific date after validating the requested date against the scheduler's configured range.",
                InputSchema = SerializeInputSchema(navigateDateInputSchema),
                OutputSchema = OutputSchema(),
            });
        }

        // Asks the user to approve the tool invocation through the owning scheduler.
        private async Task<bool> RequestConfirmation(string command, Dictionary<string, object?> args)
        {
            // Without an owning scheduler there is nobody to ask, so the request counts as denied
            // and ExecuteHandler answers with a cancellation.
            if (_parent is null)
            {
                return false;
            }

            string prompt = BuildConfirmationPrompt(command, args);
            // ConfigureAwait(true) resumes on the captured synchronization context, so the later
            // handler steps touch component state on the same context the call started on.
            return await _parent.RequestWebMcpConfirmationAsync(command, prompt).ConfigureAwait(true);
        }

        // Builds the human-readable confirmation text for the supplied tool invocation.
        private string BuildConfirmationPrompt(string command, Dictionary<string, object?> args)
        {
            // Chooses the prompt builder by base name. Any other name, including a built-in
            // registered under a host-configured name, falls to BuildCustomToolPrompt, which shows
            // the tool's description.
            return command switch
            {
                "createEvent" => BuildCreateEventPrompt(args),
                "updateEvent" => BuildUpdateEventPrompt(args),
                "deleteEvent" => BuildDeleteEventPrompt(args),
                "changeView" => BuildChangeViewPrompt(args),
                "navigateDate" => BuildNavigateDatePrompt(args),
                _ => BuildCustomToolPrompt(command),
            };
        }

        /// <summary>
        /// Reads the raw eventData map without validation, because prompts are built before the
        /// handler validates anything. Missing fields simply render as empty text in the question.
        /// </summary>
        private static string BuildCreateEventPrompt(Dictionary<string, object?> args)
        {
            IDictionary<string, object?>? eventData = GetEventDataArgs(args);
            string subject = ReadStringField(eventData, "Subject");
            string start = ReadEventDateField(eventData, "StartTime");
            string end = ReadEventDateField(eventData, "EndTime");
            return $"Create event \"{subject}\" from {start} to {end}?";
        }

        /// <summary>
        /// Lists the identification first and then one line per supplied change. For example,
        /// NewSubject "Retro" plus IsAllDay true produce a prompt ending in Changes: followed by "-
        /// Title → Retro" and "- All Day → True".
        /// </summary>
        private static string BuildUpdateEventPrompt(Dictionary<string, object?> args)
        {
            IDictionary<string, object?>? eventData = GetEventDataArgs(args);
            string subject = ReadStringField(eventData, "Subject");
            string start = ReadEventDateField(eventData, "StartTime");
            string end = ReadEventDateField(eventData, "EndTime");

            List<string> changes = new List<string>();
            AppendIfPresent(changes, "Title", eventData, "NewSubject");
            AppendIfPresent(changes, "Start Time", eventData, "NewStartTime");
            AppendIfPresent(changes, "End Time", eventData, "NewEndTime");
            AppendIfPresent(changes, "Location", eventData, "Location");
            AppendIfPresent(changes, "Description", eventData, "Description");
            // IsAllDay is listed whenever the key exists, even with a null or unparseable value;
            // ReadBoolField then reports False.
            if (eventData is not null && eventData.ContainsKey("IsAllDay"))
            {
                changes.Add($"All Day → {ReadBoolField(eventData, "IsAllDay")}");
            }

            // Start and end are appended only when supplied, so an identification with only a
            // Subject reads Update event "Standup".
            string prompt = "Update event \"" + subject + "\"";
            if (!string.IsNullOrEmpty(start))
            {
                prompt += " starting at " + start;
            }

            if (!string.IsNullOrEmpty(end))
            {
                prompt += " ending at " + end;
            }

            // With no change fields the prompt ends after the identification. The handler later
            // rejects such a call, but the user is still asked first.
            if (changes.Count == 0)
            {
                return prompt + ".";
            }

            return prompt + "\n\nChanges:\n- " + string.Join("\n- ", changes);
        }

        /// <summary>
        /// Builds the delete question the same way as the update identification and always appends
        /// a warning that the action cannot be undone.
        /// </summary>
        private static string BuildDeleteEventPrompt(Dictionary<string, object?> args)
        {
            IDictionary<string, object?>? eventData = GetEventDataArgs(args);
            string subject = ReadStringField(eventData, "Subject");
            string start = ReadEventDateField(eventData, "StartTime");
            string end = ReadEventDateField(eventData, "EndTime");

            string prompt = "Delete event \"" + subject + "\"";
            if (!string.IsNullOrEmpty(start))
            {
                prompt += " starting at " + start;
            }

            if (!string.IsNullOrEmpty(end))
            {
                prompt += " ending at " + end;
            }

            return prompt + "?\n\nThis action cannot be undone.";
        }

        /// <summary>
        /// Names the target by viewName. viewIndex is shown as "index N" only when viewName is
        /// missing or empty.
        /// </summary>
        private string BuildChangeViewPrompt(Dictionary<string, object?> args)
        {
            string target = ReadStringField(args, "viewName");
            if (string.IsNullOrEmpty(target) && args is not null && args.TryGetValue("viewIndex", out object? viewIndexValue) && viewIndexValue is not null)
            {
                target = "index " + Convert.ToString(viewIndexValue, CultureInfo.InvariantCulture);
            }

            // The current view comes from the scheduler when there is one, so the text reads, for
            // example, Change Scheduler view from Week to Month?
            string current = _parent?.CurrentView.ToString() ?? "the active view";
            return $"Change Scheduler view from {current} to {target}?";
        }

        private string BuildNavigateDatePrompt(Dictionary<string, object?> args)
        {
            string target;
            try
            {
                // Uses the same date parser as HandleNavigateDate, so the prompt shows the date
                // the handler will use. When parsing fails, the raw argument text is shown instead
                // of failing the prompt.
                target = FormatHumanDate(ScheduleDictionaryExtensions.GetDateTime(args, "date"));
            }
            catch (WebMcpException)
            {
                target = ReadStringField(args, "date");
            }

            // Shows the scheduler's selected date in the same human format, or a generic phrase
            // when there is no owner.
            string current = _parent is not null ? FormatHumanDate(_parent.SelectedDate) : "the active date";
            return $"Navigate Scheduler from {current} to {target}?";
        }

        private string BuildCustomToolPrompt(string command)
        {
            // A non-empty description from the effective list or the built-in catalog becomes the
            // whole confirmation text.
            string description = ResolveCustomToolDescription(command);
            if (!string.IsNullOrEmpty(description))
            {
                return description;
            }

            // Generic question used when neither the effective tools nor the built-in catalog give
            // this command a description.
            return "An AI agent is requesting an action on this Schedule. Do you want to allow it?";
        }

        /// <summary>
        /// Returns eventData only when it is already a string-keyed dictionary. A missing, null or
        /// differently typed value yields null, and every Read helper then returns its empty
        /// default.
        /// </summary>
        private static IDictionary<string, object?>? GetEventDataArgs(Dictionary<string, object?> args)
        {
            if (args is null)
            {
                return null;
            }

            if (!args.TryGetValue("eventData", out object? value) || value is null)
            {
                return null;
            }

            if (value is IDictionary<string, object?> dictionary)
            {
                return dictionary;
            }

            return null;
        }

        /// <summary>
        /// Formats a date field for display. DateTime and DateTimeOffset values are formatted
        /// directly and strings after invariant-culture parsing; anything unparseable is shown as
        /// its raw text. A missing or null value gives an empty string, which the prompt builders
        /// treat as not supplied.
        /// </summary>
        private static string ReadEventDateField(IDictionary<string, object?>? data, string key)
        {
            if (data is null || !data.TryGetValue(key, out object? raw) || raw is null)
            {
                return string.Empty;
            }

            if (raw is DateTime date)
            {
                return FormatHumanDate(date);
            }

            if (raw is DateTimeOffset dateTimeOffset)
            {
                return FormatHumanDate(dateTimeOffset.LocalDateTime);
            }

            if (DateTime.TryParse(Convert.ToString(raw, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out DateTime parsed))
            {
                return FormatHumanDate(parsed);
            }

            return Convert.ToString(raw, CultureInfo.InvariantCulture) ?? string.Empty;
        }

        /// <summary>
        /// Returns the value's invariant-culture text, or an empty string when the map, key or
        /// value is missing.
        /// </summary>
        private static string ReadStringField(IDictionary<string, object?>? data, string key)
        {
            if (data is null || !data.TryGetValue(key, out object? raw) || raw is null)
            {
                return string.Empty;
            }

            return Convert.ToString(raw, CultureInfo.InvariantCulture) ?? string.Empty;
        }

        /// <summary>
        /// Accepts a real bool or text that bool.TryParse understands, such as "true" or "False".
        /// Anything else, including a missing key, reads as false.
        /// </summary>
        private static bool ReadBoolField(IDictionary<string, object?>? data, string key)
        {
            if (data is null || !data.TryGetValue(key, out object? raw) || raw is null)
            {
                return false;
            }

            if (raw is bool boolValue)
            {
                return boolValue;
            }

            return bool.TryParse(Convert.ToString(raw, CultureInfo.InvariantCulture), out bool parsed) && parsed;
        }

        /// <summary>
        /// Adds a "label → value" line only for keys present with a non-null value. Keys ending in
        /// Time go through date formatting, and an empty result is dropped so a blank field never
        /// produces an empty change line.
        /// </summary>
        private static void AppendIfPresent(List<string> accumulator, string label, IDictionary<string, object?>? data, string key)
        {
            if (data is null || !data.TryGetValue(key, out object? raw) || raw is null)
            {
                return;
            }

            string text = key.EndsWith("Time", StringComparison.Ordinal)
                ? ReadEventDateField(data, key)
                : Convert.ToString(raw, CultureInfo.InvariantCulture) ?? string.Empty;
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            accumulator.Add(label + " → " + text);
        }

        /// <summary>
        /// The "f" pattern gives full date and short time in the current culture. If formatting
        /// throws, the invariant-culture default text is used instead.
        /// </summary>
        private static string FormatHumanDate(DateTime value)
        {
            try
            {
                return value.ToString("f", CultureInfo.CurrentCulture);
            }
            catch (Exception ex) when (ex is FormatException || ex is ArgumentException)
            {
                return value.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Looks in the effective tool list first, so a host-configured description wins, then in
        /// the built-in catalog. Returns an empty string when neither has the name, which makes
        /// BuildCustomToolPrompt fall back to its generic question.
        /// </summary>
        private string ResolveCustomToolDescription(string command)
        {
            IReadOnlyList<IWebMcpTool>? effectiveTools = _parent is null ? null : ResolveEffectiveTools(_parent.WebMcpSettings);
            if (effectiveTools is not null)
            {
                foreach (IWebMcpTool tool in effectiveTools)
                {
                    if (string.Equals(tool.Name, command, StringComparison.OrdinalIgnoreCase))
                    {
                        return tool.Description ?? string.Empty;
                    }
                }
            }

            foreach (IWebMcpTool tool in webMcpTools)
            {
                if (string.Equals(tool.Name, command, StringComparison.OrdinalIgnoreCase))
                {
                    return tool.Description ?? string.Empty;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// The scheduler this adapter reads settings, field mappings and event data from, and calls
        /// to add, save, delete, change views and navigate.
        /// </summary>
        private readonly SfSchedule<TValue> _parent;
        /// <summary>
        /// Caches the resolved tool list per settings object for this adapter. An entry is reused
        /// only while that object reports no unresolved changes, and it is rebuilt otherwise.
        /// </summary>
        private readonly Dictionary<ScheduleWebMcpSettings, IReadOnlyList<IWebMcpTool>> _effectiveToolsCache =
            new Dictionary<ScheduleWebMcpSettings, IReadOnlyList<IWebMcpTool>>();
        /// <summary>
        /// Prefix placed on cancellation messages so the agent can tell a deliberate refusal from a
        /// failure, since cancellation envelopes are not flagged as errors.
        /// </summary>
        private const string UserCancelledSentinel = "[USER_CANCELLED]";

        /// <summary>
        /// Options for serializing response envelopes and handler results. No naming policy is set,
        /// so the handlers' anonymous results keep their lowercase success and message property
        /// names.
        /// </summary>
        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
            WriteIndented = false,
        };

        // Options used when converting MCP JSON arguments into CLR dictionaries for tool execution.
        internal static readonly JsonSerializerOptions ArgsJsonOptions = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
            WriteIndented = false,
        };

        /// <summary>
        /// Static field initializers run before this body, so the arrays and serializer options
        /// that InitializeTools uses already exist. Because the class declares a static
        /// constructor, it runs before any static member is first used. That puts the converter in
        /// ArgsJsonOptions before anything serializes with it, which matters because an options
        /// object rejects new converters after its first use.
        /// </summary>
        static WebMcpAdapter()
        {
            // Builds the built-in WebMCP tool catalog.
            InitializeTools();

            // The Any check keeps exactly one ObjectDictionaryJsonConverter in the options.
            if (!ArgsJsonOptions.Converters.Any(c => c is ObjectDictionaryJsonConverter))
            {
                ArgsJsonOptions.Converters.Add(new ObjectDictionaryJsonConverter());
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WebMcpAdapter{TValue}"/> class.
        /// </summary>
        /// <param name="parent">The owning scheduler instance.</param>
        public WebMcpAdapter(SfSchedule<TValue> parent)
        {
            // Stores the owner only; tool resolution, caching and all handler work happen per
            // call.
            _parent = parent;
        }

        /// <summary>
        /// Returns the built-in WebMCP tools exposed by the Scheduler.
        /// </summary>
        public IReadOnlyList<IWebMcpTool> GetTools()
        {
            // With no settings this is the built-in catalog; otherwise it is the merged, cached
            // list for the current settings.
            return ResolveEffectiveTools(_parent?.WebMcpSettings);
        }

        /// <summary>
        /// Returns the effective tool packages used for host-side WebMCP registration during initial initialization.
        /// </summary>
        internal IReadOnlyList<WebMcpTool> GetRegistrationTools()
        {
            // Converts the effective list to the concrete registration model. Every tool this
            // class builds is a WebMcpTool; any other implementation stops registration with an
            // InvalidOperationException naming the tool.
            IReadOnlyList<IWebMcpTool> effectiveTools = ResolveEffectiveTools(_parent?.WebMcpSettings);
            List<WebMcpTool> registrationTools = new List<WebMcpTool>(effectiveTools.Count);
            foreach (IWebMcpTool tool in effectiveTools)
            {
                if (!(tool is WebMcpTool concreteTool))
                {
                    throw new InvalidOperationException(
                        $"The effective WebMCP tool '{tool.Name}' does not use the internal {nameof(WebMcpTool)} registration model.");
                }

                registrationTools.Add(concreteTool);
            }

            return registrationTools;
        }

        /// <summary>
        /// Removes this scheduler's tools from the browser during disposal; interop errors are swallowed there.
        /// </summary>
        internal Task UnregisterToolsAsync() => _parent?.UnregisterWebMcpToolsOnDisposeAsync() ?? Task.CompletedTask;

        /// <summary>
        /// Executes the Scheduler WebMCP handler associated with the supplied command name.
        /// </summary>
        public async Task<string> ExecuteHandler(string command, Dictionary<string, object?> args)
        {
            // A null argument map is treated as empty, so later required-argument checks report
            // the missing keys.
            if (args is null)
            {
                args = new Dictionary<string, object?>();
            }

            // A prefixed command name ("prefix_toolName") resolves to the tool name after the first underscore.
            string baseName = command;
            // Strips one prefix: "sched_createEvent" becomes createEvent and "a_b_c" becomes b_c.
            // A name that starts or ends with its only underscore, such as "_createEvent" or
            // "createEvent_", is kept whole.
            int separatorIndex = command.IndexOf('_', StringComparison.Ordinal);
            if (separatorIndex > 0 && separatorIndex < command.Length - 1)
            {
                baseName = command.Substring(separatorIndex + 1);
            }

            // Matching uses the effective list, so a renamed built-in is found only by its
            // configured name and a disabled one is not found at all.
            IReadOnlyList<IWebMcpTool> effectiveTools = ResolveEffectiveTools(_parent?.WebMcpSettings);
            IWebMcpTool? matchedTool = null;
            foreach (IWebMcpTool tool in effectiveTools)
            {
                if (string.Equals(tool.Name, baseName, StringComparison.OrdinalIgnoreCase))
                {
                    matchedTool = tool;
                    break;
                }
            }

            if (matchedTool is null)
            {
                // A name that is in the built-in catalog but not in the effective list was
                // disabled or renamed by the host, so it gets a clearer message than a plain
                // unknown name. Both cases return UnknownTool.
                bool isBuiltIn = false;
                foreach (IWebMcpTool tool in webMcpTools)
                {
                    if (string.Equals(tool.Name, baseName, StringComparison.OrdinalIgnoreCase))
                    {
                        isBuiltIn = true;
                        break;
                    }
                }

                string unavailableMessage = isBuiltIn
                    ? $"The {baseName} tool is not available in the current Scheduler configuration."
                    : $"Unknown tool '{baseName}'.";
                return CreateStructuredErrorResponse(WebMcpErrorCode.UnknownTool, baseName, unavailableMessage);
            }

            // Resolves the command in this order: host configuration, then the fixed [EnumMember]
            // names, then Custom. Checking host configuration first lets a renamed entry map back
            // to its command.
            ScheduleWebMcpToolCommand resolvedCommand = ResolveConfiguredCommandForEffectiveName(_parent?.WebMcpSettings, baseName)
                ?? ResolveCommandForBaseName(baseName)
                ?? ScheduleWebMcpToolCommand.Custom;
            bool isCustom = resolvedCommand == ScheduleWebMcpToolCommand.Custom;

            // The hook receives a copy of the arguments with case-insensitive keys and JsonElement
            // values turned into plain CLR values. The handlers below keep using the original
            // args.
            var hookArgs = new ScheduleWebMcpExecuteEventArgs
            {
                Command = resolvedCommand,
                Name = baseName,
                Arguments = NormalizeArgsForEvent(args),
            };

            // Invoke host interception hook when configured. Host can cancel the call
            // or provide a custom result, replacing built-in behavior.
            if (_parent?.OnWebMcpExecute.HasDelegate == true)
            {
                try
                {
                    // The hook runs before confirmation, so it can cancel the call, supply a
                    // result, or turn off ShowConfirmationDialog for this call.
                    await _parent.OnWebMcpExecute.InvokeAsync(hookArgs).ConfigureAwait(true);

                    if (hookArgs.Cancel)
                    {
                        // The host's own cancellation text is used verbatim when set; otherwise a
                        // sentinel-prefixed message tells the agent not to retry.
                        return CreateCancelledResponse(hookArgs.CancellationResponse ?? $"{UserCancelledSentinel} Tool \"{baseName}\" was cancelled by host. This is final. Do NOT retry.");
                    }
                }
                catch (WebMcpException)
                {
                    // A WebMcpException from the hook propagates unchanged, while any other hook
                    // failure becomes an ExecutionFailed response. OutOfMemoryException is
                    // excluded from that catch.
                    throw;
                }
                catch (Exception ex) when (ex is not OutOfMemoryException)
                {
                    return CreateStructuredErrorResponse(WebMcpErrorCode.ExecutionFailed, baseName, $"OnWebMcpExecute threw: {ex.Message}");
                }
            }

            // Custom tools skip confirmation here; only commands with a built-in meaning go
            // through the dialog.
            if (!isCustom)
            {
                bool isReadOnlyTool = false;
                // Only a tool annotated with readOnlyHint true skips confirmation. The built-in
                // catalog sets no such hint, and overridden built-ins keep the built-in
                // annotations.
                if (matchedTool is WebMcpTool concreteTool
                    && concreteTool.Annotations is Dictionary<string, object?> annotations
                    && annotations.TryGetValue("readOnlyHint", out object? hint)
                    && hint is bool readOnlyHint)
                {
                    isReadOnlyTool = readOnlyHint;
                }

                if (!isReadOnlyTool && hookArgs.ShowConfirmationDialog)
                {
                    // Confirmation is built from the original args, so the prompt reflects the
                    // input the handler will run with.
                    bool approved = await RequestConfirmation(baseName, args).ConfigureAwait(true);
                    if (!approved)
                    {
                        return CreateCancelledResponse($"{UserCancelledSentinel} User denied confirmation for \"{baseName}\". This is final. Do NOT retry.");
                    }
                }
            }

            // A hook-supplied result is returned only after confirmation. A built-in answered by
            // the host therefore still needed the user's approval unless the hook turned the
            // dialog off.
            if (hookArgs.Result is not null)
            {
                return CreateSuccessResponse(hookArgs.Result);
            }

            // For host-only custom tools, never fall through to the
            // built-in switch(baseName). Built-ins are for built-in commands only.
            if (isCustom)
            {
                // A custom tool with no hook result ends here as ExecutionFailed, instead of
                // reaching the built-in dispatch below.
                return CreateStructuredErrorResponse(
                    WebMcpErrorCode.ExecutionFailed,
                    baseName,
                    $"Custom tool '{baseName}' was not handled by OnWebMcpExecute. This is final. Do NOT retry.");
            }

            // Execute the canonical tool handler.
            try
            {
                // Dispatch is by the resolved command's fixed name, so a built-in renamed by the
                // host still reaches its handler; any other name ends in an UnknownTool error.
                // WebMcpExceptions keep their own code in the error text; all other failures
                // become ExecutionFailed.
                return (ResolveToolNameForCommand(resolvedCommand) ?? baseName) switch
                {
                    "createEvent" => CreateSuccessResponse(await HandleCreateEvent(args).ConfigureAwait(true)),
                    "updateEvent" => CreateSuccessResponse(await HandleUpdateEvent(args).ConfigureAwait(true)),
                    "deleteEvent" => CreateSuccessResponse(await HandleDeleteEvent(args).ConfigureAwait(true)),
                    "changeView" => CreateSuccessResponse(await HandleChangeView(args).ConfigureAwait(true)),
                    "navigateDate" => CreateSuccessResponse(await HandleNavigateDate(args).ConfigureAwait(true)),
                    _ => throw new WebMcpException(WebMcpErrorCode.UnknownTool, baseName, $"Unknown tool '{baseName}'."),
                };
            }
            catch (WebMcpException ex)
            {
                return CreateStructuredErrorResponse(ex.Code, ex.ToolName ?? baseName, ex.Message);
            }
            catch (Exception ex) when (ex is not OutOfMemoryException)
            {
                return CreateStructuredErrorResponse(WebMcpErrorCode.ExecutionFailed, baseName, ex.Message);
            }
        }

        // Creates a new event after applying scheduler capability and overlap checks.
        private async Task<object> HandleCreateEvent(Dictionary<string, object?> args)
        {
            try
            {
                // Permission checks run before the payload is read, so a scheduler that disallows
                // adding or is read-only reports that even for malformed input.
                if (!IsAddingAllowed())
                {
                    throw new WebMcpException(WebMcpErrorCode.ExecutionFailed, "createEvent", "Adding events is disabled in this Scheduler.");
                }

                if (IsSchedulerReadonly())
                {
                    throw new WebMcpException(WebMcpErrorCode.ExecutionFailed, "createEvent", "Readonly mode is enabled. AddEventAsync is blocked while the scheduler is read-only.");
                }

                // Normalization rejects unknown keys. Validation then requires parseable StartTime
                // and EndTime with EndTime not before StartTime, so equal start and end values are
                // accepted.
                Dictionary<string, object?> payload = GetCanonicalEventPayload(args, "createEvent");
                ValidateCreatePayload(payload);

                // Needs a public parameterless constructor on TValue. Otherwise the exception
                // thrown here is wrapped by the outer catch into a failed-create error.
                TValue? data = Activator.CreateInstance<TValue>();
                if (data is null)
                {
                    throw new WebMcpException(
                        WebMcpErrorCode.ExecutionFailed,
                        "createEvent",
                        $"Unable to create an event instance for TValue '{typeof(TValue).Name}'.");
                }

                // Writes the canonical fields into the properties named by the scheduler's field
                // mapping. Start and end are then reread through that mapping to confirm they
                // landed as valid, ordered date-times.
                ApplyCanonicalPayload(payload, data);
                ValidateMappedEventTiming(data, "createEvent");
                // The id is written before the overlap checks and the add, so both see the final
                // event.
                AssignGeneratedId(data);

                // Overlap checks run only when the active view or the scheduler disallows overlap.
                // The buffer-aware range check runs first, the plain range check runs only if it
                // finds nothing, and a hit from either rejects the event.
                if (!IsOverlapAllowed() && _parent.EventBase is not null)
                {
                    bool isOverlap = await _parent.EventBase.IsBufferOverlapRange(new List<TValue> { data }).ConfigureAwait(true);
                    if (!isOverlap)
                    {
                        isOverlap = await _parent.EventBase.IsOverlapRange(new List<TValue> { data }).ConfigureAwait(true);
                    }

                    if (isOverlap)
                    {
                        throw new WebMcpException(WebMcpErrorCode.ExecutionFailed, "createEvent", "Overlap detected and AllowOverlap is false.");
                    }
                }

                await _parent.AddEventAsync(data).ConfigureAwait(true);
                return new { success = true, message = "Event created successfully." };
            }
            catch (WebMcpException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Any other failure, including one from AddEventAsync, is reported as
                // ExecutionFailed with the original exception kept as the inner exception.
                throw new WebMcpException(WebMcpErrorCode.ExecutionFailed, "createEvent", $"Failed to create event: {ex.Message}", ex);
            }
        }

        // Updates an existing event after applying scheduler capability and overlap checks.
        private async Task<object> HandleUpdateEvent(Dictionary<string, object?> args)
        {
            try
            {
                // Same gate order as create: editing permission, then read-only mode, then the
                // payload.
                if (!IsEditingAllowed())
                {
                    throw new WebMcpException(WebMcpErrorCode.ExecutionFailed, "updateEvent", "Editing events is disabled in this Scheduler.");
                }

                if (IsSchedulerReadonly())
                {
                    throw new WebMcpException(WebMcpErrorCode.ExecutionFailed, "updateEvent", "Readonly mode is enabled. SaveEventAsync is blocked while the scheduler is read-only.");
                }

                // Sends Subject, StartTime and EndTime to identification and every other key to
                // updates. An unsupported key fails here, before any event is searched.
                Dictionary<string, object?> canonicalPayload = GetCanonicalEventPayload(args, "updateEvent");
                (Dictionary<string, object?> identificationPayload, Dictionary<string, object?> updatePayload) = SplitPayload(canonicalPayload, "updateEvent");
                ValidateIdentificationPayload(identificationPayload, "updateEvent");

                // The updated event is the first one in the scheduler's data that matches the
                // identification; later duplicates are left alone.
                if (!TryFindEventByIdentification(identificationPayload, out TValue existing))
                {
                    throw new WebMcpException(WebMcpErrorCode.InvalidArgument, "updateEvent", "No matching event found for the supplied identification fields.");
                }

                // The matched event's mapped read-only flag blocks the change; Convert.ToBoolean
                // treats a null value as false.
                bool isReadonly = Convert.ToBoolean(_parent.GetValue(_parent.EventFields.IsReadonly, existing), CultureInfo.InvariantCulture);
                if (isReadonly)
                {
                    throw new WebMcpException(WebMcpErrorCode.ExecutionFailed, "updateEvent", "The matched event is read-only.");
                }

                // Checked after the search, so the caller first learns whether the event exists. A
                // payload holding only identification fields fails here.
                if (updatePayload.Count == 0)
                {
                    throw new WebMcpException(WebMcpErrorCode.InvalidArgument, "updateEvent", "updateEvent requires at least one update field (NewSubject, NewStartTime, NewEndTime, Location, Description, IsAllDay).");
                }

                // Works on a clone, so the stored event is unchanged until SaveEventAsync. If
                // validation or the overlap check fails, the original stays as it was.
                TValue data = CloneAndOverlayEvent(existing, updatePayload);

                // Rechecks timing on the merged event, so changing one end alone can still fail.
                // For example, an existing 09:00–10:00 event given NewEndTime 08:30 has end before
                // start and is rejected as InvalidArgument.
                ValidateMappedEventTiming(data, "updateEvent");

                // The merged event goes through the same buffer-then-range overlap check as a new
                // one when overlap is disallowed.
                if (!IsOverlapAllowed() && _parent.EventBase is not null)
                {
                    bool isOverlap = await _parent.EventBase.IsBufferOverlapRange(new List<TValue> { data }).ConfigureAwait(true);
                    if (!isOverlap)
                    {
                        isOverlap = await _parent.EventBase.IsOverlapRange(new List<TValue> { data }).ConfigureAwait(true);
                    }

                    if (isOverlap)
                    {
                        throw new WebMcpException(WebMcpErrorCode.ExecutionFailed, "updateEvent", "Overlap detected and AllowOverlap is false.");
                    }
                }

                await _parent.SaveEventAsync(data).ConfigureAwait(true);
                return new { success = true, message = "Event updated successfully." };
            }
            catch (WebMcpException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new WebMcpException(WebMcpErrorCode.ExecutionFailed, "updateEvent", $"Failed to update event: {ex.Message}", ex);
            }
        }

        // Deletes an existing non-readonly event identified by canonical event data.
        private async Task<object> HandleDeleteEvent(Dictionary<string, object?> args)
        {
            try
            {
                if (!IsDeletingAllowed())
                {
                    throw new WebMcpException(WebMcpErrorCode.ExecutionFailed, "deleteEvent", "Deleting events is disabled in this Scheduler.");
                }

                if (IsSchedulerReadonly())
                {
                    throw new WebMcpException(WebMcpErrorCode.ExecutionFailed, "deleteEvent", "Readonly mode is enabled. DeleteEventAsync is blocked while the scheduler is read-only.");
                }

                // Delete accepts only identification fields, so the update half of the split is
                // always empty and is discarded.
                Dictionary<string, object?> canonicalPayload = GetCanonicalEventPayload(args, "deleteEvent");
                (Dictionary<string, object?> identificationPayload, _) = SplitPayload(canonicalPayload, "deleteEvent");
                ValidateIdentificationPayload(identificationPayload, "deleteEvent");

                if (!TryFindEventByIdentification(identificationPayload, out TValue existing))
                {
                    throw new WebMcpException(WebMcpErrorCode.InvalidArgument, "deleteEvent", "No matching event found for the supplied identification fields.");
                }

                // A read-only event cannot be deleted even when deleting is enabled
                // scheduler-wide.
                bool isReadonly = Convert.ToBoolean(_parent.GetValue(_parent.EventFields.IsReadonly, existing), CultureInfo.InvariantCulture);
                if (isReadonly)
                {
                    throw new WebMcpException(WebMcpErrorCode.ExecutionFailed, "deleteEvent", "The matched event is read-only.");
                }

                // The matched stored instance itself is passed for deletion, not a copy built from
                // the arguments.
                await _parent.DeleteEventAsync(existing).ConfigureAwait(true);
                return new { success = true, message = "Event deleted successfully." };
            }
            catch (WebMcpException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new WebMcpException(WebMcpErrorCode.ExecutionFailed, "deleteEvent", $"Failed to delete event: {ex.Message}", ex);
            }
        }

        // Changes the active Scheduler view to the requested view type or rendered-view index.
        private async Task<object> HandleChangeView(Dictionary<string, object?> args)
        {
            try
            {
                ScheduleDictionaryExtensions.ValidateRequired(args, "changeView", "viewName");

                string? viewName = ScheduleDictionaryExtensions.GetString(args, "viewName");
                // viewName must name a View member, matched ignoring case, even when viewIndex is
                // also given.
                if (!Enum.TryParse(viewName, true, out View parsedView))
                {
                    throw new WebMcpException(WebMcpErrorCode.InvalidArgument, "changeView", $"Unknown view name '{viewName}'.");
                }

                int? viewIndex = null;
                // viewIndex is read through its invariant text, so 2 and "2" both parse while 2.5
                // is rejected as InvalidArgument.
                if (args.TryGetValue("viewIndex", out object? viewIndexValue) && viewIndexValue is not null)
                {
                    if (!int.TryParse(Convert.ToString(viewIndexValue, CultureInfo.InvariantCulture), out int index))
                    {
                        throw new WebMcpException(WebMcpErrorCode.InvalidArgument, "changeView", "Argument 'viewIndex' must be an integer value.");
                    }

                    viewIndex = index;
                }

                View targetView = parsedView;

                // An index selects the view at that position in ScheduleViews and overrides the
                // parsed name. Indexes are zero-based, so with three rendered views only 0, 1 and
                // 2 are accepted.
                if (viewIndex.HasValue)
                {
                    // Use explicit view index when caller needs deterministic targeting in a multi-view rendered collection.
                    if (_parent.ScheduleViews == null || viewIndex.Value < 0 || viewIndex.Value >= _parent.ScheduleViews.Count)
                    {
                        throw new WebMcpException(
                            WebMcpErrorCode.InvalidArgument,
                            "changeView",
                            $"View index '{viewIndex.Value}' is not available. Available views: {GetAvailableViewNames()}.");
                    }

                    targetView = _parent.ScheduleViews[viewIndex.Value].Option;
                }
                else
                {
                    // Without an index, the named view must be one of the rendered views;
                    // otherwise the error lists those that are available.
                    bool exists = _parent.ScheduleViews != null && _parent.ScheduleViews.Count > 0 && _parent.ScheduleViews.Exists(item => item.Option == parsedView);
                    if (!exists)
                    {
                        throw new WebMcpException(
                            WebMcpErrorCode.InvalidArgument,
                            "changeView",
                            $"View '{viewName}' is not available. Available views: {GetAvailableViewNames()}.");
                    }
                }

                // Asking for the view already shown is reported as success without calling the
                // scheduler.
                if (_parent.CurrentView == targetView)
                {
                    return new { success = true, message = "No action taken. The scheduler is already displaying the requested view." };
                }

                // The index is passed through to the scheduler; it is null when the view was
                // chosen by name.
                await _parent.ChangeCurrentViewAsync(targetView, viewIndex).ConfigureAwait(true);
                return new { success = true, message = $"View changed to {targetView}." };
            }
            catch (WebMcpException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new WebMcpException(WebMcpErrorCode.ExecutionFailed, "changeView", $"Failed to change view: {ex.Message}", ex);
            }
        }

        // Navigates the Scheduler to a requested date when the value is inside the configured range.
        private async Task<object> HandleNavigateDate(Dictionary<string, object?> args)
        {
            try
            {
                ScheduleDictionaryExtensions.ValidateRequired(args, "navigateDate", "date");

                // Refuses to navigate until the component has rendered and its script has loaded,
                // and tells the agent to retry.
                if (!_parent.IsRendered || !_parent.IsScriptLoaded)
                {
                    throw new WebMcpException(WebMcpErrorCode.ExecutionFailed, "navigateDate", "Scheduler is not ready yet. Retry after the component finishes rendering.");
                }

                DateTime date = ScheduleDictionaryExtensions.GetDateTime(args, "date");

                // The range check compares full date-times, so a time of day later than MaxDate is
                // outside even on MaxDate's own day.
                if (date < _parent.MinDate || date > _parent.MaxDate)
                {
                    throw new WebMcpException(
                        WebMcpErrorCode.InvalidArgument,
                        "navigateDate",
                        $"Date '{date:O}' is outside the scheduler range. Allowed range: {_parent.MinDate:O} to {_parent.MaxDate:O}.");
                }

                // Requests for the same day are a no-op. With the selected date at 10:00, a
                // request for 15:00 that day compares equal by Date.
                if (date.Date == _parent.SelectedDate.Date)
                {
                    return new { success = true, message = "No action taken. The scheduler is already displaying the requested date." };
                }

                await _parent.ChangeDateAsync(date).ConfigureAwait(true);
                return new { success = true, message = "Date navigated." };
            }
            catch (WebMcpException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new WebMcpException(WebMcpErrorCode.ExecutionFailed, "navigateDate", $"Failed to navigate date: {ex.Message}", ex);
            }
        }

        /// <summary>
        /// Creates the standard enabled-but-not-wired error response for tools invoked before reinitialization has completed.
        /// </summary>
        /// <param name="command">The invoked command name.</param>
        public static string CreateDisabledErrorResponse(string command)
        {
            // The exception is only built to reuse its code and message in the "[Code] message"
            // text; nothing is thrown.
            var exception = new WebMcpException(WebMcpErrorCode.ExecutionFailed, command, "WebMCP is not enabled on this Scheduler instance.");
            string errorMessage = $"[{exception.Code}] {exception.Message}";

            var response = new WebMcpToolResponse
            {
                Content = new List<WebMcpToolResponse.ContentItem>
                {
                    new WebMcpToolResponse.ContentItem
                    {
                        Type = "text",
                        Text = errorMessage,
                    },
                },
                IsError = true,
            };

            return JsonSerializer.Serialize(response, JsonOptions);
        }

        // Wraps a successful tool result in the standard WebMCP JSON response envelope.
        internal static string CreateSuccessResponse(object result)
        {
            // String results are sent as-is; other results are serialized. For example, new {
            // success = true, message = "Date navigated." } becomes
            // {"success":true,"message":"Date navigated."}.
            string message = result is string stringResult
                ? stringResult
                : JsonSerializer.Serialize(result, JsonOptions);

            var response = new WebMcpToolResponse
            {
                Content = new List<WebMcpToolResponse.ContentItem>
                {
                    new WebMcpToolResponse.ContentItem
                    {
                        Type = "text",
                        Text = message,
                    },
                },
                IsError = false,
            };

            return JsonSerializer.Serialize(response, JsonOptions);
        }

        // Wraps a structured tool failure in the standard WebMCP JSON response envelope.
        internal static string CreateStructuredErrorResponse(WebMcpErrorCode code, string toolName, string message)
        {
            // Prefixes the text with the code, for example "[InvalidArgument] Field 'Foo' is not
            // supported. ...", and flags the envelope as an error.
            string errorMessage = $"[{code}] {message}";

            var response = new WebMcpToolResponse
            {
                Content = new List<WebMcpToolResponse.ContentItem>
                {
                    new WebMcpToolResponse.ContentItem
                    {
                        Type = "text",
                        Text = errorMessage,
                    },
                },
                IsError = true,
            };

            return JsonSerializer.Serialize(response, JsonOptions);
        }

        /// <summary>
        /// Cancellations carry the caller's text unchanged and are not flagged as errors.
        /// </summary>
        internal static string CreateCancelledResponse(string message)
        {
            var response = new WebMcpToolResponse
            {
                Content = new List<WebMcpToolResponse.ContentItem>
                {
                    new WebMcpToolResponse.ContentItem
                    {
                        Type = "text",
                        Text = message,
                    },
                },
                IsError = false,
            };

            return JsonSerializer.Serialize(response, JsonOptions);
        }

        /// <summary>
        /// Resolves the final tool list from the built-in catalog and the user's settings.
        /// </summary>
        /// <param name="userSettings">User-provided settings (may be null).</param>
        /// <returns>List of effective tools.</returns>
        public IReadOnlyList<IWebMcpTool> ResolveEffectiveTools(ScheduleWebMcpSettings userSettings)
        {
            // Without settings, the built-in catalog is the whole result and nothing is cached.
            if (userSettings is null)
            {
                return webMcpTools.AsReadOnly();
            }

            // A cached list is reused only while the settings object reports no changes since it
            // was last resolved.
            if (!userSettings.HasUnresolvedChanges
                && _effectiveToolsCache.TryGetValue(userSettings, out IReadOnlyList<IWebMcpTool>? cachedTools))
            {
                return cachedTools;
            }

            _effectiveToolsCache.Remove(userSettings);

            // Resolution runs in two passes: the host entries are read first to collect disabled
            // names, override names and custom tools, then the built-ins are filtered against
            // those names.
            List<IWebMcpTool> resolved = new List<IWebMcpTool>(webMcpTools.Count + userSettings.Tools.Count);

            // Registration names of disabled entries; matching built-ins are left out.
            HashSet<string> disabledToolNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            // Registration names of valid enabled host switches. A built-in whose name matches one
            // of these is replaced by an overridden definition: its effective name/description
            // apply while the built-in catalog supplies the complete fixed contract.
            HashSet<string> overriddenBuiltInToolNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            foreach (ScheduleWebMcpTool? userTool in userSettings.Tools)
            {
                if (userTool is null || !userTool.Enabled)
                {
                    if (userTool is not null)
                    {
                        // A disabled entry records its command's registration name so the matching
                        // built-in is left out. An entry whose command has no defined name records
                        // an empty string, which matches no built-in.
                        disabledToolNames.Add(ResolveToolNameForCommand(userTool.Command) ?? string.Empty);
                    }

                    continue;
                }

                // Entries that fail IsValidForRegistration, or whose command has no registration
                // name, are skipped.
                if (!userTool.IsValidForRegistration)
                {
                    continue;
                }

                string? toolName = ResolveToolNameForCommand(userTool.Command);
                if (string.IsNullOrEmpty(toolName))
                {
                    continue;
                }

                if (userTool.Command == ScheduleWebMcpToolCommand.Custom)
                {
                    // A custom entry becomes a new tool from the host's name, description and
                    // input schema, without output schema or annotations. Custom tools come before
                    // the built-ins in the result.
                    resolved.Add(new WebMcpTool
                    {
                        Name = userTool.Name ?? string.Empty,
                        Description = userTool.Description ?? string.Empty,
                        InputSchema = userTool.InputSchema,
                    });
                }
                else
                {
                    // A valid host switch. Its registration name follows the same rules as any tool,
                    // so one matching a built-in's registration name overrides that built-in.
                    overriddenBuiltInToolNames.Add(toolName);
                }
            }

            // Built-ins kept in the configured set: not disabled, and overridden when a host switch
            // carries their name.
            foreach (IWebMcpTool builtInTool in webMcpTools)
            {
                // A disabled built-in is dropped even when another enabled entry for the same
                // command exists.
                if (!disabledToolNames.Contains(builtInTool.Name))
                {
                    if (overriddenBuiltInToolNames.Contains(builtInTool.Name))
                    {
                        // The overriding switch supplies the effective name/description, while its
                        // contract members (schemas, annotations) stay the fixed built-in contract.
                        resolved.Add(BuildOverriddenTool(builtInTool, userSettings));
                    }
                    else
                    {
                        resolved.Add(builtInTool);
                    }
                }
            }

            // The list is cached and the settings marked resolved together, so the next call with
            // unchanged settings returns this same list.
            IReadOnlyList<IWebMcpTool> result = resolved.AsReadOnly();
            _effectiveToolsCache[userSettings] = result;
            userSettings.MarkResolved();
            return result;
        }

        private static IWebMcpTool BuildOverriddenTool(IWebMcpTool source, ScheduleWebMcpSettings settings)
        {
            // The switch whose registration name matches the built-in supplies the effective
            // name/description. Resolution picks at most one such switch.
            string toolName = source.Name;
            ScheduleWebMcpTool? effectiveSwitch = null;
            // The first enabled, valid entry for this built-in's command wins, in settings order;
            // later entries for the same command are ignored.
            foreach (ScheduleWebMcpTool? candidate in settings.Tools)
            {
                if (candidate is not null
                    && candidate.Enabled
                    && candidate.IsValidForRegistration
                    && string.Equals(ResolveToolNameForCommand(candidate.Command), toolName, StringComparison.OrdinalIgnoreCase))
                {
                    effectiveSwitch = candidate;
                    break;
                }
            }

            // Returns the built-in unchanged when no qualifying entry is found.
            if (effectiveSwitch is null)
            {
                return source;
            }

            object? outputSchema = (source as WebMcpTool)?.OutputSchema;
            object? annotations = (source as WebMcpTool)?.Annotations;

            // An empty name or description on the entry falls back to the built-in's, so an entry
            // that only renames keeps the built-in description.
            return new WebMcpTool
            {
                Name = !string.IsNullOrEmpty(effectiveSwitch.Name) ? effectiveSwitch.Name : source.Name,
                Description = !string.IsNullOrEmpty(effectiveSwitch.Description)
                    ? effectiveSwitch.Description
                    : source.Description,
                // Schemas and annotations keep the built-in contract.
                InputSchema = source.InputSchema,
                OutputSchema = outputSchema,
                Annotations = annotations,
            };
        }

        // Resolves the command of the enabled configured tool whose effective name (its configured
        // name, or else its registration name) matches the supplied name, or null when none matches.
        internal static ScheduleWebMcpToolCommand? ResolveConfiguredCommandForEffectiveName(
            ScheduleWebMcpSettings? settings,
            string effectiveToolName)
        {
            if (settings is null || string.IsNullOrEmpty(effectiveToolName))
            {
                return null;
            }

            foreach (ScheduleWebMcpTool? configuredTool in settings.Tools)
            {
                // Disabled entries and Unknown commands are skipped. Custom entries can match, so
                // a call to a configured custom name resolves to Custom.
                if (configuredTool is null || !configuredTool.Enabled || configuredTool.Command == ScheduleWebMcpToolCommand.Unknown)
                {
                    continue;
                }

                string? registrationName = ResolveToolNameForCommand(configuredTool.Command);
                if (string.IsNullOrEmpty(registrationName))
                {
                    continue;
                }

                // An enabled entry named "addMeeting" matches calls for addMeeting; an entry with
                // no name matches its command's registration name instead. Names are compared
                // ignoring case, and the first matching entry wins.
                string configuredName = !string.IsNullOrWhiteSpace(configuredTool.Name)
                    ? configuredTool.Name!
                    : registrationName!;

                if (string.Equals(configuredName, effectiveToolName, StringComparison.OrdinalIgnoreCase))
                {
                    return configuredTool.Command;
                }
            }

            return null;
        }

        // Resolves the command a fixed built-in tool name stands for, or null when the name is not a
        // known command.
        public static ScheduleWebMcpToolCommand? ResolveCommandForBaseName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            // Scans the enum's public static fields, which are its members, and compares each
            // [EnumMember] value ignoring case. Members without the attribute cannot match here.
            foreach (FieldInfo field in typeof(ScheduleWebMcpToolCommand).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                EnumMemberAttribute? attr = field.GetCustomAttribute<EnumMemberAttribute>();
                if (attr is not null && string.Equals(attr.Value, name, StringComparison.OrdinalIgnoreCase))
                {
                    return (ScheduleWebMcpToolCommand)field.GetValue(null)!;
                }
            }

            return null;
        }

        // Resolves the registration name of a command from its [EnumMember] value, falling back to the
        // member name. Returns null when the value is not a defined member.
        public static string? ResolveToolNameForCommand(ScheduleWebMcpToolCommand command)
        {
            // An undefined numeric value formats as digits, finds no field and yields null. A
            // defined member without [EnumMember] uses its member name.
            FieldInfo? field = typeof(ScheduleWebMcpToolCommand).GetField(command.ToString());
            if (field is null)
            {
                return null;
            }

            EnumMemberAttribute? attr = field.GetCustomAttribute<EnumMemberAttribute>();
            return attr is not null ? attr.Value : command.ToString();
        }

        private static IReadOnlySet<string> GetAllowedFieldsForTool(string toolName)
        {
            // Throws UnknownTool for tools without field rules, so event-payload helpers cannot be
            // used with changeView or navigateDate.
            if (AllowedFieldsByTool.TryGetValue(toolName, out IReadOnlySet<string>? fields))
            {
                return fields;
            }

            throw new WebMcpException(WebMcpErrorCode.UnknownTool, toolName, $"Unknown tool '{toolName}'.");
        }

        internal static (Dictionary<string, object?> Identification, Dictionary<string, object?> Update) SplitPayload(
            IDictionary<string, object?> payload,
            string toolName)
        {
            Dictionary<string, object?> identification = new Dictionary<string, object?>(StringComparer.OrdinalIgnoreCase);
            Dictionary<string, object?> update = new Dictionary<string, object?>(StringComparer.OrdinalIgnoreCase);
            // Stops at the first key outside the tool's allowed set. Keys are compared ignoring
            // case, and both returned dictionaries also ignore case.
            IReadOnlySet<string> allowedFields = GetAllowedFieldsForTool(toolName);

            foreach (KeyValuePair<string, object?> item in payload)
            {
                if (!allowedFields.Contains(item.Key))
                {
                    throw new WebMcpException(
                        WebMcpErrorCode.InvalidArgument,
                        toolName,
                        $"Field '{item.Key}' is not supported. Supported fields: {string.Join(", ", allowedFields)}.");
                }

                if (IdentificationEventFields.Contains(item.Key))
                {
                    identification[item.Key] = item.Value;
                    continue;
                }

                update[item.Key] = item.Value;
            }

            return (identification, update);
        }

        internal static Dictionary<string, object?> GetCanonicalEventPayload(Dictionary<string, object?> args, string toolName)
        {
            // eventData is required and must be a string-keyed dictionary. Either dictionary form
            // goes through the same normalization into a case-insensitive copy.
            ScheduleDictionaryExtensions.ValidateRequired(args, toolName, "eventData");
            object? eventDataValue = ScheduleDictionaryExtensions.GetObjectAsObject(args, "eventData");
            if (eventDataValue is Dictionary<string, object?> eventDataDictionary)
            {
                return NormalizeCanonicalEventPayload(eventDataDictionary, toolName);
            }

            if (eventDataValue is IDictionary<string, object?> dictionary)
            {
                return NormalizeCanonicalEventPayload(dictionary, toolName);
            }

            throw new WebMcpException(WebMcpErrorCode.InvalidArgument, toolName, "Argument 'eventData' must be an object.");
        }

        internal static void ValidateCreatePayload(IDictionary<string, object?> payload)
        {
            EnsureFieldAllowed("createEvent", payload);

            // Both times must parse. This runs on the canonical payload, before anything is mapped
            // onto TValue.
            if (!TryGetCanonicalDateTime(payload, "StartTime", out DateTime start) || !TryGetCanonicalDateTime(payload, "EndTime", out DateTime end))
            {
                throw new WebMcpException(WebMcpErrorCode.InvalidArgument, "createEvent", "Required event fields 'StartTime' and 'EndTime' must be valid date-time values.");
            }

            if (end < start)
            {
                throw new WebMcpException(WebMcpErrorCode.InvalidArgument, "createEvent", "Event 'EndTime' must be greater than or equal to 'StartTime'.");
            }
        }

        internal static void ValidateIdentificationPayload(IDictionary<string, object?> payload, string toolName)
        {
            EnsureFieldAllowed(toolName, payload);

            // Subject must be present and not blank. StartTime and EndTime are optional, but when
            // present and non-null they must parse.
            if (!TryGetCanonicalString(payload, "Subject", out string? subject) || string.IsNullOrWhiteSpace(subject))
            {
                throw new WebMcpException(WebMcpErrorCode.InvalidArgument, toolName, "Required identification field 'Subject' is missing.");
            }

            if (payload.TryGetValue("StartTime", out object? rawStart) && rawStart is not null && !TryConvertDateTime(rawStart, out _))
            {
                throw new WebMcpException(WebMcpErrorCode.InvalidArgument, toolName, "Field 'StartTime' must be a valid date-time value when provided.");
            }

            if (payload.TryGetValue("EndTime", out object? rawEnd) && rawEnd is not null && !TryConvertDateTime(rawEnd, out _))
            {
                throw new WebMcpException(WebMcpErrorCode.InvalidArgument, toolName, "Field 'EndTime' must be a valid date-time value when provided.");
            }
        }

        /// <summary>
        /// Checks every key against the tool's allowed set and names the supported fields in the
        /// error.
        /// </summary>
        private static void EnsureFieldAllowed(string toolName, IDictionary<string, object?> payload)
        {
            IReadOnlySet<string> allowedFields = GetAllowedFieldsForTool(toolName);
            foreach (string field in payload.Keys)
            {
                if (!allowedFields.Contains(field))
                {
                    throw new WebMcpException(
                        WebMcpErrorCode.InvalidArgument,
                        toolName,
                        $"Field '{field}' is not supported. Supported fields: {string.Join(", ", allowedFields)}.");
                }
            }
        }

        internal bool IsSchedulerReadonly()
        {
            // The scheduler counts as read-only when either the active view's options or the
            // scheduler itself say so.
            return (_parent.ActiveViewOptions?.Readonly ?? false) || _parent.Readonly;
        }

        internal bool IsAddingAllowed()
        {
            // Adding, editing and deleting each need EventSettings to exist; without EventSettings
            // all three are refused.
            return _parent.EventSettings is not null && _parent.EventSettings.AllowAdding;
        }

        internal bool IsEditingAllowed()
        {
            return _parent.EventSettings is not null && _parent.EventSettings.AllowEditing;
        }

        internal bool IsDeletingAllowed()
        {
            return _parent.EventSettings is not null && _parent.EventSettings.AllowDeleting;
        }

        internal bool IsOverlapAllowed()
        {
            // The active view's setting applies when view options exist; otherwise the
            // scheduler-level AllowOverlap applies.
            return _parent.ActiveViewOptions?.AllowOverlap ?? _parent.AllowOverlap;
        }

        internal string GetAvailableViewNames()
        {
            // Used in changeView errors. Returns "none" when no views are rendered, otherwise a
            // list such as "Day, Week, Month".
            if (_parent.ScheduleViews == null || _parent.ScheduleViews.Count == 0)
            {
                return "none";
            }

            var optionNames = new List<string>();
            foreach (var view in _parent.ScheduleViews)
            {
                optionNames.Add(view.Option.ToString());
            }

            string result = string.Join(", ", optionNames.FindAll(name => !string.IsNullOrWhiteSpace(name)));
            return string.IsNullOrWhiteSpace(result) ? "none" : result;
        }

        private static Dictionary<string, object?> NormalizeCanonicalEventPayload(IDictionary<string, object?> payload, string toolName)
        {
            IReadOnlySet<string> allowedFields = GetAllowedFieldsForTool(toolName);
            Dictionary<string, object?> normalizedPayload = new Dictionary<string, object?>(StringComparer.OrdinalIgnoreCase);

            foreach (KeyValuePair<string, object?> item in payload)
            {
                if (!allowedFields.Contains(item.Key))
                {
                    throw new WebMcpException(
                        WebMcpErrorCode.InvalidArgument,
                        toolName,
                        $"Field '{item.Key}' is not supported. Supported fields: {string.Join(", ", allowedFields)}.");
                }

                // Keys that differ only by case collapse into one entry, with the later one
                // winning, for example subject followed by Subject.
                normalizedPayload[item.Key] = item.Value;
            }

            return normalizedPayload;
        }

        private static bool TryGetCanonicalString(IDictionary<string, object?> payload, string key, out string? value)
        {
            // A present non-null value counts as found even when its text is empty; callers check
            // for blankness themselves.
            if (TryGetPayloadEntry(payload, key, out object? raw) && raw is not null)
            {
                value = Convert.ToString(raw, CultureInfo.InvariantCulture) ?? string.Empty;
                return true;
            }

            value = string.Empty;
            return false;
        }

        private static string GetStringValue(string mappedKey, TValue item)
        {
            if (string.IsNullOrWhiteSpace(mappedKey))
            {
                return string.Empty;
            }

            object? value;
            try
            {
                // Reads a public instance property of TValue named by the mapping, through
                // reflection. A missing property, a null item or a reflection failure all give an
                // empty string, which cannot equal a non-blank subject.
                value = item is null
                    ? null
                    : typeof(TValue)
                        .GetProperty(mappedKey, BindingFlags.Instance | BindingFlags.Public)?
                        .GetValue(item);
            }
            catch (Exception ex) when (
                ex is AmbiguousMatchException
                || ex is TargetException
                || ex is TargetInvocationException
                || ex is TargetParameterCountException
                || ex is MethodAccessException
                || ex is ArgumentException)
            {
                value = null;
            }

            return Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
        }

        private static bool TryGetCanonicalDateTime(IDictionary<string, object?> payload, string key, out DateTime value)
        {
            // Succeeds only when the key is found ignoring case and its value converts to a
            // DateTime.
            if (TryGetPayloadEntry(payload, key, out object? raw) && TryConvertDateTime(raw, out value))
            {
                return true;
            }

            value = default;
            return false;
        }

        internal bool TryFindEventByIdentification(IDictionary<string, object?> identification, out TValue existing)
        {
            existing = default;
            // No events, or a missing or blank Subject, means there is no match.
            if (_parent.EventsData is null || _parent.EventsData.Count == 0 || !TryGetCanonicalString(identification, "Subject", out string? subject) || string.IsNullOrWhiteSpace(subject))
            {
                return false;
            }

            bool hasStart = TryGetCanonicalDateTime(identification, "StartTime", out DateTime identifiedStart);
            bool hasEnd = TryGetCanonicalDateTime(identification, "EndTime", out DateTime identifiedEnd);

            DateTime eventStart = default;
            DateTime eventEnd = default;

            foreach (TValue item in _parent.EventsData)
            {
                if (!string.Equals(GetStringValue(_parent.EventFields.Subject, item), subject, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                // Start and end are compared exactly, to the tick, after conversion. A stored
                // value that cannot be converted rules the event out whenever that narrower was
                // supplied.
                if (hasStart && (!TryConvertDateTime(_parent.GetValue(_parent.EventFields.StartTime, item), out eventStart) || (eventStart != identifiedStart)))
                {
                    continue;
                }

                if (hasEnd && (!TryConvertDateTime(_parent.GetValue(_parent.EventFields.EndTime, item), out eventEnd) || (eventEnd != identifiedEnd)))
                {
                    continue;
                }

                existing = item;
                return true;
            }

            return false;
        }

        internal TValue CloneAndOverlayEvent(TValue existing, IDictionary<string, object?> updates)
        {
            // Overlays only the supplied update fields onto the result of CloneData rather than
            // onto the existing instance.
            TValue data = ScheduleUtils.CloneData<TValue>(existing);
            ApplyUpdatePayload(data, updates);
            return data;
        }

        internal void ValidateMappedEventTiming(TValue mappedEvent, string toolName)
        {
            // Reads back through the mapped field names, so it checks the values as TValue holds
            // them rather than the raw payload.
            object? rawStart = _parent.GetValue(_parent.EventFields.StartTime, mappedEvent);
            object? rawEnd = _parent.GetValue(_parent.EventFields.EndTime, mappedEvent);
            if (!TryConvertDateTime(rawStart, out DateTime start) || !TryConvertDateTime(rawEnd, out DateTime end))
            {
                throw new WebMcpException(
                    WebMcpErrorCode.InvalidArgument,
                    toolName,
                    "Required event fields 'StartTime' and 'EndTime' must be valid date-time values.");
            }

            if (end < start)
            {
                throw new WebMcpException(
                    WebMcpErrorCode.InvalidArgument,
                    toolName,
                    "Event 'EndTime' must be greater than or equal to 'StartTime'.");
            }
        }

        internal void ApplyCanonicalPayload(IDictionary<string, object?> payload, TValue target)
        {
            // Each setter changes the target only when its key is found, so optional fields left
            // out keep TValue's defaults.
            SetStringField(payload, "Subject", _parent.EventFields.Subject, target);
            SetDateTimeField(payload, "StartTime", _parent.EventFields.StartTime, target);
            SetDateTimeField(payload, "EndTime", _parent.EventFields.EndTime, target);
            SetStringField(payload, "Location", _parent.EventFields.Location, target);
            SetStringField(payload, "Description", _parent.EventFields.Description, target);
            SetBoolField(payload, "IsAllDay", _parent.EventFields.IsAllDay, target);
        }

        internal void ApplyUpdatePayload(TValue target, IDictionary<string, object?> updates)
        {
            // NewSubject, NewStartTime and NewEndTime write to the same mapped properties as
            // Subject, StartTime and EndTime. Location, Description and IsAllDay use one key for
            // both tools.
            SetStringField(updates, "NewSubject", _parent.EventFields.Subject, target);
            SetDateTimeField(updates, "NewStartTime", _parent.EventFields.StartTime, target);
            SetDateTimeField(updates, "NewEndTime", _parent.EventFields.EndTime, target);
            SetStringField(updates, "Location", _parent.EventFields.Location, target);
            SetStringField(updates, "Description", _parent.EventFields.Description, target);
            SetBoolField(updates, "IsAllDay", _parent.EventFields.IsAllDay, target);
        }

        internal void AssignGeneratedId(TValue target)
        {
            // With no id mapping or no EventBase, the new event is added without an assigned id.
            string idField = _parent.EventFields?.Id ?? string.Empty;
            if (string.IsNullOrWhiteSpace(idField) || _parent.EventBase is null)
            {
                return;
            }

            // The value returned by GetMaxEventId(0) is written to the mapped id property as-is.
            object nextId = _parent.EventBase.GetMaxEventId(0);
            ScheduleUtils.SetValue(nextId, idField, target!);
        }

        private static void SetStringField(IDictionary<string, object?> payload, string canonicalKey, string mappedKey, TValue target)
        {
            if (!TryGetPayloadEntry(payload, canonicalKey, mappedKey, out object? raw))
            {
                return;
            }

            // A key present with a null value still writes, because Convert.ToString gives an
            // empty string for null, so a null Location clears the property. The bool and date
            // setters skip nulls instead.
            string value = Convert.ToString(raw, CultureInfo.InvariantCulture) ?? string.Empty;
            ScheduleUtils.SetValue(value, mappedKey, target!);
        }

        private static void SetBoolField(IDictionary<string, object?> payload, string canonicalKey, string mappedKey, TValue target)
        {
            if (!TryGetPayloadEntry(payload, canonicalKey, mappedKey, out object? raw) || raw is null)
            {
                return;
            }

            // Text that does not parse as a bool is ignored and leaves the property unchanged.
            if (TryConvertBool(raw, out bool value))
            {
                ScheduleUtils.SetValue(value, mappedKey, target!);
            }
        }

        private static void SetDateTimeField(IDictionary<string, object?> payload, string canonicalKey, string mappedKey, TValue target)
        {
            if (!TryGetPayloadEntry(payload, canonicalKey, mappedKey, out object? raw) || raw is null)
            {
                return;
            }

            // A value that does not convert to a DateTime is ignored rather than reported. A
            // missing or bad time on update is still caught, because ValidateMappedEventTiming
            // later rereads the mapped start and end.
            if (TryConvertDateTime(raw, out DateTime value))
            {
                ScheduleUtils.SetValue(value, mappedKey, target!);
            }
        }

        private static bool TryGetPayloadEntry(
            IDictionary<string, object?> payload,
            string canonicalKey,
            string mappedKey,
            out object? value)
        {
            // Looks up the canonical key first and falls back to the mapped property name only
            // when that name is set and differs from the canonical key.
            if (TryGetPayloadEntry(payload, canonicalKey, out value))
            {
                return true;
            }

            if (!string.IsNullOrWhiteSpace(mappedKey)
                && !string.Equals(mappedKey, canonicalKey, StringComparison.Ordinal)
                && TryGetPayloadEntry(payload, mappedKey, out value))
            {
                return true;
            }

            value = null;
            return false;
        }

        private static bool TryGetPayloadEntry(IDictionary<string, object?> payload, string key, out object? value)
        {
            // Tries the dictionary's own comparer first, then a case-insensitive scan, so lookups
            // ignore case even on dictionaries built with an ordinal comparer. In the scan, the
            // first hit in enumeration order wins.
            if (payload.TryGetValue(key, out value))
            {
                return true;
            }

            foreach (KeyValuePair<string, object?> item in payload)
            {
                if (string.Equals(item.Key, key, StringComparison.OrdinalIgnoreCase))
                {
                    value = item.Value;
                    return true;
                }
            }

            value = null;
            return false;
        }

        private static bool TryConvertDateTime(object? value, out DateTime result)
        {
            switch (value)
            {
                case DateTime date:
                    result = date;
                    return true;
                // DateTimeOffset values are converted to local time, dropping the offset.
                case DateTimeOffset dateTimeOffset:
                    result = dateTimeOffset.LocalDateTime;
                    return true;
            }

            // Other values are parsed from their invariant text. Text without an offset is taken
            // as local time; text with one, such as a trailing Z, is converted to local time.
            if (value is not null && DateTime.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out result))
            {
                return true;
            }

            result = default;
            return false;
        }

        private static bool TryConvertBool(object? value, out bool result)
        {
            // Accepts a real bool or text such as "true" or "FALSE"; numbers and other text fail.
            if (value is bool boolValue)
            {
                result = boolValue;
                return true;
            }

            if (value is not null && bool.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), out result))
            {
                return true;
            }

            result = false;
            return false;
        }

        internal static IReadOnlyDictionary<string, object?> NormalizeArgsForEvent(IDictionary<string, object?> args)
        {
            // Builds a new case-insensitive map of normalized values, leaving args itself
            // untouched for the handlers.
            Dictionary<string, object?> normalized = new Dictionary<string, object?>(StringComparer.OrdinalIgnoreCase);
            foreach (KeyValuePair<string, object?> item in args)
            {
                normalized[item.Key] = NormalizeJsonElement(item.Value);
            }

            return normalized;
        }

        // Normalizes nested JSON/object inputs into consistent CLR types for callback consumers.
        private static object? NormalizeJsonElement(object? value)
        {
            if (value is null)
            {
                return null;
            }

            if (value is JsonElement jsonElement)
            {
                switch (jsonElement.ValueKind)
                {
                    case JsonValueKind.String:
                        return jsonElement.GetString();
                    case JsonValueKind.Number:
                        // Integral numbers become long and others double, so 3 becomes 3L and 3.5
                        // becomes 3.5d. Decimal is reached only for numbers neither accepts.
                        if (jsonElement.TryGetInt64(out long longValue))
                        {
                            return longValue;
                        }

                        if (jsonElement.TryGetDouble(out double doubleValue))
                        {
                            return doubleValue;
                        }

                        return jsonElement.GetDecimal();
                    case JsonValueKind.True:
                        return true;
                    case JsonValueKind.False:
                        return false;
                    case JsonValueKind.Null:
                    case JsonValueKind.Undefined:
                        return null;
                    case JsonValueKind.Object:
                        // Nested objects and arrays are normalized recursively into
                        // case-insensitive dictionaries and lists.
                        Dictionary<string, object?> obj = new Dictionary<string, object?>(StringComparer.OrdinalIgnoreCase);
                        foreach (JsonProperty property in jsonElement.EnumerateObject())
                        {
                            obj[property.Name] = NormalizeJsonElement(property.Value);
                        }

                        return obj;
                    case JsonValueKind.Array:
                        var array = new List<object?>();
                        foreach (JsonElement item in jsonElement.EnumerateArray())
                        {
                            array.Add(NormalizeJsonElement(item));
                        }

                        return array;
                    default:
                        return null;
                }
            }

            // Dictionaries and lists already in CLR form are normalized the same way, so
            // JsonElement values nested inside them are converted too.
            if (value is IDictionary<string, object?> dictionary)
            {
                Dictionary<string, object?> normalized = new Dictionary<string, object?>(StringComparer.OrdinalIgnoreCase);
                foreach (KeyValuePair<string, object?> item in dictionary)
                {
                    normalized[item.Key] = NormalizeJsonElement(item.Value);
                }

                return normalized;
            }

            if (value is IList list)
            {
                List<object?> normalized = new List<object?>(list.Count);
                foreach (object? item in list)
                {
                    normalized.Add(NormalizeJsonElement(item));
                }

                return normalized;
            }

            // Any other value, such as a string or number already in CLR form, passes through
            // unchanged.
            return value;
        }
    }
}
