// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Diagnostics;

namespace ZALDETIA.PKError
{
    /// <summary>
    /// Errors raised inside PK library code. In the normal mode they are recorded (trace) and
    /// reported as handled; in DIAG mode they are reported as not handled, so they surface.
    /// </summary>
    public static class clsPKError
    {
        public enum Modes
        {
            Normal,
            DIAG
        }

        public static Modes Mode { get; set; }

        /// <summary>The last error recorded.</summary>
        public static Exception LastError { get; private set; }

        public static bool HandleError(Exception Error)
        {
            LastError = Error;
            Trace.WriteLine(Error.ToString(), "PKError");
            return Mode != Modes.DIAG;
        }
    }
}
