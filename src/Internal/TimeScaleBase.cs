using System;
using System.Collections.Generic;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Represents a component for displaying and managing a time scale in a user interface.
    /// </summary>
    public class TimeScaleBase
    {
        /// <summary>
        /// Represents the number of milliseconds per minute.
        /// </summary>
        private const int MSPERMINUTE = 60000;

        /// <summary>
        /// Instantiates a new instance of the <see cref="TimeScaleBase"/> class.
        /// </summary>
        /// <param name="activeViewOptions">Represents the active view options.</param>
        public TimeScaleBase(ActiveView activeViewOptions)
        {
            ActiveViewOptions = activeViewOptions;
        }

        /// <summary>
        /// Gets or sets the active view options.
        /// </summary>
        public ActiveView ActiveViewOptions { get; set; }

        /// <summary>
        /// Retrieves a list of time slot data rows between the specified start and end times.
        /// </summary>
        /// <param name="workStart">The start time of the work day.</param>
        /// <param name="workEnd">The end time of the work day.</param>
        /// <returns>A list of time slot data rows.</returns>
        public List<TimeSlotData> GetTimeSlotRows(string workStart, string workEnd)
        {
            var result = new List<TimeSlotData>();
            var start = ActiveViewOptions.StartHour == null ? new DateTime(2000, 1, 1) : ScheduleUtils.GetStartEndTime(ActiveViewOptions.StartHour);
            var end = ActiveViewOptions.EndHour == null ? new DateTime(2000, 1, 1) : ScheduleUtils.GetStartEndTime(ActiveViewOptions.EndHour);
            var slotTime = ActiveViewOptions.TimeScale.Interval * MSPERMINUTE;
            var duration = slotTime / ActiveViewOptions.TimeScale.SlotCount;
            double count = Math.Round(86400000.0 / duration); // total milliseconds per day
            long previousTicks = start.Ticks;
            long currentTicks = end.Ticks;
            long ms = (currentTicks - previousTicks) / 10000;
            if (previousTicks != currentTicks)
            {
                count = Math.Round(ms / (double)duration, MidpointRounding.AwayFromZero);
            }

            if (!ActiveViewOptions.TimeScale.Enable)
            {
                count = 1;
            }

            DateTime startTime = start;
            var startHour = ScheduleUtils.GetStartEndTime(workStart);
            var endHour = ScheduleUtils.GetStartEndTime(workEnd);
            var time = startTime;

            for (int i = 0; i < count; i++)
            {
                int mod = i % (slotTime / duration);
                TimeSlotData date = new()
                {
                    Date = time,
                    StartHour = startHour,
                    EndHour = endHour,
                    First = mod == 0,
                    Middle = mod < ActiveViewOptions.TimeScale.SlotCount - 1,
                    Last = mod == ActiveViewOptions.TimeScale.SlotCount - 1,
                    Type = mod == 0 ? ElementType.MajorSlot : ElementType.MinorSlot,
                    WorkDays = ActiveViewOptions.WorkDays
                };
                result.Add(date);
                time = time.AddMilliseconds(duration);
            }

            return result;
        }
    }
}
