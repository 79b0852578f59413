using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Schedule.Internal;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

#nullable enable annotations
namespace Syncfusion.Blazor.Schedule
{
    /// <summary>  
    /// Represents the Schedule component interface. 
    /// </summary>  
    public interface ISchedule
    {
        /// <summary>
        /// Specifies the agenda view days count.
        /// </summary>
        int AgendaDaysCount { get; set; }

        /// <summary>
        /// Specifies the drag and drop interaction.
        /// </summary>
        bool AllowDragAndDrop { get; set; }

        /// <summary>
        /// Specifies the currently active editor window.
        /// </summary>
        bool AllowInline { get; set; }

        /// <summary>
        /// Specifies the arrow keys to move through the cells.
        /// </summary>
        bool AllowKeyboardInteraction { get; set; }

        /// <summary>
        /// Specifies the multiple cell selection.
        /// </summary>
        bool AllowMultiCellSelection { get; set; }

        /// <summary>
        /// Specifies the multi row selection.
        /// </summary>
        bool AllowMultiRowSelection { get; set; }

        /// <summary>
        /// Specifies the resizing the event when scheduler view is WorkWeek, Week, and Day.
        /// </summary>
        bool AllowResizing { get; set; }

        /// <summary>
        /// Sets the CSS class name to root element of schedule.
        /// </summary>
        string CssClass { get; set; }

        /// <summary>
        /// Specifies current active view of the scheduler.
        /// </summary>
        View CurrentView { get; set; }

        /// <summary>
        /// Specifies the date format.
        /// </summary>
        string DateFormat { get; set; }

        /// <summary>
        /// Specifies the view value obtained from data source when scheduler initializes.
        /// </summary>
        bool EnablePersistence { get; set; }

        /// <summary>
        /// Specifies recurrence validation support.
        /// </summary>
        bool EnableRecurrenceValidation { get; set; }

        /// <summary>
        /// Specifies to render the right-to-left direction scheduler.
        /// </summary>
        bool EnableRtl { get; set; }
        
        /// <summary>
        /// Specifies the ending time to be shown in time scale area.
        /// </summary>
        string EndHour { get; set; }

        /// <summary>
        /// Specifies to enable the clipboard feature.
        /// </summary>
        bool AllowClipboard { get; set; }

        /// <summary>
        /// Defines the ID of HTML element that is going to be the drag area for event drag and drop.
        /// </summary>
        string EventDragArea { get; set; }


        /// <summary>
        /// EventSettings
        /// </summary>
        IScheduleEventSettings EventSettings { get; set; }

        /// <summary>
        /// Specifies the first day of week.
        /// </summary>
        int FirstDayOfWeek { get; set; }

        /// <summary>
        /// Specifies the grouping category of resources.
        /// </summary>
        ScheduleGroup? ScheduleGroup { get; set; }

        /// <summary>
        /// Specifies the header rows of the scheduler.
        /// </summary>
        List<ScheduleHeaderRow> HeaderRows { get; set; }

        /// <summary>
        /// Specifies the height of scheduler.
        /// </summary>
        string? Height { get; set; }

        /// <summary>
        /// Specifies to hide the empty agenda days.
        /// </summary>
        bool HideEmptyAgendaDays { get; set; }

        /// <summary>
        /// Specifies the latest date that can be displayed in schedule.
        /// </summary>
        DateTime MaxDate { get; set; }

        /// <summary>
        /// Specifies the earliest date that can be displayed in schedule.
        /// </summary>
        DateTime MinDate { get; set; }

        /// <summary>
        /// Specifies the visibility or availability of quick info popup on cell selection end.
        /// </summary>
        bool QuickInfoOnSelectionEnd { get; set; }

        /// <summary>
        /// QuickInfoTemplates
        /// </summary>
        ScheduleQuickInfoTemplates QuickInfoTemplates { get; set; }

        /// <summary>
        /// Specifies to enable or disable the scheduler in editable state.
        /// </summary>
        bool Readonly { get; set; }

        /// <summary>
        /// to add resources in scheduler
        /// </summary>
        List<IScheduleResources> ScheduleResources { get; set; }

        /// <summary>
        /// Specifies the auto row height support.
        /// </summary>
        bool EnableAutoRowHeight { get; set; }

        /// <summary>
        /// Specifies the current active date.
        /// </summary>
        DateTime SelectedDate { get; set; }

