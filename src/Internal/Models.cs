using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using System.Text.Json.Serialization;
using Syncfusion.Blazor;
namespace Syncfusion.Blazor.Schedule.Internal
{
    internal class ScheduleClientOptions
    {
        [JsonPropertyName("width")]
        public string? Width { get; set; }

        [JsonPropertyName("height")]
        public string? Height { get; set; } = "auto";

        [JsonPropertyName("enableRtl")]
        public bool EnableRtl { get; set; }

        [JsonPropertyName("workHours")]
        public ScheduleWorkHours? WorkHours { get; set; }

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
        public string? EventDragArea { get; set; }

        [JsonPropertyName("selectedDate")]
        public DateTime SelectedDate { get; set; } = DateTime.Now;

        [JsonPropertyName("currentView")]
        [JsonConverterAttribute(typeof(JsonStringEnumConverter))]
        public View CurrentView { get; set; } = View.Week;

        [JsonPropertyName("rowAutoHeight")]
        public bool EnableAutoRowHeight { get; set; }

        [JsonPropertyName("showTimeIndicator")]
        public bool ShowTimeIndicator { get; set; } = true;

        [JsonPropertyName("allowDragAndDrop")]
        public bool AllowDragAndDrop { get; set; }

        [JsonPropertyName("allowOverlap")]
        public bool AllowOverlap { get; set; }

        [JsonPropertyName("allowResizing")]
        public bool AllowResizing { get; set; }

        [JsonPropertyName("allowInline")]
        public bool AllowInline { get; set; }

        [JsonPropertyName("minDate")]
        public DateTime MinDate { get; set; }

        [JsonPropertyName("maxDate")]
        public DateTime MaxDate { get; set; }

        [JsonPropertyName("timeFormat")]
        public string? TimeFormat { get; set; }

        [JsonPropertyName("locale")]
        public string? Locale{ get; set; }

        [JsonPropertyName("enableMaxHeight")]
        public bool EnableMaxHeight { get; set; }

        [JsonPropertyName("enableIndicator")]
        public bool EnableIndicator { get; set; }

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
        public string? Timezone { get; set; }

        [JsonPropertyName("viewIndex")]
        public int ViewIndex { get; set; }
    }

    /// <summary>
    /// Represents the event field mapping.
    /// </summary>
    public class EventFieldsMapping
    {
        /// <summary>
        /// Gets or sets the ID field name.
        /// </summary>
        public string? Id { get; set; }

        /// <summary>
        /// Gets or sets the subject field name.
        /// </summary>
        public string? Subject { get; set; }

        /// <summary>
        /// Gets or sets the location field name.
        /// </summary>
        public string? Location { get; set; }

        /// <summary>
        /// Gets or sets the description field name.
        /// </summary>
        public string? Description { get; set; }

        /// <summary>
        /// Gets or sets the start time field name.
        /// </summary>
        public string? StartTime { get; set; }

        /// <summary>
        /// Gets or sets the end time field name.
        /// </summary>
        public string? EndTime { get; set; }

        /// <summary>
        /// Gets or sets the is all day event field name.
        /// </summary>
        public string? IsAllDay { get; set; }

        /// <summary>
        /// Gets or sets the read only event field name.
        /// </summary>
        public string? IsReadonly { get; set; }

        /// <summary>
        /// Gets or sets the is block event field name.
        /// </summary>
        public string? IsBlock { get; set; }

        /// <summary>
        /// Gets or sets the recurrence rule field name.
        /// </summary>
        public string? RecurrenceRule { get; set; }

        /// <summary>
        /// Gets or sets the recurrence ID field name.
        /// </summary>
        public string? RecurrenceID { get; set; }

        /// <summary>
        /// Gets or sets the recurrence exception field name.
        /// </summary>
        public string? RecurrenceException { get; set; }

        /// <summary>
        /// Gets or sets the start timezone field name.
        /// </summary>
        public string? StartTimezone { get; set; }

        /// <summary>
        /// Gets or sets the end timezone field name.
        /// </summary>
        public string? EndTimezone { get; set; }

