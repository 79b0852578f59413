using System.Collections.Generic;
using Syncfusion.Blazor.Data;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents the resource details of scrolled view events.
    /// </summary>
    public class ResourceDetails<T>
    {
        /// <summary>
        /// Returns the data of the resource group level.
        /// </summary>
        public T GroupData { get; set; }
        /// <summary>
        /// Specifies the current resource.
        /// </summary>
        public Resource Resource { get; internal set; }
        /// <summary>
        /// Specifies the details of child group of the resource group view.
        /// </summary>
        public List<ResourceDetails<T>> ResourceChild { get; internal set; }
        /// <summary>
        /// Specifies the data of each resource group row.
        /// </summary>
        public object ResourceData { get; internal set; }
        /// <summary>
        /// Specifies the ID of the current resource level record.
        /// </summary>
        public string ResourceId { get; internal set; }
        /// <summary>
        /// Specifies the current resource name.
        /// </summary>
        public string ResourceName { get; internal set; }
    }
}
