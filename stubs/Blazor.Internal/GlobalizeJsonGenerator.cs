// Stand-in for the maker's library: describes a culture's date and number formats as JSON for the
// browser script (names of months and days, date/time patterns, number symbols).
namespace Syncfusion.Blazor.Internal
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text.Json;

    public static class GlobalizeJsonGenerator
    {
        public static string GetGlobalizeJsonString(CultureInfo culture)
        {
            culture ??= CultureInfo.CurrentCulture;
            DateTimeFormatInfo date = culture.DateTimeFormat;
            NumberFormatInfo number = culture.NumberFormat;
            // This stub writes one flat object of culture settings, where the library's generator
            // builds nested CLDR-style locale data for its browser script.
            Dictionary<string, object> data = new Dictionary<string, object>
            {
                ["name"] = culture.Name,
                ["isRtl"] = culture.TextInfo.IsRightToLeft,
                ["firstDayOfWeek"] = (int)date.FirstDayOfWeek,
                ["months"] = date.MonthNames,
                ["monthsAbbreviated"] = date.AbbreviatedMonthNames,
                ["days"] = date.DayNames,
                ["daysAbbreviated"] = date.AbbreviatedDayNames,
                ["daysNarrow"] = date.ShortestDayNames,
                ["am"] = date.AMDesignator,
                ["pm"] = date.PMDesignator,
                ["shortDate"] = date.ShortDatePattern,
                ["longDate"] = date.LongDatePattern,
                ["shortTime"] = date.ShortTimePattern,
                ["longTime"] = date.LongTimePattern,
                ["dateSeparator"] = date.DateSeparator,
                ["timeSeparator"] = date.TimeSeparator,
                ["decimal"] = number.NumberDecimalSeparator,
                ["group"] = number.NumberGroupSeparator,
                ["percentSign"] = number.PercentSymbol,
                ["minusSign"] = number.NegativeSign,
                ["currencySymbol"] = number.CurrencySymbol,
            };
            return JsonSerializer.Serialize(data);
        }
    }
}
