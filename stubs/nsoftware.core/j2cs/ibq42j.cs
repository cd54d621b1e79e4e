// Stand-in for the component engine's hash table (runtime part of the absent nsoftware.core engine):
// a missing key reads as null.
namespace nsoftware.core.j2cs
{
  internal class ibq42j : System.Collections.Hashtable
  {
  }
}
