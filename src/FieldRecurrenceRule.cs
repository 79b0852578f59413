using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Validation.Embedded;
using System;
using System.Threading.Tasks;
using Syncfusion.Blazor.Internal;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// The <see cref="FieldRecurrenceRule"/> is used to configure the properties in EventSettings.Fields.RecurrenceRule component.
    /// </summary>
    public class FieldRecurrenceRule : EventSettingsField
    {
        /// <summary>
        /// Gets called when the Blazor FieldRecurrenceRule Component is initialized.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            Parent!.UpdateChildProperties(nameof(Parent.FieldRecurrenceRule), this);
        }
    }
}
