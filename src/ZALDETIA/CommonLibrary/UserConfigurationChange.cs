namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// A configuration change suggested to the user.
    /// </summary>
    public class UserConfigurationChange
    {
        /// <summary>The brand of the line the change is for.</summary>
        public int BrandID { get; set; }
        /// <summary>The question changed and the answer chosen for it.</summary>
        public string Question { get; set; }
        public string Answer { get; set; }
    }
}
