// Stand-in for the maker's library: the maker's usage reporting. This stand-in sends nothing.
namespace Syncfusion.Blazor
{
    public static class SchedulerTelemetryHelper
    {
        public static void LogTelemetry(bool isFeature, string featureName)
        {
            // Usage reporting is not part of this build; nothing is recorded or sent.
        }
    }
}
