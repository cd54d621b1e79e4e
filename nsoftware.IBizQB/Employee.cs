/*
 * Exposes a QuickBooks employee record as a designer-friendly component that keeps its field
 * values in one EmployeeEngine held in obj. Most properties and methods forward to that engine and
 * turn a CoreException into an IBizQBEmployeeException. The engine reports back through FireError,
 * FireStatus and FireWarning, which raise the public events, either directly or marshalled through
 * the InvokeThrough control. The constructor creates the engine and the four earnings indexers
 * that share it, sets starting values, and then validates a license. Dispose releases any license
 * it kept, then the engine.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Web;
using System.Windows.Forms;
using System.Net;
using nsoftware.core;

namespace  nsoftware.IBizQB {
 /// <summary>
 /// Component wrapper whose events are fed by the engine it creates, since the class itself is the
 /// event sink the engine is given.
 /// </summary>
 [DefaultEvent("OnWarning")]
 [LicenseProvider(typeof(EmployeeExtraValues))]
 public class Employee : System.ComponentModel.Component, nsoftware.core.IEmployeeEvents {
  /// <summary>
  /// Backing engine for every field; the four indexer wrappers hold this same reference, so values
  /// written through them and through the properties land in one shared state.
  /// </summary>
  internal EmployeeEngine obj;
  /// <summary>
  /// Set only by the last license branch of the constructor, where LicenseManager.Validate returns
  /// a License; it stays null on every other branch.
  /// </summary>
  private System.ComponentModel.License lob;
  
  /// <summary>
  /// Token for LockContext and UnlockContext, which must receive the same object; being static, it
  /// is shared by every Employee instance.
  /// </summary>
  private static readonly object licenseManagerLock = new object();

  /// <summary>
  /// The three shorter constructors pass null for whatever they omit. A null initstr sends license
  /// validation to one of the paths that do not use a string.
  /// </summary>
  public Employee() : this(null, null) {
  }

  public Employee(System.ComponentModel.IContainer container) : this(container, null) {
  }

  public Employee(string initstr) : this(null, initstr) {
  }

  /// <summary>
  /// Registers with the container, builds the engine, sets starting values and then picks one
  /// license path.
  /// </summary>
  public Employee(System.ComponentModel.IContainer container, string initstr) {
   string _lictest = initstr;
   // Adding to a container means the container disposes this component when it is itself disposed.
   if (container != null) {
    container.Add(this);
   }

   try {
    // The same instance is passed twice, once as owner and once as the IEmployeeEvents sink that
    // the Fire methods below implement.
    obj = new EmployeeEngine(this, this);
    // The indexers must be built from the new engine before any caller can use them; each one
    // keeps its own reference to it.
    this.EarningsRate = new EarningsRateIndexer(obj);
    this.EarningsRatePercent = new EarningsRatePercentIndexer(obj);
    this.EarningsWageId = new EarningsWageIdIndexer(obj);
    this.EarningsWageName = new EarningsWageNameIndexer(obj);
    // These values mirror the DefaultValue attributes of the matching properties, for example
    // IsActive true and every enum 0. QBRequestId and QBXMLVersion are not set here and keep
    // whatever the engine starts with.
    obj.SetAccountNumber("");
    obj.SetAddress("");
    obj.SetAltPhone("");
    obj.SetEarningsCount(0);
    obj.SetEmail("");
    obj.SetEmployeeName("");
    obj.SetEmployeeType(0);
    obj.SetGender(0);
    obj.SetHiredDate("");
    obj.SetIsActive(true);
    obj.SetNotes("");
    obj.SetPayPeriod(0);
    obj.SetPayrollClassId("");
    obj.SetPayrollClassName("");
    obj.SetPhone("");
    obj.SetQBResponseAggregate("");
    obj.SetQBConnectionString("");
    obj.SetQBConnectionMode(0);
    obj.SetReleasedDate("");
    obj.SetSickAccrualStartDate("");
    obj.SetSickMaximumTime("");
    obj.SetSickTimeAccrualPeriod(0);
    obj.SetSickTimeAccrued("");
    obj.SetSickTimeAvailable("");
    obj.SetSickTimeResetsEachYear(false);
    obj.SetSickTimeUsed("");
    obj.SetSSN("");
    obj.SetUseTimeDataToCreatePaychecks(0);
    obj.SetVacationAccrualStartDate("");
    obj.SetVacationMaximumTime("");
    obj.SetVacationTimeAccrualPeriod(0);
    obj.SetVacationTimeAccrued("");
    obj.SetVacationTimeAvailable("");
    obj.SetVacationTimeResetsEachYear(false);
    obj.SetVacationTimeUsed("");
   }
   catch (CoreException e) { }
   
   // The branches are tried in order: Mono, explicit init string, request from the local host, web
   // request at runtime, then standard LicenseManager validation. Only the last keeps a License in
   // lob.
   if (Type.GetType("Mono.Runtime") != null) {
    // Mono's Validate disables design time behavior,
    // and tries to call Activator.CreateInstance with this object's non-public constructor.
    // Thus we must skip validation under mono, and rely only on the runtime license check.
   }
   else
   if (_lictest != null) {
    // Validates against the string given to the constructor; no License object comes back, so lob
    // stays null.
    LicenseChecker.Validate(37, typeof(Employee), _lictest);
   }
   else if (FromLocalHost()) {
    // Ends the constructor for a web request whose client address is local, so no license
    // validation runs on this path.
    return;
   }
   else if (GetHttpContext() != null && LicenseManager.CurrentContext.UsageMode == LicenseUsageMode.Runtime) {
    // Special wrinke on ASP.NET: We want to deliver a design time license but NOT a runtime license:
    lock (typeof(LicenseManager)) {
     // Saves the caller's context so the finally block can put it back whatever Validate does.
     LicenseContext _licctx = LicenseManager.CurrentContext;
     try {
      // The context must be swapped before LockContext, because assigning CurrentContext while it
      // is locked by another object throws.
      LicenseManager.CurrentContext = new QBLicenseContext();
      // Until UnlockContext runs, no other code can replace CurrentContext.
      LicenseManager.LockContext(licenseManagerLock);
      // The returned License is discarded, so lob stays null on this path.
      LicenseManager.Validate(typeof(Employee), this);
    } catch (Exception le) {
     // Any failure of LicenseManager validation falls back to LicenseChecker with a fresh counter
     // passed by reference.
     int _i = 0;
     LicenseChecker.Validate(37, typeof(Employee), ref _i);
    } finally {
     // Unlock must come before restoring the saved context; reversing the two would make the
     // assignment throw because the context is still locked.
     LicenseManager.UnlockContext(licenseManagerLock);
     LicenseManager.CurrentContext = _licctx;
    }
   } 
   } else {
    // Standard validation; LicenseManager.Validate throws LicenseException when no valid license
    // exists, which makes construction fail. The returned License is kept so MyDispose can release
    // it.
    lob = LicenseManager.Validate(typeof(Employee), this);
   }
  }
  

  /// <summary>
  /// Releases the license first and clears lob, so a second call does not dispose it again. The
  /// engine is disposed on every call.
  /// </summary>
  private void MyDispose() {
   if (lob != null) {
    lob.Dispose();
    lob = null;
   }
   obj.Dispose();
  }


  /// <summary>
  /// The finally block makes base disposal run, taking the component out of its site or container,
  /// even when engine disposal throws.
  /// </summary>
  protected override void Dispose(bool disposing) {
   try {
    MyDispose();
   }
   finally {
    base.Dispose(disposing);
   }
  }

  
  /// <summary>
  /// Design-time hook only: the getter returns an empty string and the setter discards the value;
  /// the editor attribute gives the property grid a custom editor for it.
  /// </summary>
  [EditorAttribute(typeof(AboutEmployeeTypeEditor), typeof(UITypeEditor))]
  [ParenthesizePropertyName(true)]
  public string About {
   get {
    return "";
   }
   set { }
  }
  

  /// <summary>
  /// Handler signatures for the three events; each event carries its own EventArgs type filled by
  /// the matching Fire method.
  /// </summary>
  public delegate void OnErrorHandler(object sender, EmployeeErrorEventArgs e);
  public delegate void OnStatusHandler(object sender, EmployeeStatusEventArgs e);
  public delegate void OnWarningHandler(object sender, EmployeeWarningEventArgs e);


  /// <summary>Information about errors during data delivery.</summary>
  [Description("Information about errors during data delivery.")]
  public event OnErrorHandler OnError;
  
  /// <summary>Shows the progress of the QuickBooks connection.</summary>
  [Description("Shows the progress of the QuickBooks connection.")]
  public event OnStatusHandler OnStatus;
  
  /// <summary>Fired when a warning occurs.</summary>
  [Description("Fired when a warning occurs.")]
  public event OnWarningHandler OnWarning;
  
  /// <summary>
  /// When null, or when already on the control's thread, handlers run directly on the thread that
  /// raised the event.
  /// </summary>
  private Control invoker = null;
  [Description("If set to a valid Control, all event calls are synchronized through it.")]
  [Browsable(true)]public Control InvokeThrough {
    get {
      return this.invoker;
    }
    set {
      this.invoker = value;
    }
  }


  /// <summary>
  /// Called by the engine. It does nothing when no handler is attached. Otherwise it fills the args
  /// and runs the handler either inline or on the InvokeThrough control's thread, waiting until it
  /// finishes. An exception from the handler goes back to the engine unless IgnoreException_ is
  /// set.
  /// </summary>
  void nsoftware.core.IComponentEvents.FireError(int errorCode, string description) {
   if (OnError != null) {
    EmployeeErrorEventArgs e = new EmployeeErrorEventArgs();
    e._ErrorCode = errorCode;
    e._Description = description;
    try
    {
     // InvokeRequired is true when the current thread is not the one that created the control's
     // handle, so the call has to be posted.
     if(invoker != null && invoker.InvokeRequired) {
      // BeginInvoke queues the handler on the control's thread with this component and the args as
      // its two arguments.
      IAsyncResult res = invoker.BeginInvoke(OnError, new object[] {this, e});
      // Monitor.Wait may only be called while holding the monitor of this, hence the lock around
      // the loop.
      lock (this) {
       // Each Wait gives up the lock for at most 10 ms and then takes it back, so IsCompleted is
       // checked again at least that often until the UI thread has run the handler.
       while (!res.IsCompleted) {
        System.Threading.Monitor.Wait(this, 10);
       }
      }
      // EndInvoke collects the finished call and throws again, on this thread, any exception the
      // handler raised, so it reaches the catch below.
      invoker.EndInvoke(res);
     }
     else
     {
      OnError(this, e);
     }
    }
    catch (Exception ex) {
     // The handler's exception is wrapped so that, if it is not ignored, the engine receives a
     // CoreException.
     CoreException ex2 = new CoreException(ex);
     // Exceptions thrown in event handlers would be routed to the QuickBooks event.
     // Instead we will ignore them by default, which can be overridden in the handler.
     if (obj.IgnoreException_) return;
     throw ex2;
    }
   }
  }

  /// <summary>
  /// Same dispatch as FireError, with only the status message in the args.
  /// </summary>
  void nsoftware.core.IComponentEvents.FireStatus(string message) {
   if (OnStatus != null) {
    EmployeeStatusEventArgs e = new EmployeeStatusEventArgs();
    e._Message = message;
    try
    {
     // The posted call is waited for in the same polling way, so the engine does not go on until
     // the handler has run.
     if(invoker != null && invoker.InvokeRequired) {
      IAsyncResult res = invoker.BeginInvoke(OnStatus, new object[] {this, e});
      lock (this) {
       while (!res.IsCompleted) {
        System.Threading.Monitor.Wait(this, 10);
       }
      }
      invoker.EndInvoke(res);
     }
     else
     {
      OnStatus(this, e);
     }
    }
    catch (Exception ex) {
     // The ignore flag is the engine's own, shared by all three Fire methods.
     CoreException ex2 = new CoreException(ex);
     // Exceptions thrown in event handlers would be routed to the QuickBooks event.
     // Instead we will ignore them by default, which can be overridden in the handler.
     if (obj.IgnoreException_) return;
     throw ex2;
    }
   }
  }

  /// <summary>
  /// Same dispatch as FireError, carrying a warning code and description.
  /// </summary>
  void nsoftware.core.IComponentEvents.FireWarning(int code, string description) {
   if (OnWarning != null) {
    EmployeeWarningEventArgs e = new EmployeeWarningEventArgs();
    e._Code = code;
    e._Description = description;
    try
    {
     if(invoker != null && invoker.InvokeRequired) {
      // The delegate and argument array match OnWarningHandler's (sender, args) signature.
      IAsyncResult res = invoker.BeginInvoke(OnWarning, new object[] {this, e});
      lock (this) {
       while (!res.IsCompleted) {
        System.Threading.Monitor.Wait(this, 10);
       }
      }
      invoker.EndInvoke(res);
     }
     else
     {
      OnWarning(this, e);
     }
    }
    catch (Exception ex) {
     // Without IgnoreException_, the wrapped exception goes back into the engine's call that
     // raised the warning.
     CoreException ex2 = new CoreException(ex);
     // Exceptions thrown in event handlers would be routed to the QuickBooks event.
     // Instead we will ignore them by default, which can be overridden in the handler.
     if (obj.IgnoreException_) return;
     throw ex2;
    }
   }
  }


  /// <summary>Account number for this entity.</summary>
  [Description("Account number for this entity.")]
  [Category("Employee")]
  [DefaultValue("")]
  [Browsable(true)]
  public string AccountNumber {
   // Getters pass the engine's value straight through; this pattern repeats for every plain
   // property below.
   get {
    string ret = obj.GetAccountNumber();
    return ret;
   }
   set {
    // Setters turn the engine's CoreException into IBizQBEmployeeException, so callers of the
    // component see only that type; any check on the value is left to the engine.
    try { obj.SetAccountNumber(value); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
    
   }
  }

  /// <summary>Address of employee.</summary>
  [Description("Address of employee.")]
  [Category("Employee")]
  [DefaultValue("")]
  [Browsable(true)]
  public string Address {
   get {
    string ret = obj.GetAddress();
    return ret;
   }
   set {
    try { obj.SetAddress(value); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
    
   }
  }

  /// <summary>Alternate phone number of entity.</summary>
  [Description("Alternate phone number of entity.")]
  [Category("Employee")]
  [DefaultValue("")]
  [Browsable(true)]
  public string AltPhone {
   get {
    string ret = obj.GetAltPhone();
    return ret;
   }
   set {
    try { obj.SetAltPhone(value); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
    
   }
  }

  /// <summary>Payroll property: Number of Earnings elements.</summary>
  [Description("Payroll property: Number of Earnings elements.")]
  [Category("Employee")]
  [DefaultValue(0)]
  [Browsable(true)]
  public int EarningsCount {
   // The indexers below address earnings elements by position. The engine decides which positions
   // are valid and reports a bad one as a CoreException, which surfaces as
   // IBizQBEmployeeException.
   get {
    int ret = obj.GetEarningsCount();
    return ret;
   }
   set {
    try { obj.SetEarningsCount(value); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
    
   }
  }


  /// <summary>
  /// Settable, but the indexer constructors are internal, so outside code can only assign null or
  /// an indexer taken from another Employee, which then reads and writes that Employee's engine.
  /// </summary>
  public EarningsRateIndexer EarningsRate {  
   get {
   return this._EarningsRate;
  }
  set { this._EarningsRate = value;}
  }
  /// <summary>
  /// Same shape as EarningsRate, backed by the rate-percent engine calls.
  /// </summary>
  public EarningsRatePercentIndexer EarningsRatePercent {  
   get {
   return this._EarningsRatePercent;
  }
  set { this._EarningsRatePercent = value;}
  }
  /// <summary>
  /// Same shape, backed by the wage id engine calls.
  /// </summary>
  public EarningsWageIdIndexer EarningsWageId {  
   get {
   return this._EarningsWageId;
  }
  set { this._EarningsWageId = value;}
  }
  /// <summary>
  /// Same shape, backed by the wage name engine calls.
  /// </summary>
  public EarningsWageNameIndexer EarningsWageName {  
   get {
   return this._EarningsWageName;
  }
  set { this._EarningsWageName = value;}
  }
  /// <summary>Email address of entity.</summary>
  [Description("Email address of entity.")]
  [Category("Employee")]
  [DefaultValue("")]
  [Browsable(true)]
  public string Email {
   get {
    string ret = obj.GetEmail();
    return ret;
   }
   set {
    try { obj.SetEmail(value); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
    
   }
  }

  /// <summary>Employee's name.</summary>
  [Description("Employee's name.")]
  [Category("Employee")]
  [DefaultValue("")]
  [Browsable(true)]
  public string EmployeeName {
   get {
    string ret = obj.GetEmployeeName();
    return ret;
   }
   set {
    try { obj.SetEmployeeName(value); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
    
   }
  }

  /// <summary>Type of employee.</summary>
  [Description("Type of employee.")]
  [Category("Employee")]
  [DefaultValue(0)]
  [Browsable(true)]
  public EmployeeEmployeeTypes EmployeeType {
   get {
    // The engine's int is cast to the enum without a range check, so a number with no matching
    // member comes through as an undefined enum value instead of failing.
    EmployeeEmployeeTypes ret = (EmployeeEmployeeTypes)obj.GetEmployeeType();
    return ret;
   }
   set {
    // The enum goes to the engine as its underlying int; for example, the member with value 0 is
    // sent as 0.
    try { obj.SetEmployeeType((int)value); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
    
   }
  }


  /// <summary>Gender of Employee .</summary>
  [Description("Gender of Employee .")]
  [Category("Employee")]
  [DefaultValue(0)]
  [Browsable(true)]
  public EmployeeGenders Gender {
   get {
    // Same unchecked int-to-enum cast as EmployeeType.
    EmployeeGenders ret = (EmployeeGenders)obj.GetGender();
    return ret;
   }
   set {
    try { obj.SetGender((int)value); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
    
   }
  }


  /// <summary>Date employee was hired.</summary>
  [Description("Date employee was hired.")]
  [Category("Employee")]
  [DefaultValue("")]
  [Browsable(true)]
  public string HiredDate {
   get {
    string ret = obj.GetHiredDate();
    return ret;
   }
   set {
    try { obj.SetHiredDate(value); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
    
   }
  }

  /// <summary>Whether or not entity is active.</summary>
  [Description("Whether or not entity is active.")]
  [Category("Employee")]
  [DefaultValue(true)]
  [Browsable(true)]
  public bool IsActive {
   get {
    bool ret = obj.GetIsActive();
    return ret;
   }
   set {
    try { obj.SetIsActive(value); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
    
   }
  }

  /// <summary>Notes for this transaction.</summary>
  [Description("Notes for this transaction.")]
  [Category("Employee")]
  [DefaultValue("")]
  [Browsable(true)]
  public string Notes {
   get {
    string ret = obj.GetNotes();
    return ret;
   }
   set {
    try { obj.SetNotes(value); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
    
   }
  }

  /// <summary>Payroll property: Indicates how often employees are paid.</summary>
  [Description("Payroll property: Indicates how often employees are paid.")]
  [Category("Employee")]
  [DefaultValue(0)]
  [Browsable(true)]
  public EmployeePayPeriods PayPeriod {
   get {
    // Same unchecked cast, applied to pay periods.
    EmployeePayPeriods ret = (EmployeePayPeriods)obj.GetPayPeriod();
    return ret;
   }
   set {
    try { obj.SetPayPeriod((int)value); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
    
   }
  }


  /// <summary>Payroll property: class of the employee payroll info.</summary>
  [Description("Payroll property: class of the employee payroll info.")]
  [Category("Employee")]
  [DefaultValue("")]
  [Browsable(true)]
  public string PayrollClassId {
   get {
    string ret = obj.GetPayrollClassId();
    return ret;
   }
   set {
    try { obj.SetPayrollClassId(value); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
    
   }
  }

  /// <summary>Payroll property: class of the employee payroll info.</summary>
  [Description("Payroll property: class of the employee payroll info.")]
  [Category("Employee")]
  [DefaultValue("")]
  [Browsable(true)]
  public string PayrollClassName {
   get {
    string ret = obj.GetPayrollClassName();
    return ret;
   }
   set {
    try { obj.SetPayrollClassName(value); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
    
   }
  }

  /// <summary>Phone number of entity.</summary>
  [Description("Phone number of entity.")]
  [Category("Employee")]
  [DefaultValue("")]
  [Browsable(true)]
  public string Phone {
   get {
    string ret = obj.GetPhone();
    return ret;
   }
   set {
    try { obj.SetPhone(value); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
    
   }
  }

  /// <summary>Request aggregate for an Add.</summary>
  [Description("Request aggregate for an Add.")]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [Category("Employee")]
  [DefaultValue("")]
  [Browsable(true)]
  public string QBAddRequestAggregate {
   // Read-only. Hidden serialization keeps the engine-produced text out of generated designer
   // code.
   get {
    string ret = obj.GetQBAddRequestAggregate();
    return ret;
   }
  }

  /// <summary>The last XML response aggregate received from QuickBooks.</summary>
  [Description("The last XML response aggregate received from QuickBooks.")]
  [Category("Employee")]
  [DefaultValue("")]
  [Browsable(true)]
  public string QBResponseAggregate {
   // Settable, unlike the two request aggregates, so a stored response can be loaded back into the
   // engine.
   get {
    string ret = obj.GetQBResponseAggregate();
    return ret;
   }
   set {
    try { obj.SetQBResponseAggregate(value); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
    
   }
  }

  /// <summary>An aggregate consisting of various QuickBooks connection properties.</summary>
  [Description("An aggregate consisting of various QuickBooks connection properties.")]
  [Category("Employee")]
  [DefaultValue("")]
  [Browsable(true)]
  public string QBConnectionString {
   get {
    string ret = obj.GetQBConnectionString();
    return ret;
   }
   set {
    try { obj.SetQBConnectionString(value); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
    
   }
  }

  /// <summary>The file currently open in QuickBooks.</summary>
  [Description("The file currently open in QuickBooks.")]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [Category("Employee")]
  [DefaultValue("")]
  [Browsable(false)]
  public string QBOpenCompanyFile {
   // Read-only, and both hidden from the property grid and left out of designer serialization.
   get {
    string ret = obj.GetQBOpenCompanyFile();
    return ret;
   }
  }

  /// <summary>The mode of connection to QuickBooks.</summary>
  [Description("The mode of connection to QuickBooks.")]
  [Category("Employee")]
  [DefaultValue(0)]
  [Browsable(true)]
  public EmployeeQBConnectionModes QBConnectionMode {
   get {
    // Same unchecked int-to-enum cast as the other enum properties.
    EmployeeQBConnectionModes ret = (EmployeeQBConnectionModes)obj.GetQBConnectionMode();
    return ret;
   }
   set {
    try { obj.SetQBConnectionMode((int)value); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
    
   }
  }


  /// <summary>The Id of the next message to be sent to QuickBooks.</summary>
  [Description("The Id of the next message to be sent to QuickBooks.")]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [Category("Employee")]
  [DefaultValue("")]
  [Browsable(false)]
  public string QBRequestId {
   // Hidden from the grid and from serialization, so any value set here exists only at runtime.
   get {
    string ret = obj.GetQBRequestId();
    return ret;
   }
   set {
    try { obj.SetQBRequestId(value); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
    
   }
  }

  /// <summary>The version of QBXML used in the outgoing message.</summary>
  [Description("The version of QBXML used in the outgoing message.")]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [Category("Employee")]
  [DefaultValue("3.0")]
  [Browsable(false)]
  public string QBXMLVersion {
   // The DefaultValue of "3.0" affects only how the designer marks the property; the constructor
   // does not set this field.
   get {
    string ret = obj.GetQBXMLVersion();
    return ret;
   }
   set {
    try { obj.SetQBXMLVersion(value); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
    
   }
  }

  /// <summary>Request aggregate for an Update.</summary>
  [Description("Request aggregate for an Update.")]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [Category("Employee")]
  [DefaultValue("")]
  [Browsable(true)]
  public string QBUpdateRequestAggregate {
   // Read-only, like the Add aggregate, and never serialized.
   get {
    string ret = obj.GetQBUpdateRequestAggregate();
    return ret;
   }
  }

  /// <summary>An alphanumerical identifier generated by the server.</summary>
  [Description("An alphanumerical identifier generated by the server.")]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  [Category("Employee")]
  [DefaultValue("")]
  [Browsable(false)]
  public string RefId {
   // Read-only value supplied by the engine; it is not set anywhere in this class.
   get {
    string ret = obj.GetRefId();
    return ret;
   }
  }

  /// <summary>Date employee was released.</summary>
  [Description("Date employee was released.")]
  [Category("Employee")]
  [DefaultValue("")]
  [Browsable(true)]
  public string ReleasedDate {
   get {
    string ret = obj.GetReleasedDate();
    return ret;
   }
   set {
    try { obj.SetReleasedDate(value); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
    
   }
  }

  /// <summary>Payroll property: Date sick time is accrued from</summary>
  [Description("Payroll property: Date sick time is accrued from")]
  [Category("Employee")]
  [DefaultValue("")]
  [Browsable(true)]
  public string SickAccrualStartDate {
   get {
    string ret = obj.GetSickAccrualStartDate();
    return ret;
   }
   set {
    try { obj.SetSickAccrualStartDate(value); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
    
   }
  }

  /// <summary>Payroll property: The maximum amount of sick time which can be accrued.</summary>
  [Description("Payroll property: The maximum amount of sick time which can be accrued.")]
  [Category("Employee")]
  [DefaultValue("")]
  [Browsable(true)]
  public string SickMaximumTime {
   get {
    string ret = obj.GetSickMaximumTime();
    return ret;
   }
   set {
    try { obj.SetSickMaximumTime(value); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
    
   }
  }

  /// <summary>Payroll property: How an employee accrues sick time.</summary>
  [Description("Payroll property: How an employee accrues sick time.")]
  [Category("Employee")]
  [DefaultValue(0)]
  [Browsable(true)]
  public EmployeeSickTimeAccrualPeriods SickTimeAccrualPeriod {
   get {
    // Same unchecked cast, for the sick-time accrual period.
    EmployeeSickTimeAccrualPeriods ret = (EmployeeSickTimeAccrualPeriods)obj.GetSickTimeAccrualPeriod();
    return ret;
   }
   set {
    try { obj.SetSickTimeAccrualPeriod((int)value); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
    
   }
  }


  /// <summary>Payroll property: Sick time employee will accrue per period.</summary>
  [Description("Payroll property: Sick time employee will accrue per period.")]
  [Category("Employee")]
  [DefaultValue("")]
  [Browsable(true)]
  public string SickTimeAccrued {
   get {
    string ret = obj.GetSickTimeAccrued();
    return ret;
   }
   set {
    try { obj.SetSickTimeAccrued(value); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
    
   }
  }

  /// <summary>Payroll property: Sick time available for this employee.</summary>
  [Description("Payroll property: Sick time available for this employee.")]
  [Category("Employee")]
  [DefaultValue("")]
  [Browsable(true)]
  public string SickTimeAvailable {
   get {
    string ret = obj.GetSickTimeAvailable();
    return ret;
   }
   set {
    try { obj.SetSickTimeAvailable(value); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
    
   }
  }

  /// <summary>Payroll property: Indicates whether sick time resets or carries over each year.</summary>
  [Description("Payroll property: Indicates whether sick time resets or carries over each year.")]
  [Category("Employee")]
  [DefaultValue(false)]
  [Browsable(true)]
  public bool SickTimeResetsEachYear {
   get {
    bool ret = obj.GetSickTimeResetsEachYear();
    return ret;
   }
   set {
    try { obj.SetSickTimeResetsEachYear(value); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
    
   }
  }

  /// <summary>Payroll property: Sick time employee has used.</summary>
  [Description("Payroll property: Sick time employee has used.")]
  [Category("Employee")]
  [DefaultValue("")]
  [Browsable(true)]
  public string SickTimeUsed {
   get {
    string ret = obj.GetSickTimeUsed();
    return ret;
   }
   set {
    try { obj.SetSickTimeUsed(value); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
    
   }
  }

  /// <summary>Social security number.</summary>
  [Description("Social security number.")]
  [Category("Employee")]
  [DefaultValue("")]
  [Browsable(true)]
  public string SSN {
   get {
    string ret = obj.GetSSN();
    return ret;
   }
   set {
    try { obj.SetSSN(value); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
    
   }
  }

  /// <summary>Payroll property: Indicates whether time data is used to create paychecks for this employee.</summary>
  [Description("Payroll property: Indicates whether time data is used to create paychecks for this employee.")]
  [Category("Employee")]
  [DefaultValue(0)]
  [Browsable(true)]
  public EmployeeUseTimeDataToCreatePaychecks UseTimeDataToCreatePaychecks {
   get {
    // Same unchecked cast, for the paycheck time-data setting.
    EmployeeUseTimeDataToCreatePaychecks ret = (EmployeeUseTimeDataToCreatePaychecks)obj.GetUseTimeDataToCreatePaychecks();
    return ret;
   }
   set {
    try { obj.SetUseTimeDataToCreatePaychecks((int)value); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
    
   }
  }


  /// <summary>Payroll property: Date vacation time is accrued from</summary>
  [Description("Payroll property: Date vacation time is accrued from")]
  [Category("Employee")]
  [DefaultValue("")]
  [Browsable(true)]
  public string VacationAccrualStartDate {
   get {
    string ret = obj.GetVacationAccrualStartDate();
    return ret;
   }
   set {
    try { obj.SetVacationAccrualStartDate(value); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
    
   }
  }

  /// <summary>Payroll property: The maximum amount of vacation time which can be accrued.</summary>
  [Description("Payroll property: The maximum amount of vacation time which can be accrued.")]
  [Category("Employee")]
  [DefaultValue("")]
  [Browsable(true)]
  public string VacationMaximumTime {
   get {
    string ret = obj.GetVacationMaximumTime();
    return ret;
   }
   set {
    try { obj.SetVacationMaximumTime(value); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
    
   }
  }

  /// <summary>Payroll property: How an employee accrues vacation time.</summary>
  [Description("Payroll property: How an employee accrues vacation time.")]
  [Category("Employee")]
  [DefaultValue(0)]
  [Browsable(true)]
  public EmployeeVacationTimeAccrualPeriods VacationTimeAccrualPeriod {
   get {
    // Same unchecked cast, for the vacation accrual period.
    EmployeeVacationTimeAccrualPeriods ret = (EmployeeVacationTimeAccrualPeriods)obj.GetVacationTimeAccrualPeriod();
    return ret;
   }
   set {
    try { obj.SetVacationTimeAccrualPeriod((int)value); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
    
   }
  }


  /// <summary>Payroll property: Vacation time employee will accrue per period.</summary>
  [Description("Payroll property: Vacation time employee will accrue per period.")]
  [Category("Employee")]
  [DefaultValue("")]
  [Browsable(true)]
  public string VacationTimeAccrued {
   get {
    string ret = obj.GetVacationTimeAccrued();
    return ret;
   }
   set {
    try { obj.SetVacationTimeAccrued(value); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
    
   }
  }

  /// <summary>Payroll property: Vacation time available for this employee.</summary>
  [Description("Payroll property: Vacation time available for this employee.")]
  [Category("Employee")]
  [DefaultValue("")]
  [Browsable(true)]
  public string VacationTimeAvailable {
   get {
    string ret = obj.GetVacationTimeAvailable();
    return ret;
   }
   set {
    try { obj.SetVacationTimeAvailable(value); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
    
   }
  }

  /// <summary>Payroll property: Indicates whether vacation time resets or carries over each year.</summary>
  [Description("Payroll property: Indicates whether vacation time resets or carries over each year.")]
  [Category("Employee")]
  [DefaultValue(false)]
  [Browsable(true)]
  public bool VacationTimeResetsEachYear {
   get {
    bool ret = obj.GetVacationTimeResetsEachYear();
    return ret;
   }
   set {
    try { obj.SetVacationTimeResetsEachYear(value); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
    
   }
  }

  /// <summary>Payroll property: Vacation time employee has used.</summary>
  [Description("Payroll property: Vacation time employee has used.")]
  [Category("Employee")]
  [DefaultValue("")]
  [Browsable(true)]
  public string VacationTimeUsed {
   get {
    string ret = obj.GetVacationTimeUsed();
    return ret;
   }
   set {
    try { obj.SetVacationTimeUsed(value); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
    
   }
  }


  /// <summary>
  /// Passes the configuration string to the engine and returns whatever string it gives back.
  /// </summary>
  public string Config(string configurationString) {
    try { return obj.Config(configurationString); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
  }

  /// <summary>
  /// Add, Delete, Get, GetByName and Update return nothing, so these wrappers carry no result; only
  /// a CoreException from the engine comes back, as IBizQBEmployeeException.
  /// </summary>
  public void Add() {
    try { obj.Add(); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
  }

  public void Delete() {
    try { obj.Delete(); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
  }

  /// <summary>
  /// The id goes to the engine unchanged, with no check here for null or empty.
  /// </summary>
  public void Get(string id) {
    try { obj.Get(id); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
  }

  public void Reset() {
    try { obj.Reset(); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
  }

  /// <summary>
  /// Opening and closing the connection are separate calls, so their order is left to the caller
  /// and the engine.
  /// </summary>
  public void OpenQBConnection() {
    try { obj.OpenQBConnection(); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
  }

  public void CloseQBConnection() {
    try { obj.CloseQBConnection(); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
  }

  /// <summary>
  /// AXMImport hands text to the engine and AXMExport returns the engine's text, both with the same
  /// exception translation.
  /// </summary>
  public void AXMImport(string XMLData) {
    try { obj.AXMImport(XMLData); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
  }

  public string AXMExport() {
    try { return obj.AXMExport(); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
  }

  /// <summary>
  /// Forwarded with no arguments and no return value.
  /// </summary>
  public void WebExport() {
    try { obj.WebExport(); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
  }

  /// <summary>
  /// Returns the engine's status string for the given request id.
  /// </summary>
  public string CheckRequestStatus(string requestId) {
    try { return obj.CheckRequestStatus(requestId); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
  }

  /// <summary>
  /// Custom fields are reached by name through the engine; an unknown name is handled however the
  /// engine handles it.
  /// </summary>
  public string GetCustomField(string fieldName) {
    try { return obj.GetCustomField(fieldName); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
  }

  public void SetCustomField(string fieldName, string fieldValue) {
    try { obj.SetCustomField(fieldName, fieldValue); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
  }

  /// <summary>
  /// Forwarded like Get, but with a full name instead of an id.
  /// </summary>
  public void GetByName(string fullName) {
    try { obj.GetByName(fullName); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
  }

  public void Update() {
    try { obj.Update(); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
  }


  /// <summary>
  /// Index-based view of one earnings field, shared with the owning Employee through the same
  /// engine.
  /// </summary>
  public class EarningsRateIndexer {
   private EmployeeEngine obj;  
   /// <summary>
   /// Takes object and casts it, so passing anything other than an EmployeeEngine fails with
   /// InvalidCastException here rather than on first use.
   /// </summary>
   internal EarningsRateIndexer(object obj) {  
    this.obj = (EmployeeEngine)obj;  
   }  
   /// <summary>
   /// The index passes through unchanged; a negative or too-large index is for the engine to
   /// reject.
   /// </summary>
   public int this[int index] {  
    get {  
     try { return obj.GetEarningsRate(index); }
     catch (CoreException e) { throw new IBizQBEmployeeException(e); }  
    }  
    set {  
     try { obj.SetEarningsRate(index, value); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
    }  
   }  
  }
  /// <summary>
  /// Same pattern as EarningsRateIndexer, over the rate-percent values.
  /// </summary>
  public class EarningsRatePercentIndexer {
   private EmployeeEngine obj;  
   internal EarningsRatePercentIndexer(object obj) {  
    this.obj = (EmployeeEngine)obj;  
   }  
   public int this[int index] {  
    get {  
     try { return obj.GetEarningsRatePercent(index); }
     catch (CoreException e) { throw new IBizQBEmployeeException(e); }  
    }  
    set {  
     try { obj.SetEarningsRatePercent(index, value); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
    }  
   }  
  }
  /// <summary>
  /// Same pattern, with string values for wage ids.
  /// </summary>
  public class EarningsWageIdIndexer {
   private EmployeeEngine obj;  
   internal EarningsWageIdIndexer(object obj) {  
    this.obj = (EmployeeEngine)obj;  
   }  
   public string this[int index] {  
    get {  
     try { return obj.GetEarningsWageId(index); }
     catch (CoreException e) { throw new IBizQBEmployeeException(e); }  
    }  
    set {  
     try { obj.SetEarningsWageId(index, value); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
    }  
   }  
  }
  /// <summary>
  /// Same pattern, with string values for wage names.
  /// </summary>
  public class EarningsWageNameIndexer {
   private EmployeeEngine obj;  
   internal EarningsWageNameIndexer(object obj) {  
    this.obj = (EmployeeEngine)obj;  
   }  
   public string this[int index] {  
    get {  
     try { return obj.GetEarningsWageName(index); }
     catch (CoreException e) { throw new IBizQBEmployeeException(e); }  
    }  
    set {  
     try { obj.SetEarningsWageName(index, value); }
    catch (CoreException e) { throw new IBizQBEmployeeException(e); }
    }  
   }  
  }
    /// <summary>
    /// Backing fields for the four indexer properties, filled once in the constructor.
    /// </summary>
    private EarningsRateIndexer _EarningsRate;
    private EarningsRatePercentIndexer _EarningsRatePercent;
    private EarningsWageIdIndexer _EarningsWageId;
    private EarningsWageNameIndexer _EarningsWageName;

    #region " Internal helpers "

    //Checks to see if an ASP context is available
    private static object GetHttpContextBase() {
      // HttpContext.Current is null when the current thread is not handling a web request.
      return System.Web.HttpContext.Current;
    }

    /// <summary>
    /// Any exception while reading the context yields null, so callers treat it as no web request.
    /// Keeping the System.Web access in a separate method means a failure to resolve it happens
    /// when that method is compiled at call time, inside this try.
    /// </summary>
    private static object GetHttpContext()
    {
      try 
      {
        return GetHttpContextBase();
      } 
      catch
      {
        return null;
      }
    }

    private static bool FromLocalHostBase()
      {
      object cur_context = GetHttpContext();
      if (cur_context != null) {      
       try {
        HttpContext _cur_context = (HttpContext)cur_context;
        // Only the first resolved address is compared, so on a machine with several addresses a
        // request from any of the others fails this check and falls through to the prefix test.
        string _computerName = Dns.Resolve(Dns.GetHostName()).AddressList[0].ToString();
        if (_cur_context.Request.UserHostAddress.Equals(_computerName)) {
         return true; }   //local host request
        else if (_cur_context.Request.UserHostAddress.StartsWith("127.0.0.")) {
         return true; }   //local host request
       } catch (Exception ex) {
         // Strange context without valid request information. Not from local host.
       } 
      }
      return false;
     }

     /// <summary>
     /// A second catch-all around the check, so nothing thrown while deciding locality escapes into
     /// the constructor; any failure means false.
     /// </summary>
     private static bool FromLocalHost()
     {
      try {
       return FromLocalHostBase();
      } catch {

      }
      return false;
     }
    #endregion
  }

}
