using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Validation.Embedded;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using Syncfusion.Blazor.Internal;
using System.Collections;
using Syncfusion.Blazor.Data;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// The <see cref="ScheduleEventSettings{TValue}"/> is used to configure the properties in EventSettings.
    /// </summary>
    /// <typeparam name="TValue">It represents the datasource</typeparam>
    public class ScheduleEventSettings<TValue> : SfDataBoundComponent, IScheduleEventSettings
    {
        /// <summary>
        /// Specifies the child content.
        /// </summary>
        [Parameter]
        public RenderFragment? ChildContent { get; set; }

        [CascadingParameter]
        private ISchedule? Parent { get; set; }

        /// <summary>
        /// Specifies the data source for the Schedule is an IEnumerable.
        /// </summary>
        [Parameter]
        public IEnumerable<TValue>? DataSource { get; set; }

        /// <summary>
        /// Specifies a value indicating whether new event can be added in Schedule. Default value is ‘true’.
        /// </summary>
        [Parameter]
        public bool AllowAdding { get; set; } = true;

        private bool allowAdding;

        /// <summary>
        /// Specifies a value indicating whether event deleting is enabled or not in Schedule. By default, it is set to ‘true’.
        /// </summary>
        [Parameter]
        public bool AllowDeleting { get; set; } = true;

        private bool allowDeleting;

        /// <summary>
        /// Specifies a value indicating whether event editing is enabled or not in Schedule. By default, it is set to ‘true’.
        /// </summary>
        [Parameter]
        public bool AllowEditing { get; set; } = true;

        private bool allowEditing;

        private IEnumerable<TValue>? dataSource;

        /// <summary>
        /// Specifies whether to edit all following events when you edit a recurrence event.
        /// </summary>
        [Parameter]
        public bool AllowEditFollowingEvents { get; set; }

        private bool allowEditFollowingEvents;

        /// <summary>
        /// Specifies whether to enable priority indicator for events.
        /// </summary>
        [Parameter]
        public bool EnableIndicator { get; set; }

        private bool enableIndicator;

        /// <summary>
        /// If set to true then the Schedule will render schedule event with max height.
        /// </summary>
        [Parameter]
        public bool EnableMaxHeight { get; set; }

        private bool enableMaxHeight;

        /// <summary>
        /// If set to true then the Schedule will render schedule event tooltip.
        /// </summary>
        [Parameter]
        public bool EnableTooltip { get; set; }

        private bool enableTooltip;

        /// <summary>
        /// Specifies whether to discard the existing parent level filters or include them for processing in our extended filtering.
        /// </summary>
        [Parameter]
        public bool IncludeFiltersInQuery { get; set; }

        private bool includeFiltersInQuery;

        /// <summary>
        /// Specifies the Schedule event width/height based on duration.
        /// </summary>
        [Parameter]
        public int MinimumEventDuration { get; set; } = 1;

        private int minimumEventDuration;

        /// <summary>
        /// A value that specifies whether to show the spanned events in TopLeft or TopRight of the events popup
        /// </summary>
        [Parameter]
        public SpannedEventPlacement SpannedEventPlacement { get; set; }

        private SpannedEventPlacement spannedEventPlacement;

        /// <summary>
        /// Holds the Schedule event field values.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ScheduleField? ScheduleField { get; set; }

        /// <summary>
        /// Specifies whether to ignore or include whitespaces in mapping fields.
        /// True - ignore whitespaces in mapping fields.
        /// False - include whitespaces in mapping fields.
        /// </summary>
        [Parameter]
        public bool IgnoreWhitespace { get; set; }

        private bool ignoreWhitespace;

        /// <summary>
        /// Specifies whether the records needs to be sorted server-side or client-side based on this sortBy field.
        ///The value can be either startTime(or)lastUpdateTime.
        /// </summary>
        [Parameter]
        public string? SortBy { get; set; }

        private string? sortBy;

        /// <summary>
        /// Specifies the query.
        /// </summary>
        [Parameter]
        public Query? Query { get; set; }

        private Query? query;

        /// <summary>
        /// The field name of the resource color.
        /// </summary>
        [Parameter]
        public string? ResourceColorField { get; set; }

        private string? resourceColorField;

        /// <summary>
        /// Gets or sets the template for Schedule event.
        /// </summary>
        [Parameter]
        public RenderFragment<object>? Template { get; set; }

        /// <summary>
        /// Gets or sets the template for Schedule event tooltip.
        /// </summary>
        [Parameter]
        public RenderFragment<object>? TooltipTemplate { get; set; }

        /// <summary>
        /// Binding event for observable_DataChange
        /// </summary>
        private bool IsObservableWired { get; set; }

        DataManager IScheduleEventSettings.DataManager
        {
            get { return base.DataManager; }
            set { base.DataManager = value; }
        }

        /// <summary>
        /// Updates Schedule fields properties.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void UpdateFieldsProperties(ScheduleField? fields)
        {
            if (fields == null)
            {
                fields = new ScheduleField();
                fields.UpdateChildProperties(nameof(fields.FieldDescription), fields.FieldDescription);
                fields.UpdateChildProperties(nameof(fields.FieldEndTime), fields.FieldEndTime);
                fields.UpdateChildProperties(nameof(fields.FieldEndTimezone), fields.FieldEndTimezone);
                fields.UpdateChildProperties(nameof(fields.FieldIsAllDay), fields.FieldIsAllDay);
                fields.UpdateChildProperties(nameof(fields.FieldLocation), fields.FieldLocation);
                fields.UpdateChildProperties(nameof(fields.FieldRecurrenceException), fields.FieldRecurrenceException);
                fields.UpdateChildProperties(nameof(fields.FieldRecurrenceId), fields.FieldRecurrenceId);
                fields.UpdateChildProperties(nameof(fields.FieldRecurrenceRule), fields.FieldRecurrenceRule);
                fields.UpdateChildProperties(nameof(fields.FieldStartTime), fields.FieldStartTime);
                fields.UpdateChildProperties(nameof(fields.FieldStartTimezone), fields.FieldStartTimezone);
                fields.UpdateChildProperties(nameof(fields.FieldSubject), fields.FieldSubject);
            }

            ScheduleField = fields;
            SetDataManager<object>(DataSource);
        }

        /// <summary>
        /// Gets called when the Blazor EventSettings Component is initialized.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            Parent!.UpdateChildProperties(nameof(Parent.EventSettings), this);
            allowAdding = AllowAdding;
            allowDeleting = AllowDeleting;
            allowEditing = AllowEditing;
            dataSource = DataSource;
            allowEditFollowingEvents = AllowEditFollowingEvents;
            enableIndicator = EnableIndicator;
            enableMaxHeight = EnableMaxHeight;
            enableTooltip = EnableTooltip;
            includeFiltersInQuery = IncludeFiltersInQuery;
            minimumEventDuration = MinimumEventDuration;
            spannedEventPlacement = SpannedEventPlacement;
            ignoreWhitespace = IgnoreWhitespace;
            sortBy = SortBy;
            query = Query;
            resourceColorField = ResourceColorField;
            UpdateFieldsProperties(ScheduleField);
            if (ChildContent != null)
            {
                Parent.IsRefreshEvents = true;
            }
        }

        /// <summary>
        /// Gets called when the parameter of Blazor ScheduleEventSettings Component is set and updated.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            if (DataSource != dataSource)
            {
                UpdateObservableEvents("dataSource", dataSource, true);
                UpdateObservableEvents("DataSource", DataSource, false);
            }
            allowAdding = NotifyPropertyChanges("AllowAdding", AllowAdding, allowAdding);
            allowDeleting = NotifyPropertyChanges("AllowDeleting", AllowDeleting, allowDeleting);
            allowEditing = NotifyPropertyChanges("AllowEditing", AllowEditing, allowEditing);
            if (dataSource == null && DataSource != null || (dataSource != null && DataSource == null || (dataSource != null && DataSource != null && !dataSource.Equals(DataSource) || (dataSource != null && DataSource != null && ((!dataSource.Any() && DataSource.Any()) || (dataSource.Any() && !DataSource.Any()))))))
            {
                PropertyChanges.TryAdd("DataSource", DataSource);
                dataSource = DataSource = DataSource;
            }
            allowEditFollowingEvents = NotifyPropertyChanges("AllowEditFollowingEvents", AllowEditFollowingEvents, allowEditFollowingEvents);
            enableIndicator = NotifyPropertyChanges("EnableIndicator", EnableIndicator, enableIndicator);
            enableMaxHeight = NotifyPropertyChanges("EnableMaxHeight", EnableMaxHeight, enableMaxHeight);
            enableTooltip = NotifyPropertyChanges("EnableTooltip", EnableTooltip, enableTooltip);
            includeFiltersInQuery = NotifyPropertyChanges("IncludeFiltersInQuery", IncludeFiltersInQuery, includeFiltersInQuery);
            minimumEventDuration = NotifyPropertyChanges("MinimumEventDuration", MinimumEventDuration, minimumEventDuration);
            spannedEventPlacement = NotifyPropertyChanges("SpannedEventPlacement", SpannedEventPlacement, spannedEventPlacement);
            ignoreWhitespace = NotifyPropertyChanges("IgnoreWhitespace", IgnoreWhitespace, ignoreWhitespace);
            sortBy = NotifyPropertyChanges("SortBy", SortBy, sortBy);
            if (!Query.IsEqual(Query, query))
            {
                query = NotifyPropertyChanges("Query", Query, query);
            }

            resourceColorField = NotifyPropertyChanges("ResourceColorField", ResourceColorField, resourceColorField);
            SetDataManager<object>(DataSource);
            if (DataSource != null && !IsObservableWired)
            {
                UpdateObservableEvents("DataSource", DataSource, true);
                UpdateObservableEvents("DataSource", DataSource, false);
                IsObservableWired = true;
            }
            if (PropertyChanges.Count > 0)
            {
                SfBaseUtils.UpdateDictionary("EventSettings", this, ((SfBaseComponent)Parent!).PropertyChanges);
                if ((Parent as SfSchedule<TValue>)!.IsScriptLoaded && (Parent as SfSchedule<TValue>)!.IsRendered)
                {
                    if (PropertyChanges.ContainsKey("EnableIndicator") || PropertyChanges.ContainsKey("EnableMaxHeight") || PropertyChanges.ContainsKey("IgnoreWhitespace"))
                    {
                       await InvokeMethod("sfBlazor.Schedule.updateEventProps", (Parent as SfSchedule<TValue>)!.dataId, (Parent as SfSchedule<TValue>)!.GetClientOption());
                   }
                }
                PropertyChanges.Clear();
                await Parent.PropertyChanged();
            }
        }

        /// <summary>
        /// Renders the child content with this component as a fixed cascading value.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<ScheduleEventSettings<TValue>>>(0);
            builder.AddComponentParameter(1, "Value", this);
            builder.AddComponentParameter(2, "IsFixed", true);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(childBuilder => childBuilder.AddContent(4, ChildContent)));
            builder.CloseComponent();
        }

        internal override void ComponentDispose()
        {
            base.ComponentDispose();
            UpdateObservableEvents("DataSource", DataSource, true);
            Parent = null;
            ChildContent = null;
        }
    }
}
