/*
 * Renders one schedule table cell as a td element whose content depends on the cell's element type
 * and the schedule's current view. Class names and extra attributes come from the base class, and
 * any child content is written first. When both a template and its data are present, the template
 * replaces the built-in content. Otherwise a switch on Td.Type picks the header or label to show,
 * formatting dates through Intl.
 */
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using BlazorRenderTreeBuilder = Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder;
using System;
using Syncfusion.Blazor.Internal;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Represents a cell in the scheduler.
    /// </summary>
    /// <typeparam name="TCell">The type of the cell value.</typeparam>
    public class ScheduleCell<TCell> : ScheduleCellBase<TCell>
    {
        protected override void BuildRenderTree(BlazorRenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "td");
            __builder.AddAttribute(1, "class", ClassNames);
            __builder.AddMultipleAttributes(2, RuntimeHelpers.TypeCheck(Attributes));
            // Child content always comes first, ahead of the template or the type-based content.
            __builder.AddContent(3, ChildContent);

            // A template without data, or data without a template, falls back to the built-in
            // content.
            if (Template != null && TemplateData != null)
            {
                __builder.AddContent(4, Template(TemplateData));
            }
            else
            {
                switch (Td.Type)
                {
                    case ElementType.DateHeader:
                        if (Parent.CurrentView == View.TimelineMonth)
                        {
                            // Td.Date must have a value here. The 1st of a month that is not today
                            // renders with the "MMM d" pattern. Every other day, and a 1st that is
                            // today, renders as a two-digit "dd" day, for example 07.
                            var dayText = Td.Date.Value.Day != 1 || Td.Date.Value.Date == DateTime.Today ? Intl.GetDateFormat(Td.Date.Value, "dd") : Intl.GetDateFormat(Td.Date.Value, "MMM d");
                            __builder.OpenElement(5, "span");
                            __builder.AddAttribute(6, "class", "e-navigate");
                            __builder.AddContent(7, dayText);
                            __builder.CloseElement();
                        }
                        else if (Parent.CurrentView == View.TimelineDay || Parent.CurrentView == View.TimelineWeek || Parent.CurrentView == View.TimelineWorkWeek)
                        {
                            __builder.OpenElement(8, "span");
                            __builder.AddAttribute(9, "class", "e-header-date e-navigate");
                            // The timeline day and week views put the month and day, a comma, and
                            // the full weekday name into one span.
                            __builder.AddContent(10, Intl.GetDateFormat(Td.Date, "MMM d"));
                            __builder.AddContent(11, ", ");
                            __builder.AddContent(12, Intl.GetDateFormat(Td.Date, "dddd"));
                            __builder.CloseElement();
                        }
                        else
                        {
                            // All other views stack the short weekday name above the day of the
                            // month.
                            __builder.OpenElement(13, "div");
                            __builder.AddAttribute(14, "class", "e-header-day");
                            __builder.AddContent(15, Intl.GetDateFormat(Td.Date, "ddd"));
                            __builder.CloseElement();
                            __builder.AddMarkupContent(16, "\r\n                    ");
                            __builder.OpenElement(17, "div");
                            __builder.AddAttribute(18, "class", "e-header-date e-navigate");
                            __builder.AddContent(19, Intl.GetDateFormat(Td.Date, "d "));
                            __builder.CloseElement();
                        }
                        break;

                    case ElementType.MajorSlot:
                        __builder.OpenElement(20, "span");
                        // Time slot labels use the schedule's FormatedTimeStr pattern.
                        __builder.AddContent(21, Intl.GetDateFormat(Td.Date, Parent.FormatedTimeStr));
                        __builder.CloseElement();
                        break;

                    case ElementType.ResourceHeader:
                        __builder.OpenElement(22, "div");
                        __builder.AddAttribute(23, "class", "e-text-ellipsis e-resource-text");
                        __builder.AddAttribute(24, "data-sf-style", Style);
                        // The text shown is the field of Td.ResourceData named by the resource's
                        // TextField.
                        __builder.AddContent(25, Parent.GetObject(Td.Resource.TextField, Td.ResourceData));
                        __builder.CloseElement();
                        break;

                    case ElementType.MonthDay:
                        // Stays null, giving an empty span, when the cell has no date or when
                        // DateFormat is none of Wide, Abbreviated or Narrow.
                        string dayName = null;
                        if (Td.Date.HasValue)
                        {
                            if (DateFormat == "Wide")
                            {
                                dayName = Intl.GetDateFormat(Td.Date, "dddd");
                            }
                            else if (DateFormat == "Abbreviated")
                            {
                                dayName = Intl.GetDateFormat(Td.Date, "ddd");
                            }
                            else if (DateFormat == "Narrow")
                            {
                                // DayOfWeek runs from Sunday at 0 to Saturday at 6, so the narrow
                                // names are indexed from Sunday; for example, Wednesday picks
                                // entry 3.
                                dayName = Intl.GetNarrowDayNames()[(int)Td.Date.Value.DayOfWeek];
                            }
                        }
                        __builder.OpenElement(26, "span");
                        __builder.AddContent(27, dayName);
                        __builder.CloseElement();
                        break;

                    case ElementType.YearHeader:
                        var yearName = Intl.GetDateFormat(Td.Date, "yyyy");
                        __builder.OpenElement(28, "span");
                        __builder.AddAttribute(29, "class", "e-header-year");
                        __builder.AddContent(30, yearName);
                        __builder.CloseElement();
                        break;

                    case ElementType.DayHeader:
                        var shortDayName = Intl.GetDateFormat(Td.Date, "ddd");
                        __builder.OpenElement(31, "span");
                        __builder.AddAttribute(32, "class", "e-header-day");
                        __builder.AddContent(33, shortDayName);
                        __builder.CloseElement();
                        break;

                    case ElementType.MonthHeader:
                        var monthName = Intl.GetDateFormat(Td.Date, "MMMM");
                        __builder.OpenElement(34, "span");
                        __builder.AddAttribute(35, "class", "e-header-month");
                        __builder.AddContent(36, monthName);
                        __builder.CloseElement();
                        break;

                    case ElementType.WeekHeader:
                        // The date is first moved back to the start of its week for the view's
                        // FirstDayOfWeek, then numbered using the schedule's WeekRule. A week that
                        // straddles the new year is therefore numbered from its start date.
                        // Td.Date must have a value here.
                        var week = Intl.GetNumericFormat(Intl.GetWeekOfYear(ScheduleUtils.GetWeekFirstDate(Td.Date.Value, Parent.ActiveViewOptions.FirstDayOfWeek), null, true, Parent.WeekRule));
                        __builder.OpenElement(37, "span");
                        __builder.AddAttribute(38, "class", "e-header-week");
                        __builder.AddContent(39, week);
                        __builder.CloseElement();
                        break;
                }
            }
            __builder.CloseElement();
        }
    }
}
