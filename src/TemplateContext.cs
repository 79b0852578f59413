using System;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Defines the parameters of template context for Schedule component.
    /// </summary>
    public class TemplateContext
    {
        /// <summary>
        /// Date for header cell template.
        /// </summary>
        public DateTime Date { get; internal set; }
        /// <summary>
        /// Defines the type of element.
        /// </summary>
        public ElementType Type { get; internal set; }
        /// <summary>
        /// Defines the group index for vertical orientation.
        /// </summary>
        public int? GroupIndex { get; internal set; }
        /// <summary>
        /// Defines the resource details mapped based on the group index.
        /// </summary>
        public Resource Resource { get; internal set; }
        /// <summary>
        /// Defines the resource header template data.
        /// </summary>
        public object ResourceData { get; internal set; }
    }
}
