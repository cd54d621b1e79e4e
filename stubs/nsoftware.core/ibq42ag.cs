// Stand-in for the absent engine's owner interface of the address component (nsoftware.core); the
// address component has no events.
namespace nsoftware.core
{
  internal interface ibq42ag
  {
  }
}
