// Stand-in for the Qbmsauthorize component's exception (absent from the bought-in component's files): an
// engine error as the component reports it.
using nsoftware.core;

namespace nsoftware.IBizQB
{
  public class IBizQBQbmsauthorizeException : IBizQBException
  {
    internal IBizQBQbmsauthorizeException(ibq42ea e) : base(e) { }
  }
}
