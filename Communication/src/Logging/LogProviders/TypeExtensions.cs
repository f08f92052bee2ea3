/*
 * Thin extension wrappers that pass constructor and method lookups by parameter types straight to
 * Type's own reflection calls.
 */
namespace Communication.Logging.LogProviders
{
    using System;
    using System.Reflection;

    internal static class TypeExtensions
    {
        internal static ConstructorInfo GetConstructorPortable(this Type type, params Type[] types)
        {
            return type.GetConstructor(types);
        }

        internal static MethodInfo GetMethod(this Type type, string name, params Type[] types)
        {
            return type.GetMethod(name, types);
        }
    }
}
