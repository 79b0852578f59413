using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Validation.Embedded;
using System;
using System.Threading.Tasks;
using Syncfusion.Blazor.Internal;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// The <see cref="FieldEndTimezone"/> is used to configure the properties in EventSettings.Fields.EndTimezone component.
    /// </summary>
    public class FieldEndTimezone : EventSettingsField
    {
        /// <summary>
        /// Gets called when the Blazor FieldEndTimezone Component is initialized.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            Parent!.UpdateChildProperties(nameof(Parent.FieldEndTimezone), this);
        }
    }
}
