/*
 * Renders the scheduler's header toolbar and the date-picker popup beneath it, and turns toolbar
 * clicks into date and view changes on the cascaded schedule. RefreshToolbar and OnInitialized
 * compute the range label, the picker depth and the previous/next disabled state. BuildRenderTree
 * and the Render*Item helpers then read those fields. Every fixed item routes its click through
 * OnClickHandler, which matches on the text after the last underscore of the item id, while view
 * buttons call OnViewChange with their captured index. Picking a date in the popup goes back to
 * the schedule through CalendarChange.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Internal;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Spinner;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using static Syncfusion.Blazor.Schedule.ScheduleToolBar;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// A component to render the header bar with date range, views navigation and Add buttons.
    /// </summary>
    public class HeaderRenderer<TValue> : ComponentBase
    {
        /// <summary>
        /// SfSchedule component instance
        /// </summary>
        [CascadingParameter]
        private SfSchedule<TValue> Parent { get; set; }

        /// <summary>
        /// To hide the Previous and Next toolbar buttons.
        /// </summary>
        private bool visible { get; set; } = true;

        /// <summary>
        /// The next or previous type.
        /// </summary>
        internal string PreviousNextType = "Next";

        /// <summary>
        /// Supplies the localized tooltip and button texts and the toolbar's aria-label, each
        /// looked up by key while rendering.
        /// </summary>
        [Inject]
        private ISyncfusionStringLocalizer Localizer { get; set; }

        /// <summary>
        /// The 'dateRangeText' specifies the date range in schedule header in a specific format.
        /// </summary>
        private string dateRangeText { get; set; }

        /// <summary>
        /// To render the calender object.
        /// </summary>
        private bool renderCalendar { get; set; }

        /// <summary>
        /// The start depth of a calendar.
        /// </summary>
        private CalendarView calendarView { get; set; }

        /// <summary>
        /// To disable the toolbar next button.
        /// </summary>
        private bool disableNextNavigation { get; set; }

        /// <summary>
        /// To disable the toolbar previous button.
        /// </summary>
        private bool disablePrevNavigation { get; set; }

        /// <summary>
        /// Passed as HtmlAttributes to the date-range item: aria-live "assertive" with aria-atomic
        /// makes screen readers read the whole label again when navigation changes it.
        /// </summary>
        private Dictionary<string, object> DateRange = new Dictionary<string, object>
        { { "aria-atomic", "true" }, { "aria-live", "assertive" } };

        /// <summary>
        /// Builds a toolbar item id from the Schedule instance's id prefix and the given suffix.
        /// </summary>
        internal string ToolbarId(string suffix)
        {
            // For a prefix "sched1" and suffix "Next" this gives "sched1_Next"; ToolbarSuffix
            // splits at the last underscore, so suffixes must not contain one.
            return Parent.ToolbarIdPrefix + "_" + suffix;
        }

        /// <summary>
        /// The 'currentDate' specifies the selected date.
        /// </summary>
        private DateTime currentDate { get; set; }

        /// <summary>
        /// The New Event button shows only in adaptive layouts (either adaptive flag) and only when
        /// the schedule is not read-only and adding events is allowed; on the desktop layout it is
        /// always hidden.
        /// </summary>
        private bool IsVisible()
        {
            if (this.Parent.IsAdaptive || this.Parent.EnableAdaptiveUI)
                return !this.Parent.Readonly ? this.Parent.EventSettings.AllowAdding : false;
            return false;
        }

        /// <summary>
        /// Handles a pick in the popup calendar, which is bound to currentDate.
        /// </summary>
        private async Task CalendarChange(ChangedEventArgs<DateTime> args)
        {
            // Compares dates only, so choosing the day that is already current does nothing and
            // the popup stays as it is.
            if (args.Value.Date != this.currentDate.Date)
            {
                // Stored first so the calendar's Value parameter already matches on the re-render
                // that follows the date change.
                this.currentDate = args.Value;
                await this.Parent.ChangeDateAsync(args.Value);
                // Called after the date change has been awaited, so the popup is handled only once
                // the schedule shows the new date.
                await this.Parent.CalendarPopup();
            }
        }

        /// <summary>
        /// Chooses the picker depth for the current view: month-based views pick a month (Year
        /// level), year-based views pick a year (Decade level), others pick a day (Month level).
        /// The value is passed as both Start and Depth, so the calendar opens and stays at that
        /// level.
        /// </summary>
        private void SetCalendarView()
        {
            CalendarView start = CalendarView.Month;

            switch (this.Parent.CurrentView)
            {
                case View.Month:
                case View.MonthAgenda:
                case View.TimelineMonth:
                    start = CalendarView.Year;
                    break;

                case View.Year:
                case View.TimelineYear:
                    start = CalendarView.Decade;
                    break;
                default:
                    //don't modify calendar view in default case.
                    break;
            }

            this.calendarView = start;
        }

        /// <summary>
        /// Runs for the view button at the given position; the index is copied per item in
        /// RenderViewItems, so each button passes its own position.
        /// </summary>
        private async Task OnViewChange(int index, ClickEventArgs args)
        {
            await this.Parent.ChangeCurrentViewAsync(View.Day, index);
        }
        /// <summary>
        /// Shared click handler for the date-range, previous, next, today and New Event items; view
        /// buttons use OnViewChange instead. Clicks with no item, or with an unknown suffix, do
        /// nothing.
        /// </summary>
        private async Task OnClickHandler(ClickEventArgs args)
        {
            if (args.Item != null)
            {
                // Strip the per-instance prefix so the switch matches the item suffix.
                string suffix = ToolbarSuffix(args.Item.Id);
                switch (suffix)
                {
                    case "Today":
                        DateTime date;
                        // The current time is adjusted by the schedule before comparing, so
                        // "today" follows the schedule's own clock, not only the machine's.
                        DateTime today = this.Parent.GetCurrentTime(DateTime.Now);
                        // Picks the date the view is anchored to: in Month view with the selected
                        // date outside the rendered weeks, the view's DisplayDate if set, else the
                        // first of the selected month when NumberOfWeeks is set; in every other
                        // case the selected date.
                        date = (this.Parent.CurrentView == View.Month && this.Parent.ActiveViewOptions != null && this.Parent.ActiveViewOptions.DisplayDate.HasValue && !IsSelectedDate()) ? this.Parent.ActiveViewOptions.DisplayDate.Value : ((this.Parent.CurrentView == View.Month && this.Parent.ActiveViewOptions != null && this.Parent.ActiveViewOptions.NumberOfWeeks > 0 && !IsSelectedDate()) ? ScheduleUtils.FirstDateOfMonth(this.Parent.SelectedDate) : this.Parent.SelectedDate);
                        // Navigates only when that anchor is not already today; for example,
                        // clicking Today while the view is anchored on today skips
                        // ChangeDateAsync.
                        if (date.Date != today.Date)
                        {
                            // Recorded before the await so the navigation kind is already set
                            // while the date change runs; the field is internal, so code outside
                            // this class can read it.
                            PreviousNextType = "Today";
                            await this.Parent.ChangeDateAsync(today.Date);
                        }
                        else if (this.Parent.CurrentView == View.MonthAgenda && this.Parent.ActiveView != null)
                        {
                            // In MonthAgenda, clicking Today while already on today reloads the
                            // data for today instead of navigating.
                            await this.Parent.ActiveView.DataReady(null, today.Date);
                        }
                        break;
                    case "DateRange":                        
                        // Seeds the picker with the same anchor as Today uses, without the
                        // NumberOfWeeks case: DisplayDate in Month view when the selected date
                        // lies outside the rendered weeks, else the selected date.
                        DateTime currentDateTime = (this.Parent.CurrentView == View.Month && this.Parent.ActiveViewOptions != null && this.Parent.ActiveViewOptions.DisplayDate.HasValue && !IsSelectedDate()) ? this.Parent.ActiveViewOptions.DisplayDate.Value : this.Parent.SelectedDate;
                        this.currentDate = currentDateTime.Date;
                        // Setting this flag makes BuildRenderTree output the SfCalendar inside the
                        // header popup on the next render.
                        this.renderCalendar = true;
                        await this.Parent.CalendarPopup();
                        break;
                    case "Next":
                        PreviousNextType = "Next";
                        // The schedule works out the step from the current view; the button is
                        // disabled by RefreshToolbar once the last rendered date reaches MaxDate.
                        await this.Parent.ChangeDateAsync(this.Parent.GetNextPreviousDate("Next"));
                        break;
                    case "Previous":
                        PreviousNextType = "Previous";
                        await this.Parent.ChangeDateAsync(this.Parent.GetNextPreviousDate("Previous"));
                        break;
                    // Opens the editor in add mode, preferring the cell the user last selected.
                    case "Add":
                        {
                            CellClickEventArgs data = new CellClickEventArgs();
                            if (this.Parent.ActiveCellData != null)
                            {
                                data = this.Parent.ActiveCellData;
                            }
                            else
                            {
                                var activeViewOptions = this.Parent.ActiveViewOptions;
                                // Length of one slot in milliseconds: for a 60-minute interval
                                // split into 2 slots this is 60 × 60000 / 2 = 1,800,000, which is
                                // 30 minutes.
                                double milliSeconds = (activeViewOptions.TimeScale.Interval * 60000) / activeViewOptions.TimeScale.SlotCount;
                                var selectedDate = this.Parent.SelectedDate;
                                DateTime startTime = selectedDate.Date + new TimeSpan(
                                    DateTime.Now.Hour,
                                    (int)(Math.Round(selectedDate.Minute / (milliSeconds / 60000)) * (milliSeconds / 60000)),
                                    0);
                                data.StartTime = startTime;
                                // With no active cell the new event spans exactly one slot, is not
                                // all-day and uses the schedule's current group index.
                                data.EndTime = startTime.AddMilliseconds(milliSeconds);
                                data.IsAllDay = false;
                                data.GroupIndex = this.Parent.UIStateValues.GroupIndex;
                            }
                            await this.Parent.OpenEditorAsync(data, CurrentAction.Add);
                        }
                        break;
                }
            }
        }

        // Returns the part of a toolbar item id after its last underscore.
        private static string ToolbarSuffix(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return id;
            }
            int idx = id.LastIndexOf('_');
            return (idx >= 0 && idx < id.Length - 1) ? id.Substring(idx + 1) : id;
        }

        /// <summary>
        /// True when the selected date lies inside the rendered dates widened to whole weeks: from
        /// the first day of the week of the first rendered date to six days after the first day of
        /// the week of the last rendered date. Needs an active view with at least one rendered
        /// date, since First and Last throw on an empty sequence.
        /// </summary>
        private bool IsSelectedDate()
        {
            DateTime renderStartDate = this.Parent.ActiveView.RenderDates.First();
            renderStartDate = ScheduleUtils.GetWeekFirstDate(renderStartDate.Date, this.Parent.ActiveViewOptions.FirstDayOfWeek);
            if (renderStartDate.Date <= this.Parent.SelectedDate.Date)
            {
                renderStartDate = this.Parent.ActiveView.RenderDates.Last();
                renderStartDate = ScheduleUtils.GetWeekFirstDate(renderStartDate.Date, this.Parent.ActiveViewOptions.FirstDayOfWeek);
                // Six days after the first day of the last week gives the last day of that week.
                renderStartDate = renderStartDate.AddDays((6));
                if (renderStartDate.Date >= this.Parent.SelectedDate.Date)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds the range label. A view-level DateFormat is applied to each end. Without one,
        /// layouts that drop repeated parts are chosen by comparing year and month. The equality
        /// test compares whole DateTime values, times included.
        /// </summary>
        private string FormatDateRange(DateTime startDate, DateTime endDate)
        {
            if (this.Parent.ActiveViewOptions != null && this.Parent.ActiveViewOptions.DateFormat != null)
            {
                if (startDate == endDate)
                {
                    // Same start and end give a single formatted date with no dash.
                    return Intl.GetDateFormat(startDate, this.Parent.ActiveViewOptions.DateFormat);
                }

                return Intl.GetDateFormat(startDate, this.Parent.ActiveViewOptions.DateFormat) + " - " +
                   Intl.GetDateFormat(endDate, this.Parent.ActiveViewOptions.DateFormat);
            }

            string defaultDateFormat = "MMMM d, yyyy";
            if (startDate == endDate)
            {
                return Intl.GetDateFormat(startDate, defaultDateFormat);
            }

            // The lowered default starts with 'm', so the month-first layouts below apply to it.
            var dateFormat = defaultDateFormat.Trim().ToLowerInvariant();

            string customValue = string.Empty;

            if (dateFormat.Substring(0, 1) == "d")
            {
                if (startDate.Year == endDate.Year)
                {
                    if (startDate.Month == endDate.Month)
                    {
                        customValue = Intl.GetDateFormat(startDate, "dd") + " - " + Intl.GetDateFormat(endDate, "dd MMMM yyyy");
                    }
                    else
                    {
                        customValue = Intl.GetDateFormat(startDate, "dd MMM") + " - " + Intl.GetDateFormat(endDate, "dd MMM yyyy");
                    }
                }
                else
                {
                    customValue = Intl.GetDateFormat(startDate, "dd MMM yyyy") + " - " + Intl.GetDateFormat(endDate, "dd MMM yyyy");
                }
            }
            else if (dateFormat.Substring(0, 1) == "m")
            {
                if (startDate.Year == endDate.Year)
                {
                    if (startDate.Month == endDate.Month)
                    {
                        // Same month and year: the month name appears once and the year only at
                        // the end, like "March 03 - 09, " followed by the year.
                        customValue = Intl.GetDateFormat(startDate, "MMMM dd") + " - " + Intl.GetDateFormat(endDate, "dd, yyyy");
                    }
                    else
                    {
                        // Same year, different months: short month names on both ends and the year
                        // only after the end date.
                        customValue = Intl.GetDateFormat(startDate, "MMM dd") + " - " + Intl.GetDateFormat(endDate, "MMM dd, yyyy");
                    }
                }
                else
                {
                    // Different years: both ends carry short month, day and year.
                    customValue = Intl.GetDateFormat(startDate, "MMM dd, yyyy") + " - " + Intl.GetDateFormat(endDate, "MMM dd, yyyy");
                }
            }
            else
            {
                customValue = Intl.GetDateFormat(startDate, defaultDateFormat) + " - " +
                Intl.GetDateFormat(endDate, defaultDateFormat);
            }

            return customValue;
        }

        /// <summary>
        /// Updates the toolbar date range text based on the current view.
        /// </summary>
        /// <param name="date">Date value for date range text.</param>
        /// <returns>returns formated date range</returns>
        public string UpdateDateRangeText(DateTime? date = default)
        {
            DateTime dateTime = this.Parent.SelectedDate;
            switch (this.Parent.CurrentView)
            {
                case View.Day:
                case View.Week:
                case View.WorkWeek:
                case View.TimelineDay:
                case View.TimelineWeek:
                case View.TimelineWorkWeek:
                    // Adaptive layouts show only month and year for these day-based views.
                    if (this.Parent.IsAdaptive)
                    {
                        return Intl.GetDateFormat(dateTime, "MMMM yyyy");
                    }
                    else
                    {
                        // Uses the first and last rendered dates. Returns null when there is no
                        // active view yet.
                        return (this.Parent.ActiveView != null && this.Parent.ActiveView.RenderDates != null) ? FormatDateRange(this.Parent.ActiveView.RenderDates.First(), this.Parent.ActiveView.RenderDates.Last()) : null;
                    }
                case View.Month:
                case View.MonthAgenda:
                case View.TimelineMonth:
                    // Month-type views build a month-name label when adaptive or when no
                    // DateFormat is set. With a DateFormat on a non-adaptive view the selected
                    // date is formatted alone.
                    if (this.Parent.IsAdaptive || (this.Parent.ActiveViewOptions != null && this.Parent.ActiveViewOptions.DateFormat == null))
                    {
                        var dateTimeTemp = dateTime;
                        var customMonthRenderCondition = false;
                        if (this.Parent.ActiveView != null && this.Parent.IsCustomMonth())
                        {
                            // A custom month runs whole weeks from the week start of the first
                            // rendered date; the end is 7 × weeks − 1 days later, with 6 weeks by
                            // default, so 41 days after the start.
                            dateTimeTemp = ScheduleUtils.GetWeekFirstDate(this.Parent.ActiveView.RenderDates[0], this.Parent.ActiveViewOptions.FirstDayOfWeek);
                            dateTime = dateTimeTemp.AddDays(7 * (this.Parent.ActiveViewOptions.NumberOfWeeks > 0 ? this.Parent.ActiveViewOptions.NumberOfWeeks : 6) - 1);
                            // The label becomes a range when those weeks cross into another month
                            // or year.
                            customMonthRenderCondition = dateTimeTemp.Month != dateTime.Month || dateTimeTemp.Year != dateTime.Year;
                        }
                        // An Interval above 1 shows a month range, except in Month view with a
                        // custom month. A custom month that crosses months always shows a range.
                        if (this.Parent.ActiveViewOptions != null && this.Parent.ActiveViewOptions.Interval > 1 && (this.Parent.CurrentView != View.Month || !this.Parent.IsCustomMonth()) || customMonthRenderCondition)
                        {
                            DateTime monthEndDate;
                            if (!customMonthRenderCondition)
                            {
                                var lastDateOfMonth = ScheduleUtils.LastDateOfMonth(dateTimeTemp);
                                // The end is the last date of the start month moved forward
                                // Interval − 1 months; an Interval of 3 starting in January ends
                                // in March, giving "January - March" and the year.
                                monthEndDate = lastDateOfMonth.AddMonths((this.Parent.ActiveViewOptions.Interval - 1));
                            }
                            else
                            {
                                monthEndDate = dateTime;
                            }
                            dateTime = monthEndDate;
                            if (dateTimeTemp.Year == dateTime.Year)
                            {
                                return Intl.GetDateFormat(dateTimeTemp, "MMMM") + " - " + Intl.GetDateFormat(dateTime, "MMMM") + " " + Intl.GetDateFormat(dateTime.Year);
                            }
                            else
                            {
                                // When the range crosses a year, each month name carries its own
                                // year.
                                return Intl.GetDateFormat(dateTimeTemp, "MMMM") + " " + Intl.GetDateFormat(dateTimeTemp.Year) + " - " + Intl.GetDateFormat(dateTime, "MMMM") +
                                       " " + Intl.GetDateFormat(dateTime.Year);
                            }
                        }
                        else
                        {
                            // A single month with no interval shows "MMMM yyyy". For a custom
                            // month this is the month of its first week start.
                            return Intl.GetDateFormat(dateTimeTemp, "MMMM yyyy");
                        }
                    }
                    return FormatDateRange(dateTime, dateTime);
                case View.Year:
                case View.TimelineYear:
                    int currentYear = this.Parent.SelectedDate.Year;

                    // Year views start at FirstMonthOfYear, a month number.
                    int defaultFirstMonthOfYear = this.Parent.ActiveViewOptions.FirstMonthOfYear;
                    if (this.Parent.ActiveViewOptions.FirstMonthOfYear > 12)
                    {
                        // Values above 12 wrap and push the start into the next year: 14 gives
                        // month 2, and December of the current year plus two months lands in the
                        // following year.
                        defaultFirstMonthOfYear = this.Parent.ActiveViewOptions.FirstMonthOfYear % 12;
                        currentYear = new DateTime(currentYear, 12, 1).AddMonths(defaultFirstMonthOfYear).Year;
                    }

                    DateTime startDate = new DateTime(currentYear, defaultFirstMonthOfYear, 1);

                    var _tempDate = new DateTime(startDate.Ticks);
                    _tempDate = _tempDate.AddMonths(this.Parent.ActiveViewOptions.MonthsCount);
                    // The end is the day before MonthsCount months after the start; starting in
                    // April with 12 months it ends on the last day of the next March.
                    DateTime endDate = _tempDate.AddDays(-1);

                    // A span within one calendar year shows only the year; a span across years
                    // shows short month and year on each end.
                    if (startDate.Year != endDate.Year)
                    {
                        return Intl.GetDateFormat(startDate, "MMM yyyy") + " - " + Intl.GetDateFormat(endDate, "MMM yyyy");
                    }
                    else
                    {
                        return Intl.GetDateFormat(startDate, "yyyy");
                    }

                case View.Agenda:
                    // Agenda uses the view's DateFormat when set, else month and year.
                    var dateFormat = (this.Parent.ActiveViewOptions != null && this.Parent.ActiveViewOptions.DateFormat != null) ? this.Parent.ActiveViewOptions.DateFormat : "MMMM yyyy";
                    if ((this.Parent.ActiveViewOptions != null && this.Parent.ActiveViewOptions.AllowVirtualScrolling) || this.Parent.IsAdaptive)
                    {
                        // With virtual scrolling or in adaptive mode the label is a single date:
                        // the passed date when given, else the selected date.
                        return Intl.GetDateFormat(date == null ? dateTime : (DateTime)date, dateFormat);
                    }
                    else
                    {
                        // Otherwise it covers the agenda's day count from the selected date; 7
                        // days end six days after it.
                        var endDateTime = dateTime.AddDays((Parent.AgendaDaysCount) - 1);
                        return FormatDateRange(dateTime, endDateTime);
                    }
            }
            // Any other view falls back to the .NET "Y" year-month pattern of the selected date.
            return Intl.GetDateFormat(this.Parent.SelectedDate, "Y");
        }

        /// <summary>
        /// Used to refresh the toolbar date range and view navigation.
        /// </summary>
        /// <param name="date">Date value for date range text.</param>
        /// <param name="refresh">By default, the value will be false. If set to true, view navigation and date range will be refreshed.</param>       
        public void RefreshToolbar(DateTime? date = default, bool refresh = false)
        {
            this.dateRangeText = this.UpdateDateRangeText(date);
            this.SetCalendarView();
            if (this.Parent.ActiveView != null && this.Parent.ActiveViewOptions != null)
            {
                // Previous is disabled once the first rendered date is on or before MinDate's
                // date, and Next once the last is on or after MaxDate's date. Both flags keep
                // their old values while there is no active view or view options.
                this.disablePrevNavigation = this.Parent.ActiveView.RenderDates.FirstOrDefault() <= this.Parent.MinDate.Date;
                this.disableNextNavigation = this.Parent.ActiveView.RenderDates.LastOrDefault() >= this.Parent.MaxDate.Date;
            }
            // Previous and Next are hidden only for Agenda with virtual scrolling enabled.
            this.visible = (this.Parent.CurrentView != View.Agenda) || (this.Parent.ActiveViewOptions == null || !this.Parent.ActiveViewOptions.AllowVirtualScrolling);
            if (refresh)
            {
                this.StateHasChanged();
            }
        }

        /// <summary>
        /// Lets the toolbar re-measure which items overflow into its popup. Before the first render
        /// there is no toolbar reference and nothing happens.
        /// </summary>
        internal async Task RefreshOverflow()
        {
            if (this.toolbarRef != null)
            {
                await this.toolbarRef.RefreshOverflowAsync();
            }
        }

        /// <summary>
        /// Set by the reference capture in BuildRenderTree once the toolbar has rendered.
        /// </summary>
        private SfToolbar toolbarRef;

        /// <summary>
        /// Fills the label and picker depth before the first render. The navigation disabled flags
        /// stay false until RefreshToolbar runs.
        /// </summary>
        protected override void OnInitialized()
        {
            base.OnInitialized();
            this.dateRangeText = this.UpdateDateRangeText();
            this.SetCalendarView();
        }

        /// <summary>
        /// Outputs the toolbar first, with its items drawn by RenderToolbarItems, and then the
        /// popup container. The container is always present, but the calendar appears in it only
        /// after the date-range item has been clicked.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfToolbar>(0);
            builder.AddComponentParameter(1, "OverflowMode", OverflowMode.Popup);
            builder.AddComponentParameter(2, "EnableRtl", this.Parent.EnableRtl);
            builder.AddComponentParameter(3, "CssClass", "e-schedule-toolbar");
            builder.AddComponentParameter(4, "aria-label", this.Localizer.GetText("Schedule_Scheduler"));
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(toolbarBuilder =>
            {
                toolbarBuilder.OpenComponent<ToolbarItems>(6);
                toolbarBuilder.AddComponentParameter(7, "ChildContent", (RenderFragment)this.RenderToolbarItems);
                toolbarBuilder.CloseComponent();
            }));
            // Keeps the toolbar instance for RefreshOverflow.
            builder.AddComponentReferenceCapture(8, component => this.toolbarRef = (SfToolbar)component);
            builder.CloseComponent();

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "e-header-popup");
            if (this.renderCalendar)
            {
                builder.OpenComponent<SfCalendar<DateTime>>(11);
                builder.AddComponentParameter(12, "Value", this.currentDate);
                builder.AddComponentParameter(13, "Min", this.Parent.MinDate);
                builder.AddComponentParameter(14, "Max", this.Parent.MaxDate);
                // The calendar reads the active view options directly, so they must be set once
                // renderCalendar is true.
                builder.AddComponentParameter(15, "FirstDayOfWeek", this.Parent.ActiveViewOptions.FirstDayOfWeek);
                builder.AddComponentParameter(16, "WeekNumber", this.Parent.ActiveViewOptions.ShowWeekNumber);
                builder.AddComponentParameter(17, "WeekRule", this.Parent.WeekRule);
                // Start and Depth are the same value, so the picker cannot be drilled to a finer
                // level than the current view needs.
                builder.AddComponentParameter(18, "Start", this.calendarView);
                builder.AddComponentParameter(19, "Depth", this.calendarView);
                builder.AddComponentParameter(20, "EnableRtl", this.Parent.EnableRtl);
                builder.AddComponentParameter(21, "CssClass", "e-header-calendar");
                builder.AddComponentParameter(22, "ChildContent", (RenderFragment)(calendarBuilder =>
                {
                    calendarBuilder.OpenComponent<CalendarEvents<DateTime>>(23);
                    calendarBuilder.AddComponentParameter(24, "ValueChange", EventCallback.Factory.Create<ChangedEventArgs<DateTime>>(this, this.CalendarChange));
                    calendarBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Uses the user's toolbar layout when the schedule has a toolbar definition with items,
        /// drawing its segments in order. Otherwise it draws the default layout. Each helper opens
        /// its own region, so the helpers' inner sequence numbers do not clash with this method's.
        /// </summary>
        private void RenderToolbarItems(RenderTreeBuilder builder)
        {
            if (this.Parent.ScheduleToolBarRef != null && this.Parent.ScheduleToolBarRef.Items.Count > 0)
            {
                foreach (ToolbarSegment segment in this.Parent.ScheduleToolBarRef.Segments)
                {
                    switch (segment.Kind)
                    {
                        case ScheduleToolBarItem.DateRange:
                            // Each segment kind keeps a fixed sequence number, so the diff can
                            // match the same kind of item across renders.
                            this.RenderDateRangeItem(builder, 0);
                            break;
                        case ScheduleToolBarItem.Views:
                            this.RenderViewItems(builder, 1);
                            break;
                        case ScheduleToolBarItem.Previous:
                            this.RenderPreviousItem(builder, 2);
                            break;
                        case ScheduleToolBarItem.Next:
                            this.RenderNextItem(builder, 3);
                            break;
                        case ScheduleToolBarItem.Today:
                            this.RenderTodayItem(builder, 4);
                            break;
                        case ScheduleToolBarItem.NewEvent:
                            this.RenderAddItem(builder, 5);
                            break;
                        case ScheduleToolBarItem.Custom:
                            this.RenderCustomItem(builder, 6, segment);
                            break;
                    }
                }
            }
            else
            {
                // Default layout: previous, next and the range label on the left, a spacer, then
                // New Event, Today, a separator and the view buttons.
                this.RenderPreviousItem(builder, 7);
                this.RenderNextItem(builder, 8);
                this.RenderDateRangeItem(builder, 9);
                builder.OpenComponent<ToolbarItem>(10);
                builder.AddComponentParameter(11, "Type", ItemType.Spacer);
                builder.CloseComponent();
                this.RenderAddItem(builder, 12);
                this.RenderTodayItem(builder, 13);
                // The separator is drawn only when there are view buttons, which RenderViewItems
                // outputs only for more than one view.
                if (this.Parent.ScheduleViews != null && this.Parent.ScheduleViews.Count > 1)
                {
                    builder.OpenComponent<ToolbarItem>(14);
                    builder.AddComponentParameter(15, "Type", ItemType.Separator);
                    builder.AddComponentParameter(16, "CssClass", "e-schedule-seperator");
                    // Hidden only when both the adaptive state and the adaptive UI option are on.
                    builder.AddComponentParameter(17, "Visible", !this.Parent.IsAdaptive || !this.Parent.EnableAdaptiveUI);
                    builder.CloseComponent();
                }
                this.RenderViewItems(builder, 18);
            }
        }

        /// <summary>
        /// Draws the clickable range label as a templated button with a down-arrow icon. The button
        /// has tabindex -1 and an aria-label equal to the current label.
        /// </summary>
        private void RenderDateRangeItem(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<ToolbarItem>(0);
            builder.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create<ClickEventArgs>(this, this.OnClickHandler));
            builder.AddComponentParameter(2, "Id", this.ToolbarId("DateRange"));
            builder.AddComponentParameter(3, "SuffixIcon", "e-icon-down-arrow");
            builder.AddComponentParameter(4, "Overflow", OverflowOption.Show);
            builder.AddComponentParameter(5, "CssClass", "e-date-range");
            builder.AddComponentParameter(6, "HtmlAttributes", this.DateRange);
            builder.AddComponentParameter(7, "Template", (RenderFragment)(templateBuilder =>
            {
                templateBuilder.OpenElement(0, "button");
                templateBuilder.AddAttribute(1, "class", "e-control e-btn e-lib e-tbar-btn e-tbtn-txt e-schedule-date-range-tbtn");
                templateBuilder.AddAttribute(2, "type", "button");
                templateBuilder.AddAttribute(3, "tabindex", "-1");
                templateBuilder.AddAttribute(4, "aria-haspopup", "true");
                templateBuilder.AddAttribute(5, "aria-label", this.dateRangeText);
                templateBuilder.OpenElement(6, "span");
                templateBuilder.AddAttribute(7, "class", "e-tbar-btn-text");
                // A view-level DateRangeTemplate replaces the text and receives the first and last
                // rendered dates and the view; the aria-label still uses the computed text.
                if (this.Parent.ActiveView != null && this.Parent.ActiveViewOptions.DateRangeTemplate != null)
                {
                    DateRangeTemplateContext context = new DateRangeTemplateContext
                    {
                        StartDate = this.Parent.ActiveView.RenderDates.First(),
                        EndDate = this.Parent.ActiveView.RenderDates.Last(),
                        CurrentView = this.Parent.CurrentView
                    };
                    templateBuilder.AddContent(8, this.Parent.ActiveViewOptions.DateRangeTemplate(context));
                }
                else
                {
                    templateBuilder.AddContent(9, this.dateRangeText);
                }
                templateBuilder.CloseElement();
                templateBuilder.AddMarkupContent(10, "<span class=\"e-icon-down-arrow e-icons e-btn-icon e-icon-right\"></span>");
                templateBuilder.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Previous button: hidden per the visible flag, disabled at MinDate, and kept in the
        /// toolbar's overflow popup when space runs out.
        /// </summary>
        private void RenderPreviousItem(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<ToolbarItem>(0);
            builder.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create<ClickEventArgs>(this, this.OnClickHandler));
            builder.AddComponentParameter(2, "Type", ItemType.Button);
            builder.AddComponentParameter(3, "Id", this.ToolbarId("Previous"));
            builder.AddComponentParameter(4, "Visible", this.visible);
            builder.AddComponentParameter(5, "Disabled", this.disablePrevNavigation);
            builder.AddComponentParameter(6, "PrefixIcon", "e-icon-prev");
            builder.AddComponentParameter(7, "TooltipText", this.Localizer.GetText("Schedule_Previous"));
            builder.AddComponentParameter(8, "Overflow", OverflowOption.Show);
            builder.AddComponentParameter(9, "CssClass", "e-prev");
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Next button: the same rules as Previous, with disabling tied to MaxDate.
        /// </summary>
        private void RenderNextItem(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<ToolbarItem>(0);
            builder.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create<ClickEventArgs>(this, this.OnClickHandler));
            builder.AddComponentParameter(2, "Type", ItemType.Button);
            builder.AddComponentParameter(3, "Id", this.ToolbarId("Next"));
            builder.AddComponentParameter(4, "Visible", this.visible);
            builder.AddComponentParameter(5, "Disabled", this.disableNextNavigation);
            builder.AddComponentParameter(6, "PrefixIcon", "e-icon-next");
            builder.AddComponentParameter(7, "TooltipText", this.Localizer.GetText("Schedule_next"));
            builder.AddComponentParameter(8, "Overflow", OverflowOption.Show);
            builder.AddComponentParameter(9, "CssClass", "e-next");
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Today button; in adaptive modes it always sits in the overflow popup.
        /// </summary>
        private void RenderTodayItem(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<ToolbarItem>(0);
            builder.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create<ClickEventArgs>(this, this.OnClickHandler));
            builder.AddComponentParameter(2, "Type", ItemType.Button);
            builder.AddComponentParameter(3, "Id", this.ToolbarId("Today"));
            builder.AddComponentParameter(4, "PrefixIcon", "e-icon-today");
            builder.AddComponentParameter(5, "Text", this.Localizer.GetText("Schedule_Today"));
            builder.AddComponentParameter(6, "ShowAlwaysInPopup", this.Parent.IsAdaptive || this.Parent.EnableAdaptiveUI);
            builder.AddComponentParameter(7, "Overflow", OverflowOption.Show);
            builder.AddComponentParameter(8, "CssClass", "e-today");
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// New Event button, shown per IsVisible and moved to the popup in adaptive modes.
        /// </summary>
        private void RenderAddItem(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<ToolbarItem>(0);
            builder.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create<ClickEventArgs>(this, this.OnClickHandler));
            builder.AddComponentParameter(2, "Type", ItemType.Button);
            builder.AddComponentParameter(3, "Id", this.ToolbarId("Add"));
            builder.AddComponentParameter(4, "Text", this.Localizer.GetText("Schedule_NewEvent"));
            builder.AddComponentParameter(5, "Visible", this.IsVisible());
            builder.AddComponentParameter(6, "PrefixIcon", "e-icon-add");
            builder.AddComponentParameter(7, "ShowAlwaysInPopup", this.Parent.IsAdaptive || this.Parent.EnableAdaptiveUI);
            builder.AddComponentParameter(8, "Overflow", OverflowOption.Show);
            builder.AddComponentParameter(9, "CssClass", "e-add");
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Draws a user-defined segment. Separators and spacers carry no template, and every other
        /// item type renders the segment's own content.
        /// </summary>
        private void RenderCustomItem(RenderTreeBuilder builder, int sequence, ToolbarSegment segment)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<ToolbarItem>(0);
            builder.AddComponentParameter(1, "Type", segment.Type);
            if (segment.Type != ItemType.Separator && segment.Type != ItemType.Spacer)
            {
                builder.AddComponentParameter(2, "Template", (RenderFragment)(templateBuilder =>
                {
                    templateBuilder.AddContent(0, segment.CustomContent);
                }));
            }
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Draws one button per configured view when there is more than one. The button is marked
        /// active only when both its view type and its position match the current view, so two
        /// entries of the same type are told apart.
        /// </summary>
        private void RenderViewItems(RenderTreeBuilder builder, int sequence)
        {
            if (this.Parent.ScheduleViews == null || this.Parent.ScheduleViews.Count <= 1)
            {
                return;
            }
            builder.OpenRegion(sequence);
            for (int i = 0; i < this.Parent.ScheduleViews.Count; i++)
            {
                var view = this.Parent.ScheduleViews[i];
                // Copied per pass so each click lambda keeps its own position instead of the
                // loop's final value.
                int index = i;
                string activeClass = (view.Option == this.Parent.CurrentView && index == this.Parent.ViewIndex) ? " e-active-view" : string.Empty;
                string prefixIcon;
                string localeKey;
                string viewClass;
                switch (view.Option)
                {
                    case View.Day:
                        prefixIcon = "e-icon-day";
                        localeKey = "Schedule_Day";
                        viewClass = "e-day";
                        break;
                    case View.Week:
                        prefixIcon = "e-icon-week";
                        localeKey = "Schedule_Week";
                        viewClass = "e-week";
                        break;
                    case View.WorkWeek:
                        prefixIcon = "e-icon-workweek";
                        localeKey = "Schedule_WorkWeek";
                        viewClass = "e-work-week";
                        break;
                    case View.Month:
                        prefixIcon = "e-icon-month";
                        localeKey = "Schedule_Month";
                        viewClass = "e-month";
                        break;
                    case View.Year:
                        prefixIcon = "e-icon-year";
                        localeKey = "Schedule_Year";
                        viewClass = "e-year";
                        break;
                    case View.Agenda:
                        prefixIcon = "e-icon-agenda";
                        localeKey = "Schedule_Agenda";
                        viewClass = "e-agenda";
                        break;
                    case View.MonthAgenda:
                        prefixIcon = "e-icon-month-agenda";
                        localeKey = "Schedule_MonthAgenda";
                        viewClass = "e-month-agenda";
                        break;
                    case View.TimelineDay:
                        prefixIcon = "e-icon-timeline-day";
                        localeKey = "Schedule_TimelineDay";
                        viewClass = "e-timeline-day";
                        break;
                    case View.TimelineWeek:
                        prefixIcon = "e-icon-timeline-week";
                        localeKey = "Schedule_TimelineWeek";
                        viewClass = "e-timeline-week";
                        break;
                    case View.TimelineWorkWeek:
                        prefixIcon = "e-icon-timeline-workweek";
                        localeKey = "Schedule_TimelineWorkWeek";
                        viewClass = "e-timeline-work-week";
                        break;
                    case View.TimelineMonth:
                        prefixIcon = "e-icon-timeline-month";
                        localeKey = "Schedule_TimelineMonth";
                        viewClass = "e-timeline-month";
                        break;
                    case View.TimelineYear:
                        // Timeline year picks a vertical or horizontal icon from the entry's
                        // orientation.
                        prefixIcon = "e-icon-timeline-year" + (view.Orientation == Orientation.Vertical ? "-vertical" : "-horizontal");
                        localeKey = "Schedule_TimelineYear";
                        viewClass = "e-timeline-year";
                        break;
                    default:
                        // View types not listed get no button.
                        continue;
                }
                builder.OpenComponent<ToolbarItem>(0);
                builder.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create<ClickEventArgs>(this, args => this.OnViewChange(index, args)));
                builder.AddComponentParameter(2, "Type", ItemType.Button);
                builder.AddComponentParameter(3, "PrefixIcon", prefixIcon);
                // A configured DisplayName overrides the localized view name.
                builder.AddComponentParameter(4, "Text", view.DisplayName ?? this.Localizer.GetText(localeKey));
                builder.AddComponentParameter(5, "ShowAlwaysInPopup", this.Parent.IsAdaptive || this.Parent.EnableAdaptiveUI);
                builder.AddComponentParameter(6, "CssClass", "e-views " + viewClass + activeClass);
                builder.CloseComponent();
            }
            builder.CloseRegion();
        }
    }
}
