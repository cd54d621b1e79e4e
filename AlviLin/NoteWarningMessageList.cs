using System.Collections.Generic;
using ZALDETIA.User;

namespace AlviLin
{
    public class NoteWarningMessageList : List<NoteWarningMessage>
    {
        /// <summary>
        /// Returns the messages configured for the message type and any of the given comment tabs
        /// that the user may see, in configuration order.
        /// </summary>
        public List<string> FindMatchNoteWarningMessage(MessageType messageType, List<int> noteNumbers, clsUser user)
        {
            List<string> messages = new List<string>();
            foreach (NoteWarningMessage warning in this)
            {
                if (warning.MessageType == messageType && noteNumbers.Contains(warning.CommentTabNumber)
                    && (string.IsNullOrEmpty(warning.ViewSecurity) || (user != null && user.ValidateSecurity(warning.ViewSecurity))))
                {
                    messages.Add(warning.Message);
                }
            }
            return messages;
        }
    }
}
