/*
 * Renders one agenda table cell as a td element: a date header, a resource header or resource
 * group cell, or whatever the cell's template produces. OnParametersSetAsync does the preparation
 * only when a different Td instance arrives. It rebuilds the class list and extra attributes,
 * picks the template from the active view options for header types, builds the template context,
 * and lets the scheduler's OnRenderCell handler add classes. BuildRenderTree only reads those
 * cached fields, so it depends on parameters having been processed first. Clicking a date header's
 * day number moves the parent scheduler to the Day view unless it is adaptive.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Internal;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Represents the agenda cell component for appointment.
    /// </summary>
    /// <typeparam name="TCell"></typeparam>
    public class AgendaCell<TCell> : ComponentBase
    {
        /// <summary>
        /// Space-separated class string built in OnParametersSetAsync and kept between renders
        /// until a new Td arrives.
        /// </summary>
        private string classNames { get; set; } = string.Empty;

        /// <summary>
        /// Extra td attributes such as aria-colindex, rowspan and data-date; cleared and refilled
        /// whenever a new Td is processed.
        /// </summary>
        private IDictionary<string, object> attributes = new Dictionary<string, object>();

        /// <summary>
        /// Represents the parent scheduler.
        /// </summary>
        [CascadingParameter]
        public SfSchedule<TCell> Parent { get; set; }

        /// <summary>
        /// Represents the cell data.
        /// </summary>
        [Parameter]
        public CellData Td { get; set; }
        /// <summary>
        /// Last Td instance that was processed; comparing against it skips recomputation when the
        /// same cell is passed again.
        /// </summary>
        private CellData td { get; set; }
        private RenderFragment<TemplateContext> template { get; set; }
        private TemplateContext templateData { get; set; }

        /// <summary>
        /// Renders the agenda cell.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "td");
            __builder.AddAttribute(1, "class", classNames);
            __builder.AddMultipleAttributes(2, attributes);
            // The template path is used only when both a template and its context were prepared;
            // otherwise the built-in markup below is rendered by cell type.
            if (template != null && templateData != null)
            {
                // In the agenda view a templated date header still gets the e-day-date-header
                // wrapper, so current-day styling applies around custom content.
                if (Parent.CurrentView == View.Agenda && Td.Type == ElementType.DateHeader)
                {
                    // Only the date parts are compared, so a cell dated today at any time matches
                    // the scheduler's current time; Td.Date.Value requires date header cells to
                    // carry a date.
                    string currentDayClass = Td.Date.Value.Date == Parent.GetCurrentTime(DateTime.Now).Date ? "e-current-day" : string.Empty;
                    __builder.OpenElement(3, "div");
                    __builder.AddAttribute(4, "class", "e-day-date-header " + currentDayClass);
                    __builder.AddContent(5, template(templateData));
                    __builder.CloseElement();
                }
                else
                {
                    __builder.AddContent(6, template(templateData));
                }
            }
            else
            {
                // Cell types other than date and resource headers have no built-in content and
                // render as an empty td.
                switch (Td.Type)
                {
                    case ElementType.DateHeader:
                        string currentDayClass = Td.Date.Value.Date == Parent.GetCurrentTime(DateTime.Now).Date ? "e-current-day" : string.Empty;
                        __builder.OpenElement(7, "div");
                        __builder.AddAttribute(8, "class", "e-day-date-header " + currentDayClass);
                        __builder.OpenElement(9, "div");
                        __builder.AddAttribute(10, "class", "e-m-date");
                        // Clicking the day number passes the header's date to OnDateClick, which
                        // asks the scheduler to show that date in Day view.
                        __builder.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) => OnDateClick(Td.Date.Value)));
                        // The day number and short weekday name are formatted separately so they
                        // can sit in distinct styled divs.
                        __builder.AddContent(12, Intl.GetDateFormat(Td.Date, "d ", null));
                        __builder.CloseElement();
                        __builder.AddMarkupContent(13, "\r\n                    ");
                        __builder.OpenElement(14, "div");
                        __builder.AddAttribute(15, "class", "e-m-day");
                        __builder.AddContent(16, Intl.GetDateFormat(Td.Date, "ddd", null));
                        __builder.CloseElement();
                        __builder.CloseElement();
                        break;
                    case ElementType.ResourceHeader:
                    case ElementType.ResourceGroupCells:
                        __builder.OpenElement(17, "div");
                        __builder.AddAttribute(18, "class", "e-resource-name");
                        // The resource name is read from the resource data through the resource's
                        // TextField mapping.
                        __builder.AddContent(19, Parent.GetObject(Td.Resource.TextField, Td.ResourceData));
                        __builder.CloseElement();
                        break;
                }
            }
            __builder.CloseElement();
        }

        private async Task OnDateClick(DateTime date)
        {
            // Adaptive mode ignores date clicks, so no navigation happens there.
            if (Parent.IsAdaptive)
            {
                return;
            }

            await Parent.OnViewNavigate(date, View.Day);
        }

        /// <summary>
        /// Triggered when the properties of a component are assigned with new values and the component is about to be rerendered.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            // Recomputation runs only for a non-null Td that differs from the last processed one;
            // a null Td leaves the previous classes and attributes in place.
            if (Td != null && Td != td)
            {
                attributes.Clear();
                List<string> classes = new List<string>();
                // Cells without a date fall back to the scheduler's selected date, which is then
                // used for the template context, the min/max check and the render event.
                DateTime date = Td.Date ?? Parent.SelectedDate;

                if (Td.ClassName != null)
                {
                    // The class list is copied so that classes added below do not change the list
                    // held by Td.
                    classes = new List<string>(Td.ClassName);
                }

                template = Td.Template;
                templateData = new TemplateContext()
                {
                    Type = Td.Type,
                    Date = date,
                    GroupIndex = Td.GroupIndex,
                    ResourceData = Td.ResourceData,
                };

                switch (Td.Type)
                {
                    case ElementType.DateHeader:
                        // For header types the per-cell template is replaced by the view's header
                        // template, which may be null and then selects the built-in markup.
                        template = Parent.ActiveViewOptions.DateHeaderTemplate;
                        if (Td.ClassName != null && Td.ClassName.Contains("e-agenda-cells") && Parent.CurrentView == View.Agenda)
                        {
                            if (Td.ColSpan != null)
                            {
                                // The column index is one more than ColSpan; for example a ColSpan
                                // of 2 gives aria-colindex "3".
                                ScheduleUtils.AddOrUpdateItem(attributes, "aria-colindex", (Td.ColSpan + 1).ToString());
                            }
                            if (Parent.ActiveViewOptions.Group.ByDate)
                            {
                                ScheduleUtils.AddOrUpdateItem(attributes, "rowspan", Td.RowSpan.ToString());
                            }

                            // data-date holds the date as milliseconds from
                            // ScheduleUtils.GetMilliSeconds.
                            ScheduleUtils.AddOrUpdateItem(attributes, "data-date", ScheduleUtils.GetMilliSeconds(date).ToString());
                            if (Td.CssClass != null)
                            {
                                ScheduleUtils.AddOrSkip(classes, Td.CssClass);
                            }
                        }
                        break;
                    case ElementType.ResourceHeader:
                    case ElementType.ResourceGroupCells:
                        template = Parent.ActiveViewOptions.ResourceHeaderTemplate;
                        if (Parent.ActiveViewOptions.ResourceHeaderTemplate != null)
                        {
                            // The resource definition goes into the template context only when a
                            // resource header template will actually use it.
                            templateData.Resource = Td.Resource;
                        }
                        if (Td.GroupIndex != null)
                        {
                            ScheduleUtils.AddOrUpdateItem(attributes, "aria-selected", "false");
                            ScheduleUtils.AddOrUpdateItem(attributes, "rowspan", Td.RowSpan.ToString());
                        }
                        break;
                }
                // Dates outside the scheduler's MinDate and MaxDate range get the e-disable-dates
                // class.
                if (!ScheduleUtils.IsMinMaxDate(date, Parent.MinDate, Parent.MaxDate))
                {
                    ScheduleUtils.AddOrSkip(classes, "e-disable-dates");
                }
                if (Parent.Delegates?.OnRenderCell != null)
                {
                    var args = new RenderCellEventArgs
                    {
                        Date = date,
                        ElementType = Td.Type,
                        GroupIndex = Td.GroupIndex,
                    };
                    // The handler receives the cell's date, type and group index and can return
                    // extra classes; these are appended with AddRange, so duplicates are not
                    // filtered.
                    await SfBaseUtils.InvokeEvent(Parent.Delegates?.OnRenderCell, args);
                    if (args.CssClasses?.Count > 0)
                    {
                        classes.AddRange(args.CssClasses);
                    }
                }
                // Td is remembered only after all work, including the awaited event, so the next
                // parameter set compares against a fully processed cell.
                td = Td;
                // For example classes e-agenda-cells and e-date-column give "e-agenda-cells
                // e-date-column".
                classNames = string.Join(" ", classes.ToArray());
            }
        }
    }
}
