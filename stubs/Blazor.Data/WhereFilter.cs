// Stand-in for the maker's library: one filter condition (field, operator string, value,
// ignore-case) or an and/or group of conditions built with And / Or; evaluated against in-memory
// records by DataManager and DataOperations.
namespace Syncfusion.Blazor.Data
{
    using System.Collections.Generic;

    public class WhereFilter
    {
        public string Field { get; set; }

        public string Operator { get; set; }

#pragma warning disable IDE1006
        public object value { get; set; }
#pragma warning restore IDE1006

        public bool IgnoreCase { get; set; }

        /// <summary>"and" or "or" when this filter groups Predicates.</summary>
        internal string Condition { get; set; }

        internal List<WhereFilter> Predicates { get; set; }

        internal bool IsComplex => Predicates != null;

        public WhereFilter And(WhereFilter filter)
        {
            return Combine("and", filter);
        }

        public WhereFilter Or(WhereFilter filter)
        {
            return Combine("or", filter);
        }

        private WhereFilter Combine(string condition, WhereFilter filter)
        {
            return new WhereFilter { Condition = condition, Predicates = new List<WhereFilter> { this, filter } };
        }

        internal bool Matches(object record)
        {
            if (IsComplex)
            {
                bool isAnd = Condition != "or";
                foreach (WhereFilter predicate in Predicates)
                {
                    bool result = predicate == null || predicate.Matches(record);
                    if (isAnd && !result)
                    {
                        return false;
                    }

                    if (!isAnd && result)
                    {
                        return true;
                    }
                }

                return isAnd;
            }

            return DataOperations.Evaluate(DataUtil.GetObject(Field, record), Operator, value, IgnoreCase);
        }

        internal static bool IsEqual(WhereFilter a, WhereFilter b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            if (a == null || b == null || a.Field != b.Field || a.Operator != b.Operator || a.IgnoreCase != b.IgnoreCase
                || a.Condition != b.Condition || !Equals(a.value, b.value) || a.IsComplex != b.IsComplex)
            {
                return false;
            }

            if (a.IsComplex)
            {
                if (a.Predicates.Count != b.Predicates.Count)
                {
                    return false;
                }

                for (int i = 0; i < a.Predicates.Count; i++)
                {
                    if (!IsEqual(a.Predicates[i], b.Predicates[i]))
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
