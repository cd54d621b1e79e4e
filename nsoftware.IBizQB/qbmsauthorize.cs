namespace nsoftware.IBizQB {
  using System;
  using System.ComponentModel;
  using System.Net;
  using System.Runtime.InteropServices;
  using System.Runtime.CompilerServices;
  using nsoftware.core;
  using nsoftware.core.j2cs;


  /// <summary>
  ///   Authorizes and processes credit card payments through QBMS (QuickBooks Merchant Service).
  /// </summary>
  /// <remarks>
  ///   Set the card and transaction properties and call AuthorizeCard or ChargeCard . 
  ///   The response properties such as ResponseCode , ResponseAuthCode 
  ///   and ResponseAuthStamp are populated from the reply. 
  ///   
  ///   CaptureTransaction captures an earlier authorization, VoidTransaction voids a
  ///   transaction and RefundTransaction performs refunds.
  /// </remarks>
  [System.ComponentModel.DefaultEvent("OnSSLStatus"), System.ComponentModel.LicenseProvider(typeof(QbmsauthorizeExtraValues))]
  public class Qbmsauthorize : System.ComponentModel.Component, ibq42s {

    #region Methods

    internal ibq42df obj;
    private System.ComponentModel.License lob;

    /// <summary>
    /// System.Web.HttpContext is only touched in this one method so that callers can wrap the
    /// access in a try block. Current is null outside an ASP.NET request.
    /// </summary>
    private static object GetHttpContextBase() {
      object httpContext = System.Web.HttpContext.Current;
      return   httpContext;
    }


    /// <summary>
    /// Returns null instead of throwing when the HttpContext cannot be read. Callers can then treat
    /// "no web context" and "context unavailable" the same way.
    /// </summary>
    private static object GetHttpContext() {
      try {
        return GetHttpContextBase();
      }
      catch {
        return null;
      }
    }


    private static bool FromLocalHostBase() 
    {
      object httpContextAsObject = GetHttpContext();
      if (httpContextAsObject != null) {
        try {
          System.Web.HttpContext httpContext = (System.Web.HttpContext) httpContextAsObject;
          // Only AddressList[0] is compared, so a server with several addresses matches a client
          // on its first address alone. An empty list throws here and is caught below, which
          // yields false.
          String serverIP = System.Net.Dns.Resolve(System.Net.Dns.GetHostName()).AddressList[0].ToString();
          if (httpContext.Request.UserHostAddress.Equals(serverIP))
            return true;
          else if (httpContext.Request.UserHostAddress.StartsWith("127.0.0."))
            return true;
        } catch (System.Exception) {}
      }
      // Reached both when there is no HttpContext and when any step above threw.
      return false;
    }


    /// <summary>
    /// Second guard, so that any exception escaping FromLocalHostBase still yields false rather
    /// than failing construction.
    /// </summary>
    private static bool FromLocalHost()
    {
      try {
        return FromLocalHostBase();
      }
      catch {
      }
      return   false;
    }


    /// <summary>Creates a new Qbmsauthorize object.</summary>
    public  Qbmsauthorize() : this((System.ComponentModel.IContainer) null, (string) null)
    {}

    /// <summary>Creates a new Qbmsauthorize object.</summary>
    public  Qbmsauthorize(System.ComponentModel.IContainer container) : this(container, (string) null)
    {}

    /// <summary>Creates a new Qbmsauthorize object.</summary>
    public  Qbmsauthorize(string initstr) : this((System.ComponentModel.IContainer) null, initstr)
    {}

    /// <summary>Creates a new Qbmsauthorize object.</summary>
    public  Qbmsauthorize(System.ComponentModel.IContainer container, string initstr)
    {
      // All four public constructors funnel into this one, so the defaults and license handling
      // below run exactly once per instance.
      string strInitStr = initstr;
      // The component joins the designer container before the inner object exists. If construction
      // fails later, the container still holds this instance.
      if (container != null) {
        container.Add(this);
      }
      try {
        // The component passes itself twice to the inner object. It implements the callback
        // interfaces through which the events below are raised.
        this.obj = new ibq42df(this, this);
        this.obj.x(ibq42k.a(""));
        this.obj.l(ibq42k.a(""));
        // These initial values mirror the DefaultValue attributes on the properties:
        // ApplicationVersion "1.0", CardExpMonth "01", ECommerce true, Recurring false,
        // SSLCertStoreType 0, and empty strings elsewhere. Change both together, or the designer
        // will serialize values it treats as non-default.
        this.obj.aj(ibq42k.a("1.0"));
        this.obj.ao(ibq42k.a("01"));
        this.obj.ac(ibq42k.a(""));
        this.obj.s(ibq42k.a(""));
        this.obj.af(ibq42k.a(""));
        this.obj.k(ibq42k.a(""));
        this.obj.ag(ibq42k.a(""));
        this.obj.b(true);
        this.obj.h(ibq42k.a(""));
        this.obj.r(ibq42k.a(""));
        this.obj.j(ibq42k.a(""));
        this.obj.a(false);
        this.obj.y(ibq42k.a(""));
        this.obj.am(ibq42k.a(""));
        this.obj.aa(ibq42k.a(""));
        this.obj.ap(ibq42k.a(""));
        this.obj.m(ibq42k.a(""));
        this.obj.f(ibq42k.a(""));
        this.obj.v(ibq42k.a(""));
        this.obj.i(ibq42k.a(""));
        this.obj.u(ibq42k.a(""));
        this.obj.ah(ibq42k.a(""));
        this.obj.z(ibq42k.a(""));
        this.obj.ae(ibq42k.a(""));
        this.obj.an(ibq42k.a(""));
        this.obj.o(ibq42k.a(""));
        this.obj.q(ibq42k.a(""));
        // The certificate store name is held as bytes, so the default string is converted before
        // it is stored.
        this.obj.bj(ibq42c8.b(ibq42k.a("MY")));
        this.obj.bh(ibq42k.a(""));
        ((ibq42ek) this.obj).l(0);
        this.obj.bn(ibq42k.a(""));
        this.obj.al(ibq42k.a(""));
        this.obj.n(ibq42k.a(""));
      }
      catch (ibq42ea) {
      }
      
      // Under Mono no license check runs at all. The remaining branches apply only on the .NET
      // Framework.
      if (System.Type.GetType("Mono.Runtime") != null) {}
      else if (strInitStr != null) {
        // An explicit init string takes precedence over runtime license validation.
        ibq42dh.a(89, typeof(Qbmsauthorize), strInitStr);
      }
      else if (!FromLocalHost()) {
        // Inside a web request at runtime, validation runs under a temporarily replaced
        // LicenseContext. Elsewhere, including design mode, the standard Validate call in the else
        // branch is used.
        if (GetHttpContext() != null && System.ComponentModel.LicenseManager.CurrentContext.UsageMode == System.ComponentModel.LicenseUsageMode.Runtime) {
          // LicenseManager.CurrentContext is process-wide. The lock stops two components
          // constructed at once from swapping the context under each other.
          lock(typeof(System.ComponentModel.LicenseManager)) {
            System.ComponentModel.LicenseContext currentContext = System.ComponentModel.LicenseManager.CurrentContext;
            try {
              System.ComponentModel.LicenseManager.CurrentContext = new ibq42co();
              // LockContext prevents other code from changing CurrentContext while Validate runs.
              // It must be paired with the UnlockContext in the finally block, using the same lock
              // object.
              System.ComponentModel.LicenseManager.LockContext(licenseManagerLock);
              System.ComponentModel.LicenseManager.Validate(typeof(Qbmsauthorize), this);
            }
            catch (System.Exception) {
              // A failed validation is not rethrown here. It is handed on with a zero passed by
              // reference instead.
              int num1 = 0;
              ibq42dh.a(89, typeof(Qbmsauthorize), ref num1);
            }
            finally {
              // Unlock before restoring, because CurrentContext cannot be set while the context is
              // still locked with a different object.
              System.ComponentModel.LicenseManager.UnlockContext(licenseManagerLock);
              // The previous context is restored even when Validate threw, so other components in
              // the process see the original context.
              System.ComponentModel.LicenseManager.CurrentContext = currentContext;
            }
          }
        }
        else {
          // Only this branch keeps the returned License. The web path discards it, so lob stays
          // null there and MyDispose skips it.
          lob = System.ComponentModel.LicenseManager.Validate(typeof(Qbmsauthorize), this);
        }
      }
    }

    private // Same lock for all products to synchronize the call to LockContext.
// Locking against typeof(Qbmsauthorize) would fail to synchronize with derived types.
static readonly object licenseManagerLock = new object();


    /// <summary>
    /// Releases the license first, then the inner object. lob is cleared so a repeated Dispose does
    /// not dispose the license twice.
    /// </summary>
    private void MyDispose() 
    {
      if (lob != null) {
        this.lob.Dispose(); // Will remove the license from the cache if there are no more usages left in the process.
        lob = null;
      }
      this.obj.Dispose();
    }


    /// <summary>Destroys the Qbmsauthorize object.</summary>
    protected override void Dispose(bool disposing) {
      // base.Dispose runs in finally, so the component is still removed from its container even if
      // disposing the inner object throws.
      try {
        MyDispose();
      }
      finally {
        base.Dispose(disposing);
      }
    }

    #endregion

    #region Properties

    /// <summary>
    ///   Opens the about dialog in the designer; the value is always empty.
    /// </summary>        
    [EditorAttribute(typeof(AboutQbmsauthorizeTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [ParenthesizePropertyName(true)]
    public string About
    {
      // Exists only to host the designer's about editor. It always reads as empty, and writes are
      // ignored.
      get {
        string value = "";
        return value;
      }
      set {
        }
    }


    public delegate void OnErrorHandler(object sender, QbmsauthorizeErrorEventArgs e);
    /// <summary>
    ///   Fires with information about errors during data delivery.
    /// </summary>
    [Description("Information about errors during data delivery.")]
    public event OnErrorHandler OnError {
      // Synchronized accessors lock the instance, so adding and removing handlers from different
      // threads does not lose subscriptions.
      [MethodImpl(MethodImplOptions.Synchronized)]
      add {
        onError += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove {
        onError -= value;
      }
    }

    private OnErrorHandler onError;

    /// <summary>
    /// Raises OnError from the inner object. With no subscribers nothing is allocated and the call
    /// returns at once.
    /// </summary>
    void ibq42ao.b(int errorCode, ibq42k description) {
      if (onError != null) {
        QbmsauthorizeErrorEventArgs args = new QbmsauthorizeErrorEventArgs();
        args._ErrorCode = errorCode;
        args._Description = ibq42k.a(description);
        try {
          // When InvokeThrough is set and the caller is on another thread, the handler is
          // marshalled to the control's UI thread. The raising thread then blocks until the
          // handler has finished.
          if (invoker != null && invoker.InvokeRequired) {
            System.IAsyncResult ar = invoker.BeginInvoke(onError, new object[] { this, args});
            object sc = this;
            // The loop polls in 10 ms steps until the marshalled call completes. EndInvoke then
            // rethrows any exception the handler raised on the UI thread.
            while (!ar.IsCompleted) {
              lock (sc) System.Threading.Monitor.Wait(sc, 10);
            }
            invoker.EndInvoke(ar);
          }
          else {
            onError(this, args);
          }
        }
        catch (System.Exception ex) {
          // Exceptions from a handler, including those surfaced by EndInvoke, are wrapped. They
          // are rethrown into the inner object unless obj.c5() returns true, in which case they
          // are dropped.
          ibq42ea ex2 = new ibq42ea(ex);
          if (!obj.c5())
            throw ex2;
        }
      }
    }

    public delegate void OnStatusHandler(object sender, QbmsauthorizeStatusEventArgs e);
    /// <summary>
    ///   Shows the progress of the QuickBooks connection.
    /// </summary>
    [Description("Shows the progress of the QuickBooks connection.")]
    public event OnStatusHandler OnStatus {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add {
        onStatus += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove {
        onStatus -= value;
      }
    }

    private OnStatusHandler onStatus;

    /// <summary>
    /// Raises OnStatus and follows the same marshalling and exception rules as OnError.
    /// </summary>
    void ibq42ao.a(ibq42k message) {
      if (onStatus != null) {
        QbmsauthorizeStatusEventArgs args = new QbmsauthorizeStatusEventArgs();
        args._Message = ibq42k.a(message);
        try {
          if (invoker != null && invoker.InvokeRequired) {
            System.IAsyncResult ar = invoker.BeginInvoke(onStatus, new object[] { this, args});
            object sc = this;
            while (!ar.IsCompleted) {
              lock (sc) System.Threading.Monitor.Wait(sc, 10);
            }
            invoker.EndInvoke(ar);
          }
          else {
            onStatus(this, args);
          }
        }
        catch (System.Exception ex) {
          ibq42ea ex2 = new ibq42ea(ex);
          if (!obj.c5())
            throw ex2;
        }
      }
    }

    public delegate void OnWarningHandler(object sender, QbmsauthorizeWarningEventArgs e);
    /// <summary>
    ///   Fired when a warning occurs.
    /// </summary>
    [Description("Fired when a warning occurs.")]
    public event OnWarningHandler OnWarning {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add {
        onWarning += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove {
        onWarning -= value;
      }
    }

    private OnWarningHandler onWarning;

    /// <summary>
    /// Raises OnWarning and follows the same marshalling and exception rules as OnError.
    /// </summary>
    void ibq42ao.a(int code, ibq42k description) {
      if (onWarning != null) {
        QbmsauthorizeWarningEventArgs args = new QbmsauthorizeWarningEventArgs();
        args._Code = code;
        args._Description = ibq42k.a(description);
        try {
          if (invoker != null && invoker.InvokeRequired) {
            System.IAsyncResult ar = invoker.BeginInvoke(onWarning, new object[] { this, args});
            object sc = this;
            while (!ar.IsCompleted) {
              lock (sc) System.Threading.Monitor.Wait(sc, 10);
            }
            invoker.EndInvoke(ar);
          }
          else {
            onWarning(this, args);
          }
        }
        catch (System.Exception ex) {
          ibq42ea ex2 = new ibq42ea(ex);
          if (!obj.c5())
            throw ex2;
        }
      }
    }

    public delegate void OnSSLServerAuthenticationHandler(object sender, QbmsauthorizeSSLServerAuthenticationEventArgs e);
    /// <summary>
    ///   Fired after the server presents its certificate to the client.
    /// </summary>
    /// <remarks>
    ///   The handler receives the certificate, its subject, issuer and status, and 
    ///   may set Accept to decide whether the certificate is accepted.
    /// </remarks>
    [Description("Fired after the server presents its certificate to the client.")]
    public event OnSSLServerAuthenticationHandler OnSSLServerAuthentication {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add {
        onSSLServerAuthentication += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove {
        onSSLServerAuthentication -= value;
      }
    }

    private OnSSLServerAuthenticationHandler onSSLServerAuthentication;

    /// <summary>
    /// Raises OnSSLServerAuthentication. accept is a one-element array, so the handler's decision
    /// can flow back to the caller. The handler starts from the caller's current value in
    /// accept[0].
    /// </summary>
    void ibq42e8.ck(byte[] certEncoded, ibq42k certSubject, ibq42k certIssuer, ibq42k status, bool[] accept) {
      if (onSSLServerAuthentication != null) {
        QbmsauthorizeSSLServerAuthenticationEventArgs args = new QbmsauthorizeSSLServerAuthenticationEventArgs();
        args._CertEncodedB = certEncoded;
        args._CertSubject = ibq42k.a(certSubject);
        args._CertIssuer = ibq42k.a(certIssuer);
        args._Status = ibq42k.a(status);
        // Seeding Accept with the incoming value means a handler that does not touch Accept leaves
        // the decision unchanged.
        args._Accept = accept[0];
        try {
          if (invoker != null && invoker.InvokeRequired) {
            System.IAsyncResult ar = invoker.BeginInvoke(onSSLServerAuthentication, new object[] { this, args});
            object sc = this;
            while (!ar.IsCompleted) {
              lock (sc) System.Threading.Monitor.Wait(sc, 10);
            }
            invoker.EndInvoke(ar);
          }
          else {
            onSSLServerAuthentication(this, args);
          }
        }
        catch (System.Exception ex) {
          ibq42ea ex2 = new ibq42ea(ex);
          if (!obj.c5())
            throw ex2;
        }
        // The value is copied back after the try block, so it is written even when a handler threw
        // and the exception was dropped. Any change the handler made before throwing is kept.
        accept[0] = args._Accept;
      }
    }

    public delegate void OnSSLStatusHandler(object sender, QbmsauthorizeSSLStatusEventArgs e);
    /// <summary>
    ///   Shows the progress of the secure connection.
    /// </summary>
    [Description("Shows the progress of the secure connection.")]
    public event OnSSLStatusHandler OnSSLStatus {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add {
        onSSLStatus += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove {
        onSSLStatus -= value;
      }
    }

    private OnSSLStatusHandler onSSLStatus;

    /// <summary>
    /// Raises OnSSLStatus and follows the same marshalling and exception rules as OnError.
    /// </summary>
    void ibq42e8.cj(ibq42k message) {
      if (onSSLStatus != null) {
        QbmsauthorizeSSLStatusEventArgs args = new QbmsauthorizeSSLStatusEventArgs();
        args._Message = ibq42k.a(message);
        try {
          if (invoker != null && invoker.InvokeRequired) {
            System.IAsyncResult ar = invoker.BeginInvoke(onSSLStatus, new object[] { this, args});
            object sc = this;
            while (!ar.IsCompleted) {
              lock (sc) System.Threading.Monitor.Wait(sc, 10);
            }
            invoker.EndInvoke(ar);
          }
          else {
            onSSLStatus(this, args);
          }
        }
        catch (System.Exception ex) {
          ibq42ea ex2 = new ibq42ea(ex);
          if (!obj.c5())
            throw ex2;
        }
      }
    }

    /// <summary>
    /// When this is null, or when events already fire on the control's thread, handlers run
    /// directly on the thread that raised them.
    /// </summary>
    private System.Windows.Forms.Control invoker;

    /// <summary>
    ///   If set to a valid Control, all event calls are synchronized through it.
    /// </summary>
    [Description("If set to a valid Control, all event calls are synchronized through it.")]
    [Browsable(true)]
    public System.Windows.Forms.Control InvokeThrough {
      get {
        System.Windows.Forms.Control value = invoker;
        return value;
      }
      set {
        // Takes effect for the next event raised. No check is made that the control has a handle.
        invoker = value;
      }
    }


    // The return value for the setting ApplicationId.
    /// <summary>
    ///   Id of the application you registered.
    /// </summary>
    [Browsable(true)]
    [DefaultValue("")]
    [Description("Id of the application you registered.")]
    [Category("QBMSAuthorize")]
    public string ApplicationId
    {
      get {
        string value = ibq42k.a(this.obj.ab());
        return value;
      }
      // Every setter below wraps the inner object's ibq42ea in IBizQBQbmsauthorizeException, so
      // callers see a single exception type. Getters are not wrapped.
      set {
        try {
        this.obj.x(ibq42k.a(value));

        }
        catch (ibq42ea e) {
          throw new IBizQBQbmsauthorizeException(e);
        }
      }
    }


    // The return value for the setting ApplicationLogin.
    /// <summary>
    ///   Name of the application that corresponds to the ApplicationId .
    /// </summary>
    [Browsable(true)]
    [DefaultValue("")]
    [Description("Name of the application that corresponds to the ApplicationId .")]
    [Category("QBMSAuthorize")]
    public string ApplicationLogin
    {
      get {
        string value = ibq42k.a(this.obj.p());
        return value;
      }
      set {
        try {
        this.obj.l(ibq42k.a(value));

        }
        catch (ibq42ea e) {
          throw new IBizQBQbmsauthorizeException(e);
        }
      }
    }


    // The return value for the setting ApplicationVersion.
    /// <summary>
    ///   Application version string.
    /// </summary>
    [Browsable(true)]
    [DefaultValue("1.0")]
    [Description("Application version string.")]
    [Category("QBMSAuthorize")]
    public string ApplicationVersion
    {
      get {
        string value = ibq42k.a(this.obj.am());
        return value;
      }
      set {
        try {
        this.obj.aj(ibq42k.a(value));

        }
        catch (ibq42ea e) {
          throw new IBizQBQbmsauthorizeException(e);
        }
      }
    }


    // The return value for the setting CardExpMonth.
    /// <summary>
    ///   Expiration month of the credit card specified in CardNumber .
    /// </summary>
    [Browsable(true)]
    [DefaultValue("01")]
    [Description("Expiration month of the credit card specified in CardNumber .")]
    [Category("QBMSAuthorize")]
    public string CardExpMonth
    {
      get {
        string value = ibq42k.a(this.obj.r());
        return value;
      }
      set {
        try {
        this.obj.ao(ibq42k.a(value));

        }
        catch (ibq42ea e) {
          throw new IBizQBQbmsauthorizeException(e);
        }
      }
    }


    // The return value for the setting CardExpYear.
    /// <summary>
    ///   Expiration year of the credit card specified in CardNumber .
    /// </summary>
    [Browsable(true)]
    [DefaultValue("")]
    [Description("Expiration year of the credit card specified in CardNumber .")]
    [Category("QBMSAuthorize")]
    public string CardExpYear
    {
      get {
        string value = ibq42k.a(this.obj.n());
        return value;
      }
      set {
        try {
        this.obj.ac(ibq42k.a(value));

        }
        catch (ibq42ea e) {
          throw new IBizQBQbmsauthorizeException(e);
        }
      }
    }


    // The return value for the setting CardNumber.
    /// <summary>
    ///   Customer's Credit Card number.
    /// </summary>
    [Browsable(true)]
    [DefaultValue("")]
    [Description("Customer's Credit Card number.")]
    [Category("QBMSAuthorize")]
    public string CardNumber
    {
      get {
        string value = ibq42k.a(this.obj.o());
        return value;
      }
      set {
        try {
        this.obj.s(ibq42k.a(value));

        }
        catch (ibq42ea e) {
          throw new IBizQBQbmsauthorizeException(e);
        }
      }
    }


    // The return value for the setting CardSecurityCode.
    /// <summary>
    ///   A three digit security code located on the back of many credit cards (optional).
    /// </summary>
    [Browsable(true)]
    [DefaultValue("")]
    [Description("A three digit security code located on the back of many credit cards (optional).")]
    [Category("QBMSAuthorize")]
    public string CardSecurityCode
    {
      get {
        string value = ibq42k.a(this.obj.an());
        return value;
      }
      set {
        try {
        this.obj.af(ibq42k.a(value));

        }
        catch (ibq42ea e) {
          throw new IBizQBQbmsauthorizeException(e);
        }
      }
    }


    // The return value for the setting CommercialCardCode.
    /// <summary>
    ///   Used only for commercial credit cards.
    /// </summary>
    [Browsable(true)]
    [DefaultValue("")]
    [Description("Used only for commercial credit cards.")]
    [Category("QBMSAuthorize")]
    public string CommercialCardCode
    {
      get {
        string value = ibq42k.a(this.obj.aa());
        return value;
      }
      set {
        try {
        this.obj.k(ibq42k.a(value));

        }
        catch (ibq42ea e) {
          throw new IBizQBQbmsauthorizeException(e);
        }
      }
    }


    // The return value for the setting ConnectionTicket.
    /// <summary>
    ///   Ticket that specifies which connection to use.
    /// </summary>
    [Browsable(true)]
    [DefaultValue("")]
    [Description("Ticket that specifies which connection to use.")]
    [Category("QBMSAuthorize")]
    public string ConnectionTicket
    {
      get {
        string value = ibq42k.a(this.obj.av());
        return value;
      }
      set {
        try {
        this.obj.ag(ibq42k.a(value));

        }
        catch (ibq42ea e) {
          throw new IBizQBQbmsauthorizeException(e);
        }
      }
    }


    // The return value for the setting ECommerce.
    /// <summary>
    ///   Indicates whether this is an e-commerce or mail order transaction.
    /// </summary>
    [Browsable(true)]
    [DefaultValue(true)]
    [Description("Indicates whether this is an e-commerce or mail order transaction.")]
    [Category("QBMSAuthorize")]
    public bool ECommerce
    {
      get {
        bool value = this.obj.ad();
        return value;
      }
      set {
        try {
        this.obj.b(value);

        }
        catch (ibq42ea e) {
          throw new IBizQBQbmsauthorizeException(e);
        }
      }
    }


    // The return value for the setting InstallationId.
    /// <summary>
    ///   Optional unique Id.
    /// </summary>
    [Browsable(true)]
    [DefaultValue("")]
    [Description("Optional unique Id.")]
    [Category("QBMSAuthorize")]
    public string InstallationId
    {
      get {
        string value = ibq42k.a(this.obj.j());
        return value;
      }
      set {
        try {
        this.obj.h(ibq42k.a(value));

        }
        catch (ibq42ea e) {
          throw new IBizQBQbmsauthorizeException(e);
        }
      }
    }


    // The return value for the setting NameOnCard.
    /// <summary>
    ///   The name on the customer's credit card.
    /// </summary>
    [Browsable(true)]
    [DefaultValue("")]
    [Description("The name on the customer's credit card.")]
    [Category("QBMSAuthorize")]
    public string NameOnCard
    {
      get {
        string value = ibq42k.a(this.obj.i());
        return value;
      }
      set {
        try {
        this.obj.r(ibq42k.a(value));

        }
        catch (ibq42ea e) {
          throw new IBizQBQbmsauthorizeException(e);
        }
      }
    }


    // The return value for the setting PostalCode.
    /// <summary>
    ///   Customer's zip code (or postal code if outside of the USA).
    /// </summary>
    [Browsable(true)]
    [DefaultValue("")]
    [Description("Customer's zip code (or postal code if outside of the USA).")]
    [Category("QBMSAuthorize")]
    public string PostalCode
    {
      get {
        string value = ibq42k.a(this.obj.w());
        return value;
      }
      set {
        try {
        this.obj.j(ibq42k.a(value));

        }
        catch (ibq42ea e) {
          throw new IBizQBQbmsauthorizeException(e);
        }
      }
    }


    // The return value for the setting Recurring.
    /// <summary>
    ///   Indicates whether this transaction is part of a recurring billing cycle.
    /// </summary>
    [Browsable(true)]
    [DefaultValue(false)]
    [Description("Indicates whether this transaction is part of a recurring billing cycle.")]
    [Category("QBMSAuthorize")]
    public bool Recurring
    {
      get {
        bool value = this.obj.z();
        return value;
      }
      set {
        try {
        this.obj.a(value);

        }
        catch (ibq42ea e) {
          throw new IBizQBQbmsauthorizeException(e);
        }
      }
    }


    // The return value for the setting ResponseAuthCode.
    /// <summary>
    ///   Authorization code returned from the credit card processor.
    /// </summary>
    [Browsable(true)]
    [DefaultValue("")]
    [Description("Authorization code returned from the credit card processor.")]
    [Category("QBMSAuthorize")]
    public string ResponseAuthCode
    {
      get {
        string value = ibq42k.a(this.obj.ao());
        return value;
      }
      set {
        try {
        // Response fields are writable as well as readable. A value set here sits in the same
        // storage that the next transaction's reply overwrites.
        this.obj.y(ibq42k.a(value));

        }
        catch (ibq42ea e) {
          throw new IBizQBQbmsauthorizeException(e);
        }
      }
    }


    // The return value for the setting ResponseAuthStamp.
    /// <summary>
    ///   Authorization Stamp returned from the QBMS server.
    /// </summary>
    [Browsable(true)]
    [DefaultValue("")]
    [Description("Authorization Stamp returned from the QBMS server.")]
    [Category("QBMSAuthorize")]
    public string ResponseAuthStamp
    {
      get {
        string value = ibq42k.a(this.obj.k());
        return value;
      }
      set {
        try {
        this.obj.am(ibq42k.a(value));

        }
        catch (ibq42ea e) {
          throw new IBizQBQbmsauthorizeException(e);
        }
      }
    }


    // The return value for the setting ResponseAuthTime.
    /// <summary>
    ///   Time stamp indicating the time in which the card processor authorized the transaction
    /// </summary>
    [Browsable(true)]
    [DefaultValue("")]
    [Description("Time stamp indicating the time in which the card processor authorized the transaction")]
    [Category("QBMSAuthorize")]
    public string ResponseAuthTime
    {
      get {
        string value = ibq42k.a(this.obj.ak());
        return value;
      }
      set {
        try {
        this.obj.aa(ibq42k.a(value));

        }
        catch (ibq42ea e) {
          throw new IBizQBQbmsauthorizeException(e);
        }
      }
    }


    // The return value for the setting ResponseAVSStreet.
    /// <summary>
    ///   Contains the Address Verification System result code for the street address.
    /// </summary>
    [Browsable(true)]
    [DefaultValue("")]
    [Description("Contains the Address Verification System result code for the street address.")]
    [Category("QBMSAuthorize")]
    public string ResponseAVSStreet
    {
      get {
        string value = ibq42k.a(this.obj.t());
        return value;
      }
      set {
        try {
        this.obj.ap(ibq42k.a(value));

        }
        catch (ibq42ea e) {
          throw new IBizQBQbmsauthorizeException(e);
        }
      }
    }


    // The return value for the setting ResponseAVSZip.
    /// <summary>
    ///   Contains the Address Verification System result code for the zip code.
    /// </summary>
    [Browsable(true)]
    [DefaultValue("")]
    [Description("Contains the Address Verification System result code for the street address.")]
    [Category("QBMSAuthorize")]
    public string ResponseAVSZip
    {
      get {
        string value = ibq42k.a(this.obj.a1());
        return value;
      }
      set {
        try {
        // ResponseAVSZip carries the same Description text as ResponseAVSStreet, so the property
        // grid shows the street wording for it.
        this.obj.m(ibq42k.a(value));

        }
        catch (ibq42ea e) {
          throw new IBizQBQbmsauthorizeException(e);
        }
      }
    }


    // The return value for the setting ResponseBatchId.
    /// <summary>
    ///   Needed for QuickBooks reconciliation.
    /// </summary>
    [Browsable(true)]
    [DefaultValue("")]
    [Description("Needed for QuickBooks reconciliation.")]
    [Category("QBMSAuthorize")]
    public string ResponseBatchId
    {
      get {
        string value = ibq42k.a(this.obj.@as());
        return value;
      }
      set {
        try {
        this.obj.f(ibq42k.a(value));

        }
        catch (ibq42ea e) {
          throw new IBizQBQbmsauthorizeException(e);
        }
      }
    }


    // The return value for the setting ResponseCode.
    /// <summary>
    ///   Indicates whether the transaction was a success or a failure.
    /// </summary>
    [Browsable(true)]
    [DefaultValue("")]
    [Description("Indicates whether the transaction was a success or a failure.")]
    [Category("QBMSAuthorize")]
    public string ResponseCode
    {
      get {
        string value = ibq42k.a(this.obj.x());
        return value;
      }
      set {
        try {
        this.obj.v(ibq42k.a(value));

        }
        catch (ibq42ea e) {
          throw new IBizQBQbmsauthorizeException(e);
        }
      }
    }


    // The return value for the setting ResponseCSCMatch.
    /// <summary>
    ///   Contains the result of the Card Security Code check.
    /// </summary>
    [Browsable(true)]
    [DefaultValue("")]
    [Description("Contains the result of the Card Security Code check.")]
    [Category("QBMSAuthorize")]
    public string ResponseCSCMatch
    {
      get {
        string value = ibq42k.a(this.obj.ap());
        return value;
      }
      set {
        try {
        this.obj.i(ibq42k.a(value));

        }
        catch (ibq42ea e) {
          throw new IBizQBQbmsauthorizeException(e);
        }
      }
    }


    // The return value for the setting ResponseGroupingCode.
    /// <summary>
    ///   Needed for QuickBooks reconciliation.
    /// </summary>
    [Browsable(true)]
    [DefaultValue("")]
    [Description("Needed for QuickBooks reconciliation.")]
    [Category("QBMSAuthorize")]
    public string ResponseGroupingCode
    {
      get {
        string value = ibq42k.a(this.obj.v());
        return value;
      }
      set {
        try {
        this.obj.u(ibq42k.a(value));

        }
        catch (ibq42ea e) {
          throw new IBizQBQbmsauthorizeException(e);
        }
      }
    }


    // The return value for the setting ResponseMerchantAccount.
    /// <summary>
    ///   Merchant's QBMS account number.
    /// </summary>
    [Browsable(true)]
    [DefaultValue("")]
    [Description("Merchant's QBMS account number.")]
    [Category("QBMSAuthorize")]
    public string ResponseMerchantAccount
    {
      get {
        string value = ibq42k.a(this.obj.a0());
        return value;
      }
      set {
        try {
        this.obj.ah(ibq42k.a(value));

        }
        catch (ibq42ea e) {
          throw new IBizQBQbmsauthorizeException(e);
        }
      }
    }


    // The return value for the setting ResponseMessage.
    /// <summary>
    ///   Provides a user-readable explanation of the ResponseCode
    /// </summary>
    [Browsable(true)]
    [DefaultValue("")]
    [Description("Provides a user-readable explanation of the ResponseCode")]
    [Category("QBMSAuthorize")]
    public string ResponseMessage
    {
      get {
        string value = ibq42k.a(this.obj.l());
        return value;
      }
      set {
        try {
        this.obj.z(ibq42k.a(value));

        }
        catch (ibq42ea e) {
          throw new IBizQBQbmsauthorizeException(e);
        }
      }
    }


    // The return value for the setting ResponsePaymentStatus.
    /// <summary>
    ///   Indicates whether the transaction has been settled successfully.
    /// </summary>
    [Browsable(true)]
    [DefaultValue("")]
    [Description("Indicates whether the transaction has been settled successfully.")]
    [Category("QBMSAuthorize")]
    public string ResponsePaymentStatus
    {
      get {
        string value = ibq42k.a(this.obj.u());
        return value;
      }
      set {
        try {
        this.obj.ae(ibq42k.a(value));

        }
        catch (ibq42ea e) {
          throw new IBizQBQbmsauthorizeException(e);
        }
      }
    }


    // The return value for the setting ResponseTransactionId.
    /// <summary>
    ///   Transaction id returned from the credit card processor.
    /// </summary>
    [Browsable(true)]
    [DefaultValue("")]
    [Description("Transaction id returned from the credit card processor.")]
    [Category("QBMSAuthorize")]
    public string ResponseTransactionId
    {
      get {
        string value = ibq42k.a(this.obj.az());
        return value;
      }
      set {
        try {
        this.obj.an(ibq42k.a(value));

        }
        catch (ibq42ea e) {
          throw new IBizQBQbmsauthorizeException(e);
        }
      }
    }


    // The return value for the setting SalesTaxAmount.
    /// <summary>
    ///   The amount of sales tax charged in this transaction.
    /// </summary>
    [Browsable(true)]
    [DefaultValue("")]
    [Description("The amount of sales tax charged in this transaction.")]
    [Category("QBMSAuthorize")]
    public string SalesTaxAmount
    {
      get {
        string value = ibq42k.a(this.obj.q());
        return value;
      }
      set {
        try {
        this.obj.o(ibq42k.a(value));

        }
        catch (ibq42ea e) {
          throw new IBizQBQbmsauthorizeException(e);
        }
      }
    }


    // The return value for the setting SessionTicket.
    /// <summary>
    ///   Ticket used for session authentication.
    /// </summary>
    [Browsable(true)]
    [DefaultValue("")]
    [Description("Ticket used for session authentication.")]
    [Category("QBMSAuthorize")]
    public string SessionTicket
    {
      get {
        string value = ibq42k.a(this.obj.au());
        return value;
      }
      set {
        try {
        this.obj.q(ibq42k.a(value));

        }
        catch (ibq42ea e) {
          throw new IBizQBQbmsauthorizeException(e);
        }
      }
    }


    // The return value for the setting SSLAcceptServerCert.
    /// <summary>
    ///   Instructs the component to unconditionally accept the server certificate that matches the supplied certificate.
    /// </summary>
    [Browsable(false)]
    [Description("Instructs the component to unconditionally accept the server certificate that matches the supplied certificate.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Category("QBMSAuthorize")]
    public byte[] SSLAcceptServerCertB
    {
      get {
        // The byte and string forms of SSLAcceptServerCert share one stored value. A write through
        // either form is visible through the other.
        byte[] value = this.obj.ce();
        return value;
      }
      set {
        try {
        ((ibq42ek) this.obj).f(value);

        }
        catch (ibq42ea e) {
          throw new IBizQBQbmsauthorizeException(e);
        }
      }
    }

    // The return value for the setting SSLAcceptServerCert.
    /// <summary>
    ///   Instructs the component to unconditionally accept the server certificate that matches the supplied certificate.
    /// </summary>
    [Browsable(true)]
    [Description("Instructs the component to unconditionally accept the server certificate that matches the supplied certificate.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string SSLAcceptServerCert
    {
      get {
        // The string form is a conversion of the stored bytes on every read, not a separately
        // cached copy.
        string value = ibq42m.a(this.obj.ce());
        return value;
      }
      set {
        try {
        ((ibq42ek) this.obj).f(ibq42m.a(value));

        }
        catch (ibq42ea e) {
          throw new IBizQBQbmsauthorizeException(e);
        }
      }
    }


    /// <summary>
    /// Stores only the length bytes starting at offset, so a caller can pass a slice of a larger
    /// buffer without copying it first.
    /// </summary>
    public void SetSSLAcceptServerCert(byte[] value, int offset, int length) {
      try {
        this.obj.c(value, offset, length);
      }
      catch (ibq42ea e) {
        throw new IBizQBQbmsauthorizeException(e);
      }
    }


    // The return value for the setting SSLCertEncoded.
    /// <summary>
    ///   The SSL certificate (PEM/base64 encoded).
    /// </summary>
    [Browsable(false)]
    [Description("The SSL certificate (PEM/base64 encoded).")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Category("SSL")]
    public byte[] SSLCertEncodedB
    {
      get {
        // SSLCertEncodedB and SSLCertEncoded read and write the same stored certificate.
        byte[] value = this.obj.cj();
        return value;
      }
      set {
        try {
        ((ibq42ek) this.obj).d(value);

        }
        catch (ibq42ea e) {
          throw new IBizQBQbmsauthorizeException(e);
        }
      }
    }

    // The return value for the setting SSLCertEncoded.
    /// <summary>
    ///   The SSL certificate (PEM/base64 encoded).
    /// </summary>
    [Browsable(false)]
    [Description("The SSL certificate (PEM/base64 encoded).")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string SSLCertEncoded
    {
      get {
        string value = ibq42m.a(this.obj.cj());
        return value;
      }
      set {
        try {
        ((ibq42ek) this.obj).d(ibq42m.a(value));

        }
        catch (ibq42ea e) {
          throw new IBizQBQbmsauthorizeException(e);
        }
      }
    }


    /// <summary>
    /// Like SetSSLAcceptServerCert, this takes a slice of value defined by offset and length.
    /// </summary>
    public void SetSSLCertEncoded(byte[] value, int offset, int length) {
      try {
        ((ibq42ek) this.obj).a(value, offset, length);
      }
      catch (ibq42ea e) {
        throw new IBizQBQbmsauthorizeException(e);
      }
    }


    // The return value for the setting SSLCertStore.
    /// <summary>
    ///   The name of the certificate store for the client certificate.
    /// </summary>
    [Browsable(false)]
    [Description("The name of the certificate store for the client certificate.")]
    [Category("SSL")]
    public byte[] SSLCertStoreB
    {
      get {
        // The store name is kept as bytes, so it can hold values that are not text. The string
        // form converts on each read and write.
        byte[] value = this.obj.bk();
        return value;
      }
      set {
        try {
        this.obj.bj(value);

        }
        catch (ibq42ea e) {
          throw new IBizQBQbmsauthorizeException(e);
        }
      }
    }

    // The return value for the setting SSLCertStore.
    /// <summary>
    ///   The name of the certificate store for the client certificate.
    /// </summary>
    [Browsable(true)]
    [Description("The name of the certificate store for the client certificate.")]
    public string SSLCertStore
    {
      get {
        string value = ibq42m.a(this.obj.bk());
        return value;
      }
      set {
        try {
        this.obj.bj(ibq42m.a(value));

        }
        catch (ibq42ea e) {
          throw new IBizQBQbmsauthorizeException(e);
        }
      }
    }


    /// <summary>
    /// Sets the store name from a slice of value defined by offset and length.
    /// </summary>
    public void SetSSLCertStore(byte[] value, int offset, int length) {
      try {
        this.obj.b(value, offset, length);
      }
      catch (ibq42ea e) {
        throw new IBizQBQbmsauthorizeException(e);
      }
    }


    // The return value for the setting SSLCertStorePassword.
    /// <summary>
    ///   The password for the certificate store (if any).
    /// </summary>
    [Browsable(true)]
    [DefaultValue("")]
    [Description("The password for the certificate store (if any).")]
    [Category("SSL")]
    public string SSLCertStorePassword
    {
      get {
        string value = ibq42k.a(this.obj.bl());
        return value;
      }
      set {
        try {
        this.obj.bh(ibq42k.a(value));

        }
        catch (ibq42ea e) {
          throw new IBizQBQbmsauthorizeException(e);
        }
      }
    }


    // The return value for the setting SSLCertStoreType.
    /// <summary>
    ///   The type of certificate store for the client certificate.
    /// </summary>
    [Browsable(true)]
    [DefaultValue(0)]
    [Description("The type of certificate store for the client certificate.")]
    [Category("QBMSAuthorize")]
    public QbmsauthorizeSSLCertStoreTypes SSLCertStoreType
    {
      get {
        // The stored integer is cast straight to the enum, so a number with no named member is
        // returned unchanged.
        QbmsauthorizeSSLCertStoreTypes value = (QbmsauthorizeSSLCertStoreTypes) this.obj.bm();
        return value;
      }
      set {
        try {
        ((ibq42ek) this.obj).l((int) value);

        }
        catch (ibq42ea e) {
          throw new IBizQBQbmsauthorizeException(e);
        }
      }
    }


    // The return value for the setting SSLCertSubject.
    /// <summary>
    ///   The subject of the certificate used for client authentication.
    /// </summary>
    [Browsable(true)]
    [DefaultValue("")]
    [Description("The subject of the certificate used for client authentication.")]
    [Category("SSL")]
    public string SSLCertSubject
    {
      get {
        string value = ibq42k.a(this.obj.bo());
        return value;
      }
      set {
        try {
        this.obj.bn(ibq42k.a(value));

        }
        catch (ibq42ea e) {
          throw new IBizQBQbmsauthorizeException(e);
        }
      }
    }


    // The return value for the setting SSLServerCert.
    /// <summary>
    ///   The server certificate for the last established connection.
    /// </summary>
    [Browsable(false)]
    [Description("The server certificate for the last established connection.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Category("QBMSAuthorize")]
    public byte[] SSLServerCertB
    {
      get {
        // Read-only, and only meaningful once a secure connection has been made. It reflects the
        // last connection, not the next one.
        byte[] value = this.obj.cr();
        return value;
      }
    }

    // The return value for the setting SSLServerCert.
    /// <summary>
    ///   The server certificate for the last established connection.
    /// </summary>
    [Browsable(true)]
    [Description("The server certificate for the last established connection.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string SSLServerCert
    {
      get {
        string value = ibq42m.a(this.obj.cr());
        return value;
      }
    }


    // The return value for the setting SSLServerCertStatus.
    /// <summary>
    ///   The verification status of the server certificate for the last established connection.
    /// </summary>
    [Browsable(true)]
    [DefaultValue("")]
    [Description("The verification status of the server certificate for the last established connection.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Category("QBMSAuthorize")]
    public string SSLServerCertStatus
    {
      get {
        // Read-only, and refers to the same last connection as SSLServerCert.
        string value = ibq42k.a(this.obj.cn());
        return value;
      }
    }


    // The return value for the setting StreetAddress.
    /// <summary>
    ///   Customer's street address.
    /// </summary>
    [Browsable(true)]
    [DefaultValue("")]
    [Description("Customer's street address.")]
    [Category("QBMSAuthorize")]
    public string StreetAddress
    {
      get {
        string value = ibq42k.a(this.obj.ay());
        return value;
      }
      set {
        try {
        this.obj.al(ibq42k.a(value));

        }
        catch (ibq42ea e) {
          throw new IBizQBQbmsauthorizeException(e);
        }
      }
    }


    // The return value for the setting TransactionAmount.
    /// <summary>
    ///   Amount to charge the customer's credit card.
    /// </summary>
    [Browsable(true)]
    [DefaultValue("")]
    [Description("Amount to charge the customer's credit card.")]
    [Category("QBMSAuthorize")]
    public string TransactionAmount
    {
      get {
        string value = ibq42k.a(this.obj.aw());
        return value;
      }
      set {
        try {
        this.obj.n(ibq42k.a(value));

        }
        catch (ibq42ea e) {
          throw new IBizQBQbmsauthorizeException(e);
        }
      }
    }


    #endregion

    #region Method Dispatch

    /// <summary>
    /// Passes a raw configuration string to the inner object and returns its string reply. Errors
    /// surface as IBizQBQbmsauthorizeException, like every other method.
    /// </summary>
    public string Config(string configurationString) {
      try {
        return ibq42k.a(this.obj.bk(ibq42k.a(configurationString)));
      }
      catch (ibq42ea e) {
        throw new IBizQBQbmsauthorizeException(e);
      }
    }




    /// <summary>
    ///   Authorizes a payment against the specified card.
    /// </summary>
    /// <remarks>
    ///   The AuthorizeCard method authorizes a payment against the specified credit card for the
    ///   specified amount. The authorization can later be captured with CaptureTransaction 
    ///   or voided with VoidTransaction . To charge immediately, use ChargeCard instead.
    /// </remarks>
    public void AuthorizeCard() {
      try {
        // Uses the card, amount and address properties as they stand at call time. The Response
        // properties afterwards come from this call's reply.
        this.obj.at();
      }
      catch (ibq42ea e) {
        throw new IBizQBQbmsauthorizeException(e);
      }
    }




    /// <summary>
    ///   Captures a payment that was authorized earlier with AuthorizeCard .
    /// </summary>
    /// <param name="transactionId">The ID of the transaction that was returned from the AuthorizeCard method.</param>
    /// <param name="amount">The amount to capture. Must not exceed the original authorized amount.</param>
    /// <remarks>
    ///   The CaptureTransaction method captures a transaction that was earlier authorized using 
    ///   AuthorizeCard method. CaptureTransaction may capture a part of the earlier authorized amount.
    /// </remarks>
    public void CaptureTransaction(string transactionId, string amount) {
      try {
        // Both arguments go through as strings. Any check that amount does not exceed the
        // authorized amount is left to the inner object or the service.
        this.obj.a(ibq42k.a(transactionId), ibq42k.a(amount));
      }
      catch (ibq42ea e) {
        throw new IBizQBQbmsauthorizeException(e);
      }
    }




    /// <summary>
    ///   Charge the specified card.
    /// </summary>
    /// <remarks>
    ///   The ChargeCard method charges the specified credit card for the specified amount in one 
    ///   call, whereas AuthorizeCard and CaptureTransaction are two seperate calls that authorize 
    ///   and then capture a payment.
    /// </remarks>
    public void ChargeCard() {
      try {
        // Authorizes and captures in a single call. Its Response properties replace those of any
        // earlier call.
        this.obj.s();
      }
      catch (ibq42ea e) {
        throw new IBizQBQbmsauthorizeException(e);
      }
    }




    /// <summary>
    ///   Return the full request XML.
    /// </summary>
    /// <returns>A well-formed XML request to QBMS.</returns>
    public string GetXMLAggregate() {
      try {
        string _retval;
        // Builds the request text from the current property values. Calling it repeatedly returns
        // the same text until a property changes.
        _retval = ibq42k.a(this.obj.ag());
        return _retval;
      }
      catch (ibq42ea e) {
        throw new IBizQBQbmsauthorizeException(e);
      }
    }




    /// <summary>
    ///   Interrupt the current method.
    /// </summary>
    public void Interrupt() {
      try {
        // Meant to be called from another thread, or from an event handler, while one of the
        // transaction methods is running.
        this.obj.bu();
      }
      catch (ibq42ea e) {
        throw new IBizQBQbmsauthorizeException(e);
      }
    }




    /// <summary>
    ///   Refunds a payment.
    /// </summary>
    /// <remarks>
    ///   The RefundTransaction method refunds a payment that was earlier handled using AuthorizeCard or
    ///   ChargeCard , but not voided.
    /// </remarks>
    public void RefundTransaction() {
      try {
        // Takes no arguments, so the transaction and amount come from the current properties.
        this.obj.ar();
      }
      catch (ibq42ea e) {
        throw new IBizQBQbmsauthorizeException(e);
      }
    }




    /// <summary>
    ///   Authorize voice authorization.
    /// </summary>
    /// <param name="voiceAuthCode">The Voice Authorization code specified.</param>
    /// <remarks>
    ///   The VoiceAuthorization method authorizes a payment against the specified credit card for the 
    ///   specified amount using a voice authorization code.
    /// </remarks>
    public void VoiceAuthorization(string voiceAuthCode) {
      try {
        // The code is passed in the same string conversion used for the other arguments. Card and
        // amount come from the properties.
        this.obj.t(ibq42k.a(voiceAuthCode));
      }
      catch (ibq42ea e) {
        throw new IBizQBQbmsauthorizeException(e);
      }
    }




    /// <summary>
    ///   Void an authorized payment.
    /// </summary>
    /// <param name="transactionId">The transaction ID that was returned from the response fields after funds were authorized.</param>
    /// <remarks>
    ///   The VoidTransaction method voids a payment that was earlier handled using AuthorizeCard 
    ///   or ChargeCard .
    /// </remarks>
    public void VoidTransaction(string transactionId) {
      try {
        // Only the transaction id is passed. The card and amount properties are not part of this
        // call's arguments.
        this.obj.g(ibq42k.a(transactionId));
      }
      catch (ibq42ea e) {
        throw new IBizQBQbmsauthorizeException(e);
      }
    }




    #endregion Method Dispatch

  }
}
