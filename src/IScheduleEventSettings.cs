using Microsoft.AspNetCore.Components;

#nullable enable annotations
namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents the event settings interface of the Schedule component.
    /// </summary>
    public interface IScheduleEventSettings
    {
        /// <summary>
        /// Specifies whether events can be added.
        /// </summary>
        bool AllowAdding { get; set; }

        /// <summary>
        /// Specifies whether events can be deleted.
        /// </summary>
        bool AllowDeleting { get; set; }

        /// <summary>
        /// Specifies whether events can be edited.
        /// </summary>
        bool AllowEditing { get; set; }

        /// <summary>
        /// Specifies whether the following events of a series can be edited.
        /// </summary>
        bool AllowEditFollowingEvents { get; set; }

        /// <summary>
        /// Specifies whether the event indicator is shown.
        /// </summary>
        bool EnableIndicator { get; set; }

        /// <summary>
        /// Specifies whether events take the maximum height of the cell.
        /// </summary>
        bool EnableMaxHeight { get; set; }

        /// <summary>
        /// Specifies whether the event tooltip is shown.
        /// </summary>
        bool EnableTooltip { get; set; }

        /// <summary>
        /// Specifies whether filters are included in the query.
        /// </summary>
        bool IncludeFiltersInQuery { get; set; }

        /// <summary>
        /// Specifies the placement of events spanning more than one day.
        /// </summary>
        SpannedEventPlacement SpannedEventPlacement { get; set; }

        /// <summary>
        /// Specifies the minimum event duration.
        /// </summary>
        int MinimumEventDuration { get; set; }

        /// <summary>
        /// Specifies the data manager of the events.
        /// </summary>
        DataManager DataManager { get; set; }

        /// <summary>
        /// Specifies the field mapping of the events.
        /// </summary>
        ScheduleField ScheduleField { get; set; }

        /// <summary>
        /// Specifies whether whitespace is ignored.
        /// </summary>
        bool IgnoreWhitespace { get; set; }

        /// <summary>
        /// Specifies the field the events are sorted by.
        /// </summary>
        string SortBy { get; set; }

        /// <summary>
        /// Specifies the query of the events.
        /// </summary>
        Syncfusion.Blazor.Data.Query Query { get; set; }

        /// <summary>
        /// Specifies the resource color field.
        /// </summary>
        string ResourceColorField { get; set; }

        /// <summary>
        /// Specifies the event template.
        /// </summary>
        RenderFragment<object> Template { get; set; }

        /// <summary>
        /// Specifies the tooltip template.
        /// </summary>
        RenderFragment<object> TooltipTemplate { get; set; }

        /// <summary>
        /// Applies the field values to the provided field object.
        /// </summary>
        void UpdateFieldsProperties(ScheduleField fields);

        /// <summary>
        /// Gets or sets whether the buffer times before and after the appointments are shown.
        /// </summary>
        bool EnableBuffer { get; set; }

        /// <summary>
        /// Gets or sets the template of the buffer time.
        /// </summary>
        RenderFragment<object> BufferTemplate { get; set; }
    }
}
