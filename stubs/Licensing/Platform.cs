// Stand-in for the maker's library: the platforms a licence can be for.
namespace Syncfusion.Licensing
{
    public enum Platform
    {
        Blazor,
    }
}
