/*
 * Renders one table cell of the schedule grid and fills it with the text that the cell's element
 * type calls for. Class names, extra attributes and the Td descriptor come from the base type, and
 * ChildContent is always added first. When both Template and TemplateData are set, the template
 * output replaces all built-in content. Otherwise a switch on Td.Type formats Td.Date through Intl
 * or shows the resource's text field; element types not listed get no content beyond ChildContent.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Internal;
namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// TCell is passed to ScheduleCellBase&lt;TCell&gt;, which supplies the properties read here.
    /// </summary>
    public class ScheduleCell<TCell> : ScheduleCellBase<TCell>
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "td");
            __builder.AddAttribute(1, "class", ClassNames);
            __builder.AddMultipleAttributes(2, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, object>>>((System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, object>>)Attributes));
            __builder.AddContent(3, ChildContent);
            // Both Template and TemplateData must be non-null; if either one is missing, the cell
            // falls back to the built-in content below.
            if (Template != null && TemplateData != null)
            {
                __builder.AddContent(4, Template.Invoke(TemplateData));
            }
            else
            {
                switch (Td.Type)
                {
                    case ElementType.DateHeader:
                        // In TimelineMonth, Td.Date must have a value. The first day of a month
                        // shows "MMM d" unless that day is today, in which case it shows "dd" like
                        // other days: the 1st of a month that is not today gets the month name,
                        // and the 15th shows "15".
                        if (Parent.CurrentView == View.TimelineMonth)
                        {
                            string dateText = Td.Date.Value.Day == 1 && Td.Date.Value.Date != DateTime.Today ? Intl.GetDateFormat<System.DateTime>(Td.Date.Value, "MMM d", (System.String)null) : Intl.GetDateFormat<System.DateTime>(Td.Date.Value, "dd", (System.String)null);
                            __builder.OpenElement(5, "span");
                            __builder.AddAttribute(6, "class", "e-navigate");
                            __builder.AddContent(7, dateText);
                            __builder.CloseElement();
                        }
                        else if (Parent.CurrentView == View.TimelineDay || Parent.CurrentView == View.TimelineWeek || Parent.CurrentView == View.TimelineWorkWeek)
                        {
                            __builder.OpenElement(8, "span");
                            __builder.AddAttribute(9, "class", "e-header-date e-navigate");
                            __builder.AddContent(10, Intl.GetDateFormat<System.Nullable<System.DateTime>>(Td.Date, "MMM d", (System.String)null));
                            __builder.AddContent(11, ", ");
                            __builder.AddContent(12, Intl.GetDateFormat<System.Nullable<System.DateTime>>(Td.Date, "dddd", (System.String)null));
                            __builder.CloseElement();
                        }
                        else
                        {
                            // All remaining views show a weekday name and a date number in two
                            // stacked divs.
                            __builder.OpenElement(13, "div");
                            __builder.AddAttribute(14, "class", "e-header-day");
                            __builder.AddContent(15, Intl.GetDateFormat<System.Nullable<System.DateTime>>(Td.Date, "ddd", (System.String)null));
                            __builder.CloseElement();
                            __builder.AddMarkupContent(16, "\r\n                    ");
                            __builder.OpenElement(17, "div");
                            __builder.AddAttribute(18, "class", "e-header-date e-navigate");
                            __builder.AddContent(19, Intl.GetDateFormat<System.Nullable<System.DateTime>>(Td.Date, "d ", (System.String)null));
                            __builder.CloseElement();
                        }
                        break;
                    case ElementType.MajorSlot:
                        __builder.OpenElement(20, "span");
                        // Time-slot labels use the format string held on the schedule as
                        // FormatedTimeStr.
                        __builder.AddContent(21, Intl.GetDateFormat<System.Nullable<System.DateTime>>(Td.Date, Parent.FormatedTimeStr, (System.String)null));
                        __builder.CloseElement();
                        break;
                    case ElementType.ResourceHeader:
                        __builder.OpenElement(22, "div");
                        __builder.AddAttribute(23, "class", "e-text-ellipsis e-resource-text");
                        __builder.AddAttribute(24, "style", Style);
                        // The header text is the value of the resource's TextField property read
                        // from this cell's ResourceData.
                        __builder.AddContent(25, Parent.GetObject(Td.Resource.TextField, Td.ResourceData));
                        __builder.CloseElement();
                        break;
                    case ElementType.MonthDay:
                        // content stays null when Td.Date has no value or DateFormat is not
                        // "Wide", "Abbreviated" or "Narrow", which leaves an empty span.
                        string content = null;
                        if (Td.Date.HasValue)
                        {
                            if (DateFormat == "Wide")
                            {
                                content = Intl.GetDateFormat<System.Nullable<System.DateTime>>(Td.Date, "dddd", (System.String)null);
                            }
                            else if (DateFormat == "Abbreviated")
                            {
                                content = Intl.GetDateFormat<System.Nullable<System.DateTime>>(Td.Date, "ddd", (System.String)null);
                            }
                            else if (DateFormat == "Narrow")
                            {
                                // The narrow name list is indexed by DayOfWeek, where Sunday is 0,
                                // so a Wednesday date reads index 3.
                                content = Intl.GetNarrowDayNames((System.String)null)[(int)Td.Date.Value.DayOfWeek];
                            }
                        }
                        __builder.OpenElement(26, "span");
                        __builder.AddContent(27, content);
                        __builder.CloseElement();
                        break;
                    case ElementType.YearHeader:
                        string year = Intl.GetDateFormat<System.Nullable<System.DateTime>>(Td.Date, "yyyy", (System.String)null);
                        __builder.OpenElement(28, "span");
                        __builder.AddAttribute(29, "class", "e-header-year");
                        __builder.AddContent(30, year);
                        __builder.CloseElement();
                        break;
                    case ElementType.DayHeader:
                        var day = Intl.GetDateFormat<System.Nullable<System.DateTime>>(Td.Date, "ddd", (System.String)null);
                        __builder.OpenElement(31, "span");
                        __builder.AddAttribute(32, "class", "e-header-day");
                        __builder.AddContent(33, day);
                        __builder.CloseElement();
                        break;
                    case ElementType.MonthHeader:
                        var month = Intl.GetDateFormat<System.Nullable<System.DateTime>>(Td.Date, "MMMM", (System.String)null);
                        __builder.OpenElement(34, "span");
                        __builder.AddAttribute(35, "class", "e-header-month");
                        __builder.AddContent(36, month);
                        __builder.CloseElement();
                        break;
                    case ElementType.WeekHeader:
                        // The cell date is first moved back to the start of its week under the
                        // view's FirstDayOfWeek, so every day of a week yields the same week
                        // number.
                        DateTime weekFirstDate = ScheduleUtils.GetWeekFirstDate(Td.Date.Value, Parent.ActiveViewOptions.FirstDayOfWeek);
                        // The week number is computed with the schedule's WeekRule and then
                        // formatted as a number for display.
                        string numberOfWeek = Intl.GetNumericFormat<int>(Intl.GetWeekOfYear(weekFirstDate, (System.String)null, true, Parent.WeekRule), (System.String)null, (System.String)null, (System.String)null);
                        __builder.OpenElement(37, "span");
                        __builder.AddAttribute(38, "class", "e-header-week");
                        __builder.AddContent(39, numberOfWeek);
                        __builder.CloseElement();
                        break;
                }
            }
            __builder.CloseElement();
        }
    }
}
