using System.Collections.Generic;
using System.Diagnostics;

namespace NortaZo.TC.Globals
{
    /// <summary>
    /// The TotalControl log: every entry goes to the trace listeners of the process.
    /// </summary>
    public static class TCLogger
    {
        public static void Write(string message, string category, int priority, int eventId, TraceEventType severity, string title)
        {
            Write(message, category, priority, eventId, severity, title, null);
        }

        public static void Write(string message, string category, int priority, int eventId, TraceEventType severity, string title, IDictionary<string, object> properties)
        {
            Trace.WriteLine(severity + " [" + title + "] " + message, category);
        }
    }
}
