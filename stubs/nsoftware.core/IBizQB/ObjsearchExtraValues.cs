// Stand-in for the Objsearch component's licence provider (absent from the bought-in component's files).
// It hands any saved key to the licence check, which always refuses.
using System;
using System.ComponentModel;
using nsoftware.core;

namespace nsoftware.IBizQB
{
  internal class ObjsearchExtraValues : LicenseProvider
  {
    public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
    {
      return LicenseChecker.GetLicense(61, context, type, allowExceptions);
    }
  }
}
