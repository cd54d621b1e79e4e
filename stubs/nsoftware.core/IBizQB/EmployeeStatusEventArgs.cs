// Stand-in for the Employee component's Status event data (absent from the bought-in component's files).
namespace nsoftware.IBizQB
{
  public class EmployeeStatusEventArgs : System.EventArgs
  {
    internal string _Message;
    public string Message { get { return _Message; } }
  }
}
