using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Validation.Embedded;
using System;
using System.Threading.Tasks;
using Syncfusion.Blazor.Internal;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// The <see cref="EventSettingsField"/> is used to configure the properties in EventSettings.Field component.
    /// </summary>
    public class EventSettingsField : SfBaseComponent
    {
        /// <summary>
        /// Specifies the default value for the field, when field value is null or undefined.
        /// </summary>
        [Parameter]
        public string? Default { get; set; }

        private string? defaultValue;

        /// <summary>
        /// Specifies the field name, which is mapped from the dataSource.
        /// </summary>
        [Parameter]
        public string? Name { get; set; }

        private string? name;

        /// <summary>
        /// Specifies the title for this field, that is displayed in the editor dialog.
        /// </summary>
        [Parameter]
        public string? Title { get; set; }

        private string? title;

        /// <summary>
        /// Configures the validation rules for the editor fields.
        /// </summary>
        [Parameter]
        public ValidationRules? Validation { get; set; }

        private ValidationRules? validation;

        [CascadingParameter]
        internal ScheduleField? Parent { get; set; }

        [CascadingParameter]
        internal ISchedule? BaseParent { get; set; }

        /// <summary>
        /// Gets called when the Blazor EventSettingsField Component is initialized.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            defaultValue = Default;
            name = Name;
            title = Title;
            validation = Validation;
        }

        /// <summary>
        /// Gets called when the parameter of Blazor EventSettingsField Component is set and updated.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            defaultValue = NotifyPropertyChanges("Default", Default, defaultValue);
            name = NotifyPropertyChanges("Name", Name, name);
            title = NotifyPropertyChanges("Title", Title, title);
            validation = NotifyPropertyChanges("Validation", Validation, validation);
            if (PropertyChanges.Count > 0)
            {
                SfBaseUtils.UpdateDictionary("ScheduleField", this, ((SfBaseComponent)BaseParent!).PropertyChanges);
                PropertyChanges.Clear();
                await BaseParent!.PropertyChanged();
            }
        }

        internal override void ComponentDispose()
        {
            Parent = null;
            BaseParent = null;
        }
    }
}
