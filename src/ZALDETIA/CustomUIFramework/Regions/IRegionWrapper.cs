namespace ZALDETIA.CustomUIFramework.Regions
{
    /// <summary>
    /// A custom region placed on one of the program's forms.
    /// </summary>
    public interface IRegionWrapper
    {
    }
}
