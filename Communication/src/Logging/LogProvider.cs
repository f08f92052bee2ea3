/*
 * For<T> returns a new ConsoleLog per call, named by the type's short name; the extension methods
 * wrap a fixed message in a lambda and hand it with its arguments to Log, which formats and writes
 * at once.
 */
using System;

namespace Communication.Logging
{
    using System.Diagnostics.CodeAnalysis;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Gives each class a log that writes its entries to the console's error stream: level, type
    /// name, the message with its {named} placeholders filled by the arguments in order, then the
    /// exception.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleType", Justification = "Reviewed. Suppression is OK here.")]
    internal static class LogProvider
    {
        internal static ILog For<T>()
        {
            return new ConsoleLog(typeof(T).Name);
        }

        private class ConsoleLog : ILog
        {
            /// <summary>
            /// Matches any brace pair with no braces inside, so {Id} and {0} alike are filled by
            /// position, not by name.
            /// </summary>
            private static readonly Regex Placeholder = new Regex(@"\{[^{}]*\}");
            private readonly string name;

            public ConsoleLog(string name)
            {
                this.name = name;
            }

            public bool Log(LogLevel logLevel, Func<string> messageFunc, Exception exception = null, params object[] formatParameters)
            {
                var index = 0;
                // index advances only when an argument is used; once they run out, later
                // placeholders stay as written and extra arguments are dropped: "{a} of {b}" with
                // only 5 gives "5 of {b}".
                var message = Placeholder.Replace(messageFunc(), m => index < formatParameters.Length ? Convert.ToString(formatParameters[index++]) : m.Value);
                Console.Error.WriteLine($"{logLevel} {name}: {message}" + (exception != null ? Environment.NewLine + exception : ""));
                // No level is filtered out, and true is returned every time.
                return true;
            }
        }
    }

    internal static class LogExtensions
    {
        internal static void Debug(this ILog logger, string message, params object[] args)
        {
            logger.Log(LogLevel.Debug, () => message, null, args);
        }

        internal static void Error(this ILog logger, string message, params object[] args)
        {
            logger.Log(LogLevel.Error, () => message, null, args);
        }

        internal static void Error(this ILog logger, Exception exception, string message, params object[] args)
        {
            logger.Log(LogLevel.Error, () => message, exception, args);
        }
    }
}
