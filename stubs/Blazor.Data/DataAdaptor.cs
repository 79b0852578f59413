// Stand-in for the maker's library: the adaptor of a DataManager. The in-memory stand-in always
// runs synchronously, so the run-once flag is only recorded.
namespace Syncfusion.Blazor.Data
{
    public class DataAdaptor
    {
        public bool RunSyncOnce { get; private set; }

        public void SetRunSyncOnce(bool runSync)
        {
            RunSyncOnce = runSync;
        }
    }
}
