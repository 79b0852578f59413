/*
 * Collects the schedule's event callbacks in one child component and hands them to the enclosing
 * SfSchedule<TValue>. When it initializes, it stores a reference to itself in the parent's
 * Delegates. The parent therefore reaches every callback through this instance and sees later
 * parameter values without further copying. OnWebMcpExecute is the only callback copied onto the
 * parent itself, and that copy is refreshed on every parameter pass. There is no render override,
 * so the component draws nothing of its own.
 */
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Internal;
using Syncfusion.Blazor.Popups;
using System;
using System.Threading.Tasks;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents the component Events of Blazor Schedule component. 
    /// </summary>
    ///  <example>
    /// <code>
    /// @using Syncfusion.Blazor.Schedule
    /// @using Syncfusion.Blazor.Calendars
    /// @using Syncfusion.Blazor.Buttons
    /// @using Syncfusion.Blazor.DropDowns
    /// @using Syncfusion.Blazor.Data
    /// @using Syncfusion.Blazor.ExcelExport
    ///
    /// &lt;SfSchedule TValue="AppointmentData" Height="200px" Width="700px" SelectedDate="@SelectedDate" @bind-CurrentView="CurrentView" @ref="ScheduleObj"&gt;
    ///     &lt;ScheduleEvents TValue="AppointmentData" ActionComplete="Complete"&gt;&lt;/ScheduleEvents&gt;
    /// &lt;/SfSchedule&gt;
    ///
    /// @code{
    ///     private SfSchedule&lt;AppointmentData&gt; ScheduleObj;
    ///     private DateTime SelectedDate { get; set; } = DateTime.Now;
    ///     public View CurrentView { get; set; } = View.TimelineDay;
    ///     private void Complete(ActionEventArgs&lt;AppointmentData&gt; args)
    ///     {
    ///         // hander callback
    ///     }
    /// }
    /// </code>
    /// </example>
    public class ScheduleEvents<TValue> : ComponentBase
    {
        /// <summary>
        /// Cascaded by the enclosing schedule. It matches only when TValue equals the schedule's
        /// own item type, because an SfSchedule with a different type argument is not assignable to
        /// this parameter. When it does not match, Parent stays null and initialization fails at
        /// the Delegates assignment below.
        /// </summary>
        [CascadingParameter]
        private SfSchedule<TValue> Parent { get; set; }

        /// <summary>
        /// Triggers when performing the actions such as create, read (navigation), update, delete, resource updates, etc..
        /// </summary>
        [Parameter]
        public EventCallback<ActionEventArgs<TValue>> OnActionBegin { get; set; }

        /// <summary>
        /// Triggers on successful completion of the actions such as create, read (navigation), update, delete, resource updates, etc..
        /// </summary>
        [Parameter]
        public EventCallback<ActionEventArgs<TValue>> ActionCompleted { get; set; }

        /// <summary>
        /// Triggers when an action gets failed.
        /// </summary>
        [Parameter]
        public EventCallback<ActionEventArgs<TValue>> OnActionFailure { get; set; }

        /// <summary>
        /// Triggers when a single click is made on the Scheduler cells.
        /// </summary>
        [Parameter]
        public EventCallback<CellClickEventArgs> OnCellClick { get; set; }

        /// <summary>
        /// Triggers when a cell is double clicked.
        /// </summary>
        [Parameter]
        public EventCallback<CellClickEventArgs> OnCellDoubleClick { get; set; }

        /// <summary>
        /// Triggers before exporting each Excel cell.
        /// </summary>
        [Parameter]
        public EventCallback<ExcelExportEventArgs> ExcelExporting { get; set; }

        /// <summary>
        /// Triggers when the event's tooltip opens.
        /// </summary>
        [Parameter]
        public EventCallback<TooltipOpenEventArgs<TValue>> TooltipOpening { get; set; }

        /// <summary>
        /// Triggers when the component is created.
        /// </summary>
        [Parameter]
        public EventCallback<object> Created { get; set; }

        /// <summary>
        /// Triggers before the data binds to the Scheduler.
        /// </summary>
        [Parameter]
        public EventCallback<DataBindingEventArgs<TValue>> DataBinding { get; set; }

        /// <summary>
        /// Triggers when the Scheduler is data bound.
        /// </summary>
        [Parameter]
        public EventCallback<DataBoundEventArgs<TValue>> DataBound { get; set; }

        /// <summary>
        /// Triggers when the component is destroyed.
        /// </summary>
        [Parameter]
        public EventCallback<object> Destroyed { get; set; }

        /// <summary>
        /// Triggers when the event drag is started.
        /// </summary>
        [Parameter]
        public EventCallback<DragEventArgs<TValue>> OnDragStart { get; set; }

        /// <summary>
        /// Triggers when cut, copy and paste actions are performed using context menu or shortcut.
        /// </summary>
        [Parameter]
        public EventCallback<PasteEventArgs<TValue>> Paste { get; set; }

        /// <summary>
        /// Triggers when an event dragged and dropped in on another cell.
        /// </summary>
        [Parameter]
        public EventCallback<DragEventArgs<TValue>> Dragged { get; set; }

        /// <summary>
        /// Triggers when an event is clicked.
        /// </summary>
        [Parameter]
        public EventCallback<EventClickArgs<TValue>> OnEventClick { get; set; }

        /// <summary>
        /// Triggers when an event is double clicked.
        /// </summary>
        [Parameter]
        public EventCallback<EventClickArgs<TValue>> OnEventDoubleClick { get; set; }

        /// <summary>
        /// Triggers before an event is being rendered and allows the user to modify the styles and color of the event.
        /// </summary>
        [Parameter]
        public EventCallback<EventRenderedArgs<TValue>> EventRendered { get; set; }

        /// <summary>
        /// Raised when an agent prompt is submitted via WebMCP tools.
        /// Apply agent-specific event, filter, view, resource, and selection logic within this callback.
        /// </summary>
        [Parameter]
        public EventCallback<ScheduleWebMcpExecuteEventArgs> OnWebMcpExecute { get; set; }

        /// <summary>
        /// Triggers when more events lead link is clicked and enabled morelink properties in scheduler.
        /// </summary>
        [Parameter]
        public EventCallback<MoreEventsClickArgs> MoreEventsClicked { get; set; }

        /// <summary>
        /// Triggers whenever clicking the Previous, Next and TODAY buttons.
        /// </summary>
        [Parameter]
        public EventCallback<NavigatingEventArgs> Navigating { get; set; }

        /// <summary>
        /// Triggers after popup is closed.
        /// </summary>
        [Parameter]
        public EventCallback<PopupCloseEventArgs<TValue>> OnPopupClose { get; set; }

        /// <summary>
        /// Triggers before any popup (Editor, Event Quick Info, Cell Quick Info and More Events) is opened.
        /// </summary>
        [Parameter]
        public EventCallback<PopupOpenEventArgs<TValue>> OnPopupOpen { get; set; }

        /// <summary>
        /// Triggers before a cell is drawn.
        /// </summary>
        [Parameter]
        public EventCallback<RenderCellEventArgs> OnRenderCell { get; set; }

        /// <summary>
        /// Triggers when the event resize start.
        /// </summary>
        [Parameter]
        public EventCallback<ResizeEventArgs<TValue>> OnResizeStart { get; set; }

        /// <summary>
        /// Triggers when an event is resized.
        /// </summary>
        [Parameter]
        public EventCallback<ResizeEventArgs<TValue>> Resized { get; set; }

        /// <summary>
        /// Triggers when content render start while scrolling.
        /// </summary>
        [Parameter]
        public EventCallback<ScrollEventArgs<TValue>> OnVirtualScrollStart { get; set; }

        /// <summary>
        /// Triggers when content render completed while scrolling.
        /// </summary>
        [Parameter]
        public EventCallback<ScrollEventArgs<TValue>> OnVirtualScrollStop { get; set; }

        /// <inheritdoc/>
        protected override async Task OnInitializedAsync()
        {
            // ConfigureAwait(true) resumes on the renderer's synchronization context, so the
            // parent is changed on the same dispatcher that renders it.
            await base.OnInitializedAsync().ConfigureAwait(true);
            // Blazor finishes this method before the first OnParametersSet, so Delegates is set
            // before the WebMCP callback is copied. A reference to this instance is stored, not
            // the callbacks themselves, so a callback replaced on a later render is seen by the
            // parent without another assignment. A second ScheduleEvents under the same schedule
            // overwrites this reference, and only the last one initialized stays in use.
            Parent.Delegates = this;
        }

        /// <inheritdoc />
        protected override void OnParametersSet()
        {
            base.OnParametersSet();
            // OnWebMcpExecute is copied on every parameter pass, so a handler replaced in markup
            // takes effect on the next render. When no parent was cascaded, the copy is skipped
            // rather than throwing. An unset parameter copies the default EventCallback, which has
            // no delegate.
            if (Parent != null)
                Parent.OnWebMcpExecute = OnWebMcpExecute;
        }
    }
}
