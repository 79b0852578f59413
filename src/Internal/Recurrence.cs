/*
 * Expands an iCalendar-style recurrence rule string (FREQ value, INTERVAL, COUNT, UNTIL, BYDAY,
 * BYMONTH, BYMONTHDAY, BYYEARDAY, BYSETPOS) into concrete occurrence dates, and builds a localized
 * one-line summary of a rule. Both public entry points call Initialize first, which tokenizes the
 * rule into instance fields and resets the processed counter; everything after that reads those
 * fields. GetRecurrenceDates works out an occurrence cap (recCount) and an end bound (endDate),
 * may move the walking cursor (addDate) forward to a requested range, then dispatches to one of
 * the per-frequency processors and filters out excluded days. The processors share mutable state:
 * addDate is the cursor, processCount is compared with recCount, dates collects results, and
 * AddDateTimeCollection applies the range filter. Because all work goes through instance fields,
 * one instance serves one call at a time.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Syncfusion.Blazor.Internal;
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Schedule.Internal
{
    internal class Recurrence
    {
        /// <summary>
        /// Raw COUNT value text, empty when the rule has none; GetRecurrenceDates parses it into
        /// recCount and GetRuleSummary prints it as is.
        /// </summary>
        internal string count = string.Empty;
        /// <summary>
        /// Holds the frequency token (DAILY, WEEKLY, MONTHLY or YEARLY) taken from the rule's value
        /// side; when it stays empty no processor runs and GetRecurrenceDates returns no dates.
        /// </summary>
        internal string freq = string.Empty;
        /// <summary>
        /// Holds the literal "BYSETPOS" marker when that key is present; code tests it by string
        /// equality rather than a bool.
        /// </summary>
        internal string bySetPos = string.Empty;
        /// <summary>
        /// First value after BYSETPOS, read by GetPosition as a 1-based index or, when negative, an
        /// offset from the end of the candidate list.
        /// </summary>
        internal string bySetPosCount = string.Empty;
        /// <summary>
        /// Defaults to 1 when the rule has no INTERVAL; it multiplies every step and end-date
        /// estimate below.
        /// </summary>
        internal int interval = 1;
        /// <summary>
        /// The rule split on ';' into "KEY=VALUE" segments; SplitWeeklyRule can append a synthetic
        /// BYDAY segment, and GetDayList and SetDatesByDay read values from here.
        /// </summary>
        internal string[] weeklyRule;
        internal string byDay = string.Empty;
        /// <summary>
        /// Only the first value after BYDAY is stored, because SplitRule also splits on commas; for
        /// BYDAY=MO,WE this holds MO.
        /// </summary>
        internal string byDayValue = string.Empty;
        internal string byMonth = string.Empty;
        /// <summary>
        /// First BYMONTH value as text, parsed as a 1-based month number wherever it is used.
        /// </summary>
        internal string byMonthCount = string.Empty;
        /// <summary>
        /// The whole "BYDAY=..." segment, or a synthesized "BYDAY=XX" for WEEKLY rules without
        /// BYDAY; GetRuleSummary splits it to list the weekdays.
        /// </summary>
        internal string weeklyByDay = string.Empty;
        internal string until = string.Empty;
        /// <summary>
        /// Raw UNTIL text, which both callers parse with the exact pattern yyyyMMddTHHmmssZ, so
        /// other layouts throw a FormatException.
        /// </summary>
        internal string untilValue = string.Empty;
        internal string byMonthDay = string.Empty;
        /// <summary>
        /// First BYMONTHDAY value only; ProcessDaily uses this, while the other processors read the
        /// full list through GetDayList.
        /// </summary>
        internal string byMonthDayCount = string.Empty;
        /// <summary>
        /// Only the "BYYEARDAY" marker is kept here; the day numbers themselves are read through
        /// GetDayList.
        /// </summary>
        private string byYearDay = string.Empty;
        /// <summary>
        /// Tokenizer separators: splitting on all three turns "INTERVAL=2" into the adjacent tokens
        /// INTERVAL and 2, so each key is followed by its first value.
        /// </summary>
        private char[] ruleSeperator = new char[] { '=', ';', ',' };
        private string recurrenceRule = string.Empty;
        /// <summary>
        /// Target number of occurrences; a value of 0 makes the processor loops run until endDate
        /// instead of counting.
        /// </summary>
        private int recCount;
        /// <summary>
        /// Upper bound for the walk; while null, the lifted comparisons against it are false, so
        /// the loops rely on recCount alone.
        /// </summary>
        private DateTime? endDate;
        /// <summary>
        /// The cursor each processor advances; it starts at the recurrence start or at a position
        /// aligned to the requested range.
        /// </summary>
        private DateTime addDate = DateTime.MinValue;
        /// <summary>
        /// True only when both range bounds were supplied; AddDateTimeCollection and the BYSETPOS
        /// paths then keep only dates inside or overlapping the range.
        /// </summary>
        private bool isSpecificDateRange;
        /// <summary>
        /// Index in weeklyRule of the BYDAY segment that SetDatesByDay searches for weekday codes;
        /// stays 0 when no such segment exists.
        /// </summary>
        private int weeklyByDayPos;
        private ObservableCollection<DateTime> dates;
        /// <summary>
        /// Range start, possibly moved earlier by the event's length in whole days so multi-day
        /// occurrences that begin before the range are still found.
        /// </summary>
        private DateTime? specificStartDateTime;
        private DateTime? specificEndDateTime;
        /// <summary>
        /// Start of the first occurrence; candidates earlier than this are dropped and its time of
        /// day is reused for generated dates.
        /// </summary>
        private DateTime recStartDate;
        /// <summary>
        /// Length of one occurrence, zero when no end is given; used to keep occurrences that start
        /// before the range but run into it.
        /// </summary>
        private TimeSpan recDuration;
        /// <summary>
        /// Occurrences counted so far, compared with recCount; some paths count a candidate even
        /// when the range filter drops it.
        /// </summary>
        private int processCount;

        /// <summary>
        /// Generates occurrence dates for a given recurrence rule.
        /// </summary>
        /// <param name="recurrenceRule">The RFC-style recurrence rule string.</param>
        /// <param name="excludedDates">Dates to exclude from the occurrences, in yyyyMMdd format.</param>
        /// <param name="firstDayOfWeek">The first day of the week as an integer (0-based).</param>
        /// <param name="recurrenceStartDate">The start date (and time) of the recurrence.</param>
        /// <param name="recurrenceEndDate">The end date (and time) of the recurrence.</param>
        /// <param name="dateRangeStart">The start date of the specified range.</param>
        /// <param name="dateRangeEnd">The end date of the specified range.</param>
        /// <param name="maximumCount">The maximum number of occurrences to generate.</param>
        /// <returns>A collection of generated recurrence dates.</returns>
        public ObservableCollection<DateTime> GetRecurrenceDates(string recurrenceRule, string excludedDates, int firstDayOfWeek, DateTime recurrenceStartDate, DateTime? recurrenceEndDate, DateTime? dateRangeStart, DateTime? dateRangeEnd, int? maximumCount = null)
        {
            // The rule is tokenized by Initialize on the next line, so a null rule is rejected
            // before any field is touched.
            ArgumentNullException.ThrowIfNull(recurrenceRule, nameof(recurrenceRule));
            // Passing the start's weekday lets a WEEKLY rule without BYDAY repeat on the same
            // weekday as the first occurrence.
            this.Initialize(recurrenceRule, recurrenceStartDate.DayOfWeek);
            // A new collection each call, so results from an earlier call never mix with this one.
            this.dates = new ObservableCollection<DateTime>();
            if (dateRangeEnd != null)
            {
                // A range end exactly at midnight is read as the whole of that day, becoming
                // 23:59:59 of the same date.
                dateRangeEnd = dateRangeEnd.Value.TimeOfDay == new TimeSpan() ? dateRangeEnd.Value.Date.AddDays(1).AddSeconds(-1) : dateRangeEnd;
                // Only for events whose start and end fall on different days: the range start
                // moves back by that many days, e.g. an event spanning 3 calendar days shifts it 3
                // days earlier, so an occurrence starting before the range but still running is
                // generated.
                if (dateRangeStart != null && recurrenceEndDate != null && !(recurrenceStartDate.Date.Equals(recurrenceEndDate.Value.Date)))
                {
                    int dateDifference = (recurrenceEndDate.Value.Date - recurrenceStartDate.Date).Days;
                    dateRangeStart = dateRangeStart.Value.AddDays(-dateDifference);
                }
            }

            this.isSpecificDateRange = dateRangeStart != null && dateRangeEnd != null;
            this.addDate = recurrenceStartDate;
            if (!string.IsNullOrEmpty(this.count))
            {
                // Invariant parsing keeps "10" meaning ten under any culture; non-numeric text
                // throws a FormatException.
                this.recCount = int.Parse(this.count, CultureInfo.InvariantCulture);
            }

            // maximumCount caps the COUNT value: COUNT 10 with maximum 5 gives 5, COUNT 3 with
            // maximum 5 gives 3, and no COUNT gives the maximum itself.
            if (maximumCount != null)
            {
                this.recCount = !string.IsNullOrEmpty(this.count) && this.recCount <= maximumCount.Value ? this.recCount : maximumCount.Value;
            }

            // With neither COUNT nor a maximum, a fixed cap of 43 occurrences applies until an end
            // bound below replaces it.
            if (string.IsNullOrEmpty(this.count) && maximumCount == null)
            {
                this.recCount = 43;
            }

            // Only the presence of the text UNTIL is checked here, while untilValue comes from
            // SplitRule; the end is moved to 23:59 of its date so any occurrence that day still
            // qualifies.
            if (recurrenceRule.Contains("UNTIL", StringComparison.Ordinal))
            {
                this.endDate = DateTime.ParseExact(this.untilValue, "yyyyMMddTHHmmssZ", CultureInfo.InvariantCulture);
                this.endDate = this.endDate.Value.ToUniversalTime().Date;
                this.endDate = new DateTime(this.endDate.Value.Year, this.endDate.Value.Month, this.endDate.Value.Day, 23, 59, 0);
                // When a range is given and it ends before the UNTIL day, the shorter range end
                // becomes the bound.
                this.endDate = isSpecificDateRange && this.endDate.Value >= dateRangeEnd!.Value ? dateRangeEnd : this.endDate;
                var dayDifference = (this.endDate - this.addDate)?.TotalDays;
                // If the span from the cursor to the end rounds up to fewer than 43 days the cap
                // is cleared to 0, so the walk stops by date; e.g. a 10-day span gives 0, while a
                // 60-day span keeps the existing cap.
                this.recCount = (int)Math.Ceiling(dayDifference!.Value) < 43 ? 0 : this.recCount;
            }

            // A range without UNTIL still needs a bound, so the range end serves as endDate.
            if (this.isSpecificDateRange && this.endDate == null)
            {
                this.endDate = dateRangeEnd;
            }

            // This also overrides the fixed cap of 43 set above, since a known end makes counting
            // unnecessary.
            if (this.endDate != null && maximumCount == null && !recurrenceRule.Contains("COUNT", StringComparison.Ordinal))
            {
                // 0 denotes infinity pattern
                this.recCount = 0;
            }

            this.specificStartDateTime = dateRangeStart;
            this.specificEndDateTime = dateRangeEnd;
            this.recStartDate = recurrenceStartDate;
            // recurrenceEndDate minus recurrenceStartDate gives the event length; with no end date
            // the length is zero.
            this.recDuration = recurrenceEndDate == null ? new TimeSpan() : (TimeSpan)(recurrenceEndDate - recurrenceStartDate);

            // Builds the last UNTIL day at the recurrence's start time plus the event length; if
            // even that ends before the range starts, nothing can fall in range and the empty
            // collection is returned at once.
            if (!string.IsNullOrEmpty(this.untilValue))
            {
                DateTime untilDate = new DateTime(this.endDate!.Value.Year, this.endDate.Value.Month, this.endDate.Value.Day, this.recStartDate.Hour, this.recStartDate.Minute, this.recStartDate.Second);
                DateTime end = untilDate.Add(this.recDuration);
                if (this.isSpecificDateRange && this.specificStartDateTime > end)
                {
                    return this.dates;
                }
            }

            // stops processing if the COUNT rule ends before the specific range
            if (recurrenceRule.Contains("COUNT", StringComparison.Ordinal) && string.IsNullOrEmpty(this.untilValue))
            {
                // GetEndDate derives a last-occurrence date from recCount, interval and the BY
                // parts, which also becomes the loop bound below.
                this.endDate = this.GetEndDate(recurrenceStartDate);
                DateTime countEndDate = new DateTime(this.endDate.Value.Year, this.endDate.Value.Month, this.endDate.Value.Day, this.recStartDate.Hour, this.recStartDate.Minute, this.recStartDate.Second);
                DateTime end = countEndDate.Add(this.recDuration);
                if (this.isSpecificDateRange && this.specificStartDateTime > end)
                {
                    return this.dates;
                }

                // After the early-exit check the bound is widened to the last second of that day
                // so occurrences on it are not cut off by their time of day.
                this.endDate = this.endDate.Value.Date.AddDays(1).AddSeconds(-1);
            }

            // optimize processing for date ranges farther from the start of recurrence
            if (this.isSpecificDateRange && recurrenceStartDate < this.specificStartDateTime!.Value && this.recCount == 0)
            {
                // Only for date-bounded walks (recCount 0), since a counted walk must start from
                // the first occurrence; the cursor jumps to the range start's day at the
                // recurrence's time of day.
                this.addDate = this.specificStartDateTime.Value.Date.Add(this.recStartDate.TimeOfDay);
                // Whole days between the recurrence start and the jumped cursor, used by DAILY and
                // WEEKLY to realign the cursor to an interval step.
                int duration = (this.addDate - recurrenceStartDate).Days;
                switch (this.freq)
                {
                    case "DAILY":
                        // adjust start date into required range
                        this.addDate = this.addDate.AddDays(-(duration % this.interval));
                        break;
                    case "WEEKLY":
                        // Removes the days left in the start's week and the range start's weekday
                        // offset, then counts whole weeks; e.g. start on Sunday (0), range start
                        // 20 days later on Saturday (6), interval 2: 20-7-6 is 7, ((7/7)+1)%2 is
                        // 0, so no shift.
                        duration -= 7 - (int)recurrenceStartDate.DayOfWeek;
                        duration -= (int)this.specificStartDateTime.Value.DayOfWeek;
                        int gap = ((duration / 7) + 1) % this.interval;
                        this.addDate = this.addDate.AddDays(-gap * 7);
                        break;
                    case "MONTHLY":
                        // Months between start and range start; the cursor moves forward to the
                        // next month that is a multiple of interval away, e.g. interval 3, start
                        // in January, range in May: difference 4, (3-1)%3 is 2, so July, then day
                        // 1.
                        duration = Math.Abs((((this.specificStartDateTime.Value.Year - recurrenceStartDate.Year) * 12) + (this.specificStartDateTime.Value.Month - recurrenceStartDate.Month)));
                        this.addDate = this.addDate.AddMonths((this.interval - (duration % this.interval)) % this.interval);
                        this.addDate = new DateTime(this.addDate.Year, this.addDate.Month, 1, this.addDate.Hour, this.addDate.Minute, this.addDate.Second);
                        break;
                    case "YEARLY":
                        // Same alignment by years: interval 2 with a 3-year difference gives
                        // (2-1)%2, one year forward, and the cursor is set to 1 January of that
                        // year.
                        duration = this.specificStartDateTime.Value.Year - recurrenceStartDate.Year;
                        this.addDate = this.addDate.AddYears((this.interval - (duration % this.interval)) % this.interval);
                        this.addDate = new DateTime(this.addDate.Year, 1, 1, this.addDate.Hour, this.addDate.Minute, this.addDate.Second);
                        break;
                }

                // If alignment pushed the cursor past the range end, no occurrence can fall in the
                // range.
                if (this.addDate > this.specificEndDateTime!.Value)
                {
                    return this.dates;
                }
            }

            // Dispatch on the frequency token; any other value produces no dates, and only the
            // exclusion filter below still runs.
            if (this.freq == "DAILY")
            {
                this.ProcessDaily();
            }
            else if (this.freq == "WEEKLY")
            {
                this.ProcessWeekly(firstDayOfWeek);
            }
            else if (this.freq == "MONTHLY")
            {
                this.ProcessMonthly();
            }
            else if (this.freq == "YEARLY")
            {
                this.ProcessYearly();
            }

            if (!string.IsNullOrEmpty(excludedDates))
            {
                // Each excluded entry may be a date, a UTC date-time or a local date-time; an
                // entry matching none of these formats throws a FormatException.
                string[] formats = { "yyyyMMdd", "yyyyMMddTHHmmssZ", "yyyyMMddTHHmmss" };
                string[] exceptionDates = excludedDates.Split(",");
                foreach (string date in exceptionDates)
                {
                    // Removes every occurrence on the same calendar day as the excluded entry,
                    // whatever its time, rebuilding the collection once per entry.
                    this.dates = new ObservableCollection<DateTime>(this.dates.ToList().FindAll(excludeDate => excludeDate.Date != DateTime.ParseExact(date.AsSpan(), formats, CultureInfo.CurrentCulture, DateTimeStyles.None).Date));
                }
            }

            return this.dates;
        }

        private DateTime GetEndDate(DateTime recurrenceStartDate)
        {
            // Computes the date of the last counted occurrence for COUNT rules; the result serves
            // both the range early exit and the loop bound.
            switch (this.freq)
            {
                case "DAILY":
                    // For DAILY rules with BYMONTH, a BYSETPOS rule moves recCount whole years,
                    // otherwise EndDateForByMonth converts the count through the target month.
                    if (this.byMonth == "BYMONTH")
                    {
                        if (this.bySetPos == "BYSETPOS")
                        {
                            return recurrenceStartDate.AddYears(this.recCount);
                        }
                        else
                        {
                            return this.EndDateForByMonth(recurrenceStartDate);
                        }
                    }

                    if (this.byDay == "BYDAY")
                    {
                        // With BYDAY the count is treated as weeks: 5 occurrences at interval 1
                        // give (5-1)*1*7, 28 days after the start.
                        return recurrenceStartDate.AddDays((this.recCount - 1) * this.interval * 7);
                    }

                    if (this.byMonthDay == "BYMONTHDAY")
                    {
                        return this.EndDateForByMonthDay(recurrenceStartDate);
                    }

                    // Plain daily step: COUNT 10 with INTERVAL 2 gives (10-1)*2, so the last
                    // occurrence is 18 days after the start.
                    return recurrenceStartDate.AddDays((this.recCount - 1) * this.interval);

                case "WEEKLY":
                    // Upper span of recCount full interval-weeks, used by the BYSETPOS paths where
                    // each week yields one date.
                    int days = this.recCount * this.interval * 7;
                    if (this.byMonth == "BYMONTH")
                    {
                        if (this.bySetPos == "BYSETPOS")
                        {
                            return this.ByDayWithByMonth(recurrenceStartDate, days);
                        }
                        else
                        {
                            return this.EndDateForByMonth(recurrenceStartDate);
                        }
                    }
                    else if (this.bySetPos == "BYSETPOS")
                    {
                        return recurrenceStartDate.AddDays(days);
                    }

                    // Occurrences per week equal the BYDAY count, including the synthetic one from
                    // SplitWeeklyRule: COUNT 5 with BYDAY=MO,WE needs ceil(5/2), 3 weeks, so
                    // 3*interval*7 days.
                    double weeks = Math.Ceiling(Convert.ToDouble((double)this.recCount / (double)this.GetDayList("BYDAY").Count));
                    return recurrenceStartDate.AddDays(weeks * this.interval * 7);
                case "MONTHLY":
                case "YEARLY":
                    if (this.byMonth == "BYMONTH")
                    {
                        if (this.bySetPos == "BYSETPOS")
                        {
                            // With BYMONTH and BYSETPOS one occurrence falls per interval years,
                            // so the end is recCount*interval years ahead.
                            return recurrenceStartDate.AddYears(this.recCount * this.interval);
                        }
                        else
                        {
                            return this.EndDateForByMonth(recurrenceStartDate);
                        }
                    }

                    if (this.byYearDay == "BYYEARDAY")
                    {
                        // With BYSETPOS each year yields one date, otherwise each year yields one
                        // per listed day; e.g. COUNT 5 with two year days needs 3 years, times
                        // interval.
                        int divider = this.bySetPos == "BYSETPOS" ? this.recCount : (int)Math.Ceiling(Convert.ToDouble((double)this.recCount / (double)this.GetDayList("BYYEARDAY").Count));
                        return recurrenceStartDate.AddYears(divider * this.interval);
                    }

                    if (this.bySetPos == "BYSETPOS")
                    {
                        // BYSETPOS picks one date per period, so the end is recCount*interval
                        // months or years ahead depending on the frequency.
                        if (this.freq == "MONTHLY")
                        {
                            return recurrenceStartDate.AddMonths(this.recCount * this.interval);
                        }

                        return recurrenceStartDate.AddYears(this.recCount * this.interval);
                    }

                    if (this.byMonthDay == "BYMONTHDAY")
                    {
                        return this.EndDateForByMonthDay(recurrenceStartDate);
                    }

                    // Converts the BYDAY count into days, subtracts what is left of the start
                    // month, moves to that month's last day and adds months of 28 days; e.g. COUNT
                    // 4, BYDAY=MO, start on the 20th of a 30-day month: 28-10 is 18, ceil(18/28)
                    // is 1 month after the 30th.
                    double byDayDays = Math.Ceiling(Convert.ToDouble((double)this.recCount / (double)this.GetDayList("BYDAY").Count)) * this.interval * 7;
                    int daysInMonth = DateTime.DaysInMonth(recurrenceStartDate.Year, recurrenceStartDate.Month);
                    double startMonthDays = byDayDays - (daysInMonth - recurrenceStartDate.Day);
                    recurrenceStartDate = new DateTime(recurrenceStartDate.Year, recurrenceStartDate.Month, daysInMonth, this.recStartDate.Hour, this.recStartDate.Minute, this.recStartDate.Second);
                    int months = (int)Math.Ceiling(startMonthDays / 28);
                    return recurrenceStartDate.AddMonths(months * this.interval);
                default:
                    // An unrecognized frequency leaves the start date as the end date.
                    return recurrenceStartDate;
            }
        }

        private DateTime EndDateForByMonth(DateTime recurrenceStartDate)
        {
            // With BYMONTHDAY each target-month year yields one date per listed day, so years is
            // ceil(recCount / list size), e.g. COUNT 5 with two days gives 3 years.
            if (this.byMonthDay == "BYMONTHDAY")
            {
                List<int> monthDays = this.GetDayList("BYMONTHDAY");
                int years = (int)Math.Ceiling(Convert.ToDouble((double)this.recCount / (double)monthDays.Count));
                int month = int.Parse(this.byMonthCount, CultureInfo.InvariantCulture);
                // A yearly 29 February rule only occurs in leap years, so years are scaled by
                // 4-year steps: interval 1 and COUNT 3 give leapYearCount 1, recYears ceil(12/100)
                // 1, and an end (3+1)*1*4, 16 years after 29 February of the start year.
                if (this.freq == "YEARLY" && month == 2 && monthDays.Contains(29))
                {
                    int leapYearCount = (int)Math.Ceiling(Convert.ToDouble(this.interval / 4d));
                    int recYears = (int)Math.Ceiling(Convert.ToDouble(((years * leapYearCount) * 4) / 100d));
                    recurrenceStartDate = new DateTime(recurrenceStartDate.Year, month, 29, recurrenceStartDate.Hour, recurrenceStartDate.Minute, recurrenceStartDate.Second);
                    return recurrenceStartDate.AddYears((years + recYears) * leapYearCount * 4);
                }

                return recurrenceStartDate.AddYears(years * this.interval);
            }
            else if (this.byDay == "BYDAY")
            {
                // BYDAY with BYMONTH: weeks needed for the count, converted to days and then into
                // years of the target month by ByDayWithByMonth.
                int days = (int)Math.Ceiling(Convert.ToDouble((double)this.recCount / (double)this.GetDayList("BYDAY").Count));
                return this.ByDayWithByMonth(recurrenceStartDate, days * this.interval * 7);
            }

            // Without day lists the count is treated as plain days spread over the target month.
            return this.ByDayWithByMonth(recurrenceStartDate, this.recCount * this.interval);
        }

        private DateTime ByDayWithByMonth(DateTime recurrenceStartDate, int requireDays)
        {
            // Counts how many days of the target month remain in the start year (the rest of it
            // when the start is inside it, all of it when the month is still ahead, none when
            // past), then adds enough years to cover the rest; e.g. BYMONTH=3, start in January,
            // 40 days needed: 31 available, ceil(9/31) is 1, so 31 March next year.
            int currentMonth = int.Parse(this.byMonthCount, CultureInfo.InvariantCulture);
            int currentMonthDays = DateTime.DaysInMonth(recurrenceStartDate.Year, currentMonth);
            int days = recurrenceStartDate.Month == currentMonth ? currentMonthDays - recurrenceStartDate.Day : (recurrenceStartDate.Month < currentMonth ? currentMonthDays : 0);
            int years = (int)Math.Ceiling(Convert.ToDouble((double)(requireDays - days) / (double)currentMonthDays));
            recurrenceStartDate = new DateTime(recurrenceStartDate.Year, currentMonth, currentMonthDays, this.recStartDate.Hour, this.recStartDate.Minute, this.recStartDate.Second);
            return recurrenceStartDate.AddYears(years);
        }

        private DateTime EndDateForByMonthDay(DateTime recurrenceStartDate)
        {
            // Moves recCount*interval months, then adds extra months: ceil(recCount/12)*interval,
            // times 5 when 31 is listed, times 1 for 29 or 30, else 0; e.g. COUNT 6, interval 1,
            // BYMONTHDAY=31 gives 6 plus 5, 11 months.
            recurrenceStartDate = recurrenceStartDate.AddMonths(this.recCount * this.interval);
            List<int> dayList = this.GetDayList("BYMONTHDAY");
            int days = (int)Math.Ceiling(Convert.ToDouble(this.recCount / 12d)) * this.interval;
            days *= dayList.Contains(31) ? 5 : dayList.Contains(29) || dayList.Contains(30) ? 1 : 0;
            return recurrenceStartDate.AddMonths(days);
        }

        /// <summary>
        /// Converts a recurrence rule into a human-readable summary string.
        /// </summary>
        /// <param name="recurrenceRule">The RFC-style recurrence rule string.</param>
        /// <param name="localizer">A localized string provider used for UI text.</param>
        /// <returns>A summary string describing the recurrence pattern.</returns>
        public string GetRuleSummary(string recurrenceRule, ISyncfusionStringLocalizer localizer)
        {
            // Both arguments are checked before the rule is tokenized or any text is looked up.
            ArgumentNullException.ThrowIfNull(localizer, nameof(localizer));
            ArgumentNullException.ThrowIfNull(recurrenceRule, nameof(recurrenceRule));
            string comma = ",";
            string space = " ";
            // GetText may return null for a missing key, so every lookup falls back to English
            // text.
            string field = localizer.GetText("RecurrenceEditor_Every") ?? "every";
            CultureInfo culture = Intl.GetCulture(null);
            // The culture's first day of week is what SplitWeeklyRule uses to synthesize BYDAY
            // when a WEEKLY rule has none.
            this.Initialize(recurrenceRule, culture.DateTimeFormat.FirstDayOfWeek);
            // Day names are indexed by GetWeekDay results and month names by the 1-based month
            // minus one.
            string[] days = culture.DateTimeFormat.AbbreviatedDayNames;
            string[] monthValue = culture.DateTimeFormat.AbbreviatedMonthNames;
            // An interval of 1 is left out, giving "every day(s)", while 2 gives "every 2 day(s)".
            if (this.interval > 1)
            {
                field = field + space + this.interval;
            }

            switch (this.freq)
            {
                case "DAILY":
                    field = field + space + (localizer.GetText("RecurrenceEditor_SummaryDay") ?? "day(s)");
                    break;
                case "WEEKLY":
                    field = field + space + (localizer.GetText("RecurrenceEditor_SummaryWeek") ?? "week(s)") + space + (localizer.GetText("RecurrenceEditor_SummaryOn") ?? "on") + space;
                    // Takes the text after '=' and splits it on commas: "BYDAY=MO,WE" gives MO and
                    // WE, each printed as the culture's abbreviated day name.
                    var weekDay = this.weeklyByDay.Split('=')[1].Split(comma.ToCharArray()[0]);
                    var weekInt = 0;
                    foreach (var s in weekDay)
                    {
                        int dayValue = GetWeekDay(s);
                        field += days[dayValue];
                        // No separator follows the last weekday, so the list reads "Mon, Wed" with
                        // English names.
                        field += (weekDay.Length - 1) == weekInt ?  string.Empty : comma + space;
                        weekInt++;
                    }

                    break;
                case "MONTHLY":
                    field = field + space + (localizer.GetText("RecurrenceEditor_SummaryMonth") ?? "months(s)") + space + (localizer.GetText("RecurrenceEditor_SummaryOn") ?? "on");
                    // GetMonthSummary appends either the month day number or a position word plus
                    // weekday, already prefixed with a space.
                    field += this.GetMonthSummary(days, localizer);
                    break;
                case "YEARLY":
                    field = field + space + (localizer.GetText("RecurrenceEditor_SummaryYear") ?? "year(s)") + space + (localizer.GetText("RecurrenceEditor_SummaryOn") ?? "on") + space;
                    // BYMONTH is 1-based, so 3 picks index 2 of the abbreviated month names; a
                    // missing or non-numeric value throws.
                    field += monthValue[int.Parse(this.byMonthCount, CultureInfo.InvariantCulture) - 1];
                    field += this.GetMonthSummary(days, localizer);
                    break;
            }

            // COUNT wins over UNTIL, giving for example "every 2 week(s) on Mon, Wed, 5 time(s)"
            // with English text.
            if (!string.IsNullOrEmpty(this.count))
            {
                field = field + comma + space + this.count + space + (localizer.GetText("RecurrenceEditor_SummaryTimes") ?? "time(s)");
            }
            else if (!string.IsNullOrEmpty(this.untilValue))
            {
                DateTime untilDate = DateTime.ParseExact(this.untilValue, "yyyyMMddTHHmmssZ", CultureInfo.InvariantCulture);
                // The UNTIL date is printed as day, abbreviated month name and year, each
                // separated by a space.
                field = field + comma + space + (localizer.GetText("RecurrenceEditor_SummaryUntil") ?? "until") + space + untilDate.Day + space + monthValue[untilDate.Month - 1] + space + untilDate.Year;
            }

            return field;
        }

        internal void Initialize(string recurrenceRule, DayOfWeek dayOfWeek)
        {
            // SplitRule must run first because SplitWeeklyRule reads the weeklyRule array it
            // fills; processCount is reset so the new walk counts from zero.
            this.recurrenceRule = recurrenceRule;
            this.SplitRule();
            this.SplitWeeklyRule(dayOfWeek);
            this.processCount = 0;
        }

        private void ProcessDaily()
        {
            // Runs while under the cap, or, when the cap is 0 or less, while the cursor is within
            // endDate; the check below also stops a counted walk at endDate.
            while (this.processCount < this.recCount || (this.addDate <= this.endDate && this.recCount <= 0))
            {
                if (this.addDate > this.endDate)
                {
                    break;
                }

                if (this.byMonth == "BYMONTH")
                {
                    // BYMONTH moves the cursor to the first day of the target month when it lies
                    // outside it.
                    this.addDate = this.GetDateByMonth(this.addDate);
                }

                if (this.byMonthDay == "BYMONTHDAY")
                {
                    // Only the first BYMONTHDAY value is used here; a negative one counts from the
                    // month end.
                    int monthDay = GetMonthDay(int.Parse(this.byMonthDayCount, CultureInfo.InvariantCulture), this.addDate);
                    // A day beyond the month length (31 in April) sends the cursor to the first of
                    // the next month instead.
                    if (monthDay > DateTime.DaysInMonth(this.addDate.Year, this.addDate.Month))
                    {
                        this.addDate = this.addDate.AddMonths(1);
                        this.addDate = new DateTime(this.addDate.Year, this.addDate.Month, 1, this.addDate.Hour, this.addDate.Minute, this.addDate.Second);
                    }

                    // The day is added only when it is not already past; e.g. BYMONTHDAY=15 with
                    // the cursor on the 10th sets the 15th and adds it, then the cursor moves to
                    // the 16th and later passes skip until the next month.
                    if (monthDay >= this.addDate.Day)
                    {
                        this.addDate = new DateTime(this.addDate.Year, this.addDate.Month, monthDay, this.addDate.Hour, this.addDate.Minute, this.addDate.Second);
                        this.AddDateInRecDateCollection(this.addDate);
                    }

                    // Days are then stepped by interval, so a later pass can skip over a month day
                    // when interval is above 1.
                    this.addDate = this.addDate.AddDays(this.interval);
                    continue;
                }

                if (this.bySetPos == "BYSETPOS")
                {
                    // BYSETPOS picks one weekday per month; ProcessByDay handles the whole month
                    // in one call and returns the advanced cursor.
                    List<int> days = this.GetDayList("BYDAY");
                    this.addDate = this.ProcessByDay(days, this.addDate, this.endDate);
                    continue;
                }

                // Plain daily step: the date is offered to the collection, which drops dates
                // before the start, then the cursor moves interval days.
                this.AddDateInRecDateCollection(this.addDate);
                this.addDate = this.addDate.AddDays(this.interval);
            }
        }

        private void ProcessWeekly(int firstDayOfWeek)
        {
            // The weekday just before the first day of the week ends each week: first day 1
            // (Monday) gives 0 (Sunday), first day 0 gives 6.
            int lastDay = firstDayOfWeek > 0 ? firstDayOfWeek - 1 : 6;
            while (this.processCount < this.recCount || (this.addDate <= this.endDate && this.recCount <= 0))
            {
                if (this.addDate > this.endDate)
                {
                    break;
                }

                if (this.byMonth == "BYMONTH")
                {
                    // BYMONTH moves the cursor into the target month before the week is processed.
                    this.addDate = this.GetDateByMonth(this.addDate);
                }

                // Use of BYSETPOS for WEEKLY is negligible.
                if (this.bySetPos == "BYSETPOS")
                {
                    ObservableCollection<DateTime> datesCollection = new ObservableCollection<DateTime>();
                    // Collects the matching weekdays of one week (inside the range when one is
                    // given) until the cursor reaches the next week's first day or endDate.
                    while (!(this.addDate > this.endDate))
                    {
                        if (this.isSpecificDateRange)
                        {
                            if (this.specificStartDateTime.HasValue && this.addDate >= this.specificStartDateTime.Value && this.specificEndDateTime.HasValue && this.addDate <= this.specificEndDateTime.Value)
                            {
                                this.SetDatesByDay(this.addDate, datesCollection);
                            }

                            if (this.specificEndDateTime.HasValue && this.addDate > this.specificEndDateTime.Value)
                            {
                                break;
                            }
                        }
                        else
                        {
                            this.SetDatesByDay(this.addDate, datesCollection);
                        }

                        this.addDate = this.addDate.AddDays(1);
                        if ((this.endDate.HasValue && this.addDate >= this.endDate) || (int)this.addDate.DayOfWeek == firstDayOfWeek)
                        {
                            break;
                        }
                    }

                    // SetDatesByDay counted every collected date, so those counts are removed and
                    // only the one picked date is counted.
                    this.processCount -= datesCollection.Count;
                    // GetPosition picks from the week's matches, e.g. BYSETPOS=-1 takes the last;
                    // the pick is kept only when it is not before the recurrence start.
                    int position = GetPosition(this.bySetPosCount, datesCollection.ToList());
                    if (datesCollection.Count > position && datesCollection[position] >= this.recStartDate)
                    {
                        this.dates.Add(datesCollection[position]);
                        this.processCount++;
                    }

                    // The loop above already moved one week forward, so interval-1 more weeks are
                    // skipped.
                    this.addDate = this.addDate.AddDays((this.interval - 1) * 7);
                }
                else
                {
                    // Each day is tested against the BYDAY codes; on the week's last day the
                    // cursor jumps (interval-1)*7+1 days, e.g. interval 2 with first day 0 goes
                    // from Saturday to the Sunday 8 days later.
                    this.SetDatesByDay(this.addDate, this.dates);
                    this.addDate = (int)this.addDate.DayOfWeek == lastDay ? this.addDate.AddDays(((this.interval - 1) * 7) + 1) : this.addDate.AddDays(1);
                    // Reaching endDate stops the walk even when the cap is not yet met.
                    if (this.endDate != null && this.addDate >= this.endDate)
                    {
                        break;
                    }
                }
            }
        }

        private void ProcessMonthly()
        {
            // Each pass handles one month: BYMONTHDAY lists go to ProcessByMonthDay, everything
            // else to ProcessByDay, which also covers BYSETPOS.
            while (this.processCount < this.recCount || (this.addDate <= this.endDate && this.recCount <= 0))
            {
                if (this.addDate > this.endDate)
                {
                    break;
                }

                if (this.byMonth == "BYMONTH")
                {
                    this.addDate = this.GetDateByMonth(this.addDate);
                }

                if (this.byMonthDay == "BYMONTHDAY")
                {
                    List<int> monthDays = this.GetDayList("BYMONTHDAY");
                    this.addDate = this.ProcessByMonthDay(monthDays, this.addDate, this.endDate);
                    continue;
                }

                List<int> days = this.GetDayList("BYDAY");
                this.addDate = this.ProcessByDay(days, this.addDate, this.endDate);
            }
        }

        private void ProcessYearly()
        {
            // The day lists are read once, since the rule cannot change during the walk.
            List<int> monthDays = this.GetDayList("BYMONTHDAY");
            List<int> days = this.GetDayList("BYDAY");
            while (this.processCount < this.recCount || (this.addDate <= this.endDate && this.recCount <= 0))
            {
                if (this.addDate > this.endDate)
                {
                    break;
                }

                if (this.byMonth == "BYMONTH")
                {
                    // Visits the listed months in rule order within the current year, stopping at
                    // the cap or at endDate.
                    List<int> months = this.GetDayList("BYMONTH");
                    foreach (int month in months)
                    {
                        if (this.processCount >= this.recCount && this.recCount > 0)
                        {
                            break;
                        }

                        if (this.addDate >= this.endDate)
                        {
                            break;
                        }

                        // A listed month still ahead, or the current one, sets the cursor to its
                        // first day; a passed month is skipped, and after the last listed month
                        // the cursor moves to January interval years later, keeping the day.
                        if (this.addDate.Month <= month)
                        {
                            this.addDate = new DateTime(this.addDate.Year, month, 1, this.addDate.Hour, this.addDate.Minute, this.addDate.Second);
                        }
                        else
                        {
                            this.addDate = months[months.Count - 1] == month ? new DateTime(this.addDate.AddYears(this.interval).Year, 1, this.addDate.Day, this.addDate.Hour, this.addDate.Minute, this.addDate.Second) : this.addDate;
                            continue;
                        }

                        if (this.byMonthDay == "BYMONTHDAY")
                        {
                            this.addDate = this.ProcessByMonthDay(monthDays, this.addDate, this.endDate);
                        }
                        else if (this.byDay == "BYDAY")
                        {
                            this.addDate = this.ProcessByDay(days, this.addDate, this.endDate);
                        }
                        else
                        {
                            // Handle default day count for recurrence
                            this.addDate = new DateTime(this.addDate.Year, this.addDate.Month, this.recStartDate.Day, this.addDate.Hour, this.addDate.Minute, this.addDate.Second);
                            this.dates.Add(this.addDate);
                            this.processCount++;
                            this.addDate = this.addDate.Month != 12 && months[months.Count - 1] != month ? this.addDate.AddMonths(1) : new DateTime(this.addDate.AddYears(this.interval).Year, 1, this.addDate.Day, this.addDate.Hour, this.addDate.Minute, this.addDate.Second);
                        }
                    }
                }
                else if (this.byYearDay == "BYYEARDAY")
                {
                    List<int> yearDays = this.GetDayList("BYYEARDAY");
                    // BYYEARDAY, BYMONTHDAY and BYDAY each process one year or month per call and
                    // return the advanced cursor.
                    this.addDate = this.ProcessByYearDay(yearDays, this.addDate, this.endDate);
                }
                else if (this.byMonthDay == "BYMONTHDAY")
                {
                    this.addDate = this.ProcessByMonthDay(monthDays, this.addDate, this.endDate);
                }
                else
                {
                    this.addDate = this.ProcessByDay(days, this.addDate, this.endDate);
                }
            }
        }

        private List<int> GetDayList(string key)
        {
            // Collects values from every ';' segment holding the key as an exact token, so
            // "BYMONTH" does not match a BYMONTHDAY segment; an absent key gives an empty list.
            List<int> days = new List<int>();
            for (int i = 0; i < this.weeklyRule!.Length; i++)
            {
                string[] ruleArray = this.weeklyRule[i].Split(this.ruleSeperator);
                if (ruleArray.Contains(key))
                {
                    foreach (string value in ruleArray)
                    {
                        if (value != key)
                        {
                            if (key == "BYDAY")
                            {
                                // Weekday codes become day indexes (MO,FR usually giving 1 and 5)
                                // while other keys parse as integers, e.g. "BYMONTHDAY=1,15" gives
                                // 1 and 15.
                                days.Add(GetWeekDay(value));
                            }
                            else
                            {
                                days.Add(int.Parse(value, CultureInfo.InvariantCulture));
                            }
                        }
                    }
                }
            }

            return days;
        }

        private void AddDateInRecDateCollection(DateTime date)
        {
            // Dates before the recurrence start are dropped; without BYDAY each date is counted
            // and offered to the range filter, otherwise SetDatesByDay keeps and counts only
            // matching weekdays.
            if (date >= this.recStartDate)
            {
                if (string.IsNullOrEmpty(this.byDay))
                {
                    this.processCount++;
                    this.AddDateTimeCollection(date, this.dates);
                }
                else
                {
                    this.SetDatesByDay(date, this.dates);
                }
            }
        }

        private DateTime GetDateByMonth(DateTime date)
        {
            // Outside the target month, the cursor moves to the first day of it this year when it
            // is still ahead, otherwise next year; e.g. target 3 with the cursor in May gives 1
            // March of the next year.
            int month = int.Parse(this.byMonthCount, CultureInfo.InvariantCulture);
            // set start date to required month and find end date based on duration
            if (month != date.Month)
            {
                return month >= date.Month ? new DateTime(date.Year, month, 1, date.Hour, date.Minute, date.Second) : new DateTime(date.AddYears(1).Year, month, 1, date.Hour, date.Minute, date.Second);
            }

            // Already in the month, the addDate field is returned; every caller passes that same
            // field as date.
            return this.addDate;
        }

        private void SetDatesByDay(DateTime date, ObservableCollection<DateTime> dates)
        {
            // Searches the BYDAY segment for the weekday's two-letter code, e.g. "BYDAY=MO,WE"
            // matches Monday and Wednesday; each match is counted even if the range filter then
            // drops it.
            switch (date.DayOfWeek)
            {
                case DayOfWeek.Sunday:
                    if (this.weeklyRule![this.weeklyByDayPos].Contains("SU", StringComparison.Ordinal))
                    {
                        this.processCount++;
                        this.AddDateTimeCollection(date, dates);
                    }

                    break;
                case DayOfWeek.Monday:
                    if (this.weeklyRule![this.weeklyByDayPos].Contains("MO", StringComparison.Ordinal))
                    {
                        this.processCount++;
                        this.AddDateTimeCollection(date, dates);
                    }

                    break;
                case DayOfWeek.Tuesday:
                    if (this.weeklyRule![this.weeklyByDayPos].Contains("TU", StringComparison.Ordinal))
                    {
                        this.processCount++;
                        this.AddDateTimeCollection(date, dates);
                    }

                    break;
                case DayOfWeek.Wednesday:
                    if (this.weeklyRule![this.weeklyByDayPos].Contains("WE", StringComparison.Ordinal))
                    {
                        this.processCount++;
                        this.AddDateTimeCollection(date, dates);
                    }

                    break;
                case DayOfWeek.Thursday:
                    if (this.weeklyRule![this.weeklyByDayPos].Contains("TH", StringComparison.Ordinal))
                    {
                        this.processCount++;
                        this.AddDateTimeCollection(date, dates);
                    }

                    break;
                case DayOfWeek.Friday:
                    if (this.weeklyRule![this.weeklyByDayPos].Contains("FR", StringComparison.Ordinal))
                    {
                        this.processCount++;
                        this.AddDateTimeCollection(date, dates);
                    }

                    break;
                case DayOfWeek.Saturday:
                    if (this.weeklyRule![this.weeklyByDayPos].Contains("SA", StringComparison.Ordinal))
                    {
                        this.processCount++;
                        this.AddDateTimeCollection(date, dates);
                    }

                    break;
                default:
                    return;
            }
        }

        private DateTime ProcessByDay(List<int> weekDayList, DateTime date, DateTime? endDate)
        {
            int month = date.Month;
            bool isMonthEnded = false;
            int check;
            List<DateTime> collection = new List<DateTime>();

            // BYSETPOS mode gathers candidate weekdays from the first day of the month, then keeps
            // one.
            if (this.bySetPos == "BYSETPOS")
            {
                date = new DateTime(date.Year, date.Month, 1, date.Hour, date.Minute, date.Second);
                while (month == date.Month)
                {
                    if (weekDayList.Contains((int)date.DayOfWeek))
                    {
                        collection.Add(date);
                        // With one weekday the cursor steps a week after the first match; with
                        // several it steps by days and stops once one date per weekday is held, so
                        // MO,WE gathers the first Monday and the first Wednesday.
                        if (weekDayList.Count <= 1 || weekDayList.Count != collection.Count)
                        {
                            date = weekDayList.Count == 1 ? date.AddDays(7) : date.AddDays(1);
                            continue;
                        }

                        isMonthEnded = true;
                    }
                    else
                    {
                        date = date.AddDays(1);
                        continue;
                    }

                    break;
                }

                // isMonthEnded is true only when the loop stopped early, leaving the cursor still
                // inside the month.
                check = isMonthEnded ? 1 : 0;
                int currentPosition = GetPosition(this.bySetPosCount, collection);
                if (collection.Count > currentPosition && collection[currentPosition] >= this.recStartDate)
                {
                    // The pick is stored only inside the range (when one is given) and while under
                    // the cap or within endDate, yet it is counted whenever it is not before the
                    // start.
                    if (!this.isSpecificDateRange || (this.isSpecificDateRange && collection[currentPosition] >= this.specificStartDateTime!.Value && collection[currentPosition] <= this.specificEndDateTime!.Value))
                    {
                        if ((this.processCount < this.recCount && this.recCount > 0) || (endDate != null && collection[currentPosition] <= endDate))
                        {
                            this.dates.Add(collection[currentPosition]);
                        }
                    }

                    this.processCount++;
                    // Monthly step: when the cursor is still in the month it needs interval
                    // months, otherwise it has already crossed into the next month and interval-1
                    // more suffice; e.g. interval 2 with one weekday ends in the next month and
                    // moves 1 more.
                    check = isMonthEnded ? this.interval : this.interval - 1;
                }

                if (endDate == null || date <= endDate)
                {
                    switch (this.freq)
                    {
                        // YEARLY moves to 1 January interval years later, MONTHLY to the first of
                        // the month plus check, DAILY only back to the first of the cursor's
                        // month.
                        case "YEARLY":
                            date = new DateTime(date.Year, 1, 1, date.Hour, date.Minute, date.Second);
                            date = date.AddYears(this.interval);
                            break;
                        case "MONTHLY":
                            date = new DateTime(date.Year, date.Month, 1, date.Hour, date.Minute, date.Second);
                            date = date.AddMonths(check);
                            break;
                        case "DAILY":
                            date = new DateTime(date.Year, date.Month, 1, date.Hour, date.Minute, date.Second);
                            break;
                    }
                }

                return date;
            }
            else
            {
                // Walks the month from the cursor, storing matching weekdays not before the start,
                // until the cap or endDate stops it (cursor left in the month) or the cursor
                // leaves the month.
                while (month == date.Month)
                {
                    if (this.processCount >= this.recCount && this.recCount > 0)
                    {
                        isMonthEnded = true;
                        break;
                    }

                    if (endDate != null && date > endDate)
                    {
                        isMonthEnded = true;
                        break;
                    }

                    if (weekDayList.Contains((int)date.DayOfWeek))
                    {
                        if (date >= this.recStartDate)
                        {
                            this.dates.Add(date);
                            this.processCount++;
                        }
                    }
                    else
                    {
                        date = date.AddDays(1);
                        continue;
                    }

                    date = weekDayList.Count == 1 ? date.AddDays(7) : date.AddDays(1);
                }
            }

            // Same rule as the BYSETPOS branch: an early stop needs interval months, a finished
            // month needs interval-1 since the cursor is already in the next one.
            check = isMonthEnded ? this.interval : this.interval - 1;
            switch (this.freq)
            {
                case "YEARLY":
                    date = new DateTime(date.Year, date.Month, 1, date.Hour, date.Minute, date.Second);
                    break;
                case "MONTHLY":
                    date = new DateTime(date.Year, date.Month, 1, date.Hour, date.Minute, date.Second);
                    date = date.AddMonths(check);
                    break;
            }

            return date;
        }

        private DateTime ProcessByMonthDay(List<int> monthDayList, DateTime date, DateTime? endDate)
        {
            List<DateTime> collection = new List<DateTime>();
            // Values are handled in rule order and the cursor only moves forward, so with
            // BYMONTHDAY=15,1 and the cursor on the 1st, the 15th is set and the 1 is then skipped
            // as already passed.
            foreach (int monthDay in monthDayList)
            {
                // if endDate is null and recCount count is given, then the maximum instances will be created and these recInstances will be returned to Occurrences method for rendering tasks
                // if recCount is null and endDate is given, the occurrences will be iterated until the endDate is met.
                // We keep recCount as zero if endDate and count both are null.
                if (this.processCount >= this.recCount && this.recCount > 0)
                {
                    break;
                }

                if (endDate != null && date > endDate)
                {
                    break;
                }

                // Negative days count from the month end; a day beyond the month, such as 31 in
                // April, moves the cursor to the next month's first day and ends this call.
                int recMonthDay = GetMonthDay(monthDay, date);
                if (recMonthDay > DateTime.DaysInMonth(date.Year, date.Month))
                {
                    date = date.AddMonths(1);
                    date = new DateTime(date.Year, date.Month, 1, date.Hour, date.Minute, date.Second);
                    break;
                }

                if (recMonthDay >= date.Day)
                {
                    date = new DateTime(date.Year, date.Month, recMonthDay, date.Hour, date.Minute, date.Second);
                }
                else
                {
                    // When the last listed day has already passed, the cursor moves to the next
                    // month's first day.
                    if (monthDayList[monthDayList.Count - 1] == monthDay)
                    {
                        date = date.AddMonths(1);
                        date = new DateTime(date.Year, date.Month, 1, date.Hour, date.Minute, date.Second);
                    }

                    continue;
                }

                if (endDate != null && date > endDate)
                {
                    break;
                }

                // BYSETPOS collects the month's dates instead of storing them; after the last
                // value the cursor jumps to 1 January interval years later.
                if (this.bySetPos == "BYSETPOS")
                {
                    collection.Add(date);
                    if (monthDayList[monthDayList.Count - 1] == monthDay)
                    {
                        date = date.AddYears(this.interval);
                        date = new DateTime(date.Year, 1, 1, date.Hour, date.Minute, date.Second);
                    }

                    continue;
                }

                this.AddDateInRecDateCollection(date);
                if (monthDayList[monthDayList.Count - 1] == monthDay)
                {
                    // After the last listed day, YEARLY moves to the next month (to January
                    // interval years later from December), MONTHLY moves interval months, DAILY
                    // stays; the day is then reset to the first.
                    date = this.freq == "YEARLY" ? (date.Month != 12 ? new DateTime(date.Year, date.AddMonths(1).Month, 1, date.Hour, date.Minute, date.Second) : new DateTime(date.AddYears(this.interval).Year, 1, 1, date.Hour, date.Minute, date.Second)) : this.freq == "MONTHLY"
                        ? date.AddMonths(this.interval) : date;
                    date = new DateTime(date.Year, date.Month, 1, date.Hour, date.Minute, date.Second);
                }
            }

            if (this.bySetPos == "BYSETPOS")
            {
                // One date is picked from the collected candidates and kept only if it is not
                // before the recurrence start.
                int position = GetPosition(this.bySetPosCount, collection);
                if (collection.Count > position && collection[position] >= this.recStartDate)
                {
                    this.dates.Add(collection[position]);
                    this.processCount++;
                }
            }

            return date;
        }

        private DateTime ProcessByYearDay(List<int> yearDayList, DateTime date, DateTime? endDate)
        {
            // Year lengths come from the current culture's calendar.
            System.Globalization.Calendar calendar = CultureInfo.CurrentCulture.Calendar;
            foreach (int day in yearDayList)
            {
                if (this.processCount >= this.recCount && this.recCount > 0)
                {
                    break;
                }
                else if (endDate != null && date >= endDate)
                {
                    break;
                }

                // Negative values count from the year end: -1 in a 365-day year gives 365.
                int yearDay = day < 1 ? calendar.GetDaysInYear(date.Year) + day + 1 : day;
                // A day beyond the year length sends the cursor to 1 January of the following year
                // and ends this call.
                if (yearDay > calendar.GetDaysInYear(date.Year))
                {
                    date = new DateTime(date.Year, 1, 1, date.Hour, date.Minute, date.Second);
                    date = date.AddYears(1);
                    break;
                }
                else if (yearDay >= date.DayOfYear)
                {
                    // The cursor is set from 1 January: day 100 of a 365-day year is 10 April
                    // (31+28+31 is 90, plus 10).
                    date = new DateTime(date.Year, 1, 1, date.Hour, date.Minute, date.Second);
                    date = date.AddDays(yearDay - 1);
                }
                else
                {
                    // A passed day is skipped; if it was the last listed, the cursor moves to 1
                    // January interval years later.
                    if (yearDayList[yearDayList.Count - 1] == day)
                    {
                        date = date.AddYears(this.interval);
                        date = new DateTime(date.Year, 1, 1, date.Hour, date.Minute, date.Second);
                    }

                    continue;
                }

                this.AddDateInRecDateCollection(date);
                // After the last listed day the cursor moves to 1 January interval years later.
                if (yearDayList[yearDayList.Count - 1] == day)
                {
                    date = date.AddYears(this.interval);
                    date = new DateTime(date.Year, 1, 1, date.Hour, date.Minute, date.Second);
                }
            }

            return date;
        }

        private void SplitRule()
        {
            char[] weeklySeperator = new char[] { ';' };
            // Segments keep "KEY=VALUE" pairs for GetDayList; the full tokenization below puts
            // each key next to its first value.
            this.weeklyRule = this.recurrenceRule.Split(weeklySeperator);
            string[] ruleArray = this.recurrenceRule.Split(this.ruleSeperator);
            if (ruleArray == null)
            {
                throw new ArgumentNullException("ruleArray");
            }

            // Frequency is recognized by its value token, not by a FREQ key; a key that is the
            // last token makes ruleArray[i + 1] throw IndexOutOfRangeException.
            for (int i = 0; i < ruleArray.Length; i++)
            {
                if (ruleArray[i].Equals("COUNT", StringComparison.Ordinal))
                {
                    this.count = ruleArray[i + 1];
                }
                else if (ruleArray[i].Equals("DAILY", StringComparison.Ordinal))
                {
                    this.freq = ruleArray[i];
                }

                else if (ruleArray[i].Equals("WEEKLY", StringComparison.Ordinal))
                {
                    this.freq = ruleArray[i];
                }

                else if (ruleArray[i].Equals("INTERVAL", StringComparison.Ordinal))
                {
                    // A non-numeric INTERVAL throws a FormatException; a missing one leaves the
                    // default of 1.
                    this.interval = int.Parse(ruleArray[i + 1], CultureInfo.InvariantCulture);
                }

                else if (ruleArray[i].Equals("UNTIL", StringComparison.Ordinal))
                {
                    this.until = ruleArray[i];
                    this.untilValue = ruleArray[i + 1];
                }

                else if (ruleArray[i].Equals("MONTHLY", StringComparison.Ordinal))
                {
                    this.freq = ruleArray[i];
                }

                else if (ruleArray[i].Equals("YEARLY", StringComparison.Ordinal))
                {
                    this.freq = ruleArray[i];
                }

                else if (ruleArray[i].Equals("BYSETPOS", StringComparison.Ordinal))
                {
                    this.bySetPos = ruleArray[i];
                    this.bySetPosCount = ruleArray[i + 1];
                }

                else if (ruleArray[i].Equals("BYDAY", StringComparison.Ordinal))
                {
                    this.byDay = ruleArray[i];
                    this.byDayValue = ruleArray[i + 1];
                }

                else if (ruleArray[i].Equals("BYMONTH", StringComparison.Ordinal))
                {
                    this.byMonth = ruleArray[i];
                    this.byMonthCount = ruleArray[i + 1];
                }

                else if (ruleArray[i].Equals("BYMONTHDAY", StringComparison.Ordinal))
                {
                    this.byMonthDay = ruleArray[i];
                    this.byMonthDayCount = ruleArray[i + 1];
                }

                else if (ruleArray[i].Equals("BYYEARDAY", StringComparison.Ordinal))
                {
                    // Only the marker is stored; BYYEARDAY values are read through GetDayList when
                    // processing.
                    this.byYearDay = ruleArray[i];
                }
            }
        }

        private void SplitWeeklyRule(DayOfWeek dayOfWeek)
        {
            // Finds the first segment containing BYDAY and records it and its index, so
            // SetDatesByDay searches that segment.
            this.weeklyByDayPos = 0;
            bool isWeekly = false;
            bool isByDay = false;
            List<string>? secondRuleName = this.weeklyRule?.ToList();
            for (int i = 0; i < this.weeklyRule!.Length; i++)
            {
                if (this.weeklyRule[i].Contains("BYDAY", StringComparison.Ordinal))
                {
                    this.weeklyByDay = this.weeklyRule[i];
                    this.weeklyByDayPos = i;
                    isByDay = true;
                    break;
                }
                else if (this.weeklyRule[i].Contains("WEEKLY", StringComparison.Ordinal))
                {
                    isWeekly = true;
                }
            }

            // A WEEKLY rule without BYDAY gets a synthetic segment for the given weekday, appended
            // to weeklyRule with its position recorded, so GetDayList("BYDAY") and SetDatesByDay
            // both see exactly one day.
            if (isWeekly && !isByDay)
            {
                switch (dayOfWeek)
                {
                    case DayOfWeek.Sunday:
                        this.weeklyByDay = "BYDAY=SU";
                        break;
                    case DayOfWeek.Monday:
                        this.weeklyByDay = "BYDAY=MO";
                        break;
                    case DayOfWeek.Tuesday:
                        this.weeklyByDay = "BYDAY=TU";
                        break;
                    case DayOfWeek.Wednesday:
                        this.weeklyByDay = "BYDAY=WE";
                        break;
                    case DayOfWeek.Thursday:
                        this.weeklyByDay = "BYDAY=TH";
                        break;
                    case DayOfWeek.Friday:
                        this.weeklyByDay = "BYDAY=FR";
                        break;
                    case DayOfWeek.Saturday:
                        this.weeklyByDay = "BYDAY=SA";
                        break;
                }

                secondRuleName?.Add(this.weeklyByDay);
                if (secondRuleName != null)
                {
                    this.weeklyByDayPos = secondRuleName.Count - 1;
                    this.weeklyRule = secondRuleName.ToArray();
                }
            }
        }

        private string GetMonthSummary(string[] days, ISyncfusionStringLocalizer localizer)
        {
            // Five position words; BYSETPOS values 1 to 5 map to them by index, and 0 or negative
            // values map to "Last".
            string[] position = { "First", "Second", "Third", "Fourth", "Last" };
            string monthSummary = " ";
            if (!string.IsNullOrEmpty(this.byMonthDayCount))
            {
                // Parsing and printing again normalizes the number, so "05" prints as 5.
                monthSummary += int.Parse(this.byMonthDayCount, CultureInfo.InvariantCulture).ToString();
            }
            else if (!string.IsNullOrEmpty(this.byDayValue))
            {
                int day = GetWeekDay(this.byDayValue);
                int positionByDay = int.Parse(this.bySetPosCount, CultureInfo.InvariantCulture) - 1;
                // The localized key is "RecurrenceEditor_" plus the position word, with the
                // English word as fallback; e.g. BYSETPOS=2 with BYDAY=MO gives " Second Mon" with
                // English names.
                string p = (positionByDay <= -1) ? (localizer.GetText("RecurrenceEditor_" + position[position.Length - 1]) ?? position[position.Length - 1]) : (localizer.GetText("RecurrenceEditor_" + position[positionByDay]) ?? position[positionByDay]);
                monthSummary = monthSummary + p + " " + days[day];
            }

            return monthSummary;
        }

        private void AddDateTimeCollection(DateTime date, ObservableCollection<DateTime> datesCollection)
        {
            // Without a range every date is kept; with one, dates inside it are kept.
            if (!this.isSpecificDateRange || (this.isSpecificDateRange && this.specificStartDateTime.HasValue && this.specificEndDateTime.HasValue && date >= this.specificStartDateTime.Value && date <= this.specificEndDateTime.Value))
            {
                datesCollection.Add(date);
            }
            else if (this.isSpecificDateRange && this.specificStartDateTime.HasValue && this.specificEndDateTime.HasValue && date.Add(this.recDuration) >= this.specificStartDateTime.Value)
            {
                DateTime recTempDate = date.Date;
                if (recTempDate.Add(this.specificStartDateTime.Value.TimeOfDay) <= this.specificEndDateTime.Value)
                {
                    datesCollection.Add(date);
                }
            }
        }

        internal static int GetWeekDay(string weekDay)
        {
            ArgumentNullException.ThrowIfNull(weekDay, nameof(weekDay));
            int weekDayValue = 0;
            int stringToIntConvert = 0;
            // Returns the index in the culture's abbreviated day names, Sunday first: a name
            // matches exactly, or, for two-letter input, with its last character dropped, so "Mon"
            // matches "MO" ignoring case.
            foreach (string day in Intl.GetCultureInfo().DateTimeFormat.AbbreviatedDayNames.ToList())
            {
                if (day.Equals(weekDay, StringComparison.OrdinalIgnoreCase) || (weekDay.Length == 2 && day.Remove(day.Length - 1).Equals(weekDay, StringComparison.OrdinalIgnoreCase)))
                {
                    weekDayValue = stringToIntConvert;
                }

                stringToIntConvert++;
            }

            // Input matching no name returns 0, which is Sunday; when several names match the last
            // one wins.
            return weekDayValue;
        }

        private static int GetPosition(string bySetPosCount, List<DateTime> collection)
        {
            // Positive n means the n-th entry (n-1), negative counts from the end: -1 with 4
            // candidates gives 3; results below 0 become 0, e.g. -6 with 4 gives 0.
            int position = int.Parse(bySetPosCount, CultureInfo.InvariantCulture) < 0 ? int.Parse(bySetPosCount, CultureInfo.InvariantCulture) + collection.Count : int.Parse(bySetPosCount, CultureInfo.InvariantCulture) - 1;
            position = position < 0 ? 0 : position;
            // There is no upper clamp, so callers check the collection size before indexing.
            return position;
        }

        private static int GetMonthDay(int monthDay, DateTime date)
        {
            // Negative days count back from the month end: -1 in a 29-day February gives 29;
            // positive values come back unchanged even when too large, which callers check against
            // DaysInMonth.
            return monthDay < 1 ? DateTime.DaysInMonth(date.Year, date.Month) + monthDay + 1 : monthDay;
        }
    }
}
