namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents the TimeZoneID and Timezone data fields.
    /// </summary>
    public class TimezoneFields
    {
        /// <summary>
        /// Defines value field of the datasource.
        /// </summary>    
        public string Value { get; set; }
        /// <summary>
        /// Defines text field of the dataSource.
        /// </summary>
        public string Text { get; set; }
    }
}
