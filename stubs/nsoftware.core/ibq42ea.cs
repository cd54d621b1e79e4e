// Stand-in for the absent component engine's error type under its engine name (nsoftware.core).
// ef holds the code and b the message; c7() gives the message, and subclasses (CertificateError,
// XMLParserError) fill b for the codes they know.
using System;
using nsoftware.core.j2cs;

namespace nsoftware.core
{
  internal class ibq42ea : CoreException
  {
    internal int ef;
    internal ibq42k b;

    internal ibq42ea(int code, ibq42k message) : base(code, null)
    {
      ef = code;
      b = message;
    }

    internal ibq42ea(Exception inner) : base(inner)
    {
      b = ibq42k.a(inner.Message);
    }

    public virtual ibq42k c7()
    {
      return b;
    }

    internal override int Code { get { return ef; } }

    public override string Message
    {
      get { return ibq42k.a(c7()) ?? ("Error " + ef + "."); }
    }
  }
}
