using System;
using System.Diagnostics;

namespace PWUtil5
{
    /// <summary>
    /// The frame's tracing of method entry and exit, and its report of caught exceptions.
    /// </summary>
    public static class PWDebug
    {
        public static void TraceIn()
        {
            Trace.WriteLine("-> " + Caller());
        }

        public static void TraceOut()
        {
            Trace.WriteLine("<- " + Caller());
        }

        public static void ShowException(Exception exc)
        {
            Trace.WriteLine(exc.ToString());
            Console.Error.WriteLine("{0}: {1}", Caller(), exc.Message);
        }

        private static string Caller()
        {
            var method = new StackFrame(2).GetMethod();
            return method.DeclaringType.FullName + "." + method.Name;
        }
    }
}
