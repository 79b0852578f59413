/*
 * Renders one table cell that hosts the appointments of a column, in either a vertical or a
 * horizontal layout. OnParametersSetAsync first writes data attributes from ColumnData into a
 * dictionary that BuildRenderTree spreads onto the cell, so the column's date in milliseconds and,
 * when set, its group index appear in the markup. Rendering combines the cascaded parent's
 * active-view time-scale flag with AppType and ClassName to decide whether VerticalEvents children
 * are emitted. Each child gets one appointment plus the total size of the collection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Internal;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Represents a wrapper for events in vertical and horizontal view using `EventWrapper` component.
    /// </summary>
    /// <include file='../Api/XmlDocs/EventWrapper.xml' path='docs/eventwrapper/*'/>
    public partial class EventWrapper<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicProperties)] TValue> : ComponentBase
    {
        /// <summary>
        /// Defines the Parent.
        /// </summary>
        /// <include file='../Api/XmlDocs/EventWrapper.xml' path='docs/parent/*'/>
        [CascadingParameter]
        public SfSchedule<TValue> Parent { get; set; }

        /// <summary>
        /// Gets or sets the class name.
        /// </summary>
        /// <include file='../Api/XmlDocs/EventWrapper.xml' path='docs/classname/*'/>
        [Parameter]
        public string ClassName { get; set; }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <include file='../Api/XmlDocs/EventWrapper.xml' path='docs/apptype/*'/>
        [Parameter]
        public string AppType { get; set; }

        /// <summary>
        /// Gets or sets the index.
        /// </summary>
        /// <include file='../Api/XmlDocs/EventWrapper.xml' path='docs/index/*'/>
        [Parameter]
        public string Index { get; set; }

        /// <summary>
        /// Gets or sets the col index.
        /// </summary>
        /// <include file='../Api/XmlDocs/EventWrapper.xml' path='docs/colindex/*'/>
        [Parameter]
        public string ColIndex { get; set; }

        /// <summary>
        /// Gets or sets the column data.
        /// </summary>
        /// <include file='../Api/XmlDocs/EventWrapper.xml' path='docs/columndata/*'/>
        [Parameter]
        public CellData ColumnData { get; set; }

        /// <summary>
        /// Defines the Collections.
        /// </summary>
        /// <include file='../Api/XmlDocs/EventWrapper.xml' path='docs/collections/*'/>
        [Parameter]
        public List<AppointmentData<TValue>> Collections { get; set; }

        /// <summary>
        /// Kept across parameter sets; nothing here removes a key, so a data-group-index written
        /// once remains in the dictionary even if a later ColumnData has a null GroupIndex.
        /// </summary>
        private IDictionary<string, object> attributes { get; set; } = new Dictionary<string, object>();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "td");
            builder.AddAttribute(1, "class", this.ClassName);
            builder.AddMultipleAttributes(2, this.attributes);
            // Vertical layout emits events only with the time scale on; the inner div's id ends in
            // Index, e.g. Index "3" gives e-appointment-wrapper-3. With the time scale off, a
            // vertical wrapper is an empty cell.
            if (this.Parent.ActiveViewOptions.TimeScale.Enable && this.AppType == "vertical")
            {
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "id", "e-appointment-wrapper-" + this.Index);
                builder.AddAttribute(5, "class", "e-appointment-wrapper");
                foreach (AppointmentData<TValue> eventData in this.Collections)
                {
                    builder.OpenComponent<VerticalEvents<TValue>>(6);
                    builder.AddAttribute(7, "AppType", this.AppType);
                    builder.AddAttribute(8, "Data", eventData);
                    builder.AddAttribute(9, "ClassName", this.ClassName);
                    // Length is the size of the whole collection, the same value for every child,
                    // not the child's position.
                    builder.AddAttribute(10, "Length", this.Collections.Count);
                    builder.CloseComponent();
                }

                builder.CloseElement();
            }

            if (this.AppType == "horizontal")
            {
                // Horizontal appointments render unless this is the all-day wrapper with the time
                // scale off; then the cell stays empty. DatesHeader uses exactly that class, so
                // its all-day events show only when TimeScale.Enable is true.
                if (this.Parent.ActiveViewOptions.TimeScale.Enable || this.ClassName != "e-all-day-appointment-wrapper")
                {
                    foreach (AppointmentData<TValue> eventData in this.Collections)
                    {
                        builder.OpenComponent<VerticalEvents<TValue>>(11);
                        // Reading .Value throws if ColumnData.Date is null, so horizontal wrappers
                        // with events need a dated column.
                        builder.AddAttribute(12, "CellDate", this.ColumnData.Date.Value);
                        builder.AddAttribute(13, "AppType", this.AppType);
                        builder.AddAttribute(14, "Data", eventData);
                        builder.AddAttribute(15, "Index", this.Index);
                        builder.AddAttribute(16, "ColIndex", this.ColIndex);
                        builder.AddAttribute(17, "ClassName", this.ClassName);
                        builder.AddAttribute(18, "Length", this.Collections.Count);
                        builder.CloseComponent();
                    }
                }
            }

            builder.CloseElement();
        }

        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            // The cast from the nullable Date throws on null, so every wrapper needs a dated
            // ColumnData before it renders; the key is refreshed on every parameter set so a
            // reused cell tracks its new date.
            ScheduleUtils.AddOrUpdateItem(this.attributes, "data-date", ScheduleUtils.GetMilliSeconds((DateTime)this.ColumnData.Date).ToString());
            // Group index is written only for grouped columns.
            if (this.ColumnData.GroupIndex != null)
            {
                ScheduleUtils.AddOrUpdateItem(this.attributes, "data-group-index", this.ColumnData.GroupIndex.ToString());
            }
        }
    }
}
