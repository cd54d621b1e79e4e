// Stand-in for the absent engine's secure-connection settings (nsoftware.core): certificate and store
// values are kept as given; no connection is ever made, so there is no server certificate.
using nsoftware.core.j2cs;

namespace nsoftware.core
{
  internal abstract class ibq42ek : EngineBase
  {
    internal byte[] ce() { return Bytes("SSLAcceptServerCert"); }
    internal void f(byte[] value) { Put("SSLAcceptServerCert", value); }
    internal void c(byte[] value, int offset, int length) { Put("SSLAcceptServerCert", Slice(value, offset, length)); }
    internal byte[] cj() { return Bytes("SSLCertEncoded"); }
    internal void d(byte[] value) { Put("SSLCertEncoded", value); }
    internal void a(byte[] value, int offset, int length) { Put("SSLCertEncoded", Slice(value, offset, length)); }
    internal byte[] bk() { return Bytes("SSLCertStore"); }
    internal void bj(byte[] value) { Put("SSLCertStore", value); }
    internal void b(byte[] value, int offset, int length) { Put("SSLCertStore", Slice(value, offset, length)); }
    internal ibq42k bl() { return Str("SSLCertStorePassword"); }
    internal void bh(ibq42k value) { Put("SSLCertStorePassword", value); }
    internal int bm() { return Int("SSLCertStoreType"); }
    internal void l(int value) { Put("SSLCertStoreType", value); }
    internal ibq42k bo() { return Str("SSLCertSubject"); }
    internal void bn(ibq42k value) { Put("SSLCertSubject", value); }
    internal byte[] cr() { return new byte[0]; }
    internal ibq42k cn() { return ibq42k.a(""); }
  }
}
