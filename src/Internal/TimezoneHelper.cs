/*
 * Maps time zone ids between the IANA (Olson) names the browser uses and the Windows names, through
 * TimeZoneInfo, and lists the machine's time zones for the editor's time zone drop-downs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Syncfusion.Blazor.Schedule.Internal
{
    internal static class TimezoneHelper
    {
        /// <summary>
        /// The time zones of the machine, by id, for the editor's time zone drop-downs.
        /// </summary>
        internal static List<TimezoneFields> TimezoneDataSource => TimeZoneInfo.GetSystemTimeZones()
            .Select(zone => new TimezoneFields { Value = zone.Id, Text = zone.DisplayName }).ToList();

        internal static string TimezoneInfoToOlsonTimezone(string timezoneId)
        {
            return TimeZoneInfo.TryConvertWindowsIdToIanaId(timezoneId, out string ianaId) ? ianaId : timezoneId;
        }

        internal static string TimezoneInfoToWindowsTimezone(string timezoneId)
        {
            return TimeZoneInfo.TryConvertIanaIdToWindowsId(timezoneId, out string windowsId) ? windowsId : timezoneId;
        }
    }
}
