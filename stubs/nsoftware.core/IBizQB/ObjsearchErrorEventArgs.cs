// Stand-in for the Objsearch component's Error event data (absent from the bought-in component's files).
namespace nsoftware.IBizQB
{
  public class ObjsearchErrorEventArgs : System.EventArgs
  {
    internal int _ErrorCode;
    internal string _Description;
    public int ErrorCode { get { return _ErrorCode; } }
    public string Description { get { return _Description; } }
  }
}
