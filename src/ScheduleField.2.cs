/*
 * Tracks one field mapping of the schedule's event settings. On initialization it registers itself
 * with the cascading event-settings parent, takes snapshot copies of its five string parameters,
 * and makes sure each of the eleven field sub-objects is non-null. On later parameter updates it
 * compares the parameters with those snapshots, and only on a difference does it record itself in
 * the schedule's PropertyChanges and await the schedule's PropertyChanged. It also cascades itself
 * as a fixed value to its child content.
 */
using System;
using Syncfusion.Blazor.Internal;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Forms;
using System.Threading.Tasks;
using System.Text.Json.Serialization;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Represents the Field component for ScheduleEventSettings component.
    /// </summary>
    public class ScheduleField : SfOwningComponentBase
    {
        /// <summary>
        /// Supplied by an enclosing event-settings component and dereferenced without a check in
        /// OnInitializedAsync, so the component must be placed inside one.
        /// </summary>
        [CascadingParameter]
        internal IScheduleEventSettings Parent { get; set; }

        /// <summary>
        /// The schedule root. It is used for the refresh flag and for property-change notification,
        /// and is also dereferenced without a null check.
        /// </summary>
        [CascadingParameter]
        internal ISchedule BaseParent { get; set; }

        /// <summary>
        /// Defines the child content of <see cref="ScheduleField"/>
        /// </summary>
        [Parameter]
        public RenderFragment? ChildContent { get; set; }

        internal FieldDescription FieldDescription { get; set; }

        internal FieldEndTime FieldEndTime { get; set; }

        internal FieldEndTimezone FieldEndTimezone { get; set; }

        /// <summary>
        /// Holds the FollowingID value seen at the last check. This and the other private string
        /// fields are the snapshots that OnParametersSetAsync compares against.
        /// </summary>
        private string followingID;

        /// <summary>
        /// FollowingID
        /// </summary>
        [Parameter]
        public string FollowingID { get; set; } = null;

        private string id;

        /// <summary>
        /// Id
        /// </summary>
        [Parameter]
        public string Id { get; set; } = null;

        internal FieldIsAllDay FieldIsAllDay { get; set; }

        private string isBlock;

        /// <summary>
        /// IsBlock
        /// </summary>
        [Parameter]
        public string IsBlock { get; set; } = null;

        private string isReadonly;

        /// <summary>
        /// IsReadonly
        /// </summary>
        [Parameter]
        public string IsReadonly { get; set; } = null;

        internal FieldLocation FieldLocation { get; set; }

        internal FieldRecurrenceException FieldRecurrenceException { get; set; }

        internal FieldRecurrenceId FieldRecurrenceId { get; set; }

        internal FieldRecurrenceRule FieldRecurrenceRule { get; set; }

        internal FieldStartTime FieldStartTime { get; set; }

        internal FieldStartTimezone FieldStartTimezone { get; set; }

        internal FieldSubject FieldSubject { get; set; }

        private string cssClass;

        /// <summary>
        /// CssClass
        /// </summary>
        [Parameter]
        public string CssClass { get; set; } = null;

        /// <summary>
        /// Assigns the field object named by key, using a new default instance when propertyValue
        /// is null. An unknown key matches no case and changes nothing. A non-null value of the
        /// wrong type throws InvalidCastException from the cast.
        /// </summary>
        internal void UpdateChildProperties(string key, object propertyValue)
        {
            switch (key)
            {
                case "FieldSubject":
                    // For example, FieldSubject still being null here gives it a fresh
                    // FieldSubject(), so later reads never see null.
                    FieldSubject newValue = propertyValue == null ? new FieldSubject() : (FieldSubject)propertyValue;
                    this.FieldSubject = newValue;
                    break;
                case "FieldStartTime":
                    FieldStartTime newValue1 = propertyValue == null ? new FieldStartTime() : (FieldStartTime)propertyValue;
                    this.FieldStartTime = newValue1;
                    break;
                case "FieldEndTime":
                    FieldEndTime newValue2 = propertyValue == null ? new FieldEndTime() : (FieldEndTime)propertyValue;
                    this.FieldEndTime = newValue2;
                    break;
                case "FieldStartTimezone":
                    FieldStartTimezone newValue3 = propertyValue == null ? new FieldStartTimezone() : (FieldStartTimezone)propertyValue;
                    this.FieldStartTimezone = newValue3;
                    break;
                case "FieldEndTimezone":
                    FieldEndTimezone newValue4 = propertyValue == null ? new FieldEndTimezone() : (FieldEndTimezone)propertyValue;
                    this.FieldEndTimezone = newValue4;
                    break;
                case "FieldLocation":
                    FieldLocation newValue5 = propertyValue == null ? new FieldLocation() : (FieldLocation)propertyValue;
                    this.FieldLocation = newValue5;
                    break;
                case "FieldDescription":
                    FieldDescription newValue6 = propertyValue == null ? new FieldDescription() : (FieldDescription)propertyValue;
                    this.FieldDescription = newValue6;
                    break;
                case "FieldIsAllDay":
                    FieldIsAllDay newValue7 = propertyValue == null ? new FieldIsAllDay() : (FieldIsAllDay)propertyValue;
                    this.FieldIsAllDay = newValue7;
                    break;
                case "FieldRecurrenceId":
                    FieldRecurrenceId newValue8 = propertyValue == null ? new FieldRecurrenceId() : (FieldRecurrenceId)propertyValue;
                    this.FieldRecurrenceId = newValue8;
                    break;
                case "FieldRecurrenceRule":
                    FieldRecurrenceRule newValue9 = propertyValue == null ? new FieldRecurrenceRule() : (FieldRecurrenceRule)propertyValue;
                    this.FieldRecurrenceRule = newValue9;
                    break;
                case "FieldRecurrenceException":
                    FieldRecurrenceException newValue10 = propertyValue == null ? new FieldRecurrenceException() : (FieldRecurrenceException)propertyValue;
                    this.FieldRecurrenceException = newValue10;
                    break;
            }
        }

        
        protected override async Task OnInitializedAsync()
        {
            // Parent registration runs first, so any field objects set through it are kept by the
            // UpdateChildProperties calls below rather than replaced.
            await base.OnInitializedAsync();
            //Need to update parent fields
            Parent.UpdateFieldsProperties(this);
            // Snapshots are taken at initialization, so the first OnParametersSetAsync call finds
            // no differences and raises no change notification.
            followingID = FollowingID;
            id = Id;
            isBlock = IsBlock;
            isReadonly = IsReadonly;
            cssClass = CssClass;
            // Each call passes the current value back in, which leaves non-null objects unchanged
            // and replaces only nulls with defaults.
            UpdateChildProperties("FieldDescription", this.FieldDescription);
            UpdateChildProperties("FieldEndTime", this.FieldEndTime);
            UpdateChildProperties("FieldEndTimezone", this.FieldEndTimezone);
            UpdateChildProperties("FieldIsAllDay", this.FieldIsAllDay);
            UpdateChildProperties("FieldLocation", this.FieldLocation);
            UpdateChildProperties("FieldRecurrenceException", this.FieldRecurrenceException);
            UpdateChildProperties("FieldRecurrenceId", this.FieldRecurrenceId);
            UpdateChildProperties("FieldRecurrenceRule", this.FieldRecurrenceRule);
            UpdateChildProperties("FieldStartTime", this.FieldStartTime);
            UpdateChildProperties("FieldStartTimezone", this.FieldStartTimezone);
            UpdateChildProperties("FieldSubject", this.FieldSubject);
            // Only components that have child content raise the schedule's refresh flag.
            if(ChildContent!= null)
            {
                BaseParent.IsRefreshEvents = true;
            }
        }

        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            // Uses string value equality. For example, CssClass going from null to "a" differs,
            // while assigning an identical string again does not.
            if ((this.FollowingID != followingID) || (this.Id != id) || (this.IsBlock != isBlock) || (this.IsReadonly != isReadonly) || (this.CssClass != cssClass))
            {
                followingID = FollowingID;
                id = Id;
                isBlock = IsBlock;
                isReadonly = IsReadonly;
                cssClass = CssClass;
                // The double cast turns the interface reference into the base component class. It
                // throws at runtime if the schedule object does not derive from SfBaseComponent.
                SfBaseUtils.UpdateDictionary("ScheduleField", this, ((SfBaseComponent)(object)BaseParent).PropertyChanges);
                // The snapshots are refreshed before this await, so a parameter pass that runs
                // during it with the same values finds no difference.
                await BaseParent.PropertyChanged();
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                // Dropping these references stops the disposed field from keeping the schedule
                // tree and its content reachable.
                Parent = null;
                BaseParent = null;
                ChildContent = null;
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<ScheduleField>>(0);
            builder.AddAttribute(1, "Value", this);
            // IsFixed means descendants receive this instance once and are not re-notified, which
            // holds because the value is always this same object.
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(builder2 =>
                {
                builder2.AddContent(4, ChildContent);
                }));
            builder.CloseComponent();
        }
    }
}
