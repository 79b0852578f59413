using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Validation.Embedded;
using System;
using System.Threading.Tasks;
using Syncfusion.Blazor.Internal;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// The <see cref="FieldStartTimezone"/> is used to configure the properties in EventSettings.Fields.StartTimezone component.
    /// </summary>
    public class FieldStartTimezone : EventSettingsField
    {
        /// <summary>
        /// Gets called when the Blazor FieldStartTimezone Component is initialized.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            Parent!.UpdateChildProperties(nameof(Parent.FieldStartTimezone), this);
        }
    }
}
