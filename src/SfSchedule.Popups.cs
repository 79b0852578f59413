/*
 * Handles three schedule actions: expanding or collapsing a resource row, opening the quick popup
 * for a cell, and opening the popup for an existing event. Each handler first raises a
 * notification through Delegates whose Cancel flag can stop the action. It then updates component
 * state, re-renders, and calls the browser script with dataId. The two popup handlers share
 * QuickPopupRef: they set its AppointmentContext and PopupType and re-render it before calling
 * "sfBlazor.Schedule.createQuickPopup", passing DotnetObjectReference.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Linq.Expressions;
using System.Text.Json;
using System.Threading.Tasks;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Internal;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Spinner;
using Syncfusion.Blazor.Schedule.Internal;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;

#pragma warning disable CS0618 // Suppress warning for using obsolete types.

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents the Blazor Schedule component, providing flexible options for organizing, planning, and tracking events.
    /// </summary>
    public sealed partial class SfSchedule<TValue> : SfBaseComponent, ISchedule
    {
        #pragma warning disable BL0005
        /// <summary> Toggles the expand/collapse action of the Resource view.</summary>
        /// <param name="resource">Specifies the resource.</param>
        /// <param name="eventSender">Specifies the event sender.</param>
        /// <returns>A Task representing the asynchronous operation.</returns>
        async Task ISchedule.ExpandCollapse(CellData resource, JsonElement eventSender)
        {
            // The spinner shown here is hidden at the end of the method on both paths, whether or
            // not a handler cancels the action.
            await ShowSpinnerAsync().ConfigureAwait(true);
            if (EventTooltipRef != null)
            {
                await EventTooltipRef.Close().ConfigureAwait(true);
            }

            // GroupIndex is cast to int once and used for the event args and for rebuilding or
            // reloading that resource's rows.
            int index = (int)resource.GroupIndex;
            ActionEventArgs<TValue>? args = null;
            bool cancel = false;
            if (Delegates != null && Delegates.OnActionBegin.HasDelegate)
            {
                // ActionType is ResourceCollapse only if TreeIconClass contains the exact text
                // "e-resource-tree-icon e-resource-collapse" with ordinal comparison. Any other
                // class string, such as one without the collapse class, gives ResourceExpand.
                args = new ActionEventArgs<TValue>()
                {
                    Cancel = false,
                    GroupIndex = index,
                    ActionType = resource.InternalFields.TreeIconClass.Contains("e-resource-tree-icon e-resource-collapse", StringComparison.Ordinal) ? ActionType.ResourceCollapse : ActionType.ResourceExpand
                };

                await Delegates.OnActionBegin.InvokeAsync(args).ConfigureAwait(true);
                // The Cancel flag is read back after the handler runs, so a handler that sets
                // args.Cancel = true skips the whole update below.
                cancel = args.Cancel;
                args = null;
            }

            if (!cancel)
            {
                // With virtual scrolling, the content for this group is reloaded through
                // UpdateContent. Otherwise, the resource column is rebuilt and the active view
                // re-rendered.
                if (ActiveViewOptions.AllowVirtualScrolling)
                {
                    await UpdateContent(index, true).ConfigureAwait(true);
                    // Yielding gives the pending render a chance to run before the script call
                    // reads the updated content.
                    await Task.Yield();
                    await InvokeMethod("sfBlazor.Schedule.scrollContentReady", this.dataId, true).ConfigureAwait(true);
                }
                else
                {
                    this.ResourceBase.CreateResourceColumn(index, true);
                    await ActiveView.CallStateHasChanged().ConfigureAwait(true);
                }

                await ActiveView.DataReady(null).ConfigureAwait(true);
                // The non-virtual path calls scrollContentReady only after DataReady. The virtual
                // path called it before DataReady.
                if (!ActiveViewOptions.AllowVirtualScrolling)
                {
                    await Task.Yield();
                    await InvokeMethod("sfBlazor.Schedule.scrollContentReady", this.dataId, true).ConfigureAwait(true);
                }

                this.IsResourceScroll = false;

                // The completion args are built fresh, with the action type derived from the same
                // resource's TreeIconClass using the same rule.
                if (Delegates != null && Delegates.ActionCompleted.HasDelegate)
                {
                    ActionEventArgs<TValue> e = new ActionEventArgs<TValue>()
                    {
                        Cancel = false,
                        GroupIndex = index,
                        ActionType = resource.InternalFields.TreeIconClass.Contains("e-resource-tree-icon e-resource-collapse", StringComparison.Ordinal) ? ActionType.ResourceCollapse : ActionType.ResourceExpand
                    };

                    await Delegates.ActionCompleted.InvokeAsync(e).ConfigureAwait(true);
                }
            }

            await HideSpinnerAsync().ConfigureAwait(true);
        }

        /// <summary>
        /// Asynchronously opens the quick info popup.
        /// </summary>
        /// <returns>A <see cref="Task"/> representing the asynchronous operation.</returns>
        async Task ISchedule.OpenQuickInfoPopup()
        {
            bool cancel = false;
            // In adaptive mode this method does nothing at all: no notification and no script
            // call.
            if (!IsAdaptive)
            {
                if (Delegates != null && Delegates.OnPopupOpen.HasDelegate)
                {
                    PopupOpenEventArgs<TValue> args = new PopupOpenEventArgs<TValue>();
                    args.Type = PopupType.QuickInfo;
                    args.Data = ActiveEventData.Event;
                    await Delegates.OnPopupOpen.InvokeAsync(args).ConfigureAwait(true);
                    cancel = args.Cancel;
                }

                // A cancelled open still calls the script, with true as the fourth argument
                // instead of false, and without preparing QuickPopupRef.
                if (cancel)
                {
                    await InvokeMethod("sfBlazor.Schedule.createQuickPopup", this.dataId, null, false, true, this.DotnetObjectReference).ConfigureAwait(true);
                }
                else
                {
                    // The cell popup edits QuickPopupRef.EventData directly, and PopupType "cell"
                    // marks which popup content QuickPopupRef renders.
                    QuickPopupRef.AppointmentContext = new EditContext(QuickPopupRef.EventData);
                    QuickPopupRef.PopupType = "cell";
                    QuickPopupRef.CallStateHasChanged();
                    await InvokeMethod("sfBlazor.Schedule.createQuickPopup", this.dataId, null, false, false, this.DotnetObjectReference).ConfigureAwait(true);
                }
            }
        }

        /// <summary>
        /// Opens the event editor dialog.
        /// </summary>
        /// <param name="eventGuid">The unique identifier of the event.</param>
        /// <param name="isTapHold">Indicates whether the event was opened by tap and hold action.</param>
        /// <param name="isServerBinding">Indicates whether server binding is enabled.</param>
        /// <returns>A Task representing the asynchronous operation.</returns>
        async Task ISchedule.OpenEditor(Guid eventGuid, bool isTapHold, bool isServerBinding)
        {
            this.QuickPopupRef.IsTapHold = isTapHold;
            // The active event is set before the notification so that handlers receive it as
            // args.Data.
            this.ActiveEventData.Event = this.QuickPopupRef.AppointmentData.ActualAppointment;
            var IsCancel = false;
            if (Delegates != null && Delegates.OnPopupOpen.HasDelegate)
            {
                // Non-adaptive mode always reports QuickInfo. In adaptive mode, a tap-hold reports
                // ActionSheet and any other open reports RecurrenceAlert.
                PopupType type = PopupType.QuickInfo;
                if (this.IsAdaptive)
                {
                    type = isTapHold ? PopupType.ActionSheet : PopupType.RecurrenceAlert;
                }

                PopupOpenEventArgs<TValue> eventArgs = new PopupOpenEventArgs<TValue>();
                eventArgs.Type = type;
                eventArgs.Data = ActiveEventData.Event;
                await Delegates.OnPopupOpen.InvokeAsync(eventArgs).ConfigureAwait(true);
                IsCancel = eventArgs.Cancel;
            }

            // Unlike OpenQuickInfoPopup, cancelling here skips the script call entirely.
            if (!IsCancel)
            {
                // The edit context wraps the result of CloneData and ProcessTimezone applied to
                // ActualAppointment, not ActualAppointment itself.
                this.QuickPopupRef.AppointmentContext = new EditContext(CrudModule.ProcessTimezone(ScheduleUtils.CloneData(this.QuickPopupRef.AppointmentData.ActualAppointment), false, true, false));
                this.QuickPopupRef.PopupType = "event";
                this.QuickPopupRef.CallStateHasChanged();
                // Yielding lets the "event" popup render before the script receives the event's
                // Guid as a string and the isServerBinding flag.
                await Task.Yield();
                await InvokeMethod("sfBlazor.Schedule.createQuickPopup", this.dataId, eventGuid.ToString(), isServerBinding, false, this.DotnetObjectReference).ConfigureAwait(true);
            }
        }

        #pragma warning restore BL0005
    }
}
