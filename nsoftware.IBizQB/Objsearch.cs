using System;
using System.Runtime.CompilerServices;
using nsoftware.core;
using nsoftware.core.j2cs;
using j2cs = nsoftware.core.j2cs;
using System.Windows.Forms;
using System.Web;
using System.Net;
using System.Threading;
using System.ComponentModel;

namespace nsoftware.IBizQB
{
	/// <summary>Searches for entitites in a QuickBooks file.</summary>
	/// <remarks>
	/// <para>The ObjSearch component allows users to search for lists or transactions in a QuickBooks company file.</para>
	/// <para>To use ObjSearch, first open a connection to QuickBooks by calling the OpenQBConnection method. You can then set the properties of the search, and issue it by calling the Search() method.</para>
	/// </remarks>
	[LicenseProvider(typeof(ObjsearchExtraValues))]
	[DefaultEvent("OnWarning")]
	public class Objsearch : Component, nsoftware.core.ibq42x
	{
		
		internal nsoftware.core.ibq42b3 obj;

		private License lob;

		private static readonly object licenseManagerLock = new object();
		/// <summary>
		/// HttpContext is only touched in its own method, so if System.Web can't be loaded the
		/// failure is raised when this method is compiled, and the caller's catch can handle it.
		/// </summary>
		private static object GetHttpContextBase() {
			Object context = HttpContext.Current;
			return context;
		}
		/// <summary>
		/// This returns null outside ASP.NET or when System.Web can't be loaded, and never throws.
		/// </summary>
		private static object GetHttpContext() {
			try {
				return GetHttpContextBase();
			} catch (Exception e) { // catching Exception, rather than TypeLoadException, to work around a Mono bug (submitted)
			}
			return null;
		}
		private static bool FromLocalHostBase() {
			Object context = GetHttpContext();
			if (context != null) {
				try {
					HttpContext httpContext = (HttpContext) context;
					// Only the first address that resolves for the host name is compared with the
					// client address.
					string serverAddresss = System.Net.Dns.Resolve(System.Net.Dns.GetHostName()).AddressList[0].ToString();
					if (httpContext.Request.UserHostAddress.Equals(serverAddresss)) return true;
					// Requests from the IPv4 loopback range also count as local.
					if (httpContext.Request.UserHostAddress.StartsWith("127.0.0.")) return true;
				}
				catch (Exception ex) {}
			}
			// No request context, or any failure while checking, counts as not local.
			return false;
		}
		/// <summary>
		/// This second wrapper also catches failures raised when FromLocalHostBase itself is
		/// compiled.
		/// </summary>
		private static bool FromLocalHost() {
			try {
				return FromLocalHostBase();
			} catch (Exception e) {}
			return false;
		}

