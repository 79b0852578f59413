using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Defines the models of the appointments of cells
    /// </summary>
    public class CellData : ICloneable
    {
        /// <summary>
        /// Gets or sets dates to be rendered in cells
        /// </summary>
        public DateTime? Date { get; set; }

        /// <summary>
        /// Gets or sets RenderDates on which rendering was based on
        /// </summary>
        public List<DateTime> RenderDates { get; set; }

        /// <summary>
        /// Gets or sets Groupids
        /// </summary>
        public List<string> GroupOrder { get; set; }

        /// <summary>
        /// Gets or sets GroupIndex
        /// </summary>
        public int? GroupIndex { get; set; }

        /// <summary>
        /// Gets or sets CSS Class to be rendered in cell elements
        /// </summary>
        public List<string> ClassName { get; set; }

        /// <summary>
        /// Gets or sets no. of columns to be spanned
        /// </summary>
        public int? ColSpan { get; set; }

        /// <summary>
        /// Gets or sets no. of rows to be spanned
        /// </summary>
        public int? RowSpan { get; set; }

        /// <summary>
        /// Gets or sets cell element type
        /// </summary>
        public ElementType Type { get; set; }

        /// <summary>
        /// Gets or sets the level index of the cell.
        /// </summary>
        public int? ResourceLevelIndex { get; set; }

        /// <summary>
        /// Gets or sets resource information
        /// </summary>
        public Resource Resource { get; set; }

        /// <summary>
        /// Gets or sets data information of the resource
        /// </summary>
        public object ResourceData { get; set; }

        /// <summary>
        /// Gets or sets the start hour of a day
        /// </summary>
        public DateTime? StartHour { get; set; }

        /// <summary>
        /// Gets or sets the end hour of a day
        /// </summary>
        public DateTime? EndHour { get; set; }

        /// <summary>
        /// Gets or sets the working days of a week
        /// </summary>
        public int[] WorkDays { get; set; }

        /// <summary>
        /// Gets or sets the CSS class which needs to be applied in the cell
        /// </summary>
        public string CssClass { get; set; }

        /// <summary>
        /// Gets or sets the template which needs to be applied in the cell.
        /// </summary>
        public RenderFragment<TemplateContext> Template { get; set; }

        /// <summary>
        /// Defines the child data.
        /// </summary>
        public List<CellData> Child { get; set; }

        /// <summary>
        /// Defines the IsExpanded.
        /// </summary>
        public bool IsExpanded { get; set; }

        /// <summary>
        /// Gets or sets the internal Fields which needs to be applied in the resource.
        /// </summary>
        public ResourceInternalFields InternalFields { get; set; }

        /// <summary>
        /// Implements to clone the instance of the class
        /// </summary>
        /// <returns>Returns the cloned object</returns>
        public object Clone()
        {
            return this.MemberwiseClone() as CellData;
        }
    }

    /// <summary>
    /// Provides DropDownFields
    /// </summary>
    public class DropDownFields
    {
        /// <summary>
        /// Defines the Value
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Defines the Text
        /// </summary>
        public string Text { get; set; }
    }

    /// <summary>
    /// Provides DropDownFields
    /// </summary>
    public class DropDownFieldsMonth
    {
        /// <summary>
        /// Defines the Value
        /// </summary>
        public int Value { get; set; }

        /// <summary>
        /// Defines the Text
        /// </summary>
        public string Text { get; set; }
    }

    /// <summary>
    /// Provides the ResourceInternalFields
    /// </summary>
    public class ResourceInternalFields
    {
        /// <summary>
        /// Defines the Count
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// Defines the IconLeft
        /// </summary>
        public string IconLeft { get; set; }

        /// <summary>
        /// Defines the TreeIconClass
        /// </summary>
        public string TreeIconClass { get; set; }

        /// <summary>
        /// Defines the HiddenRowClass
        /// </summary>
        public string HiddenRowClass { get; set; }
    }

    /// <summary>
    /// Provides AgendaSlotData
    /// </summary>
    /// <typeparam name="TValue">Type Parameter group.</typeparam>
    public class AgendaSlotData<TValue> : CellData, ICloneable
    {
        /// <summary>
        /// Gets or sets the data related to appointment.
        /// </summary>
        public List<AppointmentData<TValue>> EventData { get; set; }

        /// <summary>
        /// Implements to clone the instance of the class
        /// </summary>
        /// <returns>Returns the cloned object</returns>
        public new object Clone()
        {
            return this.MemberwiseClone() as AgendaSlotData<TValue>;
        }
    }

    /// <summary>
    /// Provides the models that holds the rendered appointments
    /// </summary>
    /// <typeparam name="T">Type Parameter group.</typeparam>
    public class AppointmentData<T> : ICloneable
    {
        /// <summary>
        /// Gets or sets the value of subject field
        /// </summary>
        public string Subject { get; set; }

        /// <summary>
        /// Gets or sets a value whether the appointment would block the window for scheduling
        /// </summary>
        public bool IsBlock { get; set; }

        /// <summary>
        /// Gets or sets the value of location field which denotes the location of the appointment
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// Gets or sets the value of startTime field which denotes the start occurrence of the appointment
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// Gets or sets the value of endTime field which denotes the end occurrence of the appointment
        /// </summary>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// Gets or sets the value which denotes the appointment is for entire day or not
        /// </summary>
        public bool? IsAllDay { get; set; }

        /// <summary>
        /// Gets or sets the value which denotes whether the appointment is editable or not
        /// </summary>
        public bool IsReadonly { get; set; }

        /// <summary>
        /// Gets or sets the value which defines the occurrence for the appointment till which recurrence needs to be shown
        /// </summary>
        public string RecurrenceRule { get; set; }

        /// <summary>
        /// Gets or sets the value which denotes the id of the recurrence appointment
        /// </summary>
        public int? RecurrenceID { get; set; }

        /// <summary>
        /// Gets or sets the value of unique id which denotes the whether the element is a appointment or block element
        /// </summary>
        public Guid UniqueId { get; set; }

        /// <summary>
        /// Gets or sets the maximum positions of the appointment
        /// </summary>
        public int MaxPositions { get; set; }

        /// <summary>
        /// Gets or sets the value which denotes the appointment start can be shown in current cell or continued from previous cell
        /// </summary>
        public bool IsTopSpan { get; set; }

        /// <summary>
        /// Gets or sets the value which denotes the appointment end can be shown in current cell or to be continued in next cell
        /// </summary>
        public bool IsBottomSpan { get; set; }

        /// <summary>
        /// Gets or sets the customized fields of the appointment
        /// </summary>
        public T ActualAppointment { get; set; }

        /// <summary>
        /// Gets or sets the index of the appointment
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Gets or sets the index to keep the calculated value of indexes of overlap appointments
        /// </summary>
        internal int OverlapIndex { get; set; }

        /// <summary>
        /// Gets or sets the count which denotes the no. of times the group of appointment is rendered
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// Gets or sets the value which denotes the group index of the appointment
        /// </summary>
        public int GroupIndex { get; set; }

        /// <summary>
        /// Gets or sets the value which denotes whether the element is created as more indicator when appointments are beyond
        /// settled number of levels
        /// </summary>
        public bool IsMoreIndicator { get; set; }

        /// <summary>
        /// Gets or sets the value which denotes whether the element is a appointment or block element
        /// </summary>
        public bool IsBlockIcon { get; set; }

        /// <summary>
        /// Gets or sets the value which needs to be remembered as a key with the unique id where the recurrence pattern needs to be
        /// generated when a recurrence is occurred to an already occurred pattern
        /// </summary>
        internal string Key { get; set; }

        /// <summary>
        /// Gets or sets the value of background-color field
        /// </summary>
        public string Color { get; set; }

        /// <summary>
        /// Gets or sets the label text for accessibility.
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Gets or sets the class names of the appointment
        /// </summary>
        public List<string> ClassNames { get; set; } = new List<string>();

        /// <summary>
        /// Gets or sets the value of startTime field which denotes the actual start time occurrence of the appointment
        /// </summary>
        public DateTime ActualStartTime { get; set; }

        /// <summary>
        /// Gets or sets the value of endTime field which denotes the actual end time occurrence of the appointment
        /// </summary>
        public DateTime ActualEndTime { get; set; }

        /// <summary>
        /// Gets or sets buffer before.
        /// </summary>
        public int BufferBefore { get; set; }

        /// <summary>
        /// Gets or sets buffer after.
        /// </summary>
        public int BufferAfter { get; set; }

        /// <summary>
        /// Gets or sets resource ids.
        /// </summary>
        public List<object> ResourceIds { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether gets or sets a flag indicating whether to buffer before.
        /// </summary>
        internal bool CanRenderBufferBefore { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether gets or sets a flag indicating whether to buffer after.
        /// </summary>
        internal bool CanRenderBufferAfter { get; set; } = true;

        /// <summary>
        /// Implements to clone the instance of the AppointmentData class
        /// </summary>
        /// <returns>Returns the cloned object</returns>
        public object Clone()
        {
            return this.MemberwiseClone() as AppointmentData<T>;
        }
    }

    /// <summary>
    /// Provides the models that holds the rendered time slots
    /// </summary>
    public class TimeSlotData : CellData
    {
        /// <summary>
        /// Gets or sets the value of first
        /// </summary>
        public bool First { get; set; }

        /// <summary>
        /// Gets or sets the value of middle
        /// </summary>
        public bool Middle { get; set; }

        /// <summary>
        /// Gets or sets the value of last
        /// </summary>
        public bool Last { get; set; }
    }

    /// <summary>
    /// Provides the models that holds schedule UI state
    /// </summary>
    public class ScheduleUIState
    {
        /// <summary>
        /// Gets or sets the value of IsGroupAdaptive
        /// </summary>
        public bool IsGroupAdaptive { get; set; }

        /// <summary>
        /// Gets or sets the value of GroupIndex
        /// </summary>
        public int GroupIndex { get; set; }

        /// <summary>
        /// Gets or sets the value of IsIgnoreOccurrence
        /// </summary>
        public bool IsIgnoreOccurrence { get; set; }

        /// <summary>
        /// Gets or sets the value of IsPreventDataFetch
        /// </summary>
        public bool IsPreventDataFetch { get; set; }
    }

    /// <summary>
    /// Property that helps to store the resource details.
    /// </summary>
    public class ResourceDetails
    {
        /// <summary>
        /// Gets or sets the resource name.
        /// </summary>
        public string ResourceName { get; set; }

        /// <summary>
        /// Gets or sets the resource id.
        /// </summary>
        public string ResourceId { get; set; }

        /// <summary>
        /// Gets or sets the resource dataSource.
        /// </summary>
        public object ResourceData { get; set; }

        /// <summary>
        /// Gets or sets the value of Expanded.
        /// </summary>
        public bool Expanded { get; set; }

        /// <summary>
        /// Gets or sets the value of Selected.
        /// </summary>
        public bool Selected { get; set; }

        /// <summary>
        /// Gets or sets the value of GroupIndex.
        /// </summary>
        public int? GroupIndex { get; set; }

        /// <summary>
        /// Defines the ResourceChild.
        /// </summary>
        public List<ResourceDetails> ResourceChild { get; set; }

        /// <summary>
        /// Defines the Index.
        /// </summary>
        public int Index { get; set; }
    }

    /// <summary>
    /// Property that helps to store the occurrencetype of parent and occurrence
    /// </summary>
    /// <typeparam name="T">Type Parameter group.</typeparam>
    public class OccurenceType<T>
    {
        /// <summary>
        /// Gets or sets the value
        /// </summary>
        public T Parent { get; set; }

        /// <summary>
        /// Gets or sets the Occurrence
        /// </summary>
        public T Occurrence { get; set; }
    }

    /// <summary>
    /// Property that helps to store the occurrencetype of parent and occurrence
    /// </summary>
    /// <typeparam name="T">Type Parameter group.</typeparam>
    public class MultipleOccurenceType<T>
    {
        /// <summary>
        /// Gets or sets the Follow
        /// </summary>
        public List<T> Follow { get; set; }

        /// <summary>
        /// Gets or sets the Occurrence
        /// </summary>
        public List<T> Occurrence { get; set; }
    }

    /// <summary>
    /// Property that helps to save the changes.
    /// </summary>
    /// <typeparam name="T">Type Parameter group.</typeparam>
    public class SaveChanges<T>
    {
        /// <summary>
        /// Defines the AddedRecords.
        /// </summary>
        public List<T> AddedRecords { get; set; }

        /// <summary>
        /// Gets or sets the ChangedRecords.
        /// </summary>
        public List<T> ChangedRecords { get; set; }

        /// <summary>
        /// Gets or sets the DeletedRecords.
        /// </summary>
        public List<T> DeletedRecords { get; set; }
    }

    /// <summary>
    /// Defines the selected event arguments
    /// </summary>
    public class SelectedEventArgs
    {
        /// <summary>
        /// Defines the StartTime
        /// </summary>
        [JsonPropertyName("startTime")]
        public DateTime StartTime { get; set; }

        /// <summary>
        /// Defines the EndTime
        /// </summary>
        [JsonPropertyName("endTime")]
        public DateTime EndTime { get; set; }

        /// <summary>
        /// Defines the IsAllDay
        /// </summary>
        [JsonPropertyName("isAllDay")]
        public bool IsAllDay { get; set; }

        /// <summary>
        /// Defines the UniqueId
        /// </summary>
        [JsonPropertyName("guid")]
        public string UniqueId { get; set; }

        /// <summary>
        /// Defines the GroupIndex
        /// </summary>
        [JsonPropertyName("groupIndex")]
        public int GroupIndex { get; set; }
    }
}
