// Stand-in for the maker's library: marks where the components ask for their data-sf-style
// attributes to be applied. It renders nothing; the base browser script turns every data-sf-style
// attribute into the element's inline style.
namespace Syncfusion.Blazor.Internal
{
    using Microsoft.AspNetCore.Components;

    public class CspStyleSourceProvider : ComponentBase
    {
    }
}
