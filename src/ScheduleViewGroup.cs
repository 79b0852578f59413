/*
 * Supplies the resource grouping settings for the enclosing calendar view. On initialization it
 * attaches itself to the parent ScheduleView under the ScheduleGroup key and snapshots its
 * parameters. When the parent is the current or selected view and sits at the scheduler's view
 * index, it activates that view and stores a Group built from these parameters in the active view
 * options. Later parameter sets are compared with the snapshots, and changes are forwarded to the
 * scheduler the same way ScheduleView forwards its own.
 */
namespace Syncfusion.Blazor.Schedule
{
    using System;
    using System.Collections.Generic;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using System.Threading.Tasks;
    using Syncfusion.Blazor.Internal;
    using Syncfusion.Blazor.Data;
    using Syncfusion.Blazor;
    using Syncfusion.Blazor.Events;
    using Syncfusion.Blazor.Schedule.Internal;

    /// <summary>
    /// The Schedule ScheduleViewGroup control to specify view elements.
    /// </summary>
    public class ScheduleViewGroup : SfDataBoundComponent
    {
        /// <summary>
        /// Snapshots for change detection. HeaderTooltipTemplate has no snapshot, so replacing only
        /// the template reports no change from here.
        /// </summary>
        private bool allowGroupEdit;
        private bool byDate;
        private bool byGroupID;
        private bool enableCompactView;
        private bool hideNonWorkingDays;
        private string[] resources;

        /// <summary>
        /// The enclosing view, used without a null check, so this component only works nested
        /// inside a ScheduleView.
        /// </summary>
        [CascadingParameter]
        private ScheduleView Parent { get; set; }

        /// <summary>
        /// The scheduler, cascaded as ISchedule. It provides CurrentView, ScheduleViews, ViewIndex,
        /// ActiveViewOptions and the notification calls.
        /// </summary>
        [CascadingParameter]
        private ISchedule BaseParent { get; set; }

        /// <summary>
        /// Specifies the child content for rendering.
        /// </summary>
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        /// <summary>
        /// Specifies whether the user can perform drag and drop actions within the group of resources. 
        /// If it is set to false, drag and drop actions will be disabled within the resources 
        /// belonging to the same group.
        /// </summary>
        [Parameter]
        public bool AllowGroupEdit { get; set; }

        /// <summary>
        /// Specifies whether the Schedule should be grouped by Date.
        /// </summary>
        /// <value>By default, the Schedule is not grouped by Date.</value>
        [Parameter]
        public bool ByDate { get; set; }

        /// <summary>
        /// Specifies whether the resources are grouped based on their group ID.
        /// </summary>
        /// <value>The default value is `true`.</value>
        [Parameter]
        public bool ByGroupID { get; set; } = true;

        /// <summary>
        /// Specifies whether the compact view is enabled for grouped resources.
        /// </summary>
        /// <value>The default value is `true`.</value>
        [Parameter]
        public bool EnableCompactView { get; set; } = true;

        /// <summary>
        /// Specify the Header Tooltip template of the Schedule.
        /// </summary>
        [Parameter]
        public RenderFragment<TemplateContext> HeaderTooltipTemplate { get; set; }

        /// <summary>
        /// Specifies whether non-working days should be displayed in the group or not.
        /// </summary>
        [Parameter]
        public bool HideNonWorkingDays { get; set; }

        /// <summary>
        /// Specifies the resource names to be grouped in the Schedule.
        /// </summary>
        [Parameter]
        public string[] Resources { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync().ConfigureAwait(true);
            // Registering first sets the parent's ScheduleViewGroup property before any activation
            // below.
            this.Parent.UpdateChildProperties("ScheduleGroup", this);
            this.allowGroupEdit = this.AllowGroupEdit;
            this.byDate = this.ByDate;
            this.byGroupID = this.ByGroupID;
            this.enableCompactView = this.EnableCompactView;
            this.hideNonWorkingDays = this.HideNonWorkingDays;
            this.resources = this.Resources;
            // Uses the same rule as the view: the parent's Option matches CurrentView or the
            // parent is selected, and its position in ScheduleViews equals ViewIndex after
            // SetViewIndex. The parent skips activation when it has child content, so this check
            // is what activates a view that contains a group.
            if (this.Parent.Option == this.BaseParent.CurrentView || this.Parent.IsSelected) {
                int activeIndex = this.BaseParent.ScheduleViews.IndexOf(this.Parent);
                this.BaseParent.SetViewIndex();
                if (activeIndex == this.BaseParent.ViewIndex) {
                    this.BaseParent.SetActiveView(this.Parent);
                    // The Group is built only here, after SetActiveView. The boolean settings are
                    // copied, so later parameter changes reach the scheduler through
                    // PropertyChanged instead of through this object.
                    this.BaseParent.ActiveViewOptions.Group = new Group() { ByDate = this.ByDate, ByGroupID = this.ByGroupID, AllowGroupEdit = this.AllowGroupEdit, Resources = this.Resources, HeaderTooltipTemplate = this.HeaderTooltipTemplate, EnableCompactView = this.EnableCompactView, HideNonWorkingDays = this.HideNonWorkingDays };
                }
            }

            // Requests a scheduler re-render so the grouping and any new active view take effect.
            await this.BaseParent.CallStateHasChanged().ConfigureAwait(true);
        }

        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync().ConfigureAwait(true);
            // Each result becomes the new snapshot, and differences collect in PropertyChanges for
            // the block below.
            this.allowGroupEdit = NotifyPropertyChanges(nameof(this.AllowGroupEdit), this.AllowGroupEdit, this.allowGroupEdit);
            this.byDate = NotifyPropertyChanges(nameof(this.ByDate), this.ByDate, this.byDate);
            this.byGroupID = NotifyPropertyChanges(nameof(this.ByGroupID), this.ByGroupID, this.byGroupID);
            this.enableCompactView = NotifyPropertyChanges(nameof(this.EnableCompactView), this.EnableCompactView, this.enableCompactView);
            this.hideNonWorkingDays = NotifyPropertyChanges(nameof(this.HideNonWorkingDays), this.HideNonWorkingDays, this.hideNonWorkingDays);
            this.resources = NotifyPropertyChanges(nameof(this.Resources), this.Resources, this.resources);
            // When anything changed, the changes are copied into this group's DirectParameters.
            // The group itself is posted under the same ScheduleViews key the views use, the local
            // list is cleared, and the scheduler is notified.
            if (this.PropertyChanges.Count != 0) {
                foreach (KeyValuePair<string, object> item in this.PropertyChanges)
                {
                    SfBaseUtils.UpdateDictionary(item.Key, item.Value, this.DirectParameters);
                }

                // The cast requires the cascaded ISchedule to also be an SfBaseComponent.
                // Otherwise it throws InvalidCastException.
                SfBaseUtils.UpdateDictionary("ScheduleViews", this, ((SfBaseComponent)this.BaseParent).PropertyChanges);
                this.PropertyChanges.Clear();
                await this.BaseParent.PropertyChanged().ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Releases the parent view, the scheduler reference and child content after the base
        /// cleanup.
        /// </summary>
        internal override void ComponentDispose()
        {
            base.ComponentDispose();
            this.Parent = null;
            this.BaseParent = null;
            this.ChildContent = null;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Cascades this group with IsFixed, so any nested content receives the same instance
            // without change tracking.
            builder.OpenComponent<CascadingValue<ScheduleViewGroup>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(childBuilder => childBuilder.AddContent(4, ChildContent)));
            builder.CloseComponent();
        }
    }
}
