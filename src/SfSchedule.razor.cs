/*
 * Switches the schedule to another view or moves it to another date, each as one chain of steps.
 * The chain is a cancellable OnActionBegin, then a cancellable Navigating event whose handler may
 * change the target, then the bound value update, a layout redraw and ActionCompleted. Both
 * methods read and write ViewIndex, CurrentView and SelectedDate, which the rest of the component
 * shares. When a two-way callback is bound, they set IsViewChanged or IsDateChanged and call
 * PreventRender.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Internal;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Schedule.Internal;

namespace Syncfusion.Blazor.Schedule
{
    public sealed partial class SfSchedule<TValue> : SfBaseComponent, ISchedule
    {
        /// <summary>
        /// Navigates between schedule views.
        /// If you pass viewIndex, the method uses number-based switching.
        /// Otherwise, the method uses View enum-based switching.
        /// </summary>
        /// <param name="viewName">The View enum value (Day, Week, WorkWeek, MonthAgenda, etc.).</param>
        /// <param name="viewIndex">Optional. The number index of the view (0,1,2,3,...).</param>
        async Task ChangeNavigateView(View viewName, int? viewIndex)
        {
            // determine index: either passed explicitly or resolved by enum
            int newIndex = viewIndex.HasValue ? viewIndex.Value : GetViewIndex(viewName);

            // A negative index, the index already shown, or one at or past ScheduleViews.Count
            // ends the call before any event fires; with three views, an index of 3 returns
            // silently.
            if (newIndex == -1 || newIndex == ViewIndex || newIndex < 0 || newIndex >= ScheduleViews.Count)
            {
                return;
            }

            // Captured before the Navigating handler runs, so a later comparison can tell whether
            // the handler replaced the target view.
            var view = ScheduleViews[newIndex].Option;

            // Trigger OnActionBegin event
            bool cancel = false;
            // OnActionBegin is raised only when a handler is attached; without one, cancel stays
            // false and navigation goes on.
            if (Delegates?.OnActionBegin.HasDelegate == true)
            {
                var actionArgs = new ActionEventArgs<TValue>
                {
                    ActionType = ActionType.ViewNavigate,
                    Cancel = false
                };
                await Delegates.OnActionBegin.InvokeAsync(actionArgs).ConfigureAwait(true);
                cancel = actionArgs.Cancel;
            }

            if (cancel)
            {
                return;
            }

            // Trigger OnNavigating event
            var viewArgs = new NavigatingEventArgs
            {
                ActionType = ActionType.ViewNavigate,
                Cancel = false,
                PreviousView = CurrentView,
                CurrentView = view,
                ViewIndex = newIndex,
                PreviousDate = SelectedDate,
                CurrentDate = SelectedDate,
            };

            // The handler may set Cancel or replace CurrentView; both date fields carry
            // SelectedDate because only the view changes here.
            await SfBaseUtils.InvokeEvent(Delegates?.Navigating, viewArgs).ConfigureAwait(true);
            if (viewArgs.Cancel)
            {
                return;
            }

            // The index is committed before the view property is updated; if the handler swapped
            // the view, SetViewIndex below corrects it.
            ViewIndex = newIndex;

            // With a bound CurrentViewChanged callback, rendering is held back, and IsViewChanged
            // records that this happened.
            IsViewChanged = CurrentViewChanged.HasDelegate;
            if (CurrentViewChanged.HasDelegate)
            {
                PreventRender(true);
            }

            // When the handler's view equals the stored field, the callback is invoked here with
            // that same view.
            if (viewArgs.CurrentView == this.currentView && CurrentViewChanged.HasDelegate)
            {
                await CurrentViewChanged.InvokeAsync(viewArgs.CurrentView).ConfigureAwait(true);
            }

            // Update the View property
            CurrentView = this.currentView = await SfBaseUtils.UpdateProperty(viewArgs.CurrentView, currentView, CurrentViewChanged).ConfigureAwait(true);

            // resync the index when the navigating handler changed the view
            if (view != viewArgs.CurrentView)
            {
                // The index set earlier may point at a different entry than the view the handler
                // chose, so it is recomputed from the current view.
                SetViewIndex();
            }

            // Redraws only after both the index and the view hold their final values.
            await RenderLayout(true).ConfigureAwait(true);

            if (Delegates?.ActionCompleted.HasDelegate == true)
            {
                await Delegates.ActionCompleted.InvokeAsync(new ActionEventArgs<TValue>
                {
                    ActionType = ActionType.ViewNavigate,
                    Cancel = false
                }).ConfigureAwait(true);
            }

        }

        /// <summary>
        /// to navigate the given date.
        /// </summary>
        async Task NavigateToDate(DateTime date)
        {
            // Trigger OnActionBegin event
            bool cancel = false;
            // Same gate as view navigation; a handler that sets Cancel stops the date change
            // before Navigating is raised.
            if (Delegates?.OnActionBegin.HasDelegate == true)
            {
                var actionArgs = new ActionEventArgs<TValue>
                {
                    ActionType = ActionType.DateNavigate,
                    Cancel = false
                };
                await Delegates.OnActionBegin.InvokeAsync(actionArgs).ConfigureAwait(true);
                cancel = actionArgs.Cancel;
            }

            if (cancel)
            {
                return;
            }

            // Trigger OnNavigating event
            var dateArgs = new NavigatingEventArgs
            {
                ActionType = ActionType.DateNavigate,
                Cancel = false,
                PreviousDate = SelectedDate,
                CurrentDate = date,
                PreviousView = CurrentView,
                CurrentView = this.CurrentView,
                ViewIndex = this.ViewIndex
            };
            // The handler may replace CurrentDate or cancel; the view fields are passed unchanged.
            await SfBaseUtils.InvokeEvent(Delegates?.Navigating, dateArgs).ConfigureAwait(true);
            if (dateArgs.Cancel)
            {
                return;
            }

            IsDateChanged = SelectedDateChanged.HasDelegate;
            if (SelectedDateChanged.HasDelegate)
            {
                PreventRender(true);
            }

            // The date the handler left in CurrentDate goes through GetSelectedDate before it is
            // stored in both the property and its field.
            SelectedDate = selectedDate = await SfBaseUtils.UpdateProperty(GetSelectedDate(dateArgs.CurrentDate), selectedDate, SelectedDateChanged).ConfigureAwait(true);
            
            await RenderLayout(true).ConfigureAwait(true);

            // Raised only after the redraw, so listeners see the new date.
            if (Delegates?.ActionCompleted.HasDelegate == true)
            {
                await Delegates.ActionCompleted.InvokeAsync(new ActionEventArgs<TValue>
                {
                    ActionType = ActionType.DateNavigate,
                    Cancel = false,
                }).ConfigureAwait(true);
            }
        }
    }
}
