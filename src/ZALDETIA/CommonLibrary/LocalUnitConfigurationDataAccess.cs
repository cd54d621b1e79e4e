namespace ZALDETIA.CommonLibrary
{
    /// <summary>The unit configurations in the local database (a dealer's machine).</summary>
    public class LocalUnitConfigurationDataAccess : UnitConfigurationDataAccess
    {
    }
}
