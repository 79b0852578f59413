/*
 * Handles a click on a rendered appointment. It finds the clicked event by its GUID and raises the
 * host's click callback. It then does one of these: toggles the event in the quick popup's
 * tap-hold multi-selection, closes the popup, starts inline editing through a JavaScript call, or
 * opens the quick-info popup after a short timer. The popup component and the processed event list
 * are shared state that this method reads and writes, so CurrentEventGuid and ActiveEventData
 * reflect the most recent click even when the handler returns early.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Schedule.Internal;
using Syncfusion.Blazor.Spinner;
using Syncfusion.Blazor.Schedule;
using Syncfusion.Licensing;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Timers;
namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// The Schedule component is a fully functional event scheduler with various built-in view options such as day, week, 
    /// work week, month, year, and timeline - all of which can effortlessly bind with the local or remote data source.
    /// </summary>
    /// <typeparam name="TValue">Here, <paramref name="TValue"/> accepts the default as IDictionary, the record of data you want to perform the CRUD operation in Schedule.</typeparam>
    /// <seealso cref="ScheduleEvents{TValue}"/>
    /// <seealso cref="Views.ScheduleTimescale"/>
    /// <seealso cref="Views.ScheduleView"/>
    /// <seealso cref="Views.ScheduleViews{TValue}"/>
    /// <seealso cref="Views.ViewEventTemplate{TValue}"/>
    /// <seealso cref="Views.WeekDayHeader"/>
    public sealed partial class SfSchedule<TValue> : SfBaseComponent, ISchedule
    {
        /// <summary>
        /// Method invoke when the event is performing a click action.
        /// </summary>
        /// <param name="eventGuid">A GUID value that specifies the event for which the operation is triggered.</param>
        /// <param name="mouseArgs">Specifies the mouse action arguments.</param>
        /// <param name="groupIndex">Specifies the resource index.</param>
        /// <param name="isServerBinding">Specifies a value indicating whether the component is handled in server-side binding.</param>
        /// <param name="invokeAlone">Specifies a value indicating whether this method must be called when schedule popup is not opened.</param>
        /// <returns>Returns void</returns>
        public async Task OnEventClick(Guid eventGuid, MouseEventArgs mouseArgs, int groupIndex, bool isServerBinding, bool invokeAlone = false)
        {
            // A visible alert dialog blocks every event click, so nothing is recorded or raised
            // while it is open.
            if (this.AlertWindowRef != null && this.AlertWindowRef.Visibility)
            {
                return;
            }

            // Set before the lookup, so it changes even when the GUID matches no processed event
            // and the method then returns.
            this.CurrentEventGuid = eventGuid;
            // Only the first processed entry with this GUID is used, and an unknown GUID ends the
            // click silently.
            var eventData = this.EventProcessed.FirstOrDefault(item => item.UniqueId == eventGuid);
            if (eventData == null)
            {
                return;
            }

            this.ActiveEventData.Event = eventData.ActualAppointment;
            bool cancel = false;
            // The action is already Save when the host callback runs.
            this.CurrentAction = CurrentAction.Save;
            // The callback is raised only when one is bound, and its Cancel flag is read back
            // after it completes; without a callback, cancel stays false.
            if (this.Delegates?.OnEventClick.HasDelegate == true)
            {
                var eventClickArgs = new EventClickArgs<TValue>()
                {
                    Event = this.ActiveEventData.Event,
                    MouseEventArgs = mouseArgs,
                    GroupIndex = groupIndex
                };

                await this.Delegates.OnEventClick.InvokeAsync(eventClickArgs).ConfigureAwait(true);
                cancel = eventClickArgs.Cancel;
            }

            if (this.QuickPopupRef != null)
            {
                // In tap-hold mode a click toggles the event in the multi-selection, and every
                // path in this branch returns, so the cancel check, inline edit and timer below
                // are skipped.
                if (this.QuickPopupRef.IsTapHold)
                {
                    if (this.QuickPopupRef.ActiveAppGuids.IndexOf(eventGuid) > -1)
                    {
                        this.QuickPopupRef.ActiveAppGuids.Remove(eventGuid);

                        // Removing the last selected event closes the popup instead of showing an
                        // empty selection.
                        if (this.QuickPopupRef.ActiveAppGuids.Count < 1)
                        {
                            await this.QuickPopupRef.OnPopupClose().ConfigureAwait(true);
                            return;
                        }

                        // After a removal the popup shows the first event still selected; for
                        // example, selecting A, then B, then clicking A again leaves [B], so B is
                        // shown.
                        this.QuickPopupRef.AppointmentData = this.EventProcessed.FirstOrDefault(tempData => tempData.UniqueId == this.QuickPopupRef.ActiveAppGuids[0]);
                    }
                    else
                    {
                        // A newly tapped event joins the selection and becomes the one shown.
                        this.QuickPopupRef.ActiveAppGuids.Add(eventGuid);
                        this.QuickPopupRef.AppointmentData = eventData;
                    }

                    // The edit context is rebuilt on every toggle, so the popup form always
                    // matches the AppointmentData chosen just above.
                    this.QuickPopupRef.AppointmentContext = new EditContext(this.CrudModule.ProcessTimezone(ScheduleUtils.CloneData(this.QuickPopupRef.AppointmentData.ActualAppointment), false, true, false));
                    this.QuickPopupRef.PopupType = "event";
                    this.QuickPopupRef.CallStateHasChanged();
                    return;
                }
                else if (invokeAlone)
                {
                    await this.QuickPopupRef.OnPopupClose().ConfigureAwait(true);
                    return;
                }
            }

            // A cancelled click closes any open quick popup instead of editing or showing details.
            if (cancel)
            {
                if (this.QuickPopupRef != null)
                {
                    await this.QuickPopupRef.OnPopupClose().ConfigureAwait(true);

                    // With an in-process JS runtime, the method yields once after closing before
                    // it completes.
                    if (this.JSRuntime is IJSInProcessRuntime jsInProcess)
                    {
                        await Task.Yield();
                    }
                }
            }
            else if (this.AllowInline)
            {
                // Inline editing takes precedence over quick info; the script receives the
                // component id, whether an event template is set, the GUID as text, the binding
                // mode and the event's subject.
                this.EventFields.ResourceFields.Data = this.EventFields.ResourceFields.PrevData = eventData.ActualAppointment;
                this.EventFields.ResourceFields.GroupIndex = groupIndex;
                await this.InvokeMethod("sfBlazor.Schedule.inlineEdit", this.dataId, "Event", this.ActiveViewOptions.EventTemplate != null, eventGuid.ToString(), isServerBinding, null, eventData.Subject.ToString()).ConfigureAwait(true);
            }
            else if (this.ShowQuickInfo)
            {
                // The popup data comes from converting the single appointment, and only the first
                // converted item is kept.
                this.QuickPopupRef.AppointmentData = this.EventBase.NonGenericConversion(new List<TValue>() { eventData.ActualAppointment }, false, true).First();

                // A one-shot timer (AutoReset false) delays opening by 200 ms and fires exactly
                // once per click.
                this.EventClickTimer?.Stop();
                this.EventClickTimer?.Dispose();
                this.EventClickTimer = new System.Timers.Timer()
                {
                    Interval = 200,
                    AutoReset = false,
                };
                this.EventClickTimer.Elapsed += delegate
                {
                    // System.Timers raises Elapsed on a thread-pool thread, so InvokeAsync is used
                    // to run the popup opening on the component's dispatcher.
                    _ = this.InvokeAsync(this.QuickPopupRef.OnEventPopupOpen);
                };
                this.EventClickTimer.Start();
            }
        }

    }
}
