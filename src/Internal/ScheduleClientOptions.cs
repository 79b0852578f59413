/*
 * Holds a flat set of schedule settings for serialization with System.Text.Json, each property
 * written under the camelCase key that its JsonPropertyName gives.
 */
using System;
using System.Text.Json.Serialization;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Unset values fall back to these defaults: Height auto, ShowTimeIndicator true, SelectedDate
    /// the local time at construction, CurrentView Week; all others take their type's default.
    /// </summary>
    internal sealed class ScheduleClientOptions
    {
        [JsonPropertyName("width")]
        public string Width { get; set; }
        [JsonPropertyName("height")]
        public string Height { get; set; } = "auto";

        [JsonPropertyName("enableRtl")]
        public bool EnableRtl { get; set; }

        [JsonPropertyName("workHours")]
        public ScheduleWorkHours WorkHours { get; set; }
        [JsonPropertyName("allowKeyboardInteraction")]
        public bool AllowKeyboardInteraction { get; set; }

        [JsonPropertyName("allowClipboard")]
        public bool AllowClipboard { get; set; }
        [JsonPropertyName("allowMultiCellSelection")]
        public bool AllowMultiCellSelection { get; set; }
        [JsonPropertyName("allowMultiRowSelection")]
        public bool AllowMultiRowSelection { get; set; }
        [JsonPropertyName("quickInfoOnSelectionEnd")]
        public bool QuickInfoOnSelectionEnd { get; set; }
        [JsonPropertyName("eventDragArea")]
        public string EventDragArea { get; set; }
        /// <summary>
        /// Serialized under rowAutoHeight, so this JSON key does not follow the C# property name.
        /// </summary>
        [JsonPropertyName("rowAutoHeight")]
        public bool EnableAutoRowHeight { get; set; }
        [JsonPropertyName("allowDragAndDrop")]
        public bool AllowDragAndDrop { get; set; }
        [JsonPropertyName("allowOverlap")]
        public bool AllowOverlap { get; set; }
        [JsonPropertyName("allowResizing")]
        public bool AllowResizing { get; set; }
        [JsonPropertyName("allowInline")]

        public bool AllowInline { get; set; }
        /// <summary>
        /// MinDate and MaxDate have no initializer, so when unset they serialize as
        /// DateTime.MinValue.
        /// </summary>
        [JsonPropertyName("minDate")]

        public DateTime MinDate { get; set; }
        [JsonPropertyName("maxDate")]

        public DateTime MaxDate { get; set; }
        [JsonPropertyName("showTimeIndicator")]
        public bool ShowTimeIndicator { get; set; } = true;

        [JsonPropertyName("timeFormat")]
        public string TimeFormat { get; set; }

        [JsonPropertyName("locale")]
        public string Locale { get; set; }

        /// <summary>
        /// DateTime.Now is read when each instance is created, so the default is the moment of
        /// construction, not of serialization.
        /// </summary>
        [JsonPropertyName("selectedDate")]
        public DateTime SelectedDate { get; set; } = DateTime.Now;
        [JsonPropertyName("enableMaxHeight")]
        public bool EnableMaxHeight { get; set; }

        [JsonPropertyName("enableIndicator")]
        public bool EnableIndicator { get; set; }
        /// <summary>
        /// The string enum converter writes the member name, e.g. Week, instead of its number.
        /// </summary>
        [JsonPropertyName("currentView")]

        [JsonConverter(typeof(JsonStringEnumConverter))]
        public View CurrentView { get; set; } = View.Week;
        [JsonPropertyName("ignoreWhitespace")]
        public bool IgnoreWhitespace { get; set; }

        [JsonPropertyName("enablePersistence")]
        public bool EnablePersistence { get; set; }
        [JsonPropertyName("allowMultiDrag")]

        public bool AllowMultiDrag { get; set; }
        [JsonPropertyName("enableAllDayScroll")]

        public bool EnableAllDayScroll { get; set; }
        [JsonPropertyName("isGroupAdaptive")]

        public bool IsGroupAdaptive { get; set; }
        [JsonPropertyName("timezone")]

        public string Timezone { get; set; }
        [JsonPropertyName("viewIndex")]
        public int ViewIndex { get; set; }

        [JsonPropertyName("isCreated")]
        public bool IsCreated { get; set; }
        [JsonPropertyName("enableTooltip")]
        public bool EnableTooltip { get; set; }

        [JsonPropertyName("enableBuffer")]
        public bool EnableBuffer { get; set; }
    }
}
