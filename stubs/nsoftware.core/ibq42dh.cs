// Stand-in for the absent engine's licence check under its engine name (nsoftware.core); every call
// goes to LicenseChecker, which always refuses.
using System;
using System.ComponentModel;

namespace nsoftware.core
{
  internal static class ibq42dh
  {
    internal static void a(int product, Type type, string key) { LicenseChecker.Validate(product, type, key); }

    internal static string a(int product, Type type, ref int status) { return LicenseChecker.Validate(product, type, ref status); }

    internal static void a(int product, Type type, License license) { LicenseChecker.Validate(product, type, license); }

    internal static string a(int product, Type type, ref int status, ref string key, bool unused)
    {
      return LicenseChecker.Describe(product, ref status);
    }

    internal static string a(int status) { return LicenseChecker.Describe(status); }
  }
}
