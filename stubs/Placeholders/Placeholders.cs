// Stand-ins for the maker's library: namespaces the library only imports. Each holds one internal
// type so that its using directive compiles; nothing uses them.
namespace Syncfusion.Blazor.Events
{
    internal static class EventsNamespacePlaceholder
    {
    }
}

namespace Syncfusion.Blazor.Themes
{
    internal static class ThemesNamespacePlaceholder
    {
    }
}

namespace Syncfusion.Blazor.Core.Internal
{
    internal static class CoreInternalNamespacePlaceholder
    {
    }
}

namespace Syncfusion.Blazor.Navigations.Internal
{
    internal static class NavigationsInternalNamespacePlaceholder
    {
    }
}

namespace Syncfusion.Blazor.DropDowns.Internal
{
    internal static class DropDownsInternalNamespacePlaceholder
    {
    }
}

namespace Syncfusion.Blazor.Internal.Localization
{
    internal static class LocalizationNamespacePlaceholder
    {
    }
}

namespace Syncfusion.XlsIO
{
    internal static class XlsIONamespacePlaceholder
    {
    }
}
