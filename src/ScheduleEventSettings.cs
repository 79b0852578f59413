/*
 * Keeps a schedule's appointment settings as a child component that registers itself with the
 * cascaded parent schedule and reports its parameter changes back to it. On initialization every
 * parameter is copied into a private snapshot field. On each later parameter pass a changed
 * DataSource is added to PropertyChanges directly, and the other settings go through
 * NotifyPropertyChanges, whose result is stored back as the snapshot. A non-empty batch is copied
 * into the parent's change dictionary, may mark the schedule to skip refetching data or push
 * options to the client script, and ends with the parent's PropertyChanged being awaited. Field
 * mappings come from a nested ScheduleField through UpdateFieldsProperties, or a default mapping
 * is built, and both paths rebuild the data manager from DataSource.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Internal;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Provides options to configure event data binding, allow editing, allow deleting and recurrence properties of the schedule.
    /// </summary>
    /// <typeparam name="TValue">Type of DataSource Items.</typeparam>
	public class ScheduleEventSettings<TValue> : SfDataBoundComponent, IScheduleEventSettings
    {
        #region Properties

        /// <summary>
        /// Cascaded schedule that this component registers with and reports to. It is set to null
        /// on dispose. The null-forgiving uses below require it to be supplied, so the component
        /// must be placed inside a schedule, and the cast further down also requires that schedule
        /// to be an SfSchedule with the same TValue.
        /// </summary>
        [CascadingParameter]
        private ISchedule? Parent { get; set; }

        /// <summary>
        /// Guards the one-time wiring of observable handlers on DataSource in OnParametersSetAsync.
        /// It becomes true on the first pass that sees a non-null DataSource and nothing in this
        /// class sets it back to false.
        /// </summary>
        private bool IsObservableWired { get; set; } = false;

        /// <summary>
        /// Specifies the child contents of the component.
        /// </summary>
        [Parameter]
        public RenderFragment? ChildContent { get; set; }

        /// <summary>
        /// Specifies the collection of appointment objects, which will be rendered over the appropriate date and time intervals.
        /// Each object may contain the fields such as subject, startTime, endTime, description, recurrenceRule, etc that decides the functioning of the schedule instance.
        /// <br /><br /> 
        /// Default value is <b>null</b>.
        /// <br /><br />
        /// <b>By default </b>, Schedule component generates the plain JavaScript object collection.
        /// </summary>
        /// <example>
        /// To bind the event collection at initial rendering:
        /// <code>
        /// @using Syncfusion.Blazor.Schedule;
        /// <SfSchedule TValue="AppointmentData" @bind-SelectedDate="CurrentDate">
        ///    <?MultilineCodeBegins?>
        ///    <ScheduleEventSettings DataSource="@AppointmentData"></ScheduleEventSettings>
        ///    <?MultilineCodeEnds?>
        /// </SfSchedule>
        ///
        /// @code {
        ///    public List<AppointmentData> AppointmentData { get; set; } = new List<AppointmentData> 
        ///          {
        ///               new AppointmentData { Id=10, Subject= "Meeting", StartTime= new DateTime(2023, 6, 27, 12, 0, 0), EndTime= new
        /// DateTime(2023, 6, 27, 13, 0, 0), RecurrenceRule= "FREQ=DAILY;INTERVAL=1;COUNT=10", RecurrenceID= null },
        ///               new AppointmentData { Id=11, Subject= "Thomas Alva Edison", StartTime= new DateTime(2023, 6, 28, 6, 0, 0), EndTime= new
        /// DateTime(2023, 6, 28, 7, 0, 0), RecurrenceRule= null, RecurrenceID= 10 },
        ///               new AppointmentData { Id=12, Subject= "Blazor Development", StartTime= new DateTime(2023, 6, 28, 9, 0, 0), EndTime= new
        /// DateTime(2023, 6, 28, 10, 0, 0), RecurrenceRule= null, RecurrenceID= 10 },
        ///               new AppointmentData { Id=13, Subject= "Discussion", StartTime= new DateTime(2023, 6, 27, 13, 30, 0), EndTime= new
        /// DateTime(2023, 6, 27, 15, 30, 0), RecurrenceRule= null, RecurrenceID= null },
        ///          };
        /// }
        /// </code>
        /// </example>
        [Parameter]
        public IEnumerable<TValue>? DataSource { get; set; }

        /// <summary>
        /// Indicates whether the recurring events displayed in <see cref="View.Timeline"/>, <see cref="View.TimelineDay"/>, <see cref="View.TimelineWeek"/>, <see cref="View.TimelineMonth"/> or <see cref="View.TimelineYear"/> views can be edited or modified.
        /// If allowEditFollowingEvents is set to false, editing recurring events in above views will not be permitted.
        /// <br /><br />
        /// Defaults to <b>false</b>.
        /// <br /><br />
        /// <b>By default </b>, recurring events in a timeline view cannot be modified or edited.
        /// <br /><br />
        /// </summary>
        /// <example>
        /// To enable the user to edit following events in timeline views, use the following code.
        /// <code>
        /// @using Syncfusion.Blazor.Schedule;
        /// <SfSchedule TValue="AppointmentData" @bind-SelectedDate="CurrentDate">
        ///    <?MultilineCodeBegins?>
        ///    <ScheduleEventSettings AllowEditFollowingEvents="true">
        ///    </ScheduleEventSettings>
        ///    <?MultilineCodeEnds?>
        /// </SfSchedule>
        ///
        /// @code {
        ///    public DateTime CurrentDate { get; set; } = new DateTime(2023, 06, 28);
        /// }
        /// </code>
        /// </example>
        [Parameter]
        public bool AllowEditFollowingEvents { get; set; }

        /// <summary>
        /// Enables/Disables if events that occur before the current time, date or month will appear in the schedule.
        /// Defaults to <b>false</b>.
        /// <br /><br /> 
        /// <b>By default </b>, past events will be rendered in the schedule.
        /// <br /><br /> 
        /// </summary>
        /// <example>
        /// To prevent the rendering of a past events, use the following code.
        /// <code>
        /// @using Syncfusion.Blazor.Schedule;
        /// <SfSchedule TValue="AppointmentData" @bind-SelectedDate="CurrentDate">
        ///    <?MultilineCodeBegins?>
        ///    <ScheduleEventSettings EnableIndicator="false">
        ///    </ScheduleEventSettings>
        ///    <?MultilineCodeEnds?>
        /// </SfSchedule>
        ///
        /// @code {
        ///    public DateTime CurrentDate { get; set; } = new DateTime(2023, 06, 28);
        /// }
        /// </code>
        /// </example>
        [Parameter]
        public bool EnableIndicator { get; set; }

        /// <summary>
        /// Enables/Disables if all the recurring instances of the event(edited or deleted or added) will appear at the cell.
        /// Defaults to <b>false</b>.
        /// <br /><br /> 
        /// <b>By default </b>, the recurrence instances of the event(edited or deleted or added) will appear in the cell that exceeds the cell height, such instances will visible upon clicking the more events indicator present in the cell.
        /// </summary>
        /// <example>
        /// To display all the recurring instances of the event(edited or deleted or added) in the schedule cell, use the following code.
        /// <code>
        /// @using Syncfusion.Blazor.Schedule;
        /// <SfSchedule TValue="AppointmentData" @bind-CurrentView="CurrentView">
        ///    <?MultilineCodeBegins?>
        ///    <ScheduleEventSettings EnableMaxHeight="true">
        ///    </ScheduleEventSettings>
        ///    <?MultilineCodeEnds?>
        /// </SfSchedule>
        ///
        /// @code {
        ///    public View CurrentView { get; set; } = View.Month;
        /// }
        /// </code>
        /// </example>
        [Parameter]
        public bool EnableMaxHeight { get; set; }

        /// <summary>
        /// Specifies whether a tooltip will appear on appointments in the schedule.
        /// Defaults to <b>false</b>.
        /// <br /><br /> 
        /// <b>By default </b>, tooltip will not be rendered for appointments in the schedule.
        /// </summary>
        /// /// <example>
        /// To enable tooltip for appointments, use the following code.
        /// <code>
        /// @using Syncfusion.Blazor.Schedule;
        /// <SfSchedule TValue="AppointmentData" @bind-CurrentView="CurrentView">
        ///    <?MultilineCodeBegins?>
        ///    <ScheduleEventSettings EnableTooltip="true">
        ///    </ScheduleEventSettings>
        ///    <?MultilineCodeEnds?>
        /// </SfSchedule>
        ///
        /// @code {
        ///    public View CurrentView { get; set; } = View.Month;
        /// }
        /// </code>
        /// </example>
        [Parameter]
        public bool EnableTooltip { get; set; }

        /// <summary>
        /// Enables/Disables the rendering of the buffer time before and after the appointments.
        /// Defaults to <b>false</b>.
        /// <br /><br /> 
        /// <b>By default </b>, the buffer time of the appointments will not be rendered.
        /// </summary>
        /// <example>
        /// To render the buffer time of the appointments, use the following code.
        /// <code>
        /// @using Syncfusion.Blazor.Schedule;
        /// <SfSchedule TValue="AppointmentData" @bind-CurrentView="CurrentView">
        ///    <?MultilineCodeBegins?>
        ///    <ScheduleEventSettings EnableBuffer="true">
        ///    </ScheduleEventSettings>
        ///    <?MultilineCodeEnds?>
        /// </SfSchedule>
        ///
        /// @code {
        ///    public View CurrentView { get; set; } = View.Month;
        /// }
        /// </code>
        /// </example>
        [Parameter]
        public bool EnableBuffer { get; set; }

        /// <summary>
        /// Specifies the mandatory default and generalized options to filter the events in an additional way when frequent filter changes are made.
        /// Data manager should be defined and IncludeFiltersInQuery should be set to <b>true</b> to use this option.
        /// <br /><br />
        /// Defaults to <b>false</b>.
        /// <br /><br /> 
        /// <b>By default </b>, filtering option in the query which is generated by the dataManager configured in Query property will not filter the events based on view start and end dates.
        /// </summary>
        /// <example>
        /// To configure the query which is generated by the dataManager configured in <see cref="Query"/> property to filter the events based on view start and end dates, use the following code.
        /// <code>
        /// @using Syncfusion.Blazor.Data;
        /// @using Syncfusion.Blazor.Schedule;
        /// <SfSchedule TValue="AppointmentData" @bind-SelectedDate="CurrentDate">
        ///    <?MultilineCodeBegins?>
        ///    <ScheduleEventsettings DataSource="DataManager" 
        ///     Query="Query" IncludeFiltersInQuery="true" TValue="DataSource">
        ///       <ScheduleField>
        ///          <FieldSubject Name="Subject" />
        ///          <FieldStartTime Name="StartTime" />
        ///          <FieldEndTime Name="EndTime" />
        ///       </ScheduleField>
        ///    </ScheduleEventSettings>
        ///    <?MultilineCodeEnds?>
        /// </SfSchedule>
        ///
        /// @code {
        ///      public DateTime CurrentDate { get; set; } = new DateTime(2023, 06, 28);
        ///
        ///      public TimeSpan StartTime { get; set; } = new TimeSpan(11, 0, 0);
        /// 
        ///      public TimeSpan EndTime { get; set; } = new TimeSpan(12, 0, 0);
    /// 
        ///      public List<DataSource> DataSource = new List<DataSource>();
       /// 
       ///      DataOperation operation = new DataOperation();
        ///
        ///      public DataOperations(HttpClient httpClient, IConfiguration config)
        ///      {
        ///          operation = new DataOperation(httpClient, config["baseUrl"]);
        ///      }
        /// 
        ///      protected override async void OnInitialized()
        ///      {
        ///          await operation.GenerateResourceData(DataSource, StartTime,EndTime);
        ///      }
        /// }
        /// </code>
        /// </example>
        [Parameter]
        public bool IncludeFiltersInQuery { get; set; }

        /// <summary>
        /// Specifies option to show spanned events before the visible area or at the area 
        /// </summary> 
        /// <example>
        /// To enable show spanned events before the visible area in schedule.
        /// <code>
        /// @using Syncfusion.Blazor.Schedule;
        /// <SfSchedule TValue="AppointmentData" @bind-SelectedDate="CurrentDate">
        ///    <?MultilineCodeBegins?>
        ///    <ScheduleEventsettings SpannedEventPlacement="SpannedEventPlacement.BeforeVisibleArea">
        ///    </ScheduleEventSettings>
        ///    <?MultilineCodeEnds?>
        /// </SfSchedule>
        ///
        /// @code {
        ///    public DateTime CurrentDate { get; set; } = new DateTime(2023, 06, 28);
        /// }
        /// </code>
        /// </example>
        [Parameter]
        public SpannedEventPlacement SpannedEventPlacement { get; set; }

        /// <summary>
        /// Defines the field in the data source for schedule.
        /// </summary>
        /// <example>
        /// To bind the elements with appointment properties.
        /// <code>
        /// @using Syncfusion.Blazor.Schedule
        /// @using Syncfusion.Blazor.Data;
        /// <SfSchedule TValue="AppointmentData" @bind-SelectedDate="CurrentDate">
        ///    <?MultilineCodeBegins?>
        ///    <ScheduleEventSettings TValue="AppointmentData" DataSource="@AppointmentDataSource">
        ///        <ScheduleField>
        ///          <FieldSubject Name="Subject"></FieldSubject>
        ///          <FieldStartTime Name="StartTime"></FieldStartTime>
        ///          <FieldEndTime Name="EndTime"></FieldEndTime>
        ///          <FieldIsAllDay Name="IsAllDay"></FieldIsAllDay>
        ///          <FieldDescription Name="Description"></FieldDescription>
        ///       </ScheduleField>
        ///    </ScheduleEventSettings>
        ///    <?MultilineCodeEnds?>
        /// </SfSchedule>
        ///
        /// @code {
        ///     public DateTime CurrentDate { get; set; } = new DateTime(2023, 06, 28);
        ///     public List<AppointmentData> AppointmentData { get; set; } = new List<AppointmentData>()
        ///     {
        ///          new AppointmentData()
        ///             {
        ///                Id = 1,
        ///                Name = "Bering Sea Gold",
        ///                StartTimeZone = "Pacific Standard Time",
        ///                StartTime = new DateTime(2023, 6, 24, 8, 0, 0),
        ///                EndTimeZone = "Pacific Standard Time",
        ///                EndTime = new DateTime(2023, 6, 26, 9, 35, 0),
        ///                Location = "At Sea",
        ///                Description = "Being An Account of A Voyage in the Gold\"s Orogen\"s Windows Barge",
        ///             },
        ///          new AppointmentData()
        ///             {
        ///                Id = 2,
        ///                Name = "Techniques of Series Assistance",
        ///                StartTimeZone = "Pacific Standard Time",
        ///                StartTime = new DateTime(2023, 6, 28, 11, 10, 0),
        ///                EndTimeZone = "Pacific Standard Time",
        ///                EndTime = new DateTime(2023, 6, 18, 12, 45, 0),
        ///                Location = "Netherlands",
        ///                Description = "Describing Several Parts. After a description of several forms. These are to be distingui"
        ///             },
        ///          new AppointmentData()
        ///             {
        ///                Id = 3,
        ///                Name = "Hairy Trips to the Falls",
        ///                StartTimeZone = "Pacific Standard Time",
        ///                StartTime = new DateTime(2023, 6, 6, 10, 30, 0),
        ///                EndTimeZone = "Pacific Standard Time",
        ///                EndTime = new DateTime(2023, 6, 8, 13, 45, 0),
        ///                Location = "Russia",
        ///                Description = "Upon the Discovery, Conquest and Subduing of the Provinces of Mexico, or New Spain, by th"
        ///             },
        ///          new AppointmentData()
        ///             {
        ///                Id = 4,
        ///                Name = "On Researches at High Levels",
        ///                StartTimeZone = "Pacific Standard Time",
        ///                StartTime = new DateTime(2023, 6, 23, 14, 30, 0),
        ///                EndTimeZone = "Pacific Standard Time",
        ///                EndTime = new DateTime(2023, 6, 24, 15, 45, 0),
        ///                IsAllDay = true,
        ///                Location = "United States",
        ///                Description = "Indicates Did They Had distinguished with weapons That Conquered Mexico and Peru Were hors"
        ///            },
        ///          new AppointmentData()
        ///             {
        ///                Id = 5,
        ///                Name = "Submerged in the Depths",
        ///                StartTimeZone = "Pacific Standard Time",
        ///                StartTime = new DateTime(2023, 6, 22, 14, 45, 0),
        ///                EndTimeZone = "Pacific Standard Time",
        ///                EndTime = new DateTime(2023, 6, 23, 16, 15, 0),
        ///                IsAllDay = true,
        ///                Location = " At the Bottom of the Sea",
        ///                Description = "The Greatest Romances of World. After the observations made. A description then follows the descriptions of descriptions and of"
        ///             },
        ///          new AppointmentData()
        ///             {
        ///                Id = 6,
        ///                Name = "Classification of Raga",
        ///                StartTimeZone = "Pacific Standard Time",
        ///                StartTime = new DateTime(2023, 6, 25, 17, 40, 0),
        ///                EndTimeZone = "Pacific Standard Time",
        ///                EndTime = new DateTime(2023, 6, 25, 18, 45, 0),
        ///                Location = "India",
        ///                Description = "There are four ages. according to ancient record. extends from the creation at intervals of 432,000 years"
        ///             },
        ///          new AppointmentData()
        ///             {
        ///                Id = 7,
        ///                Name = "History of Kanchipuram and Conjeevaram",
        ///                StartTimeZone = "Pacific Standard Time",
        ///                StartTime = new DateTime(2023, 6, 28, 22, 30, 0),
        ///                EndTimeZone = "Pacific Standard Time",
        ///                EndTime = new DateTime(2023, 6, 29, 23, 59, 0),
        ///                Location = "India",
        ///                Description = "The temple of Siva mentioned by. Several Shrines are noticed Here fronting what seems to be the Hall"
        ///             }
        ///     };
        /// }
        /// </code>
        /// </example>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ScheduleField? ScheduleField { get; set; }

        /// <summary>
        /// Specifies whether to ignore or preserve the whitespaces of events in quick popup and editor window.
        /// Defaults to <b>false</b>.
        /// <br /><br /> 
        /// <b>By default </b>, the whitespace of events will not be ignored.
        /// </summary>
        /// <example>
        /// To ignore the events whitespaces, use the following code.
        /// <code>
        /// @using Syncfusion.Blazor.Schedule;
        /// <SfSchedule TValue="AppointmentData" @bind-SelectedDate="CurrentDate">
        ///    <?MultilineCodeBegins?>
        ///    <ScheduleEventSettings IgnoreWhitespace="true">
        ///    </ScheduleEventSettings>
        ///    <?MultilineCodeEnds?>
        /// </SfSchedule>
        ///
        /// @code {
        ///    public View CurrentView { get; set; } = View.Month;
        /// }
        /// </code>
        /// </example>
        [Parameter]
        public bool IgnoreWhitespace { get; set; }

        /// <summary>
        /// Specifies the order by sorting column for schedule event.
        /// <br /><br /> 
        /// <b>By default </b>, the schedule event will be sorted by the respective field data.
        /// </summary>
        /// <example>
        /// To sort the events based on the ID. <br />
        /// <code>
        /// @using Syncfusion.Blazor.Schedule
        /// @using Syncfusion.Blazor.Data;
        /// <SfSchedule TValue="AppointmentData" @bind-SelectedDate="CurrentDate">
        ///    <?MultilineCodeBegins?>
        ///    <ScheduleEventSettings DataSource="@AppointmentData" SortBy="Id">
        ///       <ScheduleField>
        ///          <FieldSubject Name="Subject"></FieldSubject>
        ///          <FieldStartTime Name="StartTime"></FieldStartTime>
        ///          <FieldEndTime Name="EndTime"></FieldEndTime>
        ///       </ScheduleField>
        ///    </ScheduleEventSettings>
        ///    <?MultilineCodeEnds?>
        /// </SfSchedule>
        ///
        /// @code{
        ///     public DateTime CurrentDate { get; set; } = new DateTime(2023, 06, 28);
        ///     List<AppointmentData> AppointmentData = new List<AppointmentData>()
        ///     {
        ///          new AppointmentData()
        ///             {
        ///                Id = 1006,
        ///                Name = "Techniques of Series Assistance",
        ///                StartTimeZone = "Pacific Standard Time",
        ///                StartTime = new DateTime(2023, 6, 28, 11, 10, 0),
        ///                EndTimeZone = "Pacific Standard Time",
        ///                EndTime = new DateTime(2023, 6, 16, 12, 45, 0),
        ///                Location = "Nether lands",
        ///                Description = "Describing Several Parts. After a description of several forms. These are to be distingui"
        ///            }
        ///     };
        /// }
        /// </code>
        /// </example>
        [Parameter]
        public string? SortBy { get; set; }

        /// <summary>
        /// Specifies the query to fetch the data from the DataSource.
        /// <br /><br /> 
        /// <b>By default </b>, Query will be automatically generated when binding DataSource and fetch data with the minimum property.
        /// </summary>
        /// <example>
        /// To bind a corresponding schedule events from database <br />
        /// <code>
        /// @using Syncfusions.Blazor.Data;
        /// @using Syncfusion.Blazor.Schedule;
        /// <SfSchedule TValue="AppointmentData" @bind-SelectedDate="CurrentDate">
        ///    <?MultilineCodeBegins?>
        ///    <ScheduleEventSettings Query="Query">
        ///    </ScheduleEventSettings>
        ///    <?MultilineCodeEnds?>
        /// </SfSchedule>
        ///
        /// @code{
        ///    public DateTime CurrentDate { get; set; } = new DateTime(2023, 06, 28);
        ///
        ///    private Query Query = new Query().AddParams("BirthDate", "1963-11-30");
        /// }
        /// </code>
        /// </example>
        [Parameter]
        public Query? Query { get; set; }

        /// <summary>
        /// Specifies resource field name in the event data source to assign colors to resource event.
        /// </summary>
        [Parameter]
        public string? ResourceColorField { get; set; }

        /// <summary>
        /// Specifies the template option to add a custom element for appointments of schedules instead of displaying the default event.
        /// </summary>
        /// <example>
        /// To display the default appointment as a monthly title.
        /// <code>
        /// @using Syncfusion.Blazor.Schedule; 
        /// <SfSchedule TValue="AppointmentData" @bind-SelectedDate="CurrentDate">
        ///    <?MultilineCodeBegins?>
        ///    <ScheduleEventSettings DataSource="@AppointmentData">
        ///         <Template>
        ///            @{
        ///               var eventData = (context as AppointmentData);
        ///               <div class="summary">@eventData.Subject</div>
        ///            }
        ///         </Template>
        ///    </ScheduleEventSettings>
        ///    <?MultilineCodeEnds?>
        /// </SfSchedule>
        ///
        /// @code {
        ///    public DateTime CurrentDate { get; set; } = new DateTime(2023, 06, 28);
        ///
        ///     public List<AppointmentData> AppointmentData { get; set; } = new List<AppointmentData> 
        ///           {
        ///               new AppointmentData{ Id=1, Name= "Bering Sea Gold", StartTime= new DateTime(2023, 6, 23, 8, 0, 0),
        ///               EndTime= new DateTime(2023, 06, 23, 10, 35, 0) }, 
        ///               new AppointmentData{ Id=2, Name= "Recurrence with Events", StartTime= new DateTime(2023, 6, 28, 12, 0, 
        ///               0),EndTime= new DateTime(2023, 06, 28, 13, 35, 0) }, 
        ///               new AppointmentData{ Id=3, Name= "Sand Ridge Secrets",StartTime= new DateTime(2023, 06, 18, 13, 10, 0), 
        ///               EndTime= new DateTime(2023, 06, 18, 14, 45, 0),RecurrenceRule= null, RecurrenceException= "FREQ=DAILY;INTERVAL=1;UNTIL=20230623T085500Z" },
        ///               new AppointmentData{ Id=4, Name= "Under the Waves in the Carolinas", StartTime= new DateTime(2023, 6, 16,
        /// 14, 30, 0),EndTime= new DateTime(2023, 06, 16, 15, 45, 0), RecurrenceID= 3, RecurrenceRule= null, RecurrenceException= "FREQ=DAILY;INTERVAL=1;UNTIL=20230623T085500Z;EXDATE=20230617T090000Z" }
        ///           };
        /// }
        /// </code>
        /// </example>
        [Parameter]
        public RenderFragment<object>? Template { get; set; }

        /// <summary>
        /// Specifies the template option to view the custom tooltip for appointments.
        /// </summary>
        /// <example>
        /// To view the custom tooltip.
        /// <code>
        /// @using Syncfusion.Blazor.Schedule
        /// <SfSchedule TValue="AppointmentData" @bind-SelectedDate="CurrentDate">
        ///    <?MultilineCodeBegins?>
        ///    <ScheduleEventSettings EnableTooltip="true">
        ///         <TooltipTemplate>
        ///            @{
        ///               var eventData = (context as AppointmentData);
        ///               <div class="summary">@eventData.Subject</div>
        ///            }
        ///         </TooltipTemplate>
        ///    </ScheduleEventSettings>
        ///    <?MultilineCodeEnds?>
        /// </SfSchedule>
        ///
        /// @code {
        ///    public DateTime CurrentDate { get; set; } = new DateTime(2023, 06, 28);
        /// }
        /// </code>
        /// </example>
        [Parameter]
        public RenderFragment<object>? TooltipTemplate { get; set; }

        /// <summary>
        /// Specifies the template option to add a custom element for before and after of appointments.
        /// </summary>
        /// <example>
        /// To display the default data and custom element as a before and after time for appointment.
        /// <code>
        /// @using Syncfusion.Blazor.Schedule;
        /// <SfSchedule TValue="AppointmentData" @bind-CurrentView="CurrentView" 
        /// @bind-SelectedDate="CurrentDate">
        ///    <?MultilineCodeBegins?>
        ///    <ScheduleEventSettings EnableBuffer="true" DataSource="@AppointmentData">
        ///       <BufferTemplate>
        ///           @{
        ///              var bufferData = (context as BufferTemplateContext<AppointmentData>);
        ///              var date = bufferData.Duration + "m";
        ///               <div>@bufferData.IsBefore ? "Before" + data : "After" +
        /// data</div>
        ///           }
        ///       </BufferTemplate>
        ///    </ScheduleEventSettings>
        ///    <?MultilineCodeEnds?>
        /// </SfSchedule>
        ///
        /// @code{
        ///    public View CurrentView { get; set; } = View.Day;
        ///
        ///    public DateTime CurrentDate { get; set; } = new DateTime(2023, 06, 28);
        ///
        ///    public List<AppointmentData> AppointmentData { get; set; } = new List<AppointmentData> 
        ///       {
        ///           new AppointmentData{ Id=1, Subject= "Interview", Location= "Multiple Places", IsAllDay= false, StartTime=
        /// new DateTime(2023, 6, 28, 12, 0, 0), EndTime= new DateTime(2023, 6, 28, 14, 0, 0), Description= "How To Identify Ancient Ruins",
        ///     BufferBefore = 900000, BufferAfter = 600000 }, 
        ///           new AppointmentData{ Id=2, Subject= "Thomas Alva Edison", Location= "Atlanta", IsAllDay= false, StartTime=
        /// new DateTime(2023, 6, 28, 12, 0, 0), EndTime= new DateTime(2023, 6, 28, 14, 0, 0), Description= "How To Identify Ancient Ruins", BufferBefore = 900000, BufferAfter = 600000 }, 
        ///           new AppointmentData{ Id=3, Subject= "Making Of The Atomic Bomb", Location= "London", IsAllDay= true, StartTime= new
        /// DateTime(2023, 6, 28, 12, 0, 0), EndTime= new DateTime(2023, 6, 28, 14, 0, 0), Description= "How To Identify Ancient Ruins", BufferBefore = 900000, BufferAfter = 600000 }, 
        ///           new AppointmentData{ Id=4, Subject= "Release CTP", BufferBefore = 300000, BufferAfter = 300000, Location= "Bali",
        ///      IsAllDay= true, StartTime= new DateTime(2023, 6, 28, 12, 0, 0), EndTime= new DateTime(2023, 6, 28, 14, 0, 0), Description= "How To Identify Ancient Ruins" }
        ///        };
        /// }
        /// </code>
        /// </example>
        [Parameter]
        public RenderFragment<object>? BufferTemplate { get; set; }

        #endregion

        #region Private Properties
        /// <summary>
        /// Snapshots of the parameters as of the previous pass, filled in OnInitializedAsync.
        /// OnParametersSetAsync hands each parameter and its snapshot to NotifyPropertyChanges and
        /// keeps the returned value as the snapshot for the next pass.
        /// </summary>
        private bool allowAdding;
        private bool allowDeleting;
        private bool allowEditing;
        /// <summary>
        /// Previous DataSource collection. When a different collection arrives, this is the one
        /// that gets the UpdateObservableEvents call with true before the snapshot moves on.
        /// </summary>
        private IEnumerable<TValue>? dataSource;
        private bool allowEditFollowingEvents;
        private bool enableIndicator;
        private bool enableMaxHeight;
        private bool enableTooltip;
        private bool enableBuffer;
        private bool includeFiltersInQuery;
        /// <summary>
        /// Snapshot for MinimumEventDuration, which starts at 1 from the parameter's initializer
        /// unless markup sets it.
        /// </summary>
        private int minimumEventDuration;
        private SpannedEventPlacement spannedEventPlacement;
        private bool ignoreWhitespace;
        private string? sortBy;
        /// <summary>
        /// Previous query. It is only replaced when Query.IsEqual reports a difference, so a new
        /// Query object that compares equal leaves the older object here and raises no change.
        /// </summary>
        private Query? query;
        private string? resourceColorField;

        /// <summary>
        /// Settings whose change alone needs no new data. When the schedule is already rendered and
        /// a batch holds any of these but none of EventRefreshRequireProps, the schedule's
        /// IsPreventDataFetch flag is set. The names must match the keys used in PropertyChanges
        /// exactly, and the array is built anew on each access.
        /// </summary>
        private static string[] EventDisplayOnlyProps => new[] { "EnableIndicator", "EnableMaxHeight", "IgnoreWhitespace", "EnableTooltip", "ResourceColorField", "AllowAdding", "AllowEditing", "AllowDeleting", "AllowEditFollowingEvents", "MinimumEventDuration", "SpannedEventPlacement", "SortBy" };

        /// <summary>
        /// Settings whose change needs events to be fetched again. Any one of them in a batch keeps
        /// IsPreventDataFetch from being set, even when display-only settings changed as well.
        /// </summary>
        private static string[] EventRefreshRequireProps => new[] { "DataSource", "Query", "IncludeFiltersInQuery" };
        #endregion

        /// <summary>
        /// Specifies whether an appointment can be added from editor and double click interactions.
        /// <br /><br /> 
        /// Defaults to <b>true</b>.
        /// </summary>
        /// /// <example>
        /// To disable the adding of appointments.
        /// <code>
        /// @using Syncfusion.Blazor.Schedule; 
        /// <SfSchedule TValue="AppointmentData" @bind-SelectedDate="CurrentDate">
        ///    <?MultilineCodeBegins?>
        ///    <ScheduleEventSettings AllowAdding="false">
        ///    </ScheduleEventSettings>
        ///    <?MultilineCodeEnds?>
        /// </SfSchedule>
        ///
        /// @code{
        ///    public DateTime CurrentDate { get; set; } = new DateTime(2023, 06, 28);
        /// }
        /// </code>
        /// </example>
        [Parameter]
        public bool AllowAdding { get; set; } = true;

        /// <summary>
        /// Specifies whether an appointment can be deleted or not from editor and delete button (appears in both QuickPopup and Editor).
        /// <br /><br /> 
        /// Defaults to <b>true</b>.
        /// </summary>
        /// <example>
        /// To disable the deleting of appointments.
        /// <code>
        /// @using Syncfusion.Blazor.Schedule; 
        /// <SfSchedule TValue="AppointmentData" @bind-SelectedDate="CurrentDate">
        ///    <?MultilineCodeBegins?>
        ///    <ScheduleEventSettings AllowDeleting="false">
        ///    </ScheduleEventSettings>
        ///    <?MultilineCodeEnds?>
        /// </SfSchedule>
        ///
        /// @code{
        ///    public DateTime CurrentDate { get; set; } = new DateTime(2023, 06, 28);
        /// }
        /// </code>
        /// </example>
        [Parameter]
        public bool AllowDeleting { get; set; } = true;

        /// <summary>
        /// Specifies whether an appointment can be editable or modifiable from editor and on event double click interaction.
        /// <br /><br /> 
        /// Defaults to <b>true</b>.
        /// </summary>
        /// <example>
        /// To disable the editing of appointments.
        /// <code>
        /// @using Syncfusion.Blazor.Schedule; 
        /// <SfSchedule TValue="AppointmentData" @bind-SelectedDate="CurrentDate">
        ///    <?MultilineCodeBegins?>
        ///    <ScheduleEventSettings AllowEditing="false">
        ///    </ScheduleEventSettings>
        ///    <?MultilineCodeEnds?>
        /// </SfSchedule>
        ///
        /// @code{
        ///    public DateTime CurrentDate { get; set; } = new DateTime(2023, 06, 28);
        /// }
        /// </code>
        /// </example>
        [Parameter]
        public bool AllowEditing { get; set; } = true;

        /// <summary>
        /// Specifies the minimum event duration.
        /// <br /> 
        /// Defaults to <b>1</b>.
        /// <br /><br /> 
        /// <b>By default </b>, Minimum appointment duration will be 1 hour in day and week views and 24 hours in month and month agenda views.
        /// </summary>
        /// <example>
        /// To display the minimum duration of the event.
        /// <code>
        /// @using Syncfusion.Blazor.Schedule;
        /// <SfSchedule TValue="AppointmentData" @bind-SelectedDate="CurrentDate">
        ///    <?MultilineCodeBegins?>
        ///    <ScheduleEventSettings MinimumEventDuration="24">
        ///    </ScheduleEventSettings>
        ///    <?MultilineCodeEnds?>
        /// </SfSchedule>
        ///
        /// @code {
        ///    public DateTime CurrentDate { get; set; } = new DateTime(2023, 06, 28);
        /// }
        /// </code>
        /// </example>
        [Parameter]
        public int MinimumEventDuration { get; set; } = 1;

        /// <summary>
        /// Explicit interface member, so code holding only IScheduleEventSettings can read and
        /// replace the data manager kept by the base class. Both accessors forward straight to
        /// base.DataManager.
        /// </summary>
        DataManager IScheduleEventSettings.DataManager
        {
            get => base.DataManager;
            set => base.DataManager = value;
        }

        /// <summary>
        /// Updates the field mappings of the event data and refreshes the data manager.
        /// </summary>
        /// <param name="fields">The field mappings to apply.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void UpdateFieldsProperties(ScheduleField? fields)
        {
            // Works on a local so that a null argument can be swapped for a default mapping before
            // anything is stored on the component.
            ScheduleField? scheduleField = fields;
            // A null argument means no ScheduleField child has supplied a mapping, so a fresh
            // instance is built and all eleven of its field slots are filled.
            if (fields == null)
            {
                // Each UpdateChildProperties call passes the slot's current value, which is still
                // null on a new instance. That makes it create a default field object for that
                // key, so no slot stays null.
                scheduleField = new ScheduleField();
                scheduleField.UpdateChildProperties("FieldDescription", scheduleField.FieldDescription);
                scheduleField.UpdateChildProperties("FieldEndTime", scheduleField.FieldEndTime);
                scheduleField.UpdateChildProperties("FieldEndTimezone", scheduleField.FieldEndTimezone);
                scheduleField.UpdateChildProperties("FieldIsAllDay", scheduleField.FieldIsAllDay);
                scheduleField.UpdateChildProperties("FieldLocation", scheduleField.FieldLocation);
                scheduleField.UpdateChildProperties("FieldRecurrenceException", scheduleField.FieldRecurrenceException);
                scheduleField.UpdateChildProperties("FieldRecurrenceId", scheduleField.FieldRecurrenceId);
                scheduleField.UpdateChildProperties("FieldRecurrenceRule", scheduleField.FieldRecurrenceRule);
                scheduleField.UpdateChildProperties("FieldStartTime", scheduleField.FieldStartTime);
                scheduleField.UpdateChildProperties("FieldStartTimezone", scheduleField.FieldStartTimezone);
                scheduleField.UpdateChildProperties("FieldSubject", scheduleField.FieldSubject);
            }

            // The mapping is stored first and then the data manager is rebuilt from DataSource.
            // The method runs from OnInitializedAsync and again when a nested ScheduleField
            // initializes. The second run replaces the default mapping with the child's instance
            // and rebuilds once more.
            ScheduleField = scheduleField;
            // DataSource is handed over as a sequence of TValue under the object type argument. A
            // null DataSource is passed through as it is.
            SetDataManager<object>(DataSource);
        }

        /// <inheritdoc />
        protected override async Task OnInitializedAsync()
        {
            // Base initialization is awaited first. ConfigureAwait(true) resumes on the renderer's
            // synchronization context, where Blazor component state must be changed.
            await base.OnInitializedAsync().ConfigureAwait(true);
            // Registers this instance with the schedule under the key EventSettings before any
            // snapshot is taken.
            Parent!.UpdateChildProperties("EventSettings", this);
            // Snapshots start equal to the parameters. The first OnParametersSetAsync pass, which
            // follows initialization, therefore finds every setting equal to its snapshot, and the
            // DataSource swap branch is skipped.
            allowAdding = AllowAdding;
            allowDeleting = AllowDeleting;
            allowEditing = AllowEditing;
            dataSource = DataSource;
            allowEditFollowingEvents = AllowEditFollowingEvents;
            enableIndicator = EnableIndicator;
            enableMaxHeight = EnableMaxHeight;
            enableTooltip = EnableTooltip;
            enableBuffer = EnableBuffer;
            includeFiltersInQuery = IncludeFiltersInQuery;
            minimumEventDuration = MinimumEventDuration;
            spannedEventPlacement = SpannedEventPlacement;
            ignoreWhitespace = IgnoreWhitespace;
            sortBy = SortBy;
            query = Query;
            resourceColorField = ResourceColorField;
            // ScheduleField is not a parameter, so it is null here unless a nested ScheduleField
            // has already registered. In the null case the default mapping built by
            // UpdateFieldsProperties is used until a child replaces it.
            UpdateFieldsProperties(ScheduleField);
            // IsRefreshEvents on the parent is set only when child markup exists. With no child
            // content the flag is left as it was.
            if (ChildContent != null)
            {
                Parent.IsRefreshEvents = true;
            }
        }

        /// <inheritdoc />
        protected override async Task OnParametersSetAsync()
        {
            // Base handling runs first and resumes on the renderer's context, as in
            // OnInitializedAsync.
            await base.OnParametersSetAsync().ConfigureAwait(true);
            // This is a reference comparison with the previous collection. Because the snapshot is
            // only updated further down, dataSource still holds the old collection at this point.
            if (DataSource != dataSource)
            {
                // The outgoing collection gets the call with true under the key dataSource, the
                // same call made on dispose, and the incoming one gets the call with false under
                // DataSource.
                UpdateObservableEvents("dataSource", dataSource, true);
                UpdateObservableEvents("DataSource", DataSource, false);
            }

            // Each NotifyPropertyChanges result is stored back as the snapshot, so a value
            // reported once is compared against itself on the next pass.
            allowAdding = NotifyPropertyChanges("AllowAdding", AllowAdding, allowAdding);
            allowDeleting = NotifyPropertyChanges("AllowDeleting", AllowDeleting, allowDeleting);
            allowEditing = NotifyPropertyChanges("AllowEditing", AllowEditing, allowEditing);
            // Counts as changed when exactly one side is null, when the two differ by Equals, or
            // when one side is empty and the other is not; two nulls count as unchanged. For a
            // collection with reference equality such as List<T>, adding items to the same
            // instance passes none of these tests because both sides are the same object, while
            // assigning a new list passes the Equals test. Any() enumerates both sides, so a
            // deferred sequence is run here.
            bool isDataSourceChanged = (dataSource == null && DataSource != null) || (dataSource != null && DataSource == null)
                || (dataSource != null && DataSource != null && !dataSource.Equals(DataSource))
                || (dataSource != null && DataSource != null && ((!dataSource.Any() && DataSource.Any()) || (dataSource.Any() && !DataSource.Any())));
            if (isDataSourceChanged)
            {
                // TryAdd leaves an existing DataSource entry in the batch untouched. The entry's
                // value is null when the collection was removed; the ! only silences the nullable
                // warning.
                PropertyChanges.TryAdd("DataSource", DataSource!);
                // Moves the snapshot to the new collection so the next pass compares against it.
                // The parameter is reassigned to the same value.
                DataSource = dataSource = DataSource;
            }

            allowEditFollowingEvents = NotifyPropertyChanges("AllowEditFollowingEvents", AllowEditFollowingEvents, allowEditFollowingEvents);
            enableIndicator = NotifyPropertyChanges("EnableIndicator", EnableIndicator, enableIndicator);
            enableMaxHeight = NotifyPropertyChanges("EnableMaxHeight", EnableMaxHeight, enableMaxHeight);
            enableTooltip = NotifyPropertyChanges("EnableTooltip", EnableTooltip, enableTooltip);
            enableBuffer = NotifyPropertyChanges("EnableBuffer", EnableBuffer, enableBuffer);
            includeFiltersInQuery = NotifyPropertyChanges("IncludeFiltersInQuery", IncludeFiltersInQuery, includeFiltersInQuery);
            // MinimumEventDuration and the other settings in this run are in
            // EventDisplayOnlyProps, except EnableBuffer and IncludeFiltersInQuery.
            minimumEventDuration = NotifyPropertyChanges("MinimumEventDuration", MinimumEventDuration, minimumEventDuration);
            spannedEventPlacement = NotifyPropertyChanges("SpannedEventPlacement", SpannedEventPlacement, spannedEventPlacement);
            ignoreWhitespace = NotifyPropertyChanges("IgnoreWhitespace", IgnoreWhitespace, ignoreWhitespace);
            sortBy = NotifyPropertyChanges("SortBy", SortBy, sortBy);
            // Query goes through Query.IsEqual before NotifyPropertyChanges. When the two are
            // judged equal, the snapshot and the batch are left alone.
            if (!Query.IsEqual(Query, query))
            {
                query = NotifyPropertyChanges("Query", Query, query);
            }

            resourceColorField = NotifyPropertyChanges("ResourceColorField", ResourceColorField, resourceColorField);
            // The data manager is rebuilt from DataSource on every parameter pass, whether or not
            // anything changed.
            SetDataManager<object>(DataSource);
            // One-time wiring. The first pass that sees a non-null DataSource makes the true call
            // and then the false call on the same collection, the same pairing used when
            // collections are swapped, and then sets the guard so this never runs again. A
            // collection given at startup is first wired here, because the swap branch above is
            // skipped on the first pass.
            if (DataSource != null && !IsObservableWired)
            {
                UpdateObservableEvents("DataSource", DataSource, true);
                UpdateObservableEvents("DataSource", DataSource, false);
                IsObservableWired = true;
            }

            // Nothing is sent to the schedule when the batch is empty.
            if (PropertyChanges.Count != 0)
            {
                // Records this component under the key EventSettings in the schedule's
                // PropertyChanges, so the schedule sees which settings object changed.
                SfBaseUtils.UpdateDictionary("EventSettings", this, ((SfBaseComponent)Parent!).PropertyChanges);
                // Example: with the schedule rendered, a batch holding only AllowEditing is
                // display-only, so IsPreventDataFetch is set. A batch holding AllowEditing and
                // Query is refresh-required and leaves the flag alone. A batch holding only
                // EnableBuffer is in neither list and also leaves it alone.
                bool isRefreshRequired = EventRefreshRequireProps.Any(property => PropertyChanges.ContainsKey(property));
                bool isDisplayOnly = EventDisplayOnlyProps.Any(property => PropertyChanges.ContainsKey(property));
                // This cast throws InvalidCastException if the cascaded ISchedule is not an
                // SfSchedule of the same TValue.
                SfSchedule<TValue> schedule = (SfSchedule<TValue>)Parent;
                // The flag is only set, never cleared, here. Before the schedule has rendered, no
                // batch sets it.
                if (schedule.IsRendered && !isRefreshRequired && isDisplayOnly)
                {
                    schedule.UIStateValues.IsPreventDataFetch = true;
                }

                // A script call is made only once the script is loaded and the schedule has
                // rendered. Otherwise the batch goes on to the parent without one.
                if (schedule.IsScriptLoaded && schedule.IsRendered)
                {
                    // Only these three settings trigger the direct call. It sends the schedule's
                    // dataId and the option object from GetClientOption, so every current option
                    // travels, not just the changed one.
                    if (PropertyChanges.ContainsKey("EnableIndicator") || PropertyChanges.ContainsKey("EnableMaxHeight") || PropertyChanges.ContainsKey("IgnoreWhitespace"))
                    {
                        await InvokeMethod("sfBlazor.Schedule.updateEventProps", new object[] { schedule.dataId, schedule.GetClientOption() }).ConfigureAwait(true);
                    }
                }

                // The local batch is cleared before the schedule is notified, so the next
                // parameter pass starts empty. The schedule's own dictionary already holds this
                // component from the UpdateDictionary call above.
                PropertyChanges.Clear();
                // Awaited, so the schedule finishes handling the change before this parameter pass
                // completes.
                await Parent.PropertyChanged().ConfigureAwait(true);
            }
        }

        /// <inheritdoc />
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Renders no markup of its own. It wraps ChildContent in a CascadingValue carrying
            // this instance, and nested components such as ScheduleField receive it through their
            // IScheduleEventSettings cascading parameter, because Blazor matches cascades by
            // assignable type.
            builder.OpenComponent<CascadingValue<ScheduleEventSettings<TValue>>>(0);
            builder.AddAttribute(1, "Value", this);
            // IsFixed makes the cascade a one-time value. Receivers get this instance but are not
            // re-rendered through the cascade when this component changes.
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(childBuilder => childBuilder.AddContent(4, ChildContent)));
            builder.CloseComponent();
        }

        /// <summary>
        /// The base disposal runs first. Then the current DataSource gets the
        /// UpdateObservableEvents call with true, the same call used for an outgoing collection,
        /// and the parent and child references are dropped.
        /// </summary>
        internal override void ComponentDispose()
        {
            base.ComponentDispose();
            UpdateObservableEvents("DataSource", DataSource, true);
            Parent = null;
            ChildContent = null;
        }
    }
}
