// Stand-in for the maker's input library: small shared helpers for the stand-in controls
// (reading item fields by name, converting values, merging HTML attributes, telling an EditForm
// that a bound field changed, and a component that renders its content after its siblings).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Inputs
{
    internal static class InputHelpers
    {
        // Reads a property (dotted path allowed) or dictionary entry of an item; no field gives the item.
        internal static object GetField(object item, string field)
        {
            if (string.IsNullOrEmpty(field))
            {
                return item;
            }
            foreach (string part in field.Split('.'))
            {
                if (item == null)
                {
                    return null;
                }
                if (item is IDictionary<string, object> dict)
                {
                    dict.TryGetValue(part, out item);
                }
                else
                {
                    item = item.GetType().GetProperty(part)?.GetValue(item);
                }
            }
            return item;
        }

        internal static T ConvertTo<T>(object value)
        {
            if (value is T typed)
            {
                return typed;
            }
            Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (value == null || (value is string text && text.Length == 0 && type != typeof(string)))
            {
                return default;
            }
            if (type == typeof(Guid))
            {
                return (T)(object)Guid.Parse(value.ToString());
            }
            if (type.IsEnum)
            {
                return (T)Enum.Parse(type, value.ToString());
            }
            return (T)Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        internal static bool SameValue(object a, object b)
        {
            return Equals(a, b) || (a != null && b != null && Convert.ToString(a, CultureInfo.InvariantCulture) == Convert.ToString(b, CultureInfo.InvariantCulture));
        }

        // The caller's attributes, with their "class" appended to the control's own classes.
        internal static Dictionary<string, object> Attributes(string ownClass, params IEnumerable<KeyValuePair<string, object>>[] sources)
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            string css = ownClass;
            foreach (var source in sources)
            {
                if (source == null)
                {
                    continue;
                }
                foreach (var pair in source)
                {
                    if (pair.Key == "class")
                    {
                        css = (css + " " + pair.Value).Trim();
                    }
                    else
                    {
                        result[pair.Key] = pair.Value;
                    }
                }
            }
            result["class"] = css;
            return result;
        }

        internal static bool Has(IEnumerable<KeyValuePair<string, object>> attributes, string name)
        {
            if (attributes != null)
            {
                foreach (var pair in attributes)
                {
                    if (pair.Key == name)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        // Tells a surrounding EditForm that the field behind the bound expression changed.
        internal static void NotifyChanged<T>(EditContext context, Expression<Func<T>> expression)
        {
            if (context != null && expression != null)
            {
                context.NotifyFieldChanged(FieldIdentifier.Create(expression));
            }
        }

        internal static DateTime? ToDate(object value)
        {
            return value is DateTime date ? date : (DateTime?)null;
        }

        internal static T FromDate<T>(DateTime? value)
        {
            return value.HasValue ? (T)(object)value.Value : default;
        }

        internal static IEnumerable<object> Items(object value)
        {
            if (value is IEnumerable list && !(value is string))
            {
                foreach (object item in list)
                {
                    yield return item;
                }
            }
        }
    }

    // Renders its content in a later step than the components placed before it, so settings
    // components declared inside a control are up to date when the control's body is drawn.
    // (Public only because Razor markup finds public components alone.)
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class LateContent : ComponentBase
    {
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddContent(0, ChildContent);
        }
    }

    // Settings components declared inside a control hand themselves to it through this.
    internal interface IChildHost
    {
        void Register(object part);
    }
}
