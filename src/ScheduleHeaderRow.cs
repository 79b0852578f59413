/*
 * Describes one timeline header row and keeps the active view's header rows in step as rows are
 * created. Each row adds itself to the enclosing ScheduleHeaderRows list. It then rebuilds the
 * active view's HeaderRows from every row registered so far and asks the schedule to re-render.
 * Afterwards only a change of Option is forwarded to the schedule through its PropertyChanges.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Internal;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Specifies the properties of the HeaderRows collection.
    /// </summary>
    ///  <example>
    /// <code>
    /// @using Syncfusion.Blazor.Schedule
    ///  &lt;SfSchedule ID="basic2" TValue="AppointmentData" @bind-SelectedDate="@CurrentDate" Width="100%" Height="450px" @bind-CurrentView="CurrentView"&gt;
    ///      &lt;ScheduleTimeScale Enable="true" Interval="60" SlotCount="4"&gt;&lt;/ScheduleTimeScale&gt;
    ///      &lt;ScheduleHeaderRows&gt;
    ///          &lt;ScheduleHeaderRow Option="HeaderRowType.Hour"&gt;
    ///              &lt;Template&gt;
    ///                  &lt;span&gt;${ getType(date) }&lt;/span&gt;
    ///              &lt;/Template&gt;
    ///          &lt;/ScheduleHeaderRow&gt;
    ///          &lt;ScheduleHeaderRow Option="HeaderRowType.Day"&gt;&lt;/ScheduleHeaderRow&gt;
    ///     &lt;/ScheduleHeaderRows&gt;
    /// &lt;/SfSchedule&gt;
    /// </code>
    /// </example>
    public class ScheduleHeaderRow : SfOwningComponentBase
    {
        /// <summary>
        /// Cascaded by ScheduleHeaderRows. The row has to sit inside that component, because
        /// initialization calls into it unconditionally.
        /// </summary>
        [CascadingParameter]
        private ScheduleHeaderRows Parent { get; set; }

        /// <summary>
        /// Cascaded by the schedule. The change path casts it to SfBaseComponent to reach
        /// PropertyChanges.
        /// </summary>
        [CascadingParameter]
        private ISchedule BaseParent { get; set; }

        /// <summary>
        /// Specifies the child content of the component, which can used to render the components's child portions like HeaderRow and so on.
        /// </summary>
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        /// <summary>
        /// Defines the mode of each headerRow.
        /// </summary>
        [Parameter]
        public HeaderRowType Option { get; set; }

        /// <summary>
        /// Defines the rendering mode of each headerRow.
        /// </summary>
        [Parameter]
        public RenderFragment<TemplateContext> Template { get; set; }

        /// <summary>
        /// Last Option value reported, compared on each parameter pass.
        /// </summary>
        private HeaderRowType option;

        /// <inheritdoc/>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync().ConfigureAwait(true);
            // Registration comes first so that the rebuild below already includes this row.
            Parent.UpdateChildProperty(this);
            option = Option;
            // The whole list is rebuilt on each row's initialization, in the order rows
            // registered. With rows Hour then Day, the first row's pass sets HeaderRows to [Hour]
            // and the second row's pass sets it to [Hour, Day]. After the last row, the view holds
            // all of them. If ActiveViewOptions or the list is null, the view is left as it is,
            // but the re-render below still happens.
            if (BaseParent.ActiveViewOptions != null && Parent.HeaderRows != null)
            {
                List<HeaderRowsModel> headers = new List<HeaderRowsModel>();
                foreach (ScheduleHeaderRow headerRow in Parent.HeaderRows)
                {
                    HeaderRowsModel model = new HeaderRowsModel()
                    {
                        Option = headerRow.Option,
                        Template = headerRow.Template
                    };
                    headers.Add(model);
                }
                BaseParent.ActiveViewOptions.HeaderRows = headers;
            }
            await BaseParent.CallStateHasChanged().ConfigureAwait(true);
        }

        /// <inheritdoc/>
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync().ConfigureAwait(true);
            // Only Option is compared. The snapshot is updated before the notification, so a
            // repeat pass with the same value is ignored. The row registers itself under
            // "HeaderRows" in the schedule's pending changes.
            if (Option != option)
            {
                option = Option;
                SfBaseUtils.UpdateDictionary("HeaderRows", this, ((SfBaseComponent)BaseParent).PropertyChanges);
                await BaseParent.PropertyChanged().ConfigureAwait(true);
            }
        }

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                Parent?.HeaderRows?.Remove(this);
                Parent = null;
                BaseParent = null;
                ChildContent = null;
            }
        }

        /// <inheritdoc/>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<ScheduleHeaderRow>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(childBuilder => childBuilder.AddContent(4, ChildContent)));
            builder.CloseComponent();
        }
    }
}