		#region Constructors
		public Objsearch() : this(null, null) {}
		public Objsearch(IContainer container) : this(container, null) {}
		public Objsearch(string initstr) : this(null, initstr) {}
		public Objsearch(IContainer container, string initstr) {
			string productKey = initstr;
			if (container != null) container.Add(this);
			
			try {
                    // The component passes itself twice, and events come back through the
                    // core.ibq42ao members below.
                    obj = new nsoftware.core.ibq42b3(this, this);
                    // Both indexers wrap the same obj, so they read whatever the latest search
                    // left there.
                    resultAggregate = new ResultAggregateIndexer(obj);
                    resultId = new ResultIdIndexer(obj);
                
                    // The setters below are the same ones the properties use and are told apart
                    // only by argument type, such as h(string) for AccountName and h(int) for
                    // QueryType. Keep these values in step with the DefaultValue attributes.
                    obj.h(j2cs.ibq42k.a(""));
                
                    obj.g(0);
                
                    obj.i(j2cs.ibq42k.a(""));
                
                    // IncludeLineItems starts true and IncludeLinkedTxns starts false, matching
                    // their DefaultValue attributes.
                    obj.b(true);
                
                    obj.a(false);
                
                    obj.f(0);
                
                    obj.e(0);
                
                    obj.q(j2cs.ibq42k.a(""));
                
                    obj.v(j2cs.ibq42k.a(""));
                
                    obj.g(j2cs.ibq42k.a(""));
                
                    obj.o(j2cs.ibq42k.a(""));
                
                    obj.j(j2cs.ibq42k.a(""));
                
                    obj.m(j2cs.ibq42k.a(""));
                
                    obj.f(j2cs.ibq42k.a(""));
                
                    obj.k(0);
                
                    obj.au(j2cs.ibq42k.a(""));
                
                    obj.an(0);
                
                    obj.h(0);
                
                    obj.n(j2cs.ibq42k.a(""));
                
                    obj.r(j2cs.ibq42k.a(""));
                
                    obj.w(j2cs.ibq42k.a(""));
                
                    obj.x(j2cs.ibq42k.a(""));
                
                    obj.y(j2cs.ibq42k.a(""));
                
                    obj.t(j2cs.ibq42k.a(""));
                
                    obj.l(j2cs.ibq42k.a(""));
                
                    obj.i(0);
                
                    obj.b(0);
                
                    obj.e(j2cs.ibq42k.a(""));
                
                    obj.k(j2cs.ibq42k.a(""));
			} catch(core.ibq42ea e) {
                            
			}
			Type licenseChecker;
			licenseChecker = Type.GetType("Mono.Runtime");
            // On Mono, the LicenseManager checks below are skipped entirely.
            if (licenseChecker != null) {  // standard validation doesn't work well with Mono and .NET 2002/2003; this will fix
            } else if (productKey != null) {
                // An init string given to the constructor is used as the product key instead of
                // LicenseManager validation.
                nsoftware.core.ibq42dh.a(61, typeof(Objsearch), productKey);
            } else if (!FromLocalHost()) {
				// running on the web server;  look for production license LIC file
				if (GetHttpContext() != null && LicenseManager.CurrentContext.UsageMode == LicenseUsageMode.Runtime) {
					LicenseContext contextToUse;
					// The process-wide LicenseManager context is swapped here. Holding the type
					// lock stops two instances built at once from swapping and restoring the
					// context over each other.
					lock (typeof(LicenseManager)) {
						contextToUse = LicenseManager.CurrentContext;
						try {
							// need to install a custom license context which will load a LIC file
							LicenseManager.CurrentContext = new nsoftware.core.ibq42co();
							// Locking the context keeps other code from replacing it while
							// Validate reads the license.
							LicenseManager.LockContext(licenseManagerLock);
							LicenseManager.Validate(typeof(Objsearch), this);
						}
						catch(Exception e) {
							// If validation under the custom context fails, this falls back to
							// ibq42dh.a with the same product number as the product-key path.
							int licenseResult = 0;
							nsoftware.core.ibq42dh.a(61, typeof(Objsearch), ref licenseResult);
						}
						finally {
							// Unlocking must come before restoring the saved context, because
							// LicenseManager rejects a CurrentContext change while the context is
							// locked.
							LicenseManager.UnlockContext(licenseManagerLock);
							// This restores the caller's context even when validation threw, so
							// other components go back to the usual context.
							LicenseManager.CurrentContext = contextToUse;
						}
					}
				} else {
					// The returned license is kept so that MyDispose can release it.
					lob = LicenseManager.Validate(typeof(Objsearch), this);
				}
			}
		}
		#endregion Constructors

		#region Disposable
		/// <summary>
		/// MyDispose runs first, and the finally still disposes the base Component if it throws.
		/// </summary>
		protected override void Dispose(bool disposing) {
			try {
				MyDispose();
			} finally {
				base.Dispose(disposing);
			}
		}
		private void MyDispose() {
			if (lob != null) {
				lob.Dispose();
				lob = null;
			}
			// obj is disposed on every call. Whether a second Dispose is harmless depends on
			// ibq42b3.
			obj.Dispose();
		}
		#endregion Disposable
		
		#region Events

		public delegate void OnErrorHandler(object sender, ObjsearchErrorEventArgs e);
		OnErrorHandler onError;
		[Description("Information about errors during data delivery.")]
		public event OnErrorHandler OnError { 
			// Synchronized add and remove lock the instance, so subscribing from several threads
			// doesn't lose handlers.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { onError = (OnErrorHandler)Delegate.Combine(onError, value); }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { onError = (OnErrorHandler)Delegate.Remove(onError, value); }
		}

