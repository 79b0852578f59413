// Stand-in for the maker's library: imported with "using static" by the library, which reads no
// member of it.
namespace Syncfusion.Blazor.Internal
{
    public static class EventUtility
    {
    }
}
