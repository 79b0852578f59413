// Stand-in for the maker's library: copies a record — a new ExpandoObject / dictionary with the
// same entries, or a member-wise copy of any other object.
namespace Syncfusion.Blazor
{
    using System;
    using System.Collections.Generic;
    using System.Dynamic;
    using System.Reflection;

    public static class CloneUtils
    {
        private static readonly MethodInfo MemberwiseCloneMethod = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        public static object Clone(object data, Type type)
        {
            switch (data)
            {
                case null:
                    return null;
                case string:
                    return data;
                case ExpandoObject expando:
                    IDictionary<string, object> copy = new ExpandoObject();
                    foreach (KeyValuePair<string, object> item in expando)
                    {
                        copy[item.Key] = item.Value;
                    }

                    return copy;
                case Dictionary<string, object> dictionary:
                    return new Dictionary<string, object>(dictionary);
            }

            return data.GetType().IsValueType ? data : MemberwiseCloneMethod.Invoke(data, null);
        }
    }
}
