using System.Text.Json.Serialization;

#nullable enable annotations
namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Specifies the element types 
    /// </summary>
    public enum ElementType
    {
        /// <summary>
        /// Specifies the element as empty cells in calendar.
        /// </summary>
        EmptyCells = 0,

        /// <summary>
        /// Specifies the element as major slots in calendar.
        /// </summary>
        MajorSlot = 1,

        /// <summary>
        /// Specifies the element as minor slots in calendar.
        /// </summary>
        MinorSlot = 2,

        /// <summary>
        /// Specifies the element as date header.
        /// </summary>
        DateHeader = 3,

        /// <summary>
        /// Specifies the element as all day cells.
        /// </summary>
        AllDayCells = 4,

        /// <summary>
        /// Specifies the element as work cells.
        /// </summary>
        WorkCells = 5,

        /// <summary>
        /// Specifies the element as resource header.
        /// </summary>
        ResourceHeader = 6,

        /// <summary>
        /// Specifies the element as resource group cells.
        /// </summary>
        ResourceGroupCells = 7,

        /// <summary>
        /// Specifies the element as month day.
        /// </summary>
        MonthDay = 8,

        /// <summary>
        /// Specifies the element as month cells.
        /// </summary>
        MonthCells = 9,

        /// <summary>
        /// Specifies the element as other month cells.
        /// </summary>
        OtherMonthCells = 10,

        /// <summary>
        /// Specifies the element as year header.
        /// </summary>
        YearHeader = 11,

        /// <summary>
        /// Specifies the element as day header.
        /// </summary>
        DayHeader = 12,

        /// <summary>
        /// Specifies the element as month header.
        /// </summary>
        MonthHeader = 13,

        /// <summary>
        /// Specifies the element as week header.
        /// </summary>
        WeekHeader = 14,

        /// <summary>
        /// Specifies the element as events in scheduler.
        /// </summary>
        Event = 15
    };
}
