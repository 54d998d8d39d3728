/*
 * Empty marker attribute, internal and sealed, in System.Runtime.CompilerServices.
 */
using System;

namespace System.Runtime.CompilerServices
{
    internal sealed class IsReadOnlyAttribute : Attribute { }
}
