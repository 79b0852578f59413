/*
 * Renders the schedule's date header as one table: a column group sized from the last header
 * level, a head row of all-day appointment wrappers, one body row per header level and a final
 * all-day row. OnParametersSetAsync builds lastLevel from the deepest row of ColLevels each time a
 * different list instance arrives, and tags each of its cells as an all-day cell. BuildRenderTree
 * then uses lastLevel for the column group, the wrappers and the all-day row, so it depends on
 * that hook having set lastLevel. AllDayCollection is read by the same index as lastLevel, one
 * appointment list per column.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Represents a date header for schedule using `DatesHeader` component.
    /// </summary>
    public partial class DatesHeader<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicProperties)] TValue> : ComponentBase
    {
        /// <summary>
        /// Defines the ColLevels as List.
        /// </summary>
        /// <include file='../Api/XmlDocs/DatesHeader.xml' path='docs/datesheader/*'/>
        [Parameter]
        public List<List<CellData>> ColLevels { get; set; }

        /// <summary>
        /// Last ColLevels instance seen, compared by reference, so lastLevel is rebuilt only when
        /// the parent passes a different list object; edits inside the same list are not picked up.
        /// </summary>
        private List<List<CellData>> colLevels { get; set; }

        /// <summary>
        /// Defines the Event Collection as List.
        /// </summary>
        /// <include file='../Api/XmlDocs/DatesHeader.xml' path='docs/datesheaderallday/*'/>
        [Parameter]
        public List<List<AppointmentData<TValue>>> AllDayCollection { get; set; }

        /// <summary>
        /// Null until OnParametersSetAsync receives a non-null ColLevels; BuildRenderTree reads its
        /// Count without a null check.
        /// </summary>
        private List<CellData> lastLevel { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "e-date-header-container");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "e-date-header-wrap");
            builder.OpenElement(4, "table");
            builder.AddAttribute(5, "class", "e-schedule-table");
            builder.OpenComponent<ColGroupRender>(6);
            builder.AddAttribute(7, "LastLevel", this.lastLevel);
            builder.CloseComponent();
            builder.AddMarkupContent(8, "\r\n            ");
            builder.OpenElement(9, "thead");
            builder.OpenElement(10, "tr");
            // One all-day wrapper per last-level column; AllDayCollection needs at least as many
            // entries as lastLevel, e.g. 7 day columns need 7 appointment lists, or the indexer
            // throws.
            for (int index = 0; index < this.lastLevel.Count; index++)
            {
                builder.OpenComponent<EventWrapper<TValue>>(11);
                builder.AddAttribute(12, "AppType", "horizontal");
                builder.AddAttribute(13, "ClassName", "e-all-day-appointment-wrapper");
                builder.AddAttribute(14, "Index", index.ToString());
                builder.AddAttribute(15, "ColumnData", this.lastLevel[index]);
                builder.AddAttribute(16, "Collections", this.AllDayCollection[index]);
                builder.CloseComponent();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(17, "\r\n            ");
            builder.OpenElement(18, "tbody");
            // Each header level becomes one row, so a header with two levels renders two
            // e-header-row rows above the all-day row.
            for (int row = 0; row < this.ColLevels.Count; row++)
            {
                builder.OpenElement(19, "tr");
                builder.AddAttribute(20, "class", "e-header-row");
                for (int col = 0; col < this.ColLevels[row].Count; col++)
                {
                    builder.OpenComponent<ScheduleCell<TValue>>(21);
                    builder.AddAttribute(22, "Td", this.ColLevels[row][col]);
                    builder.CloseComponent();
                }

                builder.CloseElement();
            }

            builder.OpenElement(23, "tr");
            builder.AddAttribute(24, "class", "e-all-day-row");
            // Re-renders the deepest level's cells, now carrying the all-day class and type set in
            // OnParametersSetAsync.
            foreach (CellData cell in this.lastLevel)
            {
                builder.OpenComponent<ScheduleCell<TValue>>(25);
                builder.AddAttribute(26, "Td", cell);
                builder.CloseComponent();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            if (ColLevels != null && ColLevels != this.colLevels)
            {
                this.colLevels = ColLevels;
                // Only the deepest level feeds the all-day row; ColLevels must hold at least one
                // row, since Count - 1 on an empty list gives -1 and the indexer throws.
                this.lastLevel = ScheduleUtils.Clone<CellData>(ColLevels[ColLevels.Count - 1]);
                // Each cell gets the single class e-all-day-cells and the AllDayCells type,
                // replacing whatever class list it had.
                this.lastLevel = this.lastLevel.Select(c =>
                {
                    c.ClassName = new List<string> { "e-all-day-cells" };
                    c.Type = ElementType.AllDayCells;
                    return c;
                }).ToList();
            }
        }
    }
}
