// Stand-in for the Employee component's exception (absent from the bought-in component's files): an
// engine error as the component reports it.
using nsoftware.core;

namespace nsoftware.IBizQB
{
  public class IBizQBEmployeeException : IBizQBException
  {
    internal IBizQBEmployeeException(CoreException e) : base(e) { }
  }
}
