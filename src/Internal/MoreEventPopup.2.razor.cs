/*
 * Renders a schedule popup that lists one day's appointments, driven by MoreEventClick.
 * MoreEventClick resolves the resource and cell selector, raises MoreEventsClicked, and then
 * either navigates the parent schedule or filters the events into CurrentDayEvents. After
 * filtering it re-renders, raises OnPopupOpen, and calls the script function that creates the
 * popup. It stores the date range and resource so that RefreshMoreEventPopup can filter again
 * later. The close button and the date header go through OnPopupClose and OnNavigationClick, which
 * use script interop and the parent's navigation.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Internal;
using Syncfusion.Blazor.Schedule.Internal;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.JSInterop;

namespace Syncfusion.Blazor.Schedule.Internal
{
    public class MoreEventPopup<TValue> : ComponentBase
    {
        /// <summary>
        /// Stays null until MoreEventClick filters events, and BuildRenderTree renders nothing
        /// while it is null.
        /// </summary>
        internal List<AppointmentData<TValue>> CurrentDayEvents;
        private DateTime CurrentDate;
        /// <summary>
        /// Non-year views reset this on each click, and grouped views replace it with the matching
        /// last-level resource; Year view keeps the previous value.
        /// </summary>
        internal CellData ResourceData;
        /// <summary>
        /// Kept with CurrentDate so that RefreshMoreEventPopup can filter the same range again.
        /// </summary>
        private DateTime EndDate;

        [CascadingParameter]
        private SfSchedule<TValue> Parent { get; set; }

        [Inject]
        private ISyncfusionStringLocalizer Localizer { get; set; }

        private IDictionary<string, object> closeButtonAttributes { get; set; } = new Dictionary<string, object>();
        /// <summary>
        /// Replaced on every MoreEventClick with a fresh tabindex entry, and a data-date entry is
        /// added later.
        /// </summary>
        private IDictionary<string, object> navigateAttribute { get; set; } = new Dictionary<string, object>();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (CurrentDayEvents != null)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "e-more-event-popup");
                builder.AddAttribute(2, "role", "dialog");
                // Fills the localized label template with the date in long form, for example
                // "Monday March 4, 2024".
                builder.AddAttribute(3, "aria-label", string.Format(Localizer.GetText("Schedule_MoreEventPopupLabel"), Intl.GetDateFormat<DateTime>(CurrentDate, "dddd MMMM d, yyyy", null)));
                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "class", "e-more-event-header");
                builder.OpenElement(6, "div");
                builder.AddAttribute(7, "class", "e-more-event-close e-control e-btn e-lib e-round e-icon-btn");
                builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnPopupClose));
                builder.AddMultipleAttributes(9, closeButtonAttributes);
                builder.AddMarkupContent(10, "<span class=\"e-icons e-close-icon e-btn-icon\"></span>");
                builder.CloseElement();
                builder.OpenElement(12, "div");
                builder.AddAttribute(13, "class", "e-more-event-date-header");
                builder.OpenElement(14, "div");
                builder.AddAttribute(15, "class", "e-header-day");
                builder.AddContent(16, Intl.GetDateFormat<DateTime>(CurrentDate, "ddd", null));
                builder.CloseElement();
                builder.OpenElement(18, "div");
                builder.AddAttribute(19, "class", "e-header-date e-navigate");
                builder.AddMultipleAttributes(20, navigateAttribute);
                // The lambda reads the CurrentDate field when the header is clicked, so it follows
                // the most recent MoreEventClick.
                builder.AddAttribute(21, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) => OnNavigationClick(CurrentDate)));
                builder.AddContent(22, Intl.GetDateFormat<int>(CurrentDate.Day, null, null));
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.OpenElement(24, "div");
                builder.AddAttribute(25, "class", "e-more-event-content");
                // An empty filtered list still opens the popup, but it shows the localized
                // empty-container text.
                if (CurrentDayEvents.Count > 0)
                {
                    builder.OpenElement(26, "div");
                    builder.AddAttribute(27, "class", "e-more-appointment-wrapper");
                    foreach (AppointmentData<TValue> item in CurrentDayEvents)
                    {
                        // Each appointment is drawn by its own MoreEvent child component, which
                        // receives the item through Data.
                        builder.OpenComponent<MoreEvent<TValue>>(28);
                        builder.AddAttribute(29, "Data", item);
                        builder.CloseComponent();
                    }
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(30, "div");
                    builder.AddAttribute(31, "class", "e-more-event-content");
                    builder.AddContent(32, Localizer.GetText("Schedule_EmptyContainer"));
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        /// <summary>
        /// To Handle the MoreEvent click in header rows
        /// </summary>
        /// <param name="mouseEvent">EventsClicked Args</param>
        /// <param name="startDate">More Event Click start time</param>
        /// <param name="endDate">More Event Click end time</param>
        /// <param name="groupIndex">GroupIndex value</param>
        /// <param name="clsName">clsName value</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        public async Task MoreEventClick(MouseEventArgs mouseEvent, DateTime startDate, DateTime endDate, int groupIndex, string clsName = null)
        {
            var args = new MoreEventsClickArgs();
            navigateAttribute = new Dictionary<string, object>() { { "tabindex", "0" } };
            EndDate = endDate;
            // In Year view, both ResourceData and the caller's clsName are left unchanged.
            if (this.Parent.CurrentView != View.Year)
            {
                this.ResourceData = new CellData();
                // The selector targets the content cells; for group index 2 it becomes
                // "e-content-wrap tbody tr td[data-group-index='2']".
                clsName = "e-content-wrap tbody tr td";
                if (Parent.ActiveViewOptions.Group?.Resources?.Length > 0)
                {
                    // groupIndex is used directly as the position in LastResourceLevel.
                    this.ResourceData = this.Parent.ResourceBase.LastResourceLevel[groupIndex];
                    clsName += $"[data-group-index='{groupIndex.ToString()}']";
                }
            }
            args.ViewName = this.Parent.ActiveViewOptions.Option;
            args.StartTime = startDate;
            args.EndTime = endDate;
            args.GroupIndex = groupIndex;
            args.IsPopupOpen = true;
            await SfBaseUtils.InvokeEvent<MoreEventsClickArgs>(this.Parent.Delegates?.MoreEventsClicked, args);
            // A handler that cancels stops the popup and also stops the navigation.
            if (args.Cancel)
            {
                return;
            }
            // A handler can clear IsPopupOpen to switch to navigation; the target is the possibly
            // changed ViewName at startDate.
            if (!args.IsPopupOpen)
            {
                await this.Parent.OnViewNavigate(startDate, args.ViewName);
            }
            else
            {
                // Outside Year view, nothing is filtered or shown when there are no processed
                // events.
                if (this.Parent.EventProcessed?.Count > 0 || this.Parent.CurrentView == View.Year)
                {
                    this.CurrentDayEvents = await Parent.EventBase.FilterEvents(startDate, EndDate, this.Parent.EventProcessed, this.ResourceData);
                    AppointmentData<TValue> firstItem;
                    if (CurrentDayEvents?.Count > 0)
                    {
                        firstItem = this.CurrentDayEvents.First();
                        firstItem.GroupIndex = groupIndex;
                        // In a grouped, non-year view, every item takes the first item's resource
                        // color; otherwise color stays null and each item gets its own color.
                        var color = this.Parent.CurrentView != View.Year && this.Parent.ActiveViewOptions.Group?.Resources?.Length > 0 ? this.Parent.ResourceColor(firstItem) : null;
                        this.CurrentDayEvents.ForEach(x =>
                        {
                            x.Color = color ?? this.Parent.ResourceColor(x);
                            x.GroupIndex = groupIndex;
                            this.Parent.EventBase.SetAppointmentClass(x);
                        });
                    }
                    this.CurrentDate = startDate;
                    // data-date carries the start date in milliseconds for the script side.
                    ScheduleUtils.AddOrUpdateItem(navigateAttribute, "data-date", ScheduleUtils.GetMilliSeconds(this.CurrentDate).ToString());
                    this.StateHasChanged();
                    // Yielding gives the renderer a chance to draw the new content before the open
                    // event is raised and the script runs.
                    await Task.Yield();
                    var moreEventsClickEventArgs = new PopupOpenEventArgs<TValue> 
                    { 
                    Type = PopupType.EventContainer,
                        DataCollection = this.CurrentDayEvents.Select(x => x.ActualAppointment).ToList()
                    };
                    // Handlers receive the underlying appointment objects, not the internal
                    // wrappers.
                    await SfBaseUtils.InvokeEvent<PopupOpenEventArgs<TValue>>(this.Parent.Delegates?.OnPopupOpen, moreEventsClickEventArgs);
                    if (!moreEventsClickEventArgs.Cancel)
                    {
                        // The script receives the cell selector and the start time in milliseconds
                        // to find where the popup belongs.
                        await Parent.InvokeMethod("sfBlazor.Schedule.createMoreEventPopup", Parent.dataId, clsName, ScheduleUtils.GetMilliSeconds(startDate).ToString(), Parent.DotnetObjectReference);
                    }
                }
            }
        }

        /// <summary>
        /// To refresh the more event popup based on new data.
        /// </summary>
        /// <returns>A task that represents the asynchronous operation.</returns>
        public async Task RefreshMoreEventPopup()
        {
            // Reuses the date range and resource stored by the last MoreEventClick, so call it
            // only after that method has run.
            CurrentDayEvents = await Parent.EventBase.FilterEvents(CurrentDate, EndDate, this.Parent.EventProcessed, ResourceData);
            CurrentDayEvents?.ForEach(x =>
            {
                // Falls back to group 0 when no resource is set; this can differ from the
                // groupIndex that MoreEventClick applied.
                x.GroupIndex = ResourceData?.GroupIndex ?? 0;
                // Keeps a color that is already assigned and asks the parent only for items that
                // have none.
                x.Color = x.Color ?? Parent.ResourceColor(x);
                Parent.EventBase.SetAppointmentClass(x);
            });
            StateHasChanged();
        }

        internal async Task OnPopupClose()
        {
            // Closing is done entirely in script; the component's state is left as it is.
            await Parent.InvokeMethod("sfBlazor.Schedule.moreEventPopupClose", Parent.dataId, Parent.DotnetObjectReference);
        }

        private async Task OnNavigationClick(DateTime currentDate)
        {
            // Clicks on dates outside MinDate and MaxDate are ignored.
            if (ScheduleUtils.IsMinMaxDate(currentDate.Date, this.Parent.MinDate, this.Parent.MaxDate))
            {
                await OnPopupClose();
                View view = View.Day;
                // Timeline views stay on the timeline: TimelineMonth and TimelineYear go to
                // TimelineWeek, and other timeline views go to TimelineDay. Every other view goes
                // to Day.
                if (this.Parent.CurrentView.ToString().IndexOf("Timeline") != -1)
                {
                    view = (this.Parent.CurrentView == View.TimelineMonth || this.Parent.CurrentView == View.TimelineYear) ? View.TimelineWeek : View.TimelineDay;
                }
                await this.Parent.OnViewNavigate(currentDate, view);
            }
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            // Built here rather than in the field initializer because the injected Localizer is
            // available only once initialization runs.
            closeButtonAttributes = new Dictionary<string, object>()
            {
                {"title",Localizer.GetText("Schedule_Close")},
                {"type","button" },
                {"tabindex","0"}
            };
        }
    }
}
