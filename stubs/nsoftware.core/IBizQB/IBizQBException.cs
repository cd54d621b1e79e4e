// Stand-in for the base exception of the bought-in QuickBooks component (absent from its files). An
// engine error becomes one with the engine's message.
using System;
using System.Runtime.Serialization;
using nsoftware.core;

namespace nsoftware.IBizQB
{
  [Serializable]
  public class IBizQBException : Exception
  {
    public IBizQBException() { }

    public IBizQBException(string msg) : base(msg) { }

    public IBizQBException(string msg, Exception e) : base(msg, e) { }

    protected IBizQBException(SerializationInfo info, StreamingContext context) : base(info, context) { }

    internal IBizQBException(CoreException e) : base(e.Message, e) { }
  }
}
