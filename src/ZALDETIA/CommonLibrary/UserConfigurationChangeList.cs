namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// Configuration changes suggested to the user.
    /// </summary>
    public class UserConfigurationChangeList : System.Collections.Generic.List<UserConfigurationChange>
    {
        /// <summary>A new list holding the same changes.</summary>
        public UserConfigurationChangeList Clone()
        {
            UserConfigurationChangeList copy = new UserConfigurationChangeList();
            copy.AddRange(this);
            return copy;
        }
    }
}
