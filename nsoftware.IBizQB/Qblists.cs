/*
 * Wraps an internal engine object (obj) in a designer-friendly Component, exposing the engine's
 * settings as typed properties and its operations (Add, Get, GetByName, Update, Delete,
 * import/export, connection control) as methods. Each property and method forwards to one engine
 * call, converting strings to and from the engine's ibq42k form through ibq42k.a, and rethrowing
 * the engine's ibq42ea as IBizQBQblistsException. The engine calls back through the explicit
 * ibq42ao methods, which raise OnError, OnStatus and OnWarning, marshalling to the InvokeThrough
 * control when that control needs invoking. The constructor seeds the engine's defaults, then
 * picks a license path by runtime, option string, request origin, web context or plain
 * LicenseManager validation. Dispose releases any held license and then the engine, and a license
 * provider and an About type editor support design-time use.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using nsoftware.core;
using nsoftware.core.j2cs;
using nsoftware.IBizQB;
namespace nsoftware.IBizQB{
  /// <summary>
  /// Handed to OnError handlers; the fields are internal so only this assembly fills them, and
  /// handlers see read-only properties.
  /// </summary>
  public class QblistsErrorEventArgs : System.EventArgs {
    internal int _ErrorCode;
    internal string _Description;
    public int ErrorCode {get {return _ErrorCode;}}
    public string Description {get {return _Description;}}
  }
  /// <summary>
  /// Handed to OnStatus handlers with the engine's message already converted to a string.
  /// </summary>
  public class QblistsStatusEventArgs : System.EventArgs {
    internal string _Message;
    public string Message {get {return _Message;}}
  }
  /// <summary>
  /// Handed to OnWarning handlers; Code and Description come straight from the engine callback.
  /// </summary>
  public class QblistsWarningEventArgs : System.EventArgs {
    internal int _Code;
    internal string _Description;
    public int Code {get {return _Code;}}
    public string Description {get {return _Description;}}
  }
  /// <summary>
  /// License provider that reads a saved key at runtime, or fetches one through ibq42dh.a and
  /// stores it in the context when not at runtime.
  /// </summary>
  internal class PurchaseorderExtraValues : LicenseProvider {
    /// <summary>
    /// Returns a wrapped license at runtime when a key was found; otherwise it falls through and
    /// always ends with an ibq42c0 built from null, except when context is null.
    /// </summary>
    public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions) {
      int validationStatus=0;
      ibq42c0 lic=null;
      // With no context there is nothing to read or save, so no license is returned.
      if (context == null) return lic;
      if (context.UsageMode == LicenseUsageMode.Runtime) {
        string licensekey=context.GetSavedLicenseKey(type, null);
        // Only when no key was saved and there is no entry assembly, which is the case when the
        // process was started from unmanaged code, is a key requested from ibq42dh.a.
        if (licensekey == null && Assembly.GetEntryAssembly()==null) {
          licensekey = ibq42dh.a(39, type, ref validationStatus);
        }
        if (licensekey != null)
          lic = new ibq42c0(ibq42c8.b(ibq42k.a(licensekey + "\0")));
        // Called whether or not a license was built, so lic may be null here.
        ibq42dh.a(39, type, lic);
        if (lic != null) return lic;
      }
      // Reached when not at runtime, or at runtime with no key; any exception from the fetch is
      // swallowed and leaves the key null.
      if (lic == null) {
        string licensekey = null;
        try {
          licensekey = ibq42dh.a(39, type, ref validationStatus);
        }
        catch (Exception) {
        }
        // Saving the key lets a later runtime pass read it back through GetSavedLicenseKey.
        if (licensekey != null)
              context.SetSavedLicenseKey(type, licensekey);
      }
      // The key itself is not kept in the returned license; the object is built from null.
      return new ibq42c0(null);
    }
  }
  /// <summary>
  /// Property-grid editor behind the About property; it shows a dialog and never changes the value.
  /// </summary>
  [ComVisible(false)]
  public class AboutPurchaseorderTypeEditor : System.Drawing.Design.UITypeEditor {
    /// <summary>
    /// Under Mono, it launches a web address through the system handler instead of a dialog.
    /// Otherwise it gets text from ibq42dh.a, swallowing any exception, and shows it in a modal
    /// ibq42ax dialog. In both cases it returns an empty string.
    /// </summary>
    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
      int validationStatus=0;
      string result = null;
      if(Type.GetType("Mono.Runtime")!=null) {
        // Process.Start with an address hands it to the system's default handler; no dialog
        // follows.
        System.Diagnostics.Process.Start("http://www.componentvendor.example/?about-BB-mono");
        return "";
      }
      try {
        result = ibq42dh.a(39, (Type)null, ref validationStatus, ref result, false);
      }
      catch (Exception) {}
      // A nonzero status replaces the text with whatever ibq42dh.a returns for that status.
      if(validationStatus!=0){result=ibq42dh.a(validationStatus);}
      ibq42ax uf=new ibq42ax(result);
      uf.ShowDialog();
      return "";
    }
    /// <summary>
    /// Modal style makes the grid offer its ellipsis button, but only when an instance is being
    /// edited; otherwise the base style applies.
    /// </summary>
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
      if (context != null && context.Instance != null)
        return UITypeEditorEditStyle.Modal;
      return base.GetEditStyle(context);
    }
  }

  /// <summary>
  /// Component that holds no list data itself: every property reads or writes the engine in obj.
  /// </summary>
  [System.ComponentModel.LicenseProvider(typeof(QblistsExtraValues))]
  [System.ComponentModel.DefaultEvent("OnWarning")]
  public class Qblists : System.ComponentModel.Component, ibq42c   {
    
    /// <summary>
    /// Single engine instance created in the constructor; all property state lives here, and
    /// MyDispose disposes it.
    /// </summary>
    internal core.ibq42g obj;
    /// <summary>
    /// License from LicenseManager.Validate; it is set only in the constructor's last branch, so it
    /// stays null on every other path.
    /// </summary>
    private System.ComponentModel.License lob = null;
    private OnErrorHandler errorHandler;
    private OnStatusHandler statusHandler;
    private OnWarningHandler warningHandler;
    /// <summary>
    /// Static, so every instance passes the same key to LockContext and UnlockContext.
    /// </summary>
    private static object licenseManagerLock = new object();
    /// <summary>
    /// When set, event handlers run on this control's thread; null means they run on the engine's
    /// calling thread.
    /// </summary>
    private System.Windows.Forms.Control invoker = null;
public delegate void OnErrorHandler(object sender, QblistsErrorEventArgs e);
public delegate void OnStatusHandler(object sender, QblistsStatusEventArgs e);
public delegate void OnWarningHandler(object sender, QblistsWarningEventArgs e);
    /// <summary>
    /// Keeping the System.Web access in its own method means a failure to reach it surfaces as an
    /// exception at the call, which GetHttpContext catches.
    /// </summary>
    static object GetHttpContextBase() {
      object context = System.Web.HttpContext.Current;
      return context;
    }
    /// <summary>
    /// Returns null both outside a web request and when the web context cannot be read at all.
    /// </summary>
    static object GetHttpContext() {
      try { return GetHttpContextBase(); }
      catch { return null; }
    }
    static bool FromLocalHostBase() {
      object ctx = GetHttpContext();
      if (ctx != null) {
        System.Web.HttpContext httpContext;
        try {
          httpContext = (System.Web.HttpContext)ctx;
          // check if request originated from local network connection
          string lanIP = System.Net.Dns.Resolve(System.Net.Dns.GetHostName()).AddressList[0].ToString();
          if (httpContext.Request.UserHostAddress.Equals(lanIP)) return true;
          // check if request originated from localhost network connection
          if (httpContext.Request.UserHostAddress.StartsWith("127.0.0.")) return true;
        } catch (Exception) {}
      }
      return false;
    }
    /// <summary>
    /// Guards against failures outside the inner try, such as loading System.Web, so callers get
    /// false instead of an exception.
    /// </summary>
    static bool FromLocalHost() {
      try { return FromLocalHostBase(); }
      catch { return false; }
    }
    /// <summary>
    /// Adds itself to the container, builds and seeds the engine, then chooses one license path in
    /// order: Mono, option string, local request, web request at runtime, or plain validation. Only
    /// the last path can throw out of the constructor.
    /// </summary>
    public Qblists(System.ComponentModel.IContainer container, string initstr) {
      string optstr = initstr;
      if (container != null) container.Add(this);
      try {
        // The component itself is passed for both parameters; the engine's callbacks arrive at the
        // ibq42ao methods below.
        obj=new core.ibq42g(this, this);
        // These calls seed values matching the DefaultValue attributes. IsActive is true,
        // IsTaxable is false, ListType and QBConnectionMode are 0, and the string properties are
        // empty. QBRequestId and QBXMLVersion are not seeded.
        obj.b(true);
        obj.a(false);
        obj.b(0);
        obj.j(ibq42k.a(""));
        obj.g(ibq42k.a(""));
        obj.k(ibq42k.a(""));
        obj.d(ibq42k.a(""));
        obj.i(ibq42k.a(""));
        obj.di(ibq42k.a(""));
        obj.au(ibq42k.a(""));
        ((ibq42ep)obj).an(0);
        obj.a(ibq42k.a(""));
        obj.h(ibq42k.a(""));
        obj.e(ibq42k.a(""));
        obj.f(ibq42k.a(""));
      }
      catch(ibq42ea){}
      // Under Mono no license work is done at all.
      if (Type.GetType("Mono.Runtime") != null){ // for Mono
      }
      else if (optstr != null){ // user-supplied options string
        // An option string is passed to ibq42dh.a, and no LicenseManager validation follows.
        ibq42dh.a(93, typeof(Qblists), optstr);
      } else if (FromLocalHost()){ // from localhost
      }
      else if(GetHttpContext()!=null && LicenseManager.CurrentContext.UsageMode==LicenseUsageMode.Runtime) {
        // The lock serializes the swap of the process-wide LicenseManager.CurrentContext, so two
        // instances cannot install and restore contexts over each other.
        lock(typeof(System.ComponentModel.LicenseManager)) {
          // The previous context is saved so the finally block can put it back.
          LicenseContext oldContext = LicenseManager.CurrentContext;
          try {
            // LockContext blocks other changes to CurrentContext until UnlockContext is called
            // with the same key, so the temporary context must be set before locking.
            LicenseManager.CurrentContext = new core.ibq42co();
            System.ComponentModel.LicenseManager.LockContext(licenseManagerLock);
            // The returned license is discarded here, so lob stays null on this path. A failed
            // validation is caught and reported to ibq42dh.a instead of escaping the constructor.
            System.ComponentModel.LicenseManager.Validate(typeof(Qblists), this);
          }
          catch (Exception) {
            int validationStatus = 0;
            ibq42dh.a(93, typeof(Qblists), ref validationStatus);
          }
          finally {
            // Unlocking comes before restoring, because CurrentContext cannot be changed while the
            // context is locked.
            System.ComponentModel.LicenseManager.UnlockContext(licenseManagerLock);
            LicenseManager.CurrentContext = oldContext;
          }
        }
      } else {
        // LicenseManager.Validate throws LicenseException when no valid license is granted, and
        // that exception leaves the constructor uncaught.
        lob = System.ComponentModel.LicenseManager.Validate(typeof(Qblists), this);
      }
    }
    
    /// <summary>
    /// The convenience constructors all funnel into the two-argument one with null for what they
    /// omit.
    /// </summary>
    public Qblists() : this(null, null) {}
    
    public Qblists(System.ComponentModel.IContainer container) : this(container, null) {}
    
    public Qblists(string initstr) : this(null, initstr) {}
    
    /// <summary>
    /// Releases the license once and clears the field so a repeat call skips it, then disposes the
    /// engine.
    /// </summary>
    private void MyDispose() {
      if(lob!=null) {
        lob.Dispose();
        lob=null;
      }
      obj.Dispose();
    }
    
    /// <summary>
    /// The finally block makes sure base.Dispose runs, removing the component from its container,
    /// even if the engine's disposal throws.
    /// </summary>
    protected override void Dispose(bool disposing) {
      try {
        this.MyDispose();
      }
      finally {
        base.Dispose(disposing);
      }
    }
    
    //properties
    [System.ComponentModel.EditorAttribute(typeof(AboutQblistsTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [System.ComponentModel.ParenthesizePropertyNameAttribute(true)]
    public string About {
      // Always returns an empty string, and the setter ignores its value; the property exists to
      // host the About editor in the grid.
      get {
        String result="";
        return result;
      }
      set {    }
    }
    
    //event handling
    [System.ComponentModel.DescriptionAttribute("Information about errors during data delivery.")]
    public event OnErrorHandler OnError {
      // Synchronized instance accessors lock on the component itself, the same object the
      // event-raising methods wait on; Combine and Remove each produce a new delegate, so a raise
      // already in progress keeps its old list.
      [MethodImpl(MethodImplOptions.Synchronized)]add{errorHandler=(OnErrorHandler)System.Delegate.Combine(errorHandler, value);}
      [MethodImpl(MethodImplOptions.Synchronized)]remove{errorHandler=(OnErrorHandler)System.Delegate.Remove(errorHandler, value);}
    }
    [System.ComponentModel.DescriptionAttribute("Shows the progress of the QuickBooks connection.")]
    public event OnStatusHandler OnStatus {
      [MethodImpl(MethodImplOptions.Synchronized)]add{statusHandler=(OnStatusHandler)System.Delegate.Combine(statusHandler, value);}
      [MethodImpl(MethodImplOptions.Synchronized)]remove{statusHandler=(OnStatusHandler)System.Delegate.Remove(statusHandler, value);}
    }
    [System.ComponentModel.DescriptionAttribute("Fired when a warning occurs.")]
    public event OnWarningHandler OnWarning {
      [MethodImpl(MethodImplOptions.Synchronized)]add{warningHandler=(OnWarningHandler)System.Delegate.Combine(warningHandler, value);}
      [MethodImpl(MethodImplOptions.Synchronized)]remove{warningHandler=(OnWarningHandler)System.Delegate.Remove(warningHandler, value);}
    }
    [System.ComponentModel.DescriptionAttribute("If set to a valid Control, all event calls are synchronized through it.")]
    [System.ComponentModel.BrowsableAttribute(true)]
    public System.Windows.Forms.Control InvokeThrough {
      // Read on every event raise, so a change takes effect on the next event.
      get { return this.invoker; }
      set { this.invoker = value; }
    }
    /// <summary>
    /// Engine callback for errors; it does nothing when no handler is attached. With an invoker
    /// that needs invoking, the handler is queued on the control's thread and this thread polls
    /// until it finishes. Otherwise the handler runs directly on this thread.
    /// </summary>
    void ibq42ao.b(int errorCode, ibq42k description) {
      if (errorHandler!=null) {
        QblistsErrorEventArgs e = new QblistsErrorEventArgs();
        e._ErrorCode = errorCode;
        e._Description = ibq42k.a(description);
        try {
          if (invoker!=null && invoker.InvokeRequired) {
            IAsyncResult ar = invoker.BeginInvoke(errorHandler,new object[] { this, e });
            // Monitor.Wait releases the lock on the component while it waits up to 10 ms, so
            // handlers on the UI thread can still add or remove events; nothing shown pulses it,
            // so this is a timed poll.
            while(!ar.IsCompleted) { 
              lock(this) Monitor.Wait(this, 10); 
            }
            // EndInvoke rethrows any exception the handler threw, so UI-thread failures reach the
            // catch below.
            invoker.EndInvoke(ar);
          } else {
            errorHandler(this, e);
          }
          
        } catch (Exception ex) {
          // Handler exceptions are wrapped for the engine and rethrown unless obj.c5() returns
          // true, in which case they are dropped.
          ibq42ea obje = new ibq42ea(ex); 
          if (! obj.c5()) throw obje;
        }
      }
    }
    /// <summary>
    /// Engine callback for status messages; it follows the same marshalling and exception rules as
    /// the error callback.
    /// </summary>
    void ibq42ao.a(ibq42k message) {
      if (statusHandler!=null) {
        QblistsStatusEventArgs e = new QblistsStatusEventArgs();
        e._Message = ibq42k.a(message);
        try {
          if (invoker!=null && invoker.InvokeRequired) {
            IAsyncResult ar = invoker.BeginInvoke(statusHandler,new object[] { this, e });
            while(!ar.IsCompleted) { 
              lock(this) Monitor.Wait(this, 10); 
            }
            invoker.EndInvoke(ar);
          } else {
            statusHandler(this, e);
          }
          
        } catch (Exception ex) {
          ibq42ea obje = new ibq42ea(ex); 
          if (! obj.c5()) throw obje;
        }
      }
    }
    /// <summary>
    /// Engine callback for warnings; it follows the same marshalling and exception rules as the
    /// error callback.
    /// </summary>
    void ibq42ao.a(int code, ibq42k description) {
      if (warningHandler!=null) {
        QblistsWarningEventArgs e = new QblistsWarningEventArgs();
        e._Code = code;
        e._Description = ibq42k.a(description);
        try {
          if (invoker!=null && invoker.InvokeRequired) {
            IAsyncResult ar = invoker.BeginInvoke(warningHandler,new object[] { this, e });
            while(!ar.IsCompleted) { 
              lock(this) Monitor.Wait(this, 10); 
            }
            invoker.EndInvoke(ar);
          } else {
            warningHandler(this, e);
          }
          
        } catch (Exception ex) {
          ibq42ea obje = new ibq42ea(ex); 
          if (! obj.c5()) throw obje;
        }
      }
    }
    [System.ComponentModel.BrowsableAttribute(true)]
    [System.ComponentModel.CategoryAttribute("QBLists")]
    [System.ComponentModel.DefaultValueAttribute(true)]
    [System.ComponentModel.DescriptionAttribute("Whether or not entity is active.")]
    public bool IsActive {
      get {
        // The getter calls the engine directly and is not wrapped, so an engine exception here
        // escapes as ibq42ea.
        bool value = this.obj.j();
        return value;
      }
      set  {
        try {
          // obj.b is overloaded: the bool form sets this property, the int form sets ListType, and
          // the ibq42k forms serve Get and SetCustomField, so the argument type picks the target.
          this.obj.b(value);
        } catch(ibq42ea obje) {
          throw new IBizQBQblistsException(obje);
        }
      }
    }
    [System.ComponentModel.BrowsableAttribute(true)]
    [System.ComponentModel.CategoryAttribute("QBLists")]
    [System.ComponentModel.DefaultValueAttribute(false)]
    [System.ComponentModel.DescriptionAttribute("Indicates whether sales tax is charged.")]
    public bool IsTaxable {
      get {
        bool value = this.obj.g();
        return value;
      }
      set  {
        try {
          this.obj.a(value);
        } catch(ibq42ea obje) {
          throw new IBizQBQblistsException(obje);
        }
      }
    }
    [System.ComponentModel.BrowsableAttribute(true)]
    [System.ComponentModel.CategoryAttribute("QBLists")]
    [System.ComponentModel.DefaultValueAttribute(0)]
    [System.ComponentModel.DescriptionAttribute("Indicates the type of List Object to add or query.")]
    public QblistsListTypes ListType {
      get {
        // The cast is unchecked, so an engine value with no named member still comes back as that
        // number.
        QblistsListTypes value = (QblistsListTypes)(obj.i());
        return value;
      }
      set  {
        try {
          // The enum goes in as its integer; a value outside the named members is passed through,
          // and any engine rejection arrives as IBizQBQblistsException.
          this.obj.b((int) value);
        } catch(ibq42ea obje) {
          throw new IBizQBQblistsException(obje);
        }
      }
    }
    [System.ComponentModel.BrowsableAttribute(true)]
    [System.ComponentModel.CategoryAttribute("QBLists")]
    [System.ComponentModel.DefaultValueAttribute("")]
    [System.ComponentModel.DescriptionAttribute("Parent Id for this object.")]
    public string ParentId {
      get {
        // Every string property follows this shape: the getter converts the engine value out, and
        // the setter converts the string in and wraps engine errors.
        string value = ibq42k.a(obj.n());
        return value;
      }
      set  {
        try {
          obj.j(ibq42k.a(value));
        } catch(ibq42ea obje) {
          throw new IBizQBQblistsException(obje);
        }
      }
    }
    [System.ComponentModel.BrowsableAttribute(true)]
    [System.ComponentModel.CategoryAttribute("QBLists")]
    [System.ComponentModel.DefaultValueAttribute("")]
    [System.ComponentModel.DescriptionAttribute("Parent Name for this object.")]
    public string ParentName {
      get {
        string value = ibq42k.a(obj.l());
        return value;
      }
      set  {
        try {
          obj.g(ibq42k.a(value));
        } catch(ibq42ea obje) {
          throw new IBizQBQblistsException(obje);
        }
      }
    }
    [System.ComponentModel.BrowsableAttribute(true)]
    [System.ComponentModel.CategoryAttribute("QBLists")]
    [System.ComponentModel.DefaultValueAttribute("")]
    [System.ComponentModel.DescriptionAttribute("Expense account Id.")]
    public string PayrollAccountId {
      get {
        string value = ibq42k.a(obj.k());
        return value;
      }
      set  {
        try {
          obj.k(ibq42k.a(value));
        } catch(ibq42ea obje) {
          throw new IBizQBQblistsException(obje);
        }
      }
    }
    [System.ComponentModel.BrowsableAttribute(true)]
    [System.ComponentModel.CategoryAttribute("QBLists")]
    [System.ComponentModel.DefaultValueAttribute("")]
    [System.ComponentModel.DescriptionAttribute("Expense account Name.")]
    public string PayrollAccountName {
      get {
        string value = ibq42k.a(obj.b());
        return value;
      }
      set  {
        try {
          obj.d(ibq42k.a(value));
        } catch(ibq42ea obje) {
          throw new IBizQBQblistsException(obje);
        }
      }
    }
    [System.ComponentModel.BrowsableAttribute(true)]
    [System.ComponentModel.CategoryAttribute("QBLists")]
    [System.ComponentModel.DefaultValueAttribute("")]
    [System.ComponentModel.DescriptionAttribute("Type type of pay.")]
    public string PayrollWageType {
      get {
        string value = ibq42k.a(obj.c());
        return value;
      }
      set  {
        try {
          obj.i(ibq42k.a(value));
        } catch(ibq42ea obje) {
          throw new IBizQBQblistsException(obje);
        }
      }
    }
    [System.ComponentModel.BrowsableAttribute(true)]
    [System.ComponentModel.CategoryAttribute("QBLists")]
    [System.ComponentModel.DefaultValueAttribute("")]
    [System.ComponentModel.DescriptionAttribute("Request aggregate for an Add.")]
    [System.ComponentModel.DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
    public string QBAddRequestAggregate {
      get {
        // Read-only; the text is produced by the engine's a0 call on each read.
        string value = ibq42k.a(obj.a0());
        return value;
      }
    }
    [System.ComponentModel.BrowsableAttribute(true)]
    [System.ComponentModel.CategoryAttribute("QBLists")]
    [System.ComponentModel.DefaultValueAttribute("")]
    [System.ComponentModel.DescriptionAttribute("The last XML response aggregate received from QuickBooks.")]
    public string QBResponseAggregate {
      get {
        string value = ibq42k.a(obj.bc());
        return value;
      }
      set  {
        try {
          // Settable as well as readable, and the constructor seeds it empty.
          obj.di(ibq42k.a(value));
        } catch(ibq42ea obje) {
          throw new IBizQBQblistsException(obje);
        }
      }
    }
    [System.ComponentModel.BrowsableAttribute(true)]
    [System.ComponentModel.CategoryAttribute("QBLists")]
    [System.ComponentModel.DefaultValueAttribute("")]
    [System.ComponentModel.DescriptionAttribute("An aggregate consisting of various QuickBooks connection properties.")]
    public string QBConnectionString {
      get {
        string value = ibq42k.a(obj.bx());
        return value;
      }
      set  {
        try {
          obj.au(ibq42k.a(value));
        } catch(ibq42ea obje) {
          throw new IBizQBQblistsException(obje);
        }
      }
    }
    [System.ComponentModel.BrowsableAttribute(false)]
    [System.ComponentModel.CategoryAttribute("QBLists")]
    [System.ComponentModel.DefaultValueAttribute("")]
    [System.ComponentModel.DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
    [System.ComponentModel.DescriptionAttribute("The file currently open in QuickBooks.")]
    public string QBOpenCompanyFile {
      get {
        // Read-only and hidden from the grid and from designer serialization.
        string value = ibq42k.a(obj.bw());
        return value;
      }
    }
    [System.ComponentModel.BrowsableAttribute(true)]
    [System.ComponentModel.CategoryAttribute("QBLists")]
    [System.ComponentModel.DefaultValueAttribute(0)]
    [System.ComponentModel.DescriptionAttribute("The mode of connection to QuickBooks.")]
    public QblistsQBConnectionModes QBConnectionMode {
      get {
        QblistsQBConnectionModes value = (QblistsQBConnectionModes)(obj.b6());
        return value;
      }
      // QBConnectionMode is set through the ibq42ep view of the engine, the same call the
      // constructor uses to seed 0.
      set  {
        try {
          ((ibq42ep)obj).an((int) value);
        } catch(ibq42ea obje) {
          throw new IBizQBQblistsException(obje);
        }
      }
    }
    [System.ComponentModel.BrowsableAttribute(false)]
    [System.ComponentModel.CategoryAttribute("QBLists")]
    [System.ComponentModel.DefaultValueAttribute("")]
    [System.ComponentModel.DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
    [System.ComponentModel.DescriptionAttribute("The Id of the next message to be sent to QuickBooks.")]
    public string QBRequestId {
      get {
        // Not seeded by the constructor; it starts with whatever the engine holds.
        string value = ibq42k.a(obj.bu());
        return value;
      }
      set  {
        try {
          obj.at(ibq42k.a(value));
        } catch(ibq42ea obje) {
          throw new IBizQBQblistsException(obje);
        }
      }
    }
    [System.ComponentModel.BrowsableAttribute(false)]
    [System.ComponentModel.CategoryAttribute("QBLists")]
    [System.ComponentModel.DefaultValueAttribute("3.0")]
    [System.ComponentModel.DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
    [System.ComponentModel.DescriptionAttribute("The version of QBXML used in the outgoing message.")]
    public string QBXMLVersion {
      get {
        // The constructor does not seed this, so the starting value comes from the engine rather
        // than from the DefaultValue attribute.
        string value = ibq42k.a(obj.b0());
        return value;
      }
      set  {
        try {
          obj.ak(ibq42k.a(value));
        } catch(ibq42ea obje) {
          throw new IBizQBQblistsException(obje);
        }
      }
    }
    [System.ComponentModel.BrowsableAttribute(true)]
    [System.ComponentModel.CategoryAttribute("QBLists")]
    [System.ComponentModel.DefaultValueAttribute("")]
    [System.ComponentModel.DescriptionAttribute("Name of the object.")]
    public string QBName {
      get {
        string value = ibq42k.a(obj.e());
        return value;
      }
      set  {
        try {
          obj.a(ibq42k.a(value));
        } catch(ibq42ea obje) {
          throw new IBizQBQblistsException(obje);
        }
      }
    }
    [System.ComponentModel.BrowsableAttribute(true)]
    [System.ComponentModel.CategoryAttribute("QBLists")]
    [System.ComponentModel.DefaultValueAttribute("")]
    [System.ComponentModel.DescriptionAttribute("Request aggregate for an Update.")]
    [System.ComponentModel.DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
    public string QBUpdateRequestAggregate {
      get {
        // Read-only; the text is produced by the engine's a5 call.
        string value = ibq42k.a(obj.a5());
        return value;
      }
    }
    [System.ComponentModel.BrowsableAttribute(false)]
    [System.ComponentModel.CategoryAttribute("QBLists")]
    [System.ComponentModel.DefaultValueAttribute("")]
    [System.ComponentModel.DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
    [System.ComponentModel.DescriptionAttribute("An alphanumerical identifier generated by the server.")]
    public string RefId {
      get {
        // Read-only; it exposes the engine's m value.
        string value = ibq42k.a(obj.m());
        return value;
      }
    }
    [System.ComponentModel.BrowsableAttribute(true)]
    [System.ComponentModel.CategoryAttribute("QBLists")]
    [System.ComponentModel.DefaultValueAttribute("")]
    [System.ComponentModel.DescriptionAttribute("Sales representative's entity Id.")]
    public string SalesRepEntityId {
      get {
        string value = ibq42k.a(obj.d());
        return value;
      }
      set  {
        try {
          obj.h(ibq42k.a(value));
        } catch(ibq42ea obje) {
          throw new IBizQBQblistsException(obje);
        }
      }
    }
    [System.ComponentModel.BrowsableAttribute(true)]
    [System.ComponentModel.CategoryAttribute("QBLists")]
    [System.ComponentModel.DefaultValueAttribute("")]
    [System.ComponentModel.DescriptionAttribute("Sales representative's entity name.")]
    public string SalesRepEntityName {
      get {
        string value = ibq42k.a(obj.f());
        return value;
      }
      set  {
        try {
          obj.e(ibq42k.a(value));
        } catch(ibq42ea obje) {
          throw new IBizQBQblistsException(obje);
        }
      }
    }
    [System.ComponentModel.BrowsableAttribute(true)]
    [System.ComponentModel.CategoryAttribute("QBLists")]
    [System.ComponentModel.DefaultValueAttribute("")]
    [System.ComponentModel.DescriptionAttribute("Longer explanation of QBName")]
    public string TaxCodeDescription {
      get {
        string value = ibq42k.a(obj.a());
        return value;
      }
      set  {
        try {
          obj.f(ibq42k.a(value));
        } catch(ibq42ea obje) {
          throw new IBizQBQblistsException(obje);
        }
      }
    }
    //methods
    public string Config(string configurationString) {
      try {
        // The setting string goes to the engine's bk call, and its reply is converted back and
        // returned.
        return ibq42k.a(obj.bk(ibq42k.a(configurationString)));
      } catch(ibq42ea obje) {
        throw new IBizQBQblistsException(obje);
      }
    }
    public void Add() {
      try {
        // Calls the engine's ai with no arguments, so it acts on the values already set in the
        // properties.
        obj.ai();
      } catch(ibq42ea obje) {
        throw new IBizQBQblistsException(obje);
      }
    }
    public void Delete() {
      try {
        // Calls the engine's bg with no arguments.
        obj.bg();
      } catch(ibq42ea obje) {
        throw new IBizQBQblistsException(obje);
      }
    }
    public void Get(string id) {
      try {
        // Uses the ibq42k overload of obj.b, which is distinct from the bool and int setters.
        obj.b(ibq42k.a(id));
      } catch(ibq42ea obje) {
        throw new IBizQBQblistsException(obje);
      }
    }
    public void Reset() {
      try {
        // Calls the engine's dh; the shown code does not re-seed the constructor defaults
        // afterwards.
        obj.dh();
      } catch(ibq42ea obje) {
        throw new IBizQBQblistsException(obje);
      }
    }
    public void OpenQBConnection() {
      try {
        // Calls the engine's b2; the properties that shape it, such as QBConnectionString and
        // QBConnectionMode, are read from the engine, not passed here.
        obj.b2();
      } catch(ibq42ea obje) {
        throw new IBizQBQblistsException(obje);
      }
    }
    public void CloseQBConnection() {
      try {
        // Calls the engine's b3.
        obj.b3();
      } catch(ibq42ea obje) {
        throw new IBizQBQblistsException(obje);
      }
    }
    public void AXMImport(string XMLData) {
      try {
        // The XML text is converted and handed to the engine's am call.
        obj.am(ibq42k.a(XMLData));
      } catch(ibq42ea obje) {
        throw new IBizQBQblistsException(obje);
      }
    }
    public string AXMExport() {
      try {
        // Returns the engine's ae output converted to a string.
        return ibq42k.a(obj.ae());
      } catch(ibq42ea obje) {
        throw new IBizQBQblistsException(obje);
      }
    }
    public void WebExport() {
      try {
        // Calls the engine's a8 with no arguments.
        obj.a8();
      } catch(ibq42ea obje) {
        throw new IBizQBQblistsException(obje);
      }
    }
    public string CheckRequestStatus(string requestId) {
      try {
        // The id is passed to the engine's ar call, and its reply is returned as a string.
        return ibq42k.a(obj.ar(ibq42k.a(requestId)));
      } catch(ibq42ea obje) {
        throw new IBizQBQblistsException(obje);
      }
    }
    public string GetCustomField(string fieldName) {
      try {
        // The field name goes to the engine's al call, and the stored value is returned.
        return ibq42k.a(obj.al(ibq42k.a(fieldName)));
      } catch(ibq42ea obje) {
        throw new IBizQBQblistsException(obje);
      }
    }
    public void SetCustomField(string fieldName, string fieldValue) {
      try {
        // Uses the two-argument ibq42k overload of obj.b with name first, then value.
        obj.b(ibq42k.a(fieldName), ibq42k.a(fieldValue));
      } catch(ibq42ea obje) {
        throw new IBizQBQblistsException(obje);
      }
    }
    public void GetByName(string fullName) {
      try {
        // The name is passed to the engine's c call.
        obj.c(ibq42k.a(fullName));
      } catch(ibq42ea obje) {
        throw new IBizQBQblistsException(obje);
      }
    }
    public void Update() {
      try {
        // Calls the engine's aj with no arguments, acting on the current property values.
        obj.aj();
      } catch(ibq42ea obje) {
        throw new IBizQBQblistsException(obje);
      }
    }

  }
  
  /// <summary>
  /// Every public member above converts engine failures into this type.
  /// </summary>
  [Serializable]
  public class IBizQBQblistsException : IBizQBException {
    public IBizQBQblistsException() : base() {}
    public IBizQBQblistsException(string msg) : base(msg) {}
    public IBizQBQblistsException(string msg, Exception e) : base(msg, e) {}
    /// <summary>
    /// The serialization constructor and GetObjectData only defer to the base class and add no
    /// fields of their own.
    /// </summary>
    protected IBizQBQblistsException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {}
    public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {
      base.GetObjectData(info, context);}
    /// <summary>
    /// Used by every catch in the component to wrap the engine's exception.
    /// </summary>
    internal IBizQBQblistsException(ibq42ea e) : base(e) {}
  }
}
