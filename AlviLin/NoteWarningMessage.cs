namespace AlviLin
{
    /// <summary>
    /// A warning shown when a note on the given comment tab is filled in.
    /// </summary>
    public class NoteWarningMessage
    {
        public int CommentTabNumber { get; set; }
        public string Message { get; set; }
        public MessageType MessageType { get; set; }
        /// <summary>Security a user must hold to see the message; empty means every user.</summary>
        public string ViewSecurity { get; set; }
    }
}
