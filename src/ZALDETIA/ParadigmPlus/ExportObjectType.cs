namespace ZALDETIA.ParadigmPlus
{
    /// <summary>
    /// Kind of an export target: Data targets are panels (user controls) the export window shows in
    /// a tab; Event targets only act on quote events (certified, order acknowledged).
    /// </summary>
    public enum ExportObjectType
    {
        Data,
        Event
    }
}