		/// <summary>Fires when a Fatal Error occurs.</summary>
		void core.ibq42ao.b(int errorCode, j2cs.ibq42k description) {
			// With no subscribers nothing is built or raised, and the notification is dropped.
			if (onError != null) {
				ObjsearchErrorEventArgs e = new ObjsearchErrorEventArgs();
				e._ErrorCode = errorCode;
				e._Description = j2cs.ibq42k.a(description);
				
				try {
					if (invoker != null && invoker.InvokeRequired) {
						// With InvokeThrough set and called from another thread, the handler is
						// marshalled to the control's thread with the sender and event args.
						IAsyncResult async = invoker.BeginInvoke(onError, new object[] {this, e});
						// Have to use this rather than EndInvoke because EndInvoke blocks the main thread and stops events from firing.
						lock(this) { while(!async.IsCompleted) Monitor.Wait(this, 10); }
						// The call has already finished here, so EndInvoke returns at once and
						// rethrows any exception the handler threw, which the catch below then
						// wraps.
						invoker.EndInvoke(async);
					} else {
						onError(this, e);
					}
				} catch (Exception ex) {
					core.ibq42ea cex = new core.ibq42ea(ex);
					// Exceptions from a handler are wrapped in core.ibq42ea. Whether the wrapped
					// exception propagates or is dropped depends only on obj.c5().
					if (!obj.c5()) throw cex;
				}
				// Returning here skips nothing; the method ends the same way whether or not a
				// handler ran.
				return;
			}
			
		}

		public delegate void OnStatusHandler(object sender, ObjsearchStatusEventArgs e);
		OnStatusHandler onStatus;
		[Description("Shows the progress of the QuickBooks connection.")]
		public event OnStatusHandler OnStatus { 
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { onStatus = (OnStatusHandler)Delegate.Combine(onStatus, value); }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { onStatus = (OnStatusHandler)Delegate.Remove(onStatus, value); }
		}

		/// <summary>Fires when a status message is reported from QB.</summary>
		void core.ibq42ao.a(j2cs.ibq42k message) {
			if (onStatus != null) {
				ObjsearchStatusEventArgs e = new ObjsearchStatusEventArgs();
				e._Message = j2cs.ibq42k.a(message);
				
				try {
					if (invoker != null && invoker.InvokeRequired) {
						IAsyncResult async = invoker.BeginInvoke(onStatus, new object[] {this, e});
						// Have to use this rather than EndInvoke because EndInvoke blocks the main thread and stops events from firing.
						lock(this) { while(!async.IsCompleted) Monitor.Wait(this, 10); }
						invoker.EndInvoke(async);
					} else {
						onStatus(this, e);
					}
				} catch (Exception ex) {
					core.ibq42ea cex = new core.ibq42ea(ex);
					if (!obj.c5()) throw cex;
				}
				return;
			}
			
		}

		public delegate void OnWarningHandler(object sender, ObjsearchWarningEventArgs e);
		OnWarningHandler onWarning;
		[Description("Fired when a warning occurs.")]
		public event OnWarningHandler OnWarning { 
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { onWarning = (OnWarningHandler)Delegate.Combine(onWarning, value); }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { onWarning = (OnWarningHandler)Delegate.Remove(onWarning, value); }
		}

		/// <summary>Fired when Objsearch encounters an issue which does not warrant abortion of the current operation.</summary>
		void core.ibq42ao.a(int code, j2cs.ibq42k description) {
			if (onWarning != null) {
				ObjsearchWarningEventArgs e = new ObjsearchWarningEventArgs();
				e._Code = code;
				e._Description = j2cs.ibq42k.a(description);
				
				try {
					if (invoker != null && invoker.InvokeRequired) {
						IAsyncResult async = invoker.BeginInvoke(onWarning, new object[] {this, e});
						// Have to use this rather than EndInvoke because EndInvoke blocks the main thread and stops events from firing.
						lock(this) { while(!async.IsCompleted) Monitor.Wait(this, 10); }
						invoker.EndInvoke(async);
					} else {
						onWarning(this, e);
					}
				} catch (Exception ex) {
					core.ibq42ea cex = new core.ibq42ea(ex);
					if (!obj.c5()) throw cex;
				}
				return;
			}
			
		}
		/// <summary>If set to a valid Control, all event calls are synchronized through it.</summary>
		/// <remarks>
		/// <para>This property is typically set to a Windows Forms control in the user interface (UI) thread. This control's underlying window handle is used to marshal event calls to the UI thread.</para>
		/// </remarks>
		[Browsable(true)]
		[Description("If set to a valid Control, all event calls are synchronized through it.")]
		public Control InvokeThrough {
			// When this is null, or when the calling thread already owns the control, handlers run
			// on the thread that raised the event.
			get { return invoker; }
			set { invoker = value; }
		}
		
		Control invoker;
		#endregion Events

		#region Properties

