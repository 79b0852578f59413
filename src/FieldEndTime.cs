using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Validation.Embedded;
using System;
using System.Threading.Tasks;
using Syncfusion.Blazor.Internal;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// The <see cref="FieldEndTime"/> is used to configure the properties in EventSettings.Fields.EndTime component.
    /// </summary>
    public class FieldEndTime : EventSettingsField
    {
        /// <summary>
        /// Gets called when the Blazor FieldEndTime Component is initialized.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            Parent!.UpdateChildProperties(nameof(Parent.FieldEndTime), this);
        }
    }
}
