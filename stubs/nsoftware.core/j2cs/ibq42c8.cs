// Stand-in for the component engine's text-to-bytes helper (runtime part of the absent nsoftware.core engine).
namespace nsoftware.core.j2cs
{
  internal static class ibq42c8
  {
    internal static byte[] b(ibq42k value) { return System.Text.Encoding.UTF8.GetBytes(ibq42k.a(value) ?? ""); }
  }
}
