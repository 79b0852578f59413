/*
 * Draws one day cell of the year view and turns clicks on it into schedule events.
 * OnParametersSetAsync caches everything the render needs: a new CellDate rebuilds the classes,
 * the data-date attribute, the day text and the template context, while a change of IsDataReady
 * only checks whether any processed event falls on that day. BuildRenderTree reads only those
 * cached fields. A single click is delayed by a timer kept on the parent so that a double click
 * can cancel it. Both click handlers store the active cell data on the parent before they check
 * the min/max range.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Internal;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Syncfusion.Blazor.Schedule;
using Syncfusion.Blazor.DropDowns.Internal;
using Syncfusion.Blazor.Popups;

#nullable enable annotations
namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// YearCell component configuration for the rendering year cell.
    /// </summary>
    public class YearCell<T> : ComponentBase
    {
        /// <summary>
        /// Extra attributes spread onto the td element; replaced on each date change and holds only
        /// data-date.
        /// </summary>
        private Dictionary<string, object?> attributes = new Dictionary<string, object?>();
        /// <summary>
        /// Becomes true only after the data pass finds at least one event for the day; it is reset
        /// on every date or data pass.
        /// </summary>
        private bool isShowApp = false;
        private string classNames = string.Empty;
        private string dayText = string.Empty;
        /// <summary>
        /// Assigned only in adaptive grouped mode and otherwise keeps its last value; it is handed
        /// both to the event filter and to the more-events popup.
        /// </summary>
        private CellData? resourceData;
        /// <summary>
        /// True when CellDate lies within the parent's MinDate and MaxDate, both ends inclusive;
        /// the event lookup is skipped when it is false.
        /// </summary>
        private bool isNotMinMaxDate = false;

        /// <summary>
        /// BuildRenderTree
        /// </summary>
        /// <inheritdoc/>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "td");
            __builder.AddAttribute(1, "class", classNames);
            __builder.AddMultipleAttributes(2, attributes);
            __builder.AddAttribute(3, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, e => OnCellClick(e, CellDate)));
            __builder.AddAttribute(4, "ondblclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, e => OnCellDoubleClick(e)));
            // A cell header template replaces the default day-number span entirely.
            if (this.Parent.ActiveViewOptions.CellHeaderTemplate != null)
            {
                __builder.AddContent(5, this.Parent.ActiveViewOptions.CellHeaderTemplate.Invoke(TemplateData));
            }
            else
            {
                __builder.OpenElement(6, "span");
                __builder.AddAttribute(7, "class", "e-day");
                __builder.AddContent(8, dayText);
                __builder.CloseElement();
            }

            if (this.Parent.ActiveViewOptions.CellTemplate != null)
            {
                __builder.AddContent(9, this.Parent.ActiveViewOptions.CellTemplate.Invoke(TemplateData));
            }

            if (isShowApp == true)
            {
                __builder.AddMarkupContent(10, "<div class=\"e-appointment-indicator\"></div>");
            }

            __builder.CloseElement();
        }

        /// <summary>
        /// CascadingParameter
        /// </summary>
        [CascadingParameter]
        public SfSchedule<T> Parent { get; set; } = null!;

        /// <summary>
        /// MonthDate
        /// </summary>
        [Parameter]
        public DateTime MonthDate { get; set; }

        /// <summary>
        /// CellDate
        /// </summary>
        [Parameter]
        public DateTime CellDate { get; set; }
        /// <summary>
        /// Last CellDate that was processed, so the class and attribute work runs only when the
        /// date changes.
        /// </summary>
        private DateTime cellDate { get; set; }

        /// <summary>
        /// IsDataReady
        /// </summary>
        [Parameter]
        public bool IsDataReady { get; set; }
        /// <summary>
        /// Last IsDataReady value that was seen; only a change of it triggers the event lookup.
        /// </summary>
        private bool isDataReady { get; set; } = false;

        private TemplateContext TemplateData { get; set; } = null!;

        private void OnCellClick(MouseEventArgs mouseEvent, DateTime cellStart)
        {
            // Detail is the click count, so the second click of a double click is ignored here and
            // left to OnCellDoubleClick.
            if (mouseEvent.Detail > 1)
            {
                return;
            }

            // The cell stands for one whole all-day span that starts at CellDate and ends one day
            // later.
            var cellArgs = new CellClickEventArgs()
            {
                EndTime = this.CellDate.AddDays(1),
                IsAllDay = true,
                MouseEventArgs = mouseEvent,
                StartTime = this.CellDate
            };
            // SpecifyKind relabels the values as Local without shifting their clock time.
            cellArgs.StartTime = DateTime.SpecifyKind(cellArgs.StartTime, DateTimeKind.Local);
            cellArgs.EndTime = DateTime.SpecifyKind(cellArgs.EndTime, DateTimeKind.Local);
            // ActiveCellData is set before the range check, so clicks on disabled days still
            // update it.
            this.Parent.ActiveCellData = cellArgs;
            if (!ScheduleUtils.IsMinMaxDate(cellArgs.StartTime.Date, this.Parent.MinDate, this.Parent.MaxDate))
            {
                return;
            }

            this.Parent.MoreEventPopupRef.ResourceData = resourceData;
            // This one-shot 200 ms timer is stored on Parent so that a double click arriving
            // within 200 ms can close it, and then neither OnCellClick nor the popup fires.
            Parent.CellClickTimer = new System.Timers.Timer { Interval = 200, AutoReset = false };
            Parent.CellClickTimer.Elapsed += async (sender, e) =>
            {
                // Elapsed runs off the render thread, so InvokeAsync moves the event and popup
                // work back onto the component's dispatcher.
                await this.InvokeAsync(async () =>
                {
                    await SfBaseUtils.InvokeEvent<CellClickEventArgs>(this.Parent.Delegates?.OnCellClick, cellArgs);
                    // The class list is joined with dots, so "e-cell e-work-cells e-today" is
                    // passed as "e-cell.e-work-cells.e-today".
                    await this.Parent.MoreEventPopupRef?.MoreEventClick(mouseEvent, cellStart.Date, cellStart.Date.AddDays(1), this.Parent.UIStateValues.GroupIndex, this.classNames.Replace(" ", "."));
                });
            };

            this.Parent.CellClickTimer.Start();
        }

        private async Task OnCellDoubleClick(MouseEventArgs mouseEvent)
        {
            // Closing the pending timer cancels the single-click action that was queued for the
            // first click.
            Parent.CellClickTimer?.Close();
            var cellArgs = new CellClickEventArgs()
            {
                EndTime = this.CellDate.AddDays(1),
                IsAllDay = true,
                MouseEventArgs = mouseEvent,
                StartTime = this.CellDate
            };
            cellArgs.StartTime = DateTime.SpecifyKind(cellArgs.StartTime, DateTimeKind.Local);
            cellArgs.EndTime = DateTime.SpecifyKind(cellArgs.EndTime, DateTimeKind.Local);
            this.Parent.ActiveCellData = cellArgs;
            if (!ScheduleUtils.IsMinMaxDate(cellArgs.StartTime.Date, this.Parent.MinDate, this.Parent.MaxDate))
            {
                return;
            }

            // Any open more-events popup is closed before the double-click event is raised.
            if (this.Parent.MoreEventPopupRef != null)
            {
                await this.Parent.MoreEventPopupRef.OnPopupClose();
            }
            await SfBaseUtils.InvokeEvent<CellClickEventArgs>(this.Parent.Delegates?.OnCellDoubleClick, cellArgs);
        }

        /// <summary>
        /// Invokes OnParametersSet
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            // The two branches are exclusive. If the date and IsDataReady change in the same call,
            // only the date branch runs, and the event check waits for a later call where
            // IsDataReady still differs from isDataReady.
            if (CellDate != cellDate)
            {
                cellDate = CellDate;
                TemplateData = new TemplateContext() { Date = CellDate, Type = ElementType.WorkCells };
                var classList = new List<string>();
                classList.Add("e-cell");
                classList.Add("e-work-cells");

                // Only the month is compared, so leading and trailing days from neighbouring
                // months get e-other-month and are never marked as today.
                if (MonthDate.Month != CellDate.Month)
                {
                    classList.Add("e-other-month");
                }
                else
                {
                    // The full CellDate is compared with today's midnight, so a cell is marked as
                    // today only when its date carries no time part.
                    if (DateTime.Now.Date == this.CellDate)
                    {
                        classList.Add("e-today");
                        classList.Add("e-selected");
                    }
                }
                attributes = new Dictionary<string, object?>
                {
                    { "data-date", ScheduleUtils.GetMilliSeconds(CellDate.Date).ToString() }
                };
                // A new date drops the old indicator until the next data pass.
                isShowApp = false;
                isNotMinMaxDate = CellDate >= Parent.MinDate && CellDate <= Parent.MaxDate;
                if (!isNotMinMaxDate)
                {
                    classList.Add("e-disable-dates");
                }
                // The day number alone, formatted through Intl, becomes the default header text.
                dayText = Intl.GetDateFormat<int>(CellDate.Day);
                // Only the CssClasses that the handler returns are read back and appended to the
                // class list.
                if (Parent.Delegates?.OnRenderCell != null)
                {
                    var args = new RenderCellEventArgs
                    {
                        Date = CellDate.Date,
                        ElementType = ElementType.WorkCells
                    };
                    await SfBaseUtils.InvokeEvent<RenderCellEventArgs>(this.Parent.Delegates?.OnRenderCell, args);
                    if (args.CssClasses?.Count > 0)
                    {
                        classList.AddRange(args.CssClasses);
                    }
                }
                classNames = string.Join(" ", classList.ToArray());
            }
            else if (IsDataReady != isDataReady)
            {
                isDataReady = IsDataReady;
                isShowApp = false;
                // Resource data is chosen by the current group index only in adaptive mode.
                if (Parent.ActiveViewOptions.Group.Resources?.Length > 0)
                {
                    if (Parent.UIStateValues.IsGroupAdaptive || Parent.EnableAdaptiveUI)
                        resourceData = Parent.ResourceBase.LastResourceLevel[Parent.UIStateValues.GroupIndex];
                }
                // The event lookup runs only for in-range days when processed events exist.
                if (isNotMinMaxDate && Parent.EventProcessed?.Count > 0)
                {
                    // Events are filtered over the one-day window from CellDate to CellDate plus
                    // one day, narrowed to resourceData when one is set.
                    List<AppointmentData<T>>? app = await Parent.EventBase.FilterEvents(CellDate, CellDate.AddDays(1), Parent.EventProcessed, resourceData);
                    if (app?.Count > 0)
                    {
                        isShowApp = true;
                    }
                }
            }
        }
    }
}
