// Stand-in for the absent engine's event sink (nsoftware.core): the component receives its Error
// (b), Status (a(message)) and Warning (a(code, description)) events through it.
using nsoftware.core.j2cs;

namespace nsoftware.core
{
  internal interface ibq42ao
  {
    void b(int errorCode, ibq42k description);
    void a(ibq42k message);
    void a(int code, ibq42k description);
  }
}
