using System;

namespace ZALDETIA.GlobalChanges
{
    /// <summary>
    /// The messages kept with a line of a global change status list (shown by View Error).
    /// </summary>
    public class GlobalChangesTag
    {
        public GlobalChangesTag(string Limitations, string PKUpdateMessages, string ErrorMessage, Guid LineItemMasterID)
        {
            this.Limitations = Limitations;
            this.PKUpdateMessages = PKUpdateMessages;
            this.ErrorMessage = ErrorMessage;
            this.LineItemMasterID = LineItemMasterID;
        }

        public string Limitations { get; private set; }
        public string PKUpdateMessages { get; private set; }
        public string ErrorMessage { get; private set; }
        public Guid LineItemMasterID { get; private set; }
    }
}
