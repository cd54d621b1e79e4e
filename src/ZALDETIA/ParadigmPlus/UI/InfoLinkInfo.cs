// Missing type of part 016 (the WPF configurator controls), written from its callers.
namespace ZALDETIA.ParadigmPlus.UI
{
    /// <summary>The info link an icon opens (kept in the icon's Tag).</summary>
    public class InfoLinkInfo
    {
        public int BrandID { get; set; }
        public string InfoLinkURL { get; set; }
    }
}
