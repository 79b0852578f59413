/*
 * Handles scheduler navigation between views and dates, plus helpers that refresh events or layout
 * and tear the component down. Both Navigating overloads follow one pipeline: OnActionBegin may
 * cancel, then the Navigating event may cancel or change the target, then the bound property is
 * updated through its Changed callback, the layout is re-rendered with RenderLayout(true), and
 * ActionCompleted is raised. While a two-way Changed callback is bound, PreventRender(true) is
 * called before the property update, and IsViewChanged or IsDateChanged records whether that
 * callback exists.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.RenderTree;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Internal;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Schedule.Internal;
using Syncfusion.Blazor.Spinner;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Dynamic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using static Syncfusion.Blazor.Internal.SfBaseUtils;
using Timer = System.Timers.Timer;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents a Blazor scheduler component that allows users to interact with multiple views in a scheduler.
    /// </summary>
    public sealed partial class SfSchedule<TValue> : SfBaseComponent, ISchedule
    {
        /// <summary>
        /// A static readonly JsonSerializerOptions object that specifies the serialization and deserialization options for the Schedule component.
        /// </summary>
        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { PropertyNameCaseInsensitive = true, WriteIndented = true };

        /// <summary>
        /// Refreshes the scheduler events.
        /// </summary>
        private async void RefreshSchedulerAsync()
        {
            // Passes true to RefreshEventsAsync; because the method is async void, callers cannot
            // await its completion.
            await RefreshEventsAsync(true);
        }

        /// <summary>
        /// Disposes the component and invokes the Destroyed event when it has a delegate.
        /// </summary>
        /// <param name="t">The completed task.</param>
        /// <returns>A Task object that represents the asynchronous operation.</returns>
        private async Task CheckAndDestroyedAsync(Task t)
        {
            // Base disposal runs first, so any Destroyed handler is raised only after the base
            // component has been disposed.
            base.ComponentDispose();
            // The null-conditional check means a null Delegates object skips the Destroyed event
            // entirely.
            if (Delegates?.Destroyed.HasDelegate == true)
            {
                await Delegates.Destroyed.InvokeAsync(null);
            }
        }

        /// <summary>
        /// Refreshes the scheduler layout.
        /// </summary>
        /// <returns>Returns the task operation.</returns>
        private Task RefreshScheduler<T>()
        {
            // Forwards to RefreshLayout with true; the type parameter T is not used by the body.
            return RefreshLayout(true);
        }

        /// <summary>
        /// Navigates to the view.
        /// </summary>
        /// <param name="viewIndex">Specify the index of view that needs to be navigated.</param>
        /// <returns>Task of the action</returns>
        internal async Task Navigating(int? viewIndex = null, View viewName = View.Day)
        {
            // A supplied viewIndex wins, and viewName is resolved only when it is null. For
            // example, Navigating(viewName: View.Week) looks up Week's position, while a bare call
            // resolves the default View.Day.
            var index = !viewIndex.HasValue ? GetViewIndex(viewName) : viewIndex.Value;

            // Rejects an unresolved view (-1), the view already shown, and out-of-range positions.
            // With three configured views, index 3 or the current ViewIndex returns without
            // raising any event.
            if (index != -1 && index != ViewIndex && index >= 0 && index < ScheduleViews.Count)
            {
                View view = ScheduleViews[index].Option;
                bool isCancel = false;
                if (Delegates != null && Delegates.OnActionBegin.HasDelegate)
                {
                    ActionEventArgs<TValue> actionEventArgsOnBegin = new ActionEventArgs<TValue> { ActionType = ActionType.ViewNavigate, Cancel = false };
                    await Delegates.OnActionBegin.InvokeAsync(actionEventArgsOnBegin);
                    // A Cancel set by an OnActionBegin handler stops navigation before the
                    // Navigating event is raised.
                    isCancel = actionEventArgsOnBegin.Cancel;
                    actionEventArgsOnBegin = null;
                }

                if (!isCancel)
                {
                    // Only the view changes here, so PreviousDate and CurrentDate both carry
                    // SelectedDate. A Navigating handler may still replace CurrentView or set
                    // Cancel.
                    NavigatingEventArgs actionEventArgs = new NavigatingEventArgs { ActionType = ActionType.ViewNavigate, Cancel = false, PreviousView = CurrentView, CurrentView = view, ViewIndex = index, PreviousDate = SelectedDate, CurrentDate = SelectedDate };
                    await InvokeEvent<NavigatingEventArgs>(Delegates?.Navigating, actionEventArgs);
                    isCancel = actionEventArgs.Cancel;
                    if (!isCancel)
                    {
                        ViewIndex = index;
                        IsViewChanged = CurrentViewChanged.HasDelegate;
                        if (CurrentViewChanged.HasDelegate)
                        {
                            PreventRender(true);
                        }
                        // CurrentViewChanged is invoked directly when the resulting view equals
                        // the backing field currentView, because in that case UpdateProperty
                        // receives equal old and new values.
                        if (actionEventArgs.CurrentView == currentView && CurrentViewChanged.HasDelegate)
                        {
                            await CurrentViewChanged.InvokeAsync(actionEventArgs.CurrentView);
                        }
                        // The returned value is stored in both the public CurrentView property and
                        // the currentView field so they stay in step.
                        CurrentView = currentView = await UpdateProperty(actionEventArgs.CurrentView, currentView, CurrentViewChanged);
                        // ViewIndex was set to index above. If the handler redirected to a
                        // different view than ScheduleViews[index], SetViewIndex recomputes it for
                        // the view actually chosen.
                        if (view != actionEventArgs.CurrentView)
                        {
                            SetViewIndex();
                        }
                        // Rendering happens only after the view state is updated, and
                        // ActionCompleted is raised only after rendering finishes.
                        await RenderLayout(true);
                        if (Delegates != null && Delegates.ActionCompleted.HasDelegate)
                        {
                            await Delegates.ActionCompleted.InvokeAsync(new ActionEventArgs<TValue> { ActionType = ActionType.ViewNavigate, Cancel = false });
                        }
                    }
                    actionEventArgs = null;
                }
            }
        }

        /// <summary>
        /// Navigates to the date.
        /// </summary>
        /// <param name="date">Specify the date that needs to be navigated.</param>
        /// <returns>Task of the action</returns>
        internal async Task Navigating(DateTime date)
        {
            // Unlike the view overload, there is no check against the current SelectedDate, so
            // navigating to the date already shown still runs the whole pipeline.
            bool isCancel = false;
            if (Delegates != null && Delegates.OnActionBegin.HasDelegate)
            {
                ActionEventArgs<TValue> actionEventArgsOnBegin = new ActionEventArgs<TValue> { ActionType = ActionType.DateNavigate, Cancel = false };
                await Delegates.OnActionBegin.InvokeAsync(actionEventArgsOnBegin);
                isCancel = actionEventArgsOnBegin.Cancel;
                actionEventArgsOnBegin = null;
            }
            if (!isCancel)
            {
                // Date navigation keeps the current view and ViewIndex, and only CurrentDate
                // carries the new target.
                NavigatingEventArgs actionEventArgs = new NavigatingEventArgs { ActionType = ActionType.DateNavigate, Cancel = false, PreviousDate = SelectedDate, CurrentDate = date, PreviousView = CurrentView, CurrentView = CurrentView, ViewIndex = ViewIndex };
                await InvokeEvent<NavigatingEventArgs>(Delegates?.Navigating, actionEventArgs);
                isCancel = actionEventArgs.Cancel;

                if (!isCancel)
                {
                    IsDateChanged = SelectedDateChanged.HasDelegate;
                    if (SelectedDateChanged.HasDelegate)
                    {
                        PreventRender(true);
                    }
                    // The handler's CurrentDate, possibly changed, is passed through
                    // GetSelectedDate before it becomes SelectedDate and the selectedDate field.
                    SelectedDate = selectedDate = await UpdateProperty(GetSelectedDate(actionEventArgs.CurrentDate), selectedDate, SelectedDateChanged);
                    await RenderLayout(true);
                    if (Delegates != null && Delegates.ActionCompleted.HasDelegate)
                    {
                        await Delegates.ActionCompleted.InvokeAsync(new ActionEventArgs<TValue> { ActionType = ActionType.DateNavigate, Cancel = false });
                    }
                }
                actionEventArgs = null;
            }
        }
    }
}
