/*
 * Builds the scheduler's header: a toolbar of navigation, date range, today, new event and view
 * buttons, plus a popup calendar for jumping to a date. OnInitialized and RefreshToolbar compute
 * the state that the render reads: the date range label, the calendar picking level, the disabled
 * flags for previous and next, and whether those two items are visible. BuildRenderTree lays the
 * items out either from the parent's toolbar segments or in a fixed default order. Every button
 * except the view buttons sends its click to OnClickHandler, which switches on the item Id and
 * calls back into the parent schedule to change the date, open the editor or show the calendar.
 */
#nullable disable
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Internal;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Popups;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// This class handles the rendering functionality of the HeaderRenderer.
    /// </summary>
    public class HeaderRenderer<TValue>: ComponentBase
    {
        /// <summary>
        /// Specifies the reference of the header toolbar.
        /// </summary>
        private SfToolbar toolbarRef;

        /// <summary>
        /// Gets or sets the value of the schedule in a cascaded parameter.
        /// </summary>
        [CascadingParameter]
        private SfSchedule<TValue> Parent { get; set; }

        /// <summary>
        /// Gets or sets the value of the date range text.
        /// </summary>
        private string dateRangeText { get; set; }

        /// <summary>
        /// Specifies the rendercalendar
        /// </summary>
        private bool renderCalendar { get; set; }

        /// <summary>
        /// Specifies the calendareview
        /// </summary>
        private CalendarView calendarView { get; set; }

        /// <summary>
        /// Specifies the Disable next navigation
        /// </summary>
        private bool disableNextNavigation { get; set; }

        /// <summary>
        /// Specifies the Disable previous navigation
        /// </summary>
        private bool disablePrevNavigation { get; set; }

        /// <summary>
        /// Specifies the Current date
        /// </summary>
        private DateTime currentDate { get; set; }

        /// <summary>
        /// Retrieving the local text from injected service.
        /// </summary>
        [Inject]
        private ISyncfusionStringLocalizer Localizer { get; set; }

        /// <summary>
        /// Specifies the visibility of the previous and next navigation items.
        /// </summary>
        private bool visible { get; set; } = true;

        /// <summary>
        /// Returns whether the Add tool item is visible.
        /// </summary>
        /// <returns></returns>
        private bool IsVisible()
        {
            // The Add item is shown only in adaptive layouts (either flag) on a writable schedule.
            // For example, IsAdaptive true and Readonly false returns AllowAdding, while a
            // non-adaptive layout returns false whatever AllowAdding is.
            if ((Parent.IsAdaptive || Parent.EnableAdaptiveUI) && Parent.Readonly == false)
            {
                return Parent.EventSettings.AllowAdding;
            }
            return false;
        }

        /// <summary>
        /// Records which action caused the latest date change. OnClickHandler sets it to Today,
        /// Next or Previous before awaiting ChangeDateAsync, so the value is already in place while
        /// the parent handles the change. It starts as Next.
        /// </summary>
        internal string PreviousNextType = "Next";

        /// <summary>
        /// Accessibility attributes passed as HtmlAttributes to the previous item. The same
        /// dictionary instance is handed over on every render.
        /// </summary>
        private Dictionary<string, object> previous = new () { { "aria-label", "previous period" }, { "role" , "navigation" } };

        /// <summary>
        /// Accessibility attributes for the next item, passed the same way as those of the previous
        /// item.
        /// </summary>
        private Dictionary<string, object> Next = new () { { "aria-label", "next period" }, { "role" , "navigation" } };

        /// <summary>
        /// aria-live assertive together with aria-atomic true makes assistive technology announce
        /// the whole date range label again whenever its text changes after navigation.
        /// </summary>
        private Dictionary<string, object> DateRange = new () { { "aria-atomic", "true" }, { "aria-live", "assertive" }, { "aria-label", "title" }, { "role", "navigation" } };

        /// <summary>
        /// Handles the calendar change event.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private async Task CalendarChange(ChangedEventArgs<DateTime> args)
        {
            // Only the date part is compared, so picking the day already held in currentDate does
            // nothing. Otherwise the picked value is stored so the next calendar render starts
            // from it. The schedule then navigates to it, and CalendarPopup is called, the same
            // call the DateRange click makes.
            if (args.Value.Date != currentDate.Date)
            {
                currentDate = args.Value;
                await Parent.ChangeDateAsync(args.Value);
                await Parent.CalendarPopup();
            }
        }

        /// <summary>
        /// Sets the view of the header calendar based on the current view.
        /// </summary>
        private void SetCalendarView()
        {
            // Defaults to day picking. Month-based views let the user pick a month (Year level),
            // and year-based views pick a year (Decade level). BuildRenderTree passes this value
            // as both Start and Depth, so the calendar opens and selects at the same level.
            calendarView = CalendarView.Month;
            if (Parent.CurrentView == View.Month || Parent.CurrentView == View.MonthAgenda || Parent.CurrentView == View.TimelineMonth)
            {
                calendarView = CalendarView.Year;
            }
            else if (Parent.CurrentView == View.Year || Parent.CurrentView == View.TimelineYear)
            {
                calendarView = CalendarView.Decade;
            }
        }

        /// <summary>
        /// Handles the on view change event.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        private async Task OnViewChange(int index, ClickEventArgs args)
        {
            // Forwards View.Day and the position of the clicked button in Parent.ScheduleViews,
            // which was captured when the item was rendered, to the parent's view change method.
            await Parent.ChangeCurrentViewAsync(View.Day, index);
        }

        /// <summary>
        /// Handles the on click event.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private async Task OnClickHandler(ClickEventArgs args)
        {
            // Clicks with no Item are ignored, and Ids that match no case also do nothing.
            if (args.Item != null)
            {
                switch (args.Item.Id)
                {
                    case "Today":
                        {
                            // DateTime.Now is passed through Parent.GetCurrentTime before use;
                            // only the date part of the result is compared and navigated to.
                            DateTime todayDate = Parent.GetCurrentTime(DateTime.Now);
                            // Picks the date the header currently represents. In Month view with a
                            // DisplayDate and the selected date outside the rendered weeks, it is
                            // the DisplayDate. In Month view with NumberOfWeeks above zero and the
                            // selected date outside those weeks, it is the first day of the
                            // selected month. Otherwise it is SelectedDate. IsSelectedDate is
                            // reached only after the Month view and options checks pass.
                            DateTime date = (Parent.CurrentView == View.Month && (Parent.ActiveViewOptions != null && Parent.ActiveViewOptions.DisplayDate != null) && !IsSelectedDate()) ? (DateTime)Parent.ActiveViewOptions.DisplayDate : (Parent.CurrentView == View.Month && Parent.ActiveViewOptions != null && Parent.ActiveViewOptions.NumberOfWeeks > 0 && !IsSelectedDate()) ? ScheduleUtils.FirstDateOfMonth(Parent.SelectedDate) : Parent.SelectedDate;
                            // Navigates only when that date is not already today. When it is
                            // today, MonthAgenda instead reloads its data for today through
                            // DataReady, and other views do nothing.
                            if (date.Date != todayDate.Date)
                            {
                                PreviousNextType = "Today";
                                await Parent.ChangeDateAsync(todayDate.Date);
                            }
                            else if (Parent.CurrentView == View.MonthAgenda && Parent.ActiveView != null)
                            {
                                await Parent.ActiveView.DataReady(null, todayDate.Date);
                            }
                            break;
                        }
                    case "DateRange":
                        {
                            DateTime date = (Parent.CurrentView == View.Month && (Parent.ActiveViewOptions != null && Parent.ActiveViewOptions.DisplayDate != null) && !IsSelectedDate()) ? (DateTime)Parent.ActiveViewOptions.DisplayDate : Parent.SelectedDate;
                            // Stores the date the calendar opens on, using the same DisplayDate
                            // rule as Today but without the NumberOfWeeks case. It then sets
                            // renderCalendar so BuildRenderTree includes the SfCalendar in the
                            // popup div; nothing in this class sets it back to false.
                            currentDate = date.Date;
                            renderCalendar = true;
                            await Parent.CalendarPopup();
                            break;
                        }
                    case "Next":
                        // GetNextPreviousDate computes the target date for one step in the given
                        // direction. The type is recorded before navigation starts.
                        PreviousNextType = "Next";
                        await Parent.ChangeDateAsync(Parent.GetNextPreviousDate("Next"));
                        break;
                    case "Previous":
                        PreviousNextType = "Previous";
                        await Parent.ChangeDateAsync(Parent.GetNextPreviousDate("Previous"));
                        break;
                    case "Add":
                        {
                            // Uses the active cell when one exists. Otherwise it builds a
                            // one-slot, non-all-day range on SelectedDate in the current UI group.
                            CellClickEventArgs cellArgs = new CellClickEventArgs();
                            if(Parent.ActiveCellData != null)
                            {
                                // Existing active cell data is passed on as it is, including its
                                // times and group.
                                cellArgs = Parent.ActiveCellData;
                            }
                            else
                            {
                                // Slot length in milliseconds: Interval is scaled by 60000 and
                                // divided among SlotCount slots. For example, Interval 60 with
                                // SlotCount 2 gives 1,800,000.
                                double interval = Parent.ActiveViewOptions.TimeScale.Interval * 60000 / Parent.ActiveViewOptions.TimeScale.SlotCount;
                                DateTime argDate = Parent.SelectedDate;
                                // The date comes from SelectedDate, but the hour comes from the
                                // current clock time, not from SelectedDate.
                                DateTime start = argDate.Date + new TimeSpan(DateTime.Now.Hour, (int)(Math.Round(argDate.Minute / interval) * interval), 0);
                                cellArgs.StartTime = start;
                                // The end is exactly one slot after the start.
                                cellArgs.EndTime = start.AddMilliseconds(interval);
                                cellArgs.IsAllDay = false;
                                cellArgs.GroupIndex = Parent.UIStateValues.GroupIndex;
                            }
                            // Either path opens the editor in Add mode with the prepared cell
                            // data.
                            await Parent.OpenEditorAsync(cellArgs, CurrentAction.Add);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Returns whether the selected date lies within the rendered weeks.
        /// </summary>
        /// <returns></returns>
        private bool IsSelectedDate()
        {
            // Widens the rendered span to whole weeks. The first rendered date moves back to the
            // start of its week using FirstDayOfWeek, and the last rendered date moves to the
            // start of its week plus six days. For example, rendered dates from a Wednesday to a
            // Tuesday, with Sunday as the first day, cover the Sunday before through the Saturday
            // after. The result is true only when SelectedDate falls in that inclusive span.
            // RenderDates must hold at least one date, since First and Last throw on an empty
            // sequence.
            DateTime firstDate = Parent.ActiveView.RenderDates.First().Date;
            firstDate = ScheduleUtils.GetWeekFirstDate(firstDate.Date, Parent.ActiveViewOptions.FirstDayOfWeek);
            if (firstDate.Date <= Parent.SelectedDate.Date)
            {
                DateTime endDate = Parent.ActiveView.RenderDates.Last().Date;
                endDate = ScheduleUtils.GetWeekFirstDate(endDate.Date, Parent.ActiveViewOptions.FirstDayOfWeek);
                endDate = endDate.AddDays(6);
                if (endDate.Date >= Parent.SelectedDate.Date)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Method is used to format the date range.
        /// </summary>
        private string FormatDateRange(DateTime startDate, DateTime endDate)
        {
            // A view DateFormat takes priority. Equal dates give one formatted date; otherwise
            // both dates are formatted with it and joined by a dash.
            if (Parent.ActiveViewOptions != null && Parent.ActiveViewOptions.DateFormat != null)
            {
                if (startDate == endDate)
                {
                    return Intl.GetDateFormat(startDate, Parent.ActiveViewOptions.DateFormat);
                }
                else
                {
                    return Intl.GetDateFormat(startDate, Parent.ActiveViewOptions.DateFormat) + " - " + Intl.GetDateFormat(endDate, Parent.ActiveViewOptions.DateFormat);
                }
            }
            // Without a view format, a fixed fallback pattern is used. Equal dates return a single
            // full date in that pattern.
            string format = "MMMM d, yyyy";
            if (startDate == endDate)
            {
                return Intl.GetDateFormat(startDate, format);
            }
            // The first letter of the format decides the order of day and month in the compact
            // range. With the fallback pattern that letter is m, so the month-first layouts apply.
            string lowerFormat = format.Trim().ToLowerInvariant();
            string formattedDate = string.Empty;
            // Day-first: shared parts are printed once. Within one month this gives the two days
            // followed by the month and year. Across months it gives both days with short month
            // names and one year, and across years each side carries its own year.
            if (lowerFormat.Substring(0, 1) == "d")
            {
                if (startDate.Year == endDate.Year)
                {
                    if (startDate.Month == endDate.Month)
                    {
                        formattedDate = Intl.GetDateFormat(startDate, "dd") + " - " + Intl.GetDateFormat(endDate, "dd MMMM yyyy");
                    }
                    else
                    {
                        formattedDate = Intl.GetDateFormat(startDate, "dd MMM") + " - " + Intl.GetDateFormat(endDate, "dd MMM yyyy");
                    }
                }
                else
                {
                    formattedDate = Intl.GetDateFormat(startDate, "dd MMM yyyy") + " - " + Intl.GetDateFormat(endDate, "dd MMM yyyy");
                }

            }
            else if (lowerFormat.Substring(0, 1) == "m")
            {
                // Month-first: a start on the 3rd and an end on the 9th of the same month renders
                // as the full month name with 03, a dash, then 09 and the year. Crossing months
                // repeats short month names with one year, and crossing years prints the year on
                // both sides.
                if (startDate.Year == endDate.Year)
                {
                    if (startDate.Month == endDate.Month)
                    {
                        formattedDate = Intl.GetDateFormat(startDate, "MMMM dd") + " - " + Intl.GetDateFormat(endDate, "dd, yyyy");
                    }
                    else
                    {
                        formattedDate = Intl.GetDateFormat(startDate, "MMM dd") + " - " + Intl.GetDateFormat(endDate, "MMM dd, yyyy");
                    }
                }
                else
                {
                    formattedDate = Intl.GetDateFormat(startDate, "MMM dd, yyyy") + " - " + Intl.GetDateFormat(endDate, "MMM dd, yyyy");
                }
            }
            else
            {
                // Any other leading letter formats both dates in full with the same pattern.
                formattedDate = Intl.GetDateFormat(startDate, format) + " - " + Intl.GetDateFormat(endDate, format);
            }
            return formattedDate;
        }

        /// <summary>
        /// Updates and retrieves the date range text for the header renderer based on the current view.
        /// </summary>
        /// <returns>A string representing the updated date range text.</returns>
        public string UpdateDateRangeText(DateTime? date = null)
        {
            // Chooses the header label by view family. The optional date is used only by the
            // Agenda branch.
            DateTime selectedDate = Parent.SelectedDate;
            switch (Parent.CurrentView)
            {
                case View.Day:
                case View.Week:
                case View.WorkWeek:
                case View.TimelineDay:
                case View.TimelineWeek:
                case View.TimelineWorkWeek:
                    // Adaptive layouts show only month and year; otherwise the label spans the
                    // first to the last rendered date. With no ActiveView or RenderDates and a
                    // non-adaptive layout, the case breaks and the method returns null, so the
                    // label has no text until the next refresh.
                    if (Parent.IsAdaptive)
                    {
                        return Intl.GetDateFormat(selectedDate, "MMMM yyyy");
                    }
                    else if (Parent.ActiveView != null && Parent.ActiveView.RenderDates != null)
                    {
                        return FormatDateRange(Parent.ActiveView.RenderDates.First(), Parent.ActiveView.RenderDates.Last());
                    }
                    break;
                case View.Month:
                case View.MonthAgenda:
                case View.TimelineMonth:
                    // Month-style labels are used when the layout is adaptive, or when the view
                    // options exist but set no DateFormat. A non-adaptive view with a DateFormat,
                    // or with no options at all, falls through to the single formatted date at the
                    // end of the case.
                    if (Parent.IsAdaptive || (Parent.ActiveViewOptions != null && Parent.ActiveViewOptions.DateFormat == null))
                    {
                        bool adjust = false;
                        DateTime startDate = selectedDate;
                        DateTime endDate = selectedDate;
                        // For a custom month layout the range is rebuilt from whole weeks. Start
                        // is the week start of the first rendered date, and end is start plus 7 ×
                        // NumberOfWeeks − 1 days; when NumberOfWeeks is not positive, 6 weeks are
                        // used, which puts end 41 days later. adjust is set when that span crosses
                        // a month or a year.
                        if (Parent.ActiveView != null && Parent.IsCustomMonth())
                        {
                            startDate = ScheduleUtils.GetWeekFirstDate(Parent.ActiveView.RenderDates[0], Parent.ActiveViewOptions.FirstDayOfWeek);
                            endDate = startDate.AddDays((7 * (Parent.ActiveViewOptions.NumberOfWeeks > 0 ? Parent.ActiveViewOptions.NumberOfWeeks : 6)) - 1);
                            adjust = startDate.Month != endDate.Month || !(startDate.Year == endDate.Year);
                        }
                        // Shows a month range when the view steps by more than one month (except
                        // in a custom Month view) or when adjust was set. With Interval 3 starting
                        // in January, lastDate is the end of January plus two months, which falls
                        // in March, giving January - March and the year. If the months straddle a
                        // year end, both years are printed.
                        if ((Parent.ActiveViewOptions != null && Parent.ActiveViewOptions.Interval > 1 && (Parent.CurrentView != View.Month || !Parent.IsCustomMonth())) || adjust)
                        {
                            DateTime lastDate = !adjust ? ScheduleUtils.LastDateOfMonth(startDate).AddMonths(Parent.ActiveViewOptions.Interval - 1) : endDate;
                            if (startDate.Year == lastDate.Year)
                            {
                                return Intl.GetDateFormat(startDate, "MMMM") + " - " + Intl.GetDateFormat(lastDate, "MMMM") + " " + Intl.GetDateFormat(lastDate.Year);
                            }
                            else
                            {
                                return Intl.GetDateFormat(startDate, "MMMM") + " " + Intl.GetDateFormat(startDate.Year) + " - " + Intl.GetDateFormat(lastDate, "MMMM") + " " + Intl.GetDateFormat(lastDate.Year);
                            }

                        }
                        // Plain month and year when no range is needed.
                        return Intl.GetDateFormat(startDate, "MMMM yyyy");
                    }
                    return FormatDateRange(selectedDate, selectedDate);
                case View.Year:
                case View.TimelineYear:
                    {
                        // The label covers MonthsCount months, starting at FirstMonthOfYear in the
                        // selected year. Values above 12 wrap into the following year:
                        // FirstMonthOfYear 14 gives month 2, and adding 2 months to December 1 of
                        // the selected year lands in the next year, so the range starts in
                        // February of that next year.
                        int cYear = Parent.SelectedDate.Year;
                        int firstMonth = Parent.ActiveViewOptions.FirstMonthOfYear;
                        if (Parent.ActiveViewOptions.FirstMonthOfYear > 12)
                        {
                            firstMonth = Parent.ActiveViewOptions.FirstMonthOfYear % 12;
                            cYear = new DateTime(cYear, 12, 1).AddMonths(firstMonth).Year;
                        }
                        DateTime firstDate = new DateTime(cYear, firstMonth, 1);
                        // lastDate is the day before firstDate plus MonthsCount months. With first
                        // month 4 and 12 months it is the last day of March in the next year, so
                        // the label shows both months with their years. First month 1 with 12
                        // months stays in one year and shows just the year.
                        DateTime lastDate = new DateTime(firstDate.Ticks);
                        lastDate = lastDate.AddMonths(Parent.ActiveViewOptions.MonthsCount);
                        lastDate = lastDate.AddDays(-1);
                        if (firstDate.Year != lastDate.Year)
                        {
                            return Intl.GetDateFormat(firstDate, "MMM yyyy") + " - " + Intl.GetDateFormat(lastDate, "MMM yyyy");
                        }
                        return Intl.GetDateFormat(firstDate, "yyyy");
                    }
                case View.Agenda:
                    {
                        // A view DateFormat replaces the month-and-year default for the
                        // single-date label.
                        string format = (Parent.ActiveViewOptions != null && Parent.ActiveViewOptions.DateFormat != null) ? Parent.ActiveViewOptions.DateFormat : "MMMM yyyy";
                        // With virtual scrolling or an adaptive layout the label shows one date:
                        // the date passed in (for example through RefreshToolbar) when given, else
                        // SelectedDate.
                        if ((Parent.ActiveViewOptions != null && Parent.ActiveViewOptions.AllowVirtualScrolling == true) || Parent.IsAdaptive)
                        {
                            return Intl.GetDateFormat((date != null) ? (DateTime)date : selectedDate, format);
                        }
                        else
                        {
                            // Otherwise the label spans AgendaDaysCount days inclusive. A count of
                            // 7 gives SelectedDate through SelectedDate plus 6 days.
                            DateTime lastDate = selectedDate.AddDays(Parent.AgendaDaysCount - 1);
                            return FormatDateRange(selectedDate, lastDate);
                        }
                    }
                default:
                    // Any other view shows the selected date in the standard Y year-month pattern.
                    return Intl.GetDateFormat(Parent.SelectedDate, "Y");
            }
            // Reached only from the first case, when it finds neither an adaptive layout nor
            // rendered dates.
            return null;
        }

        /// <summary>
        /// Refreshes the toolbar state with the provided date and updates relevant properties.
        /// </summary>
        /// <param name="date">Optional date to use when refreshing the toolbar. If not provided, uses current date.</param>
        /// <param name="refresh">Whether the component is re-rendered after the update.</param>
        public void RefreshToolbar(DateTime? date = null,bool refresh = false)
        {
            // Recomputes every value the toolbar render reads. All of them are set before the
            // optional StateHasChanged, so a forced render never mixes old and new state.
            dateRangeText = UpdateDateRangeText(date);
            SetCalendarView();
            if (Parent.ActiveView != null && Parent.ActiveViewOptions != null)
            {
                // Previous is disabled once the first rendered date is on or before MinDate's
                // date, and Next once the last rendered date is on or after MaxDate's date. When
                // ActiveView or its options are missing, both flags keep their earlier values.
                // FirstOrDefault on an empty list yields DateTime.MinValue, which disables
                // Previous.
                disablePrevNavigation = Parent.ActiveView.RenderDates.FirstOrDefault() <= Parent.MinDate.Date;
                disableNextNavigation = Parent.ActiveView.RenderDates.LastOrDefault() >= Parent.MaxDate.Date;
            }
            // Previous and Next are hidden only in Agenda view with virtual scrolling enabled.
            visible = Parent.CurrentView != View.Agenda || (Parent.ActiveViewOptions == null || !Parent.ActiveViewOptions.AllowVirtualScrolling);
            // Without refresh, the new values appear only on the component's next render.
            if(refresh)
            {
                StateHasChanged();
            }
        }

        internal async Task RefreshOverflow()
        {
            // Does nothing until the toolbar reference has been captured, which happens after the
            // first render.
            if (toolbarRef != null)
            {
                await toolbarRef.RefreshOverflowAsync();
            }
        }

        protected override void OnInitialized()
        {
            // Only the label and the calendar level are computed here. The navigation disabled
            // flags start false and visibility starts true until RefreshToolbar runs.
            base.OnInitialized();
            dateRangeText = UpdateDateRangeText();
            SetCalendarView();
        }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // The toolbar overflows into a popup. Its reference is captured further down so
            // RefreshOverflow can reach it.
            __builder.OpenComponent<SfToolbar>(0);
            __builder.AddComponentParameter(1, "OverflowMode", OverflowMode.Popup);
            __builder.AddComponentParameter(2, "EnableRtl", Parent.EnableRtl);
            __builder.AddComponentParameter(3, "CssClass", "e-schedule-toolbar");
            __builder.AddComponentParameter(4, "aria-label", "Scheduler");
            __builder.AddAttribute(5, "ChildContent", (RenderFragment)(toolbarBuilder =>
            {
                toolbarBuilder.OpenComponent<ToolbarItems>(6);
                toolbarBuilder.AddAttribute(7, "ChildContent", (RenderFragment)(itemsBuilder =>
                {
                    // A parent toolbar definition with items replaces the default layout. Segments
                    // render in their declared order. Custom segments produce a plain input item,
                    // a separator, or a templated item holding the segment's content.
                    if (Parent.ScheduleToolBarRef != null && Parent.ScheduleToolBarRef.Items.Count > 0)
                    {
                        foreach (ScheduleToolBar.ToolbarSegment segment in Parent.ScheduleToolBarRef.Segments)
                        {
                            switch (segment.Kind)
                            {
                                case ScheduleToolBarItem.DateRange:
                                    RenderDateRangeItem(itemsBuilder);
                                    break;
                                case ScheduleToolBarItem.Views:
                                    // View buttons appear only when more than one view is
                                    // configured.
                                    if (Parent.ScheduleViews != null && Parent.ScheduleViews.Count > 1)
                                    {
                                        RenderViewItems(itemsBuilder);
                                    }
                                    break;
                                case ScheduleToolBarItem.Previous:
                                    RenderNavigationItem(itemsBuilder, "Previous", disablePrevNavigation, "e-icon-prev", "Schedule_Previous", "e-prev", previous);
                                    break;
                                case ScheduleToolBarItem.Next:
                                    RenderNavigationItem(itemsBuilder, "Next", disableNextNavigation, "e-icon-next", "Schedule_next", "e-next", Next);
                                    break;
                                case ScheduleToolBarItem.Today:
                                    RenderTodayItem(itemsBuilder);
                                    break;
                                case ScheduleToolBarItem.NewEvent:
                                    RenderAddItem(itemsBuilder);
                                    break;
                                case ScheduleToolBarItem.Custom:
                                    switch (segment.Type)
                                    {
                                        case ItemType.Input:
                                            itemsBuilder.OpenComponent<ToolbarItem>(8);
                                            itemsBuilder.AddComponentParameter(9, "Type", ItemType.Input);
                                            itemsBuilder.CloseComponent();
                                            break;
                                        case ItemType.Separator:
                                            itemsBuilder.OpenComponent<ToolbarItem>(10);
                                            itemsBuilder.AddComponentParameter(11, "Type", ItemType.Separator);
                                            itemsBuilder.CloseComponent();
                                            break;
                                        default:
                                            itemsBuilder.OpenComponent<ToolbarItem>(12);
                                            itemsBuilder.AddComponentParameter(13, "Type", segment.Type);
                                            itemsBuilder.AddAttribute(14, "Template", (RenderFragment)(templateBuilder =>
                                            {
                                                templateBuilder.AddContent(15, segment.CustomContent);
                                            }));
                                            itemsBuilder.CloseComponent();
                                            break;
                                    }
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // Default order: previous, next, date range, an empty Input item, new
                        // event, today, and then, when there is more than one view, a separator
                        // and the view buttons.
                        RenderNavigationItem(itemsBuilder, "Previous", disablePrevNavigation, "e-icon-prev", "Schedule_Previous", "e-prev", previous);
                        RenderNavigationItem(itemsBuilder, "Next", disableNextNavigation, "e-icon-next", "Schedule_next", "e-next", Next);
                        RenderDateRangeItem(itemsBuilder);
                        itemsBuilder.OpenComponent<ToolbarItem>(16);
                        itemsBuilder.AddComponentParameter(17, "Type", ItemType.Input);
                        itemsBuilder.CloseComponent();
                        RenderAddItem(itemsBuilder);
                        RenderTodayItem(itemsBuilder);
                        if (Parent.ScheduleViews != null && Parent.ScheduleViews.Count > 1)
                        {
                            itemsBuilder.OpenComponent<ToolbarItem>(18);
                            itemsBuilder.AddComponentParameter(19, "Type", ItemType.Separator);
                            itemsBuilder.AddComponentParameter(20, "CssClass", "e-schedule-seperator");
                            // The separator is hidden only when both IsAdaptive and
                            // EnableAdaptiveUI are true.
                            itemsBuilder.AddComponentParameter(21, "Visible", !Parent.IsAdaptive || !Parent.EnableAdaptiveUI);
                            itemsBuilder.CloseComponent();
                        }
                        if (Parent.ScheduleViews != null && Parent.ScheduleViews.Count > 1)
                        {
                            RenderViewItems(itemsBuilder);
                        }
                    }
                }));
                toolbarBuilder.CloseComponent();
            }));
            // Stores the rendered toolbar instance for RefreshOverflow.
            __builder.AddComponentReferenceCapture(22, value => toolbarRef = (SfToolbar)value);
            __builder.CloseComponent();
            // The popup container div is always emitted. The calendar inside it appears only after
            // the first DateRange click sets renderCalendar.
            __builder.OpenElement(23, "div");
            __builder.AddAttribute(24, "class", "e-header-popup");
            if (renderCalendar == true)
            {
                __builder.OpenComponent<SfCalendar<DateTime>>(25);
                // currentDate was set by the DateRange click or the last calendar change, so the
                // calendar opens on the date the header represents. Min and Max limit selection to
                // the schedule's range, and Start and Depth both take calendarView.
                __builder.AddComponentParameter(26, "Value", currentDate);
                __builder.AddComponentParameter(27, "Min", Parent.MinDate);
                __builder.AddComponentParameter(28, "Max", Parent.MaxDate);
                __builder.AddComponentParameter(29, "FirstDayOfWeek", Parent.ActiveViewOptions.FirstDayOfWeek);
                __builder.AddComponentParameter(30, "WeekNumber", Parent.ActiveViewOptions.ShowWeekNumber);
                __builder.AddComponentParameter(31, "WeekRule", Parent.WeekRule);
                __builder.AddComponentParameter(32, "Start", calendarView);
                __builder.AddComponentParameter(33, "Depth", calendarView);
                __builder.AddComponentParameter(34, "EnableRtl", Parent.EnableRtl);
                __builder.AddComponentParameter(35, "CssClass", "e-header-calendar");
                __builder.AddAttribute(36, "ChildContent", (RenderFragment)(calendarBuilder =>
                {
                    calendarBuilder.OpenComponent<CalendarEvents<DateTime>>(37);
                    // Value changes go to CalendarChange, which ignores a pick on the same date.
                    calendarBuilder.AddComponentParameter(38, "ValueChange", EventCallback.Factory.Create<ChangedEventArgs<DateTime>>(this, CalendarChange));
                    calendarBuilder.CloseComponent();
                }));
                __builder.CloseComponent();
            }
            __builder.CloseElement();
        }

        /// <summary>
        /// Renders the date range item of the toolbar.
        /// </summary>
        private void RenderDateRangeItem(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ToolbarItem>(100);
            // The click goes to OnClickHandler, whose DateRange case prepares and shows the
            // calendar.
            builder.AddComponentParameter(101, "OnClick", EventCallback.Factory.Create<ClickEventArgs>(this, OnClickHandler));
            builder.AddComponentParameter(102, "Id", "DateRange");
            builder.AddComponentParameter(103, "SuffixIcon", "e-icon-down-arrow");
            builder.AddComponentParameter(104, "Overflow", OverflowOption.Show);
            builder.AddComponentParameter(105, "CssClass", "e-date-range");
            builder.AddComponentParameter(106, "HtmlAttributes", DateRange);
            builder.AddAttribute(107, "Template", (RenderFragment)(templateBuilder =>
            {
                templateBuilder.OpenElement(108, "button");
                templateBuilder.AddAttribute(109, "class", "e-control e-btn e-lib e-tbar-btn e-tbtn-txt e-schedule-date-range-tbtn");
                templateBuilder.AddAttribute(110, "type", "button");
                templateBuilder.AddAttribute(111, "tabindex", "-1");
                templateBuilder.AddAttribute(112, "aria-haspopup", "true");
                templateBuilder.OpenElement(113, "span");
                templateBuilder.AddAttribute(114, "class", "e-tbar-btn-text");
                // A view DateRangeTemplate receives the first and last rendered dates and the
                // current view, and replaces the computed text. It is used only when ActiveView
                // exists.
                if (Parent.ActiveView != null && Parent.ActiveViewOptions.DateRangeTemplate != null)
                {
                    var viewData = new DateRangeTemplateContext
                    {
                        StartDate = Parent.ActiveView.RenderDates.First(),
                        EndDate = Parent.ActiveView.RenderDates.Last(),
                        CurrentView = Parent.CurrentView
                    };
                    templateBuilder.AddContent(115, Parent.ActiveViewOptions.DateRangeTemplate(viewData));
                }
                else
                {
                    // Otherwise the text last computed by UpdateDateRangeText is shown.
                    templateBuilder.AddContent(116, dateRangeText);
                }
                templateBuilder.CloseElement();
                // Static down-arrow icon markup placed after the text inside the button.
                templateBuilder.AddMarkupContent(117, "<span class=\"e-icon-down-arrow e-icons e-btn-icon e-icon-right\"></span>");
                templateBuilder.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders a previous or next navigation item of the toolbar.
        /// </summary>
        private void RenderNavigationItem(RenderTreeBuilder builder, string id, bool disabled, string prefixIcon, string tooltipKey, string cssClass, Dictionary<string, object> htmlAttributes)
        {
            builder.OpenComponent<ToolbarItem>(130);
            // id selects the OnClickHandler case, so it must be Previous or Next. visible comes
            // from RefreshToolbar and hides both items in virtual-scrolling Agenda.
            builder.AddComponentParameter(131, "OnClick", EventCallback.Factory.Create<ClickEventArgs>(this, OnClickHandler));
            builder.AddComponentParameter(132, "Type", ItemType.Button);
            builder.AddComponentParameter(133, "Id", id);
            builder.AddComponentParameter(134, "Visible", visible);
            builder.AddComponentParameter(135, "Disabled", disabled);
            builder.AddComponentParameter(136, "PrefixIcon", prefixIcon);
            // The tooltip text is looked up from the localizer by the given key.
            builder.AddComponentParameter(137, "TooltipText", Localizer.GetText(tooltipKey));
            builder.AddComponentParameter(138, "Overflow", OverflowOption.Show);
            builder.AddComponentParameter(139, "CssClass", cssClass);
            builder.AddComponentParameter(140, "HtmlAttributes", htmlAttributes);
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders the today item of the toolbar.
        /// </summary>
        private void RenderTodayItem(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ToolbarItem>(150);
            // The Today Id routes to the Today case of OnClickHandler. In adaptive layouts the
            // item is always placed in the overflow popup.
            builder.AddComponentParameter(151, "OnClick", EventCallback.Factory.Create<ClickEventArgs>(this, OnClickHandler));
            builder.AddComponentParameter(152, "Type", ItemType.Button);
            builder.AddComponentParameter(153, "Id", "Today");
            builder.AddComponentParameter(154, "PrefixIcon", "e-icon-today");
            builder.AddComponentParameter(155, "Text", Localizer.GetText("Schedule_Today"));
            builder.AddComponentParameter(156, "ShowAlwaysInPopup", Parent.IsAdaptive || Parent.EnableAdaptiveUI);
            builder.AddComponentParameter(157, "Overflow", OverflowOption.Show);
            builder.AddComponentParameter(158, "CssClass", "e-today");
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders the new event item of the toolbar.
        /// </summary>
        private void RenderAddItem(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ToolbarItem>(170);
            builder.AddComponentParameter(171, "OnClick", EventCallback.Factory.Create<ClickEventArgs>(this, OnClickHandler));
            builder.AddComponentParameter(172, "Type", ItemType.Button);
            builder.AddComponentParameter(173, "Id", "Add");
            builder.AddComponentParameter(174, "Text", Localizer.GetText("Schedule_NewEvent"));
            // Visibility follows IsVisible, so only adaptive, writable schedules that allow adding
            // show this item.
            builder.AddComponentParameter(175, "Visible", IsVisible());
            builder.AddComponentParameter(176, "PrefixIcon", "e-icon-add");
            builder.AddComponentParameter(177, "ShowAlwaysInPopup", Parent.IsAdaptive || Parent.EnableAdaptiveUI);
            builder.AddComponentParameter(178, "Overflow", OverflowOption.Show);
            builder.AddComponentParameter(179, "CssClass", "e-add");
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders the view switching items of the toolbar.
        /// </summary>
        private void RenderViewItems(RenderTreeBuilder builder)
        {
            for (int ele = 0; ele < Parent.ScheduleViews.Count; ele++)
            {
                string displayName = Parent.ScheduleViews[ele].DisplayName;
                string cssClass = string.Empty;
                // The click lambda captures a per-iteration copy. A for loop shares one variable
                // across iterations, so capturing ele directly would give every button the loop's
                // final value.
                int index = ele;

                // Requiring both the view type and ViewIndex to match marks only one button
                // active, even when the same view type is configured twice.
                if (Parent.ScheduleViews[ele].Option == Parent.CurrentView && index == Parent.ViewIndex)
                {
                    cssClass = " e-active-view";
                }

                string prefixIcon;
                string textKey;
                string viewClass;
                switch (Parent.ScheduleViews[ele].Option)
                {
                    case View.Day:
                        prefixIcon = "e-icon-day";
                        textKey = "Schedule_Day";
                        viewClass = "e-views e-day";
                        break;
                    case View.Week:
                        prefixIcon = "e-icon-week";
                        textKey = "Schedule_Week";
                        viewClass = "e-views e-week";
                        break;
                    case View.WorkWeek:
                        prefixIcon = "e-icon-workweek";
                        textKey = "Schedule_WorkWeek";
                        viewClass = "e-views e-work-week";
                        break;
                    case View.Month:
                        prefixIcon = "e-icon-month";
                        textKey = "Schedule_Month";
                        viewClass = "e-views e-month";
                        break;
                    case View.Year:
                        prefixIcon = "e-icon-year";
                        textKey = "Schedule_Year";
                        viewClass = "e-views e-year";
                        break;
                    case View.Agenda:
                        prefixIcon = "e-icon-agenda";
                        textKey = "Schedule_Agenda";
                        viewClass = "e-views e-agenda";
                        break;
                    case View.MonthAgenda:
                        prefixIcon = "e-icon-month-agenda";
                        textKey = "Schedule_MonthAgenda";
                        viewClass = "e-views e-month-agenda";
                        break;
                    case View.TimelineDay:
                        prefixIcon = "e-icon-timeline-day";
                        textKey = "Schedule_TimelineDay";
                        viewClass = "e-views e-timeline-day";
                        break;
                    case View.TimelineWeek:
                        prefixIcon = "e-icon-timeline-week";
                        textKey = "Schedule_TimelineWeek";
                        viewClass = "e-views e-timeline-week";
                        break;
                    case View.TimelineWorkWeek:
                        prefixIcon = "e-icon-timeline-workweek";
                        textKey = "Schedule_TimelineWorkWeek";
                        viewClass = "e-views e-timeline-work-week";
                        break;
                    case View.TimelineMonth:
                        prefixIcon = "e-icon-timeline-month";
                        textKey = "Schedule_TimelineMonth";
                        viewClass = "e-views e-timeline-month";
                        break;
                    case View.TimelineYear:
                        // Timeline year icons depend on orientation: Vertical adds -vertical, and
                        // any other orientation adds -horizontal.
                        string icon = Parent.ScheduleViews[ele].Orientation == Orientation.Vertical ? "-vertical" : "-horizontal";
                        prefixIcon = "e-icon-timeline-year" + icon;
                        textKey = "Schedule_TimelineYear";
                        viewClass = "e-views e-timeline-year";
                        break;
                    default:
                        // Options without a case render no button. The loop index still advances,
                        // so later buttons keep their positions in ScheduleViews.
                        continue;
                }

                builder.OpenComponent<ToolbarItem>(200);
                builder.AddComponentParameter(201, "OnClick", EventCallback.Factory.Create<ClickEventArgs>(this, e => OnViewChange(index, e)));
                builder.AddComponentParameter(202, "Type", ItemType.Button);
                builder.AddComponentParameter(203, "PrefixIcon", prefixIcon);
                // A DisplayName on the view overrides the localized default label.
                builder.AddComponentParameter(204, "Text", displayName ?? Localizer.GetText(textKey));
                builder.AddComponentParameter(205, "ShowAlwaysInPopup", Parent.IsAdaptive || Parent.EnableAdaptiveUI);
                builder.AddComponentParameter(206, "CssClass", viewClass + cssClass);
                builder.CloseComponent();
            }
        }
    }
}
