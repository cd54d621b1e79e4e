namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// The outcome of one global change on a line: which change, its new value, the result and
    /// the message for the user.
    /// </summary>
    public class GlobalChangesResultInfo
    {
        public GlobalChangesResultInfo(string Name, string ReplacementValue, GlobalChangeResult ResultCode, string Message, string Unit)
        {
            this.Name = Name;
            this.ReplacementValue = ReplacementValue;
            this.ResultCode = ResultCode;
            this.Message = Message;
            this.Unit = Unit;
        }

        public string Name { get; private set; }
        public string ReplacementValue { get; private set; }
        public GlobalChangeResult ResultCode { get; private set; }
        public string Message { get; private set; }
        public string Unit { get; private set; }
    }
}
