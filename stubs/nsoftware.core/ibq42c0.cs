// Stand-in for the absent engine's licence object (nsoftware.core): it only carries the key bytes it
// was built from; whether they are valid is for the licence check, which always refuses.
using System.ComponentModel;

namespace nsoftware.core
{
  internal class ibq42c0 : License
  {
    private readonly byte[] key;

    internal ibq42c0(byte[] key) { this.key = key; }

    public override string LicenseKey
    {
      get { return key == null ? null : nsoftware.core.j2cs.ibq42m.a(key); }
    }

    public override void Dispose() { }
  }
}
