using System;

namespace Communication.Logging
{
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Represents a way to write to the log
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleType", Justification = "Reviewed. Suppression is OK here.")]
    public delegate bool Logger(LogLevel logLevel, Func<string> messageFunc, Exception exception = null, params object[] formatParameters);
}
