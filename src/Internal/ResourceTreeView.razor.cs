/*
 * Shows the bookable resources as a tree and turns a click on a leaf into a switch of the
 * schedule's active resource group. On initialization it loads the tree from the schedule's
 * resource base, registers itself with the schedule and records the first node marked Selected.
 * Selecting a leaf raises the host's OnActionBegin with a ResourceChange action inside
 * NodeSelecting and stores whether the host cancelled it. The NodeClicked handler then toggles the
 * sidebar and changes the group only when the index differs and that stored flag is false. Group
 * indexes are read back through the captured tree view reference.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using BlazorRenderTreeBuilder = Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Represents a tree view component for displaying resources in the Syncfusion Blazor Schedule.
    /// </summary>
    /// <typeparam name="TValue">The type of the value associated with the resource.</typeparam>
    public class ResourceTreeView<TValue> : ComponentBase
    {
        /// <summary>
        /// The tree's data source. UpdateTreeData replaces it when the resource base yields a
        /// different top-level count or, in adaptive UI, a different selection.
        /// </summary>
        private List<ResourceDetails> resourceTreedata = new List<ResourceDetails>();

        private Navigations.SfTreeView<ResourceDetails> TreeviewObj;

        /// <summary>
        /// Carries the host's cancel answer from ResourceSelecting to ResourceClicked. It is set
        /// only when a leaf is selected and an OnActionBegin handler exists; otherwise it keeps its
        /// previous value, which is false at start.
        /// </summary>
        private bool isCancel;

        /// <summary>
        /// A single-element array holding the selected ResourceId, passed to the tree's
        /// SelectedNodes. It stays null when no node is marked Selected.
        /// </summary>
        private string[] selectedNode;

        [CascadingParameter]
        private SfSchedule<TValue> Parent { get; set; }

        protected override async Task OnInitializedAsync()
        {
            resourceTreedata = Parent.ResourceBase.ResourceTree();
            Parent.SetResourceTreeInstance(this);
            InitializeSelectedNode(resourceTreedata);
            await base.OnInitializedAsync();
        }

        private void InitializeSelectedNode(List<ResourceDetails> treeData)
        {
            var selectedResource = FindSelectedNode(treeData);
            if (selectedResource != null)
            {
                selectedNode = [selectedResource.ResourceId];
            }
        }

        /// <summary>
        /// Searches depth first, parents before their children, and the first match wins. If a
        /// parent and one of its children are both Selected, the parent is returned.
        /// </summary>
        private ResourceDetails FindSelectedNode(List<ResourceDetails> treeData)
        {
            foreach (var node in treeData)
            {
                if (node.Selected)
                {
                    return node;
                }
                if (node.ResourceChild != null)
                {
                    var selectedNode = FindSelectedNode(node.ResourceChild);
                    if (selectedNode != null)
                    {
                        return selectedNode;
                    }
                }
            }
            return null;
        }

        internal void UpdateTreeData()
        {
            var updatedTreeData = Parent.ResourceBase.ResourceTree();
            // Compares only the number of top-level nodes. For example, 3 old nodes and 4 new ones
            // replaces the data.
            if (resourceTreedata.Count != updatedTreeData.Count)
            {
                resourceTreedata = updatedTreeData;
            }
            // Compares array references, so this branch runs whenever the stored array is not the
            // very instance the tree view holds. It needs TreeviewObj, which is captured only
            // after the tree view has rendered.
            if (Parent.EnableAdaptiveUI && (selectedNode != TreeviewObj.SelectedNodes))
            {
                resourceTreedata = updatedTreeData;
                var selectedResource = FindSelectedNode(updatedTreeData);
                if (selectedResource != null)
                {
                    selectedNode = [selectedResource.ResourceId];
                }
            }
        }

        private async Task ResourceSelecting(Navigations.NodeSelectEventArgs args)
        {
            // Nodes with children are ignored; only leaves lead to a group change.
            if (!args.NodeData.HasChildren)
            {
                int groupIndex = GetGroupIndex(args.NodeData.Id);
                if (Parent.Delegates?.OnActionBegin.HasDelegate == true)
                {
                    var eventArgs = new ActionEventArgs<TValue>
                    {
                        Cancel = false,
                        GroupIndex = groupIndex,
                        ActionType = ActionType.ResourceChange
                    };
                    await Parent.Delegates.OnActionBegin.InvokeAsync(eventArgs);
                    // The host's answer cancels the tree's node selection and is also kept for
                    // ResourceClicked.
                    args.Cancel = isCancel = eventArgs.Cancel;
                }
            }
        }

        private async Task ResourceClicked(Navigations.NodeClickEventArgs args)
        {
            if (!args.NodeData.HasChildren)
            {
                int groupIndex = GetGroupIndex(args.NodeData.Id);
                // Toggles the sidebar on every leaf click, whether or not the group changes.
                Parent.ResourceSidebarRef.Toggle();
                // Clicking the group that is already active, or a pick the host cancelled, only
                // re-renders the schedule.
                if ((Parent.UIStateValues.GroupIndex != groupIndex) && !isCancel)
                {
                    // Clears the active cell and marks the change as user-made before the schedule
                    // switches to the new group.
                    Parent.ActiveCellData = null;
                    Parent.IsUserInitiated = true;
                    await Parent.ChangeResource(groupIndex);
                }
                else
                {
                    await Parent.CallStateHasChanged();
                }
            }
        }

        private int GetGroupIndex(string nodeDataId)
        {
            // GetTreeData returns the node data for this id. The GroupIndex field of the first
            // entry is converted to int; for example, a stored 2 yields group 2.
            List<ResourceDetails> resourceData = this.TreeviewObj?.GetTreeData(nodeDataId);
            return Convert.ToInt32(Parent.GetObject("GroupIndex", resourceData[0]));
        }

        protected override void BuildRenderTree(BlazorRenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "e-resource-tree");
            __builder.OpenComponent<Navigations.SfTreeView<ResourceDetails>>(2);
            __builder.AddComponentParameter(3, "CssClass", RuntimeHelpers.TypeCheck(Parent.CssClass));
            __builder.AddComponentParameter(4, "SelectedNodes", RuntimeHelpers.TypeCheck(selectedNode));
            __builder.AddComponentParameter(5, "EnableRtl", RuntimeHelpers.TypeCheck(Parent.EnableRtl));
            __builder.AddAttribute(6, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                __builder2.OpenComponent<Navigations.TreeViewTemplates<ResourceDetails>>(7);
                __builder2.AddAttribute(8, "NodeTemplate", (Microsoft.AspNetCore.Components.RenderFragment<ResourceDetails>)((context) => (__builder3) =>
                {
                    // Without a resource header template, the node shows only its ResourceName.
                    if (Parent.ScheduleTemplates.ResourceHeaderTemplate == null)
                    {
                        __builder3.OpenElement(9, "div");
                        __builder3.AddContent(10, context.ResourceName);
                        __builder3.CloseElement();
                        return;
                    }
                    TemplateContext templateContext = new()
                    {
                        ResourceData = context.ResourceData,
                        Resource = Parent.ResourceBase?.ResourceCollection[context.Index]
                    };
                    __builder3.AddContent(11, Parent.ScheduleTemplates.ResourceHeaderTemplate(templateContext));
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(12, "\r\n        ");
                __builder2.OpenComponent<Navigations.TreeViewFieldsSettings<ResourceDetails>>(13);
                __builder2.AddComponentParameter(14, "Id", "ResourceId");
                __builder2.AddComponentParameter(15, "DataSource", resourceTreedata);
                __builder2.AddComponentParameter(16, "Text", "ResourceName");
                __builder2.AddComponentParameter(17, "Child", "ResourceChild");
                __builder2.AddComponentParameter(18, "Selected", "Selected");
                __builder2.AddComponentParameter(19, "Expanded", "Expanded");
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(20, "\r\n        ");
                __builder2.OpenComponent<Navigations.TreeViewEvents<ResourceDetails>>(21);
                __builder2.AddComponentParameter(22, "NodeClicked", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Navigations.NodeClickEventArgs>(this, ResourceClicked));
                __builder2.AddComponentParameter(23, "NodeSelecting", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Navigations.NodeSelectEventArgs>(this, ResourceSelecting));
                __builder2.CloseComponent();
            }
            ));
            // The captured reference that GetGroupIndex and UpdateTreeData use. It is null until
            // the first render completes.
            __builder.AddComponentReferenceCapture(24, __value => { TreeviewObj = (Navigations.SfTreeView<ResourceDetails>)__value; });
            __builder.CloseComponent();
            __builder.CloseElement();
        }
    }
}
