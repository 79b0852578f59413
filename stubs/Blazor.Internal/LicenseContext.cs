// Stand-in for the maker's library: what a component tells the licence provider about itself
// (the platforms it belongs to).
namespace Syncfusion.Blazor.Internal
{
    using Syncfusion.Licensing;

    public class LicenseContext
    {
        public Platform[] PrimaryPlatform { get; set; }
    }
}
