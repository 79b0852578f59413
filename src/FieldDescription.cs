using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Validation.Embedded;
using System;
using System.Threading.Tasks;
using Syncfusion.Blazor.Internal;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// The <see cref="FieldDescription"/> is used to configure the properties in EventSettings.Fields.Description component.
    /// </summary>
    public class FieldDescription : EventSettingsField
    {
        /// <summary>
        /// Gets called when the Blazor FieldDescription Component is initialized.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            Parent!.UpdateChildProperties(nameof(Parent.FieldDescription), this);
        }
    }
}
