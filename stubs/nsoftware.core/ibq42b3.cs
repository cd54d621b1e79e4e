// Stand-in for the absent engine of the object search component (nsoftware.core). The search criteria
// are kept as given; a search needs QuickBooks, which cannot run here, so Search and GetNextResults fail
// the way opening the connection does, and there are never any results.
using nsoftware.core.j2cs;

namespace nsoftware.core
{
  internal class ibq42b3 : ibq42ep
  {
    /// <summary>
    /// The owner and the event sink passed in are not kept, so this engine never raises the
    /// component's Error, Status or Warning events, unlike the real component, which reports
    /// through that sink.
    /// </summary>
    internal ibq42b3(object owner, ibq42x events) { }

    internal ibq42k x() { return Str("AccountName"); }
    internal void h(ibq42k value) { Put("AccountName", value); }
    internal int au() { return Int("ActiveStatus"); }
    internal void g(int value) { Put("ActiveStatus", value); }
    internal ibq42k @as() { return Str("EntityName"); }
    internal void i(ibq42k value) { Put("EntityName", value); }
    internal bool m() { return Bool("IncludeLineItems", true); }
    internal void b(bool value) { Put("IncludeLineItems", value); }
    internal bool z() { return Bool("IncludeLinkedTxns", false); }
    internal void a(bool value) { Put("IncludeLinkedTxns", value); }
    internal int aw() { return Int("ItemType"); }
    internal void f(int value) { Put("ItemType", value); }
    internal int ab() { return Int("MaxResults"); }
    internal void e(int value) { Put("MaxResults", value); }
    internal ibq42k ar() { return Str("ModifiedDateEnd"); }
    internal void q(ibq42k value) { Put("ModifiedDateEnd", value); }
    internal ibq42k az() { return Str("ModifiedDateStart"); }
    internal void v(ibq42k value) { Put("ModifiedDateStart", value); }
    internal ibq42k a0() { return Str("NameContains"); }
    internal void g(ibq42k value) { Put("NameContains", value); }
    internal ibq42k j() { return Str("NameEndsWith"); }
    internal void o(ibq42k value) { Put("NameEndsWith", value); }
    internal ibq42k ay() { return Str("NameRangeEnd"); }
    internal void j(ibq42k value) { Put("NameRangeEnd", value); }
    internal ibq42k a2() { return Str("NameRangeStart"); }
    internal void m(ibq42k value) { Put("NameRangeStart", value); }
    internal ibq42k av() { return Str("NameStartsWith"); }
    internal void f(ibq42k value) { Put("NameStartsWith", value); }
    internal int n() { return Int("PaidStatus"); }
    internal void k(int value) { Put("PaidStatus", value); }
    internal int u() { return Int("QueryType"); }
    internal void h(int value) { Put("QueryType", value); }
    internal ibq42k aa() { return Str("RefNumber"); }
    internal void n(ibq42k value) { Put("RefNumber", value); }
    internal ibq42k o() { return Str("RefNumberContains"); }
    internal void r(ibq42k value) { Put("RefNumberContains", value); }
    internal ibq42k ag() { return Str("RefNumberEndsWith"); }
    internal void w(ibq42k value) { Put("RefNumberEndsWith", value); }
    internal ibq42k s() { return Str("RefNumberRangeEnd"); }
    internal void x(ibq42k value) { Put("RefNumberRangeEnd", value); }
    internal ibq42k ap() { return Str("RefNumberRangeStart"); }
    internal void y(ibq42k value) { Put("RefNumberRangeStart", value); }
    internal ibq42k w() { return Str("RefNumberStartsWith"); }
    internal void t(ibq42k value) { Put("RefNumberStartsWith", value); }
    internal ibq42k y() { return Str("SpecialQueryType"); }
    internal void l(ibq42k value) { Put("SpecialQueryType", value); }
    internal int l() { return Int("TotalBalanceMaximum"); }
    internal void i(int value) { Put("TotalBalanceMaximum", value); }
    internal int ad() { return Int("TotalBalanceMinimum"); }
    internal void b(int value) { Put("TotalBalanceMinimum", value); }
    internal ibq42k k() { return Str("TransactionDateEnd"); }
    internal void e(ibq42k value) { Put("TransactionDateEnd", value); }
    internal ibq42k p() { return Str("TransactionDateStart"); }
    internal void k(ibq42k value) { Put("TransactionDateStart", value); }

    // ResultCount and RemainingResults: no search has returned anything.
    internal int t() { return 0; }
    internal int at() { return 0; }

    // ResultAggregate[index] and ResultId[index].
    internal ibq42k d(int index) { throw Error(IndexOutOfRange, "Index out of range: there are no results."); }
    internal ibq42k c(int index) { throw Error(IndexOutOfRange, "Index out of range: there are no results."); }

    // Search and GetNextResults.
    internal void ak() { throw NoHost(); }
    internal void q() { throw NoHost(); }

    // Reset: every criterion goes back to its default.
    internal void a1() { values.Clear(); }
  }
}
