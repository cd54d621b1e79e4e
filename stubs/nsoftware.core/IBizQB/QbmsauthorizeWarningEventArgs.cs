// Stand-in for the Qbmsauthorize component's Warning event data (absent from the bought-in component's files).
namespace nsoftware.IBizQB
{
  public class QbmsauthorizeWarningEventArgs : System.EventArgs
  {
    internal int _Code;
    internal string _Description;
    public int Code { get { return _Code; } }
    public string Description { get { return _Description; } }
  }
}
