using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Validation.Embedded;
using System;
using System.Threading.Tasks;
using Syncfusion.Blazor.Internal;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// The <see cref="FieldStartTime"/> is used to configure the properties in EventSettings.Fields.StartTime component.
    /// </summary>
    public class FieldStartTime : EventSettingsField
    {
        /// <summary>
        /// Gets called when the Blazor FieldStartTime Component is initialized.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            Parent!.UpdateChildProperties(nameof(Parent.FieldStartTime), this);
        }
    }
}
