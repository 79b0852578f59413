using System;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Internal;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Defines how to customize the date range header in the Schedule.
    /// </summary>
    public class DateRangeTemplateContext
    {
        /// <summary>
        /// State the start date of the current view.
        /// </summary>
        public DateTime StartDate { get; internal set; }
        /// <summary>
        /// State the end date of the current view.
        /// </summary>
        public DateTime EndDate { get; internal set; }
        /// <summary>
        /// State the current view.
        /// </summary>
        public View CurrentView { get; internal set; }
    }
}
