/*
 * Parses iCalendar text into new scheduler events of type TValue. RenderingImportAppointments cuts
 * the text into VEVENT blocks and collects the EXDATE or RECURRENCE-ID dates of each UID. It then
 * builds one event per block whose UID is not already an event Id, filling the mapped fields and
 * then any property whose uppercase name matches a line key. ProcessOccurrence finally links each
 * occurrence block to its master event by UID. The shared appointmentList field holds the lines of
 * the block being read, and GetAppointmentValue consumes lines from it, so it must be re-split
 * before each block is read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Syncfusion.Blazor;
namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Represents the ICS functionalities for schedule.
    /// </summary>
    /// <typeparam name="TValue">Specifies the model type values.</typeparam>
    public class ICSImport<TValue>
    {
        /// <summary>
        /// Lines of the VEVENT block currently being read; GetAppointmentValue removes each line it
        /// matches, so later lookups and the generic field pass see only lines not yet consumed.
        /// </summary>
        private string[]? appointmentList;

        /// <summary>
        /// Initialize a new instance of the <see cref="ICSImport{TValue}"/> class.
        /// </summary>
        /// <param name="baseParent">Specifies the parent.</param>
        public ICSImport(SfSchedule<TValue> baseParent)
        {
            this.parent = baseParent;
        }

        /// <summary>
        /// Supplies the existing events, the event base used for the next Id, and the field mapping
        /// and getter used when linking occurrences.
        /// </summary>
        private SfSchedule<TValue> parent { get; set; }

        /// <summary>
        /// To render import appointment.
        /// </summary>
        /// <param name="ical">Specifies the ical data.</param>
        /// <param name="eventFields">Specifies the event fields.</param>
        /// <returns>The <see cref="List{TValue}"/>.</returns>
        public List<TValue> RenderingImportAppointments(string? ical, EventFieldsMapping eventFields)
        {
            // dataSource, events (UIDs) and list (raw block text) are appended together in one
            // branch, so index i refers to the same imported event in all three.
            List<TValue> dataSource = [];
            List<string> eventsUid = [];
            List<string> events = [];
            List<string> list = [];
            List<string> icsSubEvents = [];
            // The runtime type of this value picks how new Ids are made below: int and long add a
            // running offset, while string and Guid get fresh Guids.
            object maxEventId = this.parent.EventBase!.GetMaxEventId(0);
            // Existing Ids as strings; an incoming block whose UID equals one of them is skipped,
            // so re-importing the same file adds nothing twice.
            foreach (TValue eventData in this.parent.EventsData!)
            {
                object? uid = ICSExport<TValue>.GenerateKeyValue("Id", eventData);
                eventsUid.Add(uid!.ToString()!);
            }

            if (ical != null && eventFields != null)
            {
                // Keeps the full text, since ical is emptied block by block below and the line
                // delimiter and EXDATE checks still need the whole calendar.
                string icalCopy = ical;
                if (ical.StartsWith("BEGIN:VCALENDAR", StringComparison.Ordinal))
                {
                    // Map from uppercase property name to real name, built from a new TValue,
                    // which needs a public parameterless constructor.
                    Dictionary<string, string> copyOfCustomFields = ICSImport<TValue>.GetCustomFields(Activator.CreateInstance<TValue>());
                    ical = ical.Replace("\0", string.Empty, StringComparison.Ordinal);
                    // Each pass takes the first BEGIN and the first END marker and removes that
                    // span; the added 10 is the length of "END:VEVENT", so the whole closing
                    // marker goes with the block.
                    while (ical.Contains("BEGIN:VEVENT", StringComparison.Ordinal) && ical.Contains("END:VEVENT", StringComparison.Ordinal))
                    {
                        int indexOfBegin = ical.IndexOf("BEGIN:VEVENT", StringComparison.Ordinal);
                        int indexOfEnd = ical.IndexOf("END:VEVENT", StringComparison.Ordinal);
                        icsSubEvents.Add(ical.Substring(indexOfBegin, indexOfEnd - indexOfBegin + 10));
                        ical = ical.Remove(indexOfBegin, indexOfEnd - indexOfBegin + 10);
                    }

                    Dictionary<string, List<string>> exDates = [];
                    // Detected once from the whole text for this first pass; the second pass
                    // detects it again for each block.
                    var delimiter = icalCopy.Contains("\r\n", StringComparison.Ordinal) ? "\r\n" : "\n";
                    foreach (string subEvent in icsSubEvents)
                    {
                        this.appointmentList = subEvent.Split(delimiter);
                        // First pass: gather, per UID, the UTC form of every excluded or
                        // overridden start date, later written to the master's recurrence
                        // exception field.
                        string exUid = this.GetAppointmentValue("UID", subEvent);
                        if (!exDates.TryGetValue(exUid, out List<string>? uidExDates))
                        {
                            uidExDates = [];
                            exDates[exUid] = uidExDates;
                        }

                        for (int i = 0; i < this.appointmentList.Length; i++)
                        {
                            if (this.appointmentList[i].Contains("RECURRENCE-ID", StringComparison.Ordinal) || this.appointmentList[i].Contains("EXDATE", StringComparison.Ordinal))
                            {
                                // A RECURRENCE-ID line is used only when no EXDATE appears
                                // anywhere in the calendar; an EXDATE line is always used, and
                                // other matching lines give an empty choice and are skipped.
                                string selectedValue = this.appointmentList[i].Contains("RECURRENCE-ID", StringComparison.Ordinal) && !icalCopy.Contains("EXDATE", StringComparison.Ordinal) ? "RECURRENCE-ID" : this.appointmentList[i].Contains("EXDATE", StringComparison.Ordinal) ? "EXDATE" : string.Empty;
                                if (!string.IsNullOrEmpty(selectedValue))
                                {
                                    string appList = this.appointmentList[i].Substring(this.appointmentList[i].ToString().IndexOf(':', StringComparison.Ordinal) + 1);
                                    // The value after the colon is read by position: chars 0-3
                                    // year, 4-5 month, 6-7 day, 8 the T, 9-10 hour, 11-12 minute,
                                    // 13-14 second. An 8-char value is a date at midnight taken as
                                    // UTC; a time without a trailing Z is taken as local and
                                    // converted to UTC.
                                    var exdate = new DateTime(
                                         int.Parse(appList.AsSpan(0, 4), NumberStyles.Integer, CultureInfo.InvariantCulture),
                                         int.Parse(appList.AsSpan(4, 2), NumberStyles.Integer, CultureInfo.InvariantCulture),
                                         int.Parse(appList.AsSpan(6, 2), NumberStyles.Integer, CultureInfo.InvariantCulture),
                                         appList.Length > 8 ? int.Parse(appList.AsSpan(9, 2), NumberStyles.Integer, CultureInfo.InvariantCulture) : 0,
                                         appList.Length > 8 ? int.Parse(appList.AsSpan(11, 2), NumberStyles.Integer, CultureInfo.InvariantCulture) : 0,
                                         appList.Length > 8 ? int.Parse(appList.AsSpan(13, 2), NumberStyles.Integer, CultureInfo.InvariantCulture) : 0,
                                         appList.Length <= 8 || appList.EndsWith('Z') ? DateTimeKind.Utc : DateTimeKind.Local).ToUniversalTime();
                                    // Writes the date back as yyyyMMddTHHmmssZ in UTC, so a month
                                    // of 3 becomes "03".
                                    uidExDates.Add(exdate.Year.ToString(CultureInfo.InvariantCulture) + ICSImport<TValue>.GetProperValue(exdate.Month) + ICSImport<TValue>.GetProperValue(exdate.Day) + "T" + ICSImport<TValue>.GetProperValue(exdate.Hour) + ICSImport<TValue>.GetProperValue(exdate.Minute) + ICSImport<TValue>.GetProperValue(exdate.Second) + "Z");
                                }
                            }
                        }
                    }

                    var subIndex = 0;
                    foreach (string icsEvent in icsSubEvents)
                    {
                        var delimiterapp = icsEvent.Contains("\r\n", StringComparison.Ordinal) ? "\r\n" : "\n";
                        this.appointmentList = icsEvent.Split(delimiterapp);
                        string appUid = this.GetAppointmentValue("UID", icsEvent);
                        // Second pass: build events only for blocks whose UID is new.
                        if (eventsUid.IndexOf(appUid) < 0)
                        {
                            TValue eventData = Activator.CreateInstance<TValue>();
                            Type eventType = eventData.GetType();
                            if (maxEventId.GetType() == typeof(int))
                            {
                                // Ids run upward from the max Id by subIndex, which counts only
                                // the blocks actually imported.
                                eventType.GetProperty(eventFields.Id)?.SetValue(eventData, (int)maxEventId + subIndex);
                            }
                            else if (maxEventId.GetType() == typeof(string))
                            {
                                eventType.GetProperty(eventFields.Id)?.SetValue(eventData, Guid.NewGuid().ToString());
                            }
                            else if (maxEventId.GetType() == typeof(Guid))
                            {
                                eventType.GetProperty(eventFields.Id)?.SetValue(eventData, Guid.NewGuid());
                            }
                            else if (maxEventId.GetType() == typeof(long))
                            {
                                eventType.GetProperty(eventFields.Id)?.SetValue(eventData, (long)maxEventId + subIndex);
                            }

                            eventType.GetProperty(eventFields.Location)?.SetValue(eventData, this.GetAppointmentValue("LOCATION", icsEvent));
                            eventType.GetProperty(eventFields.Subject)?.SetValue(eventData, this.GetAppointmentValue("SUMMARY", icsEvent));
                            eventType.GetProperty(eventFields.Description)?.SetValue(eventData, this.GetAppointmentValue("DESCRIPTION", icsEvent));
                            eventType.GetProperty(eventFields.RecurrenceRule)?.SetValue(eventData, this.GetAppointmentValue("RRULE", icsEvent));
                            string startDate = this.GetAppointmentValue("DTSTART", icsEvent);
                            // The whole DTSTART line is kept so IsAllDay and GetDateFromString can
                            // see the VALUE=DATE parameter.
                            eventType.GetProperty(eventFields.IsAllDay)?.SetValue(eventData, IsAllDay(startDate));
                            eventType.GetProperty(eventFields.StartTime)?.SetValue(eventData, GetDateFromString(startDate));
                            string endDate = this.GetAppointmentValue("DTEND", icsEvent);
                            // Without DTEND, an all-day event ends one day after its start and a
                            // timed event ends when it starts.
                            eventType.GetProperty(eventFields.EndTime)?.SetValue(eventData, !string.IsNullOrEmpty(endDate) ? GetDateFromString(endDate) : IsAllDay(startDate) ? GetDateFromString(startDate).AddDays(1) : GetDateFromString(startDate));
                            // Comma-joined exception dates for this UID, or an empty string when
                            // none were found.
                            eventType.GetProperty(eventFields.RecurrenceException)?.SetValue(eventData, string.Join(",", exDates.TryGetValue(appUid, out List<string>? eventExDates) ? eventExDates : new List<string>()));
                            // Masters record their UID and occurrence blocks record an empty
                            // string, so ProcessOccurrence's lookup by UID only ever finds a
                            // master.
                            if (!icsEvent.Contains("RECURRENCE-ID", StringComparison.Ordinal))
                            {
                                events.Add(appUid);
                            }
                            else
                            {
                                events.Add(string.Empty);
                            }

                            if (this.appointmentList.Length > 0)
                            {
                                // Generic pass over the lines not consumed above: the key before
                                // the first colon names a property directly or through the
                                // uppercase map, and its value is converted to that property's
                                // type. Keys matching no property are skipped; a value that cannot
                                // be converted throws.
                                for (int i = 0; i < this.appointmentList.Length; i++)
                                {
                                    if (this.appointmentList[i].Contains(':', StringComparison.Ordinal))
                                    {
                                        string field = this.appointmentList[i].Substring(0, this.appointmentList[i].IndexOf(':', StringComparison.Ordinal));
                                        string fieldValue = this.appointmentList[i].Substring(this.appointmentList[i].IndexOf(':', StringComparison.Ordinal) + 1);
                                        if (copyOfCustomFields.TryGetValue(field, out string? field2))
                                        {
                                            field = field2;
                                        }

                                        eventType.GetProperty(field)?.SetValue(eventData, Convert.ChangeType(fieldValue, eventType.GetProperty(field)!.PropertyType, CultureInfo.InvariantCulture));
                                    }
                                }
                            }

                            dataSource.Add(eventData);
                            subIndex++;
                            list.Add(icsEvent);
                        }
                    }
                }
            }

            this.ProcessOccurrence(dataSource, events, list);
            return dataSource;
        }

        /// <summary>
        /// Pads to two digits for the date strings above: 7 gives "07", 12 gives "12".
        /// </summary>
        private static string GetProperValue(int val)
        {
            if (val >= 10)
            {
                return val.ToString(CultureInfo.InvariantCulture);
            }

            return "0" + val;
        }

        /// <summary>
        /// Takes a whole DTSTART or DTEND line and reads the digits after its first colon: year at
        /// +1, month at +5, day at +7, then, past the T, hour at +10, minute at +12 and second at
        /// +14. Date-only lines return midnight; a value ending in Z is converted to local time,
        /// otherwise the time is returned as written.
        /// </summary>
        private static DateTime GetDateFromString(string input)
        {
            int pos = input.IndexOf(':', StringComparison.Ordinal);
            int year = int.Parse(input.AsSpan(pos + 1, 4), NumberStyles.Integer, CultureInfo.InvariantCulture);
            int month = int.Parse(input.AsSpan(pos + 5, 2), NumberStyles.Integer, CultureInfo.InvariantCulture);
            int day = int.Parse(input.AsSpan(pos + 7, 2), NumberStyles.Integer, CultureInfo.InvariantCulture);
            DateTime dtAppointmentDate = new DateTime(year, month, day);
            if (input.Contains("DTEND;VALUE=DATE:", StringComparison.Ordinal) || input.Contains("DTSTART;VALUE=DATE:", StringComparison.Ordinal))
            {
                return dtAppointmentDate;
            }

            int hour = int.Parse(input.AsSpan(pos + 10, 2), NumberStyles.Integer, CultureInfo.InvariantCulture);
            int minute = int.Parse(input.AsSpan(pos + 12, 2), NumberStyles.Integer, CultureInfo.InvariantCulture);
            int second = int.Parse(input.AsSpan(pos + 14, 2), NumberStyles.Integer, CultureInfo.InvariantCulture);
            TimeSpan tmSpan = new TimeSpan(hour, minute, second);
            dtAppointmentDate = dtAppointmentDate.Add(tmSpan);
            return input.EndsWith('Z') ? dtAppointmentDate.ToLocalTime() : dtAppointmentDate;
        }

        /// <summary>
        /// True when the line carries the date-only VALUE=DATE form for DTSTART or DTEND.
        /// </summary>
        private static bool IsAllDay(string input)
        {
            return input.Contains("DTEND;VALUE=DATE:", StringComparison.Ordinal) || input.Contains("DTSTART;VALUE=DATE:", StringComparison.Ordinal);
        }

        /// <summary>
        /// Returns the first line of appointmentList containing key: the whole line for DTSTART and
        /// DTEND, otherwise the text after its first colon. Returns an empty string when the block
        /// lacks the key. The matched line, and any identical line, is then removed so the generic
        /// pass does not apply it again.
        /// </summary>
        private string GetAppointmentValue(string key, string icsEvent)
        {
            string value = string.Empty;
            if (icsEvent.Contains(key, StringComparison.Ordinal))
            {
                for (var k = 0; k < this.appointmentList!.Length; k++)
                {
                    if (this.appointmentList[k].ToString().Contains(key, StringComparison.Ordinal))
                    {
                        if (key == "DTSTART" || key == "DTEND")
                        {
                            value = this.appointmentList[k];
                        }
                        else
                        {
                            value = this.appointmentList[k].Substring(
                                this.appointmentList[k].ToString()
                                .IndexOf(':', StringComparison.OrdinalIgnoreCase) + 1);
                        }

                        this.appointmentList = [.. this.appointmentList.Where(w => w != this.appointmentList[k])];
                        k--;
                        break;
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// For each imported block that has a RECURRENCE-ID, finds the master with the same UID in
        /// uid and writes the master's Id into that event's recurrence ID field; occurrences with
        /// no imported master are left unlinked.
        /// </summary>
        private void ProcessOccurrence(List<TValue> appData, List<string> uid, List<string> appointmentString)
        {
            for (int i = 0; i < appointmentString.Count; i++)
            {
                if (appointmentString[i].Contains("RECURRENCE-ID", StringComparison.Ordinal))
                {
                    var delimiterapp = appointmentString[i].Contains("\r\n", StringComparison.Ordinal) ? "\r\n" : "\n";
                    // GetAppointmentValue reads appointmentList, so it is re-split from this
                    // block's text first.
                    this.appointmentList = appointmentString[i].Split(delimiterapp);
                    string recurId = this.GetAppointmentValue("UID", appointmentString[i]);
                    int indx = uid.IndexOf(recurId);
                    if (indx >= 0)
                    {
                        ScheduleUtils.SetValue(this.parent.GetValue(this.parent.EventFields.Id, appData[indx]), this.parent.EventFields.RecurrenceID, appData[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Builds an uppercase-name to real-name map of TValue's properties; Dictionary.Add throws
        /// if two properties differ only in letter case.
        /// </summary>
        private static Dictionary<string, string> GetCustomFields(TValue eventData)
        {
            PropertyInfo[]? type = eventData?.GetType().GetProperties();
            Dictionary<string, string> copyOfCustomFields = [];
            if (type is not null)
            {
                foreach (PropertyInfo t in type)
                {
                    copyOfCustomFields.Add(t.Name.ToUpper(CultureInfo.InvariantCulture), t.Name);
                }
            }

            return copyOfCustomFields;
        }
    }
}
