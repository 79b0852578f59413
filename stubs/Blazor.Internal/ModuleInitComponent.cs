// Stand-in for the maker's library: the component that would load the script modules once per
// page. The host page loads the scripts itself, so it renders nothing.
namespace Syncfusion.Blazor.Internal
{
    using Microsoft.AspNetCore.Components;

    public class ModuleInitComponent : ComponentBase
    {
    }
}
