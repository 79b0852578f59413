/*
 * Describes one resource type: its data collection, the field names used to read resource records
 * and its display title. On initialization it joins the ScheduleResources list, builds a fragment
 * that renders a ResourceRenderer and snapshots its key parameters. It also prepares a data
 * manager over DataSource and, when it has no child content, adds itself to the schedule's
 * resource collection. Each later parameter pass moves collection handlers to a new DataSource,
 * collects changed values in PropertyChanges and forwards them under "ScheduleResources". GetData
 * runs Query against the data manager.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Internal;
using Syncfusion.Blazor.Schedule.Internal;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents the Resources of Schedule component.
    /// </summary>
    /// <typeparam name="TValue">The field type specified in the DataSource property.</typeparam>
    /// <typeparam name="TItem">The type of options in the data source.</typeparam>
    ///<example>
    /// <code>
    /// @using Syncfusion.Blazor.Buttons
    /// @using Syncfusion.Blazor.Data
    /// @using Syncfusion.Blazor.Schedule
    /// @using System.Collections.Generic
    ///
    /// @AppointmentTypeCheckButton.Toggled += OnIsAppointmentChecked;
    ///  &lt;SfCheckBox ID="isAppointment" @ref="AppointmentTypeCheckButton" CssClass="e-small" CheckedChange="@AppointmentTypeChange" Label="MotorCycle
    ///  Data"&gt;&lt;/SfCheckBox&gt;
    ///  &lt;SfSchedule ID="PrimaryResource" TValue="SchedulerData" Width="100%" Height="450px" @bind-SelectedDate="@SelectedDate"&gt;
    ///      &lt;ScheduleEvents TValue="SchedulerData" TResources="ResourcesData" TResourceKey="int[]"  TResourceText="string"
    /// TResourceGroupKey="int[]" TResourceGroupText="string" TResourceColor="string"&gt;
    ///          &lt;ScheduleResources&gt;
    ///              &lt;ScheduleResource TValue="int[]" TItem="ResourcesData" DataSource="Resources" Field="WheelerTypeId" Title="Choose WheelerType" Name="WheelerTypes" AllowMultiple="true"&gt;&lt;/ScheduleResource&gt;
    ///          &lt;/ScheduleResources&gt;
    ///      &lt;/ScheduleEvents&gt;
    ///  &lt;/SfSchedule&gt;
    ///
    /// @code{
    ///     SfCheckBox AppointmentTypeCheckButton;
    ///     public DateTime SelectedDate { get; set; } = new DateTime(2021, 10, 5);
    ///     private List&lt;SchedulerData&gt; DataSource { get; set; }
    ///     private List&lt;ResourcesData&gt; ResourcesData { get; set; }
    ///     public class ResourcesData
    ///     {
    ///         public int Id { get; set; }
    ///         public string Text { get; set; }
    ///         public string Color { get; set; }
    ///         public string GroupId { get; set; }
    ///         public int WheelerTypeId {get;set;}
    ///         public  string Description {get;set;}
    ///     }
    ///     public class SchedulerData
    ///     {
    ///         public int Id { get; set; }
    ///         public string Subject { get; set; }
    ///         public DateTime StartTime { get; set; }
    ///         public DateTime EndTime { get; set; }
    ///         public string Description { get; set; }
    ///         public bool IsAllDay { get; set; }
    ///         public int[] WheelerTypeId {get;set;}
    ///         public string RecurrenceRule { get; set; }
    ///     }
    ///     private void OnIsAppointmentChecked(ChangeEventArgs&lt;bool&gt; args)
    ///     {
    ///     List&lt;SchedulerData&gt; MotorCycleData = new List&lt;SchedulerData&gt;()
    ///     {
    ///         new SchedulerData { Id = 1, Subject = "Guarantee Still On", StartTime = new DateTime(2021, 10, 30, 6, 00, 0), EndTime = new DateTime(2021, 10, 30, 7,
    /// 30,0), Description = "", WheelerTypeId = new int[] {1}},
    ///         new SchedulerData { Id = 2, Subject = "Change Oil", StartTime = new DateTime(2021, 10, 30, 7, 30, 0), EndTime = new DateTime(2021, 10, 30, 8, 30, 0),
    ///         Description = "", WheelerTypeId = new int[] {2}},
    ///         new SchedulerData { Id = 3, Subject = "Take a look @ coolant", StartTime = new DateTime(2021, 10, 30, 8, 30, 0), EndTime = new DateTime(2021, 10, 30, 9,
    /// 30, 0), Description = "", WheelerTypeId = new int[] {3}},
    ///     };
    ///     List&lt;SchedulerData&gt; CarData = new List&lt;SchedulerData&gt;
    ///     {
    ///         new SchedulerData { Id = 1, Subject = "Oil Change and Tire Pressure Check", StartTime = new DateTime(2021, 05, 31, 6, 00, 00), EndTime = new
    /// DateTime(2021, 05, 31, 07, 11, 30), Description = "Regular oil change and tire pressure check",WheelerTypeId = new int[] {4},},
    ///         new SchedulerData { Id = 2, Subject = "Fix a problem w/ the A/C", StartTime = new DateTime(2021, 06, 1, 10, 30, 0), EndTime = new DateTime(2021,
    /// 06, 1, 11, 40, 0), Description = "Customer thinks A/C isn't cold enough",WheelerTypeId =new int[] {5},},
    ///         new SchedulerData { Id = 3, Subject = "Full Service", StartTime = new DateTime(2021, 06, 2, 7, 30, 0), EndTime = new DateTime(2021, 06, 2, 8,
    /// 30, 0), Description = "Customer would like to stay in the waiting room.",WheelerTypeId = new int[] {6}}
    ///     };
    ///     if(args.Value)
    ///     {
    ///         DataSource = MotorCycleData;
    ///     }
    ///     else
    ///     {
    ///         DataSource = CarData;
    ///     }
    /// }
    /// protected override async Task OnInitializedAsync()
    /// {
    ///     DateTime currentDate = new DateTime(2021, 10, 30);
    ///     List&lt;SchedulerData&gt; MotorCycleData = new List&lt;SchedulerData&gt;()
    ///     {
    ///         new SchedulerData { Id = 1, Subject = "Guarantee Still On", StartTime = new DateTime(2021, 10, 30, 6, 00, 0), EndTime = new DateTime(2021, 10, 30, 7,
    /// 30,0), Description = "", WheelerTypeId = new int[] {1}},
    ///         new SchedulerData { Id = 2, Subject = "Change Oil", StartTime = new DateTime(2021, 10, 30, 7, 30, 0), EndTime = new DateTime(2021, 10, 30, 8, 30, 0),
    ///         Description = "", WheelerTypeId = new int[] {2}},
    ///         new SchedulerData { Id = 3, Subject = "Take a look @ coolant", StartTime = new DateTime(2021, 10, 30, 8, 30, 0), EndTime = new DateTime(2021, 10, 30, 9,
    /// 30, 0), Description = "", WheelerTypeId = new int[] {3}},
    ///     };
    ///     List&lt;SchedulerData&gt; CarData = new List&lt;SchedulerData&gt;
    ///     {
    ///         new SchedulerData { Id = 1, Subject = "Oil Change and Tire Pressure Check", StartTime = new DateTime(2021, 05, 31, 6, 00, 00), EndTime = new
    /// DateTime(2021, 05, 31, 07, 11, 30), Description = "Regular oil change and tire pressure check",WheelerTypeId = new int[] {4},},
    ///         new SchedulerData { Id = 2, Subject = "Fix a problem w/ the A/C", StartTime = new DateTime(2021, 06, 1, 10, 30, 0), EndTime = new DateTime(2021,
    /// 06, 1, 11, 40, 0), Description = "Customer thinks A/C isn't cold enough",WheelerTypeId =new int[] {5},},
    ///         new SchedulerData { Id = 3, Subject = "Full Service", StartTime = new DateTime(2021, 06, 2, 7, 30, 0), EndTime = new DateTime(2021, 06, 2, 8,
    /// 30, 0), Description = "Customer would like to stay in the waiting room.",WheelerTypeId = new int[] {6}}
    ///     };
    ///     DataSource = MotorCylceData;
    ///     ResourcesData = new List&lt;ResourcesData&gt;()
    ///     {
    ///         new ResourcesData { Text = "Mustang GT", Id = 1, WheelerTypeId = 1, GroupId = "1", Color = "#ea7a57", Description = "The Ford Mustang has long been an American icon. It's an example of a pony car "
    ///    + "origin, which is beloved by the public."},
    ///         new ResourcesData { Text = "Yamaha MT-09", Id = 2, WheelerTypeId = 2, GroupId = "1", Color = "#7fa900", Description = "The YZF-R6 is characterized as a sportbike. Its design incorporates"
    ///         +"aerodynamic winglets in front of the headlight."},
    ///         new ResourcesData { Text = "Bentley Continental", Id = 3, WheelerTypeId = 3, GroupId = "1", Color = "#ea7a57", Description = "The first-generation Continental convertible was classy."
    ///         + " The second-generation is fully adorned with new-age features, which include a sports mode button and sleek stereo system." },
    ///         new ResourcesData { Text = "Toyota Ponte", Id = 4, WheelerTypeId= 4, GroupId = "1", Color = "#df5286", Description = "The 2004 Toyota Ponte debuted at the 2002 Tokyo Motor Show "
    ///         + "before making its North American debut at the 2003 Chicago Auto Show."},
    ///         new ResourcesData { Text = "Jaguar F-Type", Id = 5, WheelerTypeId = 5, GroupId = "1", Color = "#df5286", Description = "The 2004 Jaguar Sport convertible is a powerful two seater "
    ///         + "inspired by the C-Type race car." },
    ///         new ResourcesData { Text = "Nissan Altima", Id = 1, WheelerTypeId = 6, GroupId = "1", Color = "#7fa900",  Description = "The eye-catching style and class of the Altima are enough"
    ///         + " to turn a heads an make people stops in their tracks." },
    ///         };
    ///  }
    /// }
    /// </code>
    /// </example>
    public class ScheduleResource<TValue, TItem> : SfDataBoundComponent, IScheduleResources
    {
        /// <summary>
        /// Set once handlers have been attached on a parameter pass with a non-null DataSource.
        /// Nothing resets it, so that block runs at most once per instance.
        /// </summary>
        private bool IsObservableWired { get; set; }

        /// <summary>
        /// The Schedule resources
        /// </summary>
        [CascadingParameter]
        internal ScheduleResources Parent { get; set; }

        /// <summary>
        /// Both parents arrive as cascading values. ScheduleResources is used for registration. The
        /// schedule is used for the resource collection, re-renders and change notifications. The
        /// change path casts BaseParent to SfBaseComponent to reach PropertyChanges.
        /// </summary>
        [CascadingParameter]
        internal ISchedule BaseParent { get; set; }


        /// <summary>
        /// Specifies the child content of the component , which can used to render the components's child portions like ScheduleHeaderRow and so on.
        /// </summary>
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        /// <summary>
        /// Specifies if multiple resources are allowed to be selected at the same time. To be enabled only for `TimelineView` and `TimelineMonth` view.
        /// </summary>
        [Parameter]
        public bool AllowMultiple { get; set; }

        /// <summary>
        /// Specifies an array of resource objects in the Scheduler.
        /// </summary>
        [Parameter]
        public IEnumerable<TItem> DataSource { get; set; }

        /// <summary>
        /// Specifies the event's field value that need to be referred from the resource collection.
        /// </summary>
        [Parameter]
        public string Field { get; set; }

        /// <summary>
        /// The `ColorField` property specifies the event field name related to the color of the scheduler resource. By binding a color field, you can determine what color will be filled in the resource header cell. Ensure to provide a valid HEX color code in the corresponding `ColorField` within your resource model (e.g., "#FF5733"). This allows for dynamic coloring of resource boxes based on data source values..
        /// </summary>
        [Parameter]
        public string ColorField { get; set; } = "Color";

        /// <summary>
        /// Specifies the CSS class names in the resource header to be appended with the resources header cell.
        /// </summary>
        [Parameter]
        public string CssClassField { get; set; } = "CssClass";

        /// <summary>
        /// Specifies the `endHour` field of the resource that need to be referred from the resource collection.
        /// </summary>
        [Parameter]
        public string EndHourField { get; set; } = "EndHour";

        /// <summary>
        /// Enables such field that represent the value of `expanded` field in the resources data collection.
        /// </summary>
        [Parameter]
        public string ExpandedField { get; set; } = "Expanded";

        /// <summary>
        /// Specifies the field used to group the resources for optional dimension grouping.
        /// </summary>
        [Parameter]
        public string GroupIDField { get; set; } = "GroupID";

        /// <summary>
        /// Specifies the id of the resource.
        /// </summary>
        [Parameter]
        public string IdField { get; set; } = "Id";

        /// <summary>
        /// Specifies the `startHour` field of the resource that need to be referred from the resource collection.
        /// </summary>
        [Parameter]
        public string StartHourField { get; set; } = "StartHour";

        /// <summary>
        /// Specifies the resource's field whose value need to display as text of the resource.
        /// </summary>
        [Parameter]
        public string TextField { get; set; } = "Text";

        /// <summary>
        /// Defines the working days for this resources. The event creation will get restricted on non-working days of this resource.
        /// </summary>
        [Parameter]
        public string WorkDaysField { get; set; } = "WorkDays";

        /// <summary>
        /// Specifies the resource name that should be referred from the event data collection.
        /// </summary>
        [Parameter]
        public string Name { get; set; }

        /// <summary>
        /// Specifies the resource name that should be displayed in each resource header.
        /// </summary>
        [Parameter]
        public string Title { get; set; }

        /// <summary>
        /// Fragment built by GetResDetails at initialization. It renders a ResourceRenderer for
        /// this resource.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public RenderFragment ResourceDetails { get; set; }

        /// <summary>
        /// Read by the ResourceDetails fragment each time it renders. It carries no Parameter
        /// attribute, so markup binding never sets it.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsRefresh { get; set; }

        /// <summary>
        /// Index passed to ResourceRenderer whenever ResourceDetails renders. Like IsRefresh, it is
        /// assigned in code rather than through parameters.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int ResourceIndex { get; set; }

        /// <summary>
        /// The `Query` property is used to filter the data source for resources. You can specify conditions to filter resources based on properties such as `groupID`. For example, a query `"new Query("GroupID = 2")"` would return only the resources where the `GroupID` is 2. This allows flexibility in how resources are retrieved, supporting direct data source filtering. Additionally, remote data sources can be connected via the `Query` property, enabling integration with server-side data.
        /// </summary>
        [Parameter]
        public Query Query { get; set; }

        /// <summary>
        /// Snapshot of the values seen on the previous pass, used by the change checks below.
        /// ColorField and the other field-name parameters have no snapshot and are not part of
        /// those checks.
        /// </summary>
        private bool allowMultiple;
        private IEnumerable<TItem> dataSource;
        private string field;
        private string name;
        private Query query;
        private string title;

        /// <inheritdoc/>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync().ConfigureAwait(true);
            // Joins the ScheduleResources list first, so the list owner holds this resource before
            // the schedule is asked to re-render at the end.
            Parent.UpdateChildProperty(this);
            // The fragment is built once, but its lambda reads IsRefresh and ResourceIndex each
            // time it renders. Later assignments to those properties therefore take effect on the
            // next render of ResourceDetails.
            this.ResourceDetails = GetResDetails();
            allowMultiple = AllowMultiple;
            dataSource = DataSource;
            field = Field;
            name = Name;
            query = Query;
            title = Title;
            // Prepares the data manager for the initial DataSource. GetData later runs its query
            // through that manager.
            SetDataManager<object>(DataSource);
            // Only a resource with no child content is added to the schedule's collection here.
            // One that has child content skips this call.
            if (ChildContent == null)
            {
                await BaseParent.AddResourceCollection(this).ConfigureAwait(true);
            }
            // Asks the schedule to re-render once registration is done.
            await BaseParent.CallStateHasChanged().ConfigureAwait(true);
        }

        /// <inheritdoc/>
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync().ConfigureAwait(true);
            // When a different collection object arrives, the handlers are moved. The old cached
            // collection is passed with true, the flag the disposal path also uses. The new
            // collection is passed with false. Change notifications then follow the collection now
            // bound.
            if (DataSource != dataSource)
            {
                UpdateObservableEvents("dataSource", dataSource, true);
                UpdateObservableEvents("DataSource", DataSource, false);
            }
            // NotifyPropertyChanges returns the value kept as the new snapshot. The count check
            // further down forwards whatever these calls and the DataSource test leave in
            // PropertyChanges.
            allowMultiple = NotifyPropertyChanges("AllowMultiple", AllowMultiple, allowMultiple);
            // DataSource counts as changed in three cases: exactly one of old and new is null,
            // Equals reports them different, or both exist and exactly one is empty. For example,
            // an old null and a new list of three items match the first clause. The same list
            // instance on both sides matches none, so in-place edits are not reported here. Any is
            // reached only when Equals says the two are equal, and it enumerates both sequences.
            if ((dataSource == null && DataSource != null) || (dataSource != null && DataSource == null) || (dataSource != null && DataSource != null && !dataSource.Equals(DataSource) || (dataSource != null && DataSource != null && (!dataSource.Any() && DataSource.Any() || dataSource.Any() && !DataSource.Any()))))
            {
                // If a "DataSource" key is already present, TryAdd keeps that earlier entry
                // instead of replacing it.
                PropertyChanges.TryAdd("DataSource", DataSource);
                // Refreshes the snapshot so the next pass compares against this collection. The
                // parameter is reassigned to the same reference.
                DataSource = dataSource = DataSource;
            }
            // Field, Name, Query and Title follow the same snapshot pattern as AllowMultiple.
            field = NotifyPropertyChanges("Field", Field, field);
            name = NotifyPropertyChanges("Name", Name, name);
            query = NotifyPropertyChanges("Query", Query, query);
            title = NotifyPropertyChanges("Title", Title, title);
            // The data manager is rebuilt on every parameter pass, changed or not, so GetData
            // queries the collection currently bound.
            SetDataManager<object>(DataSource);
            // Runs at most once, on the first pass that sees a non-null DataSource. For example,
            // when DataSource was already set at initialization, it never differs from the
            // snapshot, so the handler move above never fires and handlers are attached here
            // instead. The true call comes before the false call on the same collection.
            if (DataSource != null && !IsObservableWired)
            {
                this.UpdateObservableEvents("DataSource", this.DataSource, true);
                this.UpdateObservableEvents("DataSource", this.DataSource, false);
                IsObservableWired = true;
            }
            // Changes are forwarded as one entry. This resource is placed in the schedule's
            // PropertyChanges under "ScheduleResources", and the local dictionary is cleared
            // before the await so the same changes are not sent again. Only then is the schedule
            // notified.
            if (PropertyChanges.Count != 0)
            {
                SfBaseUtils.UpdateDictionary("ScheduleResources", this, ((SfBaseComponent)BaseParent).PropertyChanges);
                PropertyChanges.Clear();
                await BaseParent.PropertyChanged().ConfigureAwait(true);
            }
        }

        /// <inheritdoc/>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public async Task<object> GetData()
        {
            // A null Query is replaced by a new Query with no conditions of its own.
            Query query = Query ?? new Query();
            DataManager.DataAdaptor.SetRunSyncOnce(true);
            // The result is returned as object, exactly as ExecuteQuery produces it for TItem,
            // with no conversion here.
            return await DataManager.ExecuteQuery<TItem>(query).ConfigureAwait(true);
        }

        /// <inheritdoc/>
        internal override void ComponentDispose()
        {
            base.ComponentDispose();
            // Passes the current collection with true, the same call used to release an old
            // collection when DataSource is replaced. This happens before the parent references
            // are dropped.
            this.UpdateObservableEvents("DataSource", this.DataSource, true);
            Parent = null;
            BaseParent = null;
            ChildContent = null;
        }

        /// <inheritdoc/>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Cascades this resource with IsFixed true under its full generic type. Only
            // descendants asking for ScheduleResource with the same TValue and TItem receive it.
            builder.OpenComponent<CascadingValue<ScheduleResource<TValue, TItem>>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(childBuilder => childBuilder.AddContent(4, ChildContent)));
            builder.CloseComponent();
        }

        private RenderFragment GetResDetails()
        {
            // Sequence numbers 5 to 7 belong to this separate fragment, so they do not clash with
            // 0 to 4 in BuildRenderTree. ResourceRenderer takes TItem first and TValue second, the
            // reverse of this class's order.
            return builder =>
            {
                builder.OpenComponent<ResourceRenderer<TItem, TValue>>(5);
                builder.AddAttribute(6, "IsRefresh", IsRefresh);
                builder.AddAttribute(7, "ResourceIndex", ResourceIndex);
                builder.CloseComponent();
            };
        }
    }
}
