/*
 * Supplies message text for XML parser error codes, building it on first request and keeping it
 * for later calls.
 */
using nsoftware.core.j2cs;

namespace nsoftware.core
{
internal class XMLParserError : ibq42ea
{
  /// <summary>
  /// No message is passed to the base, so c7 builds one from the code when it is first asked for.
  /// </summary>
  internal XMLParserError(int code) : base(code, (ibq42k)null)
  {
  }

  public override ibq42k c7()
  {
    // The message is built only once; later calls return the stored text.
    if (this.b == null)
    {
      switch (this.ef)
      {
        case 10201:
          this.b = ibq42k.a("Unbalanced element tag.");
          // After 10201 gets the unbalanced-tag message, the stored code becomes 201, so later
          // reads of ef see 201.
          this.ef = 201;
          break;
        case 202:
          this.b = ibq42k.a("Unknown element prefix (can't find namespace).");
          break;
        case 203:
          this.b = ibq42k.a("Unknown attribute prefix (can't find namespace).");
          break;
        case 204:
          this.b = ibq42k.a("Invalid XML markup.");
          break;
        case 205:
          this.b = ibq42k.a("Invalid end state for parser..");
          break;
        case 206:
          this.b = ibq42k.a("Document contains unbalanced elements.");
          break;
        case 207:
          this.b = ibq42k.a("Invalid XPath.");
          break;
        case 208:
          this.b = ibq42k.a("No such child.");
          break;
        case 209:
          this.b = ibq42k.a("Top element does not match start of path.");
          break;
        case 210:
          this.b = ibq42k.a("DOM tree unavailable (set BuildDOM to true and reparse).");
          break;
        default:
          // Any other code, including 201 itself, goes to the base class lookup.
          base.c7();
          break;
      }
    }
    return this.b;
  }
}

}
