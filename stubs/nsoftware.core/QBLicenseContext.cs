// Stand-in for the absent engine's licence context for web hosts under the name the employee component
// uses (nsoftware.core); it is the same context as ibq42co.
namespace nsoftware.core
{
  internal class QBLicenseContext : ibq42co
  {
  }
}
