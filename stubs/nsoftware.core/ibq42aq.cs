// Stand-in for the absent engine of the address component (nsoftware.core). The address lines, city,
// state, postal code and country are kept as given; the aggregate is built from them as
// <Addr1>..</Addr1>..<Addr4>..</Addr4><City>..</City><State>..</State><PostalCode>..</PostalCode><Country>..</Country>
// (the form the program's QuickBooks designer values use), and setting the aggregate reads the fields back out.
using System.Security;
using System.Xml;
using nsoftware.core.j2cs;

namespace nsoftware.core
{
  internal class ibq42aq : EngineBase
  {
    private static readonly string[] Elements = { "Addr1", "Addr2", "Addr3", "Addr4", "City", "State", "PostalCode", "Country" };

    internal ibq42aq(object owner, ibq42ag events) { }

    // Aggregate.
    internal ibq42k h()
    {
      var text = new System.Text.StringBuilder();
      foreach (string element in Elements) {
        text.Append('<').Append(element).Append('>').Append(SecurityElement.Escape(ibq42k.a(Str(element))))
            .Append("</").Append(element).Append('>');
      }
      return ibq42k.a(text.ToString());
    }

    internal void d(ibq42k value)
    {
      var fields = new System.Collections.Generic.Dictionary<string, string>();
      try {
        var doc = new XmlDocument();
        doc.LoadXml("<Address>" + ibq42k.a(value) + "</Address>");
        foreach (XmlNode node in doc.DocumentElement.ChildNodes) {
          if (node is XmlElement element && System.Array.IndexOf(Elements, element.Name) >= 0) {
            fields[element.Name] = element.InnerText;
          }
        }
      } catch (XmlException e) {
        throw new ibq42ea(e);
      }
      foreach (string element in Elements) {
        Put(element, fields.TryGetValue(element, out string text) ? text : "");
      }
    }

    internal ibq42k n() { return Str("Addr1"); }
    internal void m(ibq42k value) { Put("Addr1", value); }
    internal ibq42k l() { return Str("Addr2"); }
    internal void h(ibq42k value) { Put("Addr2", value); }
    internal ibq42k m() { return Str("Addr3"); }
    internal void i(ibq42k value) { Put("Addr3", value); }
    internal ibq42k p() { return Str("Addr4"); }
    internal void g(ibq42k value) { Put("Addr4", value); }
    internal ibq42k o() { return Str("City"); }
    internal void k(ibq42k value) { Put("City", value); }
    internal ibq42k j() { return Str("State"); }
    internal void e(ibq42k value) { Put("State", value); }
    internal ibq42k f() { return Str("PostalCode"); }
    internal void f(ibq42k value) { Put("PostalCode", value); }
    internal ibq42k i() { return Str("Country"); }
    internal void l(ibq42k value) { Put("Country", value); }

    // Config.
    internal ibq42k c(ibq42k configurationString) { return bk(configurationString); }

    // Dispose.
    internal void g() { Dispose(); }
  }
}
