using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Inputs;
using Microsoft.AspNetCore.Components.Forms;
using Syncfusion.Blazor.Buttons;
using System.Text.Json;
using System.Diagnostics.CodeAnalysis;
using Syncfusion.Blazor.DropDowns;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// represents a `VerticalView` component.
    /// </summary>
    /// <include file='../Api/XmlDocs/VerticalView.PartComponent.xml' path='docs/verticalview/*'/>
    public partial class VerticalView<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicProperties)] TValue> : ComponentBase
    {
    }
}
