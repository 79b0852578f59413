// Stand-in for the maker's library: the per-circuit service the components inject through their
// base class. It holds the global options, a few flags shared by the components of one page, and
// asks the browser whether it runs on a touch device.
namespace Syncfusion.Blazor
{
    using System;
    using System.Threading.Tasks;
    using Microsoft.JSInterop;
    using Syncfusion.Blazor.Internal;

    public class BlazorService
    {
        private readonly IJSRuntime jsRuntime;
        private bool? isDevice;

        public BlazorService(IJSRuntime jsRuntime, GlobalOptions options)
        {
            this.jsRuntime = jsRuntime;
            this.options = options ?? new GlobalOptions();
        }

        public GlobalOptions options { get; }

        public int ComponentCount { get; set; }

        public bool IsModuleInitComponentInitialized { get; set; }

        /// <summary>True until the first component has sent the culture data to the script.</summary>
        public bool IsFirstBaseResource { get; set; } = true;

        /// <summary>Asks the base script once; false while no script answers.</summary>
        public async Task<bool> IsDevice()
        {
            if (isDevice == null)
            {
                DeviceMode mode = await SfBaseUtils.InvokeMethod<DeviceMode>(jsRuntime, "sfBlazor.isDevice", Array.Empty<object>()).ConfigureAwait(true);
                if (mode == null)
                {
                    return false;
                }

                isDevice = mode.IsDevice;
            }

            return isDevice.Value;
        }
    }

    /// <summary>Settings that apply to every component of the host.</summary>
    public class GlobalOptions
    {
        public bool EnableRtl { get; set; }
    }
}
