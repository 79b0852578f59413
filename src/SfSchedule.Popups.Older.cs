using System;
using System.Collections.Generic;
using System.Linq;
using Syncfusion.Blazor.Schedule.Internal;
using System.Reflection;
using Microsoft.JSInterop;
using System.Threading.Tasks;
using System.Text.Json;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Internal;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Data;
namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// The Schedule is used to display and manage appointments, which helps to represent the data visually 
    /// in a range of views such as day, week, work week, month, month agenda, and timeline.
    /// </summary>
    /// <typeparam name="TValue">Specifies the type.</typeparam>
    /// <example>
    /// <code>
    /// <![CDATA[
    /// <SfSchedule TValue="AppointmentData">
    /// </SfSchedule>
    /// ]]>
    /// </code>
    /// </example>
    public sealed partial class SfSchedule<TValue>:SfBaseComponent, ISchedule
    {
        /// <summary>
        /// Expands or collapses the given resource, raising the action begin and action complete events.
        /// </summary>
        /// <param name="resource">The resource cell whose tree icon was clicked.</param>
        /// <returns>A task that represents the asynchronous process.</returns>
        private async Task ResourceExpandCollapse(CellData resource)
        {
            await this.ShowSpinnerAsync();
            if (this.EventTooltipRef != null)
            {
                await this.EventTooltipRef.Close();
            }

            int groupIndex = resource.GroupIndex.Value;
            bool cancel = false;
            if (this.Delegates?.OnActionBegin.HasDelegate == true)
            {
                ActionEventArgs<TValue> actionArgs = new ActionEventArgs<TValue>()
                {
                    Cancel = false,
                    GroupIndex = groupIndex,
                    ActionType = (resource.InternalFields.TreeIconClass.Contains("e-resource-tree-icon e-resource-collapse", StringComparison.Ordinal) ?
                    ActionType.ResourceCollapse : ActionType.ResourceExpand)
                };
                await this.Delegates.OnActionBegin.InvokeAsync(actionArgs);
                cancel = actionArgs.Cancel;
            }

            if (!cancel)
            {
                if (this.ActiveViewOptions.AllowVirtualScrolling)
                {
                    await this.UpdateContent(groupIndex, true);
                    await Task.Yield();
                    await this.InvokeMethod("sfBlazor.Schedule.scrollContentReady", this.dataId, true);
                }
                else
                {
                    this.ResourceBase.CreateResourceColumn(groupIndex, true);
                    await this.ActiveView.CallStateHasChanged();
                }

                await this.ActiveView.DataReady(null, null);
                if (!this.ActiveViewOptions.AllowVirtualScrolling)
                {
                    await Task.Yield();
                    await this.InvokeMethod("sfBlazor.Schedule.scrollContentReady", this.dataId, true);
                }

                this.IsResourceScroll = false;
                if (this.Delegates?.ActionCompleted.HasDelegate == true)
                {
                    ActionEventArgs<TValue> actionArgs = new ActionEventArgs<TValue>()
                    {
                        Cancel = false,
                        GroupIndex = groupIndex,
                        ActionType = (resource.InternalFields.TreeIconClass.Contains("e-resource-tree-icon e-resource-collapse", StringComparison.Ordinal) ?
                        ActionType.ResourceCollapse : ActionType.ResourceExpand)
                    };
                    await this.Delegates.ActionCompleted.InvokeAsync(actionArgs);
                }
            }

            await this.HideSpinnerAsync();
        }

        /// <summary>
        /// Raises the popup open event and opens the quick popup for the selected cell.
        /// </summary>
        /// <returns>Returns a task that represents the asynchronous operation.</returns>
        private async Task PopupOpen()
        {
            // The quick popup is not used in adaptive mode.
            if (this.IsAdaptive)
            {
                return;
            }

            bool cancel = false;
            if (this.Delegates?.OnPopupOpen.HasDelegate == true)
            {
                PopupOpenEventArgs<TValue> eventArgs = new PopupOpenEventArgs<TValue>();
                eventArgs.Type = PopupType.QuickInfo;
                eventArgs.Data = this.ActiveEventData.Event;
                await this.Delegates.OnPopupOpen.InvokeAsync(eventArgs);
                cancel = eventArgs.Cancel;
            }

            if (cancel)
            {
                await this.InvokeMethod("sfBlazor.Schedule.createQuickPopup", this.dataId, null, false, true, this.DotnetObjectReference!);
            }
            else
            {
                this.QuickPopupRef.AppointmentContext = new EditContext(this.QuickPopupRef.EventData);
                this.QuickPopupRef.PopupType = "cell";
                this.QuickPopupRef.CallStateHasChanged();
                await this.InvokeMethod("sfBlazor.Schedule.createQuickPopup", this.dataId, null, false, false, this.DotnetObjectReference!);
            }
        }

        /// <summary>
        /// Opens the event details in a popup where eventGuid is unique identifier for each event, isTapHold indicates whether the event triggered from a tap-hold gesture and isServerBinding indicates the process data by check binding scenario.
        /// </summary>
        /// <param name="isTapHold">Indicates whether the event triggered from a tap-hold gesture.</param>
        /// <param name="eventGuid">Represents the unique Id assigned for each events.</param>
        /// <param name="isServerBinding">Determines whether the event is triggered from a server-side binding scenario.</param>
        /// <returns>Returns a task that represents the asynchronous operation.</returns>
        private async Task OpenQuickInfo(bool isTapHold, Guid eventGuid, bool isServerBinding)
        {
            this.QuickPopupRef.IsTapHold = isTapHold;
            this.ActiveEventData.Event = this.QuickPopupRef.AppointmentData.ActualAppointment;
            bool cancel = false;
            if (this.Delegates?.OnPopupOpen.HasDelegate == true)
            {
                PopupType type = PopupType.QuickInfo;
                if (this.IsAdaptive)
                {
                    type = isTapHold ? PopupType.EditEventInfo : PopupType.ViewEventInfo;
                }

                PopupOpenEventArgs<TValue> eventArgs = new PopupOpenEventArgs<TValue>();
                eventArgs.Type = type;
                eventArgs.Data = this.ActiveEventData.Event;
                await this.Delegates.OnPopupOpen.InvokeAsync(eventArgs);
                cancel = eventArgs.Cancel;
            }

            if (!cancel)
            {
                this.QuickPopupRef.AppointmentContext = new EditContext(this.CrudModule.ProcessTimezone(ScheduleUtils.CloneData<TValue>(this.QuickPopupRef.AppointmentData.ActualAppointment), false, true, false));
                this.QuickPopupRef.PopupType = "event";
                this.QuickPopupRef.CallStateHasChanged();
                await Task.Yield();
                await this.InvokeMethod("sfBlazor.Schedule.createQuickPopup", this.dataId, eventGuid.ToString(), isServerBinding, false, this.DotnetObjectReference!);
            }
        }

        /// <summary>
        /// Method invoked after the component has received parameters and has re-rendered.
        /// </summary>
        /// <returns>Returns a task that represents the asynchronous operation.</returns>
        protected override async Task OnParametersSetAsync()
        {
            bool needsContextMenuRecovery = false;
            bool isRefreshRequired = false;
            bool isResourceUpdated = false;
            bool classStylePropUpdate = false;
            bool hydratePreClose = false;
            List<string> dictKeys = this.PropertyChanges?.Keys.ToList();
            foreach (string property in dictKeys ?? new List<string>())
            {
                if (property == "EventSettings" || property == "Timezone")
                {
                    this.SetTimezoneInfo();
                    if (property == "Timezone")
                    {
                        DateTime time = this.GetCurrentTime(this.SelectedDate);
                        await this.SetSelectedDateAsync(time.Date);
                    }

                    hydratePreClose = true;
                }

                if (property == "ScheduleViews" || property == "CurrentView")
                {
                    needsContextMenuRecovery = true;
                }

                if (property == "ScheduleResources")
                {
                    isResourceUpdated = true;
                }

                if (ScheduleUtils.RequireRefreshProps.Any(prop => prop == property))
                {
                    isRefreshRequired = true;
                    this.selectedDate = this.SelectedDate = await SfBaseUtils.UpdateProperty<DateTime>(this.GetSelectedDate(this.SelectedDate), this.selectedDate, this.SelectedDateChanged);
                }

                if (this.GetClientOption().GetType().GetProperty(property) != null)
                {
                    classStylePropUpdate = true;
                }

                if (property == "Width" || property == "Height")
                {
                    this.StyleText = "width:" + SfBaseUtils.FormatUnit(this.Width) + ";height:" + SfBaseUtils.FormatUnit(this.Height);
                    classStylePropUpdate = true;
                }

                if (property == "AgendaDaysCount" || property == "AllowOverlap")
                {
                    this.ActiveViewOptions = this.GetActiveViewOptions(null);
                }
            }

            this.PropertyChanges?.Clear();

            if (needsContextMenuRecovery)
            {
                this.SetViewIndex();
            }

            // Rebind the resources when they are changed.
            if (isResourceUpdated)
            {
                await Task.Yield();
                this.ResourceBase = new ResourceBase<TValue>(this);
                await this.ResourceBase.BindResourcesData();
            }

            if (isRefreshRequired)
            {
                await Task.Yield();
                if (this.QuickPopupRef != null)
                {
                    this.QuickPopupRef.AppointmentContext = null;
                }

                if (!this.IsDestroyed)
                {
                    await this.RenderLayout(true);
                }
            }
            else if (classStylePropUpdate)
            {
                await this.UpdateLayout();
            }

            if (!isRefreshRequired && hydratePreClose)
            {
                this.StateHasChanged();
                Task.Yield().GetAwaiter().OnCompleted(new Action(this.AfterEventSettingsRender));
            }
        }
    }
}
