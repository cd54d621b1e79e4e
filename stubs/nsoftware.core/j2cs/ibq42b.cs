// Stand-in for the component engine's property table (runtime part of the absent nsoftware.core engine).
namespace nsoftware.core.j2cs
{
  internal class ibq42b : System.Collections.Hashtable
  {
  }
}
