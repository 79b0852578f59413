using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Internal;
#nullable disable

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents the time scale settings of the Blazor Scheduler.
    /// </summary>
    public class ScheduleViewTimeScale : SfDataBoundComponent
    {
        /// <summary>
        /// Gets or sets a value indicating whether to allow or deny time scale rendering.
        /// </summary>
        [Parameter]
        public bool Enable { get; set; } = true;

        /// <summary>
        /// Gets or sets the time interval for time scale. By default, each major slot represents 60 minutes with two minor slots of 30 minutes each.
        /// </summary>
        [Parameter]
        public int Interval { get; set; } = 60;

        /// <summary>
        /// Gets or sets the minor slot count.
        /// </summary>
        [Parameter]
        public int SlotCount { get; set; } = 2;

        /// <summary>
        /// Gets or sets the content that will be embedded to the Scheduler.
        /// </summary>
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        /// <summary>
        /// Gets or sets the major slot template.
        /// </summary>
        [Parameter]
        public RenderFragment<TemplateContext> MajorSlotTemplate { get; set; }

        /// <summary>
        /// Gets or sets the minor slot template.
        /// </summary>
        [Parameter]
        public RenderFragment<TemplateContext> MinorSlotTemplate { get; set; }

        private bool enable;
        private int interval;
        private int slotCount;
        [CascadingParameter]
        private ScheduleView Parent { get; set; }
        [CascadingParameter]
        private ISchedule BaseParent { get; set; }

        protected async override Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            Parent.UpdateChildProperties("TimeScale", this);
            enable = Enable;
            interval = Interval;
            slotCount = SlotCount;
            if (Parent.Option == BaseParent.CurrentView || Parent.IsSelected)
            {
                int i = BaseParent.ScheduleViews.IndexOf(Parent);
                BaseParent.SetViewIndex();
                if (i == BaseParent.ViewIndex)
                {
                    BaseParent.SetActiveView(Parent);
                    BaseParent.ActiveViewOptions.TimeScale = new Syncfusion.Blazor.Schedule.Internal.TimeScale() { Enable = Enable, Interval = Interval, SlotCount = SlotCount, MajorSlotTemplate = MajorSlotTemplate, MinorSlotTemplate = MinorSlotTemplate };
                }
            }
            await BaseParent.CallStateHasChanged();
        }

        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            enable = NotifyPropertyChanges<bool>(nameof(Enable), Enable, enable);
            interval = NotifyPropertyChanges<int>(nameof(Interval), Interval, interval);
            slotCount = NotifyPropertyChanges<int>(nameof(SlotCount), SlotCount, slotCount);
            if (PropertyChanges.Count > 0)
            {
                foreach (var change in PropertyChanges)
                {
                    SfBaseUtils.UpdateDictionary(change.Key, change.Value, DirectParameters);
                }
                SfBaseUtils.UpdateDictionary("ScheduleViews", this, ((SfBaseComponent)BaseParent).PropertyChanges);
                PropertyChanges.Clear();
                await BaseParent.PropertyChanged();
            }
        }

        /// <summary>
        /// Releases the resources used by this ScheduleViewTimeScale component.
        /// </summary>
        /// <remarks>This method is called when the ScheduleViewTimeScale component is being removed from the UI. </remarks>
        internal override void ComponentDispose()
        {
            base.ComponentDispose();
            Parent = null;
            BaseParent = null;
            ChildContent = null;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<ScheduleViewTimeScale>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(childBuilder => childBuilder.AddContent(4, ChildContent)));
            builder.CloseComponent();
        }
    }
}
