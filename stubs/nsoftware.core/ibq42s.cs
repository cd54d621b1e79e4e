// Stand-in for the absent engine's event sink of the merchant-service component (nsoftware.core):
// the common events plus the secure-connection ones.
namespace nsoftware.core
{
  internal interface ibq42s : ibq42ao, ibq42e8
  {
  }
}
