/*
 * Adds code 10144, for when no certificate has been selected, on top of the certificate error
 * codes; any other code goes to CertificateError's c7.
 */
using nsoftware.core.j2cs;
namespace nsoftware.core
{
	internal class CertificateSelectionError : CertificateError
	{
		internal CertificateSelectionError(int code, ibq42k message) : base(code, message)
		{
		}

		public override ibq42k c7()
		{
			if (b == null)
			{
				int i = ef;
				switch (i)
				{
				case 10144:
					b = ibq42k.a("No certificate selected.  Please select a certificate first.");
					break;
				default:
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
