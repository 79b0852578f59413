using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Validation.Embedded;
using System;
using System.Threading.Tasks;
using Syncfusion.Blazor.Internal;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// The <see cref="FieldRecurrenceId"/> is used to configure the properties in EventSettings.Fields.RecurrenceID component.
    /// </summary>
    public class FieldRecurrenceId : EventSettingsField
    {
        /// <summary>
        /// Gets called when the Blazor FieldRecurrenceId Component is initialized.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            Parent!.UpdateChildProperties(nameof(Parent.FieldRecurrenceId), this);
        }
    }
}
