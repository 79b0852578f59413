/*
 * Plain settable properties for one appointment record: an id, subject, start and end times, an
 * all-day flag and three recurrence fields.
 */
namespace Tests;

public class Appointment
{
    public int Id { get; set; }
    public string Subject { get; set; }
    public DateTime StartTime { get; set; }
    public DateTime EndTime { get; set; }
    public bool IsAllDay { get; set; }
    public string RecurrenceRule { get; set; }
    public int? RecurrenceID { get; set; }
    public string RecurrenceException { get; set; }
}
