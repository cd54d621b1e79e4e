// Stand-in for the component engine's byte/string conversion (runtime part of the absent nsoftware.core
// engine): one character per byte, so binary values such as certificates pass through a string unchanged.
namespace nsoftware.core.j2cs
{
  internal static class ibq42m
  {
    private static readonly System.Text.Encoding OneBytePerChar = System.Text.Encoding.GetEncoding(28591);

    internal static string a(byte[] value) { return value == null ? "" : OneBytePerChar.GetString(value); }

    internal static byte[] a(string value) { return value == null ? new byte[0] : OneBytePerChar.GetBytes(value); }
  }
}
