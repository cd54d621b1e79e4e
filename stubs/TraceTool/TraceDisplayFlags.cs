// Stand-in for the TraceTool tracing library: how much of an object SendObject shows.
using System;

namespace TraceTool
{
    [Flags]
    public enum TraceDisplayFlags
    {
        ShowNothing = 0,
        ShowFields = 1
    }
}
