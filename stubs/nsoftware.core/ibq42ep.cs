// Stand-in for the absent engine's connection to the QuickBooks host program (nsoftware.core).
// QuickBooks cannot run here, so opening a connection, and every request that needs one, fails with a
// plain error; the connection settings are kept as given.
using nsoftware.core.j2cs;

namespace nsoftware.core
{
  internal abstract class ibq42ep : EngineBase
  {
    private string connectionString = "";
    private int connectionMode;
    private string requestId = "";
    private string xmlVersion = "3.0";

    internal ibq42k bx() { return ibq42k.a(connectionString); }
    internal void au(ibq42k value) { connectionString = ibq42k.a(value) ?? ""; }
    internal int b6() { return connectionMode; }
    internal void an(int value) { connectionMode = value; }
    internal ibq42k bu() { return ibq42k.a(requestId); }
    internal void at(ibq42k value) { requestId = ibq42k.a(value) ?? ""; }
    internal ibq42k b0() { return ibq42k.a(xmlVersion); }
    internal void ak(ibq42k value) { xmlVersion = ibq42k.a(value) ?? ""; }

    // No company file is ever open.
    internal ibq42k bw() { return ibq42k.a(""); }

    // Open.
    internal void b2() { throw NoHost(); }

    // Close: nothing is open.
    internal void b3() { }

    // CheckRequestStatus.
    internal ibq42k ar(ibq42k requestId) { throw NoHost(); }

    protected static ibq42ea NoHost()
    {
      return Error(HostUnavailable, "QuickBooks is not available on this machine; no connection to it can be opened.");
    }
  }
}
