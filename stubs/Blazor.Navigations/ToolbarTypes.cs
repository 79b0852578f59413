// Stand-in for the maker's toolbar library: item kinds, the click arguments and overflow options.
namespace Syncfusion.Blazor.Navigations
{
    public enum ItemType
    {
        Button,
        Separator,
        Spacer,
        Input
    }

    public class ClickEventArgs
    {
        public ToolbarItem Item { get; set; }
    }

    public enum OverflowMode
    {
        Popup
    }

    public enum OverflowOption
    {
        Show
    }
}
