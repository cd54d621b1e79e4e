namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// A task's new status and the message for the user.
    /// </summary>
    public class QuoteTaskStatusResult
    {
        public QuoteTaskStatusResult(QuoteTaskStatuses Status, string Message)
        {
            this.Status = Status;
            this.Message = Message;
        }

        public QuoteTaskStatuses Status { get; private set; }
        public string Message { get; private set; }
    }
}
