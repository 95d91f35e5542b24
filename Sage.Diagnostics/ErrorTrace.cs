using System.Diagnostics;

namespace Sage.Diagnostics
{
    /// <summary>
    /// Writes error messages to the trace output, so that a caller can report a failure it has
    /// already handled.
    /// </summary>
    public class ErrorTrace
    {
        /// <summary>
        /// Writes the message to the trace output, preceded by its source when one is given.
        /// </summary>
        /// <param name="source">The object reporting the error; may be null.</param>
        /// <param name="message">The error message.</param>
        public static void WriteLine(object source, string message)
        {
            if (source != null)
            {
                Trace.WriteLine(message, source.ToString());
            }
            else
            {
                Trace.WriteLine(message);
            }
        }
    }
}
