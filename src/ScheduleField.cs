/*
 * Maps schedule event fields to data-source members as a child of the event settings component. On
 * initialization it hands itself to the cascaded settings through UpdateFieldsProperties, which
 * stores this same instance, so the default field objects filled in afterwards are visible there
 * too. UpdateChildProperties is the single entry point for the eleven Field slots. The seven
 * string mappings are snapshotted, and a change in any of them records this component in the
 * schedule's change dictionary under ScheduleField before the schedule is notified.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Internal;
using System.Threading.Tasks;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Defines the field in the data source for schedule.
    /// </summary>
    public class ScheduleField : SfOwningComponentBase
    {
        #region properties And Variables
        /// <summary>
        /// Settings component that this mapping registers with. It is supplied by the
        /// CascadingValue that the event settings component renders around its children.
        /// </summary>
        [CascadingParameter]
        internal IScheduleEventSettings? Parent { get; set; }

        /// <summary>
        /// Cascaded schedule used for change notification. Both uses apply the null-forgiving
        /// operator, so a ScheduleField with child content or changed parameters must sit inside a
        /// schedule.
        /// </summary>
        [CascadingParameter]
        internal ISchedule? BaseParent { get; set; }

        /// <summary>
        /// Specifies the child contents of the component.
        /// </summary>
        [Parameter]
        public RenderFragment? ChildContent { get; set; }

        /// <summary>
        /// The Field slots are internal and not parameters. They are assigned only through
        /// UpdateChildProperties, which leaves a slot non-null once it has been called for that
        /// key.
        /// </summary>
        internal FieldDescription? FieldDescription { get; set; }

        internal FieldEndTime? FieldEndTime { get; set; }

        internal FieldEndTimezone? FieldEndTimezone { get; set; }

        /// <summary>
        /// Specifies the field name of the following event collection.
        /// </summary>
        [Parameter]
        public string? FollowingID { get; set; }

        /// <summary>
        /// Specifies the field name contains the event’s ID.
        /// </summary>
        [Parameter]
        public string? Id { get; set; }

        internal FieldIsAllDay? FieldIsAllDay { get; set; }

        /// <summary>
        /// Specifies the boolean field name that indicates the event as a blockout time. 
        /// Block-outs are time or a day that scheduler will prevent the user from scheduling an event.
        /// </summary>
        [Parameter]
        public string? IsBlock { get; set; }

        /// <summary>
        /// Specifies the boolean field name that indicates the event as a readonly.
        /// </summary>
        [Parameter]
        public string? IsReadonly { get; set; }

        /// <summary>
        /// Specifies the field name indicates the number of milliseconds to buffer before the event.
        /// </summary>
        [Parameter]
        public string? BufferBefore { get; set; }

        /// <summary>
        /// Specifies the field name indicates the number of milliseconds to buffer after the event.
        /// </summary>
        [Parameter]
        public string? BufferAfter { get; set; }

        internal FieldLocation? FieldLocation { get; set; }

        internal FieldRecurrenceException? FieldRecurrenceException { get; set; }

        internal FieldRecurrenceId? FieldRecurrenceId { get; set; }

        internal FieldRecurrenceRule? FieldRecurrenceRule { get; set; }

        internal FieldStartTime? FieldStartTime { get; set; }

        internal FieldStartTimezone? FieldStartTimezone { get; set; }

        internal FieldSubject? FieldSubject { get; set; }

        /// <summary>
        /// Specifies the css class field name for the event.
        /// </summary> 
        [Parameter]
        public string? CssClass { get; set; }

        /// <summary>
        /// Snapshots of the seven string mappings, compared with the parameters in
        /// OnParametersSetAsync.
        /// </summary>
        private string? followingID;
        private string? id;
        private string? isBlock;
        private string? isReadonly;
        private string? cssClass;
        private string? bufferBefore;
        private string? bufferAfter;
        #endregion

        /// <summary>
        /// Replaces the one Field slot chosen by key. A null value creates a default instance of
        /// that field type; any other value is cast to it, so a value of the wrong type throws
        /// InvalidCastException. A key that matches no case changes nothing.
        /// </summary>
        internal void UpdateChildProperties(string key, object? propertyValue)
        {
            switch (key)
            {
                case "FieldSubject":
                    // Example: a call with FieldSubject and null stores a new FieldSubject, while
                    // a call with an existing FieldSubject keeps that same instance.
                    FieldSubject fieldSubject = propertyValue == null ? new FieldSubject() : (FieldSubject)propertyValue;
                    FieldSubject = fieldSubject;
                    break;
                case "FieldStartTime":
                    FieldStartTime fieldStartTime = propertyValue == null ? new FieldStartTime() : (FieldStartTime)propertyValue;
                    FieldStartTime = fieldStartTime;
                    break;
                case "FieldEndTime":
                    FieldEndTime fieldEndTime = propertyValue == null ? new FieldEndTime() : (FieldEndTime)propertyValue;
                    FieldEndTime = fieldEndTime;
                    break;
                case "FieldStartTimezone":
                    FieldStartTimezone fieldStartTimezone = propertyValue == null ? new FieldStartTimezone() : (FieldStartTimezone)propertyValue;
                    FieldStartTimezone = fieldStartTimezone;
                    break;
                case "FieldEndTimezone":
                    FieldEndTimezone fieldEndTimezone = propertyValue == null ? new FieldEndTimezone() : (FieldEndTimezone)propertyValue;
                    FieldEndTimezone = fieldEndTimezone;
                    break;
                case "FieldLocation":
                    FieldLocation fieldLocation = propertyValue == null ? new FieldLocation() : (FieldLocation)propertyValue;
                    FieldLocation = fieldLocation;
                    break;
                case "FieldDescription":
                    FieldDescription fieldDescription = propertyValue == null ? new FieldDescription() : (FieldDescription)propertyValue;
                    FieldDescription = fieldDescription;
                    break;
                case "FieldIsAllDay":
                    FieldIsAllDay fieldisAllDay = propertyValue == null ? new FieldIsAllDay() : (FieldIsAllDay)propertyValue;
                    FieldIsAllDay = fieldisAllDay;
                    break;
                case "FieldRecurrenceId":
                    FieldRecurrenceId fieldRecurrenceId = propertyValue == null ? new FieldRecurrenceId() : (FieldRecurrenceId)propertyValue;
                    FieldRecurrenceId = fieldRecurrenceId;
                    break;
                case "FieldRecurrenceRule":
                    FieldRecurrenceRule fieldRecurrenceRule = propertyValue == null ? new FieldRecurrenceRule() : (FieldRecurrenceRule)propertyValue;
                    FieldRecurrenceRule = fieldRecurrenceRule;
                    break;
                case "FieldRecurrenceException":
                    FieldRecurrenceException fieldRecurrenceException = propertyValue == null ? new FieldRecurrenceException() : (FieldRecurrenceException)propertyValue;
                    FieldRecurrenceException = fieldRecurrenceException;
                    break;
            }
        }

        /// <inheritdoc />
        protected override async Task OnInitializedAsync()
        {
            // Base initialization is awaited on the renderer's context before the registration
            // below.
            await base.OnInitializedAsync().ConfigureAwait(true);
            // Registers before the defaults below are filled. Because the settings component keeps
            // this same object, the later assignments still reach it, and its data manager has
            // already been rebuilt at this point.
            Parent.UpdateFieldsProperties(this);
            // Snapshots start equal to the parameters, so the first OnParametersSetAsync pass
            // finds no change.
            followingID = FollowingID;
            id = Id;
            isBlock = IsBlock;
            isReadonly = IsReadonly;
            cssClass = CssClass;
            bufferBefore = BufferBefore;
            bufferAfter = BufferAfter;
            // Passing each slot's current value keeps any field object already set and replaces
            // only null slots with defaults.
            UpdateChildProperties("FieldDescription", FieldDescription);
            UpdateChildProperties("FieldEndTime", FieldEndTime);
            UpdateChildProperties("FieldEndTimezone", FieldEndTimezone);
            UpdateChildProperties("FieldIsAllDay", FieldIsAllDay);
            UpdateChildProperties("FieldLocation", FieldLocation);
            UpdateChildProperties("FieldRecurrenceException", FieldRecurrenceException);
            UpdateChildProperties("FieldRecurrenceId", FieldRecurrenceId);
            UpdateChildProperties("FieldRecurrenceRule", FieldRecurrenceRule);
            UpdateChildProperties("FieldStartTime", FieldStartTime);
            UpdateChildProperties("FieldStartTimezone", FieldStartTimezone);
            UpdateChildProperties("FieldSubject", FieldSubject);
            // IsRefreshEvents on the schedule is set only when child markup exists.
            if (ChildContent != null)
            {
                BaseParent!.IsRefreshEvents = true;
            }
        }

        #region Property update methods

        /// <inheritdoc />
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync().ConfigureAwait(true);
            // A difference in any one of the seven strings triggers a single notification; strings
            // compare by value. The Field slots are not part of this check.
            if (this.FollowingID != followingID || this.Id != id || this.IsBlock != isBlock || this.IsReadonly != isReadonly || this.CssClass != cssClass || this.BufferBefore != bufferBefore || this.BufferAfter != bufferAfter)
            {
                // All snapshots are refreshed together, so the next pass compares with these
                // values.
                followingID = FollowingID;
                id = Id;
                isBlock = IsBlock;
                isReadonly = IsReadonly;
                cssClass = CssClass;
                bufferBefore = BufferBefore;
                bufferAfter = BufferAfter;
                // Records this component under the key ScheduleField in the schedule's
                // PropertyChanges, then awaits the schedule's PropertyChanged.
                SfBaseUtils.UpdateDictionary("ScheduleField", this, ((SfBaseComponent)BaseParent!).PropertyChanges);
                await BaseParent.PropertyChanged().ConfigureAwait(true);
            }
        }
        #endregion

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // References are cleared only on an explicit dispose, after the base class has run its
            // own disposal.
            if (disposing)
            {
                Parent = null;
                BaseParent = null;
                ChildContent = null;
            }
        }

        /// <inheritdoc />
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Cascades this instance with IsFixed set, so nested field components receive it once
            // and are not re-rendered through the cascade.
            builder.OpenComponent<CascadingValue<ScheduleField>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(childBuilder => childBuilder.AddContent(4, ChildContent)));
            builder.CloseComponent();
        }

    }
}
