using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Defines the contract for view-specific renderers (Day, Week, Month, Year, Agenda, etc.) within Schedule.
    /// </summary>
    public interface IRenderer
    {
        /// <summary>
        /// Gets or sets whether an inline add was started by a click on the view.
        /// </summary>
        bool IsInlineAddClick { get => false; set { } }

        /// <summary>
        /// Gets or sets the collection of dates currently rendered by the view.
        /// </summary>
        List<DateTime> RenderDates { get; set; }

        /// <summary>
        /// Generates the date range to render for the current view, applying optional work-day filtering.
        /// </summary>
        /// <param name="workDays">Zero-based working day indices; if <c>null</c>, all days are used.</param>
        /// <returns>The list of dates to render.</returns>
        List<DateTime> GenerateRenderDates(int[] workDays = null);

        /// <summary>
        /// Computes header slots with optional grouping into month/year/day/hour levels.
        /// </summary>
        List<CellData> GetDateSlots(List<DateTime> renderDates, int[] workDays, string workStartHour = null, string workEndHour = null);

        /// <summary>
        /// DataReady method
        /// </summary>
        Task DataReady(IEnumerable<object> result, DateTime? startDate = null);

        /// <summary>
        /// GetGroupIndex method
        /// </summary>
        /// <param name="levelIndex">levelIndex</param>
        int GetGroupIndex(object resourceId, int levelIndex, Resource resource);
        /// <summary>
        /// Gets or sets the column levels layout (multi-level header columns structure).
        /// </summary>
        List<List<CellData>> colLevels { get; set; }

        /// <summary>
        /// Invokes the parent ScheduleRenderer's StateHasChanged to refresh the UI.
        /// </summary>
        Task CallStateHasChanged();

        /// <summary>
        /// Gets cell data.
        /// </summary>
        CellData GetCellData(int rowIndex, int columnIndex);
    }
}
