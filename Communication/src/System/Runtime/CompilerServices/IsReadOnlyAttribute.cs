/*
 * Declares the compiler's IsReadOnlyAttribute internally, hidden from editor member lists.
 */
using System.ComponentModel;

// ReSharper disable once CheckNamespace
namespace System.Runtime.CompilerServices
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class IsReadOnlyAttribute : Attribute { }
}
