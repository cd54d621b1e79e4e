namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// The shape of a notes XML document. The numbers are stored in the notes themselves
    /// (NoteStructureVersion element), so they must not change.
    /// </summary>
    public enum NoteStructureVersion
    {
        Error = 0,
        PlainText = 1,
        RichTextVersion1 = 2,
        PlainTextWithLastUpdated = 3
    }
}
