using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Validation.Embedded;
using System;
using System.Threading.Tasks;
using Syncfusion.Blazor.Internal;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// The <see cref="FieldRecurrenceException"/> is used to configure the properties in EventSettings.Fields.RecurrenceException component.
    /// </summary>
    public class FieldRecurrenceException : EventSettingsField
    {
        /// <summary>
        /// Gets called when the Blazor FieldRecurrenceException Component is initialized.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            Parent!.UpdateChildProperties(nameof(Parent.FieldRecurrenceException), this);
        }
    }
}
