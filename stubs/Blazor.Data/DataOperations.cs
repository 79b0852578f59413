// Stand-in for the maker's library: in-memory filtering, sorting and paging of records, and the
// comparison of a record value with a filter value under an operator string.
namespace Syncfusion.Blazor.Data
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    public static class DataOperations
    {
        /// <summary>Keeps the records matching all filters (condition "and") or any of them ("or").</summary>
        public static IEnumerable<T> PerformFiltering<T>(IEnumerable<T> data, List<WhereFilter> filters, string condition)
        {
            if (data == null || filters == null || filters.Count == 0)
            {
                return data;
            }

            bool isOr = string.Equals(condition, "or", StringComparison.OrdinalIgnoreCase);
            return data.Where(record => isOr ? filters.Any(f => f.Matches(record)) : filters.All(f => f.Matches(record)));
        }

        internal static IEnumerable<object> PerformSorting(IEnumerable<object> data, List<KeyValuePair<string, string>> sorts)
        {
            IOrderedEnumerable<object> ordered = null;
            foreach (KeyValuePair<string, string> sort in sorts)
            {
                string field = sort.Key;
                bool descending = sort.Value != null && sort.Value.StartsWith("desc", StringComparison.OrdinalIgnoreCase);
                Func<object, object> key = record => DataUtil.GetObject(field, record);
                IComparer<object> comparer = Comparer<object>.Create((a, b) => CompareValues(a, b, false));
                ordered = ordered == null
                    ? (descending ? data.OrderByDescending(key, comparer) : data.OrderBy(key, comparer))
                    : (descending ? ordered.ThenByDescending(key, comparer) : ordered.ThenBy(key, comparer));
            }

            return ordered ?? data;
        }

        internal static bool Evaluate(object fieldValue, string filterOperator, object filterValue, bool ignoreCase)
        {
            string op = (filterOperator ?? "equal").ToLowerInvariant();
            if (fieldValue == null || filterValue == null)
            {
                bool bothNull = fieldValue == null && filterValue == null;
                return op switch
                {
                    "equal" => bothNull,
                    "notequal" => !bothNull,
                    _ => false,
                };
            }

            switch (op)
            {
                case "contains":
                case "startswith":
                case "endswith":
                    StringComparison comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
                    string text = Convert.ToString(fieldValue, CultureInfo.InvariantCulture);
                    string part = Convert.ToString(filterValue, CultureInfo.InvariantCulture);
                    return op == "contains" ? text.Contains(part, comparison) : op == "startswith" ? text.StartsWith(part, comparison) : text.EndsWith(part, comparison);
            }

            int result = CompareValues(fieldValue, filterValue, ignoreCase);
            // Only these comparisons and the three text operators above are evaluated. Any other
            // operator string, such as doesnotcontain or isnull, throws NotSupportedException in
            // this stub, whereas the library's DataOperations accepts such operators.
            return op switch
            {
                "equal" => result == 0,
                "notequal" => result != 0,
                "greaterthan" => result > 0,
                "greaterthanorequal" or "greaterthanorequals" => result >= 0,
                "lessthan" => result < 0,
                "lessthanorequal" or "lessthanorequals" => result <= 0,
                _ => throw new NotSupportedException("Unknown filter operator: " + filterOperator),
            };
        }

        /// <summary>Orders two values; nulls first, strings as text, numbers as numbers, others converted to the first value's type.</summary>
        internal static int CompareValues(object first, object second, bool ignoreCase)
        {
            if (first == null || second == null)
            {
                return first == null ? (second == null ? 0 : -1) : 1;
            }

            if (first is string || second is string)
            {
                return string.Compare(Convert.ToString(first, CultureInfo.InvariantCulture), Convert.ToString(second, CultureInfo.InvariantCulture),
                    ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
            }

            if (IsNumber(first) && IsNumber(second))
            {
                return Convert.ToDouble(first, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(second, CultureInfo.InvariantCulture));
            }

            if (first.GetType() != second.GetType())
            {
                try
                {
                    Type type = first.GetType();
                    second = type.IsEnum ? Enum.Parse(type, second.ToString()) : Convert.ChangeType(second, type, CultureInfo.InvariantCulture);
                }
                catch (Exception ex) when (ex is InvalidCastException || ex is FormatException || ex is ArgumentException || ex is OverflowException)
                {
                    return string.CompareOrdinal(first.ToString(), second.ToString());
                }
            }

            return first is IComparable comparable ? comparable.CompareTo(second) : (Equals(first, second) ? 0 : string.CompareOrdinal(first.ToString(), second.ToString()));
        }

        private static bool IsNumber(object value)
        {
            return value is int || value is long || value is short || value is byte || value is uint || value is ulong
                || value is ushort || value is sbyte || value is double || value is float || value is decimal;
        }
    }
}
