namespace Syncfusion.Blazor.Schedule.Internal
{
    using Microsoft.AspNetCore.Components;
    using System;
    using Syncfusion.Blazor.Internal;
    using Microsoft.AspNetCore.Components.Rendering;
    using System.Threading.Tasks;
    using System.Collections.Generic;
    using Syncfusion.Blazor.Buttons;

    /// <summary>
    /// Represents the initialization and rendering of the MonthAgendaCell  component.
    /// </summary>
    /// <typeparam name="TCell">Specifies the type of the cell data associated with the component.</typeparam>
    public class MonthAgendaCell<TCell> : ComponentBase
    {
        /// <summary>
        /// Gets or sets the parent component of the month agenda cell, typically <see cref="SfSchedule{TCell}"/>.
        /// </summary>
        [CascadingParameter]
#pragma warning disable BL0007
        private SfSchedule<TCell> Parent { get; set; }
#pragma warning restore BL0007

        /// <summary>
        /// Gets or sets the cell data associated with the cell.
        /// </summary>
        [Parameter]
        public CellData CellData { get; set; }

        /// <summary>
        /// Stores the cell data associated with the component.
        /// </summary>
        private CellData cellData { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the data is ready for rendering.
        /// </summary>
        [Parameter]
        public bool IsDataReady { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the data is ready for rendering.
        /// </summary>
        private bool isDataReady { get; set; }

        /// <summary>
        /// Gets or sets the Month Agenda Date associated with the cell.
        /// </summary>
        [Parameter]
        public DateTime MonthAgendaDate { get; set; }

        private IDictionary<string, object> attributes = new Dictionary<string, object>();

        /// <summary>
        /// Gets or sets the cell header content.
        /// </summary>
        private string cellHeaderContent { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the template data for custom cell rendering.
        /// </summary>
        private TemplateContext TemplateData { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether an appointment is visible.
        /// </summary>
        private bool isShowApp { get; set; }

        private string classNames = string.Empty;

        /// <inheritdoc/>
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            if (this.CellData != null && this.CellData != this.cellData)
            {
                this.cellData = this.CellData;
                this.TemplateData = new TemplateContext { Date = (DateTime)this.CellData.Date, Type = ElementType.MonthCells, GroupIndex = this.CellData.GroupIndex };
                var classList = new List<string>(this.CellData.ClassName);
                if (this.CellData.Date == this.MonthAgendaDate.Date)
                {
                    classList.Add("e-selected-cell");
                }

                this.attributes = new Dictionary<string, object>
                {
                    { "data-date", ScheduleUtils.GetMilliSeconds((DateTime)this.CellData.Date).ToString() },
                    { "colspan", this.CellData.ColSpan?.ToString() },
                    { "data-group-index", this.CellData.GroupIndex?.ToString() },
                };
                if (this.Parent.ActiveViewOptions.CellHeaderTemplate == null)
                {
                    this.cellHeaderContent = (this.CellData.Date.Value.Day == 1 && this.CellData.Date.Value.Date != DateTime.Today) ? Intl.GetDateFormat(this.CellData.Date.Value, "MMM d", null) : Intl.GetDateFormat(this.CellData.Date.Value, "dd", null);
                }

                if (this.Parent.Delegates?.OnRenderCell != null)
                {
                    var args = new RenderCellEventArgs() { Date = this.TemplateData.Date, GroupIndex = this.TemplateData.GroupIndex, ElementType = this.CellData.Type };
                    await SfBaseUtils.InvokeEvent(this.Parent.Delegates.OnRenderCell, args);
                    if (args.CssClasses?.Count > 0)
                    {
                        classList.AddRange(args.CssClasses);
                    }
                }

                this.classNames = string.Join(" ", classList.ToArray());
            }
            else if (this.IsDataReady != this.isDataReady)
            {
                this.isDataReady = this.IsDataReady;
                this.isShowApp = false;
                DateTime now = this.Parent.GetCurrentTime(DateTime.Now).Date;
                if (this.CellData.Date == this.MonthAgendaDate.Date && !this.classNames.Contains("e-selected-cell"))
                {
                    this.classNames += " e-selected-cell";
                }
                else if (this.classNames.Contains("e-selected-cell") && (this.CellData?.Date) != this.MonthAgendaDate.Date)
                {
                    this.classNames = this.classNames.Replace(" e-selected-cell", string.Empty);
                }

                if (this.cellData.Date == now && !this.classNames.Contains("e-current-date"))
                {
                    this.classNames += " e-current-date";
                }

                if (this.Parent.EventProcessed.Count > 0)
                {
                    this.isShowApp = (await this.Parent.EventBase.FilterEvents((DateTime)this.CellData.Date, ((DateTime)this.CellData.Date).AddDays(1).AddTicks(-1), this.Parent.EventProcessed))?.Count > 0;
                }
            }
        }

        /// <summary>
        /// Method builds the rendering tree for the month agenda cell.
        /// </summary>
        /// <param name="__builder">Specifies the rendering tree builder instance.</param>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "td");
            __builder.AddAttribute(1, "class", this.classNames);
            __builder.AddMultipleAttributes(2, this.attributes);
            __builder.OpenElement(3, "div");
            __builder.AddAttribute(4, "class", "e-date-header");
            if (this.Parent.ActiveViewOptions.CellHeaderTemplate != null)
            {
                __builder.AddContent(5, this.Parent.ActiveViewOptions.CellHeaderTemplate(this.TemplateData));
            }
            else
            {
                __builder.AddContent(6, this.cellHeaderContent);
            }

            __builder.CloseElement();
            if (this.Parent.ActiveViewOptions.CellTemplate != null)
            {
                __builder.AddContent(7, this.Parent.ActiveViewOptions.CellTemplate(this.TemplateData));
            }

            if (this.isShowApp)
            {
                __builder.AddMarkupContent(8, "<div class=\"e-appointment-indicator\"></div>");
            }

            __builder.CloseElement();
        }
    }
}