        /// <summary>
        /// Controls the header bar of schedule.
        /// </summary>
        bool ShowHeaderBar { get; set; }

        /// <summary>
        /// Specifies the rendering of quick info popup support.
        /// </summary>
        bool ShowQuickInfo { get; set; }

        /// <summary>
        /// Specifies the time indicator.
        /// </summary>
        bool ShowTimeIndicator { get; set; }

        /// <summary>
        /// Specifies the WorkWeek views.
        /// </summary>
        bool ShowWeekNumber { get; set; }

        /// <summary>
        /// Specifies the weedend support to increase the display slot count.
        /// </summary>
        bool ShowWeekend { get; set; }

        /// <summary>
        /// Specifies the starting time to be shown in time scale area.
        /// </summary>
        string StartHour { get; set; }

        /// <summary>
        /// Specifies the scheduler's time scale area.
        /// </summary>
        ScheduleTimeScale TimeScale { get; set; }

        /// <summary>
        /// Specifies the time zone of the scheduler.
        /// </summary>
        string? Timezone { get; set; }

        /// <summary>
        /// Specifies the width of scheduler.
        /// </summary>
        string Width { get; set; }

        /// <summary>
        /// Specifies the working days of a week.
        /// </summary>
        int[] WorkDays { get; set; }

        /// <summary>
        /// Specifies the appointment rendering in another row to prevent overlapping.
        /// </summary>
        bool AllowOverlap { get; set; }

        /// <summary>
        /// Specifies the "non" time slot settings.
        /// </summary>
        ScheduleWorkHours? WorkHours { get; set; }

        /// <summary>
        /// Specifies the resource data in scheduler.
        /// </summary>
        List<Resource> ResourceCollection { get; set; }

        /// <summary>
        /// Specifies the active view of the scheduler.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        ActiveView ActiveViewOptions { get; set; }

        /// <summary>
        /// ScheduleTemplates
        /// </summary>
        ScheduleTemplates ScheduleTemplates { get; set; }

        /// <summary>
        /// ResourceRowRef
        /// </summary>
        ResourceRow ResourceRowRef { get; set; }

        /// <summary>
        /// UpdateChildProperties
        /// </summary>
        void UpdateChildProperties(string key, object propertyValue);

        /// <summary>
        /// PropertyChanged
        /// </summary>
        Task PropertyChanged();

        /// <summary>
        /// CallStateHasChanged
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        Task CallStateHasChanged();

        /// <summary>
        /// SetActiveView
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        void SetActiveView(ScheduleView scheduleView);

        /// <summary>
        /// SetViewIndex
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        void SetViewIndex();

        /// <summary>
        /// Gets the ViewIndex
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        int ViewIndex { get; set; }

        /// <summary>
        /// AddResourceCollection
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        Task AddResourceCollection(IScheduleResources resource);

        /// <summary>
        /// Gets or sets the IsRefreshEvents
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        bool IsRefreshEvents { get; set; }

        /// <summary>
        /// Gets or sets the IsPreventSave
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        bool IsPreventSave { get; set; }

        /// <summary>
        /// ScheduleViews
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        List<ScheduleView> ScheduleViews { get; set; }

        /// <summary>
        /// GetCurrentViewDates
        /// </summary>
        List<DateTime> GetCurrentViewDates();

        /// <summary>
        /// GetResourceCollections
        /// </summary>
        List<Resource> GetResourceCollections();

        /// <summary>
        /// GetCurrentAction
        /// </summary>
        CurrentAction GetCurrentAction();

        /// <summary>
        /// ScheduleToolBarRef
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        ScheduleToolBar ScheduleToolBarRef { get; set; }

        /// <summary>
        /// Toggles the expand/collapse action of the resource row.
        /// </summary>
        Task ExpandCollapse(CellData resource, System.Text.Json.JsonElement eventSender);

        /// <summary>
        /// Opens the quick info popup.
        /// </summary>
        Task OpenQuickInfoPopup();

        /// <summary>
        /// Gets or sets whether the agent tools must be registered again.
        /// </summary>
        bool HasWebMcpToolChanges { get; set; }

        /// <summary>
        /// Gets the changed properties.
        /// </summary>
        Dictionary<string, object> PropertyChanges { get; }

        /// <summary>
        /// Opens the event editor.
        /// </summary>
        Task OpenEditor(Guid eventGuid, bool isTapHold, bool isServerBinding);

    }
}
