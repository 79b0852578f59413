// Stand-in for the maker's library: the answer of the base script's sfBlazor.isDevice
// ({ isDevice: true|false }).
namespace Syncfusion.Blazor.Internal
{
    public class DeviceMode
    {
        public bool IsDevice { get; set; }
    }
}
