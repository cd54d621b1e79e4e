// Stand-in for the component engine's string type (runtime part of the absent nsoftware.core engine).
// It carries a .NET string; two values with the same text are equal, so they work as list and table keys.
namespace nsoftware.core.j2cs
{
  internal class ibq42k
  {
    private readonly string text;

    private ibq42k(string text) { this.text = text; }

    internal static ibq42k a(string value) { return value == null ? null : new ibq42k(value); }

    internal static string a(ibq42k value) { return value == null ? null : value.text; }

    // Qualified name: "prefix:local", or the local name alone when there is no prefix.
    internal static ibq42k a(ibq42k prefix, ibq42k localName)
    {
      string local = a(localName) ?? "";
      string p = a(prefix);
      return new ibq42k(string.IsNullOrEmpty(p) ? local : p + ":" + local);
    }

    public override bool Equals(object obj) { return obj is ibq42k other && other.text == text; }

    public override int GetHashCode() { return text.GetHashCode(); }

    public override string ToString() { return text; }
  }
}
