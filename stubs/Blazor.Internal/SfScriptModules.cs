// Stand-in for the maker's library: the script modules a component asks for. The host page loads
// the scripts, so the value is only recorded.
namespace Syncfusion.Blazor.Internal
{
    using System;

    [Flags]
    public enum SfScriptModules
    {
        None = 0,
        CoreDynamicJS = 1,
        Schedule = 2,
        Popup = 4,
        Splitters = 8,
    }
}
