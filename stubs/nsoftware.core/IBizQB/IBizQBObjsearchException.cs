// Stand-in for the Objsearch component's exception (absent from the bought-in component's files): an
// engine error as the component reports it.
using nsoftware.core;

namespace nsoftware.IBizQB
{
  public class IBizQBObjsearchException : IBizQBException
  {
    internal IBizQBObjsearchException(ibq42ea e) : base(e) { }
  }
}
