namespace ZALDETIA.CommonLibrary
{
    /// <summary>Where the unit configurations of quote lines are stored (clsLineItemMaster.UnitConfigurationDataAccess).</summary>
    public abstract class UnitConfigurationDataAccess
    {
        /// <summary>The database: a file for the local one, a connection string for the server's.</summary>
        public string DatabaseLocation { get; set; }

        /// <summary>The lines carry their purchase order side.</summary>
        public bool EnablePOFunctionality { get; set; }
    }
}
