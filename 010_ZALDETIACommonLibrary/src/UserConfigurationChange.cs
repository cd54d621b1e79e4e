namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// A configuration change suggested to the user.
    /// </summary>
    public class UserConfigurationChange
    {
    }
}