        /// <summary>
        /// Gets or sets the following ID field name.
        /// </summary>
        public string? FollowingID { get; set; }

        /// <summary>
        /// Gets or sets the class name field name.
        /// </summary>
        public string? CssClass { get; set; }
    }

     /// <summary>
     /// Represents the information of the grid cell.
     /// </summary>
     public class CellData : ICloneable
    {
        /// <summary>
        /// Gets or sets the date of the cell.
        /// </summary>
        public DateTime? Date { get; set; }

        /// <summary>
        /// Gets or sets the render dates.
        /// </summary>
        public List<DateTime>? RenderDates { get; set; }

        /// <summary>
        /// Gets or sets the group order.
        /// </summary>
        public List<string>? GroupOrder { get; set; }

        /// <summary>
        /// Gets or sets the group index.
        /// </summary>
        public int? GroupIndex { get; set; }

        /// <summary>
        /// Gets or sets the class name.
        /// </summary>
        public List<string>? ClassName { get; set; }

        /// <summary>
        /// Gets or sets the col span.
        /// </summary>
        public int? ColSpan { get; set; }

        /// <summary>
        /// Gets or sets the row span.
        /// </summary>
        public int? RowSpan { get; set; }

        /// <summary>
        /// Gets or sets the cell type.
        /// </summary>
        public ElementType Type { get; set; }

        /// <summary>
        /// Gets or sets the resource level index.
        /// </summary>
        public int? ResourceLevelIndex { get; set; }

        /// <summary>
        /// Gets or sets the resource.
        /// </summary>
        public Resource? Resource { get; set; }

        /// <summary>
        /// Gets or sets the resource data.
        /// </summary>
        public object? ResourceData { get; set; }

        /// <summary>
        /// Gets or sets the start hour.
        /// </summary>
        public DateTime? StartHour { get; set; }

        /// <summary>
        /// Gets or sets the end hour.
        /// </summary>
        public DateTime? EndHour { get; set; }

        /// <summary>
        /// Gets or sets the work days.
        /// </summary>
        public int[]? WorkDays { get; set; }

        /// <summary>
        /// Gets or sets the css class.
        /// </summary>
        public string? CssClass { get; set; }

        /// <summary>
        /// Gets or sets the template.
        /// </summary>
        public RenderFragment<TemplateContext>? Template { get; set; }

        /// <summary>
        /// Gets or sets the child.
        /// </summary>
        public List<CellData>? Child { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is expanded.
        /// </summary>
        public bool IsExpanded { get; set; }

        /// <summary>
        /// Gets or sets the internal fields.
        /// </summary>
        public ResourceInternalFields? InternalFields { get; set; }

        /// <summary>
        /// Gets a clone.
        /// </summary>
        /// <returns>The <see cref="object"/>.</returns>
        public object Clone()
        {
            return this.MemberwiseClone() as CellData ?? new CellData();
        }
    }

    /// <summary>
    /// Represents the model for dropdown.
    /// </summary>
    public class DropDownFields
    {
        /// <summary>
        /// Gets or sets the value column name of dataSource as string type.
        /// </summary>
        public string? Value { get; set; }

        /// <summary>
        /// Gets or sets the text column name of dataSource as a string type.
        /// </summary>
        public string? Text { get; set; }
    }

    /// <summary>
    /// Represents the dropdown fields of month.
    /// </summary>
    public class DropDownFieldsMonth
    {
        /// <summary>
        /// Gets or sets the value column name of dataSource as int type.
        /// </summary>
        public int Value { get; set; }

        /// <summary>
        /// Gets or sets the text column name of dataSource as string type.
        /// </summary>
        public string? Text { get; set; }
    }

    /// <summary>
    /// Represents the resource internal field.
    /// </summary>
    public class ResourceInternalFields
    {
        /// <summary>
        /// Gets or sets the count.
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// Gets or sets the icon left.
        /// </summary>
        public string? IconLeft { get; set; }

        /// <summary>
        /// Gets or sets the tree icon class.
        /// </summary>
        public string? TreeIconClass { get; set; }

