namespace ZALDETIA.CommonLibrary
{
    /// <summary>The unit configurations in the server's database (a manufacturer's user).</summary>
    public class RemoteUnitConfigurationDataAccess : UnitConfigurationDataAccess
    {
    }
}
