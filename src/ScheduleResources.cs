/*
 * Gathers the resource definitions declared inside it and shares the list with the schedule. The
 * list is passed to the schedule under "ScheduleResources" during initialization. Each child
 * ScheduleResource then appends itself when it initializes, finding this component through the
 * value cascaded here. This component watches no parameters and sends no change notifications;
 * each resource forwards its own changes.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Schedule.Internal;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents the Resources of Schedule component.
    /// </summary>
    ///<example>
    /// <code>
    /// @using Syncfusion.Blazor.Buttons
    /// @using Syncfusion.Blazor.Data
    /// @using Syncfusion.Blazor.Schedule
    /// @using System.Collections.Generic
    ///
    /// @AppointmentTypeCheckButton.Toggled += OnIsAppointmentChecked;
    /// &lt;SfCheckBox ID="isAppointment" @ref="AppointmentTypeCheckButton" CssClass="e-small" CheckedChange="@AppointmentTypeChange" Label="MotorCycle Data"&gt;&lt;/SfCheckBox&gt;
    /// &lt;SfSchedule ID="PrimaryResource" TValue="SchedulerData" Width="100%" Height="450px" @bind-SelectedDate="@SelectedDate"&gt;
    ///     &lt;ScheduleEvents TValue="SchedulerData" TResources="ResourcesData" TResourceKey="int[]"  TResourceText="string"
    /// TResourceGroupKey="int[]" TResourceGroupText="string" TResourceColor="string"&gt;
    ///        &lt;ScheduleResources&gt;
    ///             &lt;ScheduleResource TValue="int[]" TItem="ResourcesData" DataSource="Resources" Field="WheelerTypeId" Title="Choose WheelerType" Name="WheelerTypes" AllowMultiple="true"&gt;&lt;/ScheduleResource&gt;
    ///        &lt;/ScheduleResources&gt;
    ///     &lt;/ScheduleEvents&gt;
    /// &lt;/SfSchedule&gt;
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
    ///     };
    ///  }
    /// }
    /// </code>
    /// </example>
    public class ScheduleResources : SfOwningComponentBase
    {
        /// <summary>
        /// Cascaded by the schedule. Initialization calls it directly, so this component has to be
        /// placed inside a schedule.
        /// </summary>
        [CascadingParameter]
        private ISchedule Parent { get; set; }

        /// <summary>
        /// Specifies the child content of the component , which can used to render the components's child portions like ScheduleHeaderRow and so on.
        /// </summary>
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        /// <summary>
        /// Typed as IScheduleResources, so resources with different TValue and TItem type arguments
        /// can share one list. Entries accumulate in the order the children initialize.
        /// </summary>
        internal List<IScheduleResources> Resources { get; set; } = new List<IScheduleResources>();

        /// <summary>
        /// Called by each child resource during its initialization. It is the only place entries
        /// are added.
        /// </summary>
        internal void UpdateChildProperty(IScheduleResources resource)
        {
            // Entries are only appended, with no duplicate check. This class never removes one,
            // including when a resource is disposed.
            Resources.Add(resource);
        }

        /// <inheritdoc/>
        protected override async Task OnInitializedAsync()
        {
            // ConfigureAwait(true) keeps the calls that follow on the renderer's synchronization
            // context.
            await base.OnInitializedAsync().ConfigureAwait(true);
            // Logs use of the resource-scheduling feature through the telemetry helper before
            // registration.
            SchedulerTelemetryHelper.LogTelemetry(true, "ResourceScheduling");
            // The list is registered before this component renders, and the children are created
            // only by that render. It is therefore normally empty when handed over, and the child
            // resources fill it later through UpdateChildProperty.
            Parent.UpdateChildProperties("ScheduleResources", Resources);
        }

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            // Base cleanup runs first. The parent and the caller's fragment are released only on
            // an explicit dispose, and the list itself is left in place.
            base.Dispose(disposing);
            if (disposing)
            {
                Parent = null;
                ChildContent = null;
            }
        }

        /// <inheritdoc/>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // IsFixed true lets Blazor give this instance to the children once without change
            // tracking. The children need it only to register themselves.
            builder.OpenComponent<CascadingValue<ScheduleResources>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(childBuilder => childBuilder.AddContent(4, ChildContent)));
            builder.CloseComponent();
        }
    }
}
