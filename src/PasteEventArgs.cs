using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Internal;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents the arguments during paste action.
    /// </summary>
    public class PasteEventArgs<T>
    {
        /// <summary>
        /// Specifies the selected or pasted event details in the element.
        /// </summary>
        [JsonPropertyName("data")]
        public List<T> Data { get; set; }
        /// <summary>
        /// Decides whether the current action to be continued further or not based on the conditions.
        /// If the cancel value set true, no paste event will happen in the element. 
        /// </summary>
        [JsonPropertyName("cancel")]
        public bool Cancel { get; set; }
        /// <summary>
        /// Specifies the copied text from clipboard.
        /// </summary>
        [JsonPropertyName("clipboardText")]
        public string ClipboardText { get; set; }
    }
}
