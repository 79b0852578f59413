using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Validation.Embedded;
using System;
using System.Threading.Tasks;
using Syncfusion.Blazor.Internal;

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// The <see cref="FieldSubject"/> is used to configure the properties in EventSettings.Fields.Subject component.
    /// </summary>
    public class FieldSubject : EventSettingsField
    {
        /// <summary>
        /// Gets called when the Blazor FieldSubject Component is initialized.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            Parent!.UpdateChildProperties(nameof(Parent.FieldSubject), this);
        }
    }
}
