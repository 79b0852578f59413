/*
 * Declares the argument and context types the schedule passes to templates and event callbacks for
 * viewing, clicking, dragging, pasting, navigating, opening popups and exporting appointments.
 * Members with public setters are the ones a handler or caller may change, such as Cancel, record
 * lists, CssClasses, Attributes and export options. Members with internal setters can be filled
 * only inside the component's assembly and are read-only to handlers. Types exchanged as JSON fix
 * camel-case names with JsonPropertyName, DragEventArgs keeps its typed Data and SelectedData out
 * of JSON with JsonIgnore, and MoreEventsClickArgs reads and writes its view as an enum name
 * string.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.Json.Serialization;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// <code>
    /// Properties of buffer template context.
    /// </code>
    /// </summary>
    /// <typeparam name="TValue">Type</typeparam>
    public class BufferTemplateContext<TValue>
    {
        /// <summary>
        /// <code>
        /// Specifies the Appointment property of buffer template context.
        /// </code>
        /// </summary>
        public TValue? Appointment { get; internal set; }

        /// <summary>
        /// <code>
        /// Specifies the IsBefore property of buffer template context.
        /// </code>
        /// </summary>
        public bool IsBefore { get; internal set; }

        /// <summary>
        /// <code>
        /// Specifies the Duration property of buffer template context.
        /// </code>
        /// </summary>
        public int Duration { get; internal set; }

        /// <summary>
        /// <code>
        /// Specifies the Resource property of buffer template context.
        /// </code>
        /// </summary>
        public ResourceDetails<TValue>? Resource { get; internal set; }

        /// <summary>
        /// <code>
        /// Specifies the GroupIndex property of buffer template context.
        /// </code>
        /// </summary>
        public int GroupIndex { get; internal set; }
    }

    /// <summary>
    /// <code>
    /// Properties of date range template context.
    /// </code>
    /// </summary>
    public class DateRangeTemplateContext
    {
        /// <summary>
        /// <code>
        /// Specifies the StartDate property of schedule.
        /// </code>
        /// </summary>
        public DateTime StartDate { get; internal set; }

        /// <summary>
        /// <code>
        /// Specifies the EndDate property of schedule.
        /// </code>
        /// </summary>
        public DateTime EndDate { get; internal set; }

        /// <summary>
        /// <code>
        /// Specifies the currentView property of schedule.
        /// </code>
        /// </summary>
        public View CurrentView { get; internal set; }
    }

    /// <summary>
    /// Holds parameters of RecurrenceEditorChanging event.
    /// </summary>
    public class RecurrenceEditorChangeEventArgs
    {
        /// <summary>
        /// Specifies the value of recurrence editor changing event.
        /// </summary>
        public string? Value { get; internal set; }
    }

    /// <summary>
    /// Holds parameters of ActionBegin and ActionComplete event.
    /// </summary>
    /// <typeparam name="T">Type</typeparam>
    public class ActionEventArgs<T> 
    {
        /// <summary>
        /// Specifies the collection of elements that are newly added to the Schedule.
        /// </summary>
        public List<T>? AddedRecords { get; set; }

        /// <summary>
        /// Defines either to stop or continue the actionBegin process of Schedule.
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// Specifies the collection of elements that are modified on the Schedule objects.
        /// </summary>
        public List<T>? ChangedRecords { get; set; }

        /// <summary>
        /// Specifies the type of CRUD action performed on the Schedule.
        /// </summary>
        public ActionType ActionType { get; internal set; }

        /// <summary>
        /// Specifies the collection of elements that are deleted in rows of Schedule.
        /// </summary>
        public List<T>? DeletedRecords { get; set; }

        /// <summary>
        /// <code>
        /// Defines the index of the current resource to the Schedule's actionBegin event action.
        /// </code>
        /// </summary>
        public int GroupIndex { get; set; }

        /// <summary>
        /// Specify the error that occurred on the complete event action.
        /// </summary>
        public Exception? Error { get; set; }
    }

    /// <summary>
    /// Holds parameters of CellClick event.
    /// </summary>
    public class CellClickEventArgs
    {
        /// <summary>
        /// Defines either to stop or continue the CellClick event process of Schedule.
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// Specifies the end time of clicked cell value.
        /// </summary>
        [JsonPropertyName("endTime")]
        public DateTime EndTime { get; set; }

        /// <summary>
        /// Specifies the mouse cursor information.
        /// </summary>
        public MouseEventArgs? MouseEventArgs { get; set; }

        /// <summary>
        /// Defines the resources group index.
        /// </summary>
        [JsonPropertyName("groupIndex")]
        public int GroupIndex { get; set; }

        /// <summary>
        /// Specifies the allday value of clicked cell.
        /// </summary>
        [JsonPropertyName("isAllDay")]
        public bool IsAllDay { get; set; }

        /// <summary>
        /// Specifies the timestamp of clicked cell value.
        /// </summary>
        [JsonPropertyName("startTime")]
        public DateTime StartTime { get; set; }
    }

    /// <summary>
    /// Internal JSON shape describing a clicked element, bound by System.Text.Json to the
    /// camel-case keys named on each property. The indexes and times are nullable, so a key missing
    /// from the payload leaves null rather than 0 or DateTime.MinValue, while IsAllDay falls back
    /// to false. The event id arrives under the key guid and the element kind as a plain string.
    /// </summary>
    internal sealed class ElementInfoArgs
    {
        /// <summary>
        /// Specifies the row index of clicked cell value.
        /// </summary>
        [JsonPropertyName("rowIndex")]
        public int? RowIndex { get; set; }

        /// <summary>
        /// Specifies the column index of clicked cell value.
        /// </summary>
        [JsonPropertyName("colIndex")]
        public int? ColumnIndex { get; set; }

        /// <summary>
        /// Specifies the group index of clicked cell value.
        /// </summary>
        [JsonPropertyName("groupIndex")]
        public int? GroupIndex { get; set; }

        /// <summary>
        /// Specifies the start time of the clicked cell value.
        /// </summary>
        [JsonPropertyName("startTime")]
        public DateTime? StartTime { get; set; }

        /// <summary>
        /// Specifies the end time of the clicked cell value.
        /// </summary>
        [JsonPropertyName("endTime")]
        public DateTime? EndTime { get; set; }

        /// <summary>
        /// Specifies the allday value of clicked cell.
        /// </summary>
        [JsonPropertyName("isAllDay")]
        public bool IsAllDay { get; set; }

        /// <summary>
        /// Specifies the unique ID of the clicked event element.
        /// </summary>
        [JsonPropertyName("guid")]
        public string? EventGuid { get; set; }

        /// <summary>
        /// Specifies the type of clicked element value.
        /// </summary>
        [JsonPropertyName("elementType")]
        public string? ElementType { get; set; }
    }

    /// <summary>
    /// Holds parameters of DataBinding event.
    /// </summary>
    /// <typeparam name="T">Type.</typeparam>
    public class DataBindingEventArgs<T>
    {
        /// <summary>
        /// To hold the collection of result that has been processed to the dataSource after the query has been executed.
        /// </summary>
        public List<T>? Result { get; set; }
    }

    /// <summary>
    /// Holds parameters of DataBound event.
    /// </summary>
    /// <typeparam name="T">Type.</typeparam>
    public class DataBoundEventArgs<T>
    {
        /// <summary>
        /// To hold the collection of result that has been processed to the dataSource after the query has been executed.
        /// </summary>
        public List<T>? Result { get; internal set; }
    }

    /// <summary>
    /// Holds model for DragStart and eventDrag event.
    /// </summary>
    /// <typeparam name="T">Type.</typeparam>
    public class DragEventArgs<T>
    {
        /// <summary>
        /// Sets either to stop or continue the item drag operation.
        /// </summary>
        [JsonPropertyName("cancel")]
        public bool Cancel { get; set; }

        /// <summary>
        /// Defines the current dragged item.
        /// </summary>
        [JsonIgnore]
        public T? Data { get; set; }

        /// <summary>
        /// Specifies the list of currently dragged item in the row and column action.
        /// </summary>
        [JsonIgnore]
        public List<T>? SelectedData { get; set; }

        /// <summary>
        /// Defines the endtime of currently dragged item.
        /// </summary>
        [JsonPropertyName("endTime")]
        public DateTime EndTime { get; set; }

        /// <summary>
        /// Gets the container selectors to prevent drag from particular node.
        /// </summary>
        [JsonPropertyName("excludeSelectors")]
        public string? ExcludeSelectors { get; set; }

        /// <summary>
        /// Defines the index of the current resource hovered group index on dragging.
        /// </summary>
        [JsonPropertyName("groupIndex")]
        public int GroupIndex { get; set; }

        /// <summary>
        /// Defines the time interval in timescale after which the automatic scrolling will take place in Schedule.
        /// </summary>
        [JsonPropertyName("interval")]
        public int Interval { get; set; }

        /// <summary>
        /// Defines the options for navigation operation done on Schedule.
        /// </summary>
        [JsonPropertyName("navigation")]
        public NavigateOptions? Navigation { get; set; }

        /// <summary>
        /// Defines the options for automatic scroll operation on Schedule.
        /// </summary>
        [JsonPropertyName("scroll")]
        public ScrollOptions? Scroll { get; set; }

        /// <summary>
        /// Defines the start time of currently dragged item.
        /// </summary>
        [JsonPropertyName("startTime")]
        public DateTime StartTime { get; set; }

        /// <summary>
        /// Specifies the details of mouse pointer information.
        /// </summary>
        [JsonPropertyName("event")]
        public MouseEventArgs? MouseEventArgs { get; set; }
    }

    /// <summary>
    /// Holds parameters of Paste event.
    /// </summary>
    /// <typeparam name="T">Type.</typeparam>
    public class PasteEventArgs<T>
    {
        /// <summary>
        /// Defines the current pasted data from clipboard.
        /// </summary>
        [JsonPropertyName("data")]
        public List<T>? Data { get; set; }

        /// <summary>
        /// Defines either to stop or continue the clipboard paste event process of Schedule.
        /// </summary>
        [JsonPropertyName("cancel")]
        public bool Cancel { get; set; }

        /// <summary>
        /// Defines the current pasted clipboard text.
        /// </summary>
        [JsonPropertyName("clipboardText")]
        public string? ClipboardText { get; set; }
    }

    /// <summary>
    /// Holds options of EventClick event.
    /// </summary>
    /// <typeparam name="T">Type.</typeparam>
    public class EventClickArgs<T>
    {
        /// <summary>
        /// Defines either to stop or continue the eventClick event process of Schedule.
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// Specifies the mouse cursor information.
        /// </summary>
        public MouseEventArgs? MouseEventArgs { get; internal set; }

        /// <summary>
        /// Specifies the details of the clicked event object.
        /// </summary>
        public T? Event { get; set; }

        /// <summary>
        /// Specifies the collection of events clicked together event.
        /// </summary>
        public List<T>? EventCollection { get; set; }

        /// <summary>
        /// Defines the resources group index.
        /// </summary>
        public int GroupIndex { get; internal set; }
    }

    /// <summary>
    /// Holds options of EventRendered event.
    /// </summary>
    /// <typeparam name="T">Type.</typeparam>
    public class EventRenderedArgs<T>
    {
        /// <summary>
        /// Sets either to stop or continue the eventRendered event process of Schedule.
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// Defines the event information of eventRendered event argument.
        /// </summary>
        public T? Data { get; set; }

        /// <summary>
        /// Holds the string value of the class which can be added to the rendered event.
        /// </summary>
        public List<string>? CssClasses { get; set; }

        /// <summary>
        /// Defines the resources group index.
        /// </summary>
        public int GroupIndex { get; internal set; }

        /// <summary>
        /// Specifies the type of rendered event.
        /// </summary>
        public AppointmentType AppointmentType { get; internal set; }

        /// <summary>
        /// Specifies the collection of key value pairs that represents attributes of rendered event.
        /// </summary>
        public Dictionary<string, object>? Attributes { get; set; }
    }

    /// <summary>
    /// Holds parameters of ExcelExport event.
    /// </summary>
    public class ExportOptions
    {
        /// <summary>
        /// Specifies the custom value of the export action. It holds the data that was initially passed to export method.
        /// </summary>
        public object? CustomData { get; set; }

        /// <summary>
        /// Determines the type of format to be exported.
        /// </summary>
        public ExcelFormat ExportType { get; set; }

        /// <summary>
        /// Specifies the array of field names in the data source, which are to be exported. The field names are the column header names of CSV or Excel file.
        /// If it is null or empty, all the field names in the data source are exported to CSV or Excel file.
        /// </summary>
        public string[]? Fields { get; set; }

        /// <summary>
        /// Specifies the collection of field names in the data source and their corresponding column headers, which are to be exported.
        /// The column header names are to be exported to CSV or Excel file.If it is null or empty, all the field names in the data source are exported to CSV or Excel file.
        /// </summary>
        public List<ExportFieldInfo>? FieldsInfo { get; set; }

        /// <summary>
        /// Specifies the name of the exported file.
        /// </summary>
        public string? FileName { get; set; }

        /// <summary>
        /// Specifies the date format of appointments while exporting.
        /// </summary>
        public string? DateFormat { get; set; }

        /// <summary>
        /// Specifies whether to export an occurrences of recurring series.
        /// </summary>
        public bool IncludeOccurrences { get; set; }
    }

    /// <summary>
    /// Contains name and text values.
    /// </summary>
    public class ExportFieldInfo
    {
        /// <summary>
        /// Text value of the column.
        /// </summary>
        public string? Text { get; set; }

        /// <summary>
        /// Name of the column.
        /// </summary>
        public string? Name { get; set; }
    }

    /// <summary>
    /// Holds arguments of MoreEventsClick event.
    /// </summary>
    public class MoreEventsClickArgs
    {
        /// <summary>
        /// Defines either to stop or continue the MoreEventsClick event process of Schedule.
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// Specifies the cell end time.
        /// </summary>
        public DateTime EndTime { get; internal set; }

        /// <summary>
        /// Defines the resources group index.
        /// </summary>
        public int GroupIndex { get; internal set; }

        /// <summary>
        /// Specifies either to display the popup or custom UI.
        /// </summary>
        public bool IsPopupOpen { get; set; }

        /// <summary>
        /// Specifies the cell start time.
        /// </summary>
        public DateTime StartTime { get; internal set; }

        /// <summary>
        /// Specifies the current view of the schedule.
        /// </summary>
        [JsonConverter(typeof(JsonStringEnumConverter))]
        public View ViewName { get; set; }
    }

    /// <summary>
    /// Holds parameters of model for automatic scrolling of schedule.
    /// </summary>
    public class NavigateOptions
    {
        /// <summary>
        /// Sets either to enable or disable the automatic scrolling operation.
        /// </summary>
        [JsonPropertyName("enable")]
        public bool Enable { get; set; }

        /// <summary>
        /// Specifies the time delay to complete the automatic scrolling.
        /// </summary>
        [JsonPropertyName("timeDelay")]
        public int TimeDelay { get; set; }
    }

    /// <summary>
    /// Holds arguments of Navigating event.
    /// </summary>
    public class NavigatingEventArgs
    {
        /// <summary>
        /// Defines the type of action, where the navigation had been happened.
        /// </summary>
        public ActionType ActionType { get; internal set; }

        /// <summary>
        /// Defines either to stop or continue the Navigating event process of Schedule.
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// Defines the navigation date which is navigated currently.
        /// </summary>
        public DateTime CurrentDate { get; set; }

        /// <summary>
        /// Holds the information which view has been navigated currently.
        /// </summary>
        public View CurrentView { get; set; }

        /// <summary>
        /// Defines the previous navigation date.
        /// </summary>
        public DateTime PreviousDate { get; internal set; }

        /// <summary>
        /// Holds the information of previous navigated view.
        /// </summary>
        public View PreviousView { get; internal set; }

        /// <summary>
        /// Defines the index of the view.
        /// </summary>
        public int ViewIndex { get; internal set; }
    }
    /// <summary>
    /// Holds arguments of PopupClose event.
    /// </summary>
    /// <typeparam name="T">Type.</typeparam>
    public class PopupCloseEventArgs<T>
    {
        /// <summary>
        /// Defines either to stop or continue the PopupClose event process of Schedule.
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// Specifies the closed popup action (Save or Cancel or Delete).
        /// </summary>
        public CurrentAction CurrentAction { get; internal set; }

        /// <summary>
        /// Defines the current event object.
        /// </summary>
        public T? Data { get; set; }

        /// <summary>
        /// Specifies the closed popup type.
        /// </summary>
        public PopupType Type { get; internal set; }
    }
    /// <summary>
    /// Holds parameters of PopupOpen event.
    /// </summary>
    /// <typeparam name="T">Type.</typeparam>
    public class PopupOpenEventArgs<T>
    {
        /// <summary>
        /// Defines either to stop or continue the PopupOpen event process of Schedule.
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// Defines the current event object.
        /// </summary>
        public T? Data { get; set; }

        /// <summary>
        /// Defines the current event object collection when compact popup has been opened.
        /// </summary>
        public List<T>? DataCollection { get; set; }

        /// <summary>
        /// Defines the selection time.
        /// </summary>
        public int Duration { get; set; }

        /// <summary>
        /// Specifies the opened popup type.
        /// </summary>
        public PopupType Type { get; internal set; }

        /// <summary>
        /// Holds the collection of other appointments those are overlapped while dragging the appointment.
        /// </summary>
        public List<T>? OverlapCollection { get; set; }
    }

    /// <summary>
    /// Holds parameters of RenderCell event.
    /// </summary>
    public class RenderCellEventArgs
    {
        /// <summary>
        /// Represents the date of the cell element.
        /// </summary>
        public DateTime Date { get; internal set; }

        /// <summary>
        /// Holds the string value of the class which can be added to the render cell.
        /// </summary>
        public List<string>? CssClasses { get; set; }

        /// <summary>
        /// Specifies the element type of the RenderCell event.
        /// </summary>
        [DefaultValue(ElementType.EmptyCells)]
        public ElementType ElementType { get; internal set; }

        /// <summary>
        /// Specifies resource index of the elements of RenderCell event.
        /// </summary>
        public int? GroupIndex { get; internal set; }
    }

    /// <summary>
    /// Holds parameters of ElementInfo.
    /// </summary>
    /// <typeparam name="T">Type.</typeparam>
    public class ElementInfo<T>
    {
        /// <summary>
        /// Specifies elementType of ElementInfo.
        /// </summary>
        public ElementType ElementType { get; internal set; }

        /// <summary>
        /// Specifies endTime of ElementInfo.
        /// </summary>
        public DateTime EndTime { get; internal set; }

        /// <summary>
        /// Specifies data of ElementInfo.
        /// </summary>
        public T? EventData { get; set; }

        /// <summary>
        /// Specifies isAllDay of ElementInfo.
        /// </summary>
        public bool IsAllDay { get; internal set; }

        /// <summary>
        /// Specifies resourcesData of ElementInfo.
        /// </summary>
        public List<object>? ResourceData { get; internal set; }

        /// <summary>
        /// Specifies startTime of ElementInfo.
        /// </summary>
        public DateTime StartTime { get; internal set; }
    }
}
