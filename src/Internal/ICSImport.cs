/*
 * Turns the text of an iCalendar file into new TValue appointments for the parent schedule.
 * RenderingImportAppointments cuts the text into VEVENT blocks and gathers exception dates, each
 * paired with the UID of its event. It then builds one appointment for each block whose UID is not
 * already an event Id, filling the mapped fields first and then any model property whose
 * upper-cased name matches a line key. The appointmentList field is shared state: each block's
 * lines must be put there before GetAppointmentValue is called, and every line that method returns
 * is removed from it. ProcessOccurrence runs last and links edited occurrences to their master's
 * Id.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// An internal class to import schedule data from .ics file
    /// </summary>
    public class ICSImport<TValue>
    {
        /// <summary>
        /// Schedule whose existing events, Id source and event-field mapping the import reads; it
        /// is set once, in the constructor.
        /// </summary>
        private SfSchedule<TValue> parent { get; set; }

        /// <summary>
        /// Defines the appointment list
        /// </summary>
        private string[] appointmentList;

        /// <summary>
        /// Initializes a new instance of the <see cref="ICSImport{TValue}"/> class.
        /// </summary>
        /// <param name="baseParent">The base parent.</param>
        public ICSImport(SfSchedule<TValue> baseParent)
        {
           // RenderingImportAppointments reads parent before anything else, so a null baseParent
           // fails on the first import.
           this.parent = baseParent;
        }

        /// <summary>
        /// Renders the import appointments.
        /// </summary>
        /// <param name="ical">The ical.</param>
        /// <param name="eventFields">The event fields.</param>
        /// <returns>Returns list of object</returns>
        public List<TValue> RenderingImportAppointments(string ical, EventFieldsMapping eventFields)
        {
            List<TValue> data = new List<TValue>();
            List<string> uid = new List<string>();
            List<string> appointmentString = new List<string>();
            List<string> masterEvent = new List<string>();
            List<string> events = new List<string>();
            // Seed for numeric Ids: the first imported event gets maxId itself and each later one
            // adds the running count, e.g. maxId 8 gives 8, 9, 10; for string and Guid Ids only
            // its type matters.
            var maxId = parent.EventBase.GetMaxEventId(0);
            foreach (var element in parent.EventsData)
            {
                // Existing event Ids as strings; an imported block whose UID text equals one of
                // these is skipped.
                uid.Add(ICSExport<TValue>.GenerateKeyValue("Id", element).ToString());
            }

            // With a null text or mapping nothing is parsed, and an empty list is returned after
            // ProcessOccurrence does nothing on empty lists.
            if (ical != null && eventFields != null)
            {
                // Keeps the untouched text, because ical is consumed by the block cutting below
                // while the exception-date scan needs every line.
                string ics = ical;
                // Text that does not start exactly with BEGIN:VCALENDAR, e.g. one with a leading
                // blank line or byte order mark, yields no appointments.
                if (ical.StartsWith("BEGIN:VCALENDAR", StringComparison.Ordinal))
                {
                    // Maps upper-cased model property names to their real names, so a line key
                    // such as PRIORITY reaches a property named Priority.
                    var customFields = GetCustomFields(Activator.CreateInstance<TValue>());
                    // NUL characters are stripped only from the text used for block cutting; the
                    // line split below uses ics, which still holds them.
                    ical = ical.Replace("\0", string.Empty, StringComparison.Ordinal);
                    // Each pass cuts the text from the first BEGIN:VEVENT through the first
                    // END:VEVENT (10 characters long) into events and removes it, so the next pass
                    // finds the next block; the loop ends when either marker is gone.
                    while (ical.Contains("BEGIN:VEVENT", StringComparison.Ordinal) && ical.Contains("END:VEVENT", StringComparison.Ordinal))
                    {
                        int start = ical.IndexOf("BEGIN:VEVENT", StringComparison.Ordinal);
                        int end = ical.IndexOf("END:VEVENT", StringComparison.Ordinal);
                        events.Add(ical.Substring(start, end - start + 10));
                        ical = ical.Remove(start, end - start + 10);
                    }

                    List<string> modifiedRecurrenceID = new List<string>();
                    List<string> modifiedRecurrenceUid = new List<string>();
                    // Lines of the whole file, split on CRLF when any is present and otherwise on
                    // LF; exception dates for all events are collected here before any block
                    // becomes an appointment.
                    appointmentList = ics.Split(ics.Contains("\r\n", StringComparison.Ordinal) ? "\r\n" : "\n", StringSplitOptions.None);
                    var index = -1;
                    foreach (var appointment in appointmentList)
                    {
                        index++;
                        if (appointment.Contains("RECURRENCE-ID", StringComparison.Ordinal) || appointment.Contains("EXDATE", StringComparison.Ordinal))
                        {
                            // Once the file holds any EXDATE, RECURRENCE-ID lines are ignored and
                            // only EXDATE lines give exception dates; otherwise each RECURRENCE-ID
                            // line gives one.
                            var dateTime = appointment.Contains("RECURRENCE-ID", StringComparison.Ordinal) && !ics.Contains("EXDATE", StringComparison.Ordinal) ? "RECURRENCE-ID" : appointment.Contains("EXDATE", StringComparison.Ordinal) ? "EXDATE" : string.Empty;
                            if (!string.IsNullOrEmpty(dateTime))
                            {
                                // Only the text after the first colon is read; 15 or more
                                // characters means a yyyyMMddTHHmmss time is present, while a
                                // shorter date-only value becomes midnight.
                                string timeValue = appointmentList[index].Substring(appointmentList[index].ToString().IndexOf(':', StringComparison.Ordinal) + 1);
                                bool hasTime = timeValue.Length >= 15;
                                // Values ending in Z, and date-only values, are taken as UTC and
                                // all others as local time; every result is then converted to UTC.
                                var day = new DateTime(int.Parse(timeValue.AsSpan().Slice(0, 4), NumberStyles.Integer, CultureInfo.InvariantCulture), int.Parse(timeValue.AsSpan().Slice(4, 2), NumberStyles.Integer, CultureInfo.InvariantCulture), int.Parse(timeValue.AsSpan().Slice(6, 2), NumberStyles.Integer, CultureInfo.InvariantCulture), hasTime ? int.Parse(timeValue.AsSpan().Slice(9, 2), NumberStyles.Integer, CultureInfo.InvariantCulture) : 0, hasTime ? int.Parse(timeValue.AsSpan().Slice(11, 2), NumberStyles.Integer, CultureInfo.InvariantCulture) : 0, hasTime ? int.Parse(timeValue.AsSpan().Slice(13, 2), NumberStyles.Integer, CultureInfo.InvariantCulture) : 0, !hasTime || timeValue.EndsWith('Z') ? DateTimeKind.Utc : DateTimeKind.Local).ToUniversalTime();
                                // Rebuilds the date as yyyyMMddTHHmmssZ, e.g.
                                // EXDATE:20240105T093000Z gives 20240105T093000Z and
                                // EXDATE;VALUE=DATE:20240105 gives 20240105T000000Z.
                                modifiedRecurrenceID.Add(day.Year.ToString(CultureInfo.InvariantCulture) + ICSImport<TValue>.GetProperValue(day.Month).ToString() + ICSImport<TValue>.GetProperValue(day.Day).ToString() + "T" + ICSImport<TValue>.GetProperValue(day.Hour).ToString() + ICSImport<TValue>.GetProperValue(day.Minute).ToString() + ICSImport<TValue>.GetProperValue(day.Second).ToString() + "Z");
                                // Added at the same index as the date, so the two lists pair each
                                // exception with the UID of the event it sits in.
                                modifiedRecurrenceUid.Add(GetEventUid(appointmentList, index));
                            }
                        }
                    }

                    var count = 0;
                    foreach (var calContent in events)
                    {
                        // Points the shared appointmentList at this block's lines;
                        // GetAppointmentValue reads from it and removes each line it returns.
                        appointmentList = calContent.Split(calContent.Contains("\r\n", StringComparison.Ordinal) ? "\r\n" : "\n", StringSplitOptions.None);
                        string uniqueId = this.GetAppointmentValue("UID", calContent);
                        // Blocks whose UID matches an existing event Id are skipped entirely and
                        // do not advance count.
                        if (uid.IndexOf(uniqueId) < 0)
                        {
                            TValue appointmentData = Activator.CreateInstance<TValue>();
                            Type modelClassType = appointmentData.GetType();
                            // The new Id follows the type of maxId: int and long continue from it
                            // by count, string and Guid get a fresh Guid, and any other type
                            // leaves the Id property unset.
                            if (maxId.GetType() == typeof(int))
                            {
                                modelClassType.GetProperty(eventFields.Id)?.SetValue(appointmentData, (int)maxId + count);
                            }
                            else if (maxId.GetType() == typeof(string))
                            {
                                modelClassType.GetProperty(eventFields.Id)?.SetValue(appointmentData, Guid.NewGuid().ToString());
                            }
                            else if (maxId.GetType() == typeof(Guid))
                            {
                                modelClassType.GetProperty(eventFields.Id)?.SetValue(appointmentData, Guid.NewGuid());
                            }
                            else if (maxId.GetType() == typeof(long))
                            {
                                modelClassType.GetProperty(eventFields.Id)?.SetValue(appointmentData, (long)maxId + count);
                            }

                            // Mapped fields are read first; because each read removes its line,
                            // the generic key loop below cannot set these properties again from
                            // the same lines.
                            modelClassType.GetProperty(eventFields.Location)?.SetValue(appointmentData, UnescapeText(this.GetAppointmentValue("LOCATION", calContent)));
                            modelClassType.GetProperty(eventFields.Subject)?.SetValue(appointmentData, UnescapeText(this.GetAppointmentValue("SUMMARY", calContent)));
                            modelClassType.GetProperty(eventFields.Description)?.SetValue(appointmentData, UnescapeText(this.GetAppointmentValue("DESCRIPTION", calContent)));
                            // RRULE is stored exactly as read, without unescaping.
                            modelClassType.GetProperty(eventFields.RecurrenceRule)?.SetValue(appointmentData, this.GetAppointmentValue("RRULE", calContent));
                            // For DTSTART and DTEND the whole line comes back, so IsAllDay and
                            // GetDateFromString can see a ;VALUE=DATE parameter.
                            string time = this.GetAppointmentValue("DTSTART", calContent);
                            modelClassType.GetProperty(eventFields.IsAllDay)?.SetValue(appointmentData, IsAllDay(time));
                            modelClassType.GetProperty(eventFields.StartTime)?.SetValue(appointmentData, GetDateFromString(time));
                            string endTime = this.GetAppointmentValue("DTEND", calContent);
                            // Without DTEND an all-day event ends one day after its start, e.g.
                            // DTSTART;VALUE=DATE:20240105 ends at 2024-01-06 00:00, and a timed
                            // event ends at its start.
                            modelClassType.GetProperty(eventFields.EndTime)?.SetValue(appointmentData, !string.IsNullOrEmpty(endTime) ? GetDateFromString(endTime) : IsAllDay(time) ? GetDateFromString(time).AddDays(1) : GetDateFromString(time));
                            // Comma-joins every collected exception date whose paired UID equals
                            // this block's UID; the result is an empty string when there are none.
                            modelClassType.GetProperty(eventFields.RecurrenceException)?.SetValue(appointmentData, string.Join(",", modifiedRecurrenceID.Where((value, position) => modifiedRecurrenceUid[position] == uniqueId)));
                            // masterEvent stays index-aligned with data: series masters store
                            // their UID and edited occurrences an empty string, so an occurrence
                            // is never found as a master.
                            if (!calContent.Contains("RECURRENCE-ID", StringComparison.Ordinal))
                            {
                                masterEvent.Add(uniqueId);
                            }
                            else
                            {
                                masterEvent.Add(string.Empty);
                            }

                            if (appointmentList.Length != 0)
                            {
                                for (int i = 0; i < appointmentList.Length; i++)
                                {
                                    // For each remaining line the part before the first colon is
                                    // the key, parameters included (e.g. ATTENDEE;CN=x), and the
                                    // unescaped rest is the value.
                                    if (appointmentList[i].Contains(':', StringComparison.Ordinal))
                                    {
                                        string key = appointmentList[i].Substring(0, appointmentList[i].IndexOf(':', StringComparison.Ordinal));
                                        string value = UnescapeText(appointmentList[i].Substring(appointmentList[i].IndexOf(':', StringComparison.Ordinal) + 1));
                                        if (customFields.TryGetValue(key, out string customPropertyValue))
                                        {
                                            key = customPropertyValue;
                                        }

                                        PropertyInfo property = modelClassType.GetProperty(key);
                                        // The mapped Id property is never overwritten from the
                                        // file, and keys with no matching or no writable property
                                        // are ignored.
                                        if (property != null && property.CanWrite && key != eventFields.Id)
                                        {
                                            Type propertyType = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                                            // An empty value on a Nullable property becomes null;
                                            // enums parse by name ignoring case; other types go
                                            // through Convert.ChangeType with the invariant
                                            // culture, e.g. the text 3 becomes the int 3.
                                            property.SetValue(appointmentData, value.Length == 0 && propertyType != property.PropertyType ? null : propertyType.IsEnum ? Enum.Parse(propertyType, value, true) : Convert.ChangeType(value, propertyType, CultureInfo.InvariantCulture));
                                        }
                                    }
                                }
                            }

                            // data, masterEvent and appointmentString grow together, so one index
                            // names the same event in all three.
                            data.Add(appointmentData);
                            count++;
                            appointmentString.Add(calContent);
                        }
                    }
                }
            }

            // Runs after every block is built, because an occurrence may appear in the file before
            // its master.
            this.ProcessOccurrence(data, masterEvent, appointmentString);
            return data;
        }

        /// <summary>
        /// Reads a text value as the calendar file escapes it: "\\", "\;", "\," and "\n" give back
        /// the backslash, semicolon, comma and line break.
        /// </summary>
        /// <param name="value">The escaped text.</param>
        /// <returns>Returns the plain text</returns>
        private static string UnescapeText(string value)
        {
            // Each backslash pair is replaced in one pass, so an escaped backslash followed by n
            // stays a backslash and an n rather than a line break; e.g. a\,b\nc reads as a,b then
            // a line break then c.
            return value == null ? null : Regex.Replace(value, @"\\([\\;,nN])", match => match.Groups[1].Value is "n" or "N" ? "\n" : match.Groups[1].Value);
        }

        /// <summary>
        /// Gets the UID of the event that contains the given line.
        /// </summary>
        /// <param name="lines">The calendar lines.</param>
        /// <param name="index">The index of a line inside the event.</param>
        /// <returns>Returns the UID value</returns>
        private static string GetEventUid(string[] lines, int index)
        {
            int start = index;
            while (start > 0 && !lines[start].Contains("BEGIN:VEVENT", StringComparison.Ordinal))
            {
                start--;
            }

            for (int i = start; i < lines.Length; i++)
            {
                if (lines[i].Contains("UID", StringComparison.Ordinal))
                {
                    return lines[i].Substring(lines[i].IndexOf(':', StringComparison.Ordinal) + 1);
                }

                if (lines[i].Contains("END:VEVENT", StringComparison.Ordinal))
                {
                    break;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Determine whether the appointment is an all-day event
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>Return the bool value</returns>
        private static bool IsAllDay(string input)
        {
            // Expects the full DTSTART line: DTSTART;VALUE=DATE:20240105 is all-day, while
            // DTSTART:20240105T090000Z and an empty string are not.
            return input.Contains("DTEND;VALUE=DATE:", StringComparison.Ordinal) || input.Contains("DTSTART;VALUE=DATE:", StringComparison.Ordinal);
        }

        /// <summary>
        /// Gets the date from string.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>Returns the DateTime</returns>
        private static DateTime GetDateFromString(string input)
        {
            // Digits are read at fixed offsets after the first colon, yyyyMMdd and then HHmmss
            // after the T; for DTSTART:20240105T093000Z the colon is at 7, so year starts at 8,
            // month 12, day 14, hour 17, minute 19 and second 21.
            int indexOfDateSeparator = input.IndexOf(':', StringComparison.Ordinal);
            int year = int.Parse(input.AsSpan().Slice(indexOfDateSeparator + 1, 4), NumberStyles.Integer, CultureInfo.InvariantCulture);
            int month = int.Parse(input.AsSpan().Slice(indexOfDateSeparator + 5, 2), NumberStyles.Integer, CultureInfo.InvariantCulture);
            int day = int.Parse(input.AsSpan().Slice(indexOfDateSeparator + 7, 2), NumberStyles.Integer, CultureInfo.InvariantCulture);
            var date = new DateTime(year, month, day);
            // Date-only values return midnight with no time-zone conversion.
            if (input.Contains("DTEND;VALUE=DATE:", StringComparison.Ordinal) || input.Contains("DTSTART;VALUE=DATE:", StringComparison.Ordinal))
            {
                return date;
            }

            int hour = int.Parse(input.AsSpan().Slice(indexOfDateSeparator + 10, 2), NumberStyles.Integer, CultureInfo.InvariantCulture);
            int minute = int.Parse(input.AsSpan().Slice(indexOfDateSeparator + 12, 2), NumberStyles.Integer, CultureInfo.InvariantCulture);
            int second = int.Parse(input.AsSpan().Slice(indexOfDateSeparator + 14, 2), NumberStyles.Integer, CultureInfo.InvariantCulture);
            var time = new TimeSpan(hour, minute, second);
            date = date.Add(time);
            // The built value has Unspecified kind, which ToLocalTime treats as UTC, so a trailing
            // Z shifts it to local time; without Z, including values with a TZID parameter, the
            // wall-clock time is kept as read.
            if (input.Length > 0 && input[input.Length - 1] == 'Z')
            {
                return date.ToLocalTime();
            }
            else
            {
                return date;
            }
        }

        /// <summary>
        /// Gets the appointment value.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="icsEvent">The ics event.</param>
        /// <returns>Returns the string values</returns>
        private string GetAppointmentValue(string key, string icsEvent)
        {
            string values = string.Empty;
            // The key is matched as a substring anywhere in a line, not only as the line's name,
            // and the first such line wins.
            if (icsEvent.Contains(key, StringComparison.Ordinal))
            {
                for (int i = 0; i < this.appointmentList.Length; i++)
                {
                    if (this.appointmentList[i].ToString().Contains(key, StringComparison.Ordinal))
                    {
                        if (key == "DTSTART" || key == "DTEND")
                        {
                            values = this.appointmentList[i];
                        }
                        else
                        {
                            // Everything after the first colon; a line with no colon is returned
                            // whole, since IndexOf gives -1.
                            values = this.appointmentList[i].Substring(this.appointmentList[i].ToString().IndexOf(':', StringComparison.OrdinalIgnoreCase) + 1);
                        }

                        // Drops every line equal to the matched one, so a later call with the same
                        // key finds the next such line and the custom-field loop never sees it.
                        this.appointmentList = this.appointmentList.Where(w => w != this.appointmentList[i]).ToArray();
                        i--;
                        break;
                    }
                }
            }

            return values;
        }

        /// <summary>
        /// Processes the occurrence.
        /// </summary>
        /// <param name="appData">The application data.</param>
        /// <param name="uid">The UID.</param>
        /// <param name="appointmentString">The appointment string.</param>
        private void ProcessOccurrence(List<TValue> appData, List<string> uid, List<string> appointmentString)
        {
            // appointmentString[i] and data[i] are the same event, so the occurrence at i receives
            // its master's Id.
            for (int i = 0; i < appointmentString.Count; i++)
            {
                if (appointmentString[i].Contains("RECURRENCE-ID", StringComparison.Ordinal))
                {
                    // Re-splits the block, because the first pass removed its UID line from the
                    // shared list.
                    appointmentList = appointmentString[i].Split(appointmentString[i].Contains("\r\n", StringComparison.Ordinal) ? "\r\n" : "\n", StringSplitOptions.None);
                    string uniqueId = GetAppointmentValue("UID", appointmentString[i]);
                    int indexValue = uid.IndexOf(uniqueId);
                    // Occurrences whose master was not imported in this call, including masters
                    // skipped as existing events, get no RecurrenceID link.
                    if (indexValue >= 0 && indexValue < appData.Count)
                    {
                        // Reads the master's Id through the schedule's own field mapping and
                        // writes it into the occurrence's RecurrenceID field.
                        ScheduleUtils.SetValue<object>(this.parent.GetValue(this.parent.EventFields.Id, appData[indexValue]), this.parent.EventFields.RecurrenceID, appData[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the custom fields.
        /// </summary>
        /// <param name="eventData">The event data.</param>
        /// <returns>Returns the dictionary values</returns>
        private static Dictionary<string, string> GetCustomFields(TValue eventData)
        {
            // Built from a fresh TValue; two properties whose names differ only by case make
            // Dictionary.Add throw.
            PropertyInfo[] propertyInfo = eventData?.GetType()?.GetProperties();
            Dictionary<string, string> customFieldsKey = new Dictionary<string, string>();
            if (propertyInfo != null)
            {
                foreach (var value in propertyInfo)
                {
                    customFieldsKey.Add(value.Name.ToUpper(CultureInfo.InvariantCulture), value.Name);
                }
            }

            return customFieldsKey;
        }

        /// <summary>
        /// Gets the proper value.
        /// </summary>
        /// <param name="val">The value.</param>
        /// <returns>Returns the two-digit string</returns>
        private static string GetProperValue(int val)
        {
            // Pads to two digits for the exception-date format: 7 gives 07, 12 gives 12.
            if (val >= 10)
            {
                return val.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                return "0" + val.ToString();
            }
        }
    }
}
