/*
 * Draws the schedule's year view as a row of small month calendars, each with a title, one line of
 * weekday headings and six week rows of YearCell components. When a new ActiveViewOptions object
 * arrives, OnParametersSetAsync rebuilds three lists in step: month start dates, a 42-day grid for
 * each month, and header CSS classes. It then works out the visible date range, sets up resources,
 * updates the header and asks for event data. BuildRenderTree only reads those lists, so they must
 * be filled first. DataReady takes the fetched events, gives them to Parent.EventBase, flips
 * EventsReceived so the cells render again, and hides the spinner.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Internal;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Syncfusion.Blazor.Schedule.Internal
{ 
    /// <summary>
    /// Represents the Year view of the Schedule component.
    /// </summary>
    public class Year<TValue> : ComponentBase, IRenderer
    {
        /// <summary>
        /// Gives the localized "Schedule_YearLabel" text that begins the wrapper's aria-label.
        /// </summary>
        [Inject]
        private ISyncfusionStringLocalizer Localizer { get; set; }
        /// <summary>
        /// Specifies the Schedule owner
        /// </summary>
        [CascadingParameter]
        private SfSchedule<TValue> Parent { get; set; }

        /// <summary>
        /// Specifies the view config settings
        /// </summary>
        [Parameter]
        public ActiveView ActiveViewOptions { get; set; }

        /// <summary>
        /// Specifies the view config settings
        /// </summary>
        private ActiveView activeViewOptions { get; set; }

        /// <summary>
        /// Specifies the column level
        /// </summary>
        public List<List<CellData>> colLevels { get; set; }

        /// <summary>
        /// Specifies the render dates
        /// </summary>
        public List<DateTime> RenderDates { get; set; }

        /// <summary>
        /// Specifies the EventsRecived variable.
        /// </summary>
        public bool EventsReceived { get; set; }

        /// <summary>
        /// Specifies the month collections
        /// </summary>
        private List<DateTime> monthCollections { get; set; }

        /// <summary>
        /// Specifies the year render dates
        /// </summary>
        private List<List<DateTime>> yearDates { get; set; }

        /// <summary>
        /// Specifies the month header class.
        /// </summary>
        private List<string> yearHeaderClass { get; set; }

        /// <summary>
        /// Splits each month's 42 dates into rows of seven, and sets how many weekday headings are
        /// drawn.
        /// </summary>
        private const int WEEK_LENGTH = 7;

        /// <summary>
        /// Divisor that wraps a FirstMonthOfYear above 12 back into the 1–12 range in GetStartDate.
        /// </summary>
        private const int NO_OF_MONTH = 12;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "e-horizontal e-table-wrap e-year-view e-current-panel");
            builder.OpenElement(2, "table");
            builder.AddAttribute(3, "class", "e-schedule-table e-outer-table");
            builder.AddAttribute(4, "role", "presentation");
            builder.OpenElement(5, "tbody");
            builder.OpenElement(6, "tr");
            builder.OpenElement(7, "td");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "e-content-wrap");
            builder.AddAttribute(10, "tabindex", "0");
            // Only the start year appears in the label, so a view that starts in April 2024 and
            // runs into 2025 is labelled 2024.
            builder.AddAttribute(11, "aria-label", Localizer.GetText("Schedule_YearLabel") + " " + GetStartDate().Year.ToString());
            builder.OpenElement(12, "table");
            builder.AddAttribute(13, "role", "presentation");
            builder.AddAttribute(14, "class", "e-schedule-table e-calendar-table");
            builder.OpenElement(15, "tbody");
            builder.OpenElement(16, "tr");
            builder.OpenElement(17, "td");
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "e-calendar-wrapper");
            // monthCollections, yearDates and yearHeaderClass are filled together in
            // generateMonthCollections, so monthIndex points to the same month in all three.
            for (var monthIndex = 0; monthIndex < monthCollections.Count; monthIndex++)
            {
                builder.OpenElement(20, "div");
                builder.AddAttribute(21, "class", "e-month-calendar e-calendar");
                builder.AddAttribute(22, "data-role", "calender");

                // Month header.
                builder.OpenElement(23, "div");
                builder.AddAttribute(24, "class", "e-header e-month");
                // A MonthHeaderTemplate, if set, replaces the default text, but the title div
                // still gets the classes gathered from OnRenderCell.
                if (Parent.ActiveViewOptions.MonthHeaderTemplate != null)
                {
                    var monthContext = new TemplateContext() { Date = monthCollections[monthIndex], Type = ElementType.MonthHeader };
                    builder.OpenElement(25, "div");
                    builder.AddAttribute(26, "class", yearHeaderClass[monthIndex]);
                    builder.AddContent(27, Parent.ActiveViewOptions.MonthHeaderTemplate(monthContext));
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(28, "div");
                    builder.AddAttribute(29, "class", yearHeaderClass[monthIndex]);
                    // Default title is the full month name and year, for example "March 2024".
                    builder.AddContent(30, Intl.GetDateFormat<DateTime>(monthCollections[monthIndex], "MMMM yyyy", null));
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.AddMarkupContent(31, "\r\n                                                    ");

                // Month content.
                builder.OpenElement(32, "div");
                builder.AddAttribute(33, "class", "e-content e-month");
                builder.OpenElement(34, "table");
                builder.AddAttribute(35, "role", "grid");
                builder.AddAttribute(36, "class", "e-schedule-table e-calendar-table e-content-table");
                builder.OpenElement(37, "thead");
                builder.AddAttribute(38, "class", "e-week-header");
                builder.OpenElement(39, "tr");
                // An empty heading cell keeps the weekday headings lined up over the cells when a
                // week-number column is added to each row.
                if (Parent.ActiveViewOptions.ShowWeekNumber)
                {
                    builder.AddMarkupContent(40, "<th></th>");
                }
                for (var dayIndex = 0; dayIndex < WEEK_LENGTH; dayIndex++)
                {
                    if (Parent.ActiveViewOptions.DayHeaderTemplate != null)
                    {
                        // The first seven dates of a month's grid begin on the first day of the
                        // week, so in order they give the weekday of each column.
                        var dayContext = new TemplateContext() { Date = yearDates[monthIndex][dayIndex], Type = ElementType.DayHeader };
                        builder.OpenElement(41, "th");
                        builder.AddContent(42, Parent.ActiveViewOptions.DayHeaderTemplate(dayContext));
                        builder.CloseElement();
                    }
                    else
                    {
                        builder.OpenElement(43, "th");
                        // Shows only the first letter of the full day name; the ?. skips Substring
                        // when formatting returns null.
                        builder.AddContent(44, Intl.GetDateFormat<DateTime>(yearDates[monthIndex][dayIndex], "dddd", null)?.Substring(0, 1));
                        builder.CloseElement();
                    }
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(45, "\r\n                                                            ");
                builder.OpenElement(46, "tbody");
                // Works on a copy, so taking rows out below leaves yearDates unchanged for later
                // renders.
                var remainingDates = yearDates[monthIndex].ToList();
                while (remainingDates.Count > 0)
                {
                    var weekDates = remainingDates.Take(WEEK_LENGTH).ToList();
                    // The grid always holds 42 dates, a multiple of 7, so this loop runs six times
                    // and RemoveRange never asks for more items than remain.
                    remainingDates.RemoveRange(0, WEEK_LENGTH);
                    builder.OpenElement(47, "tr");
                    if (Parent.ActiveViewOptions.ShowWeekNumber)
                    {
                        builder.OpenElement(48, "td");
                        builder.AddAttribute(49, "class", "e-week-number");
                        builder.AddAttribute(50, "title", "week");
                        // The week number comes from the week start of the row's first date, using
                        // Parent.WeekRule. It reads FirstDayOfWeek from the ActiveViewOptions
                        // parameter, while the grid itself is built with Parent.ActiveViewOptions.
                        var weekNumber = Intl.GetWeekOfYear(ScheduleUtils.GetWeekFirstDate(weekDates.FirstOrDefault(), ActiveViewOptions.FirstDayOfWeek), null, true, Parent.WeekRule);
                        builder.AddContent(51, Intl.GetNumericFormat<int>(weekNumber, null, null, null));
                        builder.CloseElement();
                    }
                    foreach (var cellDate in weekDates)
                    {
                        builder.OpenComponent<YearCell<TValue>>(52);
                        // EventsReceived is passed as IsDataReady; because DataReady flips it,
                        // each cell sees a changed parameter after every data load.
                        builder.AddComponentParameter(53, "IsDataReady", EventsReceived);
                        builder.AddComponentParameter(54, "MonthDate", monthCollections[monthIndex]);
                        builder.AddComponentParameter(55, "CellDate", cellDate);
                        builder.CloseComponent();
                    }
                    builder.CloseElement();
                }
                // Closes the month's tbody, content table, content div and calendar div, in that
                // order.
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            // These eleven closes match the eleven elements opened before the month loop, from the
            // outer div down to e-calendar-wrapper.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Sets Parent.ActiveView to this instance once, when the component starts, so the schedule
        /// reaches this view through it.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // Updated the current instance with scheduler.
            Parent.ActiveView = this;
        }

        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();

            // Rebuilding happens only when a different ActiveView reference arrives; changing
            // fields on the same object does not start it.
            if (ActiveViewOptions != null && ActiveViewOptions != activeViewOptions)
            {
                activeViewOptions = ActiveViewOptions;

                // Must run before GenerateRenderDates, which reads the last date of the final
                // month's grid from yearDates.
                await generateMonthCollections();

                RenderDates = GenerateRenderDates();

                if (Parent.ScheduleResources?.Count > 0 && Parent.ResourceCollection.Count > 0)
                {
                    // When the schedule has resources but the resource base has no collection yet,
                    // adaptive grouping is set and the collection is built before any levels are
                    // made.
                    if (Parent.ResourceBase?.ResourceCollection?.Count == 0)
                    {
                        Parent.SetGroupAdaptive();
                        Parent.ResourceBase.SetResourceCollection();
                    }
                }

                if (ActiveViewOptions.Group.Resources?.Length > 0 && Parent.ResourceCollection.Count > 0)
                {
                    try
                    {
                        // Any exception raised while building resource levels is replaced by an
                        // InvalidOperationException that carries Parent.errorMessage.
                        Parent.ResourceBase.GenerateResourceLevels(new List<CellData>(), false);
                    }
                    catch
                    {
                        throw new InvalidOperationException(Parent.errorMessage);
                    }
                }

                Parent.UpdateHeader();


                // Data is fetched here only when the parent is not already refreshing events;
                // Task.Yield lets the current render finish before the fetch starts.
                if (!Parent.IsRefreshEvents)
                {
                    await Task.Yield();
                    await Parent.EventBase.RefreshDataManager();
                }
            }
        }

        /// <summary>
        /// Specifies the data ready
        /// </summary>
        /// <param name="result">The result.</param>
        /// <param name="date">The date.</param>
        /// <returns>The <see cref="Task"/> representing the asynchronous operation.</returns>
        public async Task DataReady(IEnumerable<object> result, DateTime? date = null)
        {
            // A null result skips event processing, but the flag is still flipped and the spinner
            // still hidden.
            if (result != null)
            {
                // The as cast gives null when result is not a sequence of TValue, and that null
                // goes on to SetEventsData.
                var value = result as IEnumerable<TValue>;
                Parent.EventBase.SetEventsData(value);
                await Parent.EventBase.ProcessData(Parent.EventBase.NonGenericConversion(value, false, false));
            }
            // Each call flips the value instead of setting it to true, so IsDataReady changes on
            // every load.
            EventsReceived = !EventsReceived;
            await InvokeAsync(StateHasChanged);
            await Task.CompletedTask;
            await Parent.HideSpinnerAsync();
        }

        /// <summary>
        /// Returns the visible range as two dates. With January 2024 as the first month, a 12-month
        /// view and Sunday as the first day, the start is Sunday 31 Dec 2023 and the end is the
        /// last date of December's grid, 11 Jan 2025. GetEndDate is used only when yearDates is
        /// empty.
        /// </summary>
        public List<DateTime> GenerateRenderDates(int[] workDays = null)
        {
            return new List<DateTime>() {
                                            ScheduleUtils.GetWeekFirstDate(GetStartDate(), Parent.FirstDayOfWeek),
                                            yearDates?.Count > 0 && yearDates.Last().Count > 0 ? yearDates.Last().Last() : GetEndDate() };
        }

        /// <summary>
        /// The year comes from SelectedDate and the month from FirstMonthOfYear. For a value of 14,
        /// startMonth is 2 and 1 December plus two months gives February of the next year, so the
        /// view starts on 1 Feb of SelectedDate's year plus one.
        /// </summary>
        private DateTime GetStartDate()
        {
            int startYear, startMonth;
            var date = Parent.SelectedDate;
            startYear = date.Year;
            startMonth = Parent.ActiveViewOptions.FirstMonthOfYear;
            if (Parent.ActiveViewOptions.FirstMonthOfYear > NO_OF_MONTH)
            {
                startMonth = Parent.ActiveViewOptions.FirstMonthOfYear % NO_OF_MONTH;
                date = new DateTime(startYear, NO_OF_MONTH, 1);
                date = date.AddMonths(startMonth);
                startYear = date.Year;
            }
            return new DateTime(startYear, startMonth, 1);
        }

        /// <summary>
        /// Last day of the month range: a 1 Jan start with MonthsCount 12 gives 31 Dec of the same
        /// year.
        /// </summary>
        private DateTime GetEndDate()
        {
            var date = GetStartDate();
            date = date.AddMonths(Parent.ActiveViewOptions.MonthsCount);
            return date.AddDays(-1);
        }

        /// <summary>
        /// Returns a new empty list whatever the arguments.
        /// </summary>
        public List<CellData> GetDateSlots(List<DateTime> renderDates, int[] workDays, string workStartHour = null, string workEndHour = null)
        {
            return new List<CellData>();
        }

        /// <summary>
        /// Builds 42 days, six full weeks, starting at the week start on or before the 1st, so the
        /// longest month shape fits. With Sunday first, February 2024 (starting on a Thursday) runs
        /// from 28 Jan to 9 Mar.
        /// </summary>
        private List<DateTime> getRenderDates(DateTime Date)
        {
            var dates = ScheduleUtils.GetWeekFirstDate(ScheduleUtils.FirstDateOfMonth(Date), Parent.ActiveViewOptions.FirstDayOfWeek);
            var value = new List<DateTime>();
            for (var i = 0; i < 42; i++)
            {
                value.Add(dates);
                dates = dates.AddDays(1);
            }
            return value;
        }

        /// <summary>
        /// Starting from GetStartDate, adds one entry per month to each of the three parallel
        /// lists, MonthsCount times.
        /// </summary>
        private async Task generateMonthCollections()
        {
            // Get the month collections.
            monthCollections = new List<DateTime>();
            yearDates = new List<List<DateTime>>();
            var startDate = GetStartDate();
            // Get the year header class.
            yearHeaderClass = new List<string>();
            // Iterate with total month count.
            for (var i = 0; i < Parent.ActiveViewOptions.MonthsCount; i++)
            {
                // Append month header day class.
                var monthHeaderClass = new List<string> {
                    "e-day",
                    "e-title"
                };

                // When delegates exist, OnRenderCell is raised once per month with
                // ElementType.YearHeader, and any CssClasses it returns are added after the
                // default "e-day e-title".
                if (Parent.Delegates is not null)
                {
                    var args = new RenderCellEventArgs();
                    {
                        args.Date = startDate.Date;
                        args.ElementType = ElementType.YearHeader;
                    }
                    await Parent.Delegates.OnRenderCell.InvokeAsync(args);
                    if (args.CssClasses?.Count > 0)
                    {
                        monthHeaderClass.AddRange(args.CssClasses);
                    }
                }

                monthCollections.Add(startDate);
                yearDates.Add(getRenderDates(startDate));
                yearHeaderClass.Add(string.Join(" ", monthHeaderClass.ToArray()));
                // Moves to the 1st of the next month; the start is always a 1st, so AddMonths
                // never clamps the day.
                startDate = startDate.AddMonths(1);
            }
        }

        /// <summary>
        /// Looks through the last resource level for the entry whose IdField value equals
        /// resourceId and returns its GroupIndex. It returns -1 when nothing matches or the
        /// resource base or level is missing.
        /// </summary>
        public int GetGroupIndex(object resourceId, int levelIndex, Resource resources)
        {
            var data = (Parent.ResourceBase?.LastResourceLevel?.FirstOrDefault(data => Parent.GetObject(data.Resource.IdField, data.ResourceData).Equals(resourceId)) ?? null);
            if (data == null)
            {
                return -1;
            }
            return data.GroupIndex.Value;
        }

        /// <summary>
        /// Always returns null; the year view gives no cell data by row and column.
        /// </summary>
        public CellData GetCellData(int rowIndex, int colIndex)
        {
            return null;
        }

        /// <summary>
        /// Lets code outside the component ask for a re-render; InvokeAsync runs StateHasChanged on
        /// the component's dispatcher.
        /// </summary>
        public async Task CallStateHasChanged()
        {
            await InvokeAsync(StateHasChanged);
        }
    }
}
