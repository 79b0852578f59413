using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Validation.Embedded;
using System;
using System.Threading.Tasks;
using Syncfusion.Blazor.Internal;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// The <see cref="FieldIsAllDay"/> is used to configure the properties in EventSettings.Fields.IsAllDay component.
    /// </summary>
    public class FieldIsAllDay : EventSettingsField
    {
        /// <summary>
        /// Gets called when the Blazor FieldIsAllDay Component is initialized.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            Parent!.UpdateChildProperties(nameof(Parent.FieldIsAllDay), this);
        }
    }
}
