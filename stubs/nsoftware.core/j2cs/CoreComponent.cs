// Stand-in for the engine-side object that nsoftware.core.CoreComponent wraps (runtime part of the absent
// nsoftware.core engine). Nothing in the wrappers calls a member of it.
namespace nsoftware.core.j2cs
{
  internal class CoreComponent
  {
  }
}
