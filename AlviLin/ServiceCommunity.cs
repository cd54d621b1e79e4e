namespace AlviLin
{
    /// <summary>
    /// A service community a service order can be assigned to.
    /// </summary>
    public class ServiceCommunity
    {
        public int ServiceCommunityID { get; set; }
        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
