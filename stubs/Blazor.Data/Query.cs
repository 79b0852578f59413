// Stand-in for the maker's library: a query over a data source — where filters, sort, skip, take,
// extra parameters for a remote service and a table name. DataManager runs it over in-memory data.
namespace Syncfusion.Blazor.Data
{
    using System.Collections.Generic;
    using System.Linq;

    public class Query
    {
        internal List<WhereFilter> Filters { get; private set; } = new List<WhereFilter>();

        internal List<KeyValuePair<string, object>> Params { get; private set; } = new List<KeyValuePair<string, object>>();

        internal List<KeyValuePair<string, string>> Sorts { get; private set; } = new List<KeyValuePair<string, string>>();

        internal int? SkipCount { get; private set; }

        internal int? TakeCount { get; private set; }

        public string FromTable { get; set; }

        public Query Clone()
        {
            return new Query
            {
                Filters = new List<WhereFilter>(Filters),
                Params = new List<KeyValuePair<string, object>>(Params),
                Sorts = new List<KeyValuePair<string, string>>(Sorts),
                SkipCount = SkipCount,
                TakeCount = TakeCount,
                FromTable = FromTable,
            };
        }

        public Query AddParams(string key, object value)
        {
            Params.Add(new KeyValuePair<string, object>(key, value));
            return this;
        }

        public Query Where(WhereFilter filter)
        {
            Filters.Add(filter);
            return this;
        }

        /// <summary>
        /// The library's overload also takes an ignoreAccent flag. This stub has no accent
        /// handling, so only the ignore-case flag reaches the filter.
        /// </summary>
        public Query Where(string field, string filterOperator, object value, bool ignoreCase = false)
        {
            return Where(new WhereFilter { Field = field, Operator = filterOperator, value = value, IgnoreCase = ignoreCase });
        }

        /// <summary>Sorts by the field; direction "descending" reverses the order.</summary>
        public Query Sort(string field, string direction = "ascending")
        {
            Sorts.Add(new KeyValuePair<string, string>(field, direction));
            return this;
        }

        public Query Skip(int count)
        {
            SkipCount = count;
            return this;
        }

        public Query Take(int count)
        {
            TakeCount = count;
            return this;
        }

        /// <summary>Structural equality: same table, parameters, filters, sort, skip and take.</summary>
        public static bool IsEqual(Query first, Query second)
        {
            if (ReferenceEquals(first, second))
            {
                return true;
            }

            if (first == null || second == null || first.FromTable != second.FromTable
                || first.SkipCount != second.SkipCount || first.TakeCount != second.TakeCount
                || !first.Sorts.SequenceEqual(second.Sorts) || first.Params.Count != second.Params.Count
                || first.Filters.Count != second.Filters.Count)
            {
                return false;
            }

            for (int i = 0; i < first.Params.Count; i++)
            {
                if (first.Params[i].Key != second.Params[i].Key || !Equals(first.Params[i].Value, second.Params[i].Value))
                {
                    return false;
                }
            }

            for (int i = 0; i < first.Filters.Count; i++)
            {
                if (!WhereFilter.IsEqual(first.Filters[i], second.Filters[i]))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
