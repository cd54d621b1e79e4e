namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// The note fields of a profile; a type's value plus one is its "noteN" element number.
    /// </summary>
    public enum NoteTypes
    {
        Quote = 0
    }
}
