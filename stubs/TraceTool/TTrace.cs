// Stand-in for the TraceTool tracing library: the trace entry point. Traces go to the
// System.Diagnostics trace listeners.
namespace TraceTool
{
    public static class TTrace
    {
        private static readonly TraceToSend m_Debug = new TraceToSend("Debug");

        public static TraceToSend Debug
        {
            get { return m_Debug; }
        }

        private static readonly TraceToSend m_Warning = new TraceToSend("Warning");
        private static readonly TraceToSend m_Error = new TraceToSend("Error");

        public static TraceToSend Warning
        {
            get { return m_Warning; }
        }

        public static TraceToSend Error
        {
            get { return m_Error; }
        }
    }
}
