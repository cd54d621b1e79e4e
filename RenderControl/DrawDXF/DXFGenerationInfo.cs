using System.Collections;

namespace ZALDETIA.Controls.RenderControl.DrawDXF
{
    /// <summary>
    /// What a DXF export is made of, handed to the BeforeDXFGeneration and AfterDXFGeneration subscribers.
    /// A subscriber that does its own export sets SkipStandardDXFGeneration.
    /// </summary>
    public class DXFGenerationInfo
    {
        public ArrayList PrimeContainers { get; set; }
        public ArrayList VisibilityLayers { get; set; }
        public bool SkipStandardDXFGeneration { get; set; }
    }
}
