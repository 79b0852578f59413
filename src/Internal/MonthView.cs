using System.Diagnostics.CodeAnalysis;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Schedule.Internal
{
    /// <summary>
    /// Represents a `MonthView` component.
    /// </summary>
    /// <include file='../Api/XmlDocs/MonthView.PartComponent.xml' path='docs/monthview/*'/>
    public partial class MonthView<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicProperties)] TValue> : ComponentBase
    {
    }
}
