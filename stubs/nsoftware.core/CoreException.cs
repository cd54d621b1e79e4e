// Stand-in for the absent component engine's error type (nsoftware.core). The wrappers catch it under
// this name and as ibq42ea, which derives from it, so one catch sees every engine error.
using System;

namespace nsoftware.core
{
  internal class CoreException : Exception
  {
    private readonly int code;

    internal CoreException(int code, string message) : base(message) { this.code = code; }

    // Wraps an exception thrown by an event handler.
    internal CoreException(Exception inner) : base(inner.Message, inner) { }

    internal virtual int Code { get { return code; } }
  }
}
