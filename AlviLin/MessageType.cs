namespace AlviLin
{
    /// <summary>
    /// Whether a note warning message belongs to quote notes or line item notes.
    /// </summary>
    public enum MessageType
    {
        Quote,
        Line
    }
}
