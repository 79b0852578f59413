// Stand-in for the maker's library: a data manager over in-memory data. ExecuteQuery runs a Query
// (where filters, sort, skip, take) and returns the matching records; Insert, Update, Remove and
// SaveChanges change the data by the key field. When the bound data is a growable IList (List<T>,
// ObservableCollection<T>), the changes go to the host's own list; other sequences are copied once.
namespace Syncfusion.Blazor
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Threading.Tasks;
    using Syncfusion.Blazor.Data;

    /// <summary>
    /// Works on in-memory data only, while the library's manager can also reach a remote service
    /// through its Url and an adaptor.
    /// </summary>
    public class DataManager
    {
        private readonly IEnumerable source;
        private readonly IList records;

        public DataManager(IEnumerable dataSource)
        {
            source = dataSource;
            records = dataSource is IList list && !list.IsFixedSize && !list.IsReadOnly
                ? list
                : new List<object>((dataSource ?? Array.Empty<object>()).Cast<object>());
        }

        public DataAdaptor DataAdaptor { get; } = new DataAdaptor();

        internal bool IsSameSource(IEnumerable dataSource)
        {
            return ReferenceEquals(source, dataSource);
        }

        /// <summary>
        /// Only the query's where filters, sorts, skip and take are applied, while the library's
        /// Query also supports searching, selecting and grouping.
        /// </summary>
        public Task<object> ExecuteQuery<T>(Query query)
        {
            IEnumerable<object> result = records.Cast<object>().ToList();
            if (query != null)
            {
                foreach (WhereFilter filter in query.Filters)
                {
                    result = result.Where(filter.Matches);
                }

                result = DataOperations.PerformSorting(result, query.Sorts);
                if (query.SkipCount.HasValue)
                {
                    result = result.Skip(query.SkipCount.Value);
                }

                if (query.TakeCount.HasValue)
                {
                    result = result.Take(query.TakeCount.Value);
                }
            }

            return Task.FromResult<object>(result.Cast<T>().ToList());
        }

        /// <summary>
        /// tableName and query are ignored here, while the library's manager hands them on to its
        /// adaptor.
        /// </summary>
        public Task<object> Insert<T>(object data, string tableName, Query query)
        {
            if (data != null)
            {
                records.Add(data);
            }

            return Task.FromResult(data);
        }

        public Task<object> Update<T>(string keyField, object data, string tableName, Query query)
        {
            int index = IndexOf(keyField, DataUtil.GetObject(keyField, data));
            if (index >= 0 && !ReferenceEquals(records[index], data))
            {
                records[index] = data;
            }

            return Task.FromResult(data);
        }

        public Task<object> Remove<T>(string keyField, object keyValue, string tableName, Query query)
        {
            object removed = null;
            int index = IndexOf(keyField, keyValue);
            if (index >= 0)
            {
                removed = records[index];
                records.RemoveAt(index);
            }

            return Task.FromResult(removed);
        }

        /// <summary>Applies a batch: changed records replace theirs, added ones are appended, deleted ones removed.</summary>
        public async Task<object> SaveChanges<T>(object changed, object added, object deleted, string keyField, int? dropIndex, string tableName, Query query)
        {
            foreach (object record in AsList(changed))
            {
                await Update<T>(keyField, record, tableName, query).ConfigureAwait(true);
            }

            foreach (object record in AsList(added))
            {
                await Insert<T>(record, tableName, query).ConfigureAwait(true);
            }

            foreach (object record in AsList(deleted))
            {
                await Remove<T>(keyField, DataUtil.GetObject(keyField, record), tableName, query).ConfigureAwait(true);
            }

            return added;
        }

        private static List<object> AsList(object batch)
        {
            return batch is IEnumerable items ? items.Cast<object>().ToList() : new List<object>();
        }

        private int IndexOf(string keyField, object keyValue)
        {
            for (int i = 0; i < records.Count; i++)
            {
                object key = DataUtil.GetObject(keyField, records[i]);
                if (Equals(key, keyValue) || (key != null && keyValue != null
                    && Convert.ToString(key, CultureInfo.InvariantCulture) == Convert.ToString(keyValue, CultureInfo.InvariantCulture)))
                {
                    return i;
                }
            }

            return -1;
        }
    }
}
