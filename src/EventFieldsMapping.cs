using System.Text.Json.Serialization;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Property that holds the event fields mapping
    /// </summary>
    public class EventFieldsMapping
    {
        /// <summary>
        /// Gets or sets the field name holds the Id value
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the field name holds the Subject value
        /// </summary>
        public string Subject { get; set; }

        /// <summary>
        /// Gets or sets the field name holds the Location value
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// Gets or sets the field name holds the Description value
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the field name holds the StartTime value
        /// </summary>
        public string StartTime { get; set; }

        /// <summary>
        /// Gets or sets the field name holds the EndTime value
        /// </summary>
        public string EndTime { get; set; }

        /// <summary>
        /// Gets or sets buffer before value.
        /// </summary>
        public string BufferBefore { get; set; }

        /// <summary>
        /// Gets or sets buffer after value.
        /// </summary>
        public string BufferAfter { get; set; }

        /// <summary>
        /// Gets or sets the field name holds the IsAllDay value
        /// </summary>
        public string IsAllDay { get; set; }

        /// <summary>
        /// Gets or sets the field name holds the IsReadonly value
        /// </summary>
        public string IsReadonly { get; set; }

        /// <summary>
        /// Gets or sets the field name holds the IsBlock value
        /// </summary>
        public string IsBlock { get; set; }

        /// <summary>
        /// Gets or sets the field name holds the RecurrenceRule value
        /// </summary>
        public string RecurrenceRule { get; set; }

        /// <summary>
        /// Gets or sets the field name holds the recurrence id value
        /// </summary>
        public string RecurrenceID { get; set; }

        /// <summary>
        /// Gets or sets the field name holds the recurrence exceptions
        /// </summary>
        public string RecurrenceException { get; set; }

        /// <summary>
        /// Gets or sets the field name holds the start timezone.
        /// </summary>
        public string StartTimezone { get; set; }

        /// <summary>
        /// Gets or sets the field name holds the end timezone.
        /// </summary>
        public string EndTimezone { get; set; }

        /// <summary>
        /// Gets or sets the field name holds the FollowingId.
        /// </summary>
        public string FollowingID { get; set; }

        /// <summary>
        /// Gets or sets the css class value for event.
        /// </summary>
        public string CssClass { get; set; }

        /// <summary>
        /// Gets the appointment being edited inline, as it was before the edit, and its resource group.
        /// </summary>
        internal InlineEditFields ResourceFields { get; } = new InlineEditFields();

        internal sealed class InlineEditFields
        {
            internal dynamic Data { get; set; }

            internal dynamic PrevData { get; set; }

            internal int? GroupIndex { get; set; }
        }
    }
}
