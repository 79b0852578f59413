namespace Syncfusion.Blazor.Schedule.Internal
{
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// Represents a class that renders the month agenda events.
    /// </summary>
    /// <typeparam name="TValue">Specifies the type of appointment data.</typeparam>
    public class MonthEventTable<TValue> : ComponentBase
    {
        /// <summary>
        /// Gets or sets the parent component of the month event table, typically <see cref="SfSchedule{TValue}"/>.
        /// </summary>
        [CascadingParameter]
        private SfSchedule<TValue> Parent { get; set; }

        /// <summary>Gets or sets a boolean indicating whether the event has been rendered.</summary>
        private bool isEventsRender { get; set; }

        /// <summary>
        /// Indicates the dictionary that contains events that are to be rendered.
        /// </summary>
        private Dictionary<int, List<AppointmentData<TValue>>> EventCollection;

        /// <summary>
        /// Method builds the rendering tree for the month event table.
        /// </summary>
        /// <param name="__builder">Specifies the rendering tree builder instance.</param>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "e-event-table e-month-event-table");
            if (this.EventCollection != null && this.EventCollection.Any())
            {
                if (this.Parent.ActiveViewOptions.Group.Resources?.Length > 0 && this.Parent.ResourceCollection.Count > 0)
                {
                    if (!this.Parent.UIStateValues.IsGroupAdaptive && this.Parent.ResourceBase.RenderedResource?.Count > 0)
                    {
                        for (int i = 0; i < this.Parent.ResourceBase.RenderedResource.Count; i++)
                        {
                            var resource = this.Parent.ResourceBase.RenderedResource[i];
                            __builder.OpenElement(2, "div");
                            __builder.AddAttribute(3, "class", "e-appointment-container");
                            __builder.AddAttribute(4, "data-group-index", resource.GroupIndex.ToString());
                            __builder.SetKey(resource.GroupIndex);
                            if (this.EventCollection.ContainsKey(resource.GroupIndex.Value))
                            {
                                foreach (var data in this.EventCollection[resource.GroupIndex.Value])
                                {
                                    __builder.OpenComponent<TimelineViewEvent<TValue>>(5);
                                    __builder.AddComponentParameter(6, "Data", data);
                                    __builder.SetKey(data.Key);
                                    __builder.CloseComponent();
                                }
                            }

                            __builder.CloseElement();
                        }
                    }
                    else
                    {
                        __builder.OpenElement(7, "div");
                        __builder.AddAttribute(8, "class", "e-appointment-container");
                        __builder.AddAttribute(9, "data-group-index", this.Parent.UIStateValues.GroupIndex);
                        foreach (var data in this.EventCollection[this.Parent.UIStateValues.GroupIndex])
                        {
                            __builder.OpenComponent<TimelineViewEvent<TValue>>(10);
                            __builder.AddComponentParameter(11, "Data", data);
                            __builder.SetKey(data.Key);
                            __builder.CloseComponent();
                        }

                        __builder.CloseElement();
                    }
                }
                else
                {
                    __builder.OpenElement(12, "div");
                    __builder.AddAttribute(13, "class", "e-appointment-container");
                    foreach (var data in this.EventCollection.First().Value)
                    {
                        __builder.OpenComponent<TimelineViewEvent<TValue>>(14);
                        __builder.AddComponentParameter(15, "Data", data);
                        __builder.SetKey(data.Key);
                        __builder.CloseComponent();
                    }

                    __builder.CloseElement();
                }
            }

            __builder.CloseElement();
        }

        /// <summary>
        /// Method filters the events based on the collection groups.
        /// </summary>
        private async Task FilterEventsCollection()
        {
            if (this.Parent.ActiveViewOptions.Group.Resources != null && this.Parent.ActiveViewOptions.Group.Resources.Length > 0 && this.Parent.ResourceCollection.Count > 0)
            {
                List<CellData> list = new List<CellData>();
                if (this.Parent.ResourceBase.LastResourceLevel?.Count > 0)
                {
                    if (this.Parent.UIStateValues.IsGroupAdaptive)
                    {
                        list.Add(this.Parent.ResourceBase.LastResourceLevel[this.Parent.UIStateValues.GroupIndex]);
                    }
                    else
                    {
                        list = this.Parent.ResourceBase.RenderedResource;
                    }
                }

                foreach (var resource in list)
                {
                    await this.ProcessResourceAppointments(resource);
                }
            }
            else
            {
                var blockCollection = new List<List<AppointmentData<TValue>>>();
                blockCollection.Add(this.Parent.BlockProcessed);
                blockCollection = this.Parent.EventBase.ProcessedBlockEvents(blockCollection);
                List<AppointmentData<TValue>> blockCollections = this.Parent.EventProcessed.Concat(blockCollection[0]).ToList();
                await GetEventCollection(blockCollections, this.Parent.ActiveView.RenderDates, this.Parent.ActiveViewOptions.WorkDays, 0);
            }
        }
        
        /// <summary>
        /// Method processes and collects the events based on the provided resource.
        /// </summary>
        /// <param name="resource">Represents the resource data associated with the events.</param>
        private async Task ProcessResourceAppointments(CellData resource)
        {
            List<object> idCollection = this.Parent.ResourceBase.GetGroupOrder(resource);
            List<AppointmentData<TValue>> normalEvents = this.Parent.EventBase.FilterResourceEvents(resource, this.Parent.EventProcessed, idCollection);
            List<AppointmentData<TValue>> blockEvents = this.Parent.EventBase.FilterResourceEvents(resource, this.Parent.BlockProcessed, idCollection);
            var color = string.Empty;
            int index = (int)resource.GroupIndex;
            if (normalEvents.Any())
            {
                var dataSample = normalEvents.First();
                dataSample.GroupIndex = index;
                color = this.Parent.ResourceColor(dataSample);
            }

            var blockCollection = new List<List<AppointmentData<TValue>>>();
            blockCollection.Add(blockEvents);
            blockCollection = this.Parent.EventBase.ProcessedBlockEvents(blockCollection);
            List<AppointmentData<TValue>> blockCollections = normalEvents.Concat(blockCollection.Last()).ToList();
            await GetEventCollection(blockCollections, resource.RenderDates, resource.WorkDays, index, color);
        }

        /// <summary>
        /// Method processes the event collection to adjust their start and end times and splits them accordingly.
        /// </summary>
        /// <param name="data">Specifies the collection of events to process.</param>
        /// <param name="renderDates">Specifies the dates to be rendered.</param>
        /// <param name="workdays">Specifies the working days.</param>
        /// <param name="groupIndex">Specifies the group index of the resource.</param>
        /// <param name="color">Specifies the color associated with the resource.</param>
        private async Task GetEventCollection(List<AppointmentData<TValue>> data, List<DateTime> renderDates, int[] workdays, int groupIndex, string color = null)
        {
            if (!data.Any())
            {
                this.EventCollection.Add(groupIndex, new List<AppointmentData<TValue>>());
                return;
            }

            var count = this.Parent.ActiveViewOptions.ShowWeekend ? 7 : workdays.Length;
            List<List<DateTime>> weeklySlots = this.GetWeeklySlots(renderDates, count);
            List<AppointmentData<TValue>> currentEvents = this.Parent.EventBase.SortByDateTime(data);
            List<AppointmentData<TValue>> splittedEvents = await this.GetSplittedEvents(weeklySlots, currentEvents, workdays, groupIndex, color);
            this.EventCollection.Add(groupIndex, this.Parent.EventBase.FilterAppointments(splittedEvents, renderDates, false).OrderBy(x => !x.IsBlock).ToList());
        }

        /// <summary>
        /// Method retrieves a list of dates representing the weekly slots within the provided render dates.
        /// </summary>
        /// <param name="resRenDates">Specifies the list of dates rendered for a resource.</param>
        /// <param name="slotCount">Indicates the number of slots available per week.</param>
        private List<List<DateTime>> GetWeeklySlots(List<DateTime> resRenDates, int slotCount)
        {
            List<List<DateTime>> weeklySlots = new List<List<DateTime>>();
            if (this.Parent.ActiveViewOptions.Group.ByDate)
            {
                if (this.Parent.ActiveViewOptions.Group.HideNonWorkingDays)
                {
                    slotCount = this.Parent.ActiveView.colLevels.First().Count;
                }

                if (this.Parent.ResourceBase != null && this.Parent.ResourceBase.isHorizontalScroll)
                {
                    slotCount = this.Parent.ResourceBase.ExpandedResources.Count;
                }
            }

            while (resRenDates.Any())
            {
                weeklySlots.Add(resRenDates.Take(slotCount).ToList());
                resRenDates = resRenDates.Skip(slotCount).ToList();
            }

            return weeklySlots;
        }

        /// <summary>
        /// Method retrieves a splitted collection of events based on the provided parameters.
        /// </summary>
        /// <param name="weeklySlots">Represents a list of weekly slots containing dates.</param>
        /// <param name="currentEvents">Represents the collection of appointment data for the current events.</param>
        /// <param name="workDays">Represents an array indicating the working days.</param>
        /// <param name="groupIndex">Represents the index of the group.</param>
        /// <param name="resColor">Represents the color of the resource.</param>
        /// <returns>Returns a splitted collection of events.</returns>
        private async Task<List<AppointmentData<TValue>>> GetSplittedEvents(List<List<DateTime>> weeklySlots, List<AppointmentData<TValue>> currentEvents, int[] workDays, int groupIndex, string resColor = null)
        {
            var splittedEvents = new List<AppointmentData<TValue>>();
            for (int i = 0; i < weeklySlots.Count; i++)
            {
                List<DateTime> weeklyRenderDates = this.Parent.EventBase.GetRenderDateCollection(weeklySlots[i]);
                if (weeklyRenderDates.Count > 0)
                {
                    foreach (AppointmentData<TValue> app in await this.Parent.EventBase.FilterEvents(weeklyRenderDates[0].Date, weeklyRenderDates[weeklyRenderDates.Count - 1].Date.AddDays(1).AddTicks(-1), currentEvents))
                    {
                        app.Color = resColor ?? this.Parent.ResourceColor(app);
                        app.GroupIndex = groupIndex;
                        splittedEvents.AddRange(this.Parent.EventBase.SplitEvent(app, weeklyRenderDates, workDays, false));
                    }
                }
            }

            return splittedEvents;
        }

        /// <summary>
        /// Method performs additional rendering tasks after the component has been rendered.
        /// </summary>
        /// <param name="firstRender">Indicates whether the component is being rendered for the first time.</param>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (this.isEventsRender)
            {
                this.isEventsRender = false;
                await this.Parent.OnDataReady();
            }

            await base.OnAfterRenderAsync(firstRender);
        }

        /// <summary>
        /// Method used to render the events.
        /// </summary>
        /// <param name="isInitial">Indicates whether the current render action is the initial load.</param>
        internal async Task CallStateHasChanged(bool isInitial)
        {
            if (isInitial || !(this.Parent.ActiveViewOptions.AllowVirtualScrolling && !this.Parent.ActiveViewOptions.Group.ByDate))
            {
                this.EventCollection = new Dictionary<int, List<AppointmentData<TValue>>>();
                await this.FilterEventsCollection();
            }
            else
            {
                foreach (var resource in this.Parent.ResourceBase.RenderedResource)
                {
                    if (!this.EventCollection.ContainsKey((int)resource.GroupIndex))
                    {
                        await this.ProcessResourceAppointments(resource);
                    }
                }
            }

            this.isEventsRender = true;
            this.Parent.EventBase.UpdateEventKeyForCollection(this.EventCollection);
            await this.InvokeAsync(this.StateHasChanged);
        }

        /// <summary>
        /// Method clears the appointments.
        /// </summary>
        internal void ClearAppointments()
        {
            this.EventCollection = null;
        }
    }
}
