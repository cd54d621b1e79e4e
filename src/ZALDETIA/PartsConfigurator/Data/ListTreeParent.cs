namespace ZALDETIA.PartsConfigurator.Data
{
    /// <summary>
    /// One tree node on the path to a part or mapped node.
    /// </summary>
    public class ListTreeParent
    {
        public ListTreeParent(int TreeID, int AdditionalDatabaseID)
        {
            this.TreeID = TreeID;
            this.AdditionalDatabaseID = AdditionalDatabaseID;
        }

        public int TreeID { get; private set; }
        public int AdditionalDatabaseID { get; private set; }
    }
}
