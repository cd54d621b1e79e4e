// Stand-in for the Qbmsauthorize component's SSLStatus event data (absent from the bought-in component's files).
namespace nsoftware.IBizQB
{
  public class QbmsauthorizeSSLStatusEventArgs : System.EventArgs
  {
    internal string _Message;
    public string Message { get { return _Message; } }
  }
}
