/*
 * Shows the schedule's resources as a tree and turns a click on a leaf node into a change of the
 * schedule's active resource group. On initialization it loads the tree data from
 * ResourceBase.ResourceTree and registers itself on the parent so UpdateTreeData can be called
 * later. Selecting a leaf raises the schedule's OnActionBegin with ActionType.ResourceChange and
 * records in isCancel whether a handler cancelled. The click handler reads that flag, toggles the
 * sidebar, and unless the group is unchanged or was cancelled, clears ActiveCellData and calls
 * OnResourceClick. A captured tree reference maps node ids back to group indices.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Navigations;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Generic only so it can receive the cascaded SfSchedule&lt;TValue&gt; and build
    /// ActionEventArgs&lt;TValue&gt;.
    /// </summary>
    public class ResourceTreeView<TValue> : ComponentBase
    {
        #region Parameter
        /// <summary>
        /// Adding cascading parameter in SfSchedule
        /// </summary>
        [CascadingParameter]
        private SfSchedule<TValue> Parent { get; set; }
        #endregion
        #region Private Members
        /// <summary>
        /// Set by the reference capture during rendering, so it stays null until the tree has
        /// rendered once.
        /// </summary>
        private SfTreeView<ResourceDetails> TreeviewObj;
        // Is used to identify the action begin cancel is called.
        private bool isCancel;
        /// <summary>
        /// Starts empty and is replaced on initialization; UpdateTreeData compares against its
        /// Count.
        /// </summary>
        private List<ResourceDetails> resourceTreedata = new List<ResourceDetails>();
        #endregion
        #region Overridden Methods
        /// <summary>
        /// Initialize resource tree view component
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Parent.ResourceBase is dereferenced without a null check, so resources must already
            // be set up when this component initializes.
            resourceTreedata = Parent.ResourceBase.ResourceTree();
            // Registers this instance with the schedule so it can call UpdateTreeData when
            // resources change.
            Parent.SetResourceTreeInstance(this);
            await base.OnInitializedAsync();
        }
        /// <summary>
        /// Update tree data
        /// </summary>
        internal void UpdateTreeData()
        {
            List<ResourceDetails> data = Parent.ResourceBase.ResourceTree();
            // The list is replaced only when the node count differs: going from 4 nodes to 5 swaps
            // in the new list, but 4 nodes with changed content keep the old list.
            if (resourceTreedata.Count != data.Count)
            {
                resourceTreedata = data;
            }
        }
        #endregion
        #region Private Method
        // Method fires when ResourceSelecting.
        private async Task ResourceSelecting(NodeSelectEventArgs args)
        {
            // Only leaf nodes stand for a resource group; parent nodes are ignored here and in
            // ResourceClicked.
            if (!args.NodeData.HasChildren)
            {
                int groupIndex = GetGroupIndex(args.NodeData.Id);
                // The "== true" comparison covers a null Delegates object. Without a handler,
                // isCancel is not written and keeps its previous value.
                if (Parent.Delegates?.OnActionBegin.HasDelegate == true)
                {
                    var eventArgs = new ActionEventArgs<TValue>()
                    {
                        Cancel = false,
                        GroupIndex = groupIndex,
                        ActionType = ActionType.ResourceChange,
                    };
                    await Parent.Delegates.OnActionBegin.InvokeAsync(eventArgs);
                    // One assignment both stops the tree's own selection and records the cancel
                    // for the click handler.
                    args.Cancel = isCancel = eventArgs.Cancel;
                }
            }
        }
        private async Task ResourceClicked(NodeClickEventArgs args)
        {
            if (!args.NodeData.HasChildren)
            {
                int groupIndex = GetGroupIndex(args.NodeData.Id);
                // The sidebar is toggled on every leaf click, whether or not the change was
                // cancelled.
                Parent.ResourceSidebarRef.Toggle();
                // When the same group is clicked again or the change was cancelled, the schedule
                // only re-renders and does not switch resources.
                if (Parent.UIStateValues.GroupIndex == groupIndex || isCancel)
                {
                    await Parent.CallStateHasChanged();
                }
                else
                {
                    // The active cell is cleared before switching, so no cell from the old group
                    // stays selected.
                    Parent.ActiveCellData = null;
                    await Parent.OnResourceClick(groupIndex);
                }
            }
        }
        private int GetGroupIndex(string nodeDataId)
        {
            // GetTreeData returns a list for the id, and only its first entry is used to find the
            // group.
            List<ResourceDetails> nodeData = TreeviewObj?.GetTreeData(nodeDataId);
            // The GroupIndex property is read by name through GetObject and converted to an int.
            return Convert.ToInt32(Parent.GetObject("GroupIndex", nodeData[0]));
        }
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "e-resource-tree");
            __builder.OpenComponent<SfTreeView<ResourceDetails>>(2);
            __builder.AddComponentParameter(3, "CssClass", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Parent.CssClass));
            __builder.AddComponentParameter(4, "EnableRtl", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(Parent.EnableRtl));
            __builder.AddAttribute(5, "ChildContent", (RenderFragment)((__builder2) => {
                __builder2.OpenComponent<TreeViewTemplates<ResourceDetails>>(6);
                // Without a ResourceHeaderTemplate, each node shows ResourceName in a plain div.
                __builder2.AddAttribute(7, "NodeTemplate", (RenderFragment<ResourceDetails>)((context) => (__builder3) => {
                    if (Parent.ScheduleTemplates.ResourceHeaderTemplate == null)
                    {
                        __builder3.OpenElement(8, "div");
                        __builder3.AddContent(9, context.ResourceName);
                        __builder3.CloseElement();
                    }
                    else
                    {
                        // The template receives the node's resource data plus the resource level
                        // definition taken from ResourceCollection at the node's Index.
                        var templateContext = new TemplateContext()
                        {
                            ResourceData = context.ResourceData,
                            Resource = Parent.ResourceBase?.ResourceCollection[context.Index],
                        };
                        __builder3.AddContent(10, Parent.ScheduleTemplates.ResourceHeaderTemplate(templateContext));
                    }
                }));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(11, "\r\n        ");
                __builder2.OpenComponent<TreeViewFieldsSettings<ResourceDetails>>(12);
                // These strings are ResourceDetails property names, which tell the tree where to
                // find each node's id, text, children, and selected and expanded state.
                __builder2.AddComponentParameter(13, "Id", "ResourceId");
                __builder2.AddComponentParameter(14, "DataSource", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Collections.Generic.IEnumerable<Syncfusion.Blazor.Schedule.ResourceDetails>>(resourceTreedata));
                __builder2.AddComponentParameter(15, "Text", "ResourceName");
                __builder2.AddComponentParameter(16, "Child", "ResourceChild");
                __builder2.AddComponentParameter(17, "Selected", "Selected");
                __builder2.AddComponentParameter(18, "Expanded", "Expanded");
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(19, "\r\n        ");
                __builder2.OpenComponent<TreeViewEvents<ResourceDetails>>(20);
                // Clicks go to ResourceClicked, which reads the isCancel value set by
                // ResourceSelecting.
                __builder2.AddComponentParameter(21, "NodeClicked", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Syncfusion.Blazor.Navigations.NodeClickEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.NodeClickEventArgs>((object)this, System.Threading.Tasks.Task (Syncfusion.Blazor.Navigations.NodeClickEventArgs __value) =>     ResourceClicked(__value))));
                __builder2.AddComponentParameter(22, "NodeSelecting", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Syncfusion.Blazor.Navigations.NodeSelectEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.NodeSelectEventArgs>((object)this, System.Threading.Tasks.Task (Syncfusion.Blazor.Navigations.NodeSelectEventArgs __value) =>     ResourceSelecting(__value))));
                __builder2.CloseComponent();
            }));
            // Keeps the rendered tree so GetGroupIndex can call GetTreeData on it.
            __builder.AddComponentReferenceCapture(23, (__value) => {
                TreeviewObj = (Syncfusion.Blazor.Navigations.SfTreeView<ResourceDetails>)__value;
            });
            __builder.CloseComponent();
            __builder.CloseElement();
        }
        #endregion
    }
}
