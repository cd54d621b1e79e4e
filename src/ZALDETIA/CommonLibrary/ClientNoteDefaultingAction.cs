namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// How a client's default note text is put into a note field.
    /// </summary>
    public enum ClientNoteDefaultingAction
    {
        Overwrite = 0,
        Prepend = 1,
        Append = 2
    }
}
