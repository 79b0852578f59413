// Stand-in for the maker's library: culture-aware formatting of dates and numbers (current culture
// unless a culture name is given), day names and week numbers.
namespace Syncfusion.Blazor.Internal
{
    using System;
    using System.Globalization;

    public static class Intl
    {
        public static CultureInfo GetCulture(string culture = null)
        {
            return string.IsNullOrEmpty(culture) ? CultureInfo.CurrentCulture : CultureInfo.GetCultureInfo(culture);
        }

        public static CultureInfo GetCultureInfo()
        {
            return CultureInfo.CurrentCulture;
        }

        /// <summary>Formats a date (or a number) with a .NET date format in the culture.</summary>
        public static string GetDateFormat<T>(this T value, string format = null, string culture = null)
        {
            if (value == null)
            {
                return string.Empty;
            }

            CultureInfo cultureInfo = GetCulture(culture);
            return value is IFormattable formattable ? formattable.ToString(format, cultureInfo) : value.ToString();
        }

        /// <summary>Formats a number with a .NET number format in the culture ("N0" when none is given).</summary>
        public static string GetNumericFormat<T>(T value, string format = null, string culture = null, string currencyCode = null)
        {
            if (value == null)
            {
                return string.Empty;
            }

            CultureInfo cultureInfo = GetCulture(culture);
            if (value is IFormattable formattable)
            {
                if (string.IsNullOrEmpty(format))
                {
                    format = value is int || value is long || value is short || value is byte ? "N0" : null;
                }

                if (format != null && format.StartsWith('C') && !string.IsNullOrEmpty(currencyCode))
                {
                    return currencyCode + " " + formattable.ToString("N" + format.Substring(1), cultureInfo);
                }

                return formattable.ToString(format, cultureInfo);
            }

            return value.ToString();
        }

        public static string[] GetNarrowDayNames(string culture = null)
        {
            return GetCulture(culture).DateTimeFormat.ShortestDayNames;
        }

        /// <summary>
        /// Week number of the date under the week rule. When isWeekFirstDate is true, the date is
        /// the first day of its week, so that day starts the week; otherwise the culture's first day does.
        /// </summary>
        public static int GetWeekOfYear(DateTime date, string culture, bool isWeekFirstDate, CalendarWeekRule weekRule)
        {
            CultureInfo cultureInfo = GetCulture(culture);
            DayOfWeek firstDay = isWeekFirstDate ? date.DayOfWeek : cultureInfo.DateTimeFormat.FirstDayOfWeek;
            return cultureInfo.Calendar.GetWeekOfYear(date, weekRule, firstDay);
        }
    }
}
