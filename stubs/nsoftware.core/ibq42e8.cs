// Stand-in for the absent engine's secure-connection event sink (nsoftware.core): server certificate
// check (ck) and SSL status (cj).
using nsoftware.core.j2cs;

namespace nsoftware.core
{
  internal interface ibq42e8
  {
    void ck(byte[] certEncoded, ibq42k certSubject, ibq42k certIssuer, ibq42k status, bool[] accept);
    void cj(ibq42k message);
  }
}
