#pragma warning disable CA1062, CA1506 // Disable CA1062 and CA1506 warnings
#pragma warning disable BL0005 // Component parameter should not be set outside of its scope.
#pragma warning disable BL0007 // Component parameters are not allowed to change their initial values.

using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Internal;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Represents a base class for schedule cells in the scheduling system.
    /// </summary>
    /// <typeparam name="TCell">The type of the data associated with the schedule cell.</typeparam>
    /// <seealso cref="ComponentBase"/>
    public class ScheduleCellBase<TCell> : ComponentBase
    {
        /// <summary>
        /// Gets or sets the parent cell to which the current cell belongs.
        /// </summary>
        [CascadingParameter]
        public SfSchedule<TCell> Parent { get; set; }

        private CellData td;

        /// <summary>
        /// Gets or sets the attributes associated with the HTML element.
        /// </summary>
        internal IDictionary<string, object> Attributes { get; set; } = new Dictionary<string, object>();

        /// <summary>
        /// Gets or sets the content of the child.
        /// </summary>
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        /// <summary>
        /// Gets or sets the class names associated with the schedule cell.
        /// </summary>
        public string ClassNames { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the format used for displaying dates.
        /// </summary>
        [Parameter]
        public string DateFormat { get; set; }

        /// <summary>
        /// Gets or sets the CellData representing the cell's data.
        /// </summary>
        [Parameter]
        public CellData Td { get; set; }

        /// <summary>
        /// Gets or sets the style string for the object.
        /// </summary>
        public string Style { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the render fragment template for TemplateContext.
        /// </summary>
        public RenderFragment<TemplateContext> Template { get; set; }

        /// <summary>
        /// Gets or sets the template data.
        /// </summary>
        public TemplateContext TemplateData { get; set; }

        /// <summary>
        /// Updates the template data with the given information.
        /// </summary>
        /// <param name="classList">The list of classes.</param>
        /// <param name="cellDate">The date of the cell.</param>
        private void UpdateTemplateData(List<string> classList, System.DateTime cellDate)
        {
            TemplateData = new TemplateContext() { Type = Td.Type, Date = cellDate, GroupIndex = Td.GroupIndex, ResourceData = Td.ResourceData };
            Template = Td.Template;
            switch (Td.Type)
            {
                case ElementType.DateHeader:
                    {
                        Template = Parent.ActiveViewOptions.DateHeaderTemplate;
                        ScheduleUtils.AddOrSkip(classList, "e-date-header");
                        UpdateCellAttributes("e-header-cells");
                    }

                    break;
                case ElementType.DayHeader:
                    {
                        Template = Parent.ActiveViewOptions.DayHeaderTemplate;
                    }

                    break;
                case ElementType.MonthHeader:
                    {
                        Template = Parent.ActiveViewOptions.HeaderRows?.Count > 0 ? Td.Template : Parent.ActiveViewOptions.MonthHeaderTemplate;
                    }

                    break;
                case ElementType.MajorSlot:
                    {
                        Template = Parent.ActiveViewOptions.TimeScale.MajorSlotTemplate;
                    }

                    break;
                case ElementType.MinorSlot:
                    {
                        Template = Parent.ActiveViewOptions.TimeScale.MinorSlotTemplate;
                    }

                    break;
                case ElementType.AllDayCells:
                    {
                        Template = Parent.ActiveViewOptions.CellTemplate;
                        UpdateCellAttributes("e-all-day-cells");
                    }

                    break;
                case ElementType.ResourceHeader:
                    {
                        Template = Parent.ActiveViewOptions.ResourceHeaderTemplate;
                        UpdateResourceAttributes(classList);
                        if (Parent.ActiveViewOptions.ResourceHeaderTemplate != null)
                        {
                            TemplateData.Resource = Td.Resource;
                            TemplateData.ResourceData = Td.ResourceData;
                        }

                        if (Td.GroupIndex.HasValue)
                        {
                            ScheduleUtils.AddOrUpdateItem(Attributes, "data-group-index", string.Format(CultureInfo.InvariantCulture, "{0}", Td.GroupIndex));
                        }
                    }

                    break;
                case ElementType.EmptyCells:
                    {
                        Template = Parent.ActiveViewOptions.HeaderIndentTemplate;
                        UpdateResourceAttributes(classList);
                    }

                    break;
                case ElementType.MonthDay:
                    {
                        Template = Parent.ActiveViewOptions.MonthHeaderTemplate;
                    }

                    break;
            }
        }

        /// <summary>
        /// Updates the attributes of the cell based on the specified class name.
        /// </summary>
        /// <param name="clsName">The class name used to determine which attributes to update.</param>
        private void UpdateCellAttributes(string clsName)
        {
            if (Td.ClassName.Contains(clsName))
            {
                if (Td.Date.HasValue)
                {
                    ScheduleUtils.AddOrUpdateItem(Attributes, "data-date", ScheduleUtils.GetMilliSeconds(Td.Date.Value).ToString(CultureInfo.InvariantCulture));
                }

                if (Td.GroupIndex.HasValue)
                {
                    ScheduleUtils.AddOrUpdateItem(Attributes, "data-group-index", string.Format(CultureInfo.InvariantCulture, "{0}", Td.GroupIndex));
                }
            }
        }

        /// <summary>
        /// Updates the attributes of a resource element based on the specified class list.
        /// </summary>
        /// <param name="classList">The list of class names used to update the attributes.</param>
        private void UpdateResourceAttributes(List<string> classList)
        {
            if (Parent.ActiveViewOptions.Group.Resources?.Length > 0 && Parent.ResourceCollection.Count > 0 && !Parent.UIStateValues.IsGroupAdaptive)
            {
                if (((Parent.CurrentView.ToString().Contains("Timeline", System.StringComparison.Ordinal)) && Parent.CurrentView != View.TimelineYear) || ((Parent.CurrentView == View.TimelineYear) && (Parent.ActiveViewOptions.Orientation == Orientation.Horizontal)))
                {
                    ScheduleUtils.AddOrUpdateItem(Attributes, "tabindex", "0");
                    ScheduleUtils.AddOrSkip(classList, "e-resource-left-td");
                    if (Td.InternalFields != null)
                    {
                        Style = "margin-left: " + Td.InternalFields.IconLeft;
                    }
                }
            }
        }

        /// <summary>
        /// Asynchronously sets the parameters for the OnParametersSetAsync method.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            if (Td != null && Td != td)
            {
                Attributes.Clear();
                var classList = new List<string>();
                System.DateTime date = Td.Date ?? Parent.SelectedDate;
                if (Td.ClassName != null)
                {
                    classList = new List<string>(Td.ClassName);
                }

                if (Td.ColSpan.HasValue)
                {
                    ScheduleUtils.AddOrUpdateItem(Attributes, "colspan", string.Format(CultureInfo.InvariantCulture, "{0}", Td.ColSpan));
                }

                UpdateTemplateData(classList, date);
                if (!ScheduleUtils.IsMinMaxDate(date, Parent.MinDate, Parent.MaxDate))
                {
                    ScheduleUtils.AddOrSkip(classList, "e-disable-dates");
                }

                if (Parent.Delegates?.OnRenderCell != null)
                {
                    var args = new RenderCellEventArgs
                    {
                        Date = date,
                        ElementType = Td.Type,
                        GroupIndex = Td.GroupIndex
                    };

                    await SfBaseUtils.InvokeEvent(Parent.Delegates.OnRenderCell, args);
                    if (args.CssClasses?.Count > 0)
                    {
                        classList.AddRange(args.CssClasses);
                    }

                    args = null;
                }

                td = Td;
                ClassNames = string.Join(" ", classList.ToArray());
                classList = null;
            }
        }
    }
}