		/// <summary>About ObjSearch Component.</summary>
		[EditorAttribute(typeof(AboutObjsearchTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[ParenthesizePropertyName(true)]
		public string About {
			// This value is always empty and the setter ignores input. The property only exists to
			// open the About editor at design time.
			get { return ""; }
			set {}
		}
		
		/// <summary>Provides the name of an account in QuickBooks for searching within transactions.</summary>
		[Browsable(true)]
		[DefaultValue("")]
		[Description("An account name to search for in a transaction.")]
		[Category("ObjSearch")]
		public string AccountName {
			get { 
				string val = j2cs.ibq42k.a(obj.x());
				return val;
			}
			set {
				try { 
					obj.h(j2cs.ibq42k.a(value));
				} catch (core.ibq42ea e) {
					throw new IBizQBObjsearchException(e);
				}
			}
		}

		/// <summary>Indicates whether active (non-inactivated) records should be included in the search or only inactive records.</summary>
		[Browsable(true)]
		[DefaultValue(0)]
		[Description("Limits the search to active or inactive records only.")]
		[Category("ObjSearch")]
		public ObjsearchActiveStatus ActiveStatus {
			get { 
				// The raw int is cast with no range check, so values outside the enum come back as
				// undefined enum values.
				ObjsearchActiveStatus val = (ObjsearchActiveStatus) obj.au();
				return val;
			}
			set {
				try { 
					obj.g((int) value);
				} catch (core.ibq42ea e) {
					throw new IBizQBObjsearchException(e);
				}
			}
		}

		/// <summary>Provides the name of an entity in QuickBooks for searching within transactions.</summary>
		[Browsable(true)]
		[DefaultValue("")]
		[Description("An entity name to search for in a transaction.")]
		[Category("ObjSearch")]
		public string EntityName {
			get { 
				string val = j2cs.ibq42k.a(obj.@as());
				return val;
			}
			set {
				try { 
					obj.i(j2cs.ibq42k.a(value));
				} catch (core.ibq42ea e) {
					throw new IBizQBObjsearchException(e);
				}
			}
		}

		/// <summary>Indicates whether line items should be included in the search for transactions.</summary>
		[Browsable(true)]
		[DefaultValue(true)]
		[Description("Indicates whether to include line items in the response.")]
		[Category("ObjSearch")]
		public bool IncludeLineItems {
			get { 
				bool val = obj.m();
				return val;
			}
			set {
				try { 
					obj.b(value);
				} catch (core.ibq42ea e) {
					throw new IBizQBObjsearchException(e);
				}
			}
		}

		/// <summary>Indicates whether transactions that have been linked to other transactions should be included in the search.</summary>
		[Browsable(true)]
		[DefaultValue(false)]
		[Description("Indicates whether to include linked transactions in the response.")]
		[Category("ObjSearch")]
		public bool IncludeLinkedTxns {
			get { 
				bool val = obj.z();
				return val;
			}
			set {
				try { 
					obj.a(value);
				} catch (core.ibq42ea e) {
					throw new IBizQBObjsearchException(e);
				}
			}
		}

		/// <summary>Indicates the type of items that should be included in the search.</summary>
		[Browsable(true)]
		[DefaultValue(0)]
		[Description("The type of item to search for.")]
		[Category("ObjSearch")]
		public ObjsearchItemTypes ItemType {
			get { 
				ObjsearchItemTypes val = (ObjsearchItemTypes) obj.aw();
				return val;
			}
			set {
				try { 
					// The enum is passed as its underlying int, so the declared order of
					// ObjsearchItemTypes must match what the core expects.
					obj.f((int) value);
				} catch (core.ibq42ea e) {
					throw new IBizQBObjsearchException(e);
				}
			}
		}

		/// <summary>Maximum number of results returned in a search.</summary>
		[Browsable(true)]
		[DefaultValue(0)]
		[Description("The maximum number of results to be returned from a search.")]
		[Category("ObjSearch")]
		public int MaxResults {
			get { 
				int val = obj.ab();
				return val;
			}
			set {
				try { 
					// 0 is the default. Any range or meaning rules are checked in the core, and a
					// rejected value arrives as IBizQBObjsearchException.
					obj.e(value);
				} catch (core.ibq42ea e) {
					throw new IBizQBObjsearchException(e);
				}
			}
		}

		/// <summary>Latest date to search for in a list or transaction's ModifiedDate field.</summary>
		[Browsable(true)]
		[DefaultValue("")]
		[Description("Latest modified date to search for.")]
		[Category("ObjSearch")]
		public string ModifiedDateEnd {
			get { 
				string val = j2cs.ibq42k.a(obj.ar());
				return val;
			}
			set {
				try { 
					// Dates are passed through as strings with no parsing here, so any format
					// check happens in the core.
					obj.q(j2cs.ibq42k.a(value));
				} catch (core.ibq42ea e) {
					throw new IBizQBObjsearchException(e);
				}
			}
		}

		/// <summary>Earliest date to search for in record's ModifiedDate.</summary>
		[Browsable(true)]
		[DefaultValue("")]
		[Description("Earliest modified date to search for.")]
		[Category("ObjSearch")]
		public string ModifiedDateStart {
			get { 
				string val = j2cs.ibq42k.a(obj.az());
				return val;
			}
			set {
				try { 
					obj.v(j2cs.ibq42k.a(value));
				} catch (core.ibq42ea e) {
					throw new IBizQBObjsearchException(e);
				}
			}
		}

		/// <summary>Any string which a record's name must contain.</summary>
		[Browsable(true)]
		[DefaultValue("")]
		[Description("String which names are to contain.")]
		[Category("ObjSearch")]
		public string NameContains {
			get { 
				string val = j2cs.ibq42k.a(obj.a0());
				return val;
			}
			set {
				try { 
					obj.g(j2cs.ibq42k.a(value));
				} catch (core.ibq42ea e) {
					throw new IBizQBObjsearchException(e);
				}
			}
		}

		/// <summary>Any string which a record's name must end with.</summary>
		[Browsable(true)]
		[DefaultValue("")]
		[Description("String which names are to end with.")]
		[Category("ObjSearch")]
		public string NameEndsWith {
			get { 
				string val = j2cs.ibq42k.a(obj.j());
				return val;
			}
			set {
				try { 
					obj.o(j2cs.ibq42k.a(value));
				} catch (core.ibq42ea e) {
					throw new IBizQBObjsearchException(e);
				}
			}
		}

		/// <summary>End of a name range to search in.</summary>
		[Browsable(true)]
		[DefaultValue("")]
		[Description("Ending point of a name range.")]
		[Category("ObjSearch")]
		public string NameRangeEnd {
			get { 
				string val = j2cs.ibq42k.a(obj.ay());
				return val;
			}
			set {
				try { 
					obj.j(j2cs.ibq42k.a(value));
				} catch (core.ibq42ea e) {
					throw new IBizQBObjsearchException(e);
				}
			}
		}

		/// <summary>Start of a name range to search in.</summary>
		[Browsable(true)]
		[DefaultValue("")]
		[Description("Starting point of a name range.")]
		[Category("ObjSearch")]
		public string NameRangeStart {
			get { 
				string val = j2cs.ibq42k.a(obj.a2());
				return val;
			}
			set {
				try { 
					obj.m(j2cs.ibq42k.a(value));
				} catch (core.ibq42ea e) {
					throw new IBizQBObjsearchException(e);
				}
			}
		}

		/// <summary>Any string which a record's name must start with.</summary>
		[Browsable(true)]
		[DefaultValue("")]
		[Description("String which names are to start with.")]
		[Category("ObjSearch")]
		public string NameStartsWith {
			get { 
				string val = j2cs.ibq42k.a(obj.av());
				return val;
			}
			set {
				try { 
					obj.f(j2cs.ibq42k.a(value));
				} catch (core.ibq42ea e) {
					throw new IBizQBObjsearchException(e);
				}
			}
		}

		/// <summary>Indicates whether paid or unpaid transactions only should be returned.</summary>
		[Browsable(true)]
		[DefaultValue(0)]
		[Description("Limits the search to paid or unpaid transactions only.")]
		[Category("ObjSearch")]
		public ObjsearchPaidStatus PaidStatus {
			get { 
				ObjsearchPaidStatus val = (ObjsearchPaidStatus) obj.n();
				return val;
			}
			set {
				try { 
					obj.k((int) value);
				} catch (core.ibq42ea e) {
					throw new IBizQBObjsearchException(e);
				}
			}
		}

		/// <summary>Aggregate containing configuration settings for the QuickBooks connection.</summary>
		[Browsable(true)]
		[DefaultValue("")]
		[Description("An aggregate consisting of various QuickBooks connection properties.")]
		[Category("ObjSearch")]
		public string QBConnectionString {
			get { 
				string val = j2cs.ibq42k.a(obj.bx());
				return val;
			}
			set {
				try { 
					// The whole aggregate is handed to the core as one string. Parsing and errors
					// surface on this setter or on OpenQBConnection.
					obj.au(j2cs.ibq42k.a(value));
				} catch (core.ibq42ea e) {
					throw new IBizQBObjsearchException(e);
				}
			}
		}

		/// <summary>The company file that is currently open in QuickBooks.</summary>
		[Browsable(false)]
		[DefaultValue("")]
		[Description("The file currently open in QuickBooks.")]
		[Category("ObjSearch")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string QBOpenCompanyFile {
			get { 
				string val = j2cs.ibq42k.a(obj.bw());
				return val;
			}
		}

		/// <summary>Indicates the QuickBooks connection mode.</summary>
		[Browsable(true)]
		[DefaultValue(0)]
		[Description("The mode of connection to QuickBooks.")]
		[Category("ObjSearch")]
		public ObjsearchQBConnectionModes QBConnectionMode {
			get { 
				ObjsearchQBConnectionModes val = (ObjsearchQBConnectionModes) obj.b6();
				return val;
			}
			set {
				try { 
					obj.an((int) value);
				} catch (core.ibq42ea e) {
					throw new IBizQBObjsearchException(e);
				}
			}
		}

		/// <summary>Indicates the Id of the next message to be sent to QuickBooks.</summary>
		[Browsable(false)]
		[DefaultValue("")]
		[Description("The Id of the next message to be sent to QuickBooks.")]
		[Category("ObjSearch")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string QBRequestId {
			get { 
				string val = j2cs.ibq42k.a(obj.bu());
				return val;
			}
			set {
				try { 
					obj.at(j2cs.ibq42k.a(value));
				} catch (core.ibq42ea e) {
					throw new IBizQBObjsearchException(e);
				}
			}
		}

		/// <summary>The version of QBXML used in the request to QuickBooks.</summary>
		[Browsable(false)]
		[DefaultValue("3.0")]
		[Description("The version of QBXML used in the outgoing message.")]
		[Category("ObjSearch")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string QBXMLVersion {
			get { 
				string val = j2cs.ibq42k.a(obj.b0());
				return val;
			}
			set {
				try { 
					// A value rejected by the core comes back as IBizQBObjsearchException, not as
					// the core exception.
					obj.ak(j2cs.ibq42k.a(value));
				} catch (core.ibq42ea e) {
					throw new IBizQBObjsearchException(e);
				}
			}
		}

		/// <summary>Type of query to use in the ObjSearch operation.</summary>
		[Browsable(true)]
		[DefaultValue(0)]
		[Description("The type of search to perform.")]
		[Category("ObjSearch")]
		public ObjsearchQueryTypes QueryType {
			get { 
				ObjsearchQueryTypes val = (ObjsearchQueryTypes) obj.u();
				return val;
			}
			set {
				try { 
					obj.h((int) value);
				} catch (core.ibq42ea e) {
					throw new IBizQBObjsearchException(e);
				}
			}
		}

		/// <summary>An exact reference number to search for in a transaction.</summary>
		[Browsable(true)]
		[DefaultValue("")]
		[Description("Exact RefNumber to search for.")]
		[Category("ObjSearch")]
		public string RefNumber {
			get { 
				string val = j2cs.ibq42k.a(obj.aa());
				return val;
			}
			set {
				try { 
					obj.n(j2cs.ibq42k.a(value));
				} catch (core.ibq42ea e) {
					throw new IBizQBObjsearchException(e);
				}
			}
		}

		/// <summary>Any string which a transaction's reference number must contain.</summary>
		[Browsable(true)]
		[DefaultValue("")]
		[Description("String which RefNumbers are to contain.")]
		[Category("ObjSearch")]
		public string RefNumberContains {
			get { 
				string val = j2cs.ibq42k.a(obj.o());
				return val;
			}
			set {
				try { 
					obj.r(j2cs.ibq42k.a(value));
				} catch (core.ibq42ea e) {
					throw new IBizQBObjsearchException(e);
				}
			}
		}

		/// <summary>Any string which a transaction's reference number must end with.</summary>
		[Browsable(true)]
		[DefaultValue("")]
		[Description("String which RefNumbers are to end with.")]
		[Category("ObjSearch")]
		public string RefNumberEndsWith {
			get { 
				string val = j2cs.ibq42k.a(obj.ag());
				return val;
			}
			set {
				try { 
					obj.w(j2cs.ibq42k.a(value));
				} catch (core.ibq42ea e) {
					throw new IBizQBObjsearchException(e);
				}
			}
		}

		/// <summary>End of a reference number range to search in.</summary>
		[Browsable(true)]
		[DefaultValue("")]
		[Description("Ending point of a RefNumber range.")]
		[Category("ObjSearch")]
		public string RefNumberRangeEnd {
			get { 
				string val = j2cs.ibq42k.a(obj.s());
				return val;
			}
			set {
				try { 
					obj.x(j2cs.ibq42k.a(value));
				} catch (core.ibq42ea e) {
					throw new IBizQBObjsearchException(e);
				}
			}
		}

		/// <summary>Start of a reference number range to search in.</summary>
		[Browsable(true)]
		[DefaultValue("")]
		[Description("Starting point of a RefNumber range.")]
		[Category("ObjSearch")]
		public string RefNumberRangeStart {
			get { 
				string val = j2cs.ibq42k.a(obj.ap());
				return val;
			}
			set {
				try { 
					obj.y(j2cs.ibq42k.a(value));
				} catch (core.ibq42ea e) {
					throw new IBizQBObjsearchException(e);
				}
			}
		}

		/// <summary>Any string which a transaction's reference number must start with.</summary>
		[Browsable(true)]
		[DefaultValue("")]
		[Description("String which RefNumbers are to start with.")]
		[Category("ObjSearch")]
		public string RefNumberStartsWith {
			get { 
				string val = j2cs.ibq42k.a(obj.w());
				return val;
			}
			set {
				try { 
					obj.t(j2cs.ibq42k.a(value));
				} catch (core.ibq42ea e) {
					throw new IBizQBObjsearchException(e);
				}
			}
		}

		/// <summary>The number of records remaining to be iterated in an iterative search.</summary>
		[Browsable(true)]
		[DefaultValue(0)]
		[Description("Indicates the number of results left in an iterative search.")]
		[Category("ObjSearch")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int RemainingResults {
			get { 
				// This is read-only and reflects the last Search or GetNextResults.
				int val = obj.at();
				return val;
			}
		}

		public class ResultAggregateIndexer {
			private core.ibq42b3 obj;
			internal ResultAggregateIndexer (Object obj) {
				this.obj = (core.ibq42b3) obj;
			}

			/// <summary>Indicates an aggregate for the search result.</summary>
			public string this[int index] {
				get { 
					try { return j2cs.ibq42k.a(obj.d(index));
					} catch (core.ibq42ea e) { throw new IBizQBObjsearchException(e);
					}
				}
			}
		}
		private ResultAggregateIndexer resultAggregate;
		/// <summary>
		/// The setter swaps in another indexer. The constructor's instance is the one bound to this
		/// component's obj.
		/// </summary>
		public ResultAggregateIndexer ResultAggregate {
			get { return resultAggregate; }
			set { resultAggregate = value; }
		}

		/// <summary>Count of results returned in the search.</summary>
		[Browsable(false)]
		[DefaultValue(0)]
		[Description("The count of results returned from the server.")]
		[Category("ObjSearch")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int ResultCount {
			get { 
				// Result indexes are expected in 0 to ResultCount-1. For example, a count of 3
				// gives entries 0, 1 and 2.
				int val = obj.t();
				return val;
			}
		}

		public class ResultIdIndexer {
			private core.ibq42b3 obj;
			internal ResultIdIndexer (Object obj) {
				this.obj = (core.ibq42b3) obj;
			}

			/// <summary>Indicates an ID for the search result.</summary>
			public string this[int index] {
				get { 
					try { return j2cs.ibq42k.a(obj.c(index));
					} catch (core.ibq42ea e) { throw new IBizQBObjsearchException(e);
					}
				}
			}
		}
		private ResultIdIndexer resultId;
		/// <summary>
		/// As with ResultAggregate, replacing this indexer changes what callers read but leaves the
		/// search state unchanged.
		/// </summary>
		public ResultIdIndexer ResultId {
			get { return resultId; }
			set { resultId = value; }
		}

		/// <summary>Special query type such as ItemService.</summary>
		[Browsable(true)]
		[DefaultValue("")]
		[Description("The special query type; for example ItemService.")]
		[Category("ObjSearch")]
		public string SpecialQueryType {
			get { 
				string val = j2cs.ibq42k.a(obj.y());
				return val;
			}
			set {
				try { 
					obj.l(j2cs.ibq42k.a(value));
				} catch (core.ibq42ea e) {
					throw new IBizQBObjsearchException(e);
				}
			}
		}

		/// <summary>Maximum value for record's balance.</summary>
		[Browsable(true)]
		[DefaultValue(0)]
		[Description("A maximum balance which returned records should have.")]
		[Category("ObjSearch")]
		public int TotalBalanceMaximum {
			// Balance limits are whole ints, so a limit such as 99.50 can't be expressed here.
			get { 
				int val = obj.l();
				return val;
			}
			set {
				try { 
					obj.i(value);
				} catch (core.ibq42ea e) {
					throw new IBizQBObjsearchException(e);
				}
			}
		}

		/// <summary>Minimum value for record's balance.</summary>
		[Browsable(true)]
		[DefaultValue(0)]
		[Description("A minimum balance which returned records should have.")]
		[Category("ObjSearch")]
		public int TotalBalanceMinimum {
			get { 
				int val = obj.ad();
				return val;
			}
			set {
				try { 
					obj.b(value);
				} catch (core.ibq42ea e) {
					throw new IBizQBObjsearchException(e);
				}
			}
		}

		/// <summary>Latest date to search for in a transaction's TxnDate field.</summary>
		[Browsable(true)]
		[DefaultValue("")]
		[Description("Latest transaction date to search for.")]
		[Category("ObjSearch")]
		public string TransactionDateEnd {
			get { 
				string val = j2cs.ibq42k.a(obj.k());
				return val;
			}
			set {
				try { 
					obj.e(j2cs.ibq42k.a(value));
				} catch (core.ibq42ea e) {
					throw new IBizQBObjsearchException(e);
				}
			}
		}

		/// <summary>Earliest date to search for in a transaction's TxnDate field.</summary>
		[Browsable(true)]
		[DefaultValue("")]
		[Description("Earliest transaction date to search for.")]
		[Category("ObjSearch")]
		public string TransactionDateStart {
			get { 
				string val = j2cs.ibq42k.a(obj.p());
				return val;
			}
			set {
				try { 
					obj.k(j2cs.ibq42k.a(value));
				} catch (core.ibq42ea e) {
					throw new IBizQBObjsearchException(e);
				}
			}
		}

		#endregion Properties

		#region Methods
		
		/// <summary>Configures ObjSearch operational settings.</summary>
		public string Config(String configurationString) {
			try { 
				// The string result of the core call is returned as is. Errors come back as
				// IBizQBObjsearchException.
				return j2cs.ibq42k.a(obj.bk(j2cs.ibq42k.a(configurationString)));
			} catch (core.ibq42ea e) {
				throw new IBizQBObjsearchException(e);
			}
		}
		
		/// <summary>Checks the status of the request that is currently being performed.</summary>
		public string CheckRequestStatus(string requestId) {
			try { 
				return j2cs.ibq42k.a(obj.ar(j2cs.ibq42k.a(requestId)));
			} catch (core.ibq42ea e) {
				throw new IBizQBObjsearchException(e);
			}
		}
		
		/// <summary>Retrieves the data that results from performing a search.</summary>
		public void GetNextResults() {
			
			try { 
				// This continues a search that has already started, and RemainingResults shows how
				// many results are left.
				obj.q();
			} catch (core.ibq42ea e) {
				throw new IBizQBObjsearchException(e);
			}
		}
		
		/// <summary>Opens a connection to QuickBooks.</summary>
		public void OpenQBConnection() {
			try { 
				// OpenQBConnection uses QBConnectionString and QBConnectionMode as they stand when
				// it is called.
				obj.b2();
			} catch (core.ibq42ea e) {
				throw new IBizQBObjsearchException(e);
			}
		}

		/// <summary>Closes the currently open connection to QuickBooks.</summary>
		public void CloseQBConnection() {
			try { 
				obj.b3();
			} catch (core.ibq42ea e) {
				throw new IBizQBObjsearchException(e);
			}
		}
		
		/// <summary>Resets ObjSearch to its initial state.</summary>
		public void Reset() {
			
			try { 
				// This sends the core back to its initial state. Whether that matches the
				// constructor's defaults depends on ibq42b3.
				obj.a1();
			} catch (core.ibq42ea e) {
				throw new IBizQBObjsearchException(e);
			}
		}
		
		/// <summary>Retrieves list records or transaction records that meet certain criteria.</summary>
		public void Search() {
			
			try { 
				// Filters are read from the properties at call time, so set them before calling.
				// OnStatus and OnWarning may fire during the call.
				obj.ak();
			} catch (core.ibq42ea e) {
				throw new IBizQBObjsearchException(e);
			}
		}

		#endregion Methods
	}
}
