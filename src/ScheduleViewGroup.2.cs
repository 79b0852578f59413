using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Internal;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents the ScheduleGroup settings.
    /// </summary>
    public class ScheduleViewGroup : SfDataBoundComponent
    {
    private bool allowGroupEdit;
    private bool byDate;
    private bool byGroupID;
    private bool enableCompactView;
    private bool hideNonWorkingDays;
    private string[] resources;

    /// <summary>
    /// Specifies the child component of Sf Schedule block for updating group properties using custom tags in Razor files.
    /// </summary>
    [Parameter]
    public RenderFragment ChildContent { get; set; }

    [CascadingParameter]
    private ScheduleView Parent { get; set; }

    [CascadingParameter]
    private ISchedule BaseParent { get; set; }


    /// <summary>
    /// If it is set to false, then the resource group editors will be disabled.
    /// </summary>
    /// <default>false</default>
    [Parameter]
    public bool AllowGroupEdit { get; set; }

    /// <summary>
    /// If it set to true, then the `Day` views will be ordered first followed by `Resource` views and vice-versa.
    /// </summary>
    /// <default>false</default>
    [Parameter]
    public bool ByDate { get; set; }

    /// <summary>
    /// Specifies whether the resources are grouped by their group ID.
    /// </summary>
    /// <default>true</default>
    [Parameter]
    public bool ByGroupID { get; set; } = true;

    /// <summary>
    /// Allows to change content of the group header tooltip.
    /// </summary>
    [Parameter]
    public RenderFragment<TemplateContext> HeaderTooltipTemplate { get; set; }

    /// <summary>
    /// Specifies whether the Scheduler should display only working days in the view.
    /// </summary>
    /// <default>false</default>
    [Parameter]
    public bool HideNonWorkingDays { get; set; }

    /// <summary>
    /// Represents the resources of the designated view.
    /// </summary>
    [Parameter]
    public string[] Resources { get; set; }

    /// <summary>
    /// If it is set to true, multiple resource headers will be rendered per resource in each level, otherwise all resource headers will appear in a single row.
    /// </summary>
    /// <default>true</default>
    [Parameter]
    public bool EnableCompactView { get; set; } = true;

    /// <inheritdoc/>
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        Parent.UpdateChildProperties("ScheduleGroup", this);
        allowGroupEdit = AllowGroupEdit;
        byDate = ByDate;
        byGroupID = ByGroupID;
        enableCompactView = EnableCompactView;
        hideNonWorkingDays = HideNonWorkingDays;
        resources = Resources;
        if (Parent.Option == BaseParent.CurrentView || Parent.IsSelected)
        {
            int oldIndex = BaseParent.ScheduleViews.IndexOf(Parent);
            BaseParent.SetViewIndex();
            if (oldIndex == BaseParent.ViewIndex)
            {
                BaseParent.SetActiveView(Parent);
                BaseParent.ActiveViewOptions.Group = new Internal.Group
                {
                    ByDate = ByDate,
                    ByGroupID = ByGroupID,
                    AllowGroupEdit = AllowGroupEdit,
                    Resources = Resources,
                    HeaderTooltipTemplate = HeaderTooltipTemplate,
                    EnableCompactView = EnableCompactView,
                    HideNonWorkingDays = HideNonWorkingDays
                };
            }
        }

        await BaseParent.CallStateHasChanged();
    }

    /// <inheritdoc/>
    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();
        allowGroupEdit = NotifyPropertyChanges(nameof(this.AllowGroupEdit), this.AllowGroupEdit, allowGroupEdit);
        byDate = NotifyPropertyChanges(nameof(this.ByDate), this.ByDate, byDate);
        byGroupID = NotifyPropertyChanges(nameof(this.ByGroupID), this.ByGroupID, byGroupID);
        enableCompactView = NotifyPropertyChanges(nameof(this.EnableCompactView), this.EnableCompactView, enableCompactView);
        hideNonWorkingDays = NotifyPropertyChanges(nameof(this.HideNonWorkingDays), this.HideNonWorkingDays, hideNonWorkingDays);
        resources = NotifyPropertyChanges(nameof(this.Resources), this.Resources, resources);
        if (PropertyChanges.Count > 0)
        {
            foreach (System.Collections.Generic.KeyValuePair<string, object> keyValue in PropertyChanges)
            {
                Syncfusion.Blazor.Internal.SfBaseUtils.UpdateDictionary(keyValue.Key, keyValue.Value, DirectParameters);
            }

            Syncfusion.Blazor.Internal.SfBaseUtils.UpdateDictionary(nameof(BaseParent.ScheduleViews), this, ((SfBaseComponent)BaseParent).PropertyChanges);
            PropertyChanges.Clear();
            await BaseParent.PropertyChanged();
        }
    }

    /// <inheritdoc/>
    internal override void ComponentDispose()
    {
       base.ComponentDispose();
       Parent = null;
       BaseParent = null;
       ChildContent = null;
    }

    /// <inheritdoc/>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CascadingValue<ScheduleViewGroup>>(0);
        builder.AddAttribute(1, "Value", this);
        builder.AddAttribute(2, "IsFixed", true);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(childBuilder => childBuilder.AddContent(4, ChildContent)));
        builder.CloseComponent();
    }
    }
}
