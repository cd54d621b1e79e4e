// Stand-in for the absent engine's event sink of the lists component (nsoftware.core).
namespace nsoftware.core
{
  internal interface ibq42c : ibq42ao
  {
  }
}
