/*
 * Carries one view's time-scale settings into the schedule: whether the scale is on, the length of
 * a major slot in minutes, the number of minor divisions per major slot, and the templates for
 * both kinds of slot cell. On initialization it registers with its cascading view and copies
 * Enable, Interval and SlotCount into private fields. If its view is the current or selected one
 * and sits at the schedule's view index, it also writes a fresh TimeScale into the schedule's
 * active view options. Later parameter passes compare against the copied values and report any
 * difference to the schedule. The component also cascades itself to its child content.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Internal;
using Syncfusion.Blazor.Schedule.Internal;
using System.Threading.Tasks;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents the configuration of a View TimeScale.
    /// </summary>
    public class ScheduleViewTimeScale : SfDataBoundComponent
    {
        /// <summary>
        /// Specifies the enable
        /// </summary>
        private bool enable;

        /// <summary>
        /// Specifies the interval
        /// </summary>
        private int interval;

        /// <summary>
        /// Specifies the slot count
        /// </summary>
        private int slotCount;

        /// <summary>
        /// Gets or sets the reference of the calendar's parent view. [Needs Cascading Parent]
        /// </summary>
        [Microsoft.AspNetCore.Components.CascadingParameter]
        private ScheduleView Parent { get; set; }

        /// <summary>
        /// Gets or sets the reference of the <see cref="SfSchedule{TValue}" />
        /// </summary>
        [Microsoft.AspNetCore.Components.CascadingParameter]
        private ISchedule BaseParent { get; set; }

        /// <summary>
        /// Gets or sets the content of the component.
        /// </summary>
        [Microsoft.AspNetCore.Components.Parameter]
        public RenderFragment ChildContent { get; set; }

        /// <summary>
        /// When set to true, explicitly enables custom drawing on the time scale's major slots.
        /// </summary>
        [Microsoft.AspNetCore.Components.Parameter]
        public bool Enable { get; set; } = true;

        /// <summary>
        /// Gets or sets the time duration in minutes to major time scale slot.
        /// </summary>
        [Microsoft.AspNetCore.Components.Parameter]
        public int Interval { get; set; } = 60;

        /// <summary>
        /// Specifies the number of minor divisions per major slot of a time scale.
        /// </summary>
        [Microsoft.AspNetCore.Components.Parameter]
        public int SlotCount { get; set; } = 2;

        /// <summary>
        /// Gets or sets a template that is applied to major slot cells.
        /// </summary>
        /// <exclude/>
        [Microsoft.AspNetCore.Components.Parameter]
        public RenderFragment<TemplateContext> MajorSlotTemplate { get; set; }

        /// <summary>
        /// Gets or sets a template that is applied to minor slot cells.
        /// </summary>
        /// <exclude/>
        [Microsoft.AspNetCore.Components.Parameter]
        public RenderFragment<TemplateContext> MinorSlotTemplate { get; set; }

        /// <inheritdoc/>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync().ConfigureAwait(true);
            // Both cascading parents are dereferenced with no null check, so this component must
            // be declared inside a schedule view that is itself inside a schedule.
            this.Parent.UpdateChildProperties("TimeScale", this);
            // These copies are the baselines that OnParametersSetAsync compares against. Without
            // them the first comparison would run against false and 0 instead of the declared
            // values.
            this.enable = this.Enable;
            this.interval = this.Interval;
            this.slotCount = this.SlotCount;
            // A time scale under a view that is neither current nor selected stops after
            // registering and leaves the active view options untouched.
            if (this.Parent.Option == this.BaseParent.CurrentView || this.Parent.IsSelected)
            {
                // The index is taken before SetViewIndex runs, and the comparison below reads
                // ViewIndex only after that call. IndexOf returns -1 when the view is not in
                // ScheduleViews.
                var viewIndex = this.BaseParent.ScheduleViews.IndexOf(this.Parent);
                this.BaseParent.SetViewIndex();
                if (viewIndex == this.BaseParent.ViewIndex)
                {
                    this.BaseParent.SetActiveView(this.Parent);
                    // Templates are copied only here. OnParametersSetAsync tracks just Enable,
                    // Interval and SlotCount, so a later template change does not go through the
                    // change path below.
                    this.BaseParent.ActiveViewOptions.TimeScale = new TimeScale
                    {
                        Enable = this.Enable,
                        Interval = this.Interval,
                        SlotCount = this.SlotCount,
                        MajorSlotTemplate = this.MajorSlotTemplate,
                        MinorSlotTemplate = this.MinorSlotTemplate,
                    };
                }
            }

            // A re-render is requested for every time scale, including those whose view was not
            // made active.
            await this.BaseParent.CallStateHasChanged().ConfigureAwait(true);
        }

        /// <inheritdoc/>
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync().ConfigureAwait(true);
            // Each call receives the current parameter and the stored copy, and its return value
            // becomes the new copy. PropertyChanges is then inspected to decide whether anything
            // is reported.
            this.enable = this.NotifyPropertyChanges(nameof(this.Enable), this.Enable, this.enable);
            this.interval = this.NotifyPropertyChanges(nameof(this.Interval), this.Interval, this.interval);
            this.slotCount = this.NotifyPropertyChanges(nameof(this.SlotCount), this.SlotCount, this.slotCount);
            if (this.PropertyChanges.Count != 0)
            {
                foreach (var item in this.PropertyChanges)
                {
                    // Each pending change is copied into DirectParameters before the local list is
                    // cleared.
                    SfBaseUtils.UpdateDictionary(item.Key, item.Value, this.DirectParameters);
                }

                // The whole component is recorded under "ScheduleViews" in the schedule's own
                // change list, so the schedule sees which view child changed rather than single
                // values.
                SfBaseUtils.UpdateDictionary("ScheduleViews", this, this.BaseParent.PropertyChanges);
                // The list is cleared before awaiting the schedule, so the same changes are not
                // reported again on the next parameter pass.
                this.PropertyChanges.Clear();
                await this.BaseParent.PropertyChanged().ConfigureAwait(true);
            }
        }

        /// <inheritdoc/>
        internal override void ComponentDispose()
        {
            base.ComponentDispose();
            // Dropping these references on dispose means any later lifecycle call that reaches
            // Parent or BaseParent would fail.
            this.Parent = null;
            this.BaseParent = null;
            this.ChildContent = null;
        }

        /// <inheritdoc/>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // IsFixed true means Blazor does not track this cascading value for changes.
            // Descendants receive this instance once and keep it.
            builder.OpenComponent<CascadingValue<ScheduleViewTimeScale>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(childBuilder => childBuilder.AddContent(4, this.ChildContent)));
            builder.CloseComponent();
        }
    }
}
