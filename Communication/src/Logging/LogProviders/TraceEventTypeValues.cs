/*
 * Resolves the System.Diagnostics.TraceEventType enum by reflection from the assembly that holds
 * Uri, and caches the integer values of five of its members.
 */
namespace Communication.Logging.LogProviders
{
    using System;

    internal static class TraceEventTypeValues
    {
        #region Fields

        internal static readonly Type Type = typeof(Uri).Assembly.GetType("System.Diagnostics.TraceEventType");
        internal static readonly int Verbose;
        internal static readonly int Information;
        internal static readonly int Warning;
        internal static readonly int Error;
        internal static readonly int Critical;

        #endregion

        static TraceEventTypeValues()
        {
            // When the enum is not found in that assembly, every level field keeps its default of
            // zero.
            if (Type == null)
            {
                return;
            }

            Verbose = (int)Enum.Parse(Type, "Verbose");
            Information = (int)Enum.Parse(Type, "Information");
            Warning = (int)Enum.Parse(Type, "Warning");
            Error = (int)Enum.Parse(Type, "Error");
            Critical = (int)Enum.Parse(Type, "Critical");
        }
    }
}
