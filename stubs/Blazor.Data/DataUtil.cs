// Stand-in for the maker's library: reads a (dotted) field of a record — a class property or
// field, an IDictionary / ExpandoObject entry, or a DynamicObject member.
namespace Syncfusion.Blazor.Data
{
    using System;
    using System.Collections;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Dynamic;
    using System.Reflection;

    public static class DataUtil
    {
        private static readonly ConcurrentDictionary<(Type, string), MemberInfo> Members = new ConcurrentDictionary<(Type, string), MemberInfo>();

        public static object GetObject(string fieldPath, object record)
        {
            if (record == null || string.IsNullOrEmpty(fieldPath))
            {
                return null;
            }

            object current = record;
            foreach (string name in fieldPath.Split('.'))
            {
                if (current == null)
                {
                    return null;
                }

                current = GetMember(current, name);
            }

            return current;
        }

        private static object GetMember(object source, string name)
        {
            switch (source)
            {
                case IDictionary<string, object> dictionary:
                    return dictionary.TryGetValue(name, out object item) ? item : null;
                case IDictionary plain:
                    return plain.Contains(name) ? plain[name] : null;
                case DynamicObject dynamicObject:
                    return dynamicObject.TryGetMember(new MemberGetter(name), out object result) ? result : null;
            }

            MemberInfo member = Members.GetOrAdd((source.GetType(), name), key =>
                (MemberInfo)key.Item1.GetProperty(key.Item2, BindingFlags.Public | BindingFlags.Instance)
                ?? key.Item1.GetField(key.Item2, BindingFlags.Public | BindingFlags.Instance));
            return member switch
            {
                PropertyInfo property => property.GetValue(source),
                FieldInfo field => field.GetValue(source),
                _ => null,
            };
        }

        private sealed class MemberGetter : GetMemberBinder
        {
            public MemberGetter(string name)
                : base(name, false)
            {
            }

            public override DynamicMetaObject FallbackGetMember(DynamicMetaObject target, DynamicMetaObject errorSuggestion)
            {
                return errorSuggestion;
            }
        }
    }
}
