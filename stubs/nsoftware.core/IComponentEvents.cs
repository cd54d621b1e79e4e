// Stand-in for the absent engine's event sink under its readable name (nsoftware.core), as the
// employee component implements it.
namespace nsoftware.core
{
  internal interface IComponentEvents
  {
    void FireError(int errorCode, string description);
    void FireStatus(string message);
    void FireWarning(int code, string description);
  }
}
