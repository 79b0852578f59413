using System.Collections.Generic;
using Syncfusion.ExcelExport;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents the settings for exporting file.
    /// </summary>
    public class ExportOptions
    {
        /// <summary>
        /// Defines custom data for each current-view events.
        /// </summary>
        public object CustomData { get; set; }
        /// <summary>
        /// Defines the export format type. The possible values are,
        ///  `Excel`        
        ///  `Excel2010` 
        /// </summary>
        public ExcelFormat ExportType { get; set; }
        /// <summary>
        /// Defines the array of fields which is to be exported.
        /// </summary>
        public string[] Fields { get; set; }
        /// <summary>
        /// Allows the user to set the text and name for the field.
        /// </summary>
        public List<ExportFieldInfo> FieldsInfo { get; set; }
        public string FileName { get; set; }
        /// <summary>
        /// Defines the date time format, while export the file.   
        /// </summary>
        public string DateFormat { get; set; }
        /// <summary>
        /// Decide whether the occurrences of recurrence events needs to be exported or not.
        /// </summary>
        public bool IncludeOccurrences { get; set; }
    }
    /// <summary>
    /// Represents the field settings of displayed events in the object.
    /// </summary>
    public class ExportFieldInfo
    {
        /// <summary>
        /// Specifies the text value of the field.
        /// </summary>
        public string Text { get; set; }
        /// <summary>
        /// Specifies the name of the field.
        /// </summary>
        public string Name { get; set; }
    }
}
