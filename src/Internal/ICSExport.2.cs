/*
 * Turns a data source of appointment objects into iCalendar text. ICSFile reads each item's mapped
 * fields by reflection through GenerateKeyValue, which maps a missing property, a null value or
 * any reflection failure to an empty string. From these it fills an ICalEvent with start and end
 * stamps, a new GUID, the text fields and every unmapped property as an extra line. ICSBuilder
 * wraps the events in the VCALENDAR header and footer, and ICSBuildVEvent writes each event,
 * leaving out empty fields. ConvertToString and GetProperValue produce the compact yyyyMMdd and
 * yyyyMMddTHHmmss stamps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Syncfusion.Blazor.Schedule.Internal
{
    public class TimezoneFields
    {
        public string ID { get; set; }
        public string Text { get; set; }
    }
    internal class ICSExport
    {
        /// <summary>
        /// Returns the property's value as an object, not as text; the empty-string fallback lets
        /// callers call ToString without a null check. A null key makes GetProperty throw, which
        /// the catch also turns into an empty string.
        /// </summary>
        private static object GenerateKeyValue(string key, object appointment)
        {
            try
            {
                Type appointmentType = appointment.GetType();
                if (appointmentType.GetProperty(key)?.GetValue(appointment) != null)
                {
                    return appointmentType.GetProperty(key)?.GetValue(appointment);
                }
                else
                {
                    return string.Empty;
                }
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Writes the fixed header lines, then each event block in list order, then END:VCALENDAR.
        /// A null timezone leaves X-WR-TIMEZONE: with nothing after the colon.
        /// </summary>
        private static string ICSBuilder(List<ICalEvent> eventCollection, string timezone = null)
        {
            // timezone can be optional
            StringBuilder icsData = new StringBuilder();
            icsData = icsData.AppendLine("BEGIN:VCALENDAR");
            icsData = icsData.AppendLine("PRODID:-//Syncfusion Inc//Scheduler//EN");
            icsData = icsData.AppendLine("VERSION:2.0");
            icsData = icsData.AppendLine("CALSCALE:GREGORIAN");
            icsData = icsData.AppendLine("METHOD:PUBLISH");
            icsData = icsData.AppendLine("X-WR-CALNAME:Calender");
            icsData = icsData.AppendLine("X-WR-TIMEZONE:" + timezone);
            for (int eventIndex = 0; eventIndex < eventCollection.Count; eventIndex++)
            {
                // Append rather than AppendLine, because each event block already ends with a line
                // break.
                icsData = icsData.Append(ICSBuildVEvent(eventCollection[eventIndex]));
            }

            icsData = icsData.AppendLine("END:VCALENDAR");
            return icsData.ToString();
        }

        /// <summary>
        /// DTSTART, DTEND and RECURRENCE-ID get no colon here because ICSFile stores those values
        /// with their own parameters and separator, e.g. ";VALUE=DATE:" plus a date gives
        /// "DTSTART;VALUE=DATE:" plus the date. UID is always written.
        /// </summary>
        private static string ICSBuildVEvent(ICalEvent eventData)
        {
            StringBuilder icsEvent = new StringBuilder();
            icsEvent = icsEvent.AppendLine("BEGIN:VEVENT");
            if (!string.IsNullOrEmpty(eventData.DTStart))
            {
                icsEvent = icsEvent.AppendLine("DTSTART" + eventData.DTStart);
            }

            if (!string.IsNullOrEmpty(eventData.DTEnd))
            {
                icsEvent = icsEvent.AppendLine("DTEND" + eventData.DTEnd);
            }

            icsEvent = icsEvent.AppendLine("UID:" + eventData.UId);
            if (!string.IsNullOrEmpty(eventData.RRule))
            {
                icsEvent = icsEvent.AppendLine("RRULE:" + eventData.RRule);
            }

            if (!string.IsNullOrEmpty(eventData.RecurrenceId))
            {
                icsEvent = icsEvent.AppendLine("RECURRENCE-ID" + eventData.RecurrenceId);
            }

            if (!string.IsNullOrEmpty(eventData.EXDATE))
            {
                string[] validList = eventData.EXDATE.Split(",");
                foreach (string validItem in validList)
                {
                    // Each comma-separated exception is read as yyyyMMddTHHmmss with an optional
                    // suffix; the substrings rebuild it as yyyy-MM-ddTHH:mm:ss plus anything after
                    // index 13, which ConvertToString then writes back in the compact form. An
                    // item shorter than 13 characters makes Substring throw.
                    var result = Convert.ToDateTime(validItem.Substring(0, 4) + "-" + validItem.Substring(4, 2) + "-" + validItem.Substring(6, 5) + ":" + validItem.Substring(11, 2) + ":" + validItem.Substring(13), CultureInfo.InvariantCulture);
                    icsEvent = icsEvent.AppendLine("EXDATE:" + ConvertToString(result, false));
                }
            }

            if (!string.IsNullOrEmpty(eventData.Summary))
            {
                icsEvent = icsEvent.AppendLine("SUMMARY:" + eventData.Summary);
            }

            if (!string.IsNullOrEmpty(eventData.Description))
            {
                icsEvent = icsEvent.AppendLine("DESCRIPTION:" + eventData.Description);
            }

            if (!string.IsNullOrEmpty(eventData.Location))
            {
                icsEvent = icsEvent.AppendLine("LOCATION:" + eventData.Location);
            }

            if (!string.IsNullOrEmpty(eventData.CustomField))
            {
                // Splits on commas and spaces, so each NAME:value pair joined by ICSFile lands on
                // its own line; a value that contains a space is split at that space too.
                var values = eventData.CustomField.Split(new char[] { ',', ' ' });
                foreach (var value in values)
                {
                    icsEvent = icsEvent.AppendLine(value);
                }
            }

            icsEvent = icsEvent.AppendLine("END:VEVENT");
            return icsEvent.ToString();
        }

        /// <summary>
        /// allDay gives yyyyMMdd, otherwise yyyyMMddTHHmmss; e.g. month 3, day 7, 9:05:00 ends in
        /// 0307T090500.
        /// </summary>
        private static string ConvertToString(DateTime dt, bool allDay)
        {
            if (allDay)
            {
                return dt.Year.ToString(CultureInfo.InvariantCulture) + GetProperValue(dt.Month) + GetProperValue(dt.Day);
            }
            else
            {
                return dt.Year.ToString(CultureInfo.InvariantCulture) + GetProperValue(dt.Month) + GetProperValue(dt.Day) + "T" + GetProperValue(dt.Hour) + GetProperValue(dt.Minute) + GetProperValue(dt.Second);
            }
        }

        /// <summary>
        /// Pads to two digits: 7 gives "07", 12 stays "12". DateTime components passed here are
        /// never negative.
        /// </summary>
        private static string GetProperValue(int val)
        {
            if (val >= 10)
            {
                return val.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                return "0" + val.ToString();
            }
        }

        public static string ICSFile(IEnumerable dataSource, EventFieldsMapping fields, string timezone)
        {
            List<ICalEvent> data = new List<ICalEvent>();
            // A null dataSource or fields yields a calendar with only the header and footer lines.
            if (dataSource != null && fields != null)
            {
                foreach (var item in dataSource)
                {
                    var icsData = new ICalEvent();
                    var endDate = new DateTime();
                    // A failed parse leaves DateTime.MinValue, which is then exported as that
                    // date.
                    DateTime.TryParse(GenerateKeyValue(fields.EndTime, item).ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out endDate);
                    var startDate = new DateTime();
                    DateTime.TryParse(GenerateKeyValue(fields.StartTime, item).ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out startDate);
                    var StartTimeZone = GenerateKeyValue(fields.StartTimezone, item);
                    var EndTimeZone = GenerateKeyValue(fields.EndTimezone, item);
                    // Item time zones fall back to the timezone argument when the mapped property
                    // is empty or absent.
                    if (string.IsNullOrEmpty((string)StartTimeZone))
                    {
                        StartTimeZone = timezone;
                    }

                    if (string.IsNullOrEmpty((string)EndTimeZone))
                    {
                        EndTimeZone = timezone;
                    }

                    var isAllDay = GenerateKeyValue(fields.IsAllDay, item);
                    // Compared with the string "true": an all-day item gets date-only values, a
                    // non-all-day recurring item gets a floating local time after ":", and
                    // anything else gets times qualified with TZID.
                    if (isAllDay.Equals("true"))
                    {
                        icsData.DTStart = ";VALUE=DATE:" + ConvertToString(startDate, true);
                        icsData.DTEnd = ";VALUE=DATE:" + ConvertToString(endDate, true);
                    }
                    else if (isAllDay.Equals("false") && !string.IsNullOrEmpty(GenerateKeyValue(fields.RecurrenceRule, item).ToString()))
                    {
                        icsData.DTStart = ":" + ConvertToString(startDate, false);
                        icsData.DTEnd = ":" + ConvertToString(endDate, false);
                    }
                    else
                    {
                        icsData.DTStart = ";TZID=\"" + StartTimeZone?.ToString() + "\":" + ConvertToString(startDate, false);
                        icsData.DTEnd = ";TZID=\"" + EndTimeZone?.ToString() + "\":" + ConvertToString(endDate, false);
                    }

                    // A new GUID on every export, so the same appointment gets a different UID
                    // each time.
                    icsData.UId = Guid.NewGuid().ToString();
                    icsData.Summary = GenerateKeyValue(fields.Subject, item).ToString();
                    icsData.Description = GenerateKeyValue(fields.Description, item).ToString();
                    icsData.Location = GenerateKeyValue(fields.Location, item).ToString();
                    icsData.RRule = GenerateKeyValue(fields.RecurrenceRule, item).ToString();
                    icsData.EXDATE = GenerateKeyValue(fields.RecurrenceException, item).ToString();
                    // The recurrence id reuses the start time zone and start date, date-only when
                    // the item is all-day.
                    if (!string.IsNullOrEmpty(GenerateKeyValue(fields.RecurrenceID, item).ToString()))
                    {
                        icsData.RecurrenceId = ";TZID=\"" + StartTimeZone?.ToString() + "\"" + ConvertToString(startDate, isAllDay.Equals("true"));
                    }

                    var itemType = item.GetType();
                    var itemProperties = itemType.GetProperties();
                    List<string> fieldsList = new List<string>();
                    var syncfusionfieldProperties = fields.GetType().GetProperties();
                    List<string> namesFields = new List<string>();
                    foreach (var field in syncfusionfieldProperties)
                    {
                        namesFields.Add(field.Name);
                    }

                    // Properties are compared with the property names of the mapping object
                    // itself, not the names it maps to; each item property whose name matches none
                    // of them is exported as UPPERCASENAME:value, with null values giving an empty
                    // value.
                    foreach (var itemProperty in itemProperties)
                    {
                        if (!namesFields.Contains(itemProperty.Name))
                        {
                            fieldsList.Add(itemProperty.Name.ToUpper(CultureInfo.InvariantCulture) + ":" + itemType.GetProperty(itemProperty.Name.ToString()).GetValue(item, null)?.ToString());
                        }
                    }

                    // Joined with commas so ICSBuildVEvent can split it back into one line per
                    // property.
                    icsData.CustomField = string.Join(",", fieldsList);
                    data.Add(icsData);
                }
            }

            return ICSBuilder(data, timezone);
        }
    }
}
