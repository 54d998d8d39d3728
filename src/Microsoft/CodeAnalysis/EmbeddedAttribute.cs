/*
 * Empty marker attribute, internal and sealed, in the Microsoft.CodeAnalysis namespace.
 */
using System;

namespace Microsoft.CodeAnalysis
{
    internal sealed class EmbeddedAttribute : Attribute { }
}
