// Stand-in for the Address component's exception (absent from the bought-in component's files): an
// engine error as the component reports it.
using nsoftware.core;

namespace nsoftware.IBizQB
{
  public class IBizQBAddressException : IBizQBException
  {
    internal IBizQBAddressException(ibq42ea e) : base(e) { }
  }
}
