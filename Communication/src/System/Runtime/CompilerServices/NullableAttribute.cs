/*
 * Declares the compiler's NullableAttribute internally; it records nullability as bytes.
 */
using System;
using System.ComponentModel;

// ReSharper disable once CheckNamespace
namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event |
                    AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.GenericParameter,
        AllowMultiple = false,
        Inherited = false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed partial class NullableAttribute : Attribute
    {
        /// <summary>
        /// Holds one byte per type position; the C# compiler writes 0 for oblivious, 1 for not-null
        /// and 2 for nullable.
        /// </summary>
        public readonly byte[] NullableFlags;

        public NullableAttribute(byte b) => NullableFlags = new[] { b };

        /// <summary>
        /// Keeps the passed array itself rather than a copy.
        /// </summary>
        public NullableAttribute(byte[] b) => NullableFlags = b;
    }
}
