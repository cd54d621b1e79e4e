namespace ZALDETIA.Controls.RenderControl.Primes
{
    /// <summary>
    /// What an intersection test found.
    /// </summary>
    public enum IntersectPoint
    {
        PtNoIntersection,
        PtIntersections,
        PtDiscoveredArcStart,
        PtDiscoveredTwoPoints
    }
}
