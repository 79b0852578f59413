/*
 * Reacts to changed component parameters and to user actions on the schedule: switching the shown
 * resource, resizing and clicking appointments, and signalling creation. OnParametersSetAsync
 * reads the names in PropertyChanges, raises flags for each kind of follow-up work, and then
 * applies them in a fixed order: view index, then resource rebuild, then either a full
 * RenderLayout or a lighter UpdateLayout or re-render. The methods share UIStateValues,
 * ActiveViewOptions, ResourceBase, EventsData, TotalEventsToRender and ActiveEventData. Every user
 * callback in Delegates is invoked only when a handler is attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Internal;
using Syncfusion.Blazor.Schedule.Internal;
using Syncfusion.Blazor.Spinner;
using Syncfusion.Blazor.Popups;
using Microsoft.AspNetCore.Components.Web;
using System.Linq.Expressions;
using Syncfusion.ExcelExport;
using Syncfusion.Licensing;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Blazor Schedule is a calendar component that is used to schedule, plan, and manage appointments. 
    /// It includes several built-in views which enable users to switch the display Schedule period over 
    /// days, weeks, timeline and month.
    /// Schedule can bind appointments from both local & remote services, in order to plan and 
    /// manage the business in efficient ways.
    /// </summary>
    /// <example>
    /// 
    /// The following example demonstrates how to render the Schedule with all default settings.
    /// <code>
    /// <SfSchedule TValue="AppointmentData">  
    /// </SfSchedule>
    /// @code {
    ///      private DateTime SelectedDate = new DateTime(2019, 05, 05);
    ///      public string DateFormat  = "dd'/'MMM'/'yyyy hh:mm tt";
    ///      private List<View> ScheduleViews = new List<View>()
    ///      {
    ///          new View(){ Option= "Day"},
    ///          new View(){ Option= "Week"},
    ///          new View(){ Option= "WorkWeek"},
    ///          new View(){ Option= "Month"},
    ///          new View(){ Option= "Agenda"},
    ///          new View(){ Option= "MonthAgenda"}
    ///      };
    /// } 
    /// </code> 
    /// </example>
    /// <typeparam name="TValue">The type parameter.</typeparam>
    public sealed partial class SfSchedule<TValue> : SfBaseComponent, ISchedule
    {

        /// <summary>
        /// Handles the property changes collected by OnScheduleParametersSetAsync.
        /// </summary>
        /// <returns>The task.</returns>
        internal async Task OnPropertyChangeHandler()
        {
            // The flags are collected across all changed properties, so each follow-up action runs
            // at most once after the loop, however many properties changed together.
            bool isUpdatesViewOptions = false;
            bool isRefreshResource = false;
            bool isUpdatesLayout = false;
            bool isRefreshEvents = false;
            bool isViewChanged = false;
            bool isLayoutRefresh = false;
            bool isDataRefresh = false;
            if (this.PropertyChanges != null)
            {
                // The loop works on a copy of the keys, and the dictionary is cleared only after
                // every name has been handled.
                List<string> parameters = this.PropertyChanges.Keys?.ToList();
                if (parameters != null)
                {
                    foreach (string property in parameters)
                    {
                        if (property == "EventSettings" || property == "Timezone")
                        {
                            this.SetTimezoneInfo();
                            if (property == "Timezone")
                            {
                                // When the timezone changes, the selected date is recomputed
                                // through GetCurrentTime and cut to its date part, dropping the
                                // time of day.
                                var selectedDate = this.GetCurrentTime(this.SelectedDate);
                                await this.SetSelectedDateAsync(selectedDate.Date).ConfigureAwait(true);
                            }

                            // A timezone or EventSettings change later stops IsPreventDataFetch
                            // from being set, and in the non-refresh path it forces a re-render
                            // followed by OnRefreshCompleted.
                            isViewChanged = true;
                        }

                        if (property == "ScheduleViews" || property == "CurrentView")
                        {
                            isUpdatesViewOptions = true;
                        }

                        if (property == "ScheduleResources")
                        {
                            isRefreshResource = true;
                        }

                        // A property found in both the data and the layout lists counts as a data
                        // refresh, because the layout check sits in the else branch.
                        if (ScheduleUtils.RequireRefreshProps.Any(prop => prop == property))
                        {
                            isRefreshEvents = true;
                            if (ScheduleUtils.DataRefreshRequireProps.Any(prop => prop == property))
                            {
                                isDataRefresh = true;
                            }
                            else if (ScheduleUtils.LayoutRefreshRequireProps.Any(prop => prop == property))
                            {
                                isLayoutRefresh = true;
                            }

                            // The selected date is normalised through GetSelectedDate, passed
                            // through SelectedDateChanged by UpdateProperty, and written to both
                            // the parameter and its backing field so they stay equal.
                            this.SelectedDate = this.selectedDate = await SfBaseUtils.UpdateProperty(this.GetSelectedDate(this.SelectedDate), this.selectedDate, this.SelectedDateChanged).ConfigureAwait(true);
                        }

                        // Reflection marks a layout update for any changed name that also exists
                        // as a property on the client option object's type.
                        if (this.GetClientOption().GetType().GetProperty(property) != null)
                        {
                            isUpdatesLayout = true;
                        }

                        if (property == "Width" || property == "Height")
                        {
                            // The style is rebuilt from both Width and Height when either of them
                            // changes.
                            this.StyleText = "width:" + SfBaseUtils.FormatUnit(this.Width) + ";height:" + SfBaseUtils.FormatUnit(this.Height);
                            isUpdatesLayout = true;
                        }

                        if (property == "AgendaDaysCount" || property == "AllowOverlap")
                        {
                            this.ActiveViewOptions = this.GetActiveViewOptions();
                        }

                        if (property == "SelectedResource")
                        {
                            // A null SelectedResource stays null, because the conversion to string
                            // is null-conditional.
                            await this.ChangeSelectedResource(this.SelectedResource?.ToString()).ConfigureAwait(true);
                        }
                    }
                }

                this.PropertyChanges?.Clear();
            }

            // The view index is set before resources and layout, because RenderLayout resolves the
            // active view from it.
            if (isUpdatesViewOptions)
            {
                this.SetViewIndex();
            }

            if (isRefreshResource)
            {
                // Yielding makes the method finish asynchronously, so Blazor can render once
                // before the old ResourceBase is replaced and its data bound again.
                await Task.Yield();
                this.ResourceBase = new ResourceBase<TValue>(this);
                await this.ResourceBase.BindResourcesData().ConfigureAwait(true);
            }

            // A refresh takes the place of the UpdateLayout and view-change handling below, since
            // RenderLayout re-renders the whole active view anyway.
            if (isRefreshEvents)
            {
                await Task.Yield();
                if (this.QuickPopupRef != null)
                {
                    this.QuickPopupRef.AppointmentContext = null;
                }

                if ((!this.IsDestroyed))
                {
                    // Data fetching is skipped only for a layout-only change: a layout property
                    // alone gives true, while adding a data property, Timezone or EventSettings
                    // gives false, so RenderLayout then clears EventsData.
                    this.UIStateValues.IsPreventDataFetch = isLayoutRefresh && !isDataRefresh && !isViewChanged;
                    await this.RenderLayout(true).ConfigureAwait(true);
                }
            }
            else
            {
                if (isUpdatesLayout)
                {
                    await this.UpdateLayout().ConfigureAwait(true);
                }

                if (isViewChanged)
                {
                    this.StateHasChanged();
                    // OnRefreshCompleted is scheduled as a continuation after the yield and is not
                    // awaited, so it runs after this method has returned.
                    var totalTask = Task.Yield().GetAwaiter();
                    totalTask.OnCompleted(this.OnRefreshCompleted);
                }
            }

            // The adaptive toggle is sent only in grouped adaptive mode, and only once a dataId
            // exists to address the script instance.
            if (UIStateValues.IsGroupAdaptive && dataId != null)
            {
                await InvokeMethod("sfBlazor.Schedule.toggleAdaptive", new object[] { this.dataId }).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Fetches the events again once the re-render for a changed time zone or event settings is done.
        /// </summary>
        private void OnRefreshCompleted()
        {
            _ = this.InvokeAsync(() => this.RefreshEventsAsync());
        }

        /// <summary>
        /// Changes the schedule view based on the resource selection in desktop mode.
        /// </summary>
        /// <param name="groupIndex">
        /// The index of the selected resource.
        /// </param>
        /// <returns>
        /// The task.
        /// </returns>
        internal async Task ChangeResource(int groupIndex)
        {
            // The group index is stored before anything else, so GetActiveViewOptions below
            // already sees the new group.
            this.UIStateValues.GroupIndex = groupIndex;
            if (this.EnableAdaptiveUI)
            {
                // In adaptive mode an index outside LastResourceLevel leaves selectedResource
                // unchanged; the group index is still applied.
                if (this.ResourceBase?.LastResourceLevel != null && groupIndex >= 0 && groupIndex < this.ResourceBase.LastResourceLevel.Count)
                {
                    var data = this.ResourceBase.LastResourceLevel[groupIndex];
                    // The selected resource becomes the value of the resource's IdField in its
                    // data, turned into a string.
                    var index = this.GetObject(data.Resource.IdField, data.ResourceData)?.ToString();
                    this.selectedResource = index;
                }
            }

            this.ActiveViewOptions = this.GetActiveViewOptions();
            this.StateHasChanged();
            // Yielding after StateHasChanged lets the new resource render before ActionCompleted
            // reports the change.
            var task = Task.Yield();
            await task;
            if (this.Delegates != null && this.Delegates.ActionCompleted.HasDelegate)
            {
                // ActionCompleted reports ResourceChange with the same group index that was
                // stored.
                await this.Delegates.ActionCompleted.InvokeAsync(new ActionEventArgs<TValue>
                {
                    ActionType = ActionType.ResourceChange,
                    GroupIndex = groupIndex,
                    Cancel = false
                }).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Renders the layout of the active view.
        /// </summary>
        /// <param name="isRefreshResource">Specifies whether the resources are refreshed.</param>
        /// <returns>The task.</returns>
        internal async Task RenderLayout(bool isRefreshResource = true)
        {
            try
            {
                // Loaded events are kept either while events are being refreshed or when the parameter
                // handler marked the change as layout-only; otherwise the tooltip is closed and cached
                // events are dropped.
                if (!this.IsRefreshEvents && !this.UIStateValues.IsPreventDataFetch)
                {
                    if (this.EventTooltipRef != null)
                    {
                        await this.EventTooltipRef.Close().ConfigureAwait(true);
                    }

                    this.EventsData?.Clear();
                    this.MoreEventPopupRef?.CurrentDayEvents?.Clear();
                }

                // The active view is resolved again and adaptive grouping applied before resources are
                // laid out, because both depend on the current view index and options.
                this.SetActiveView(null);
                this.SetGroupAdaptive();
                if (this.ScheduleResources?.Count > 0 && this.ResourceBase != null)
                {
                    this.ResourceBase.SetResourceCollection();
                    // Virtual scrolling restarts from the first resource, with nothing expanded, only
                    // when the caller asks for a resource refresh; plain re-renders keep the scroll
                    // state.
                    if (this.ActiveViewOptions.AllowVirtualScrolling && isRefreshResource)
                    {
                        this.ResourceBase.isHorizontalScroll = false;
                        this.ResourceBase.StartIndex = 0;
                        this.ResourceBase.ExpandedResources?.Clear();
                    }
                }

                await Task.Yield();
                // StateHasChanged is routed through InvokeAsync so it runs on the renderer's context
                // after the yield.
                await this.InvokeAsync(this.StateHasChanged).ConfigureAwait(true);

                await RefreshLayout(isRefreshResource).ConfigureAwait(true);
                // Yielding gives the render queued by RefreshLayout a chance to run before
                // UpdateLayout calls into the script.
                await Task.Yield();
                if (isRefreshResource)
                {
                    await UpdateLayout().ConfigureAwait(true);
                }

                if (HeaderRef != null)
                {
                    await HeaderRef.RefreshOverflow().ConfigureAwait(true);
                }
            }
            catch (Exception ex) when (ex is TaskCanceledException or JSDisconnectedException)
            {
                return; // Catch block for cancelling the pending task while load component and navigate another page immediately.
            }
        }

        /// <summary>
        /// Used to persist an appointment resize
        /// </summary>
        /// <param name="subject">Specifies the event subject</param>
        /// <returns>The task.</returns>
        private async Task SaveResizeEventAction(string subject)
        {
            // A clone is edited, so ActiveEventData keeps its values until CrudModule saves the
            // change.
            TValue appointment = ScheduleUtils.CloneData(this.ActiveEventData.Event);
            ScheduleUtils.SetValue<object>(subject, this.EventFields.Subject, appointment);
            // An appointment counts as recurring only when its RecurrenceRule value is non-empty.
            bool isRecurrenceEvent = !string.IsNullOrEmpty(this.GetValue(this.EventFields.RecurrenceRule, appointment)?.ToString());
            if (isRecurrenceEvent)
            {
                // When Id equals RecurrenceID, a new id from GetMaxEventId is given to the clone,
                // so the saved occurrence gets an id of its own.
                if (this.GetValue(this.EventFields.Id, appointment)?.ToString() == this.GetValue(this.EventFields.RecurrenceID, appointment)?.ToString())
                {
                    ScheduleUtils.SetValue<object>(this.EventBase.GetMaxEventId(), this.EventFields.Id, appointment);
                }
            }

            // A recurring appointment is saved as EditOccurrence; any other appointment is saved
            // with no current action.
            await (this.CrudModule?.SaveEvent(appointment, isRecurrenceEvent ? CurrentAction.EditOccurrence : null)).ConfigureAwait(true);
        }

        /// <summary>
        /// Called when [created].
        /// </summary>
        /// <returns>The task.</returns>
        private async Task OnCreated()
        {
            // Created fires only when a handler is attached; otherwise creation passes silently.
            if (this.Delegates != null && this.Delegates.Created.HasDelegate)
            {
                await this.Delegates.Created.InvokeAsync().ConfigureAwait(true);
            }
        }
    }
}
