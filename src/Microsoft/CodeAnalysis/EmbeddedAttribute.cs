/*
 * Declares an empty sealed attribute, internal to this assembly, carrying no data.
 */
namespace Microsoft.CodeAnalysis
{
    using System;

    internal sealed class EmbeddedAttribute : Attribute
    {

    }
}
