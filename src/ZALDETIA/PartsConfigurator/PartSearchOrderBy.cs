/*
 * The field a part search sorts its results by.
 */
namespace ZALDETIA.PartsConfigurator
{
    public enum PartSearchOrderBy
    {
        PartID,
        PartNumber,
        Description,
    }
}
