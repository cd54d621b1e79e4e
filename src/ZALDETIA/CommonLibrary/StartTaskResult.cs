namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// Whether a task could be completed, and the message for the user.
    /// </summary>
    public class StartTaskResult
    {
        public StartTaskResult(bool Success, string Message)
        {
            this.Success = Success;
            this.Message = Message;
        }

        public bool Success { get; private set; }
        public string Message { get; private set; }
    }
}
