// Stand-in for the absent engine's component base (nsoftware.core) that CoreComponent derives from:
// it keeps the component id and the engine-side object.
namespace nsoftware.core
{
  internal class CoreComponentBase
  {
    internal readonly int Id;
    internal readonly nsoftware.core.j2cs.CoreComponent Impl;

    internal CoreComponentBase(int id, nsoftware.core.j2cs.CoreComponent impl)
    {
      Id = id;
      Impl = impl;
    }
  }
}
