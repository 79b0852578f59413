// Stand-in for the maker's library: writes a named (dotted) field of a record — a class property
// or field (converting the value to its type), an IDictionary / ExpandoObject entry, or a
// DynamicObject member.
namespace Syncfusion.Blazor
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Dynamic;
    using System.Globalization;
    using System.Reflection;
    using Syncfusion.Blazor.Data;

    public static class ObjectExtensions
    {
        /// <summary>Sets the field; the last two arguments are not used by this stand-in.</summary>
        public static void SetValue(this object obj, string fieldName, object value, bool isComplex, object options)
        {
            if (obj == null || string.IsNullOrEmpty(fieldName))
            {
                return;
            }

            int dot = fieldName.LastIndexOf('.');
            if (dot > 0)
            {
                obj = DataUtil.GetObject(fieldName.Substring(0, dot), obj);
                fieldName = fieldName.Substring(dot + 1);
                if (obj == null)
                {
                    return;
                }
            }

            if (obj is IDictionary<string, object> || obj is IDictionary || obj is DynamicObject)
            {
                obj.SetValueToIDynamicMetaObject(fieldName, value);
                return;
            }

            Type type = obj.GetType();
            PropertyInfo property = type.GetProperty(fieldName, BindingFlags.Public | BindingFlags.Instance);
            if (property != null && property.CanWrite)
            {
                property.SetValue(obj, ConvertTo(value, property.PropertyType));
                return;
            }

            FieldInfo field = type.GetField(fieldName, BindingFlags.Public | BindingFlags.Instance);
            field?.SetValue(obj, ConvertTo(value, field.FieldType));
        }

        public static void SetValueToIDynamicMetaObject(this object obj, string field, object value)
        {
            switch (obj)
            {
                case IDictionary<string, object> dictionary:
                    dictionary[field] = value;
                    break;
                case IDictionary plain:
                    plain[field] = value;
                    break;
                case DynamicObject dynamicObject:
                    dynamicObject.TrySetMember(new MemberSetter(field), value);
                    break;
            }
        }

        private static object ConvertTo(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
            {
                return value;
            }

            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsEnum)
            {
                return value is string text ? Enum.Parse(target, text) : Enum.ToObject(target, value);
            }

            if (target == typeof(string))
            {
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }

            return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }

        private sealed class MemberSetter : SetMemberBinder
        {
            public MemberSetter(string name)
                : base(name, false)
            {
            }

            public override DynamicMetaObject FallbackSetMember(DynamicMetaObject target, DynamicMetaObject value, DynamicMetaObject errorSuggestion)
            {
                return errorSuggestion;
            }
        }
    }
}
