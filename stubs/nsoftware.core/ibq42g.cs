// Stand-in for the absent engine of the lists component (nsoftware.core). The object's values and custom
// fields are kept as given. Adding, reading, updating and deleting objects, and the web export, need
// QuickBooks, which cannot run here, so they fail the way opening the connection does; no request
// aggregate is built and no object is ever read (RefId stays empty).
using nsoftware.core.j2cs;

namespace nsoftware.core
{
  internal class ibq42g : ibq42ep
  {
    internal ibq42g(object owner, ibq42c events) { }

    internal bool j() { return Bool("IsActive", true); }
    internal void b(bool value) { Put("IsActive", value); }
    internal bool g() { return Bool("IsTaxable", false); }
    internal void a(bool value) { Put("IsTaxable", value); }
    internal int i() { return Int("ListType"); }
    internal void b(int value) { Put("ListType", value); }
    internal ibq42k n() { return Str("ParentId"); }
    internal void j(ibq42k value) { Put("ParentId", value); }
    internal ibq42k l() { return Str("ParentName"); }
    internal void g(ibq42k value) { Put("ParentName", value); }
    internal ibq42k k() { return Str("PayrollAccountId"); }
    internal void k(ibq42k value) { Put("PayrollAccountId", value); }
    internal ibq42k b() { return Str("PayrollAccountName"); }
    internal void d(ibq42k value) { Put("PayrollAccountName", value); }
    internal ibq42k c() { return Str("PayrollWageType"); }
    internal void i(ibq42k value) { Put("PayrollWageType", value); }
    internal ibq42k bc() { return Str("QBResponseAggregate"); }
    internal void di(ibq42k value) { Put("QBResponseAggregate", value); }
    internal ibq42k e() { return Str("QBName"); }
    internal void a(ibq42k value) { Put("QBName", value); }
    internal ibq42k d() { return Str("SalesRepEntityId"); }
    internal void h(ibq42k value) { Put("SalesRepEntityId", value); }
    internal ibq42k f() { return Str("SalesRepEntityName"); }
    internal void e(ibq42k value) { Put("SalesRepEntityName", value); }
    internal ibq42k a() { return Str("TaxCodeDescription"); }
    internal void f(ibq42k value) { Put("TaxCodeDescription", value); }

    // QBAddRequestAggregate, QBUpdateRequestAggregate and RefId.
    internal ibq42k a0() { return ibq42k.a(""); }
    internal ibq42k a5() { return ibq42k.a(""); }
    internal ibq42k m() { return ibq42k.a(""); }

    // GetCustomField and SetCustomField.
    internal ibq42k al(ibq42k fieldName) { return Str("CustomField." + ibq42k.a(fieldName)); }
    internal void b(ibq42k fieldName, ibq42k fieldValue) { Put("CustomField." + ibq42k.a(fieldName), fieldValue); }

    // Add, Delete, Get, GetByName, Update and WebExport.
    internal void ai() { throw NoHost(); }
    internal void bg() { throw NoHost(); }
    internal void b(ibq42k id) { throw NoHost(); }
    internal void c(ibq42k fullName) { throw NoHost(); }
    internal void aj() { throw NoHost(); }
    internal void a8() { throw NoHost(); }

    // AXMImport and AXMExport.
    internal void am(ibq42k xmlData) { throw Error(NotProvided, "AXM import is not provided by this stand-in engine."); }
    internal ibq42k ae() { throw Error(NotProvided, "AXM export is not provided by this stand-in engine."); }

    // Reset: every value and custom field goes back to its default.
    internal void dh() { values.Clear(); }
  }
}
