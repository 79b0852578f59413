/*
 * Turns a list of Event records into iCalendar text. ICSBuilder keeps the list given to its
 * constructor. ICSBuildProcess writes the calendar header, then one VEVENT block per event from
 * ICSBuildVEvent, then the closing line. Most Event fields are pasted verbatim after their
 * property names. EXDATE items are instead reparsed and rewritten by ConvertToString and
 * GetProperValue as zero-padded compact stamps.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Syncfusion.Blazor.Schedule.Internal
{
    public class InternetCalendaring
    {
        /// <summary>
        /// Every property defaults to empty, so the builder skips any left unset, except UID, which
        /// it writes even when empty.
        /// </summary>
        public class Event
        {
            public Event()
            {
            }

            /// <summary>
            /// This is appended straight after "DTSTART" with no separator, so it must supply its
            /// own colon or parameters. DTEnd and RecurrenceID work the same way.
            /// </summary>
            public string DTStart { get; set; } = string.Empty;

            public string DTEnd { get; set; } = string.Empty;

            public string UID { get; set; } = string.Empty;

            public string RRule { get; set; } = string.Empty;

            /// <summary>
            /// Holds comma-separated items, each emitted as a complete line of its own.
            /// </summary>
            public string CustomField { get; set; } = string.Empty;

            public string Summary { get; set; } = string.Empty;

            public string Location { get; set; } = string.Empty;

            public string Description { get; set; } = string.Empty;

            /// <summary>
            /// Holds comma-separated items, each either an 8-character date or a "yyyyMMddTHHmmss"
            /// stamp.
            /// </summary>
            public string EXDATE { get; set; } = string.Empty;

            public string RecurrenceID { get; set; } = string.Empty;
        }

        public class ICSBuilder
        {
            /// <summary>
            /// Only the reference is stored, so any change to the list before ICSBuildProcess runs
            /// shows up in the output.
            /// </summary>
            private List<Event> m_vecVEventCollection;

            public ICSBuilder(List<Event> vecVEventCollection)
            {
                m_vecVEventCollection = vecVEventCollection;
            }

            /// <summary>
            /// A null timezone concatenates as empty text, so the header line becomes a bare
            /// "X-WR-TIMEZONE:". An empty event list yields only the header and footer.
            /// </summary>
            public string ICSBuildProcess(string timezone = null)
            {
                StringBuilder m_ICSFile = new StringBuilder();
                m_ICSFile = m_ICSFile.AppendLine("BEGIN:VCALENDAR");
                m_ICSFile = m_ICSFile.AppendLine("PRODID:-//Syncfusion Inc//Scheduler//EN");
                m_ICSFile = m_ICSFile.AppendLine("VERSION:2.0");
                m_ICSFile = m_ICSFile.AppendLine("CALSCALE:GREGORIAN");
                m_ICSFile = m_ICSFile.AppendLine("METHOD:PUBLISH");
                m_ICSFile = m_ICSFile.AppendLine("X-WR-CALNAME:Calender");
                m_ICSFile = m_ICSFile.AppendLine("X-WR-TIMEZONE:" + timezone);

                // Events are written in list order, each block ending with its own END:VEVENT
                // line.
                for (int i = 0; i < m_vecVEventCollection.Count; i++)
                {
                    m_ICSFile = m_ICSFile.Append(ICSBuildVEvent(m_vecVEventCollection[i]));
                }

                m_ICSFile = m_ICSFile.AppendLine("END:VCALENDAR");
                return m_ICSFile.ToString();
            }

            private string ICSBuildVEvent(Event veEvent)
            {
                StringBuilder vEToReturn = new StringBuilder();

                vEToReturn = vEToReturn.AppendLine("BEGIN:VEVENT");
                if (!string.IsNullOrEmpty(veEvent.DTStart))
                {
                    vEToReturn = vEToReturn.AppendLine("DTSTART" + veEvent.DTStart);
                }

                if (!string.IsNullOrEmpty(veEvent.DTEnd))
                {
                    vEToReturn = vEToReturn.AppendLine("DTEND" + veEvent.DTEnd);
                }

                // UID is written unconditionally; an empty UID produces "UID:".
                vEToReturn = vEToReturn.AppendLine("UID:" + veEvent.UID);

                if (!string.IsNullOrEmpty(veEvent.RRule))
                {
                    vEToReturn = vEToReturn.AppendLine("RRULE:" + veEvent.RRule);
                }

                if (!string.IsNullOrEmpty(veEvent.RecurrenceID))
                {
                    vEToReturn = vEToReturn.AppendLine("RECURRENCE-ID" + veEvent.RecurrenceID);
                }

                if (!string.IsNullOrEmpty(veEvent.EXDATE))
                {
                    string[] storeExcept = veEvent.EXDATE.Split(",");
                    foreach (string item in storeExcept)
                    {
                        // Rebuilds each compact "yyyyMMddTHHmmss" stamp into "yyyy-MM-ddTHH:mm:ss"
                        // so Convert.ToDateTime can parse it. Example: "20240105T093000" becomes
                        // "2024-01-05T09:30:00". A date-only item is written with VALUE=DATE.
                        if (item.Length == 8)
                        {
                            vEToReturn = vEToReturn.AppendLine("EXDATE;VALUE=DATE:" + item);
                            continue;
                        }

                        // For "20240105T093000" the pieces are "2024", "01", "05T09", "30" and
                        // "00". Convert.ToDateTime parses them with the current culture, and
                        // ConvertToString then writes the parsed value back in compact form. An
                        // item shorter than 13 characters makes Substring throw.
                        DateTime dt = Convert.ToDateTime(item.Substring(0, 4) + "-" + item.Substring(4, 2) + "-" + item.Substring(6, 5) + ":" + item.Substring(11, 2) + ":" + item.Substring(13));
                        vEToReturn = vEToReturn.AppendLine("EXDATE:" + InternetCalendaring.ConvertToString(dt, false));
                    }
                }

                if (!string.IsNullOrEmpty(veEvent.Summary))
                {
                    vEToReturn = vEToReturn.AppendLine("SUMMARY:" + veEvent.Summary);
                }

                if (!string.IsNullOrEmpty(veEvent.Description))
                {
                    vEToReturn = vEToReturn.AppendLine("DESCRIPTION:" + veEvent.Description);
                }

                if (!string.IsNullOrEmpty(veEvent.Location))
                {
                    vEToReturn = vEToReturn.AppendLine("LOCATION:" + veEvent.Location);
                }

                if (!string.IsNullOrEmpty(veEvent.CustomField))
                {
                    // Splitting on commas gives one custom line per item, each written raw as its
                    // own line.
                    char[] delimiters = new char[] { ',' };
                    string[] list1 = veEvent.CustomField.Split(delimiters);
                    foreach (string item in list1)
                    {
                        vEToReturn = vEToReturn.AppendLine(item);
                    }
                }

                vEToReturn = vEToReturn.AppendLine("END:VEVENT");
                return vEToReturn.ToString();
            }
        }

        /// <summary>
        /// The year is not padded, while every other part goes through GetProperValue. For
        /// 2024-01-05 09:30:00 this gives "20240105T093000", or "20240105" when allDay is true.
        /// </summary>
        internal static string ConvertToString(DateTime dt, bool allDay)
        {
            if (allDay)
            {
                return dt.Year.ToString() + GetProperValue(dt.Month) + GetProperValue(dt.Day);
            }
            else
            {
                return dt.Year.ToString() + GetProperValue(dt.Month)
                        + GetProperValue(dt.Day) + "T" + GetProperValue(dt.Hour)
                        + GetProperValue(dt.Minute) + GetProperValue(dt.Second);
            }
        }

        /// <summary>
        /// Pads single-digit values to two characters, so 7 becomes "07" while 12 stays "12".
        /// </summary>
        internal static string GetProperValue(int val)
        {
            if (val >= 10)
            {
                return val.ToString();
            }
            else
            {
                return "0" + val.ToString();
            }
        }
    }
}
