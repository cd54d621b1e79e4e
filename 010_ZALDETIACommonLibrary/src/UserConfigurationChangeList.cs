namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// Configuration changes suggested to the user.
    /// </summary>
    public class UserConfigurationChangeList : System.Collections.Generic.List<UserConfigurationChange>
    {
    }
}
