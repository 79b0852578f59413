/*
 * Holds the browser-visible server name for agent tools and collects the tool components declared
 * inside it. Tools join through UpdateChildProperty and leave through RemoveChildProperty. Both
 * calls set HasUnresolvedChanges, and only MarkResolved clears it. On initialization the component
 * registers with the schedule under "WebMcpSettings". Both initialization and any later change to
 * Name set the schedule's HasWebMcpToolChanges flag.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Configures global WebMCP registration settings for Schedule.
    /// </summary>
    public class ScheduleWebMcpSettings : SfDataBoundComponent
    {
        /// <summary>
        /// This holds the last Name seen, so OnParametersSet raises the schedule flag only when the
        /// name actually differs.
        /// </summary>
        private string _lastName = string.Empty;

        /// <summary>
        /// Gets or sets the reference of the component under which the current component is declared.[Needs Cascading Parent]
        /// </summary>
        [CascadingParameter]
        private ISchedule Parent { get; set; }

        /// <summary>
        /// Gets or sets a value to add the properties of the custom tools.
        /// </summary>
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        /// <summary>
        /// Gets or sets the browser-visible WebMCP server name.
        /// </summary>
        [Parameter]
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Tools appear in the order they last registered. There is at most one entry per tool
        /// instance.
        /// </summary>
        internal List<ScheduleWebMcpTool> Tools { get; } = new List<ScheduleWebMcpTool>();

        /// <summary>
        /// This starts true, so the settings count as unresolved until MarkResolved is called the
        /// first time.
        /// </summary>
        internal bool HasUnresolvedChanges { get; set; } = true;

        internal int UpdateChildProperty(ScheduleWebMcpTool value)
        {
            // Remove then Add keeps a single entry and moves it to the end. For example, with [A,
            // B], re-registering A gives [B, A] and returns 1.
            this.Tools.Remove(value);
            this.Tools.Add(value);
            this.HasUnresolvedChanges = true;
            return this.Tools.Count - 1;
        }

        internal void RemoveChildProperty(ScheduleWebMcpTool value)
        {
            // A null tool is ignored and leaves the flag unchanged.
            if (value == null)
            {
                return;
            }

            // The flag is raised only when the tool was actually in the list, so removing an
            // unknown tool changes nothing.
            if (this.Tools.Remove(value))
            {
                this.HasUnresolvedChanges = true;
            }
        }

        internal void MarkResolved()
        {
            this.HasUnresolvedChanges = false;
        }

        /// <inheritdoc/>
        protected override async System.Threading.Tasks.Task OnInitializedAsync()
        {
            await base.OnInitializedAsync().ConfigureAwait(true);

            this._lastName = this.Name;

            // Without a cascading schedule the settings still collect tools, but they are never
            // registered with a schedule and never raise its flag.
            if (this.Parent != null)
            {
                this.Parent.UpdateChildProperties("WebMcpSettings", this);
                this.Parent.HasWebMcpToolChanges = true;
            }
        }

        /// <inheritdoc/>
        protected override void OnParametersSet()
        {
            base.OnParametersSet();

            // The comparison is ordinal and case-sensitive, so "Cal" and "cal" count as a change.
            // An identical name returns without touching the schedule.
            if (string.Equals(this.Name, this._lastName, System.StringComparison.Ordinal))
            {
                return;
            }

            this._lastName = this.Name;

            if (this.Parent != null)
            {
                this.Parent.HasWebMcpToolChanges = true;
            }
        }

        /// <inheritdoc/>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // This cascade is how nested tools receive this instance as their ParentSettings.
            builder.OpenComponent<CascadingValue<ScheduleWebMcpSettings>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(childBuilder => childBuilder.AddContent(4, this.ChildContent)));
            builder.CloseComponent();
        }
    }
}
