using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Validation.Embedded;
using System;
using System.Threading.Tasks;
using Syncfusion.Blazor.Internal;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// The <see cref="FieldLocation"/> is used to configure the properties in EventSettings.Fields.Location component.
    /// </summary>
    public class FieldLocation : EventSettingsField
    {
        /// <summary>
        /// Gets called when the Blazor FieldLocation Component is initialized.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            Parent!.UpdateChildProperties(nameof(Parent.FieldLocation), this);
        }
    }
}
