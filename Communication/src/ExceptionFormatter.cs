/*
 * Renders an exception and its inner exceptions as one text report. A recursive local delegate
 * walks the chain, appending each exception's message, type, readable public properties and stack
 * trace to a shared StringBuilder. It then descends into InnerException with the entry number
 * raised by one.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Communication
{
    public class ExceptionFormatter
    {
        public static string FormatChain(Exception baseException)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            string delimiter = String.Join("", Enumerable.Repeat("*", 50));
            string nl = Environment.NewLine;

            // Assigned null first because the lambda calls itself, and C# needs the variable
            // definitely assigned before the lambda body can capture it.
            Action<Exception, int> FormatChainInner = null;

            FormatChainInner = (e, count) =>
            {
                // Reflection wrappers are skipped and their inner exception keeps the same number,
                // so the report starts at the real error.
                if (e is TargetInvocationException && e.InnerException != null)
                {
                    FormatChainInner(e.InnerException, count);
                    return;
                }

                if (count == 1)
                {
                    sb.AppendFormat("{0}{1}{2}", e.Message, nl, delimiter);
                }
                else
                {
                    // Later entries are headed by their position, such as "2)" before the second
                    // message.
                    sb.AppendFormat("{0}{1}{2}){3}{4}{5}", nl, nl, count, e.Message, nl, delimiter);
                }
                sb.AppendFormat("{0}Type: {1}", nl, e.GetType().FullName);

                foreach (var pi in e.GetType().GetTypeInfo().GetProperties())
                {
                    if (pi.Name != "InnerException" && pi.Name != "StackTrace" &&
                        pi.Name != "Message" && pi.Name != "Data" && pi.Name != "ClientConnectionId")
                    {
                        try
                        {
                            var value = pi.GetValue(e, null);
                            if (value != null)
                                sb.AppendFormat("{0}{1}: {2}", nl, pi.Name, value.ToString());
                        }
                        catch (Exception ex)
                        {
                            // A property getter that throws is reported by its error message, so
                            // one bad property does not stop the report.
                            sb.AppendFormat("{0}{1}: {2}", nl, pi.Name, ex.Message);
                        }
                    }
                }

                if (e.StackTrace != null)
                {
                    sb.AppendFormat("{0}{1}StackTrace:{2}{3}", nl, nl, nl, delimiter, nl);
                    sb.AppendFormat("{0}{1}", nl, e.StackTrace);
                }

                // Recursion ends at the first exception with no inner exception.
                if (e.InnerException != null)
                {
                    FormatChainInner(e.InnerException, count + 1);
                }
            };

            FormatChainInner(baseException, 1);

            return sb.ToString();
        }
    }
}
