// Stand-in for the maker's sidebar library: the sidebar kind and its open/close arguments.
namespace Syncfusion.Blazor.Navigations
{
    public enum SidebarType
    {
        Over
    }

    public class EventArgs
    {
    }
}
