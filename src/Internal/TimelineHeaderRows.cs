/*
 * Builds the rows of a timeline header, one list of cells per configured header row, in HeaderRows
 * order from top to bottom. Year, month and week rows come from grouping the stored render dates
 * into buckets, and each bucket becomes one cell whose span is the bucket size times the per-date
 * span. Date rows reuse the supplied date cells, and an hour row is passed through unchanged. The
 * constructor stores the row settings and render dates that GenerateColumnLevels reads later,
 * while the static grouping and slot helpers share no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// TimelineHeaderRows
    /// </summary>
    public class TimelineHeaderRows
    {
        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        /// <param name="headerRows">Collection of headerRows</param>
        /// <param name="renderDates">Collection of renderDates</param>
        public TimelineHeaderRows(List<HeaderRowsModel> headerRows, List<DateTime> renderDates)
        {
            HeaderRows = headerRows;
            Renderdates = renderDates;
        }

        /// <summary>
        /// The order of this list sets the order of the produced rows, and its last entry decides
        /// whether date columns are widened to cover their hours.
        /// </summary>
        private List<HeaderRowsModel> HeaderRows { get; set; }

        /// <summary>
        /// Only year, month and week rows are built from these dates; date and hour rows take their
        /// cells from the GenerateColumnLevels arguments.
        /// </summary>
        private List<DateTime> Renderdates { get; set; }

        /// <summary>
        /// GroupByYear.
        /// </summary>
        /// <param name="dates">Collection of dates</param>
        /// <returns>Result of Dictionary</returns>
        private static Dictionary<int, List<DateTime>> GroupByYear(List<DateTime> dates)
        {
            // Each year maps to its dates in input order. A key is only created together with its
            // first date, so no list is ever empty, which GenerateSlots relies on when it calls
            // First.
            Dictionary<int, List<DateTime>> result = new Dictionary<int, List<DateTime>>();
            List<DateTime> arr;
            for (int i = 0; i < dates.Count; i++)
            {
                int date = dates[i].Year;
                if (!result.TryGetValue(date, out var arrayofDate))
                {
                    arr = new List<DateTime>
                    {
                        dates[i]
                    };
                    result.Add(date, arr);
                }
                else
                {
                    arrayofDate.Add(dates[i]);
                }
            }

            return result;
        }

        /// <summary>
        /// GroupByMonth.
        /// </summary>
        /// <param name="dates">Collection of dates</param>
        /// <returns>Result of Dictionary</returns>
        private static Dictionary<int, List<DateTime>> GroupByMonth(List<DateTime> dates)
        {
            Dictionary<int, List<DateTime>> result = new Dictionary<int, List<DateTime>>();
            List<DateTime> arr;
            for (int i = 0; i < dates.Count; i++)
            {
                // Gives a distinct number per calendar month, e.g. March 2024 gives (54 * 12) + 3
                // = 651, so equal months of different years never merge.
                int date = ((dates[i].Year - 1970) * 12) + dates[i].Month;
                if (!result.TryGetValue(date, out var arrayofDate))
                {
                    arr = new List<DateTime>
                    {
                        dates[i]
                    };
                    result.Add(date, arr);
                }
                else
                {
                    arrayofDate.Add(dates[i]);
                }
            }

            return result;
        }

        /// <summary>
        /// GroupByWeek.
        /// </summary>
        /// <param name="dates">Collection of dates</param>
        /// <param name="firstDayOfWeek">First day of week</param>
        /// <returns>Result of Dictionary</returns>
        private static Dictionary<int, List<DateTime>> GroupByWeek(List<DateTime> dates, int? firstDayOfWeek)
        {
            Dictionary<int, List<DateTime>> result = new Dictionary<int, List<DateTime>>();
            List<DateTime> arr;
            for (int i = 0; i < dates.Count; i++)
            {
                DateTime date1 = new DateTime(1970, 1, 1);
                // Counts whole days since 1970-01-01, a Thursday (DayOfWeek 4), adds 5 and rounds
                // up after dividing by 7. At midnight this makes weeks run Sunday to Saturday:
                // Saturday 1970-01-03 gives ceil(7 / 7) = 1 and Sunday 1970-01-04 gives ceil(8 /
                // 7) = 2.
                int date = (int)Math.Ceiling((((dates[i] - date1).TotalMilliseconds / 8.64E7) + ((int)date1.DayOfWeek + 1)) / 7);
                // Days that come before firstDayOfWeek move back into the previous week. With 1
                // (Monday), Sunday 1970-01-04 drops from 2 to 1, while Monday 1970-01-05 keeps
                // ceil(9 / 7) = 2, so weeks then run Monday to Sunday.
                if (firstDayOfWeek != null && firstDayOfWeek > (int)dates[i].DayOfWeek)
                {
                    date--;
                }

                if (!result.TryGetValue(date, out var arrayofDate))
                {
                    arr = new List<DateTime>
                    {
                        dates[i]
                    };
                    result.Add(date, arr);
                }
                else
                {
                    arrayofDate.Add(dates[i]);
                }
            }

            return result;
        }

        /// <summary>
        /// GenerateSlots.
        /// </summary>
        /// <param name="data">Collection of data</param>
        /// <param name="colspan">Colspan</param>
        /// <param name="row">Row</param>
        /// <param name="cls">Class</param>
        /// <param name="type">Element type</param>
        /// <returns>Result of List of CellData</returns>
        private static List<CellData> GenerateSlots(IDictionary<int, List<DateTime>> data, int colspan, HeaderRowsModel row, string cls, ElementType type)
        {
            var slots = new List<CellData>();

            // A null group map or row yields an empty row instead of throwing.
            if (data != null && row != null)
            {
                List<int> keys = new List<int>(data.Keys);
                int length = keys.Count;
                for (var i = 0; i < length; i++)
                {
                    var date = data[keys[i]];
                    // One cell per bucket, dated by the bucket's first date. For example, 4
                    // January dates and 3 February dates with a per-date span of 2 give month
                    // cells spanning 8 and 6.
                    var slot = new CellData
                    {
                        Date = date.First(),
                        Type = type,
                        ClassName = new List<string> { cls },
                        ColSpan = date.Count * colspan,
                        Template = row.Template
                    };
                    slots.Add(slot);
                }
            }

            return slots;
        }

        /// <summary>
        /// GenerateColumnLevels.
        /// </summary>
        /// <param name="dateSlots">Collection of dateSlots</param>
        /// <param name="hourSlots">Collection of hourSlots</param>
        /// <param name="firstDayOfWeek">FirstDayOfWeek</param>
        /// <returns>Result of List of List of CellData</returns>
        public List<List<CellData>> GenerateColumnLevels(List<CellData> dateSlots, List<CellData> hourSlots, int? firstDayOfWeek)
        {
            var headerCells = new List<List<CellData>>();
            var headerRows = HeaderRows;
            var slots = new List<CellData>();

            // Without an hour row as the last header row, every date spans one column.
            int len = 1;
            if (hourSlots != null && dateSlots != null)
            {
                if (headerRows[headerRows.Count - 1].Option == HeaderRowType.Hour && hourSlots.Count > 0)
                {
                    // Hours per date, by integer division; for example, 48 hour slots over 3 dates
                    // give each date cell a span of 16.
                    len = hourSlots.Count / dateSlots.Count;
                }

                // If either slot list is null, this loop is skipped and an empty list is returned.
                for (var i = 0; i < headerRows.Count; i++)
                {
                    List<CellData> newCells;
                    switch (headerRows[i].Option)
                    {
                        case HeaderRowType.Year:
                            {
                                slots = GenerateSlots(GroupByYear(Renderdates), len, headerRows[i], "e-header-year-cell", ElementType.YearHeader);
                                headerCells.Add(slots);

                                break;
                            }

                        case HeaderRowType.Month:
                            {
                                slots = GenerateSlots(GroupByMonth(Renderdates), len, headerRows[i], "e-header-month-cell", ElementType.MonthHeader);
                                headerCells.Add(slots);

                                break;
                            }

                        case HeaderRowType.Week:
                            {
                                slots = GenerateSlots(GroupByWeek(Renderdates, firstDayOfWeek), len, headerRows[i], "e-header-week-cell", ElementType.WeekHeader);
                                headerCells.Add(slots);

                                break;
                            }

                        case HeaderRowType.Date:
                            {
                                // ToList copies only the list, so setting ColSpan below changes
                                // the same cell objects that the caller passed in dateSlots.
                                slots = dateSlots.ToList();
                                newCells = new List<CellData>();

                                foreach (CellData item in slots)
                                {
                                    item.ColSpan = len;
                                    newCells.Add(item);
                                }

                                headerCells.Add(newCells);

                                break;
                            }

                        case HeaderRowType.Hour:
                            {
                                // An empty hour list adds no row, so the result can have fewer
                                // rows than HeaderRows.
                                if (hourSlots.Count > 0)
                                {
                                    headerCells.Add(hourSlots);
                                }

                                break;
                            }
                    }
                }
            }

            // Rows appear in HeaderRows order. A row type not matched by the switch adds nothing.
            return headerCells;
        }
    }
}
