// Stand-in for the maker's library: releases a stored element reference by resetting it.
namespace Syncfusion.Blazor
{
    using Microsoft.AspNetCore.Components;

    public static class ElementReferenceExtensions
    {
        public static void DisposeProperty(ref ElementReference element)
        {
            element = default;
        }

        public static void DisposeProperty(ref ElementReference? element)
        {
            element = null;
        }
    }
}
