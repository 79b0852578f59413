// Stand-in for the maker's library: the base class of the library's data-bound child components.
// It keeps a DataManager over the bound data source and listens to INotifyCollectionChanged
// collections: when the host changes such a collection, the property is put into PropertyChanges
// and the component's own parameter handling runs again, which forwards the change to the scheduler.
namespace Syncfusion.Blazor
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Threading.Tasks;

    public abstract class SfDataBoundComponent : SfBaseComponent
    {
        private readonly Dictionary<INotifyCollectionChanged, string> observed = new Dictionary<INotifyCollectionChanged, string>();

        public DataManager DataManager { get; set; }

        /// <summary>Builds a DataManager over the given collection; the same collection keeps its manager.</summary>
        protected void SetDataManager<T>(object dataSource)
        {
            IEnumerable data = dataSource as IEnumerable ?? new List<T>();
            if (DataManager == null || !DataManager.IsSameSource(data))
            {
                DataManager = new DataManager(data);
            }
        }

        /// <summary>Binds (unbind false) or unbinds (unbind true) the collection-change listener of value.</summary>
        protected void UpdateObservableEvents(string propertyName, object value, bool unbind)
        {
            if (value is not INotifyCollectionChanged collection)
            {
                return;
            }

            collection.CollectionChanged -= OnCollectionChanged;
            observed.Remove(collection);
            if (!unbind)
            {
                collection.CollectionChanged += OnCollectionChanged;
                observed[collection] = propertyName;
            }
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (sender is INotifyCollectionChanged collection && observed.TryGetValue(collection, out string propertyName))
            {
                try
                {
                    _ = InvokeAsync(async () =>
                    {
                        // Let the change that raised the event finish first.
                        await Task.Yield();
                        await OnObservableChangeAsync(propertyName, sender).ConfigureAwait(true);
                    });
                }
                catch (InvalidOperationException)
                {
                    // Not attached to a renderer (yet or any more).
                }
            }
        }

        internal override void ComponentDispose()
        {
            foreach (INotifyCollectionChanged collection in observed.Keys)
            {
                collection.CollectionChanged -= OnCollectionChanged;
            }

            observed.Clear();
            base.ComponentDispose();
        }

        /// <summary>Reports the changed collection and runs the component's parameter handling again.</summary>
        protected virtual async Task OnObservableChangeAsync(string propertyName, object collection)
        {
            PropertyChanges[propertyName] = collection;
            await OnParametersSetAsync().ConfigureAwait(true);
            StateHasChanged();
        }
    }
}
