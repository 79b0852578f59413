// Stand-in for the maker's library: helpers the components share — raising event callbacks,
// two-way binding updates, change dictionaries, CSS classes and units, ids, value equality, and
// script calls that tolerate a page without script.
namespace Syncfusion.Blazor.Internal
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.JSInterop;

    public static class SfBaseUtils
    {
        /// <summary>Invokes the (possibly null) EventCallback&lt;T&gt; with args and waits for it.</summary>
        public static async Task InvokeEvent<T>(object eventCallback, T args)
        {
            switch (eventCallback)
            {
                case null:
                    return;
                case EventCallback<T> callback:
                    if (callback.HasDelegate)
                    {
                        await callback.InvokeAsync(args).ConfigureAwait(true);
                    }

                    return;
                case EventCallback plain:
                    if (plain.HasDelegate)
                    {
                        await plain.InvokeAsync(args).ConfigureAwait(true);
                    }

                    return;
                case Action<T> action:
                    action(args);
                    return;
                case Func<T, Task> func:
                    await func(args).ConfigureAwait(true);
                    return;
            }

            // An EventCallback of a base type of T.
            Type type = eventCallback.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(EventCallback<>)
                && (bool)type.GetProperty(nameof(EventCallback.HasDelegate)).GetValue(eventCallback))
            {
                Task task = (Task)type.GetMethod(nameof(EventCallback.InvokeAsync), new[] { type.GetGenericArguments()[0] }).Invoke(eventCallback, new object[] { args });
                await task.ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Raises valueChanged when the value changed and, given an edit context and the value's
        /// expression, tells the context the field changed. Returns the new value.
        /// </summary>
        public static async Task<T> UpdateProperty<T>(T newValue, T oldValue, EventCallback<T> valueChanged, EditContext editContext = null, Expression<Func<T>> valueExpression = null)
        {
            if (!Equals(newValue, oldValue))
            {
                if (valueChanged.HasDelegate)
                {
                    await valueChanged.InvokeAsync(newValue).ConfigureAwait(true);
                }

                if (editContext != null && valueExpression != null)
                {
                    editContext.NotifyFieldChanged(FieldIdentifier.Create(valueExpression));
                }
            }

            return newValue;
        }

        public static void UpdateDictionary(string key, object value, Dictionary<string, object> dictionary)
        {
            if (dictionary != null && key != null)
            {
                dictionary[key] = value;
            }
        }

        /// <summary>Appends the class unless the list already holds it.</summary>
        public static string AddClass(string classList, string className)
        {
            if (string.IsNullOrWhiteSpace(className))
            {
                return classList;
            }

            if (string.IsNullOrWhiteSpace(classList))
            {
                return className.Trim();
            }

            string[] classes = classList.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            return classes.Contains(className.Trim()) ? classList : classList.TrimEnd() + " " + className.Trim();
        }

        /// <summary>"100" becomes "100px"; values with a unit, "auto" and empty values stay as they are.</summary>
        public static string FormatUnit(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return string.Empty;
            }

            value = value.Trim();
            return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out _) ? value + "px" : value;
        }

        public static string GenerateID(string prefix)
        {
            return prefix + "-" + Guid.NewGuid().ToString();
        }

        /// <summary>Null-safe value equality; sequences (other than strings) compare item by item.</summary>
        public static new bool Equals(object first, object second)
        {
            if (ReferenceEquals(first, second))
            {
                return true;
            }

            if (first == null || second == null)
            {
                return false;
            }

            if (first is IEnumerable firstItems && second is IEnumerable secondItems && first is not string && second is not string)
            {
                return firstItems.Cast<object>().SequenceEqual(secondItems.Cast<object>(), EqualityComparer<object>.Create((a, b) => Equals(a, b), a => a?.GetHashCode() ?? 0));
            }

            return first.Equals(second);
        }

        /// <summary>Calls the browser function; returns default when no script answers.</summary>
        public static async Task<T> InvokeMethod<T>(IJSRuntime jsRuntime, string methodName, object[] args)
        {
            if (jsRuntime == null)
            {
                return default;
            }

            try
            {
                return await jsRuntime.InvokeAsync<T>(methodName, args).ConfigureAwait(true);
            }
            catch (Exception ex) when (IsUnavailableScript(ex))
            {
                return default;
            }
        }

        /// <summary>The failures of a script call on a page without script (prerender, tests, closed circuit).</summary>
        internal static bool IsUnavailableScript(Exception ex)
        {
            return ex is JSException || ex is InvalidOperationException || ex is JSDisconnectedException || ex is TaskCanceledException;
        }
    }
}
