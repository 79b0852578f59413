using Microsoft.AspNetCore.Components;
using System.Threading.Tasks;

#nullable enable annotations
namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents the resources interface of the Schedule component.
    /// </summary>
    public interface IScheduleResources
    {
        /// <summary>
        /// Specifies whether multiple resources can be selected.
        /// </summary>
        bool AllowMultiple { get; set; }

        /// <summary>
        /// Specifies the color field.
        /// </summary>
        string ColorField { get; set; }

        /// <summary>
        /// Specifies the CSS class field.
        /// </summary>
        string CssClassField { get; set; }

        /// <summary>
        /// Specifies the end hour field.
        /// </summary>
        string EndHourField { get; set; }

        /// <summary>
        /// Specifies the expanded field.
        /// </summary>
        string ExpandedField { get; set; }

        /// <summary>
        /// Specifies the field of the resource.
        /// </summary>
        string Field { get; set; }

        /// <summary>
        /// Specifies the group ID field.
        /// </summary>
        string GroupIDField { get; set; }

        /// <summary>
        /// Specifies the ID field.
        /// </summary>
        string IdField { get; set; }

        /// <summary>
        /// Specifies the name of the resource.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Specifies the query of the resource.
        /// </summary>
        Syncfusion.Blazor.Data.Query Query { get; set; }

        /// <summary>
        /// Specifies the start hour field.
        /// </summary>
        string StartHourField { get; set; }

        /// <summary>
        /// Specifies the text field.
        /// </summary>
        string TextField { get; set; }

        /// <summary>
        /// Specifies the title of the resource.
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// Specifies the work days field.
        /// </summary>
        string WorkDaysField { get; set; }

        /// <summary>
        /// Specifies the index of the schedule resource.
        /// </summary>
        int ResourceIndex { get; set; }

        /// <summary>
        /// Specifies the resource details.
        /// </summary>
        RenderFragment ResourceDetails { get; set; }

        /// <summary>
        /// Specifies whether the items are refreshed.
        /// </summary>
        bool IsRefresh { get; set; }

        /// <summary>
        /// Gets the resource data.
        /// </summary>
        Task<object> GetData();
    }
}
