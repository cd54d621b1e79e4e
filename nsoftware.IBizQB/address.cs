/*
 * Wraps an address record as a designer-usable component whose nine string properties each pass
 * through ibq42k.a on the way to and from the inner ibq42aq object, turning ibq42ea failures into
 * IBizQBAddressException. The constructor registers with a container, creates that inner object
 * and blanks every field through the same setters. It then picks a license path: none under Mono,
 * a supplied runtime key, none for a local web request, or LicenseManager validation backed by
 * AddressExtraValues. Dispose releases any held License before calling obj.g().
 * AboutAddressTypeEditor drives the About property's modal dialog, and the rest declares
 * Adjustinventory exception and event-argument types.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Net;
using System.Windows.Forms;
using System.Web;
using System.Runtime.InteropServices;
using nsoftware.core;
using nsoftware.core.j2cs;

namespace nsoftware.IBizQB{
	[DefaultEvent("OnState")]
	[LicenseProviderAttribute(typeof(AddressExtraValues))]
  public class Address : System.ComponentModel.Component, ibq42ag {
		/// <summary>
		/// Created in the constructor and released in MyDispose; every property and Config forwards
		/// to it.
		/// </summary>
		internal ibq42aq obj;

		#region Runtime License
		/// <summary>
		/// Key handed to LicenseManager.LockContext and UnlockContext, so no other code can replace
		/// the swapped license context while Validate runs.
		/// </summary>
		private static readonly object licenseManagerLock = new object();
		/// <summary>
		/// Set only on the plain LicenseManager.Validate path; it stays null on every other
		/// constructor path and is disposed in MyDispose.
		/// </summary>
		private System.ComponentModel.License lob;
		#endregion

		#region Public Properties

		[EditorAttribute(typeof(AboutAddressTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[ParenthesizePropertyNameAttribute(true)]
		
		
		public string About{
			// The getter always yields an empty string and the setter discards its value; the
			// property exists to host AboutAddressTypeEditor at design time.
			get {
				string retval = "";
				return retval;
			}
			set {
				
			}
		}
		/// <summary>
		/// Stored as given, null included; nothing in this class checks the value.
		/// </summary>
		private Control invoker;

		[DescriptionAttribute("If set to a valid Control, all event calls are synchronized through it.")]
		[BrowsableAttribute(true)]

		
		public Control InvokeThrough{
			get { return invoker; }
			set { invoker = value; }
		}
		
		[CategoryAttribute("Address")]
		[DefaultValueAttribute("")]
		[DescriptionAttribute("The entire address.")]
		[BrowsableAttribute(true)]

		
		public string Aggregate{
			// Every address property has this shape: the value runs through ibq42k.a in both
			// directions, and an ibq42ea from obj is rethrown as IBizQBAddressException, so
			// callers only see the public exception type.
			get {
				string retval = ibq42k.a(obj.h());
				return retval;
			}
			set {
				try{
					// The read and write members differ in each pair (h and d here), so keep each
					// pairing intact when editing.
					obj.d(ibq42k.a(value));
				}catch(ibq42ea e){throw new IBizQBAddressException(e);}
			}
		}
		
		[CategoryAttribute("Address")]
		[DefaultValueAttribute("")]
		[DescriptionAttribute("The city.")]
		[BrowsableAttribute(true)]

		
		public string City{
			get {
				string retval = ibq42k.a(obj.o());
				return retval;
			}
			set {
				try{
					obj.k(ibq42k.a(value));
				}catch(ibq42ea e){throw new IBizQBAddressException(e);}
			}
		}
		
		[CategoryAttribute("Address")]
		[DefaultValueAttribute("")]
		[DescriptionAttribute("The country.")]
		[BrowsableAttribute(true)]

		
		public string Country{
			get {
				string retval = ibq42k.a(obj.i());
				return retval;
			}
			set {
				try{
					obj.l(ibq42k.a(value));
				}catch(ibq42ea e){throw new IBizQBAddressException(e);}
			}
		}
		
		[CategoryAttribute("Address")]
		[DefaultValueAttribute("")]
		[DescriptionAttribute("The first line of the address.")]
		[BrowsableAttribute(true)]

		
		public string Line1{
			get {
				string retval = ibq42k.a(obj.n());
				return retval;
			}
			set {
				try{
					obj.m(ibq42k.a(value));
				}catch(ibq42ea e){throw new IBizQBAddressException(e);}
			}
		}
		
		[CategoryAttribute("Address")]
		[DefaultValueAttribute("")]
		[DescriptionAttribute("The second line of the address.")]
		[BrowsableAttribute(true)]

		
		public string Line2{
			get {
				string retval = ibq42k.a(obj.l());
				return retval;
			}
			set {
				try{
					obj.h(ibq42k.a(value));
				}catch(ibq42ea e){throw new IBizQBAddressException(e);}
			}
		}
		
		[CategoryAttribute("Address")]
		[DefaultValueAttribute("")]
		[DescriptionAttribute("The third line of the address.")]
		[BrowsableAttribute(true)]

		
		public string Line3{
			get {
				string retval = ibq42k.a(obj.m());
				return retval;
			}
			set {
				try{
					obj.i(ibq42k.a(value));
				}catch(ibq42ea e){throw new IBizQBAddressException(e);}
			}
		}
		
		[CategoryAttribute("Address")]
		[DefaultValueAttribute("")]
		[DescriptionAttribute("The fourth line of the address.")]
		[BrowsableAttribute(true)]

		
		public string Line4{
			get {
				string retval = ibq42k.a(obj.p());
				return retval;
			}
			set {
				try{
					// This one-argument obj.g is the Line4 setter, distinct from the parameterless
					// obj.g() that MyDispose calls.
					obj.g(ibq42k.a(value));
				}catch(ibq42ea e){throw new IBizQBAddressException(e);}
			}
		}
		
		[CategoryAttribute("Address")]
		[DefaultValueAttribute("")]
		[DescriptionAttribute("The postal code.")]
		[BrowsableAttribute(true)]

		
		public string PostalCode{
			get {
				string retval = ibq42k.a(obj.f());
				return retval;
			}
			set {
				try{
					// PostalCode uses f for both reading and writing; the two calls differ only by
					// argument count.
					obj.f(ibq42k.a(value));
				}catch(ibq42ea e){throw new IBizQBAddressException(e);}
			}
		}
		
		[CategoryAttribute("Address")]
		[DefaultValueAttribute("")]
		[DescriptionAttribute("The state.")]
		[BrowsableAttribute(true)]

		
		public string State{
			get {
				string retval = ibq42k.a(obj.j());
				return retval;
			}
			set {
				try{
					obj.e(ibq42k.a(value));
				}catch(ibq42ea e){throw new IBizQBAddressException(e);}
			}
		}

		#endregion Public Properties
	
		#region Public Methods

		public string Config(string configurationString){
			try{
				// Returns whatever obj.c produces, converted back through ibq42k.a.
				return ibq42k.a(obj.c(ibq42k.a(configurationString)));
			}catch(ibq42ea e){throw new IBizQBAddressException(e);}
		}

		#endregion Public Methods
	
		#region ContainerSupport

		private static System.Object GetHttpContextBase(){
			return HttpContext.Current;

		}

		/// <summary>
		/// Any exception while reaching HttpContext becomes null, so callers treat it the same as
		/// having no request.
		/// </summary>
		private static System.Object GetHttpContext(){
			try{
				return GetHttpContextBase();
			}catch{
				return null;
			}
		}

		private static bool FromLocalHostBase(){
			System.Object httpContext = GetHttpContext();
			if(httpContext != null){
				try{
					HttpContext ctx = (HttpContext)httpContext;
					string serverAddress = Dns.Resolve(Dns.GetHostName()).AddressList[0].ToString();
					if(ctx.Request.UserHostAddress.Equals(serverAddress))
						return true;
					if(ctx.Request.UserHostAddress.StartsWith("127.0.0."))
						return true;
				} catch(Exception ex){ }
			}
			// Also reached when anything inside the try throws, since the catch is empty.
			return false;
		}

		private static bool FromLocalHost(){
			try{
				return FromLocalHostBase();
			}catch{
				return false;
			}
		}

		public Address() : this(null, null) { }
		public Address(IContainer container) : this(container, null) { }
		public Address(string initstr) : this(null, initstr) { }
		/// <summary>
		/// Container registration comes first, so the container disposes this component even if a
		/// later step throws.
		/// </summary>
		public Address(IContainer container, string initstr) {
			string runtimekey = initstr;
			if(container != null){
        container.Add(this);
      }
			try{
				obj = new ibq42aq(this,this);
				obj.d(ibq42k.a(""));
				// Blanks all nine fields through the property setters' calls, Aggregate first; an
				// ibq42ea here is swallowed and construction goes on.
				obj.k(ibq42k.a(""));obj.l(ibq42k.a(""));obj.m(ibq42k.a(""));obj.h(ibq42k.a(""));obj.i(ibq42k.a(""));obj.g(ibq42k.a(""));obj.f(ibq42k.a(""));obj.e(ibq42k.a(""));
			}catch(ibq42ea e){}

			// Under Mono the constructor returns with no license check and lob stays null.
			if(Type.GetType("Mono.Runtime") != null) {
				return;
			}

			if(runtimekey != null) {
				// A caller-supplied key goes to ibq42dh.a with type Address and the constructor
				// returns without calling LicenseManager.
				ibq42dh.a(71,typeof(Address),runtimekey);
				return;
			}
  
			if(FromLocalHost()){
				return;
			}

			// Web requests at runtime swap in an ibq42co context; locking on
			// typeof(LicenseManager) serializes this swap across instances in the process, and the
			// Validate result is not kept, so lob stays null.
			if(GetHttpContext() != null && System.ComponentModel.LicenseManager.CurrentContext.UsageMode==System.ComponentModel.LicenseUsageMode.Runtime){
        lock(typeof(LicenseManager)){
          LicenseContext oldContext = LicenseManager.CurrentContext;
          try{
            LicenseManager.CurrentContext = new ibq42co();
            LicenseManager.LockContext(licenseManagerLock);
            LicenseManager.Validate(typeof(Address), (object)this);
          }catch(Exception e){
						int i1=0;
						// A failed validation is reported to ibq42dh.a with a zeroed status passed
						// by reference and is not rethrown.
						ibq42dh.a(71, typeof(Address), ref i1);
          }finally{
            // Unlocking must come before restoring, because setting LicenseManager.CurrentContext
            // while the context is locked throws.
            LicenseManager.UnlockContext(licenseManagerLock);
            LicenseManager.CurrentContext = oldContext;
          }
        }
			} else {
				// Here a LicenseException from Validate propagates out of the constructor.
				this.lob = LicenseManager.Validate(typeof(Address), this);
			}
		}

		/// <summary>
		/// lob is nulled after disposal so a second call skips it, but obj.g() runs on every call.
		/// </summary>
		private void MyDispose() {
			if(this.lob != null){
				this.lob.Dispose();
				this.lob = null;
			}
			obj.g();
		}

		protected override void Dispose(bool disposing){
			try{
				this.MyDispose();
			}finally{
				// Runs even if MyDispose throws.
				base.Dispose(disposing);
			}
		}
		#endregion ContainerSupport
	}
	#region LicenseProvider
	
	/// <summary>
	/// Provides extra runtime-specific licensing data.
	/// </summary>
	internal class AddressExtraValues : LicenseProvider{
    /// <summary>
    /// Returns null only for a null context; every other path ends with a non-null ibq42c0, and
    /// allowExceptions is not consulted.
    /// </summary>
    public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions){
			int status = 0;
			ibq42c0 lic = null;
      if(context == null){
        return lic;
      }
      
      if(context.UsageMode == LicenseUsageMode.Runtime){
				string licenseKey = context.GetSavedLicenseKey(type, null);
				if(licenseKey == null && System.Reflection.Assembly.GetEntryAssembly()==null){
					//probably inside web app, has the potential of
					//being first-run
					licenseKey = ibq42dh.a(71,type,ref status);
				}
				if(licenseKey != null){
					// A trailing "\0" is appended to the key before ibq42k.a and ibq42c8.b.
					lic = new ibq42c0(ibq42c8.b(ibq42k.a(licenseKey + "\0")));
				}
				// Called whether or not a license was built, so ibq42dh also sees the null case.
				ibq42dh.a(71, type, lic);
        if(lic != null){
					return lic;
        }

      }
      
			if(lic==null){
				// Reached at design time, or at runtime when no key was found.
				string validLicense = null;
				try{
					validLicense = ibq42dh.a(71,type,ref status);
				}catch(Exception e){}
				if(validLicense!=null){
					// Stored under this type so a later GetSavedLicenseKey on the same context can
					// return it.
					context.SetSavedLicenseKey(type, validLicense);
				}
			}
      return new ibq42c0(null);
		}
	}
	
	#endregion LicenseProvider
		
	#region TypeEditors

	/// <summary>
	/// Provides interactive About box selection at design-time.
	/// </summary>
	[ComVisible(false)]
	public class AboutAddressTypeEditor : System.Drawing.Design.UITypeEditor{
		public override object EditValue (ITypeDescriptorContext context, System.IServiceProvider provider, object value){
			int iStat=0;
			string runtimekey = null;

			// Under Mono it starts an external process and returns "" without showing the dialog.
			if(Type.GetType("Mono.Runtime") != null){
				System.Diagnostics.Process proc = null;
				proc = System.Diagnostics.Process.Start("http://www.componentvendor.example/?about-BB-mono");
				return "";
			}

			try{
				// Exceptions are swallowed, leaving runtimekey null and iStat as set so far.
				runtimekey = ibq42dh.a(71,null,ref iStat,ref runtimekey,false);
			}catch(Exception e){}
			if(iStat!=0){
				// A nonzero status replaces the key with ibq42dh.a's text for that status, which
				// the dialog then shows.
				runtimekey = ibq42dh.a(iStat);
			}
			
			new ibq42ax(runtimekey).ShowDialog();
      // Always returns "", matching the About getter.
      return "";
		}
		
		/// <summary>
		/// Get editing style of the component.
		/// </summary>
		/// <param name="context">A System.ComponentModel.ITypeDescriptorContext that indicates the context the control is called from.</param>
		/// <returns>A UITypeEditorEdit enum value indicating the provided editing style.</returns>
		public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context) {
			if(context != null && context.Instance != null) {
				// The modal About dialog is offered only when a component instance is being
				// edited; otherwise the base style applies.
				return System.Drawing.Design.UITypeEditorEditStyle.Modal;
			}
			return base.GetEditStyle(context);
		}
	}

	#endregion TypeEditors

	#region Exceptions

	/// <summary>
	/// The exception that is thrown when an Adjustinventory error occurs.
	/// </summary>
	[Serializable()]
	public class IBizQBAdjustinventoryException : IBizQBException
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public IBizQBAdjustinventoryException() : base() { }

		/// <summary>
		/// Constructor to set the error description.
		/// </summary>
		/// <param name="msg">Error description</param>
		public IBizQBAdjustinventoryException(string msg) : base(msg) { }

		/// <summary>
		/// Constructor to set the error description and inner exception.
		/// </summary>
		/// <param name="msg">Error description.</param>
		/// <param name="e">Using this constructor we can wrap an exception into this one so we can track further.</param>
		public IBizQBAdjustinventoryException(string msg, Exception e) : base(msg, e) { }

		/// <summary>
		/// Constructor used during deserialization.
		/// </summary>
		/// <param name="info">Serialization details.</param>
		/// <param name="context">Serialization streaming context.</param>
		protected IBizQBAdjustinventoryException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

		public override void GetObjectData (System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {
			// Adds no fields of its own, so serialization is the base class's alone.
			base.GetObjectData(info, context);
		}

		/// <summary>
		/// Wraps the internal ibq42ea so its details reach the public exception type.
		/// </summary>
		internal IBizQBAdjustinventoryException(ibq42ea e) : base(e) { }
	}

	#endregion Exceptions
	#region AddressEventArgs

	/// <summary>
	/// Carries information about an error.
	/// </summary>
	public class AdjustinventoryErrorEventArgs : System.EventArgs{
		/// <summary>
		/// Internal fields are filled within the assembly; until set they hold 0 and null, and the
		/// getters return them unchecked.
		/// </summary>
		internal int _ErrorCode;
		
		internal string _Description;
		
		/// <summary>
		/// Error code.
		/// </summary>
		public int ErrorCode{
			get {
				int retval = _ErrorCode;
				return retval;
			}
		}
		/// <summary>
		/// Details about the error.
		/// </summary>
		public string Description{
			get {
				string retval = _Description;
				return retval;
			}
		}
	}

	/// <summary>
	/// Carries a status message.
	/// </summary>
	public class AdjustinventoryStatusEventArgs : System.EventArgs{
		/// <summary>
		/// Null until assigned inside the assembly.
		/// </summary>
		internal string _Message;
		
		/// <summary>
		/// Status message.
		/// </summary>
		public string Message{
			get {
				string retval = _Message;
				return retval;
			}
		}
	}

	/// <summary>
	/// Carries information about a warning.
	/// </summary>
	public class AdjustinventoryWarningEventArgs : System.EventArgs{
		/// <summary>
		/// Like the error arguments, Code defaults to 0 and Description to null until set.
		/// </summary>
		internal int _Code;
		
		internal string _Description;
		
		/// <summary>
		/// A code that identifies the warning.
		/// </summary>
		public int Code{
			get {
				int retval = _Code;
				return retval;
			}
		}
		/// <summary>
		/// A description of the warning.
		/// </summary>
		public string Description{
			get {
				string retval = _Description;
				return retval;
			}
		}
	}

	#endregion
}
