// Stand-in for the absent engine of the merchant-service (card payment) component (nsoftware.core).
// Card, transaction and response values are kept as given. The payment service is an outside online
// service that cannot be reached from here: every transaction fails with a plain error, sends nothing,
// and leaves the response values as they were; no request XML is built.
using nsoftware.core.j2cs;

namespace nsoftware.core
{
  internal class ibq42df : ibq42ek
  {
    /// <summary>
    /// The owner and the event sink passed in are not kept, so none of the component's events ever
    /// comes from this engine, unlike the real component, which reports through that sink while it
    /// works with the merchant service.
    /// </summary>
    internal ibq42df(object owner, ibq42s events) { }

    internal ibq42k ab() { return Str("ApplicationId"); }
    internal void x(ibq42k value) { Put("ApplicationId", value); }
    internal ibq42k p() { return Str("ApplicationLogin"); }
    internal void l(ibq42k value) { Put("ApplicationLogin", value); }
    internal ibq42k am() { return Str("ApplicationVersion"); }
    internal void aj(ibq42k value) { Put("ApplicationVersion", value); }
    internal ibq42k r() { return Str("CardExpMonth"); }
    internal void ao(ibq42k value) { Put("CardExpMonth", value); }
    internal ibq42k n() { return Str("CardExpYear"); }
    internal void ac(ibq42k value) { Put("CardExpYear", value); }
    internal ibq42k o() { return Str("CardNumber"); }
    internal void s(ibq42k value) { Put("CardNumber", value); }
    internal ibq42k an() { return Str("CardSecurityCode"); }
    internal void af(ibq42k value) { Put("CardSecurityCode", value); }
    internal ibq42k aa() { return Str("CommercialCardCode"); }
    internal void k(ibq42k value) { Put("CommercialCardCode", value); }
    internal ibq42k av() { return Str("ConnectionTicket"); }
    internal void ag(ibq42k value) { Put("ConnectionTicket", value); }
    internal bool ad() { return Bool("ECommerce", true); }
    internal void b(bool value) { Put("ECommerce", value); }
    internal ibq42k j() { return Str("InstallationId"); }
    internal void h(ibq42k value) { Put("InstallationId", value); }
    internal ibq42k i() { return Str("NameOnCard"); }
    internal void r(ibq42k value) { Put("NameOnCard", value); }
    internal ibq42k w() { return Str("PostalCode"); }
    internal void j(ibq42k value) { Put("PostalCode", value); }
    internal bool z() { return Bool("Recurring", false); }
    internal void a(bool value) { Put("Recurring", value); }
    internal ibq42k ao() { return Str("ResponseAuthCode"); }
    internal void y(ibq42k value) { Put("ResponseAuthCode", value); }
    internal ibq42k k() { return Str("ResponseAuthStamp"); }
    internal void am(ibq42k value) { Put("ResponseAuthStamp", value); }
    internal ibq42k ak() { return Str("ResponseAuthTime"); }
    internal void aa(ibq42k value) { Put("ResponseAuthTime", value); }
    internal ibq42k t() { return Str("ResponseAVSStreet"); }
    internal void ap(ibq42k value) { Put("ResponseAVSStreet", value); }
    internal ibq42k a1() { return Str("ResponseAVSZip"); }
    internal void m(ibq42k value) { Put("ResponseAVSZip", value); }
    internal ibq42k @as() { return Str("ResponseBatchId"); }
    internal void f(ibq42k value) { Put("ResponseBatchId", value); }
    internal ibq42k x() { return Str("ResponseCode"); }
    internal void v(ibq42k value) { Put("ResponseCode", value); }
    internal ibq42k ap() { return Str("ResponseCSCMatch"); }
    internal void i(ibq42k value) { Put("ResponseCSCMatch", value); }
    internal ibq42k v() { return Str("ResponseGroupingCode"); }
    internal void u(ibq42k value) { Put("ResponseGroupingCode", value); }
    internal ibq42k a0() { return Str("ResponseMerchantAccount"); }
    internal void ah(ibq42k value) { Put("ResponseMerchantAccount", value); }
    internal ibq42k l() { return Str("ResponseMessage"); }
    internal void z(ibq42k value) { Put("ResponseMessage", value); }
    internal ibq42k u() { return Str("ResponsePaymentStatus"); }
    internal void ae(ibq42k value) { Put("ResponsePaymentStatus", value); }
    internal ibq42k az() { return Str("ResponseTransactionId"); }
    internal void an(ibq42k value) { Put("ResponseTransactionId", value); }
    internal ibq42k q() { return Str("SalesTaxAmount"); }
    internal void o(ibq42k value) { Put("SalesTaxAmount", value); }
    internal ibq42k au() { return Str("SessionTicket"); }
    internal void q(ibq42k value) { Put("SessionTicket", value); }
    internal ibq42k ay() { return Str("StreetAddress"); }
    internal void al(ibq42k value) { Put("StreetAddress", value); }
    internal ibq42k aw() { return Str("TransactionAmount"); }
    internal void n(ibq42k value) { Put("TransactionAmount", value); }

    // AuthorizeCard, CaptureTransaction, ChargeCard, RefundTransaction, VoiceAuthorization, VoidTransaction.
    internal void at() { throw NoService(); }
    internal void a(ibq42k transactionId, ibq42k amount) { throw NoService(); }
    internal void s() { throw NoService(); }
    internal void ar() { throw NoService(); }
    internal void t(ibq42k voiceAuthCode) { throw NoService(); }
    internal void g(ibq42k transactionId) { throw NoService(); }

    // GetXMLAggregate.
    internal ibq42k ag() { throw Error(NotProvided, "Request XML is not built by this stand-in engine."); }

    // Interrupt: no transaction is ever running.
    internal void bu() { }

    private static ibq42ea NoService()
    {
      return Error(HostUnavailable, "The merchant service cannot be reached from this machine; no transaction was sent.");
    }
  }
}
