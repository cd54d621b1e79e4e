namespace ZALDETIA.ParadigmPlus.BraberenResources
{
    /// <summary>
    /// The program's shared images (the main window imports it as ImageList; its slice shows none).
    /// </summary>
    public static class ImageList
    {
    }
}
