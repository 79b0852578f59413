/*
 * Carries the resource-grouping options of the schedule and reports changes to them. At
 * initialization it registers itself with the cascaded schedule under the key "ScheduleGroup" and
 * records a snapshot of each option. On later parameter passes it compares the parameters with
 * that snapshot. When anything differs, it refreshes the snapshot, puts itself into the parent's
 * PropertyChanges under the same key and notifies the parent. It also cascades itself to its child
 * content.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Internal;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents the Group options of Schedule component.
    /// </summary>
    ///  <example>
    ///   <code>
    /// @using Syncfusion.Blazor.Schedule
    /// @using Syncfusion.Blazor.Data
    /// @using Syncfusion.Blazor.Spinner
    ///
    /// &lt;SfSchedule TValue="AppointmentData" Width="100%" Height="450px" @bind-SelectedDate="@CurrentDate" @bind-CurrentView="@CurrentView"&gt;
    ///     &lt;ScheduleGroup  ByDate="true"&gt;
    ///         &lt;ScheduleResources&gt;
    ///             &lt;ScheduleResource TValue="string" TItem="ResourceDataSource" DataSource="@RoomDataSource" Field="RoomId" Name="Rooms" Title="Choose Restaurant"
    ///             AllowMultiple="false"&gt;&lt;/ScheduleResource&gt;
    ///             &lt;ScheduleResource TValue="string" TItem="ResourceDataSource" DataSource="@RoomTypeDataSource" Field="RoomID" Name="RoomRate" Title="Choose Room Type" AllowMultiple="true" ColorField="RoomColor
    ///             "&gt;&lt;/ScheduleResource&gt;
    ///         &lt;/ScheduleResources&gt;
    ///     &lt;/ScheduleGroup&gt;
    /// &lt;/SfSchedule&gt;
    ///
    /// @code{
    ///     public View CurrentView { get; set; } = View.WorkWeek;
    ///     public DateTime CurrentDate { get; set; } = DateTime.Now;
    ///     List&lt;AppointmentData&gt; DataSource { get; set; } = new List&lt;AppointmentData&gt;();
    ///     private Node[] TeamSource = new Node[] {
    ///         new Node{
    ///             TeamText = "Selfhosted",},
    ///         new Node{
    ///             TeamText = "StandAlone",},
    ///         };
    ///     private User[] UserSource = new User[] {
    ///         new User{
    ///             GroupId= "GroupId2",
    ///             UserText = "SfScheduler Team", UserColor = "#67b7dc",},
    ///         new User{
    ///             GroupId= "GroupId3",
    ///             UserText = "Maintance Team", UserColor = "#F2B811",},
    ///         };
    ///     public class Node
    ///     {
    ///         public string TeamText { get; set; }
    ///         public int TeamId { get; set; }
    ///     }
    ///     public class User
    ///     {
    ///         public string UserText { get; set; }
    ///         public string GroupId { get; set; }
    ///         public string UserColor { get; set; }
    ///     }
    /// }
    /// </code>
    /// </example>
    public class ScheduleGroup : SfOwningComponentBase
    {
        /// <summary>
        /// Snapshot of the values last reported to the parent. OnParametersSetAsync compares the
        /// incoming parameters against these to decide whether the parent needs to hear about a
        /// change.
        /// </summary>
        private bool allowGroupEdit;
        private bool byDate;
        private bool byGroupID;
        private bool enableCompactView;
        private bool hideNonWorkingDays;
        private string[] resources;

        /// <summary>
        /// Supplied by the schedule through cascading. Initialization tolerates its absence through
        /// the null-conditional call. A change notification, however, casts it to SfBaseComponent
        /// to reach PropertyChanges, so the implementation behind ISchedule must derive from that
        /// class.
        /// </summary>
        [CascadingParameter]
        internal ISchedule Parent { get; set; }

        /// <summary>
        /// Specifies the child content of the component , which can used to render the components's child portions like ScheduleEvents, ScheduleResources and so on.
        /// </summary>
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        /// <summary>
        /// Enables you to drag appointments from one resource group to another resource group.
        /// If you do not specify the `AllowGroupEdit` property, it will use the value from the `AllowDragAndDrop` property by default.
        /// </summary>
        [Parameter]
        public bool AllowGroupEdit { get; set; }

        /// <summary>
        /// Specifies whether to set the group by date or group by resource. If this parameter is `true`, then it sets group by date.
        /// </summary>
        [Parameter]
        public bool ByDate { get; set; }

        /// <summary>
        /// Specifies whether to group the appointments by `Id` (for multiple resources with same name) instead of `GroupId` (for multiple resources with same name).
        /// Property also groups by `groupId`. If property is `true` then it groups by Id.
        /// </summary>
        [Parameter]
        public bool ByGroupID { get; set; } = true;

        /// <summary>
        /// Enables you to display the grouped resources in a compact or non-compact view. If the value is `true`, it displays the resources in a compact view.
        /// </summary>
        [Parameter]
        public bool EnableCompactView { get; set; } = true;

        /// <summary>
        /// Specifies the tooltip content template for grouped resources.
        /// </summary>
        [Parameter]
        public RenderFragment<TemplateContext> HeaderTooltipTemplate { get; set; }

        /// <summary>
        /// If the value is `true`, then it hides the grouped view `non-working days`, This type will work on Day view and Month view resources.
        /// </summary>
        [Parameter]
        public bool HideNonWorkingDays { get; set; }

        /// <summary>
        /// The `Resources` parameter specifies an array of resource names. This property accepts a string array, allowing you to define multiple resources that should be displayed in the `ResourceHeader` when the component is initialized. When a value is bound through this parameter, the corresponding resource will be shown automatically.
        /// </summary>
        [Parameter]
        public string[] Resources { get; set; }

        /// <inheritdoc/>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync().ConfigureAwait(true);
            // The parent receives this instance itself under "ScheduleGroup". The snapshot taken
            // below serves only this component's own change detection.
            Parent?.UpdateChildProperties("ScheduleGroup", this);
            allowGroupEdit = AllowGroupEdit;
            byDate = ByDate;
            byGroupID = ByGroupID;
            enableCompactView = EnableCompactView;
            hideNonWorkingDays = HideNonWorkingDays;
            // The array is kept as given. The later test compares arrays through
            // SfBaseUtils.Equals, while the booleans use plain inequality.
            resources = Resources;
        }

        /// <inheritdoc/>
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync().ConfigureAwait(true);
            // One combined test means several options changed in one render produce one
            // notification. For example, take a snapshot with ByDate false and EnableCompactView
            // true. A render that sets ByDate to true and EnableCompactView to false makes the
            // ByDate test true, so both new values are copied and the parent is notified once. A
            // render with identical values skips the block entirely.
            if (AllowGroupEdit != allowGroupEdit || ByDate != byDate || ByGroupID != byGroupID || EnableCompactView != enableCompactView
                || HideNonWorkingDays != hideNonWorkingDays || !SfBaseUtils.Equals(resources, Resources))
            {
                // The snapshot is refreshed before the await below. A parameter pass that arrives
                // while the parent is still processing therefore compares against the new values
                // and does not report the same change twice.
                allowGroupEdit = AllowGroupEdit;
                byDate = ByDate;
                byGroupID = ByGroupID;
                enableCompactView = EnableCompactView;
                hideNonWorkingDays = HideNonWorkingDays;
                resources = Resources;
                // Writes this instance into the parent's pending PropertyChanges under
                // "ScheduleGroup", so the PropertyChanged call that follows has the grouping entry
                // to work with.
                SfBaseUtils.UpdateDictionary("ScheduleGroup", this, ((SfBaseComponent)Parent).PropertyChanges);
                await Parent.PropertyChanged().ConfigureAwait(true);
            }
        }

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                // References are dropped only on an explicit dispose, after the base class has
                // done its own cleanup. The disposed component then no longer holds the schedule
                // or the caller's fragment.
                Parent = null;
                ChildContent = null;
            }
        }

        /// <inheritdoc/>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Cascades this instance with IsFixed true, so Blazor hands it to descendants once and
            // does not track it for changes. Descendants re-render only through their own
            // parameters, not when this object changes. Sequence numbers 0 to 4 are constants, as
            // Blazor's diffing expects.
            builder.OpenComponent<CascadingValue<ScheduleGroup>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(childBuilder => childBuilder.AddContent(4, ChildContent)));
            builder.CloseComponent();
        }
    }
}
