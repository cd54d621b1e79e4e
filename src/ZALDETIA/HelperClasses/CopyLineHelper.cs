using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Brands;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.HelperClasses
{
    /// <summary>
    /// Checks made before a line is copied into another quote or an alternate.
    /// </summary>
    public static class CopyLineHelper
    {
        /// <summary>
        /// Whether the user may copy a configured line with its PK: the line's brand must be one
        /// the user may work with, and when the line keeps its own PK version (not updated to the
        /// latest), that version must be on this machine. Lines without a configurator are
        /// always allowed.
        /// </summary>
        public static bool IHavePermissionToUsePK(clsLineItemMaster lim, bool useLatestPK, clsApplicationObject appObject)
        {
            if (lim.ConfiguratorID == System.Guid.Empty)
            {
                return true;
            }
            if (!useLatestPK && lim.MissingPK)
            {
                return false;
            }
            var brandsAllowed = appObject.DataAccess.GetBrandsAllowed(BrandFilterType.BrandsAvailableToUser, appObject.User.UserID, null, false);
            return brandsAllowed == null || brandsAllowed.Contains(lim.BrandID);
        }
    }
}
