// Stand-in for the absent engine's event sink of the object search component (nsoftware.core).
namespace nsoftware.core
{
  internal interface ibq42x : ibq42ao
  {
  }
}
