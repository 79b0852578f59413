using System.Runtime.CompilerServices;

namespace Tests;

internal static class TestSetup
{
    // Renders on a loaded two-core machine take longer than bUnit's default wait of one second.
    [ModuleInitializer]
    internal static void WaitLonger() => Bunit.BunitContext.DefaultWaitTimeout = TimeSpan.FromSeconds(5);
}
