/*
 * Produces iCalendar text from schedule appointments read by reflection. ICSFile reads each
 * appointment's mapped properties, formats its dates through ConvertToString and the parent's
 * EventBase timezone conversion, gathers unmapped properties as extra lines, and stores the pieces
 * in an ICalEvent. A second pass gives exception occurrences the UID of the appointment their
 * RecurrenceID names. ICSBuilder then wraps the VEVENT blocks from ICSBuildVEvent in one
 * VCALENDAR.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

#nullable disable
namespace Syncfusion.Blazor.Schedule.Internal
{
/// <summary>
/// Class for Schedule ICS export.
/// </summary>
/// <seealso cref="SfSchedule{TValue}" />
internal class ICSExport<TValue>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ICSExport{TValue}"/> class.
    /// </summary>
    /// <param name="baseParent">The Base Parent.</param>
    public ICSExport(SfSchedule<TValue> baseParent)
    {
        this.parent = baseParent;
    }

    private SfSchedule<TValue> parent { get; set; }

    /// <summary>Gets the value of the given property of the appointment, or an empty string.</summary>
    internal static object GenerateKeyValue(string key, object appointment)
    {
        // A null key or appointment makes reflection throw into the catch. Callers therefore get
        // an empty string for a missing mapping, a missing property, a null value or any failure,
        // and can call ToString on the result without a null check.
        try
        {
            Type myType = appointment.GetType();
            if (myType.GetProperty(key)?.GetValue(appointment) != null)
            {
                return myType.GetProperty(key)?.GetValue(appointment);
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
    /// The header names the timezone passed in, which becomes empty text when it is null. Event
    /// blocks follow in list order before END:VCALENDAR.
    /// </summary>
    private static string ICSBuilder(List<ICalEvent> eventCollection, string timezone = null)
    {
        StringBuilder builder = new StringBuilder();

        builder = builder.AppendLine("BEGIN:VCALENDAR");
        builder = builder.AppendLine("PRODID:-//Syncfusion Inc//Scheduler//EN");
        builder = builder.AppendLine("VERSION:2.0");
        builder = builder.AppendLine("CALSCALE:GREGORIAN");
        builder = builder.AppendLine("METHOD:PUBLISH");
        builder = builder.AppendLine("X-WR-CALNAME:Calender");
        builder = builder.AppendLine("X-WR-TIMEZONE:" + timezone);

        for (int i = 0; i < eventCollection.Count; i++)
        {
            builder = builder.Append(ICSBuildVEvent(eventCollection[i]));
        }

        builder = builder.AppendLine("END:VCALENDAR");

        return builder.ToString();
    }

    private static string ICSBuildVEvent(ICalEvent eventData)
    {
        StringBuilder builder = new StringBuilder();

        // DTStart, DTEnd and RecurrenceId already carry their parameter part and colon, such as
        // ;VALUE=DATE: or ;TZID="zone":, so they join the property name with no separator. UID is
        // written even when empty.
        builder = builder.AppendLine("BEGIN:VEVENT");
        if (!String.IsNullOrEmpty(eventData.DTStart))
        {
            builder = builder.AppendLine("DTSTART" +eventData.DTStart);
        }

        if (!String.IsNullOrEmpty(eventData.DTEnd))
        {
            builder = builder.AppendLine("DTEND" +eventData.DTEnd);
        }

        builder = builder.AppendLine("UID:" +eventData.UId);

        if (!String.IsNullOrEmpty(eventData.RRule))
        {
            builder = builder.AppendLine("RRULE:" + eventData.RRule);
        }

        if (!String.IsNullOrEmpty(eventData.RecurrenceId))
        {
            builder = builder.AppendLine("RECURRENCE-ID" +eventData.RecurrenceId);
        }

        if (!string.IsNullOrEmpty(eventData.EXDATE))
        {
            // EXDATE is a comma list. An 8-character entry is a date-only value and is copied as
            // is. Any other entry is read as YYYYMMDDTHHMMSS plus a suffix, rebuilt as
            // YYYY-MM-DDTHH:MM:SS plus that suffix, parsed with the invariant culture and
            // reformatted by ConvertToString; an entry shorter than 13 characters makes Substring
            // throw.
            string[] exDates = eventData.EXDATE.Split(",");
            for (int exDateIndex = 0; exDateIndex < exDates.Length; exDateIndex++)
            {
                if (exDates[exDateIndex].Length == 8)
                {
                    builder = builder.AppendLine("EXDATE;VALUE=DATE:" + exDates[exDateIndex]);
                    continue;
                }

                DateTime exceptionDateTime = Convert.ToDateTime(exDates[exDateIndex].Substring(0, 4) + "-" + exDates[exDateIndex].Substring(4, 2) + "-" + exDates[exDateIndex].Substring(6, 5) + ":" + exDates[exDateIndex].Substring(11, 2) + ":" + exDates[exDateIndex].Substring(13), CultureInfo.InvariantCulture);
                builder = builder.AppendLine("EXDATE:" + ConvertToString(exceptionDateTime, false));
            }
        }

        if (!string.IsNullOrEmpty(eventData.Summary))
        {
            builder = builder.AppendLine("SUMMARY:" + EscapeText(eventData.Summary));
        }

        if (!string.IsNullOrEmpty(eventData.Description))
        {
            builder = builder.AppendLine("DESCRIPTION:" + EscapeText(eventData.Description));
        }

        if (!String.IsNullOrEmpty(eventData.Location))
        {
            builder = builder.AppendLine("LOCATION:" + EscapeText(eventData.Location));
        }

        if (!string.IsNullOrEmpty(eventData.CustomField))
        {
            // ICSFile has already formatted custom lines as NAME:value and joined them with
            // newlines, so each one is written as its own line.
            char[] list = new char[] { '\n' };
            string[] customFields = eventData.CustomField.Split(list);
            for (int customIndex = 0; customIndex < customFields.Length; customIndex++)
            {
                builder = builder.AppendLine(customFields[customIndex]);
            }
        }

        builder = builder.AppendLine("END:VEVENT");
        return builder.ToString();
    }

    /// <summary>
    /// Converts Datetime format to Table Datetime Format.
    /// </summary>
    /// <param name="date">Datetime to be converted.</param>
    /// <param name="allDay">Specifies whether the event is all-day.</param>
    /// <returns>Return Converted DateTime.</returns>
    private static string ConvertToString(DateTime date, bool allDay)
    {
        // All-day values use the date-only form; other values append T and the time with no zone
        // suffix. For example, month 3, day 7 and 9:05:00 give 0307T090500 after the year.
        if (allDay)
        {
            return date.Year.ToString(CultureInfo.InvariantCulture) +
                GetProperValue(date.Month) +
                GetProperValue(date.Day);
        }

        return date.Year.ToString(CultureInfo.InvariantCulture) +
            GetProperValue(date.Month) +
            GetProperValue(date.Day) +
            "T" +
            GetProperValue(date.Hour) +
            GetProperValue(date.Minute) +
            GetProperValue(date.Second);
    }

    /// <summary>
    /// Get proper value.
    /// </summary>
    /// <param name="val">The int value.</param>
    /// <returns>Returns string value.</returns>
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

    private static string EscapeText(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return value;
        }

        // Backslash is replaced first so the backslashes added for the other characters are not
        // doubled. CRLF is replaced before lone CR or LF so it yields one \n rather than two.
        return value.Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,").Replace("\r\n", "\\n").Replace("\n", "\\n").Replace("\r", "\\n");
    }

    public string ICSFile(IEnumerable dataSource, EventFieldsMapping fields, string timezone)
    {
        List<ICalEvent> events = new List<ICalEvent>();
        Dictionary<string, string> recurrenceValues = new Dictionary<string, string>();
        Dictionary<string, string> guidValues = new Dictionary<string, string>();
        // recurrenceValues maps each event's UID to its RecurrenceID text, and guidValues maps
        // each appointment's own id to its UID; the relinking pass after the loop reads both.
        if (dataSource != null && fields != null)
        {
            foreach (var appointment in dataSource)
            {
                ICalEvent data = new ICalEvent();
                object endValue = GenerateKeyValue(fields.EndTime, appointment);
                object startValue = GenerateKeyValue(fields.StartTime, appointment);
                // A start or end value that is not a DateTime is parsed as invariant-culture text;
                // if parsing fails, it stays DateTime.MinValue.
                if (!(endValue is DateTime utcEndTime))
                {
                    DateTime.TryParse(endValue.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out utcEndTime);
                }

                if (!(startValue is DateTime utcStartTime))
                {
                    DateTime.TryParse(startValue.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out utcStartTime);
                }
                var startTimezoneName = GenerateKeyValue(fields.StartTimezone, appointment);
                var endTimezoneName = GenerateKeyValue(fields.EndTimezone, appointment);
                // The appointment's own zones (null unless they are strings) go to the conversion.
                // The Name variables fall back to the export timezone and only label the TZID
                // parameter.
                var startTimezone = (startTimezoneName as string);
                var endTimezone = (endTimezoneName as string);
                if (string.IsNullOrEmpty(startTimezoneName as string))
                {
                    startTimezoneName = timezone;
                }

                if (string.IsNullOrEmpty(endTimezoneName as string))
                {
                    endTimezoneName = timezone;
                }

                var isAllDay = GenerateKeyValue(fields.IsAllDay, appointment);
                // The date form depends on IsAllDay. A true IsAllDay gives date-only values. A
                // false IsAllDay with a recurrence rule gives times without TZID. Anything else
                // gives times tagged with the start or end zone name, including a missing IsAllDay
                // that reads as empty text.
                if (isAllDay.Equals(true))
                {
                    data.DTStart = ";VALUE=DATE:" + ConvertToString(utcStartTime, true);
                    data.DTEnd = ";VALUE=DATE:" + ConvertToString(utcEndTime, true);
                }
                else if (isAllDay.Equals(false) && !string.IsNullOrEmpty(GenerateKeyValue(fields.RecurrenceRule, appointment).ToString()))
                {
                    data.DTStart = ":" + ConvertToString(parent.EventBase.ConvertTimeToAppointmentTimezone(utcStartTime, startTimezone, endTimezone), false);
                    data.DTEnd = ":" + ConvertToString(parent.EventBase.ConvertTimeToAppointmentTimezone(utcEndTime, startTimezone, endTimezone), false);
                }
                else
                {
                    data.DTStart = ";TZID=\"" + startTimezoneName + "\":" + ConvertToString(parent.EventBase.ConvertTimeToAppointmentTimezone(utcStartTime, startTimezone, endTimezone), false);
                    data.DTEnd = ";TZID=\"" + endTimezoneName + "\":" + ConvertToString(parent.EventBase.ConvertTimeToAppointmentTimezone(utcEndTime, startTimezone, endTimezone), false);
                }

                var id = GenerateKeyValue(fields.Id, appointment).ToString();
                // An appointment with no id gets a new GUID as its UID. TryAdd keeps only the
                // first entry per id, so among several id-less appointments only the first is
                // registered under the empty key.
                data.UId = string.IsNullOrEmpty(id) ? Guid.NewGuid().ToString() : id;
                guidValues.TryAdd(id, data.UId);
                data.Summary = GenerateKeyValue(fields.Subject, appointment).ToString();
                data.Description = GenerateKeyValue(fields.Description, appointment).ToString();
                data.Location = GenerateKeyValue(fields.Location, appointment).ToString();
                data.RRule = GenerateKeyValue(fields.RecurrenceRule, appointment).ToString();
                data.EXDATE = GenerateKeyValue(fields.RecurrenceException, appointment).ToString();
                var recurrenceValue = GenerateKeyValue(fields.RecurrenceID, appointment).ToString();
                // Add throws if two appointments produce the same UID, so ids must be unique
                // within the data source.
                recurrenceValues.Add(data.UId, recurrenceValue);
                if (!string.IsNullOrEmpty(recurrenceValue))
                {
                    // RECURRENCE-ID holds the occurrence's own converted start, in date-only form
                    // when the occurrence is all-day.
                    data.RecurrenceId = ";TZID=\"" + startTimezoneName + "\":" + ConvertToString(parent.EventBase.ConvertTimeToAppointmentTimezone(utcStartTime, startTimezone, endTimezone), isAllDay.Equals(true));
                }

                var customType = appointment.GetType();
                var customProps = customType.GetProperties();
                var customList = new List<string>();
                PropertyInfo[] props = fields.GetType().GetProperties();
                List<string> result = new List<string>();
                // result collects every mapping property name and its mapped value, so an
                // appointment property that matches either one counts as already exported.
                foreach (PropertyInfo prop in props)
                {
                    result.Add(prop.Name);
                    result.Add(prop.GetValue(fields)?.ToString());
                }

                // Every other public property of the appointment becomes an extra line with its
                // upper-cased name and escaped value; a null value leaves just NAME:.
                foreach (PropertyInfo property in customProps)
                {
                    if (!result.Contains(property.Name))
                    {
                        customList.Add(property.Name.ToUpper(CultureInfo.InvariantCulture) + ":" + EscapeText(customType.GetProperty(property.Name.ToString()).GetValue(appointment, null)?.ToString()));
                    }
                }

                data.CustomField = string.Join("\n", customList);
                events.Add(data);
            }
        }

        // An occurrence whose RecurrenceID equals another appointment's id takes that
        // appointment's UID, so an exception shares its series UID and RECURRENCE-ID tells it
        // apart. For example, an exception with RecurrenceID "1" takes the UID of the appointment
        // with id "1".
        for (int occurrenceIndex = 0; occurrenceIndex < events.Count; occurrenceIndex++)
        {
            if (!string.IsNullOrEmpty(recurrenceValues[events[occurrenceIndex].UId]))
            {
                string tempGuid = recurrenceValues[events[occurrenceIndex].UId];
                if (guidValues.TryGetValue(tempGuid, out string parentUId))
                {
                    events[occurrenceIndex].UId = parentUId;
                }
            }
        }

        return ICSBuilder(events, timezone);
    }
}
}
