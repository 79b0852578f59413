// Stand-in for the maker's tree view library: the field settings, templates and events placed
// inside a tree view, and the node event arguments.
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Navigations
{
    // Gives the data and the names of the node fields.
    public class TreeViewFieldsSettings<TValue> : ComponentBase
    {
        [CascadingParameter]
        private SfTreeView<TValue> Parent { get; set; }

        /// <summary>
        /// Only the data and five field names are taken here, while the library's field settings
        /// also map further fields such as ParentID and HasChildren.
        /// </summary>
        [Parameter]
        public IEnumerable<TValue> DataSource { get; set; }

        [Parameter]
        public string Id { get; set; }

        [Parameter]
        public string Text { get; set; }

        [Parameter]
        public string Child { get; set; }

        [Parameter]
        public string Expanded { get; set; }

        [Parameter]
        public string Selected { get; set; }

        protected override void OnInitialized()
        {
            if (Parent != null)
            {
                Parent.fields = this;
            }
        }
    }

    public class TreeViewTemplates<TValue> : ComponentBase
    {
        [CascadingParameter]
        private SfTreeView<TValue> Parent { get; set; }

        [Parameter]
        public RenderFragment<TValue> NodeTemplate { get; set; }

        protected override void OnInitialized()
        {
            if (Parent != null)
            {
                Parent.templates = this;
            }
        }
    }

    public class TreeViewEvents<TValue> : ComponentBase
    {
        [CascadingParameter]
        private SfTreeView<TValue> Parent { get; set; }

        [Parameter]
        public EventCallback<NodeClickEventArgs> NodeClicked { get; set; }

        [Parameter]
        public EventCallback<NodeSelectEventArgs> NodeSelecting { get; set; }

        protected override void OnInitialized()
        {
            if (Parent != null)
            {
                Parent.events = this;
            }
        }
    }

    public class NodeData
    {
        public string Id { get; set; }

        public string Text { get; set; }

        public bool HasChildren { get; set; }
    }

    public class NodeSelectEventArgs
    {
        public bool Cancel { get; set; }

        public NodeData NodeData { get; set; }
    }

    public class NodeClickEventArgs
    {
        public NodeData NodeData { get; set; }
    }
}
