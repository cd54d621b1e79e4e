/*
 * Maps certificate-related error codes to message text, choosing the text lazily the first time c7
 * is called if no message is already held. Any code not listed here is handed to the base class
 * c7.
 */
using nsoftware.core.j2cs;
namespace nsoftware.core
{
	internal class CertificateError : ibq42ea
	{
		internal CertificateError(int code, ibq42k message) : base(code, message)
		{
		}

		internal CertificateError(int code) : base(code, null)
		{
		}

		public override ibq42k c7()
		{
			// A message given at construction, or one already chosen by an earlier call, is
			// returned unchanged.
			if (b == null)
			{
				switch (ef)
				{
				case 10270:
					b = ibq42k.a("to implement");
					break;
				case 10271:
					b = ibq42k.a("The certificate store could not be opened.");
					break;
				case 10272:
					b = ibq42k.a("The certificate could not be found.");
					break;
				case 10273:
					b = ibq42k.a("to implement");
					break;
				case 10274:
					b = ibq42k.a("Can't get certificate chain");
					break;
				case 10275:
					b = ibq42k.a("to implement");
					break;
				case 10276:
					b = ibq42k.a("to implement");
					break;
				case 10283:
					b = ibq42k.a("to implement");
					break;
				case 10284:
					b = ibq42k.a("to implement");
					break;
				case 10279:
					b = ibq42k.a("to implement");
					break;
				case 10280:
					b = ibq42k.a("The certificate could not be decoded");
					break;
				case 10281:
					b = ibq42k.a("Cannot find the security provider.");
					break;
				default:
					// The value returned by the base call is discarded; the result is whatever b
					// holds afterward.
					base.c7();
					break;
				}
			}
			ibq42k result;
			result = b;
			return result;
		}
	}
}