        /// <summary>
        /// Gets or sets the hidden row class.
        /// </summary>
        public string? HiddenRowClass { get; set; }
    }

    /// <summary>
    /// Represents the agenda slot data.
    /// </summary>
    /// <typeparam name="TValue">Specifies the type of model values.</typeparam>
    public class AgendaSlotData<TValue> : CellData, ICloneable
    {
        /// <summary>
        /// Gets or sets the event data.
        /// </summary>
        public List<AppointmentData<TValue>>? EventData { get; set; }

        /// <summary>
        /// Gets a clone.
        /// </summary>
        /// <returns>The <see cref="object"/>.</returns>
        public new object Clone()
        {
            return this.MemberwiseClone() as AgendaSlotData<TValue> ?? new AgendaSlotData<TValue>();
        }
    }

    /// <summary>
    /// Represents the appointment data.
    /// </summary>
    /// <typeparam name="T">Specifies the type of model values.</typeparam>
    public class AppointmentData<T> : ICloneable
    {
        /// <summary>
        /// Gets or sets the subject.
        /// </summary>
        public string? Subject { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is block.
        /// </summary>
        public bool IsBlock { get; set; }

        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        public string? Location { get; set; }

        /// <summary>
        /// Gets or sets the start time.
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// Gets or sets the end time.
        /// </summary>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is all day event.
        /// </summary>
        public bool? IsAllDay { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is read only event.
        /// </summary>
        public bool IsReadonly { get; set; }

        /// <summary>
        /// Gets or sets the recurrence rule.
        /// </summary>
        public string? RecurrenceRule { get; set; }

        /// <summary>
        /// Gets or sets the recurrence id.
        /// </summary>
        public int? RecurrenceID { get; set; }

        /// <summary>
        /// Gets or sets the unique id.
        /// </summary>
        public Guid UniqueId { get; set; }

         /// <summary>
         /// Gets or sets the max positions.
         /// </summary>
        public int MaxPositions { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is top span.
        /// </summary>
        public bool IsTopSpan { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is bottom span.
        /// </summary>
        public bool IsBottomSpan { get; set; }

        /// <summary>
        /// Gets or sets the actual appointment.
        /// </summary>
        public T? ActualAppointment { get; set; }

        /// <summary>
        /// Gets or sets the index.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Gets or sets the overlap index.
        /// </summary>
        internal int OverlapIndex { get; set; }

        /// <summary>
        /// Gets or sets the count.
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// Gets or sets the group index.
        /// </summary>
        public int GroupIndex { get; set; }

        /// <summary>
        /// Gets or sets the class names.
        /// </summary>
        public List<string> ClassNames { get; set; } = [];

        /// <summary>
        /// Gets or sets a value indicating whether is more indicator.
        /// </summary>
        public bool IsMoreIndicator { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is block icon.
        /// </summary>
        public bool IsBlockIcon { get; set; }

        /// <summary>
        /// Gets or sets the key.
        /// </summary>
        internal string? Key { get; set; }

        /// <summary>
        /// Gets or sets the color.
        /// </summary>
        public string? Color { get; set; }

        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        public string? Label { get; set; }

        /// <summary>
        /// Gets or sets the actual start time of the event before the time zone value was changed.
        /// </summary>
        public DateTime ActualStartTime { get; set; }

        /// <summary>
        /// Gets or sets the actual end time of the event before the time zone value was changed.
        /// </summary>
        public DateTime ActualEndTime { get; set; }

        /// <summary>
        /// Gets or sets the list of resource id.
        /// </summary>
        public List<object>? ResourceIds { get; set; }

        /// <summary>
        /// Gets a clone.
        /// </summary>
        /// <returns>The <see cref="object"/>.</returns>
        public object Clone()
        {
            return this.MemberwiseClone() as AppointmentData<T> ?? new AppointmentData<T>();
        }
    }

    /// <summary>
    /// Represents the column information.
    /// </summary>
    public class TimeSlotData : CellData
    {
        /// <summary>
        /// Gets or sets a value indicating whether it is first element.
        /// </summary>
        public bool First { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether it is middle element.
        /// </summary>
        public bool Middle { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether it is last element.
        /// </summary>
        public bool Last { get; set; }
    }

    /// <summary>
    /// Represents the UI state of the scheduler.
    /// </summary>
    public class ScheduleUIState
    {
        /// <summary>
        /// Gets or sets a value indicating whether is group adaptive.
        /// </summary>
        public bool IsGroupAdaptive { get; set; }

        /// <summary>
        /// Gets or sets the group index.
        /// </summary>
        public int GroupIndex { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is ignore occurrence.
        /// </summary>
        public bool IsIgnoreOccurrence { get; set; }
    }

    /// <summary>
    /// Represents the details of a resource.
    /// </summary>
    public class ResourceDetails
    {
        /// <summary>
        /// Gets or sets the name of the resource.
        /// </summary>
        public string? ResourceName { get; set; }

        /// <summary>
        /// Gets or sets the id of the resource.
        /// </summary>
        public string? ResourceId { get; set; }

        /// <summary>
        /// Gets or sets the data of the resource.
        /// </summary>
        public object? ResourceData { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is expanded.
        /// </summary>
        public bool Expanded { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is selected.
        /// </summary>
        public bool Selected { get; set; }

        /// <summary>
        /// Gets or sets the group index.
        /// </summary>
        public int? GroupIndex { get; set; }

        /// <summary>
        /// Gets or sets the resource child.
        /// </summary>
        public List<ResourceDetails>? ResourceChild { get; set; }

        /// <summary>
        /// Gets or sets the index.
        /// </summary>
        public int Index { get; set; }
    }

    /// <summary>
    /// Represents the occurrence type.
    /// </summary>
    /// <typeparam name="T">Specifies the model type values.</typeparam>
    public class OccurenceType<T>
    {
        /// <summary>
        /// Gets or sets the parent.
        /// </summary>
        public T? Parent { get; set; }

        /// <summary>
        /// Gets or sets the occurrence.
        /// </summary>
        public T? Occurrence { get; set; }
    }

    /// <summary>
    /// Represents the multiple occurrence type.
    /// </summary>
    /// <typeparam name="T">Specifies the model type values.</typeparam>
    public class MultipleOccurenceType<T>
    {
        /// <summary>
        /// Gets or sets the follow.
        /// </summary>
        public List<T>? Follow { get; set; }

        /// <summary>
        /// Gets or sets the occurrence.
        /// </summary>
        public List<T>? Occurrence { get; set; }
    }

    /// <summary>
    /// Represents the save change action.
    /// </summary>
    /// <typeparam name="T">Specifies the model type values.</typeparam>
    public class SaveChanges<T>
    {
        /// <summary>
        /// Gets or sets the added records.
        /// </summary>
        public List<T>? AddedRecords { get; set; }

        /// <summary>
        /// Gets or sets the changed records.
        /// </summary>
        public List<T>? ChangedRecords { get; set; }

        /// <summary>
        /// Gets or sets the deleted records.
        /// </summary>
        public List<T>? DeletedRecords { get; set; }
    }

    /// <summary>
    /// Represents the information of a selected element.
    /// </summary>
    public class SelectedEventArgs
    {
        /// <summary>
        /// Gets or sets the start time.
        /// </summary>
        [JsonPropertyName("startTime")]
        public DateTime StartTime { get; set; }

        /// <summary>
        /// Gets or sets the end time.
        /// </summary>
        [JsonPropertyName("endTime")]
        public DateTime EndTime { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is all day event.
        /// </summary>
        [JsonPropertyName("isAllDay")]
        public bool IsAllDay { get; set; }

        /// <summary>
        /// Gets or sets the unique id.
        /// </summary>
        [JsonPropertyName("guid")]
        public string? UniqueId { get; set; }

        /// <summary>
        /// Gets or sets the group index.
        /// </summary>
        [JsonPropertyName("groupIndex")]
        public int GroupIndex { get; set; }
    }
}
