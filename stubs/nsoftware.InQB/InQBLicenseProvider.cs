// Stand-in for the licence provider of nsoftware.InQB: no licence key can be had here, so every
// request is refused; no key is examined, decoded or made.
using System;
using System.ComponentModel;

namespace nsoftware.InQB
{
    public class InQBLicenseProvider : LicenseProvider
    {
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            if (allowExceptions)
            {
                throw new LicenseException(type, instance, "No licence for " + type.FullName + " is installed.");
            }
            return null;
        }
    }
}
