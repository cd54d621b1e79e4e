// Stand-in for the absent engine's licence context for web hosts (nsoftware.core). The real one loads a
// licence file; there is none here, so it holds no saved key.
using System.ComponentModel;

namespace nsoftware.core
{
  internal class ibq42co : LicenseContext
  {
  }
}
