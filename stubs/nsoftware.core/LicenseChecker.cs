// Stand-in for the absent engine's licence check (nsoftware.core). No key can be had here, so every
// check refuses: a given key is never examined or decoded, no licence is ever granted, and a refusal
// is a LicenseException, the error a component's constructor or provider lets through.
using System;
using System.ComponentModel;

namespace nsoftware.core
{
  internal static class LicenseChecker
  {
    // Status reported when no licence is installed.
    internal const int NoLicense = 1;

    // Check of a key handed to a component's constructor.
    internal static void Validate(int product, Type type, string key)
    {
      throw Refusal(type);
    }

    // Look-up of an installed licence key; status tells why none was found.
    internal static string Validate(int product, Type type, ref int status)
    {
      status = NoLicense;
      throw Refusal(type);
    }

    // Check of the licence a provider has put together.
    internal static void Validate(int product, Type type, License license)
    {
      throw Refusal(type);
    }

    // Provider for the components whose own provider is a stand-in: the saved key, if any, goes to
    // the check above, which refuses.
    internal static License GetLicense(int product, LicenseContext context, Type type, bool allowExceptions)
    {
      if (context == null || !allowExceptions) {
        return null;
      }
      string key = context.GetSavedLicenseKey(type, null);
      Validate(product, type, key == null ? null : new ibq42c0(System.Text.Encoding.UTF8.GetBytes(key)));
      return null;
    }

    // Licence details for the About box.
    internal static string Describe(int product, ref int status)
    {
      status = NoLicense;
      return null;
    }

    internal static string Describe(int status)
    {
      return status == NoLicense ? "No licence is installed for this component." : "Licence status " + status + ".";
    }

    private static LicenseException Refusal(Type type)
    {
      return new LicenseException(type, null, "No valid licence is installed for " + (type == null ? "this component" : type.Name) + ".");
    }
  }
}
