using System.Collections.Generic;
using Syncfusion.Blazor.Data;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Internal;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents the schedule resource.
    /// </summary>
    public class Resource
    {
        /// <summary>
        /// Enables or disables allowing multiple resources to be selected at once in a group.
        /// </summary>
        public bool AllowMultiple { get; set; }
        /// <summary>
        /// Specifies the resource data item name in the schedule data source item that is mapped with each resource level item color.
        /// </summary>
        public string ColorField { get; set; }
        /// <summary>
        /// Specifies the item name in the schedule data source item that is mapped with each resource level item CSS class.
        /// </summary>
        public string CssClassField { get; set; }
        /// <summary>
        /// Specifies the array of JavaScript or custom objects which holds the resource data.
        /// </summary>
        public IEnumerable<object> DataSource { get; set; }
        /// <summary>
        /// Specifies the resource data item field name which is mapped with the end hour value in the schedule data source item.
        /// </summary>
        public string EndHourField { get; set; }
        /// <summary>
        /// Specifies the resource data item field name which is mapped with resources.
        /// </summary>
        public string ExpandedField { get; set; }
        /// <summary>
        /// Specifies the event data item name in the schedule data source item that is mapped with the resources field name.
        /// </summary>
        public string Field { get; set; }
        /// <summary>
        /// Specifies the resource data item name in the schedule data source item that is mapped with the resource group parent ID.
        /// </summary>
        public string GroupIDField { get; set; }
        /// <summary>
        /// Specifies the resource data item field name which is mapped with resources.
        /// </summary>
        public string IdField { get; set; }
        /// <summary>
        /// Specifies the name of the resources.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Specifies the data source items with specific conditions to map event data source value from custom query class.
        /// </summary>
        public Query Query { get; set; }
        /// <summary>
        /// Specifies the resource data item name in the schedule data source item that is mapped with each resource level item start hour value.
        /// </summary>
        public string StartHourField { get; set; }
        /// <summary>
        /// Specifies the resource data item field name which is mapped with resource text.
        /// </summary>
        public string TextField { get; set; }
        /// <summary>
        /// Specifies the title to the resource bar.
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// Specifies the resource data item name in the schedule data source item that is mapped with each resource level role.
        /// </summary>
        public string WorkDaysField { get; set; }
        internal RenderFragment ResourceDetails { get; set; }
        internal IEnumerable<object> ResourceDataSource { get; set; } = null;
        internal object ResourceValue { get; set; }
        internal int ResourceIndex { get; set; }
    }
}
