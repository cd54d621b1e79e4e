// Stand-in for the Qbmsauthorize component's SSLCertStoreTypes enum from the absent engine part of the bought-in component.
// The wrapper only converts it to and from the engine's int; no member name is used anywhere, so none
// is invented here.
namespace nsoftware.IBizQB
{
  public enum QbmsauthorizeSSLCertStoreTypes
  {
  }
}
