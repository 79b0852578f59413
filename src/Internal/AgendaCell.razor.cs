/*
 * Renders one cell of the agenda table from a CellData parameter supplied by AgendaResource:
 * either a date header or a resource or resource-group header. OnParametersSetAsync turns the cell
 * into a space-joined class string, an attribute dictionary, and an optional template with its
 * context. BuildRenderTree only reads those cached fields, so it depends on that preparation
 * having run first. Along the way a cell can pick up a disabled-date class outside the schedule's
 * min/max range, extra classes from the host's OnRenderCell delegate, and a current-day marker.
 * Clicking the default day number switches the schedule to the Day view of that date.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Syncfusion.Blazor.Internal;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using System.Linq;
using Syncfusion.Blazor.Schedule.Internal;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Internal component for rendering agenda date cells
    /// </summary>
    /// <typeparam name="TCell">Specifies the event type</typeparam>
    public class AgendaCell<TCell> : ComponentBase
    {
        /// <summary>
        /// Represents the string of CSS classes as default for cell rendering.
        /// </summary>
        private string classNames { get; set; } = string.Empty;
        /// <summary>
        /// Represents the Rerender event arguments that define the cell data.
        /// </summary>
        private CellData td { get; set; } = null!;
        /// <summary>
        /// Represents the template for agenda cells.
        /// </summary>
        private RenderFragment<TemplateContext> template { get; set; } = null!;
        /// <summary>
        /// Represents the template data for agenda cells.
        /// </summary>
        private TemplateContext templateData { get; set; } = null!;
        /// <summary>
        /// Represents the dictionary with cell attributes.
        /// </summary>
        private IDictionary<string, object> attributes = new Dictionary<string, object>();

        /// <summary>
        /// The cascaded value `Parent` represents the Schedule component instance (`SfSchedule&lt;TCell&gt;`) passed from the parent element. It provides access to all Schedule component methods and properties, enabling agenda cell interactions and updates throughout the Schedule component hierarchy.
        /// </summary>
        [CascadingParameter] public SfSchedule<TCell> Parent { get; set; } = null!;
        /// <summary>
        /// Gets or sets the current table data to render a cell in agenda.
        /// </summary>
        [Parameter] public CellData Td { get; set; } = null!;

        /// <summary>
        /// Handles the click event for date navigation in agenda view cells.
        /// </summary>
        /// <param name="date">Date to handle the click event.</param>
        private async Task OnDateClick(DateTime date)
        {
            // In adaptive mode the click does nothing; otherwise the schedule navigates to the Day
            // view of the clicked date.
            if (Parent.IsAdaptive)
            {
                return;
            }
            await Parent.OnViewNavigate(date, View.Day);
        }
        /// <summary>
        /// This method handles the grouping process while updating the new Td cells.
        /// Event rendering in each cell will be processed on this level.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            // Work is only redone when a cell arrives that differs from td, the last one
            // processed. Re-renders with the same cell reuse the cached classNames, attributes and
            // template, and a null Td keeps the previous state.
            if (Td != null && Td != td)
            {
                // attributes is shared across calls, so it is emptied first; otherwise aria or
                // rowspan values from a previous cell would stay on this one.
                attributes.Clear();
                List<string> cssClasses = new List<string>();
                // Cells without a date, such as resource headers, fall back to the schedule's
                // SelectedDate for the template context, the range check and OnRenderCell.
                DateTime date = Td.Date.HasValue ? Td.Date.Value : Parent.SelectedDate;
                if (Td.ClassName != null)
                {
                    // cssClasses starts as a copy of the cell's own ClassName list, so the classes
                    // added below are not added to Td.ClassName again on each render.
                    cssClasses = new List<string>(Td.ClassName);
                }
                // The cell's own template is only a default; the switch below replaces it with the
                // view's date or resource header template for those cell types, even when that
                // template is null.
                template = Td.Template;
                templateData = new TemplateContext()
                {
                    Type = Td.Type,
                    Date = date,
                    GroupIndex = Td.GroupIndex,
                    ResourceData = Td.ResourceData
                };
                // Only date headers and resource or group headers get extra attributes; other cell
                // types keep the cell's template and classes.
                switch (Td.Type)
                {
#pragma warning disable CS0618 // Type or member is obsolete
                    case ElementType.DateHeader:
                        template = Parent.ActiveViewOptions!.DateHeaderTemplate;
                        // Agenda attributes are set only for date cells built for the agenda
                        // table, recognised by the "e-agenda-cells" class, and only while the
                        // Agenda view is active.
                        if (Td.ClassName != null && Td.ClassName.Contains("e-agenda-cells") && Parent.CurrentView == View.Agenda)
                        {
                            if (Td.ColSpan != null)
                            {
                                // aria-colindex is one more than ColSpan; for example, a ColSpan
                                // of 2 gives "3".
                                ScheduleUtils.AddOrUpdateItem(attributes, "aria-colindex", (Td.ColSpan + 1).ToString());
                            }
                            if (Parent.ActiveViewOptions.Group.ByDate)
                            {
                                // When grouping by date, one date cell spans all resource rows of
                                // the day, so its RowSpan, which AgendaResource sets to the day's
                                // total rows, becomes the rowspan attribute.
                                ScheduleUtils.AddOrUpdateItem(attributes, "rowspan", Td.RowSpan!.ToString());
                            }
                            // data-date carries the date as the millisecond value returned by
                            // ScheduleUtils.GetMilliSeconds.
                            ScheduleUtils.AddOrUpdateItem(attributes, "data-date", ScheduleUtils.GetMilliSeconds(date).ToString());
                            if (Td.CssClass != null)
                            {
                                // CssClass carries extra markers such as "e-day-border" on the
                                // last row of a resource; it is appended through AddOrSkip.
                                ScheduleUtils.AddOrSkip(cssClasses, Td.CssClass);
                            }
                        }
                        break;
                    case ElementType.ResourceHeader:
                    case ElementType.ResourceGroupCells:
                        template = Parent.ActiveViewOptions!.ResourceHeaderTemplate;
                        if (Parent.ActiveViewOptions!.ResourceHeaderTemplate != null)
                        {
                            // The Resource is put into the template context only when a resource
                            // header template exists.
                            templateData.Resource = Td.Resource!;
                        }
                        // Only cells with a GroupIndex get aria-selected and rowspan; RowSpan is
                        // the number of rows the resource or group covers, for example 3.
                        if (Td.GroupIndex != null)
                        {
                            ScheduleUtils.AddOrUpdateItem(attributes, "aria-selected", "false");
                            ScheduleUtils.AddOrUpdateItem(attributes, "rowspan", Td.RowSpan!.ToString());
                        }
                        break;
#pragma warning restore CS0618 // Type or member is obsolete
                }
                // When IsMinMaxDate returns false for the date against Parent.MinDate and
                // Parent.MaxDate, the cell gets "e-disable-dates".
                if (!ScheduleUtils.IsMinMaxDate(date, Parent.MinDate, Parent.MaxDate))
                {
                    ScheduleUtils.AddOrSkip(cssClasses, "e-disable-dates");
                }
                // The host's OnRenderCell handler receives the date, element type and group index;
                // any classes it puts in CssClasses are appended after the built-in ones.
                if (Parent.Delegates?.OnRenderCell != null)
                {
                    RenderCellEventArgs cellEventArgs = new RenderCellEventArgs();
                    cellEventArgs.Date = date;
                    cellEventArgs.ElementType = Td.Type;
                    cellEventArgs.GroupIndex = Td.GroupIndex;
                    await SfBaseUtils.InvokeEvent<RenderCellEventArgs>(Parent.Delegates?.OnRenderCell, cellEventArgs);
                    if (cellEventArgs.CssClasses?.Count > 0)
                    {
                        cssClasses.AddRange(cellEventArgs.CssClasses);
                    }
                }

                // Records the processed cell so the guard at the top skips it on the next
                // parameter set.
                td = Td;
                // For example, the list "e-agenda-cells", "e-date-column", "e-day-border" becomes
                // "e-agenda-cells e-date-column e-day-border".
                classNames = string.Join(" ", cssClasses.ToArray());
                cssClasses = null!;
            }
        }
        /// <summary>
        /// Builds the agenda cell render tree with appropriate template and content rendering based on cell type.
        /// </summary>
        /// <param name="__builder">The render tree builder.</param>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // The td takes the cached class string and attributes; its content depends on whether
            // both a template and its context are set.
            __builder.OpenElement(0, "td");
            __builder.AddAttribute(1, "class", classNames);
            __builder.AddMultipleAttributes(2, attributes);
            if (template != null && templateData != null)
            {
#pragma warning disable CS0618 // Type or member is obsolete
                // In the Agenda view a templated date header is wrapped in an e-day-date-header
                // div. It gets "e-current-day" when its date equals the date of the schedule's
                // GetCurrentTime value. Every other templated cell renders the template output
                // directly.
                if (Parent.CurrentView == View.Agenda && Td.Type == ElementType.DateHeader)
                {
                    string isCurrentDayCells = Td.Date.Value.Date == Parent.GetCurrentTime(DateTime.Now).Date ? "e-current-day" : string.Empty;
                    __builder.OpenElement(3, "div");
                    __builder.AddAttribute(4, "class", "e-day-date-header " + isCurrentDayCells);
                    __builder.AddContent(5, template(templateData!));
                    __builder.CloseElement();
                }
                else
                {
                    __builder.AddContent(6, template(templateData!));
                }
#pragma warning restore CS0618 // Type or member is obsolete
            }
            else
            {
#pragma warning disable CS0618 // Type or member is obsolete
                // Without a template, date headers and resource cells get default markup, and any
                // other type leaves the td empty.
                switch (Td.Type)
                {
                    case ElementType.DateHeader:
                        // In this untemplated branch the current-day check compares the cell date
                        // with the date of the schedule's GetCurrentTime value.
                        string isCurrentDay = Td.Date.Value.Date == Parent.GetCurrentTime(DateTime.Now).Date ? "e-current-day" : string.Empty;
                        __builder.OpenElement(7, "div");
                        __builder.AddAttribute(8, "class", "e-day-date-header " + isCurrentDay);
                        __builder.OpenElement(9, "div");
                        __builder.AddAttribute(10, "class", "e-m-date");
                        // Clicking the day number passes the cell date to OnDateClick.
                        __builder.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) => OnDateClick(Td.Date!.Value)));
                        // The day number uses the "d " format and the weekday below uses "ddd",
                        // both through Intl.GetDateFormat.
                        __builder.AddContent(12, Intl.GetDateFormat(Td.Date, "d "));
                        __builder.CloseElement();
                        __builder.AddMarkupContent(13, "\r\n                    ");
                        __builder.OpenElement(14, "div");
                        __builder.AddAttribute(15, "class", "e-m-day");
                        __builder.AddContent(16, Intl.GetDateFormat(Td.Date, "ddd"));
                        __builder.CloseElement();
                        __builder.CloseElement();
                        break;
                    case ElementType.ResourceHeader:
                    case ElementType.ResourceGroupCells:
                        __builder.OpenElement(17, "div");
                        __builder.AddAttribute(18, "class", "e-resource-name");
                        // The resource name is read from the cell's resource data item through the
                        // resource's TextField.
                        __builder.AddContent(19, Parent.GetObject(Td.Resource!.TextField, Td.ResourceData));
                        __builder.CloseElement();
                        break;
#pragma warning restore CS0618 // Type or member is obsolete
                }
            }
            __builder.CloseElement();
        }
    }
}
